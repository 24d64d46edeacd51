using System.Threading.Tasks;
using DeepSoundClient.Classes.Address;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Requests;
using InAppBilling.AppCore;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DeepSoundClient.Tests
{
    public class AddressTests
    {
        /// <summary>
        /// Only id and name vary; the other fields are fixed, so tests can build every address from
        /// these two.
        /// </summary>
        private static string Address(string id, string name) =>
            new JObject { ["id"] = id, ["name"] = name, ["phone"] = "555", ["address"] = "1 Road", ["country"] = "NL", ["city"] = "Delft", ["zip"] = "2611" }.ToString();

        [Fact]
        public async Task GetAddressListPostsPageAndGivesTheAddresses()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/fetch-address-list", request =>
                "{\"status\":\"200\",\"data\":[" + Address(request.Form["offset"], "Home") + "," + Address(request.Form["limit"], "Work") + "]}");

            var (apiStatus, respond) = await RequestsAsync.Address.GetAddressListAsync("2", "5");

            Assert.Equal(200, apiStatus);
            var list = Assert.IsType<DataAddressList>(respond);
            // The call was made with ("2", "5") and the reply puts offset in the first id and
            // limit in the second, so "5" then "2" shows the first argument goes as limit and the
            // second as offset.
            Assert.Equal(new[] { "5", "2" }, new[] { list.Data[0].Id, list.Data[1].Id });
            Assert.Equal(new[] { "Home", "Work" }, new[] { list.Data[0].Name, list.Data[1].Name });
            var sent = Assert.Single(licence.Api.Requests).Form;
            // Listing addresses also sends the user id besides the token and the key.
            Assert.Equal(GrantedLicence.UserId, sent["user_id"]);
            Assert.Equal(GrantedLicence.AccessToken, sent["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, sent["server_key"]);
        }

        [Fact]
        public async Task CreateAddressPostsTheFieldsAndGivesTheNewAddress()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The first attempt is dropped, and the asserts then read the repeated request through
            // Resent(), so this test relies on the create call sending again after a dropped
            // connection.
            licence.Api.On("/create-address", GrantedLicence.DropFirst(request => "{\"status\":\"200\",\"data\":" + Address("11", request.Form["name"]) + "}"));

            var (apiStatus, respond) = await RequestsAsync.Address.CreateAddressAsync("Home", "555", "NL", "Delft", "2611", "1 Road");

            Assert.Equal(200, apiStatus);
            var created = Assert.IsType<CreateAddressObject>(respond);
            Assert.Equal("11", created.Data.Id);
            Assert.Equal("Home", created.Data.Name);
            var sent = licence.Resent().Form;
            Assert.Equal(GrantedLicence.AccessToken, sent["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, sent["server_key"]);
            // Each positional argument must land under its own field: name, phone, country, city,
            // zip, address, in that order.
            Assert.Equal(new[] { "Home", "555", "NL", "Delft", "2611", "1 Road" },
                new[] { sent["name"], sent["phone"], sent["country"], sent["city"], sent["zip"], sent["address"] });
        }

        [Fact]
        public async Task EditAddressPostsTheIdAndGivesTheEditedAddress()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The reply echoes id and name, so the edited address proves both reached the server.
            licence.Api.On("/edit-address", request => "{\"status\":\"200\",\"data\":" + Address(request.Form["id"], request.Form["name"]) + "}");

            var (apiStatus, respond) = await RequestsAsync.Address.EditAddressAsync("11", "Office", "555", "NL", "Delft", "2611", "1 Road");

            Assert.Equal(200, apiStatus);
            var edited = Assert.IsType<CreateAddressObject>(respond);
            Assert.Equal("11", edited.Data.Id);
            Assert.Equal("Office", edited.Data.Name);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(GrantedLicence.UserId, sent["user_id"]);
            Assert.Equal(GrantedLicence.ServerKey, sent["server_key"]);
        }

        [Fact]
        public async Task DeleteAddressPostsTheIdAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/delete-address", request => "{\"status\":\"200\",\"message\":\"Address " + request.Form["id"] + " deleted\"}");

            var (apiStatus, respond) = await RequestsAsync.Address.DeleteAddressesAsync("11");

            Assert.Equal(200, apiStatus);
            Assert.Equal("Address 11 deleted", Assert.IsType<MessageObject>(respond).Message);
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["server_key"]);
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            var (apiStatus, respond) = await RequestsAsync.Address.GetAddressListAsync();

            Assert.Equal(404, apiStatus);
            // The exact text is asserted; changing the licence refusal message breaks this test.
            Assert.Equal("Error: The licence of this app is not verified.", respond);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task MissingWebsiteSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            PurchaseVerifier.EncodedKey = "";

            var (apiStatus, respond) = await RequestsAsync.Address.DeleteAddressesAsync("11");

            Assert.Equal(404, apiStatus);
            // This refusal text differs from the licence one, so the two causes can be told apart.
            Assert.Equal("Error: The website of this app is not configured.", respond);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // A 400 in the JSON body becomes the returned status and an ErrorObject with the
            // server's own text.
            licence.Api.On("/edit-address", request => "{\"status\":\"400\",\"error\":\"Address not found\"}");

            var (apiStatus, respond) = await RequestsAsync.Address.EditAddressAsync("99", "Office", "555", "NL", "Delft", "2611", "1 Road");

            Assert.Equal(400, apiStatus);
            var error = Assert.IsType<ErrorObject>(respond);
            Assert.Equal("400", error.Status);
            Assert.Equal("Address not found", error.Error);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // A reply that is not JSON must end as 404 with an "Error: " text, not an exception.
            licence.Api.On("/create-address", request => "<html>busy</html>");

            var (apiStatus, respond) = await RequestsAsync.Address.CreateAddressAsync("Home", "555", "NL", "Delft", "2611", "1 Road");

            Assert.Equal(404, apiStatus);
            Assert.StartsWith("Error: ", Assert.IsType<string>(respond));
        }
    }
}
