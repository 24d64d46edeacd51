using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Common;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.User;
using DeepSoundClient.Requests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DeepSoundClient.Tests
{
    /// <summary>
    /// The Common calls of RequestsAsync.Common.Withdrawals, .Reactions, .Notifications, .Artists and .Posts.
    /// </summary>
    public class CommonWalletAndSessionsTests
    {
        /// <summary>
        /// Wraps a payload in the reply envelope. api_status is a JSON string here, and the tests
        /// show that "200" is still read as code 200.
        /// </summary>
        private static string Reply(string data) => "{\"api_status\":\"200\",\"data\":" + data + "}";

        /// <summary>
        /// Builds a two-item array whose ids echo values from the request. Asserting on the ids
        /// therefore proves which form fields the client sent, and in what order.
        /// </summary>
        private static string Items(string first, string second) => "[{\"id\":\"" + first + "\"},{\"id\":\"" + second + "\"}]";

        /// <summary>
        /// Reads each item's "id" as a string, keeping the list order, so the result can be
        /// compared against an expected array.
        /// </summary>
        private static string[] Ids(List<JObject> items) => items.Select(item => (string)item["id"]).ToArray();

        private static string TempFile()
        {
            // A Guid in the name keeps temp files from colliding across tests running in parallel.
            // The caller deletes the file once the call returns.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            // The file gets three bytes so the upload carries a non-empty body.
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            return path;
        }

        [Fact]
        public async Task GetNewMusicLatestPostsThePageAndKeepsTheTracks()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The ids echo limit, then offset. With the arguments "2" and "4", the expected ids
            // ["2", "4"] mean limit=2 and offset=4.
            licence.Api.On("/get-newest-music", request => Reply(Items(request.Form["limit"], request.Form["offset"])));

            (int apiStatus, object respond) = await RequestsAsync.Common.GetNewMusicLatestAsync("2", "4");

            Assert.Equal(200, apiStatus);
            var latest = Assert.IsType<LatestMusicObject>(respond);
            Assert.Equal(new[] { "2", "4" }, latest.Data.Select(track => (string)track.Fields["id"]));
            // Same instance, not an equal copy: the call stores its parsed list in
            // ListUtils.LatestMusicList.
            Assert.Same(latest.Data, ListUtils.LatestMusicList);
            Assert.Equal("4", Assert.Single(licence.Api.Requests).Form["offset"]);
        }

        [Fact]
        public async Task GetMyArtistsPostsTheFiltersAndGivesTheArtists()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The artist ids echo user_id and limit, so ["7", "2"] shows the first two filter
            // values after "artists" reached those fields.
            licence.Api.On("/artists-url", request => Reply("{\"artist\":" + Items(request.Form["user_id"], request.Form["limit"]) + "}"));

            (int apiStatus, object respond) = await RequestsAsync.Common.GetMyArtistsAsync("artists", "7", "2", "0", "d", "f", "k", "l", "NL", "2024", "rock");

            Assert.Equal(200, apiStatus);
            Assert.Equal(new[] { "7", "2" }, Assert.IsType<SearchObject>(respond).Data.Artist.Select(artist => (string)artist.Fields["id"]));
            var sent = Assert.Single(licence.Api.Requests).Form;
            // The server key travels in the field "s", beside the access token.
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey, "artists", "7", "rock" },
                new[] { sent["access_token"], sent["s"], sent["fetch"], sent["user_id"], sent["tag"] });
        }

        [Fact]
        public async Task GetTopSellerGivesTheAlbumsAndSongs()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // This reply puts albums and songs at the top level with no "data" wrapper. The first
            // album id echoes "s", which is why the expected ids start with the server key.
            licence.Api.On("/top-seller-url", request => "{\"api_status\":\"200\",\"albums\":" + Items(request.Form["s"], "2") + ",\"songs\":[{\"id\":\"3\"}]}");

            (int apiStatus, object respond) = await RequestsAsync.Common.GetTopSellerAsync();

            Assert.Equal(200, apiStatus);
            var top = Assert.IsType<TopSellerObject>(respond);
            Assert.Equal(new[] { GrantedLicence.ServerKey, "2", "3" }, new[] { (string)top.Albums[0].Fields["id"], (string)top.Albums[1].Fields["id"], (string)top.Songs[0].Fields["id"] });
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["s"] });
        }

        [Fact]
        public async Task WithdrawPostsTheAmountAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The message echoes amount and email, so one string checks that both fields were
            // posted.
            licence.Api.On("/send-withdraw-async", request => "{\"api_status\":\"200\",\"message\":\"" + request.Form["amount"] + " to " + request.Form["email"] + "\"}");

            (int apiStatus, object respond) = await RequestsAsync.Common.WithdrawAsync("25", "pay@example.com");

            Assert.Equal(200, apiStatus);
            Assert.Equal("25 to pay@example.com", Assert.IsType<MessageObject>(respond).Message);
            var sent = Assert.Single(licence.Api.Requests).Form;
            // The type and lang values are fixed by the call, not taken from its arguments.
            Assert.Equal(new[] { "withdraw_balance", GrantedLicence.AccessToken, "en" }, new[] { sent["type"], sent["access_token"], sent["lang"] });
        }

        [Fact]
        public async Task GetWithdrawalsPostsThePageAndGivesTheWithdrawals()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The ids echo limit, then offset, so ["10", "20"] shows the two arguments kept their
            // order.
            licence.Api.On("/get-withdrawals-async", request => Reply(Items(request.Form["limit"], request.Form["offset"])));

            (int apiStatus, object respond) = await RequestsAsync.Common.GetWithdrawalsAsync("10", "20");

            Assert.Equal(200, apiStatus);
            Assert.Equal(new[] { "10", "20" }, Ids(Assert.IsType<GetWithdrawalsList>(respond).Data));
            Assert.Equal(GrantedLicence.AccessToken, Assert.Single(licence.Api.Requests).Form["access_token"]);
        }

        [Fact]
        public async Task UploadBankRecipeSendsTheFieldsAndTheImage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The message echoes track_id, so "Receipt for 9" shows the second argument went to
            // that field.
            licence.Api.On("/upload-bank-recipe-async", request => "{\"api_status\":\"200\",\"message\":\"Receipt for " + request.Form["track_id"] + "\"}");
            var image = TempFile();

            (int apiStatus, object respond) = await RequestsAsync.Common.UploadBankRecipeAsync("bank", "9", "4.99", "paid", image);
            // The file is deleted right after the call, so a failing assertion below still leaves
            // no temp file behind.
            File.Delete(image);

            Assert.Equal(200, apiStatus);
            Assert.Equal("Receipt for 9", Assert.IsType<MessageObject>(respond).Message);
            var sent = Assert.Single(licence.Api.Requests);
            Assert.Equal(new[] { "bank", "4.99", "paid", GrantedLicence.AccessToken }, new[] { sent.Form["transfer_mode"], sent.Form["price"], sent.Form["description"], sent.Form["access_token"] });
            // Only the file's name, not its full temp path, reaches the server.
            Assert.Equal(Path.GetFileName(image), Assert.Single(sent.FileNames));
        }

        [Fact]
        public async Task AddMoneyToWalletPostsTheRequestAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // This endpoint answers without api_status. The call still reports 200 when "data" is
            // "success".
            licence.Api.On("/api-ad-money-to-wallet", request => "{\"data\":\"success\",\"message\":\"" + request.Form["type"] + " " + request.Form["request"] + "\"}");

            var (code, result) = await RequestsAsync.Common.AddMoneyToWallet("{amount:5}", "paypal");

            Assert.Equal(200, code);
            Assert.Equal("paypal {amount:5}", Assert.IsType<MessageObject>(result).Message);
            var sent = Assert.Single(licence.Api.Requests).Form;
            // device_id carries the server key on this endpoint.
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["device_id"] });
        }

        [Fact]
        public async Task GetSessionsAsyncGivesTheSessions()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The second id echoes lang, so "en" in the result shows the async variant sends a
            // language.
            licence.Api.On("/get-sessions-async", request => Reply(Items(request.Form["access_token"], request.Form["lang"])));

            (int apiStatus, object respond) = await RequestsAsync.Common.GetSessionsAsync();

            Assert.Equal(200, apiStatus);
            Assert.Equal(new[] { GrantedLicence.AccessToken, "en" }, Ids(Assert.IsType<SessionsObject>(respond).Data));
        }

        [Fact]
        public async Task GetSessionsGivesTheSessions()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The non-async GetSessions sends server_key where the async variant sends lang.
            licence.Api.On("/get-sessions", request => Reply(Items(request.Form["access_token"], request.Form["server_key"])));

            var (respond, respondobject) = await RequestsAsync.Common.GetSessions();

            Assert.Equal(200, respond);
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, Ids(Assert.IsType<SessionsObject>(respondobject).Data));
        }

        [Fact]
        public async Task DeleteSessionsPostsTheIdAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/delete-sessions-async", request => "{\"api_status\":\"200\",\"message\":\"Session " + request.Form["id"] + " deleted\"}");

            (int apiStatus, object respond) = await RequestsAsync.Common.DeleteSessionsAsync("3");

            Assert.Equal(200, apiStatus);
            Assert.Equal("Session 3 deleted", Assert.IsType<MessageObject>(respond).Message);
            Assert.Equal(GrantedLicence.AccessToken, Assert.Single(licence.Api.Requests).Form["access_token"]);
        }

        [Fact]
        public async Task GetNotificationsGivesTheNotifications()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-notifications", request => Reply(Items(request.Form["access_token"], request.Form["server_key"])));

            var (respond, respondobject) = await RequestsAsync.Common.GetNotifications();

            Assert.Equal(200, respond);
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, Ids(Assert.IsType<NotificationsObject>(respondobject).Data));
        }

        [Fact]
        public async Task GetPricesGivesThePrices()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Id is a JSON number while price is a string. The second price echoes server_key to
            // show that field was sent.
            licence.Api.On("/get-prices", request => Reply("[{\"id\":1,\"price\":\"0.99\"},{\"id\":2,\"price\":\"" + request.Form["server_key"] + "\"}]"));

            var (respond, respondobject) = await RequestsAsync.Common.GetPrices();

            Assert.Equal(200, respond);
            var prices = Assert.IsType<PricesObject>(respondobject).Data;
            Assert.Equal(new[] { "0.99", GrantedLicence.ServerKey }, prices.Select(price => price.Price).ToArray());
            // Id is parsed as an integer, not kept as text.
            Assert.Equal(2, prices[1].Id);
            Assert.Equal(GrantedLicence.AccessToken, Assert.Single(licence.Api.Requests).Form["access_token"]);
        }

        [Fact]
        public async Task ImportPostsTheLinkAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/import-music-async", request => "{\"api_status\":\"200\",\"message\":\"Imported " + request.Form["track_link"] + "\"}");

            (int apiStatus, object respond) = await RequestsAsync.Common.ImportAsync("https://music.example.com/t/1");

            Assert.Equal(200, apiStatus);
            Assert.Equal("Imported https://music.example.com/t/1", Assert.IsType<MessageObject>(respond).Message);
            Assert.Equal(GrantedLicence.AccessToken, Assert.Single(licence.Api.Requests).Form["access_token"]);
        }

        [Fact]
        public async Task AddReactionPostsTheCommentAndGivesTheReaction()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The reply is built with JObject so the echoed values are JSON-escaped.
            licence.Api.On("/add-reaction", request => Reply(new JObject { ["id"] = request.Form["comment_id"], ["type"] = request.Form["like_dislike"] }.ToString()));

            var (code, respond) = await RequestsAsync.Common.AddReaction("8", "comment_likes");

            Assert.Equal(200, code);
            var reaction = Assert.IsType<MessageDataObject>(respond).Data;
            Assert.Equal(new[] { "8", "comment_likes" }, new[] { (string)reaction["id"], (string)reaction["type"] });
            // app_package_name carries the server key on this endpoint.
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["app_package_name"]);
        }

        [Fact]
        public async Task LoginEmailPostsTheCredentialsAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // This reply has no api_status. The "data" text alone marks the login as successful.
            licence.Api.On("/api-url-email-login", request => "{\"data\":\"You have successfully authorized\",\"message\":\"Welcome " + request.Form["email"] + "\"}");

            var (respondCode, result) = await RequestsAsync.Common.LoginEmail("ann@example.com", "secret");

            Assert.Equal(200, respondCode);
            Assert.Equal("Welcome ann@example.com", Assert.IsType<MessageObject>(result).Message);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { "secret", GrantedLicence.ServerKey, GrantedLicence.AccessToken }, new[] { sent["password"], sent["device_id"], sent["access_token"] });
        }

        [Fact]
        public async Task AddPostFileSendsTheFieldsAndTheFile()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The handler answers with success only when exactly one file is attached, so code 200
            // on its own proves the upload happened.
            licence.Api.On("/api-url-post-data", request => request.FileNames.Count == 1 ? "{\"api_status\":\"200\",\"data\":\"200 Ok\"}" : "{}");
            var file = TempFile();

            var (respondCode, result) = await RequestsAsync.Common.AddPostFile("Hello", "0", "third", "fourth", file);
            File.Delete(file);

            Assert.Equal(200, respondCode);
            // On this endpoint Data is a plain string token, not an object.
            Assert.Equal("200 Ok", (string)Assert.IsType<MessageDataObject>(result).Data);
            var sent = Assert.Single(licence.Api.Requests);
            Assert.Equal(new[] { "Hello", "0", "third", "fourth", GrantedLicence.ServerKey },
                new[] { sent.Form["text"], sent.Form["privacy"], sent.Form["third_value"], sent.Form["fourth_value"], sent.Form["device_id"] });
            Assert.Equal(Path.GetFileName(file), Assert.Single(sent.FileNames));
        }

        [Fact]
        public async Task RunPostsTheTitleAndGivesTheReply()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/run-url", request => Reply(new JObject { ["title"] = request.Form["title"], ["genre"] = request.Form["genre"] }.ToString()));

            (int apiStatus, object respond) = await RequestsAsync.Common.RunAsync("Song", "pop");

            Assert.Equal(200, apiStatus);
            var run = Assert.IsType<MessageDataObject>(respond).Data;
            Assert.Equal(new[] { "Song", "pop" }, new[] { (string)run["title"], (string)run["genre"] });
            // The server key travels in "s" here.
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["s"]);
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The licence is revoked after BeginAsync has granted it. Each call has its own
            // refusal text, and these exact strings are pinned below.
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            Assert.Equal((404, "Error The licence of this app is not verified."), await RequestsAsync.Common.GetNotifications());
            Assert.Equal((404, "NotFoundThe licence of this app is not verified."), await RequestsAsync.Common.LoginEmail("ann@example.com", "secret"));
            (int apiStatus, object respond) = await RequestsAsync.Common.GetTopSellerAsync();
            // GetTopSellerAsync refuses with a string message, not an error object.
            Assert.Equal((404, "Try again later: Lbl_EnableIsDisabled"), (apiStatus, (string)respond));
            // No refused call reaches the server.
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task MissingAccessTokenSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Without an access token the call returns 400 with a generic message before any
            // request is made.
            Current.AccessToken = null;

            (int apiStatus, object respond) = await RequestsAsync.Common.ImportAsync("https://music.example.com/t/1");

            Assert.Equal((400, "Something went wrong. Please try again."), (apiStatus, (string)respond));
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The refusal sets both api_status and status to "400". The error text comes back as
            // ErrorObject.Error.
            licence.Api.On("/get-prices", request => "{\"api_status\":\"400\",\"status\":\"400\",\"error\":\"No prices\"}");
            // The wallet endpoint signals refusal through "data":"failed" with status 400.
            licence.Api.On("/api-ad-money-to-wallet", request => "{\"data\":\"failed\",\"status\":\"400\",\"error\":\"Card declined\"}");

            var (respond, respondobject) = await RequestsAsync.Common.GetPrices();
            var (code, result) = await RequestsAsync.Common.AddMoneyToWallet("{}", "card");

            Assert.Equal((400, "No prices"), (respond, Assert.IsType<ErrorObject>(respondobject).Error));
            Assert.Equal((400, "Card declined"), (code, Assert.IsType<ErrorObject>(result).Error));
        }

        [Fact]
        public async Task FailedRequestGivesItsStatus()
        {
            // No handler is registered, so both requests fail. Withdraw reports 404 with a string,
            // while the latest-music call reports 400 with an ErrorObject whose Status is "404".
            await using var licence = await GrantedLicence.BeginAsync();

            (int withdrawStatus, object withdrawRespond) = await RequestsAsync.Common.WithdrawAsync("25", "pay@example.com");
            (int latestStatus, object latestRespond) = await RequestsAsync.Common.GetNewMusicLatestAsync();

            Assert.Equal((404, "Something went wrong. Please try again."), (withdrawStatus, (string)withdrawRespond));
            Assert.Equal(400, latestStatus);
            Assert.Equal("404", Assert.IsType<ErrorObject>(latestRespond).Status);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The body is HTML, so JSON parsing fails.
            licence.Api.On("/get-sessions", request => "<html>busy</html>");
            // An empty body fails differently: AddPostFile returns exactly (404, "NotFound").
            licence.Api.On("/api-url-post-data", request => "");
            var file = TempFile();

            var sessions = await RequestsAsync.Common.GetSessions();
            var post = await RequestsAsync.Common.AddPostFile("Hello", "0", "third", "fourth", file);
            File.Delete(file);

            Assert.Equal(404, sessions.respond);
            // Only the prefix is pinned; the rest of the text depends on the parse error.
            Assert.StartsWith("Error ", Assert.IsType<string>(sessions.respondobject));
            Assert.Equal((404, "NotFound"), post);
        }
    }
}
