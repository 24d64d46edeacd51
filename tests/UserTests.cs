using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.User;
using DeepSoundClient.Requests;
using InAppBilling.AppCore;
using Xunit;

namespace DeepSoundClient.Tests
{
    public class UserTests
    {
        /// <summary>
        /// Opening of every success reply. Each handler appends its own fields and closing brace,
        /// so Ok + "\"data\":{}}" gives {"api_status":"200","data":{}}.
        /// </summary>
        private const string Ok = "{\"api_status\":\"200\",";

        /// <summary>
        /// Writes a small file under the temp folder so the uploads have something to send. Only
        /// the file name is checked, never the content.
        /// </summary>
        private static string Image(string name)
        {
            var path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllText(path, "image");
            return path;
        }

        /// <summary>
        /// This group of calls sends the server key as "api", not as "s" or "server_key" like the
        /// calls in UserRequestsTests.
        /// </summary>
        private static void SentTokenAndKey(Servers.StandInRequest sent)
        {
            Assert.Equal(GrantedLicence.AccessToken, sent.Form["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, sent.Form["api"]);
        }

        [Fact]
        public async Task DeleteAccountPostsThePassword()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The password is echoed in the error field. This lets the test read it back from an
            // ErrorObject even though the call succeeds with 200.
            licence.Api.On("/delete-account-api", request => Ok + "\"status\":\"200\",\"error\":\"" + request.Form["password"] + "\"}");

            var (apiStatus, respond) = await RequestsAsync.User.DeleteAccountAsync("7", "secret");

            Assert.Equal(200, apiStatus);
            Assert.Equal("secret", Assert.IsType<ErrorObject>(respond).Error);
            var sent = Assert.Single(licence.Api.Requests);
            SentTokenAndKey(sent);
            Assert.Equal("7", sent.Form["user_id"]);
        }

        [Fact]
        public async Task ChangePasswordPostsTheThreePasswords()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/change-password-api", request => Ok + "\"data\":{\"user_id\":\"" + request.Form["user_id"] + "\"}}");

            var (apiStatus, respond) = await RequestsAsync.User.ChangePasswordAsync("7", "old", "new", "new2");

            Assert.Equal(200, apiStatus);
            Assert.Equal("7", (string)Assert.IsType<PasswordObject>(respond).Data["user_id"]);
            var sent = Assert.Single(licence.Api.Requests);
            SentTokenAndKey(sent);
            // Current, new and confirm must be posted exactly as given, in argument order.
            Assert.Equal(new[] { "old", "new", "new2" }, new[] { sent.Form["current"], sent.Form["new"], sent.Form["confirm"] });
        }

        [Fact]
        public async Task UpdateProfilePostsTheProfileKeysOnly()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/update-user-data-api", request => Ok + "\"data\":{\"username\":\"" + request.Form["username"] + "\"}}");
            // Ten keys are offered. Only the ones in the profile set may be posted.
            var settings = new[] { "username", "about", "gender", "first_name", "email", "soundcloud", "instagram", "youtube", "website", "phone" }
                .ToDictionary(key => key, key => key + "-value");

            var (apiStatus, respond) = await RequestsAsync.User.UpdateProfileAsync("7", settings);

            Assert.Equal(200, apiStatus);
            Assert.Equal("username-value", (string)Assert.IsType<GeneralObject>(respond).Data["username"]);
            var sent = Assert.Single(licence.Api.Requests);
            SentTokenAndKey(sent);
            // The expected 12 is the token, the key and user_id plus nine of the ten settings.
            // "phone" is dropped, as checked below.
            Assert.Equal(12, sent.Form.Count);
            Assert.Equal(new[] { "7", "website-value" }, new[] { sent.Form["user_id"], sent.Form["website"] });
            Assert.False(sent.Form.ContainsKey("phone"));
        }

        [Fact]
        public async Task UpdateGeneralPostsTheNotificationKeysOnly()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/update-user-data-api", request => Ok + "\"data\":{\"email_on_message\":\"" + request.Form["email_on_message"] + "\"}}");

            // "theme" is not a notification key, so it must be left out of the request.
            var (apiStatus, respond) = await RequestsAsync.User.UpdateGeneralAsync("7", new Dictionary<string, string> { ["email_on_message"] = "1", ["theme"] = "dark" });

            Assert.Equal(200, apiStatus);
            Assert.Equal("1", (string)Assert.IsType<GeneralObject>(respond).Data["email_on_message"]);
            var sent = Assert.Single(licence.Api.Requests);
            SentTokenAndKey(sent);
            Assert.Equal("7", sent.Form["user_id"]);
            Assert.False(sent.Form.ContainsKey("theme"));
        }

        [Theory]
        [InlineData("/update-cover-user-api")]
        [InlineData("/update-avatar-user-api")]
        public async Task ImageUploadsPostTheFileForTheSignedInUser(string path)
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On(path, request => Ok + "\"data\":{\"user_id\":\"" + request.Form["user_id"] + "\"}}");
            var image = Image("me.jpg");

            // Neither upload takes a user id. The id echoed back must be the signed-in user's id
            // from the licence setup.
            var (apiStatus, respond) = path == "/update-cover-user-api"
                ? await RequestsAsync.User.UpdateCoverAsync(image)
                : await RequestsAsync.User.UpdateAvatarAsync(image);

            Assert.Equal(200, apiStatus);
            Assert.Equal(GrantedLicence.UserId, (string)Assert.IsType<GeneralObject>(respond).Data["user_id"]);
            var sent = Assert.Single(licence.Api.Requests);
            SentTokenAndKey(sent);
            Assert.Equal("me.jpg", Assert.Single(sent.FileNames));
        }

        [Theory]
        [InlineData("/block-un-block-api", "block")]
        [InlineData("/follow-api", "follow")]
        public async Task BlockAndFollowPostTheUserAndTheAction(string path, string action)
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On(path, request => Ok + "\"status\":\"200\",\"error\":\"" + request.Form["action"] + " " + request.Form["id"] + "\"}");

            // Passing true must post the action "block" or "follow". The handler echoes the action
            // and the id together so both can be checked.
            var (apiStatus, respond) = action == "block"
                ? await RequestsAsync.User.BlockUnBlockUserAsync("9", true)
                : await RequestsAsync.User.FollowUnFollowUserAsync("9", true);

            Assert.Equal(200, apiStatus);
            Assert.Equal(action + " 9", Assert.IsType<ErrorObject>(respond).Error);
            SentTokenAndKey(Assert.Single(licence.Api.Requests));
        }

        [Fact]
        public async Task ProfilePostsTheUserWithoutTokenOrPurchaseCheck()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Profile must still be sent with the purchase flag cleared, and it carries no access
            // token.
            App.Support.RetryState.PurchaseState.IsPurchased = false;
            licence.Api.On("/get-user-data-api", request => Ok + "\"data\":{\"id\":\"" + request.Form["user_id"] + "\"}}");

            var (apiStatus, respond) = await RequestsAsync.User.ProfileAsync("9");

            Assert.Equal(200, apiStatus);
            Assert.Equal("9", (string)Assert.IsType<UserDataObject>(respond).Fields["data"]["id"]);
            var sent = Assert.Single(licence.Api.Requests).Form;
            // The key goes under "api", the argument under user_id, and fetch is always "all" for
            // this call.
            Assert.Equal(new[] { GrantedLicence.ServerKey, "9", "all" }, new[] { sent["api"], sent["user_id"], sent["fetch"] });
            Assert.False(sent.ContainsKey("access_token"));
        }

        [Fact]
        public async Task GenresGivesTheGenres()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/genres-api", request => Ok + "\"data\":[{\"id\":1,\"cateogry_name\":\"" + request.Form["access_token"] + "\"},{\"id\":2}]}");

            var (apiStatus, respond) = await RequestsAsync.User.GenresAsync();

            Assert.Equal(200, apiStatus);
            var genres = Assert.IsType<GenresObject>(respond).Data;
            Assert.Equal(new[] { 1, 2 }, genres.Select(genre => genre.Id));
            Assert.Equal(GrantedLicence.AccessToken, genres[0].CateogryName);
            SentTokenAndKey(Assert.Single(licence.Api.Requests));
        }

        [Theory]
        [InlineData("following")]
        [InlineData("followers")]
        [InlineData("blocked")]
        [InlineData("favourites")]
        public async Task UserListsPostTheirTypeAndGiveTheUsers(string type)
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // All four lists share one endpoint and differ only in the posted type. The count
            // echoes the offset, so 10 proves the argument order user, limit, offset.
            licence.Api.On("/get-followers-api", request => Ok + "\"data\":{\"count\":" + request.Form["offset"] + ",\"data\":[{\"id\":\"" + request.Form["user_id"] + "\"},{}]}}");

            var (apiStatus, respond) = type switch
            {
                "following" => await RequestsAsync.User.GetFollowingAsync("7", "5", "10"),
                "followers" => await RequestsAsync.User.GetFollowerAsync("7", "5", "10"),
                "blocked" => await RequestsAsync.User.GetBlocksAsync("7", "5", "10"),
                _ => await RequestsAsync.User.GetFavoriteAsync("7", "5", "10"),
            };

            Assert.Equal(200, apiStatus);
            var users = Assert.IsType<FollowersObject>(respond).Data;
            Assert.Equal((10, 2, "7"), (users.Count, users.UserList.Count, (string)users.UserList[0].Fields["id"]));
            var sent = Assert.Single(licence.Api.Requests);
            SentTokenAndKey(sent);
            Assert.Equal(new[] { "7", type, "5", "10" }, new[] { sent.Form["user_id"], sent.Form["type"], sent.Form["limit"], sent.Form["offset"] });
        }

        [Theory]
        [InlineData("liked")]
        [InlineData("purchases")]
        public async Task TrackListsPostTheirTypeAndGiveTheTracks(string type)
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Liked tracks and purchases reuse the followers endpoint and send their own type.
            licence.Api.On("/get-followers-api", request => Ok + "\"data\":{\"count\":" + request.Form["offset"] + ",\"data\":[{\"id\":\"" + request.Form["user_id"] + "\"},{}]}}");

            var (apiStatus, respond) = type == "liked"
                ? await RequestsAsync.User.GetLikedAsync("7", "5", "10")
                : await RequestsAsync.User.GetMyPurchasesAsync("7", "5", "10");

            Assert.Equal(200, apiStatus);
            var tracks = Assert.IsType<LikedObject>(respond).Data;
            Assert.Equal((10, 2, "7"), (tracks.Count, tracks.SoundList.Count, (string)tracks.SoundList[0].Fields["id"]));
            var sent = Assert.Single(licence.Api.Requests);
            SentTokenAndKey(sent);
            Assert.Equal(new[] { "7", type, "5" }, new[] { sent.Form["user_id"], sent.Form["type"], sent.Form["limit"] });
        }

        [Fact]
        public async Task RecentlyPlayedPostsActivitiesAndGivesTheTracks()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The handler replies with an empty object unless type is "activities", so any other
            // type makes the parse fail.
            licence.Api.On("/get-followers-api", request => request.Form["type"] == "activities" ? Ok + "\"data\":[{\"user_id\":\"" + request.Form["user_id"] + "\"},{}]}" : "{}");

            var (apiStatus, respond) = await RequestsAsync.User.GetRecentlyPlayedAsync("7");

            Assert.Equal(200, apiStatus);
            var tracks = Assert.IsType<RecentlyPlayedObject>(respond).Data;
            Assert.Equal(2, tracks.Count);
            Assert.Equal("7", (string)tracks[0].Fields["user_id"]);
            var sent = Assert.Single(licence.Api.Requests);
            SentTokenAndKey(sent);
            // Recently played takes only a user id. The call must fix limit at 15 and offset at 0.
            Assert.Equal(new[] { "7", "15", "0" }, new[] { sent.Form["user_id"], sent.Form["limit"], sent.Form["offset"] });
        }

        [Fact]
        public async Task ArtistsAndProUsersGiveTheUsers()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Artists get a reply only when sort is "top". The pro-user endpoint always answers
            // and echoes the access token.
            licence.Api.On("/get-user-api", request => request.Form["sort"] == "top" ? Ok + "\"data\":[{\"limit\":\"" + request.Form["limit"] + "\"},{}]}" : "{}");
            licence.Api.On("/get-pro-user-api", request => Ok + "\"data\":[{\"token\":\"" + request.Form["access_token"] + "\"},{}]}");

            var (artistsStatus, artists) = await RequestsAsync.User.GetArtistsAsync("5", "10");
            var (proStatus, pro) = await RequestsAsync.User.GetProUserAsync();

            Assert.Equal((200, 200), (artistsStatus, proStatus));
            Assert.Equal(2, Assert.IsType<TopArtistsObject>(artists).Data.Count);
            Assert.Equal(new[] { "5", GrantedLicence.AccessToken },
                new[] { (string)Assert.IsType<TopArtistsObject>(artists).Data[0].Fields["limit"], (string)Assert.IsType<TopArtistsObject>(pro).Data[0].Fields["token"] });
            // Requests[0] is the artists call because it ran first.
            var sent = licence.Api.Requests[0];
            SentTokenAndKey(sent);
            // Artists post limit and offset in argument order, and type is always "123".
            Assert.Equal(new[] { "5", "10", "123" }, new[] { sent.Form["limit"], sent.Form["offset"], sent.Form["type"] });
            SentTokenAndKey(licence.Api.Requests[1]);
        }

        [Fact]
        public async Task FeedsGiveTheActivities()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The user feed goes to the followers endpoint with type "posts". The news feed has
            // its own endpoint with type "getNewsFeed" and a limit of 10.
            licence.Api.On("/get-followers-api", request => Ok + "\"data\":[{\"s_name\":\"" + request.Form["type"] + " " + request.Form["user_id"] + "\"},{}]}");
            licence.Api.On("/news-feed-api", request => Ok + "\"data\":[{\"s_name\":\"" + request.Form["type"] + " " + request.Form["limit"] + "\"},{}]}");

            var (feedStatus, feed) = await RequestsAsync.User.GetFeedAsync("7");
            var (newsStatus, news) = await RequestsAsync.User.GetNewsFeedAsync();

            Assert.Equal((200, 200), (feedStatus, newsStatus));
            var posts = Assert.IsType<GetFeedObject>(feed).Data;
            Assert.Equal((2, "posts 7"), (posts.Count, posts[0].SName));
            var newsPosts = Assert.IsType<GetFeedObject>(news).Data;
            Assert.Equal((2, "getNewsFeed 10"), (newsPosts.Count, newsPosts[0].SName));
            // Requests[1] is the news-feed call, which ran second.
            SentTokenAndKey(licence.Api.Requests[1]);
            // The news feed is for the signed-in user, so it must post no user_id.
            Assert.False(licence.Api.Requests[1].Form.ContainsKey("user_id"));
        }

        [Fact]
        public async Task UpgradeMembershipPostsTheUpgrade()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The handler echoes id and action, so the test can check that the call posts action
            // "upgrade" with the given id.
            licence.Api.On("/upgrade-membership-api", request => Ok + "\"data\":{\"id\":\"" + request.Form["id"] + "\",\"action\":\"" + request.Form["action"] + "\"}}");

            var (apiStatus, respond) = await RequestsAsync.User.UpgradeMembershipAsync("7");

            Assert.Equal(200, apiStatus);
            var data = Assert.IsType<UpgradeMembershipObject>(respond).Data;
            Assert.Equal(new[] { "7", "upgrade" }, new[] { (string)data["id"], (string)data["action"] });
            SentTokenAndKey(Assert.Single(licence.Api.Requests));
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // With the purchase flag cleared, a call that needs the token must stop before
            // sending. It reports the access-token error instead.
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            var (apiStatus, respond) = await RequestsAsync.User.GenresAsync();

            Assert.Equal(404, apiStatus);
            Assert.Equal("Error: Access Token not found for current user!", respond);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task MissingWebsiteSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // With EncodedKey cleared, even ProfileAsync, which skips the purchase check, must
            // return 404 with the api-not-found message and send nothing.
            PurchaseVerifier.EncodedKey = "";

            var (apiStatus, respond) = await RequestsAsync.User.ProfileAsync("9");

            Assert.Equal(404, apiStatus);
            Assert.Equal("Error: Api not found for current api system!", respond);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/follow-api", request => "{\"api_status\":\"400\",\"status\":\"400\",\"error\":\"User not found\"}");

            var (apiStatus, respond) = await RequestsAsync.User.FollowUnFollowUserAsync("99", false);

            Assert.Equal(400, apiStatus);
            var error = Assert.IsType<ErrorObject>(respond);
            Assert.Equal(("400", "User not found"), (error.Status, error.Error));
            // Passing false must post the action "unfollow".
            Assert.Equal("unfollow", licence.Api.Requests[0].Form["action"]);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-followers-api", request => "<html>busy</html>");

            // Only the user id is passed, so paging takes the method's default values.
            var (apiStatus, respond) = await RequestsAsync.User.GetFollowingAsync("7");

            Assert.Equal(404, apiStatus);
            // A reply that is not JSON gives 404 and a string message starting with "Error: "
            // instead of an exception.
            Assert.StartsWith("Error: ", Assert.IsType<string>(respond));
        }
    }
}
