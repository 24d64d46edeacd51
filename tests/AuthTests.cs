using System;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Auth;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Requests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DeepSoundClient.Tests
{
    public class AuthTests
    {
        /// <summary>
        /// The same value goes into message and data.name, so each test reads it from whichever
        /// property its result type exposes. The token defaults to "token-2".
        /// </summary>
        private static string Reply(string data, string accessToken = "token-2") =>
            new JObject { ["api_status"] = "200", ["access_token"] = accessToken, ["message"] = data, ["data"] = new JObject { ["name"] = data } }.ToString();

        [Fact]
        public async Task LoginPostsTheCredentialsAndGivesTheSession()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/login", request => Reply(request.Form["username"]));

            var (apiStatus, respond) = await RequestsAsync.Auth.LoginAsync("ann", "secret", "phone-1");

            Assert.Equal(200, apiStatus);
            var login = Assert.IsType<LoginObject>(respond);
            Assert.Equal("token-2", login.AccessToken);
            Assert.Equal("ann", login.Data["name"]?.ToString());
            var sent = Assert.Single(licence.Api.Requests).Form;
            // Login sends the server key under device and the device id under device_id.
            Assert.Equal(new[] { "secret", GrantedLicence.ServerKey, "phone-1" }, new[] { sent["password"], sent["device"], sent["device_id"] });
        }

        [Fact]
        public async Task LoginThatWaitsForItsCodeGivesTheTwoFactorStep()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // An access token of "VERIFY_CODE" turns the result into LoginTwoFactorObject instead
            // of LoginObject.
            licence.Api.On("/login", request => Reply(request.Form["username"], "VERIFY_CODE"));

            var (apiStatus, respond) = await RequestsAsync.Auth.LoginAsync("ann", "secret", "phone-1");

            Assert.Equal(200, apiStatus);
            Assert.Equal("ann", Assert.IsType<LoginTwoFactorObject>(respond).Data["name"]?.ToString());
        }

        [Fact]
        public async Task LoginForAccessTokenPostsTheUsersEmail()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The name echoes user_email. The test expects it to equal GrantedLicence.Email, which
            // is not one of the arguments, so the call takes the email from the licence.
            licence.Api.On("/login", request => Reply(request.Form["user_email"], "token-" + request.Form["username"]));

            var (code, result) = await RequestsAsync.Auth.LoginForAccessTokenAsync("ann", "secret", "phone-1");

            Assert.Equal(200, code);
            var reply = Assert.IsType<AccessTokenObject>(result);
            Assert.Equal(new[] { GrantedLicence.Email, "token-ann" }, new[] { reply.Data["name"]?.ToString(), reply.AccessToken });
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { "ann", "secret", "phone-1", GrantedLicence.ServerKey }, new[] { sent["username"], sent["password"], sent["device_id"], sent["s"] });
        }

        [Fact]
        public async Task DsoundLoginPostsThePasswordAndADefaultDevice()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/dsound-login", request => Reply(request.Form["password"]));

            // The first argument is the device id. When it is "" the request carries "All_in_One"
            // instead.
            var (apiStatus, respond) = await RequestsAsync.Auth.DsoundLoginAsync("", "ann", "secret");

            Assert.Equal(200, apiStatus);
            Assert.Equal("secret", Assert.IsType<LoginObject>(respond).Data["name"]?.ToString());
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { "ann", GrantedLicence.ServerKey, "All_in_One" }, new[] { sent["username"], sent["server_key"], sent["device_id"] });
        }

        [Fact]
        public async Task SocialLoginPostsTheProvidersToken()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Provider and token are both echoed, so the assertions prove each went out under its
            // own field.
            licence.Api.On("/social-login", request => Reply(request.Form["provider"] + ":" + request.Form["access_token"], "session-" + request.Form["access_token"]));

            var (code, result) = await RequestsAsync.Auth.SocialLoginAsync("fb-token", "facebook", "phone-1");

            Assert.Equal(200, code);
            var reply = Assert.IsType<AccessTokenObject>(result);
            Assert.Equal(new[] { "facebook:fb-token", "session-fb-token" }, new[] { reply.Data["name"]?.ToString(), reply.AccessToken });
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.ServerKey, "phone-1" }, new[] { sent["s"], sent["device_id"] });
        }

        [Fact]
        public async Task RegisterPostsTheNewAccount()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/register", request => Reply(request.Form["username"] + " " + request.Form["email"]));

            // The six-argument overload posts to /register, with the server key under device and
            // the last argument as app_version.
            var (apiStatus, respond) = await RequestsAsync.Auth.RegisterAsync("ann", "ann@example.com", "secret", "secret2", "phone-1", "3.1");

            Assert.Equal(200, apiStatus);
            Assert.Equal("ann ann@example.com", Assert.IsType<RegisterObject>(respond).Data["name"]?.ToString());
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { "secret", "secret2", "phone-1", GrantedLicence.ServerKey, "3.1" },
                new[] { sent["password"], sent["confirm_password"], sent["device_id"], sent["device"], sent["app_version"] });
        }

        [Fact]
        public async Task DsoundRegisterPostsTheAccountAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/dsound-register", request => Reply("Welcome " + request.Form["username"]));

            // The three-argument overload posts to /dsound-register and takes email last, where
            // the other overload takes it second. It sends the key as server_key.
            var (apiStatus, respond) = await RequestsAsync.Auth.RegisterAsync("ann", "secret", "ann@example.com");

            Assert.Equal(200, apiStatus);
            Assert.Equal("Welcome ann", Assert.IsType<MessageObject>(respond).Message);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { "secret", "ann@example.com", GrantedLicence.ServerKey }, new[] { sent["password"], sent["email"], sent["server_key"] });
        }

        [Fact]
        public async Task ForgotPasswordPostsTheEmail()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/forgot-password", request => Reply(request.Form["email"]));

            var (code, result) = await RequestsAsync.Auth.ForgotPasswordAsync("ann@example.com");

            Assert.Equal(200, code);
            Assert.Equal("ann@example.com", Assert.IsType<MessageDataObject>(result).Data["name"]?.ToString());
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["s"] });
        }

        [Fact]
        public async Task ResetPasswordPostsTheEmailAndDevice()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/dsound-resetpass", request => Reply(request.Form["email"]));

            var (apiStatus, respond) = await RequestsAsync.Auth.ResetPasswordAsync("ann@example.com", "phone-1");

            Assert.Equal(200, apiStatus);
            // ResetPasswordAsync types its result as LoginObject, not as a message.
            Assert.Equal("ann@example.com", Assert.IsType<LoginObject>(respond).Data["name"]?.ToString());
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.ServerKey, "phone-1" }, new[] { sent["server_key"], sent["device_id"] });
        }

        [Fact]
        public async Task DeleteUserPostsTheSession()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // DeleteUserAsync takes no arguments. The access token and server key both come from
            // the licence.
            licence.Api.On("/delete-user", request => Reply("Deleted " + request.Form["access_token"]));

            var (apiStatus, respond) = await RequestsAsync.Auth.DeleteUserAsync();

            Assert.Equal(200, apiStatus);
            Assert.Equal("Deleted " + GrantedLicence.AccessToken, Assert.IsType<MessageObject>(respond).Message);
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["device"]);
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            App.Support.RetryState.PurchaseState.IsPurchased = false;
            // Every call here must answer 404 with an empty request log while unpurchased.
            var calls = new Func<Task<(int, object)>>[]
            {
                () => RequestsAsync.Auth.LoginAsync("ann", "secret", "phone-1"),
                () => RequestsAsync.Auth.LoginForAccessTokenAsync("ann", "secret", "phone-1"),
                () => RequestsAsync.Auth.SocialLoginAsync("fb-token", "facebook", "phone-1"),
                () => RequestsAsync.Auth.ForgotPasswordAsync("ann@example.com"),
                () => RequestsAsync.Auth.RegisterAsync("ann", "ann@example.com", "secret", "secret", "phone-1", "3.1"),
                () => RequestsAsync.Auth.RegisterAsync("ann", "secret", "ann@example.com"),
                () => RequestsAsync.Auth.ResetPasswordAsync("ann@example.com", "phone-1"),
                () => RequestsAsync.Auth.DeleteUserAsync(),
            };

            foreach (var call in calls)
                Assert.Equal(404, (await call()).Item1);
            var (apiStatus, respond) = await RequestsAsync.Auth.DsoundLoginAsync("phone-1", "ann", "secret");

            Assert.Equal(404, apiStatus);
            // DsoundLogin gives the network message when unpurchased, not the licence message.
            Assert.Equal("Error: Check your network connection and try again.", respond);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The error reply carries no status field beyond api_status, and 400 is still
            // reported.
            licence.Api.On("/login", request => "{\"api_status\":\"400\",\"error\":\"Wrong password\"}");

            var (apiStatus, respond) = await RequestsAsync.Auth.LoginAsync("ann", "wrong", "phone-1");

            Assert.Equal(400, apiStatus);
            Assert.Equal("Wrong password", Assert.IsType<ErrorObject>(respond).Error);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/forgot-password", request => "<html>busy</html>");

            // A reply that is not JSON gives 404 and a string.
            var (code, result) = await RequestsAsync.Auth.ForgotPasswordAsync("ann@example.com");

            Assert.Equal(404, code);
            Assert.IsType<string>(result);
        }
    }
}
