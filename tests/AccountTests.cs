using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.User;
using DeepSoundClient.Requests;
using InAppBilling.AppCore;
using Xunit;

namespace DeepSoundClient.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Every request in this class must carry the access token and the server key as form
        /// fields, not only in headers.
        /// </summary>
        private static void SentTokenAndKey(Servers.StandInRequest sent)
        {
            Assert.Equal(GrantedLicence.AccessToken, sent.Form["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, sent.Form["server_key"]);
        }

        [Fact]
        public async Task UpdateImageUserUploadsTheFileWithTheKey()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            var image = Path.Combine(Path.GetTempPath(), "account-me.jpg");
            File.WriteAllText(image, "image");
            // The reply echoes the uploaded file name, so the avatar check proves the file went
            // under its bare name, account-me.jpg, and not its full temp path.
            licence.Api.On("/update-image-user-url", request => "{\"status\":\"200\",\"data\":{\"avatar\":\"" + request.FileNames[0] + "\"}}");

            var (apiStatus, respond) = await RequestsAsync.User.UpdateImageUserWithApiKey(image);

            Assert.Equal(200, apiStatus);
            Assert.Equal("account-me.jpg", (string)Assert.IsType<GeneralObject>(respond).Data["avatar"]);
            var sent = Assert.Single(licence.Api.Requests);
            SentTokenAndKey(sent);
            // The upload also sends the server key as the Authorization header.
            Assert.Equal(GrantedLicence.ServerKey, sent.Headers["Authorization"]);
        }

        [Fact]
        public async Task UpdateUserDataPostsTheTypeAndTheFields()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Echoing both fields makes "profile Ann" prove that the type went as "action" and the
            // caller's fields were merged into the same form.
            licence.Api.On("/update-user-data-url", request => "{\"status\":\"200\",\"message\":\"" + request.Form["action"] + " " + request.Form["first_name"] + "\"}");

            var (apiStatus, respond) = await RequestsAsync.User.UpdateUserData("profile", new Dictionary<string, string> { ["first_name"] = "Ann" });

            Assert.Equal(200, apiStatus);
            Assert.Equal("profile Ann", Assert.IsType<MessageObject>(respond).Message);
            SentTokenAndKey(Assert.Single(licence.Api.Requests));
        }

        [Fact]
        public async Task GetSoundDataPostsTheTypeAndGivesTheTracks()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Two tracks come back only when action is "liked" and limit is "2"; anything else
            // gives an empty list, so a count of 2 proves both fields arrived.
            licence.Api.On("/get-sound-data-url", request => "{\"status\":\"200\",\"data\":" + (request.Form["action"] == "liked" && request.Form["limit"] == "2" ? "[{\"action\":\"liked\"},{}]" : "[]") + "}");

            var (apiStatus, respond) = await RequestsAsync.User.GetSoundData("liked", new Dictionary<string, string> { ["limit"] = "2" });

            Assert.Equal(200, apiStatus);
            var tracks = Assert.IsType<GetSoundDataObject>(respond).Data;
            Assert.Equal(2, tracks.Count);
            Assert.Equal("liked", (string)tracks[0].Fields["action"]);
            SentTokenAndKey(Assert.Single(licence.Api.Requests));
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // When the purchase check fails, the call must return 404 with an "Error: " text
            // before anything reaches the server.
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            var (apiStatus, respond) = await RequestsAsync.User.GetSoundData("liked", new Dictionary<string, string>());

            Assert.Equal(404, apiStatus);
            Assert.StartsWith("Error: ", Assert.IsType<string>(respond));
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task MissingWebsiteSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Once the encoded key is cleared, the call must refuse locally with 404 and send
            // nothing.
            PurchaseVerifier.EncodedKey = "";

            var (apiStatus, respond) = await RequestsAsync.User.UpdateUserData("profile", new Dictionary<string, string>());

            Assert.Equal(404, apiStatus);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/update-user-data-url", request => "{\"status\":\"400\",\"error\":\"Unknown type\"}");

            var (apiStatus, respond) = await RequestsAsync.User.UpdateUserData("nothing", new Dictionary<string, string>());

            Assert.Equal(400, apiStatus);
            var error = Assert.IsType<ErrorObject>(respond);
            Assert.Equal("400", error.Status);
            Assert.Equal("Unknown type", error.Error);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // A body that is not JSON must give 404 and an "Error: " text, not throw.
            licence.Api.On("/get-sound-data-url", request => "<html>busy</html>");

            var (apiStatus, respond) = await RequestsAsync.User.GetSoundData("liked", new Dictionary<string, string>());

            Assert.Equal(404, apiStatus);
            Assert.StartsWith("Error: ", Assert.IsType<string>(respond));
        }
    }
}
