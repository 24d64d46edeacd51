using System.Threading.Tasks;
using DeepSoundClient.Classes.Common;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Requests;
using Newtonsoft.Json.Linq;
using Servers;
using Xunit;

namespace DeepSoundClient.Tests
{
    /// <summary>
    /// Tests for RequestsAsync.Common. Most calls post server_key, user_id and access_token along
    /// with their own fields.
    /// </summary>
    public class CommonTests
    {
        private static string Message(string text) => new JObject { ["api_status"] = "200", ["message"] = text }.ToString();

        /// <summary>
        /// The "42" echoed back in several expected messages is GrantedLicence.UserId as it arrives
        /// in the user_id field.
        /// </summary>
        private static void AssertSignedIn(StandInRequest request)
        {
            Assert.Equal(new[] { GrantedLicence.ServerKey, GrantedLicence.UserId, GrantedLicence.AccessToken },
                new[] { request.Form["server_key"], request.Form["user_id"], request.Form["access_token"] });
        }

        /// <summary>
        /// The call is started by the caller and passed in as a task. It is awaited before the
        /// request list is read, so the request is recorded by then. The helper also requires
        /// exactly one request, at the given path.
        /// </summary>
        private static async Task AssertMessage(GrantedLicence licence, string path, Task<(int apiStatus, object respond)> call, string message)
        {
            var (apiStatus, respond) = await call;

            Assert.Equal(200, apiStatus);
            Assert.Equal(message, Assert.IsType<MessageObject>(respond).Message);
            var request = Assert.Single(licence.Api.Requests);
            Assert.Equal(path, request.Path);
            AssertSignedIn(request);
        }

        [Fact]
        public async Task ContactPostsTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/contact-us", request => Message(request.Form["name"] + " <" + request.Form["email"] + ">: " + request.Form["message"]));

            await AssertMessage(licence, "/contact-us", RequestsAsync.Common.ContactAsync("Ann", "ann@example.com", "Hello"), "Ann <ann@example.com>: Hello");
        }

        [Fact]
        public async Task GetNotificationsPostsTheUser()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-notifications", request => Message("Notifications of " + request.Form["user_id"]));

            await AssertMessage(licence, "/get-notifications", RequestsAsync.Common.GetNotificationsAsync(), "Notifications of 42");
        }

        [Fact]
        public async Task GetCountNotificationsPostsTheDevice()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-count-notifications", request => Message("Count for " + request.Form["device_id"]));

            await AssertMessage(licence, "/get-count-notifications", RequestsAsync.Common.GetCountNotificationsAsync("device-1"), "Count for device-1");
        }

        [Fact]
        public async Task GetPricesPostsTheUser()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-prices", request => Message("Prices for " + request.Form["user_id"]));

            await AssertMessage(licence, "/get-prices", RequestsAsync.Common.GetPricesAsync(), "Prices for 42");
        }

        [Fact]
        public async Task GetDiscoverPostsTheUser()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-discover", request => Message("Discover for " + request.Form["user_id"]));

            await AssertMessage(licence, "/get-discover", RequestsAsync.Common.GetDiscoverAsync(), "Discover for 42");
        }

        [Fact]
        public async Task SearchPostsTheKeywordAndOffsets()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-search", request => Message("Found " + request.Form["keyword_search"]));

            // offsetAlbums is named so the skipped optional arguments keep their defaults.
            await AssertMessage(licence, "/get-search", RequestsAsync.Common.SearchAsync("rock", "3", "free", offsetAlbums: "24"), "Found rock");
            // Still exactly one request, so AssertMessage recorded nothing extra.
            var sent = Assert.Single(licence.Api.Requests).Form;
            // Defaults: limit "12" and offset_songs "0". fetch is always the fixed list of six
            // kinds.
            Assert.Equal(new[] { "3", "free", "12", "0", "24", "songs,albums,artist,playlist,events,products" },
                new[] { sent["genres"], sent["publisher"], sent["limit"], sent["offset_songs"], sent["offset_albums"], sent["fetch"] });
        }

        [Fact]
        public async Task TopSellerGetsTheSellersWithoutAForm()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // TopSellerAsync uses GET with an empty form. AssertMessage is not used here because
            // its sign-in check reads form fields this request doesn't carry.
            licence.Api.On("/android/get_top_sellers.php", request => Message(request.Method + " top sellers"));

            var (apiStatus, respond) = await RequestsAsync.Common.TopSellerAsync();

            Assert.Equal(200, apiStatus);
            Assert.Equal("GET top sellers", Assert.IsType<MessageObject>(respond).Message);
            Assert.Empty(Assert.Single(licence.Api.Requests).Form);
        }

        [Fact]
        public async Task TopSongsPostsThePage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/android/get_top_songs.php", request => Message("Top " + request.Form["limit"] + " from " + request.Form["offset"]));

            // The first argument is limit and the second is offset.
            await AssertMessage(licence, "/android/get_top_songs.php", RequestsAsync.Common.TopSongsAsync("5", "10"), "Top 5 from 10");
        }

        [Fact]
        public async Task GetTrendingPostsTheUser()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/android/get_trending_artists.php", request => Message("Trending for " + request.Form["user_id"]));

            await AssertMessage(licence, "/android/get_trending_artists.php", RequestsAsync.Common.GetTrendingAsync(), "Trending for 42");
        }

        [Fact]
        public async Task GetNewReleasesPostsThePage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/android/get_new_releases.php", request => Message("New " + request.Form["limit"] + " from " + request.Form["offset"]));

            // With no arguments, the defaults are limit 15 and offset 0.
            await AssertMessage(licence, "/android/get_new_releases.php", RequestsAsync.Common.GetNewReleasesAsync(), "New 15 from 0");
        }

        [Fact]
        public async Task CreateCopyrightPostsTheClaim()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/android/create_copyright.php", request => Message("Claim on " + request.Form["id"] + ": " + request.Form["description"]));

            await AssertMessage(licence, "/android/create_copyright.php", RequestsAsync.Common.CreateCopyrightAsync("7", "Mine"), "Claim on 7: Mine");
        }

        [Fact]
        public async Task UpdateInterestPostsTheGenres()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/update-interest", request => Message("Genres of " + request.Form["id"] + ": " + request.Form["artist_genre"]));

            await AssertMessage(licence, "/update-interest", RequestsAsync.Common.UpdateInterestAsync("42", "1,2"), "Genres of 42: 1,2");
        }

        [Fact]
        public async Task GetNewMusicListPostsTheUser()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/android/get_new_music_list.php", request => Message("New music for " + request.Form["user_id"]));

            await AssertMessage(licence, "/android/get_new_music_list.php", RequestsAsync.Common.GetNewMusicListAsync(), "New music for 42");
        }

        [Fact]
        public async Task GetCookiePostsTheHashAndGivesTheSession()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The handler is wrapped in DropFirst and the form is read from licence.Resent(), so
            // this test does not require that exactly one request was recorded.
            licence.Api.On("/login-url", GrantedLicence.DropFirst(request =>
                new JObject { ["api_status"] = "200", ["access_token"] = "cookie-" + request.Form["hash"], ["data"] = new JObject { ["user_id"] = "42" } }.ToString()));

            var (apiStatus, respond) = await RequestsAsync.Common.GetCookieAsync("h1");

            Assert.Equal(200, apiStatus);
            var session = Assert.IsType<MessageDataObject>(respond);
            // access_token sits at the top level of the reply, outside data, and is read into
            // AccessToken. user_id sits inside data.
            Assert.Equal(new[] { "cookie-h1", "42" }, new[] { session.AccessToken, (string)session.Data["user_id"] });
            var sent = licence.Resent().Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["server_key"] });
        }

        [Fact]
        public async Task GetNotificationsCountPostsTheTypeAndGivesTheCount()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-notifications-count-url", GrantedLicence.DropFirst(request =>
                new JObject { ["api_status"] = "200", ["data"] = new JObject { ["type"] = request.Form["type"], ["count"] = 3 } }.ToString()));

            var (apiStatus, respond) = await RequestsAsync.Common.GetNotificationsCountAsync("messages");

            Assert.Equal(200, apiStatus);
            var count = Assert.IsType<NotificationsCountObject>(respond).Data;
            // count comes back as a JSON integer.
            Assert.Equal(("messages", 3), ((string)count["type"], (int)count["count"]));
            var sent = licence.Resent().Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["server_key"] });
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            // Each refused call has its own exact text, and both strings are asserted verbatim.
            // Neither call sends a request.
            Assert.Equal((404, (object)"Error: ConnectionException"), await RequestsAsync.Common.GetPricesAsync());
            Assert.Equal((404, (object)"Error 522Error 520"), await RequestsAsync.Common.GetCookieAsync("h1"));
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-search", request => "{\"api_status\":\"400\",\"status\":\"400\",\"error\":\"Nothing found\"}");

            // Empty genres and publisher are still accepted. The server's 400 and its error text
            // pass through unchanged.
            var (apiStatus, respond) = await RequestsAsync.Common.SearchAsync("rock", "", "");

            Assert.Equal(400, apiStatus);
            Assert.Equal("Nothing found", Assert.IsType<ErrorObject>(respond).Error);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-discover", request => "<html>busy</html>");

            var (apiStatus, respond) = await RequestsAsync.Common.GetDiscoverAsync();

            Assert.Equal(404, apiStatus);
            Assert.StartsWith("Error: ", Assert.IsType<string>(respond));
        }
    }
}
