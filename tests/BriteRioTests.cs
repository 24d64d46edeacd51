using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using App.Support;
using DeepSoundClient.Classes.BriteRio;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Requests;
using Newtonsoft.Json.Linq;
using Servers;
using Xunit;

namespace DeepSoundClient.Tests
{
    public class BriteRioTests
    {
        private const string AppKey = "brite-key-1";

        /// <summary>
        /// BriteRio calls go to the sign-in service's URL, not licence.Api. SetClientBriteRio
        /// supplies that URL and AppKey.
        /// </summary>
        private static async Task<SignInServiceStandIn> SignInServiceAsync()
        {
            var service = await SignInServiceStandIn.StartAsync();
            RequestsAsync.BriteRio.SetClientBriteRio(service.Url, AppKey);
            return service;
        }

        /// <summary>
        /// code is a string while api_status is a number. A missing timezone comes back as null,
        /// and concatenation turns it into an empty string.
        /// </summary>
        private static string Signed(StandInRequest request, string token) =>
            "{\"code\":\"200\",\"api_status\":200,\"access_token\":\"" + token + "\",\"user_id\":\"7\",\"timezone\":\"" + request.Form.GetValueOrDefault("timezone") + "\"}";

        /// <summary>
        /// The first family member echoes user_id and the second has none. This lets the tests tell
        /// which argument went out as user_id.
        /// </summary>
        private static string UserData(StandInRequest request) =>
            "{\"api_status\":200,\"user_data\":{\"user_id\":\"" + request.Form["user_id"] + "\"},\"followers\":[{\"username\":\"ann\"}],\"liked_pages\":[{\"page_name\":\"songs\"}]," +
            "\"family\":[{\"user_id\":\"" + request.Form["user_id"] + "\",\"member_id\":\"8\"},{\"member_id\":\"9\"}]}";

        /// <summary>
        /// The error text sits in a nested errors object, not in a top-level error field.
        /// </summary>
        private const string Refused = "{\"code\":\"400\",\"api_status\":400,\"errors\":{\"error_id\":\"3\",\"error_text\":\"Wrong password\"}}";

        [Fact]
        public async Task SignInPostsTheCredentialsThenTheCode()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            await using var service = await SignInServiceAsync();
            service.On("/auth-brite-rio", request => Signed(request, "token-" + request.Form["username"]));
            service.On("/get-login", request => Signed(request, "token-" + request.Form["code"]));

            var (authStatus, authRespond) = await RequestsAsync.BriteRio.GetAuthBriteRioAsync("ann", "secret", "UTC");
            var auth = Assert.IsType<BriteRioAuthObject>(authRespond);
            // The code step sends the user_id "7" from the first reply, so the two calls are
            // chained.
            var (codeStatus, codeRespond) = await RequestsAsync.BriteRio.BriteRioTwoFactorAsync(auth.UserId, "1234");

            Assert.Equal(new[] { 200, 200 }, new[] { authStatus, codeStatus });
            Assert.Equal(new[] { "token-ann", "UTC" }, new[] { auth.AccessToken, auth.Timezone });
            Assert.Equal("token-1234", Assert.IsType<BriteRioAuthObject>(codeRespond).AccessToken);
            var sent = service.Requests;
            Assert.Equal(new[] { AppKey, "ann", "secret" }, new[] { sent[0].Form["application_id"], sent[0].Form["username"], sent[0].Form["password"] });
            Assert.Equal(new[] { AppKey, "7" }, new[] { sent[1].Form["application_id"], sent[1].Form["user_id"] });
        }

        [Fact]
        public async Task AuthenticationPostsTheKeyAndGivesTheToken()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            await using var service = await SignInServiceAsync();
            service.On("/auth", request => Signed(request, "token-" + request.Form["username"]));

            var (respondCode, respond) = await RequestsAsync.BriteRio.Authentication("ann", "secret");

            Assert.Equal(200, respondCode);
            Assert.Equal("token-ann", Assert.IsType<BriteRioAuthObject>(respond).AccessToken);
            var sent = Assert.Single(service.Requests).Form;
            // Authentication sends AppKey under access_token, not application_id.
            Assert.Equal(new[] { AppKey, "secret" }, new[] { sent["access_token"], sent["password"] });
        }

        [Fact]
        public async Task UserDataIsFetchedAndMadeIntoAnAccessToken()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            await using var service = await SignInServiceAsync();
            service.On("/get-data", UserData);
            // GetUserData puts the user token in the path and sends its first argument as fetch.
            // GetUserDataBriteRioAsync posts to /get-data with fetch "user_data".
            service.On("/get-user-data/user-token", UserData);

            var (dataStatus, dataRespond) = await RequestsAsync.BriteRio.GetUserDataBriteRioAsync("7", "user-token");
            var (userStatus, userRespond) = await RequestsAsync.BriteRio.GetUserData("family", "8", "user-token");

            Assert.Equal(new[] { 200, 200 }, new[] { dataStatus, userStatus });
            var data = Assert.IsType<BriteRioUserDataObject>(dataRespond);
            Assert.Equal(new[] { "8", "9" }, new[] { data.Family[0].MemberId, data.Family[1].MemberId });
            Assert.Equal(new[] { "7", "ann", "songs" },
                new[] { (string)data.UserData.Fields["user_id"], (string)data.Followers[0].Fields["username"], (string)data.LikedPages[0].Fields["page_name"] });
            // "8" came back as user_id, so GetUserData's second argument goes out as user_id.
            Assert.Equal("8", Assert.IsType<BriteRioUserDataObject>(userRespond).Family[0].UserId);
            var sent = service.Requests;
            Assert.Equal(new[] { AppKey, "user-token", "7", "user_data" },
                new[] { sent[0].Form["application_id"], sent[0].Form["access_token"], sent[0].Form["user_id"], sent[0].Form["fetch"] });
            Assert.Equal(new[] { AppKey, "family" }, new[] { sent[1].Form["access_token"], sent[1].Form["fetch"] });

            // GetAccessToken returns Base64 of UTF-8 JSON. It keeps api_status and user_data, but
            // family comes out empty although the data held two members.
            var token = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(RequestsAsync.BriteRio.GetAccessToken(data))));
            Assert.Equal(200, (int)token["api_status"]);
            Assert.Empty(token["family"]);
            Assert.Equal("7", (string)token["user_data"]["user_id"]);
        }

        [Fact]
        public void EncodeBase64GivesTheUtf8BytesInBase64()
        {
            // "é" takes two UTF-8 bytes, so three characters make four bytes. That is two Base64
            // groups, eight characters with two '=' of padding.
            Assert.Equal("YWLDqQ==", RequestsAsync.BriteRio.EncodeBase64("abé"));
        }

        [Fact]
        public async Task LoginPostsTheCredentialsAndGivesTheToken()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // A reply holding only access_token, with no status field, is reported as 200.
            licence.Api.On("/login", request => "{\"access_token\":\"token-" + request.Form["username"] + "\"}");

            var (apiStatus, respond) = await RequestsAsync.User.LoginAsync("ann", "secret");

            Assert.Equal(200, apiStatus);
            Assert.Equal("token-ann", Assert.IsType<MessageDataObject>(respond).AccessToken);
            var sent = Assert.Single(licence.Api.Requests).Form;
            // The licence's access token goes out as manual_auth and the server key as api_key.
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey, "ann", "secret" },
                new[] { sent["manual_auth"], sent["api_key"], sent["username"], sent["password"] });
        }

        [Fact]
        public async Task UnpurchasedAppSendsNoLogin()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            RetryState.PurchaseState.IsPurchased = false;

            var (apiStatus, respond) = await RequestsAsync.User.LoginAsync("ann", "secret");

            Assert.Equal(404, apiStatus);
            // User.LoginAsync words its unpurchased error differently from the Articles and Auth
            // calls.
            Assert.Equal("Error: This app is not allowed to use the internet.", respond);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task LoginWithoutTokenGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Without an access_token the status field decides the code, here 400.
            licence.Api.On("/login", request => "{\"status\":\"400\",\"error\":\"Wrong password\"}");

            var (apiStatus, respond) = await RequestsAsync.User.LoginAsync("ann", "wrong");

            Assert.Equal(400, apiStatus);
            Assert.Equal("Wrong password", Assert.IsType<ErrorObject>(respond).Error);
        }

        [Fact]
        public async Task RefusedSignInGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            await using var service = await SignInServiceAsync();
            service.On("/auth-brite-rio", request => Refused);
            service.On("/get-user-data/user-token", request => Refused);

            var (authStatus, authRespond) = await RequestsAsync.BriteRio.GetAuthBriteRioAsync("ann", "wrong", "UTC");
            var (userStatus, userRespond) = await RequestsAsync.BriteRio.GetUserData("family", "8", "user-token");

            // Both calls report 400 and a BriteRioErrorObject.
            Assert.Equal(new[] { 400, 400 }, new[] { authStatus, userStatus });
            Assert.Equal("Wrong password", Assert.IsType<BriteRioErrorObject>(authRespond).Error.ErrorText);
            Assert.Equal(400, Assert.IsType<BriteRioErrorObject>(userRespond).Status);
        }

        [Fact]
        public async Task RefusedAuthenticationGivesTheServersErrorWith404()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            await using var service = await SignInServiceAsync();
            service.On("/auth", request => Refused);

            var (respondCode, respond) = await RequestsAsync.BriteRio.Authentication("ann", "wrong");

            // Authentication reports 404 even though the server said 400. The error text is still
            // kept.
            Assert.Equal(404, respondCode);
            Assert.Equal("Wrong password", Assert.IsType<BriteRioErrorObject>(respond).Error.ErrorText);
        }

        [Fact]
        public async Task MessageReplyToTheCodeGivesTheErrorWith400()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            await using var service = await SignInServiceAsync();
            // code "200" does not win: api_status "400" with a message gives an error with Status
            // 400.
            service.On("/get-login", request => "{\"code\":\"200\",\"api_status\":\"400\",\"message\":\"Wrong code\"}");

            var (apiStatus, respond) = await RequestsAsync.BriteRio.BriteRioTwoFactorAsync("7", "0000");

            Assert.Equal(400, apiStatus);
            Assert.Equal(400, Assert.IsType<BriteRioErrorObject>(respond).Status);
        }

        [Fact]
        public async Task UnpurchasedAppGetsNoSignInAfterTheReply()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            await using var service = await SignInServiceAsync();
            service.On("/auth-brite-rio", request => Signed(request, "token-1"));
            // The purchase check runs after the reply. One request still reaches the service, yet
            // the call returns 404.
            RetryState.PurchaseState.IsPurchased = false;

            var (apiStatus, respond) = await RequestsAsync.BriteRio.GetAuthBriteRioAsync("ann", "secret", "UTC");

            Assert.Equal(404, apiStatus);
            Assert.Equal("Error: This app is not allowed to use the internet.", respond);
            Assert.Single(service.Requests);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            await using var service = await SignInServiceAsync();
            licence.Api.On("/login", request => "<html>busy</html>");
            service.On("/auth-brite-rio", request => "<html>busy</html>");

            var (loginStatus, loginRespond) = await RequestsAsync.User.LoginAsync("ann", "secret");
            var (authStatus, authRespond) = await RequestsAsync.BriteRio.GetAuthBriteRioAsync("ann", "secret", "UTC");

            // Neither path throws on a reply that is not JSON. Both give 404 and text starting
            // with "Error: ".
            Assert.Equal(new[] { 404, 404 }, new[] { loginStatus, authStatus });
            Assert.StartsWith("Error: ", Assert.IsType<string>(loginRespond));
            Assert.StartsWith("Error: ", Assert.IsType<string>(authRespond));
        }
    }
}
