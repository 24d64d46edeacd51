using System;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Blog;
using DeepSoundClient.Classes.Comments;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Requests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DeepSoundClient.Tests
{
    /// <summary>
    /// Each test starts with await using on GrantedLicence.BeginAsync(). The other tests rely on it
    /// leaving the app purchased, with the licence's access token and server key and an empty
    /// request log. The unpurchased tests turn IsPurchased off after it.
    /// </summary>
    public class ArticlesTests
    {
        /// <summary>
        /// Handlers copy form fields into id or title, so the assertions show which field carried
        /// which argument.
        /// </summary>
        private static string Article(string id, string title) => new JObject { ["id"] = id, ["title"] = title }.ToString();

        private static string Comment(string id, string text) => new JObject { ["id"] = id, ["value"] = text }.ToString();

        /// <summary>
        /// api_status is sent as the string "200", yet every call reports the int 200, so the
        /// client must parse the status from text.
        /// </summary>
        private static string Reply(string data) => "{\"api_status\":\"200\",\"data\":" + data + "}";

        [Fact]
        public async Task GetArticlesPostsThePageAndGivesTheArticles()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get_articles", request => Reply("[" + Article(request.Form["offset"], "One") + "," + Article(request.Form["limit"], "Two") + "]"));

            // The ids come back as "20", "10". That shows the first argument goes out as limit and
            // the second as offset.
            var (apiStatus, respond) = await RequestsAsync.Articles.GetArticlesAsync("10", "20");

            Assert.Equal(200, apiStatus);
            var articles = Assert.IsType<Classes.Articles.GetArticles>(respond).Data;
            Assert.Equal(new[] { "20", "10" }, new[] { (string)articles[0]["id"], (string)articles[1]["id"] });
            Assert.Equal("Two", (string)articles[1]["title"]);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(GrantedLicence.AccessToken, sent["access_token"]);
            // The server key goes out under a field name that depends on the call. It is hash here
            // and for the underscore paths, application_id for Get, Fetch, Create and Update, and
            // s for GetAsync, LikeArticle and GetCommentsByType.
            Assert.Equal(GrantedLicence.ServerKey, sent["hash"]);
        }

        [Fact]
        public async Task GetPostsTheModeAndGivesTheArticles()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-articles", request => Reply("[" + Article(request.Form["offset"], request.Form["mode"]) + "," + Article("8", "Old") + "]"));

            // The mode is copied into the title and "7" into the id, so the first argument is the
            // mode and the second the offset.
            var (code, result) = await RequestsAsync.Articles.Get("latest", "7");

            Assert.Equal(200, code);
            var articles = Assert.IsType<GetArticlesObject>(result).Data;
            Assert.Equal(new[] { "7", "8" }, new[] { (string)articles[0]["id"], (string)articles[1]["id"] });
            Assert.Equal("latest", (string)articles[0]["title"]);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(GrantedLicence.AccessToken, sent["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, sent["application_id"]);
        }

        [Fact]
        public async Task FetchPostsTheIdAndGivesTheArticle()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Fetch and GetAsync use the same path but name the id differently: article_id here,
            // id in GetAsync.
            licence.Api.On("/get-article", request => Reply(Article(request.Form["article_id"], "Fetched")));

            var (code, result) = await RequestsAsync.Articles.Fetch("5");

            Assert.Equal(200, code);
            Assert.Equal("5", (string)Assert.IsType<GetOneArticlesObject>(result).Data["id"]);
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["application_id"]);
        }

        [Fact]
        public async Task GetAsyncPostsTheIdAndGivesTheArticle()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-article", request => Reply(Article(request.Form["id"], "By id")));

            var (code, result) = await RequestsAsync.Articles.GetAsync("6");

            Assert.Equal(200, code);
            Assert.Equal("6", (string)Assert.IsType<GetArticleByIdObject>(result).Data["id"]);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(GrantedLicence.AccessToken, sent["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, sent["s"]);
        }

        [Fact]
        public async Task GetBlogByIdPostsTheIdAndGivesTheArticle()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // /get_article replies with a one-element array. Assert.Single fails if the call
            // yields more or fewer articles.
            licence.Api.On("/get_article", request => Reply("[" + Article(request.Form["article_id"], "Blog") + "]"));

            var (apiStatus, respond) = await RequestsAsync.Articles.GetBlogByIdAsync("9");

            Assert.Equal(200, apiStatus);
            Assert.Equal("9", (string)Assert.Single(Assert.IsType<Classes.Articles.GetArticles>(respond).Data)["id"]);
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["hash"]);
        }

        [Fact]
        public async Task CreatePostsTheTextAndGivesWhatWasPosted()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // text and publish are echoed, so "1" is proven to have gone out as publish.
            licence.Api.On("/create-post", request => Reply(new JObject { ["id"] = "12", ["text"] = request.Form["text"], ["publish"] = request.Form["publish"] }.ToString()));

            var (code, result) = await RequestsAsync.Articles.Create("Hello", "1");

            Assert.Equal(200, code);
            var created = Assert.IsType<CreateCommentsArticlesObject>(result).Data;
            Assert.Equal(new[] { "12", "Hello", "1" }, new[] { (string)created["id"], (string)created["text"], (string)created["publish"] });
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(GrantedLicence.AccessToken, sent["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, sent["application_id"]);
        }

        [Fact]
        public async Task UpdatePostsTheIdAndGivesTheArticle()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/update-article", request => Reply(Article(request.Form["article_id"], "Updated")));

            var (code, result) = await RequestsAsync.Articles.Update("12");

            Assert.Equal(200, code);
            Assert.Equal("12", (string)Assert.IsType<MessageDataObject>(result).Data["id"]);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(GrantedLicence.AccessToken, sent["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, sent["application_id"]);
        }

        [Fact]
        public async Task LikeArticlePostsTheActionAndGivesTheArticle()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/like-article", request => Reply(new JObject { ["id"] = request.Form["article_id"], ["type"] = request.Form["type"] }.ToString()));

            // false is sent as the type "unlike", checked just below.
            var (code, result) = await RequestsAsync.Articles.LikeArticleAsync("3", false);

            Assert.Equal(200, code);
            var liked = Assert.IsType<MessageDataObject>(result).Data;
            Assert.Equal(new[] { "3", "unlike" }, new[] { (string)liked["id"], (string)liked["type"] });
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["s"]);
        }

        [Fact]
        public async Task GetCommentsPostsThePageAndGivesTheComments()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The comments sit in a count/data object inside the envelope. The reply's ids are
            // strings, but Id is read back as a long.
            licence.Api.On("/get_comment", request =>
                Reply("{\"count\":2,\"data\":[" + Comment(request.Form["limit"], request.Form["type"]) + "," + Comment(request.Form["offset"], request.Form["id"]) + "]}"));

            var (apiStatus, respond) = await RequestsAsync.Articles.GetCommentsAsync("3", "10", "20");

            Assert.Equal(200, apiStatus);
            var comments = Assert.IsType<CommentsObject>(respond).DataComments;
            Assert.Equal(2, comments.Count);
            // Ids 10 and 20 and values "article" and "3" show that the first argument is the id,
            // the second the limit and the third the offset. The type is always "article".
            Assert.Equal(new[] { 10L, 20L }, new[] { comments.Data[0].Id, comments.Data[1].Id });
            Assert.Equal(new[] { "article", "3" }, new[] { comments.Data[0].Value, comments.Data[1].Value });
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["hash"]);
        }

        [Fact]
        public async Task GetCommentsByTypePostsTheTypesAndGivesTheComments()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-article-comments", request =>
                Reply("[" + Comment(request.Form["id"], request.Form["type"]) + "," + Comment("4", request.Form["node_type"]) + "]"));

            var (code, result) = await RequestsAsync.Articles.GetCommentsByTypeAsync("3");

            Assert.Equal(200, code);
            var comments = Assert.IsType<GetCommentsArticlesObject>(result).Data;
            Assert.Equal(new[] { 3L, 4L }, new[] { comments[0].Id, comments[1].Id });
            Assert.Equal(new[] { "lodeComments", "article" }, new[] { comments[0].Value, comments[1].Value });
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["s"]);
        }

        [Fact]
        public async Task CreateCommentPostsTheTextAndGivesTheComment()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/create_comment", request =>
                Reply(new JObject { ["comment_id"] = 31, ["comment_text"] = request.Form["text"] + " on " + request.Form["type"] + " " + request.Form["id"] }.ToString()));

            var (apiStatus, respond) = await RequestsAsync.Articles.CreateCommentsAsync("3", "Nice");

            Assert.Equal(200, apiStatus);
            var comment = Assert.IsType<CreateCommentObject>(respond).Data;
            Assert.Equal(31, comment.CommentId);
            Assert.Equal("Nice on article 3", comment.CommentText);
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["hash"]);
        }

        [Fact]
        public async Task LikeCommentPostsTheAction()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/comment_like_action", request => "{\"api_status\":\"200\"}");

            // true is sent as action_type "like".
            var (apiStatus, respond) = await RequestsAsync.Articles.LikeUnLikeCommentAsync("31", true);

            // A reply with no data still gives 200 as the result, boxed as an object.
            Assert.Equal((200, (object)200), (apiStatus, respond));
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { "31", "like", GrantedLicence.ServerKey }, new[] { sent["comment_id"], sent["action_type"], sent["hash"] });
        }

        [Fact]
        public async Task DeleteCommentPostsTheId()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/delete_comment", request => "{\"api_status\":\"200\"}");

            var (apiStatus, respond) = await RequestsAsync.Articles.DeleteCommentAsync("31");

            Assert.Equal((200, (object)200), (apiStatus, respond));
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { "31", GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["comment_id"], sent["access_token"], sent["hash"] });
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Unpurchased calls answer 404 and send nothing. The text differs by call:
            // GetArticlesAsync gives the licence message, Get gives "Error: Error Message".
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            Assert.Equal((404, (object)"Error: The licence of this app is not verified."), await RequestsAsync.Articles.GetArticlesAsync("10", "0"));
            Assert.Equal((404, (object)"Error: Error Message"), await RequestsAsync.Articles.Get("latest", "0"));
            Assert.Equal(404, (await RequestsAsync.Articles.LikeArticleAsync("3", true)).Code);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // An error reply reports its own status, 400, not 404, with the text in
            // ErrorObject.Error.
            licence.Api.On("/get_article", request => "{\"api_status\":\"400\",\"status\":\"400\",\"error\":\"Article not found\"}");

            var (apiStatus, respond) = await RequestsAsync.Articles.GetBlogByIdAsync("99");

            Assert.Equal(400, apiStatus);
            Assert.Equal("Article not found", Assert.IsType<ErrorObject>(respond).Error);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-article", request => "<html>busy</html>");

            // A reply that is not JSON is turned into 404 and a string, not an exception.
            var (code, result) = await RequestsAsync.Articles.GetAsync("5");

            Assert.Equal(404, code);
            Assert.IsType<string>(result);
        }

        [Fact]
        public async Task FetchThrowsWhereTheOtherCallsGiveAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-article", request => "<html>busy</html>");

            // Fetch lets errors escape. The parse error throws JsonReaderException. When
            // unpurchased it throws Exception "Error Message" before sending, so only the first
            // call reaches the log.
            await Assert.ThrowsAsync<Newtonsoft.Json.JsonReaderException>(() => RequestsAsync.Articles.Fetch("5"));
            App.Support.RetryState.PurchaseState.IsPurchased = false;
            Assert.Equal("Error Message", (await Assert.ThrowsAsync<Exception>(() => RequestsAsync.Articles.Fetch("5"))).Message);
            Assert.Single(licence.Api.Requests);
        }
    }
}
