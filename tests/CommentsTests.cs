using System.Threading.Tasks;
using DeepSoundClient.Classes.Comments;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Requests;
using InAppBilling.AppCore;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DeepSoundClient.Tests
{
    /// <summary>
    /// Tests for RequestsAsync.Comments. As in the chat tests, handlers echo form fields so results
    /// reveal which field carried each argument.
    /// </summary>
    public class CommentsTests
    {
        /// <summary>
        /// This builds a complete reply, with both api_status and status set to "200".
        /// </summary>
        private static string Message(string message) => new JObject { ["api_status"] = "200", ["status"] = "200", ["message"] = message }.ToString();

        /// <summary>
        /// Comment text travels under "value". id is sent as a string but read back as a long
        /// (31L).
        /// </summary>
        private static JObject Comment(string id, string text) => new JObject { ["id"] = id, ["value"] = text };

        [Fact]
        public async Task CreateCommentsPostsTheTextToTheSongsAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Passing true selects the songs path; false selects the audios path. type_id carries
            // the track id.
            licence.Api.On("/create-new-comment-songs", request => Message(request.Form["text"] + " on " + request.Form["type_id"]));

            var (apiStatus, respond) = await RequestsAsync.Comments.CreateCommentsAsync("7", "Nice", true);

            Assert.Equal(200, apiStatus);
            Assert.Equal("Nice on 7", Assert.IsType<MessageObject>(respond).Message);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["server_key"] });
        }

        [Fact]
        public async Task CreateCommentPostsTheReplyAndGivesTheComment()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The reply gives comment_id as a JSON integer, parsed from reply_id.
            licence.Api.On("/create-comment", request => new JObject
            {
                ["api_status"] = "200",
                ["data"] = new JObject { ["comment_id"] = int.Parse(request.Form["reply_id"]), ["comment_text"] = request.Form["text"], ["comment_song_id"] = request.Form["recipient_id"] },
            }.ToString());

            (int apiStatus, object respond) = await RequestsAsync.Comments.CreateComment("7", "Nice", "31");

            Assert.Equal(200, apiStatus);
            var comment = Assert.IsType<CreateCommentObject>(respond).Data;
            Assert.Equal((31, "Nice", "7"), (comment.CommentId, comment.CommentText, comment.CommentSongId));
            var sent = Assert.Single(licence.Api.Requests).Form;
            // This call sends the server key in the field named "type".
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["type"] });
        }

        [Fact]
        public async Task GetCommentsPostsTheIdToTheAudiosAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/show-comments-audios", request => Message("Comments of " + request.Form["id"]));

            // false selects /show-comments-audios.
            var (apiStatus, respond) = await RequestsAsync.Comments.GetCommentsAsync("7", false);

            Assert.Equal(200, apiStatus);
            Assert.Equal("Comments of 7", Assert.IsType<MessageObject>(respond).Message);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["server_key"] });
        }

        [Fact]
        public async Task GetCommentDataPostsTheIdAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The comment id is posted under recipient_id.
            licence.Api.On("/get-comment-data", request => Message("Comment " + request.Form["recipient_id"]));

            (int apiStatus, object respond) = await RequestsAsync.Comments.GetCommentData("31");

            Assert.Equal(200, apiStatus);
            Assert.Equal("Comment 31", Assert.IsType<MessageObject>(respond).Message);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["type"] });
        }

        [Fact]
        public async Task CommentActionPostsTheActionAndGivesTheComments()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The reply nests a count and a data array inside data. It is read through
            // DataComments.Data.
            licence.Api.On("/comment-action", request => new JObject
            {
                ["api_status"] = "200",
                ["data"] = new JObject { ["count"] = 2, ["data"] = new JArray(Comment(request.Form["comment_id"], request.Form["type"]), Comment("32", request.Form["text"])) },
            }.ToString());

            (int apiStatus, object respond) = await RequestsAsync.Comments.CommentAction("31", "report", "Spam");

            Assert.Equal(200, apiStatus);
            var comments = Assert.IsType<CommentsObject>(respond).DataComments;
            Assert.Equal(new[] { 31L, 32L }, new[] { comments.Data[0].Id, comments.Data[1].Id });
            Assert.Equal(new[] { "report", "Spam" }, new[] { comments.Data[0].Value, comments.Data[1].Value });
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["type2"] });
        }

        [Fact]
        public async Task RefusedGuardSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            // The tuple cast lets the result be compared as a whole. This refusal text has no
            // colon after "Error".
            Assert.Equal((404, (object)"Error The licence of this app is not verified."), ((int, object))await RequestsAsync.Comments.CommentAction("31", "like", ""));
            PurchaseVerifier.EncodedKey = "";
            // IsPurchased is set back to true so the second call gets past the purchase check and
            // fails on the emptied key instead.
            App.Support.RetryState.PurchaseState.IsPurchased = true;
            // Neither refusal sends a request, which is why the list is checked only once at the
            // end.
            Assert.Equal((404, (object)"Error: SettingsException"), await RequestsAsync.Comments.GetCommentsAsync("7", true));
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/create-new-comment-audios", request => "{\"api_status\":\"400\",\"status\":\"400\",\"error\":\"Track not found\"}");

            var (apiStatus, respond) = await RequestsAsync.Comments.CreateCommentsAsync("99", "Nice", false);

            Assert.Equal(400, apiStatus);
            Assert.Equal("Track not found", Assert.IsType<ErrorObject>(respond).Error);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-comment-data", request => "<html>busy</html>");

            (int apiStatus, object respond) = await RequestsAsync.Comments.GetCommentData("31");

            Assert.Equal(404, apiStatus);
            // This path's error prefix is "Error " without a colon.
            Assert.StartsWith("Error ", Assert.IsType<string>(respond));
        }
    }
}
