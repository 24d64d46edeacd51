using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.PostData;
using DeepSoundClient.Classes.Product;
using DeepSoundClient.Requests;
using InAppBilling.AppCore;
using Xunit;

namespace DeepSoundClient.Tests
{
    /// <summary>
    /// Each test registers canned replies per path on the licence's API, calls one
    /// RequestsAsync.Product method, then checks both the parsed result and the recorded request
    /// fields.
    /// </summary>
    public class ProductTests
    {
        /// <summary>
        /// Echoes two sent values back as product ids, so the ids in the parsed list show which
        /// form fields reached the server.
        /// </summary>
        private static string Products(string first, string second) =>
            "{\"api_status\":\"200\",\"data\":[{\"id\":\"" + first + "\"},{\"id\":\"" + second + "\"}]}";

        /// <summary>
        /// Success body whose message is built from request fields, letting one assertion check
        /// both the reply parsing and what was sent.
        /// </summary>
        private static string Done(string message) => "{\"api_status\":\"200\",\"status\":\"200\",\"message\":\"" + message + "\"}";

        /// <summary>
        /// Fails the test unless the result is a MessageObject, then gives its message.
        /// </summary>
        private static string Message((int, object) result) => Assert.IsType<MessageObject>(result.Item2).Message;

        [Fact]
        public async Task ListingsAndOneProductGiveWhatTheServerSent()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The reply carries the offset and category, so "page 30 of 4" proves the third and
            // fifth arguments of GetProductsAsync were sent as offset and category.
            licence.Api.On("/get-products", request => Done("page " + request.Query["offset"] + " of " + request.Query["category"]));
            // This endpoint reads limit and load_more_from from the form rather than the query,
            // unlike the product listing above.
            licence.Api.On("/get_purchase_api", request => Products(request.Form["limit"], request.Form["load_more_from"]));
            licence.Api.On("/get-product-by-id", request => Done("product " + request.Query["product_id"]));
            licence.Api.On("/get_products_api", request => "{\"api_status\":\"200\",\"data\":{\"name\":\"" + request.Form["name"] + "\"}}");

            // Arguments in order: limit 15, offset 30, price_start 1, price_end 9, category 4.
            var (listStatus, list) = await RequestsAsync.Product.GetProductsAsync("15", "30", "1", "9", "4");
            // Limit 10 and load_more_from 20 come back as the two product ids "10" and "20".
            var (pageStatus, page) = await RequestsAsync.Product.GetProduct("10", "20");
            var (byIdStatus, byId) = await RequestsAsync.Product.GetProductByIdAsync("7");
            var (itemStatus, item) = await RequestsAsync.Product.GetProducts("Shirt", "Blue", "2", "tee", "12", "3", "EUR", "none");

            Assert.Equal((200, 200, 200, 200), (listStatus, pageStatus, byIdStatus, itemStatus));
            Assert.Equal(new[] { "page 30 of 4", "product 7" }, new[] { Message((listStatus, list)), Message((byIdStatus, byId)) });
            Assert.Equal(new[] { "10", "20" }, Assert.IsType<GetProductsObject>(page).Data.Select(product => (string)product.Fields["id"]));
            Assert.Equal("Shirt", (string)Assert.IsType<GetProductDataObject>(item).Data.Fields["name"]);
            // Requests are recorded in call order, so index 0 is the GetProductsAsync call.
            var query = licence.Api.Requests[0].Query;
            // The server key travels as client_id in the query string for this endpoint.
            Assert.Equal(new[] { "15", GrantedLicence.AccessToken, GrantedLicence.ServerKey, "1", "9" },
                new[] { query["limit"], query["access_token"], query["client_id"], query["price_start"], query["price_end"] });
            // The purchase listing posts the server key under "hash" instead of client_id.
            Assert.Equal(GrantedLicence.ServerKey, licence.Api.Requests[1].Form["hash"]);
            Assert.Equal(GrantedLicence.ServerKey, licence.Api.Requests[2].Query["client_id"]);
            var sent = licence.Api.Requests[3].Form;
            Assert.Equal(new[] { "Blue", "2", "tee", "12", "3", "EUR", "none" },
                new[] { sent["description"], sent["category"], sent["tags"], sent["price"], sent["quantity"], sent["currency"], sent["notes"] });
        }

        [Fact]
        public async Task CreateEditAndDeletePostTheProduct()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/create-product", request => Done("created " + request.Form["title"]));
            licence.Api.On("/edit-product", request => Done("edited " + request.Form["product_id"] + " " + request.Form["title"]));
            licence.Api.On("/delete-product", request => Done("deleted " + request.Form["product_id"]));
            // A real file must exist on disk, since the attachment is uploaded from its path; only
            // its bare name is recorded.
            var image = Path.Combine(Path.GetTempPath(), "shirt.png");
            File.WriteAllText(image, "image");
            // The second attachment is marked as a link, so only the first one is uploaded as a
            // file.
            var attachments = new List<AttachmentsObject> { new() { Xname = "image", FileUrl = image }, new() { Xname = "link", FileUrl = "http://x", IsLink = "1" } };

            var upload = await RequestsAsync.Product.CreateProductAsync("Shirt", "Blue", "tee", "12", "3", "", "2", attachments);
            // An empty attachment list is the contrast case: it posts related_products, while the
            // upload above does not.
            var plain = await RequestsAsync.Product.CreateProductAsync("Cap", "Red", "hat", "5", "1", "", "2", new List<AttachmentsObject>());
            var edited = await RequestsAsync.Product.EditProductAsync("7", "Hat", "Red", "hat", "5", "1", "", "2");
            var deleted = await RequestsAsync.Product.DeleteProductAsync("7");

            Assert.Equal(new[] { 200, 200, 200, 200 }, new[] { upload.Code, plain.Code, edited.Code, deleted.Code });
            Assert.Equal(new[] { "created Shirt", "created Cap", "edited 7 Hat", "deleted 7" },
                new[] { Message(upload), Message(plain), Message(edited), Message(deleted) });
            // Index 0 is the upload with attachments and index 1 the plain create.
            var (uploaded, posted) = (licence.Api.Requests[0].Form, licence.Api.Requests[1].Form);
            Assert.Equal(new[] { "12", "3", GrantedLicence.ServerKey }, new[] { uploaded["price"], uploaded["units"], uploaded["client_id"] });
            Assert.False(uploaded.ContainsKey("related_products"));
            // Exactly one file name is recorded, which shows the link attachment was not sent as a
            // file.
            Assert.Equal("shirt.png", Assert.Single(licence.Api.Requests[0].FileNames));
            // Without attachments related_products is still posted, as an empty string.
            Assert.Equal("", posted["related_products"]);
            Assert.All(licence.Api.Requests, request => Assert.Equal(GrantedLicence.AccessToken, request.Form["access_token"]));
        }

        [Fact]
        public async Task ReviewsGiveTheReviews()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-product-reviews", request => Done("reviews of " + request.Query["product_id"] + " from " + request.Query["offset"]));

            // Arguments are product id 7, limit 20 and offset 40; the reply shows the offset was
            // sent.
            var (apiStatus, respond) = await RequestsAsync.Product.GetProductReviewsAsync("7", "20", "40");

            Assert.Equal(200, apiStatus);
            Assert.Equal("reviews of 7 from 40", Message((apiStatus, respond)));
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Query["client_id"]);
        }

        [Fact]
        public async Task CartAddsListsChangesAndBuys()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Adding to the cart sends its fields in the query string, while the other cart calls
            // post a form.
            licence.Api.On("/add-to-cart", request => Done("added " + request.Query["product_id"] + " " + request.Query["type"]));
            licence.Api.On("/get-carts-endpoint", request => Products(request.Form["limit"], request.Form["offset"]));
            // This endpoint answers with a message of "200", and the status carries the echoed
            // product id and quantity joined by "x".
            licence.Api.On("/change-qty-product-endpoint", request => "{\"message\":\"200\",\"status\":\"" + request.Form["product_id"] + "x" + request.Form["qty"] + "\"}");
            licence.Api.On("/buy-product-endpoint", request => "{\"message\":\"200\",\"status\":\"" + request.Form["address_id"] + "\"}");

            var added = await RequestsAsync.Product.AddToCartAsync("7", "add");
            var (cartStatus, cart) = await RequestsAsync.Product.GetCartsAsync("20", "40");
            // Product 7 with quantity 3 therefore comes back as status "7x3".
            var (changeStatus, changed) = await RequestsAsync.Product.ChangeQtyProductAsync("7", "3");
            var (buyStatus, bought) = await RequestsAsync.Product.BuyProductAsync("11");

            Assert.Equal((200, 200, 200, 200), (added.Code, cartStatus, changeStatus, buyStatus));
            Assert.Equal("added 7 add", Message(added));
            var items = Assert.IsType<GetCartsObject>(cart).Data;
            // The ids echo limit 20 and offset 40 from GetCartsAsync.
            Assert.Equal(new[] { "20", "40" }, new[] { (string)items[0]["id"], (string)items[1]["id"] });
            Assert.Equal("7x3", Assert.IsType<MessageObject>(changed).Status);
            Assert.Equal("11", Assert.IsType<MessageObject>(bought).Status);
            Assert.Equal(GrantedLicence.ServerKey, licence.Api.Requests[0].Query["client_id"]);
            // The three form-posting cart calls all post the server key under the same field name,
            // alongside the access token.
            Assert.All(new[] { licence.Api.Requests[1], licence.Api.Requests[2], licence.Api.Requests[3] },
                request => Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { request.Form["access_token"], request.Form["UNREADABLE_PARAMETER_NAME"] }));
        }

        [Fact]
        public async Task UserProductsAndRegisteredPurchase()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The user id and limit come back as the two product ids.
            licence.Api.On("/get-user-products-endpoint", request => Products(request.Form["user_id"], request.Form["limit"]));
            licence.Api.On("/post_registered_purchase_api", request => Done("registered " + request.Form["product_id"]));

            // Only the user id is given, so the call falls back to limit 15 and offset 0, as the
            // next checks show.
            var (userStatus, user) = await RequestsAsync.Product.GetUserProductsAsync("42");
            var registered = await RequestsAsync.Product.RegisteredPurchase("7");

            Assert.Equal((200, 200), (userStatus, registered.apiStatus));
            Assert.Equal(new[] { "42", "15" }, Assert.IsType<GetProductsObject>(user).Data.Select(product => (string)product.Fields["id"]));
            Assert.Equal("registered 7", Message(registered));
            // The defaults are pinned here: limit "15" and offset "0".
            Assert.Equal(new[] { "42", "15", "0" }, new[] { licence.Api.Requests[0].Form["user_id"], licence.Api.Requests[0].Form["limit"], licence.Api.Requests[0].Form["offset"] });
            Assert.Equal(GrantedLicence.ServerKey, licence.Api.Requests[1].Form["hash"]);
        }

        [Fact]
        public async Task RefusedCallsSendNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Clearing the purchase flag makes every call refuse before sending, so nothing
            // reaches the API.
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            // Each method reports its own refusal text; this one repeats the same line twice.
            Assert.Equal((404, (object)"There was an error processing your request.\nThere was an error processing your request."), await RequestsAsync.Product.GetCartsAsync());
            Assert.Equal((404, (object)"No internet connection."), await RequestsAsync.Product.RegisteredPurchase("7"));
            Assert.Equal((404, (object)"Check your network connection and try again."), await RequestsAsync.Product.GetProductData("7"));
            // The guard and catch of these calls read hidden text, so the refusal ends in an exception.
            await Assert.ThrowsAsync<InvalidOperationException>(() => RequestsAsync.Product.ChangeQtyAsync("7", "3"));
            // From here the refusal text changes, as the two expected messages that follow show.
            PurchaseVerifier.EncodedKey = "";
            Assert.Equal((404, (object)"The product could not be deleted.\nThe version of this app is not correct."), await RequestsAsync.Product.DeleteProductAsync("7"));
            Assert.Equal((404, (object)"The version of this app is not correct."), await RequestsAsync.Product.GetProductsAsync());
            // None of the refused calls reached the server.
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallsGiveTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Some refusals carry both api_status and status, others only api_status, and both
            // shapes must come back as code 400.
            licence.Api.On("/get-products", request => "{\"api_status\":\"400\",\"status\":\"400\",\"error\":\"No products\"}");
            licence.Api.On("/get-carts-endpoint", request => "{\"api_status\":\"400\",\"error\":\"No cart\"}");
            // The buy endpoint signals success through its message field, so a message other than
            // "200" together with an error counts as refused.
            licence.Api.On("/buy-product-endpoint", request => "{\"message\":\"Out of stock\",\"error\":\"Out of stock\"}");
            licence.Api.On("/get_products_api", request => "{\"api_status\":\"400\",\"error\":\"Bad item\"}");

            var refused = new[]
            {
                await RequestsAsync.Product.GetProductsAsync(),
                await RequestsAsync.Product.GetCartsAsync(),
                await RequestsAsync.Product.BuyProductAsync("11"),
                await RequestsAsync.Product.GetProducts("a", "b", "c", "d", "e", "f", "g", "h"),
                // No reply is registered here, so the stand-in answers HTTP 404 with its JSON error.
                await RequestsAsync.Product.EditProductAsync("7", "Hat", "Red", "hat", "5", "1", "", "2"),
            };

            // Every refusal is reported as 400 with an ErrorObject, whichever shape the server
            // used.
            Assert.All(refused, result => Assert.Equal(400, result.Item1));
            Assert.Equal(new[] { "No products", "No cart", "Out of stock", "Bad item", "no reply registered for /edit-product" },
                Array.ConvertAll(refused, result => Assert.IsType<ErrorObject>(result.Item2).Error));
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/add-to-cart", request => "<html>busy</html>");
            licence.Api.On("/create-product", request => "<html>busy</html>");
            licence.Api.On("/get_purchase_api", request => "<html>busy</html>");

            var added = await RequestsAsync.Product.AddToCartAsync("7", "add");
            var created = await RequestsAsync.Product.CreateProductAsync("Cap", "Red", "hat", "5", "1", "", "2", new List<AttachmentsObject>());
            var page = await RequestsAsync.Product.GetProduct("10", "0");

            // A non-JSON reply gives 404 from most calls but 399 from product creation.
            Assert.Equal((404, 399, 404), (added.Code, created.Code, page.apiStatus));
            // Cart and create failures start with their own lead line, followed by the underlying
            // error on the next line.
            Assert.StartsWith("The product could not be added to the cart.\n", Assert.IsType<string>(added.Data));
            Assert.StartsWith("The product could not be created.\n", Assert.IsType<string>(created.Data));
            // Only a non-empty error text is required for the listing, not its wording.
            Assert.False(string.IsNullOrEmpty(Assert.IsType<string>(page.respond)));
        }
    }
}
