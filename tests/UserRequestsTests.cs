using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Stations;
using DeepSoundClient.Classes.User;
using DeepSoundClient.Requests;
using Xunit;

namespace DeepSoundClient.Tests
{
    /// <summary>
    /// The User calls of RequestsAsync.User.Follow, .Auth, .Purchases and .Image.
    /// </summary>
    public class UserRequestsTests
    {
        /// <summary>
        /// Builds a success reply whose status field is named by the caller, because some endpoints
        /// answer with "api_status" and others with "status". For example, Reply("status", "[]")
        /// gives {"status":"200","data":[]}.
        /// </summary>
        private static string Reply(string status, string data) => "{\"" + status + "\":\"200\",\"data\":" + data + "}";

        [Theory]
        [InlineData(true, "/follow-user")]
        [InlineData(false, "/un-follow-user")]
        public async Task FollowUnFollowPostsTheTypeToItsEndpoint(bool follow, string path)
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The handler echoes the posted "type" back as the message. The assertion on "9"
            // therefore proves that the user id went out under the "type" key.
            licence.Api.On(path, request => "{\"api_status\":\"200\",\"status\":\"200\",\"message\":\"" + request.Form["type"] + "\"}");

            var (code, respond) = await RequestsAsync.User.FollowUnFollowUserByTypeAsync("9", follow);

            Assert.Equal(200, code);
            Assert.Equal("9", Assert.IsType<MessageObject>(respond).Message);
            var sent = Assert.Single(licence.Api.Requests).Form;
            // These calls post the access token as "access_token" and the server key as "s". Auth
            // below uses a different layout.
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["s"] });
        }

        [Fact]
        public async Task GetGenresGivesTheGenres()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The first genre's name echoes the posted "s". The second item has no name, which
            // checks that a missing field does not stop the list from parsing.
            licence.Api.On("/genres", request => Reply("api_status", "[{\"id\":1,\"cateogry_name\":\"" + request.Form["s"] + "\"},{\"id\":2}]"));

            var (code, respond) = await RequestsAsync.User.GetGenresAsync();

            Assert.Equal(200, code);
            var genres = Assert.IsType<GenresObject>(respond).Data;
            Assert.Equal(new[] { 1, 2 }, genres.Select(genre => genre.Id));
            Assert.Equal(GrantedLicence.ServerKey, genres[0].CateogryName);
            Assert.Equal(GrantedLicence.AccessToken, Assert.Single(licence.Api.Requests).Form["access_token"]);
        }

        [Fact]
        public async Task GetArtistsPostsTheUserAndTypeAndGivesTheArtists()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Each artist id echoes one posted field. The expected order "7", "top" pins the first
            // argument to user_id and the second to type.
            licence.Api.On("/artists", request => Reply("api_status", "[{\"id\":\"" + request.Form["user_id"] + "\"},{\"id\":\"" + request.Form["type"] + "\"}]"));

            var (code, respond) = await RequestsAsync.User.GetArtistsByTypeAsync("7", "top");

            Assert.Equal(200, code);
            Assert.Equal(new[] { "7", "top" }, Assert.IsType<MessageDataObject>(respond).Data.Select(artist => (string)artist["id"]));
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["s"] });
        }

        [Fact]
        public async Task AuthPostsTheCredentialsAndGivesTheToken()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The token is built from the posted password, so "t-secret" proves the password was
            // sent unchanged.
            licence.Api.On("/login-url", request => "{\"api_status\":\"200\",\"access_token\":\"t-" + request.Form["password"] + "\",\"data\":{\"email\":\"" + request.Form["email"] + "\"}}");

            var (apiStatus, result) = await RequestsAsync.User.Auth(GrantedLicence.Email, "secret", "x");

            Assert.Equal(200, apiStatus);
            var login = Assert.IsType<MessageDataObject>(result);
            Assert.Equal(("t-secret", GrantedLicence.Email), (login.AccessToken, (string)login.Data["email"]));
            var sent = Assert.Single(licence.Api.Requests).Form;
            // For login the access token goes under "s" and the server key under "hash", not under
            // "access_token" and "s" as in the calls above.
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["s"], sent["hash"] });
        }

        [Fact]
        public async Task FbAuthPostsTheFacebookTokenAndGivesTheToken()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/fb_auth-url", request => "{\"api_status\":\"200\",\"access_token\":\"t-" + request.Form["access_token_fb"] + "\",\"data\":{\"username\":\"" + request.Form["username"] + "\"}}");

            // The arguments are posted as user_id, username and access_token_fb, in that order.
            var (apiStatus, result) = await RequestsAsync.User.Fb_Auth("7", "ann", "fb-1");

            Assert.Equal(200, apiStatus);
            var login = Assert.IsType<MessageDataObject>(result);
            Assert.Equal(("t-fb-1", "ann"), (login.AccessToken, (string)login.Data["username"]));
            var sent = Assert.Single(licence.Api.Requests).Form;
            // As with Auth, "hash" carries the server key.
            Assert.Equal(new[] { "7", GrantedLicence.ServerKey }, new[] { sent["user_id"], sent["hash"] });
        }

        [Fact]
        public async Task RegisterPostsTheNewUserAndGivesTheUser()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/register-url", request => "{\"api_status\":\"200\",\"data\":{\"username\":\"" + request.Form["username"] + "\",\"email\":\"" + request.Form["email"] + "\"}}");

            var (apiStatus, result) = await RequestsAsync.User.Register("ann", GrantedLicence.Email, "secret");

            Assert.Equal(200, apiStatus);
            var data = Assert.IsType<MessageDataObject>(result).Data;
            Assert.Equal(new[] { "ann", GrantedLicence.Email }, new[] { (string)data["username"], (string)data["email"] });
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { "secret", GrantedLicence.ServerKey }, new[] { sent["password"], sent["hash"] });
        }

        [Fact]
        public async Task GetMyPurchasesPostsThePageAndGivesTheTracks()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The count echoes the posted offset, so a Count of 10 shows that the third argument
            // is the offset. The empty second item must still be counted as a track.
            licence.Api.On("/get-my-purchases", request => Reply("status", "{\"count\":" + request.Form["offset"] + ",\"data\":[{\"id\":\"" + request.Form["user_id"] + "\"},{}]}"));

            var (code, data) = await RequestsAsync.User.GetMyPurchases("7", "5", "10");

            Assert.Equal(200, code);
            var tracks = Assert.IsType<LikedObject>(data).Data;
            Assert.Equal((10, 2, "7"), (tracks.Count, tracks.SoundList.Count, (string)tracks.SoundList[0].Fields["id"]));
            var sent = Assert.Single(licence.Api.Requests).Form;
            // Purchases post the key as "server_key" rather than "s", and the second argument goes
            // out as limit.
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey, "7", "5" }, new[] { sent["access_token"], sent["server_key"], sent["user_id"], sent["limit"] });
        }

        [Fact]
        public async Task GetFeedPostsThePageAndGivesTheActivities()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Activity names echo limit and then offset, so the expected "5", "10" pins the
            // argument order.
            licence.Api.On("/fetch-track-new-feed", request => Reply("status", "[{\"s_name\":\"" + request.Form["limit"] + "\"},{\"s_name\":\"" + request.Form["offset"] + "\"}]"));

            var (code, data) = await RequestsAsync.User.GetFeed("5", "10");

            Assert.Equal(200, code);
            Assert.Equal(new[] { "5", "10" }, Assert.IsType<GetFeedObject>(data).Data.Select(activity => activity.SName));
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["server_key"] });
        }

        [Fact]
        public async Task GetProUserDataGivesTheUsers()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The handler answers with an empty object unless the server key matches. A wrong key
            // therefore fails the type assertion instead of passing.
            licence.Api.On("/pro-register-data", request => request.Form["server_key"] == GrantedLicence.ServerKey ? Reply("status", "[{\"token\":\"" + request.Form["access_token"] + "\"},{}]") : "{}");

            var (code, data) = await RequestsAsync.User.GetProUserData();

            Assert.Equal(200, code);
            var users = Assert.IsType<TopArtistsObject>(data).Data;
            Assert.Equal(2, users.Count);
            Assert.Equal(GrantedLicence.AccessToken, (string)users[0].Fields["token"]);
            Assert.Equal(GrantedLicence.AccessToken, Assert.Single(licence.Api.Requests).Form["access_token"]);
        }

        [Fact]
        public async Task SearchStationsPostsTheSearchAndGivesTheStations()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/search-station", request => Reply("api_status", "[{\"name\":\"" + request.Form["keywords"] + "\"},{\"name\":\"" + request.Form["category"] + "\"}]"));

            var (apiStatus, respond) = await RequestsAsync.User.SearchStations("jazz", "radio", "10");

            Assert.Equal(200, apiStatus);
            Assert.Equal(new[] { "jazz", "radio" }, Assert.IsType<SearchStationsObject>(respond).Data.Select(station => (string)station["name"]));
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey, "10" }, new[] { sent["access_token"], sent["server_key"], sent["offset"] });
        }

        [Fact]
        public async Task UpdateImageUserUploadsTheAvatar()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The avatar echoes the uploaded file name. It must be the bare name, not the full
            // temp path.
            licence.Api.On("/update-image-user-profile", request => Reply("api_status", "{\"avatar\":\"" + request.FileNames[0] + "\"}"));
            var image = Path.Combine(Path.GetTempPath(), "me.jpg");
            File.WriteAllText(image, "image");

            var (apiStatus, respond) = await RequestsAsync.User.UpdateImageUser(image);

            Assert.Equal(200, apiStatus);
            Assert.Equal("me.jpg", (string)Assert.IsType<GeneralObject>(respond).Data["avatar"]);
            var sent = Assert.Single(licence.Api.Requests);
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent.Form["access_token"], sent.Form["server_key"] });
            // The upload must carry this exact User-Agent header.
            Assert.Equal("https://www.client.example", sent.Headers["User-Agent"]);
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The purchase flag is cleared after setup. Every call must then return 404 before
            // anything is sent, as the empty request list checks at the end.
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            // Each call has its own fixed 404 result, including an empty message for Auth. These
            // exact values are what this test pins.
            Assert.Equal((404, "1kOJlETJBER=QP5kBCdkFmSEpQZ"), await RequestsAsync.User.GetGenresAsync());
            Assert.Equal((404, ""), await RequestsAsync.User.Auth(GrantedLicence.Email, "secret", "x"));
            Assert.Equal((404, "The application license is not activated"), await RequestsAsync.User.GetFeed("5", "10"));
            Assert.Equal((404, "Request not completeCheck your internet connection"), await RequestsAsync.User.SearchStations("jazz", "radio", "10"));
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // A 400 api_status must yield an ErrorObject with the server's status and error text.
            // The keyword is echoed to show that the reply body is really parsed.
            licence.Api.On("/search-station", request => "{\"api_status\":\"400\",\"status\":\"400\",\"error\":\"No station " + request.Form["keywords"] + "\"}");

            var (apiStatus, respond) = await RequestsAsync.User.SearchStations("jazz", "radio", "10");

            Assert.Equal(400, apiStatus);
            var error = Assert.IsType<ErrorObject>(respond);
            Assert.Equal(("400", "No station jazz"), (error.Status, error.Error));
        }

        [Fact]
        public async Task StatusOtherThan200GivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-my-purchases", request => "{\"api_status\":\"200\",\"status\":\"401\",\"error\":\"No purchases\"}");

            var (code, data) = await RequestsAsync.User.GetMyPurchases("7", "5", "10");

            // An api_status of 200 is not enough. A "status" other than 200 still yields code 400
            // and an ErrorObject that keeps the server's own "401".
            Assert.Equal(400, code);
            var error = Assert.IsType<ErrorObject>(data);
            Assert.Equal(("401", "No purchases"), (error.Status, error.Error));
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/login-url", request => "<html>busy</html>");

            var (apiStatus, result) = await RequestsAsync.User.Auth(GrantedLicence.Email, "secret", "x");

            // A reply that is not JSON is reported as 404 with a string message rather than a
            // thrown exception.
            Assert.Equal(404, apiStatus);
            Assert.IsType<string>(result);
        }
    }
}
