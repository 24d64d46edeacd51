using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Advertise;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Requests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DeepSoundClient.Tests
{
    public class AdvertiseTests
    {
        /// <summary>
        /// List items are read as raw JSON by key, so an id and a name are all the list and create
        /// checks need.
        /// </summary>
        private static string Ad(string id, string name) => new JObject { ["id"] = id, ["name"] = name }.ToString();

        /// <summary>
        /// The fixed name is overwritten on every run; only the bare file name is compared with
        /// what the server received.
        /// </summary>
        private static string TempFile(string name)
        {
            var path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllText(path, "media");
            return path;
        }

        [Fact]
        public async Task GetAdvertiseListPostsPageAndGivesTheAds()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-advertise", request =>
                "{\"status\":\"200\",\"data\":[" + Ad(request.Form["offset"], "Spring") + "," + Ad(request.Form["limit"], "Summer") + "]}");

            var (apiStatus, respond) = await RequestsAsync.Advertise.GetAdvertiseListAsync("2", "5");

            Assert.Equal(200, apiStatus);
            var list = Assert.IsType<GetAdvertiseListObject>(respond);
            // The call was made with ("2", "5"); "5" in the first id, which echoes offset, shows
            // the first argument goes as limit and the second as offset.
            Assert.Equal(new[] { "5", "2" }, new[] { (string)list.Data[0]["id"], (string)list.Data[1]["id"] });
            Assert.Equal(new[] { "Spring", "Summer" }, new[] { (string)list.Data[0]["name"], (string)list.Data[1]["name"] });
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(GrantedLicence.AccessToken, sent["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, sent["server_key"]);
        }

        [Fact]
        public async Task CreateAdvertisePostsTheFieldsWithTheImage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/create-advertise", request => "{\"status\":\"200\",\"data\":" + Ad("7", request.Form["name"]) + "}");

            var (apiStatus, respond) = await RequestsAsync.Advertise.CreateAdvertiseAsync(
                new Dictionary<string, string> { ["name"] = "Spring", ["budget"] = "10" }, "image", TempFile("ad.jpg"));

            Assert.Equal(200, apiStatus);
            Assert.Equal("Spring", (string)Assert.IsType<CreateAdvertiseObject>(respond).Data["name"]);
            var sent = Assert.Single(licence.Api.Requests);
            // The caller's fields are merged into one form with the token and the key, and the
            // image is sent as a file part.
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey, "Spring", "10" },
                new[] { sent.Form["access_token"], sent.Form["server_key"], sent.Form["name"], sent.Form["budget"] });
            Assert.Equal("ad.jpg", Assert.Single(sent.FileNames));
        }

        [Fact]
        public async Task CreateAdvertiseByHandleAdsPostsTheFieldsWithTheVideo()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // This endpoint reports its result under "api_status", not "status".
            licence.Api.On("/handle-ads-url", request => "{\"api_status\":\"200\",\"data\":" + Ad("8", request.Form["name"]) + "}");

            var (statusCode, resultObject) = await RequestsAsync.Advertise.CreateAdvertiseByHandleAdsAsync(
                new Dictionary<string, string> { ["name"] = "Summer" }, TempFile("clip.mp4"), "video");

            Assert.Equal(200, statusCode);
            Assert.Equal("Summer", (string)Assert.IsType<CreateAdvertiseObject>(resultObject).Data["name"]);
            var sent = Assert.Single(licence.Api.Requests);
            // Here the server key goes as "hash_id", the access token as "user_id", and "s" must
            // be "create".
            Assert.Equal(new[] { GrantedLicence.ServerKey, GrantedLicence.AccessToken, "create", "Summer" },
                new[] { sent.Form["hash_id"], sent.Form["user_id"], sent.Form["s"], sent.Form["name"] });
            Assert.Equal("clip.mp4", Assert.Single(sent.FileNames));
        }

        [Fact]
        public async Task EditAdvertisePostsEachArgumentUnderItsName()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/edit-advertise-url", request => "{\"status\":\"200\",\"data\":" + Ad(request.Form["id"], request.Form["name"]) + "}");

            var (apiStatus, respond) = await RequestsAsync.Advertise.EditAdvertiseAsync("7", "Autumn", "555", "NL", "Delft", "2611", "1 Road");

            Assert.Equal(200, apiStatus);
            var edited = Assert.IsType<CreateAdvertiseObject>(respond);
            Assert.Equal(new[] { "7", "Autumn" }, new[] { (string)edited.Data["id"], (string)edited.Data["name"] });
            var sent = Assert.Single(licence.Api.Requests).Form;
            // After the id and name, the positional arguments go out as phone, country, city, zip
            // and address, in that order.
            Assert.Equal(new[] { "555", "NL", "Delft", "2611", "1 Road", GrantedLicence.ServerKey },
                new[] { sent["phone"], sent["country"], sent["city"], sent["zip"], sent["address"], sent["server_key"] });
        }

        [Fact]
        public async Task DeleteAdvertisePostsTheIdAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/delete-advertise-url", request => "{\"status\":\"200\",\"message\":\"Ad " + request.Form["id"] + " deleted\"}");

            var (apiStatus, respond) = await RequestsAsync.Advertise.DeleteAdvertiseAsync("7");

            Assert.Equal(200, apiStatus);
            Assert.Equal("Ad 7 deleted", Assert.IsType<MessageObject>(respond).Message);
            Assert.Equal(GrantedLicence.AccessToken, Assert.Single(licence.Api.Requests).Form["access_token"]);
        }

        [Fact]
        public async Task PaymentPostsTheUrlAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Payment also uses "api_status", with the same user_id and hash_id pairing as the
            // handle-ads call.
            licence.Api.On("/advertise-url", request => "{\"api_status\":\"200\",\"message\":\"Paid for " + request.Form["url"] + "\"}");

            var (statusCode, resultObject) = await RequestsAsync.Advertise.Create_Advertise_PaymentAsync("https://pay.example/ad/7");

            Assert.Equal(200, statusCode);
            Assert.Equal("Paid for https://pay.example/ad/7", Assert.IsType<MessageObject>(resultObject).Message);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["user_id"], sent["hash_id"] });
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            var (apiStatus, respond) = await RequestsAsync.Advertise.DeleteAdvertiseAsync("7");
            var (statusCode, resultObject) = await RequestsAsync.Advertise.Create_Advertise_PaymentAsync("https://pay.example/ad/7");

            Assert.Equal(404, apiStatus);
            Assert.Equal("Error: The licence of this app is not verified.", respond);
            Assert.Equal(404, statusCode);
            // The payment call refuses with its own text, not the licence message, yet still
            // returns 404 and sends nothing.
            Assert.Equal("Error: Please notify admin about this site problem", resultObject);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/edit-advertise-url", request => "{\"status\":\"400\",\"error\":\"Ad not found\"}");

            var (apiStatus, respond) = await RequestsAsync.Advertise.EditAdvertiseAsync("99", "Autumn", "555", "NL", "Delft", "2611", "1 Road");

            Assert.Equal(400, apiStatus);
            // The server's error text must reach the caller unchanged.
            Assert.Equal("Ad not found", Assert.IsType<ErrorObject>(respond).Error);
        }

        [Fact]
        public async Task ReplyWithoutApiStatusGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Without "api_status" the payment reply counts as refused: it gives 400 and an
            // ErrorObject even though "status" says 200.
            licence.Api.On("/advertise-url", request => "{\"status\":\"200\",\"error\":\"No payment\"}");

            var (statusCode, resultObject) = await RequestsAsync.Advertise.Create_Advertise_PaymentAsync("https://pay.example/ad/7");

            Assert.Equal(400, statusCode);
            Assert.Equal("No payment", Assert.IsType<ErrorObject>(resultObject).Error);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-advertise", request => "<html>busy</html>");

            var (apiStatus, respond) = await RequestsAsync.Advertise.GetAdvertiseListAsync();

            // A reply that is not JSON ends as 404 with an "Error: " text.
            Assert.Equal(404, apiStatus);
            Assert.StartsWith("Error: ", Assert.IsType<string>(respond));
        }
    }
}
