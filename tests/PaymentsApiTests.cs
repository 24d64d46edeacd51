using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Payment;
using DeepSoundClient.Requests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DeepSoundClient.Tests
{
    public class PaymentsApiTests
    {
        /// <summary>
        /// Builds a success reply with numeric status and api_status of 200. When data is omitted,
        /// "data" is null.
        /// </summary>
        private static string Ok(string message, JObject data = null) =>
            new JObject { ["status"] = 200, ["api_status"] = 200, ["message"] = message, ["data"] = data }.ToString();

        [Fact]
        public async Task InitializeCallsPostTheirFieldsAndGiveTheReply()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/initialize-payment-url", request => Ok("", new JObject { ["type"] = request.Form["type"], ["plan"] = request.Form["plan"] }));
            licence.Api.On("/securion-pay-url", request => Ok("", new JObject { ["token"] = request.Form["token"], ["price"] = request.Form["price"] }));
            // This endpoint answers with "error": false and a message, without any status field.
            licence.Api.On("/message-url", request => "{\"error\":false,\"message\":\"Order " + request.Form["google_play_order_id"] + "\"}");

            var (paymentStatus, payment) = await RequestsAsync.Payments.InitializePayment("paypal", new Dictionary<string, string> { ["plan"] = "pro" });
            var (securionStatus, securion) = await RequestsAsync.Payments.InitializeSecurionPay("card-1", "9");
            var (googleStatus, google) = await RequestsAsync.Payments.ApiKeyPaymentGooglePlay("purchase-1", "pro", "GPA.1");

            Assert.Equal((200, 200, 200), (paymentStatus, securionStatus, googleStatus));
            Assert.Equal("paypal/pro", Assert.IsType<InitializePaymentObject>(payment).Data["type"] + "/" + ((InitializePaymentObject)payment).Data["plan"]);
            Assert.Equal("card-1/9", Assert.IsType<InitializeSecurionPayObject>(securion).Data["token"] + "/" + ((InitializeSecurionPayObject)securion).Data["price"]);
            Assert.Equal("Order GPA.1", Assert.IsType<MessageObject>(google).Message);
            // For all three calls, server_key holds the access token and currency holds the server
            // key; the assertion pins exactly this pairing.
            Assert.All(licence.Api.Requests, request => Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey },
                new[] { request.Form["server_key"], request.Form["currency"] }));
            // Index 2 is the Google Play call, because requests are recorded in the order the
            // calls ran.
            var sent = licence.Api.Requests[2].Form;
            Assert.Equal(new[] { "purchase-1", "pro" }, new[] { sent["google_play_purchase_token"], sent["google_play_product_id"] });
        }

        [Fact]
        public async Task CoinPaymentsPostTheAmountAndGiveTheReply()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The message echoes amount_dollar and receipt_data, so one string checks both fields.
            licence.Api.On("/initialize-payment-url", request => Ok("Intent " + request.Form["amount_dollar"] + " " + request.Form["receipt_data"]));
            licence.Api.On("/coinbase-url", request => Ok("Coinbase " + request.Form["email"] + " " + request.Form["user_name"]));
            licence.Api.On("/securion-pay-url", request => Ok("", new JObject { ["email"] = request.Form["email"] }));

            var (intentStatus, intent) = await RequestsAsync.Payments.CreateCoinPaymentIntent("5", "receipt-1");
            var (coinbaseStatus, coinbase) = await RequestsAsync.Payments.CreateCoinPaymentCoinbase("5", "ann@example.com", "ann");
            var (securionStatus, securion) = await RequestsAsync.Payments.CreateCoinPaymentSecurionPay("5", "bob@example.com");

            Assert.Equal((200, 200, 200), (intentStatus, coinbaseStatus, securionStatus));
            Assert.Equal("Intent 5 receipt-1", Assert.IsType<MessageObject>(intent).Message);
            Assert.Equal("Coinbase ann@example.com ann", Assert.IsType<MessageObject>(coinbase).Message);
            Assert.Equal("bob@example.com", (string)Assert.IsType<InitializeSecurionPayObject>(securion).Data["email"]);
            // All three coin calls send the access token, the server key as payment_method, and
            // amount_dollar "5".
            Assert.All(licence.Api.Requests, request => Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey, "5" },
                new[] { request.Form["access_token"], request.Form["payment_method"], request.Form["amount_dollar"] }));
        }

        [Fact]
        public async Task PointsStripeAndGooglePaymentsPostTheirFields()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/send-points-url", request => Ok("Points " + request.Form["amount"] + " " + request.Form["type"]));
            licence.Api.On("/send-stripe-url", request => Ok("Stripe " + request.Form["currency"] + " " + request.Form["token"] + " " + request.Form["description"]));
            licence.Api.On("/send-inapp-google-url", request => Ok("Google " + request.Form["order_id"] + " " + request.Form["item"] + " " + request.Form["code"]));

            var (pointsStatus, points) = await RequestsAsync.Payments.SendPointsPayments("10", "7", "gift");
            var (stripeStatus, stripe) = await RequestsAsync.Payments.SendStripePayments("10", "USD", "tok-1", "7", "Pro");
            var (googleStatus, google) = await RequestsAsync.Payments.VerifyGooglePayment("GPA.1", "com.app", "pro", "purchase-1", "pro");

            Assert.Equal((200, 200, 200), (pointsStatus, stripeStatus, googleStatus));
            Assert.Equal("Points 10 gift", Assert.IsType<MessageObject>(points).Message);
            Assert.Equal("Stripe USD tok-1 Pro", Assert.IsType<MessageObject>(stripe).Message);
            Assert.Equal("Google GPA.1 pro purchase-1", Assert.IsType<MessageObject>(google).Message);
            // The points call puts the server key in access_token.
            Assert.Equal(GrantedLicence.ServerKey, licence.Api.Requests[0].Form["access_token"]);
            // user_id joins the access token and the user id with a comma, for example
            // "<token>,7".
            Assert.Equal(GrantedLicence.AccessToken + ",7", licence.Api.Requests[1].Form["user_id"]);
            Assert.Equal("com.app", licence.Api.Requests[2].Form["package_name"]);
        }

        [Fact]
        public async Task ProAndPointPaymentsPostTheOrderAndGiveTheReply()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The first step returns the order fields. order_id "order-3" is built from pro_type
            // "3", and order_amount echoes "amount".
            licence.Api.On("/post-url", request => new JObject
            {
                ["status"] = 200, ["app_id"] = "app-1", ["order_id"] = "order-" + request.Form["pro_type"], ["order_amount"] = request.Form["amount"], ["signature"] = "sig-1",
            }.ToString());
            // The "sandbox" environment selects this path prefix; "production" uses "/base-url"
            // instead.
            licence.Api.On("/sandbox-base-url/order/generate-link", request =>
                "{\"status\":\"200\",\"paymentLink\":\"https://pay.example/" + request.Form["order_id"] + "/" + request.Form["pro_type"] + "/" + request.Form["order_currency"] + "\"}");
            licence.Api.On("/initialize-url", request => Ok("", new JObject { ["package_id"] = request.Form["package_id"], ["count"] = request.Form["count"] }));

            var (proStatus, pro) = await RequestsAsync.Payments.CreateProPaymentAsync("pro", "3", new Dictionary<string, string> { ["amount"] = "9" }, "INR", "sandbox");
            var (pointStatus, point) = await RequestsAsync.Payments.InitializePointPaymentAsync("p-1", new Dictionary<string, string> { ["count"] = "50" });

            Assert.Equal((200, 200), (proStatus, pointStatus));
            var order = Assert.IsType<CashFreeObject>(pro);
            // JsonForm holds the payment link returned by the second step.
            Assert.Equal(new[] { "order-3", "9", "https://pay.example/order-3/pro/INR" }, new[] { order.OrderId, order.OrderAmount, order.JsonForm });
            Assert.Equal("p-1/50", Assert.IsType<InitializePaymentObject>(point).Data["package_id"] + "/" + ((InitializePaymentObject)point).Data["count"]);
            var sent = licence.Api.Requests;
            Assert.Equal(new[] { GrantedLicence.ServerKey, GrantedLicence.AccessToken }, new[] { sent[0].Form["server_key"], sent[0].Form["access_token"] });
            // The second request forwards app_id and signature taken from the first reply.
            Assert.Equal(new[] { "app-1", "sig-1" }, new[] { sent[1].Form["app_id"], sent[1].Form["signature"] });
            Assert.Equal(new[] { GrantedLicence.ServerKey, GrantedLicence.AccessToken }, new[] { sent[2].Form["server_key"], sent[2].Form["access_token"] });
        }

        [Fact]
        public async Task WithdrawalRequestsPostTheirValues()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/withdrawal-request-url", request => Ok("Values " + request.Form["values"]));
            licence.Api.On("/withdrawal-request-async-url", request => Ok("Value " + request.Form["value"] + " " + request.Form["full"] + " " + request.Form["method_name"]));
            licence.Api.On("/withdrawal-request-form-url", request => Ok("Form " + request.Form["valueType"] + " " + request.Form["inputName"]));

            var (valuesStatus, values) = await RequestsAsync.Payments.WithdrawalRequest("paypal=ann@example.com");
            var (valueStatus, value) = await RequestsAsync.Payments.WithdrawalRequestAsync("20", "bank");
            var (formStatus, form) = await RequestsAsync.Payments.WithdrawalRequestForm("iban", "account");

            Assert.Equal((200, 200, 200), (valuesStatus, valueStatus, formStatus));
            Assert.Equal("Values paypal=ann@example.com", Assert.IsType<MessageObject>(values).Message);
            // "bank" appears twice because it is posted as both "full" and "method_name".
            Assert.Equal("Value 20 bank bank", Assert.IsType<MessageObject>(value).Message);
            Assert.Equal("Form iban account", Assert.IsType<MessageObject>(form).Message);
            Assert.All(licence.Api.Requests, request => Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey },
                new[] { request.Form["access_token"], request.Form["app_version"] }));
        }

        [Fact]
        public async Task PlaylistCallsPostTheirFields()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The handler echoes the query type and then every form value in insertion order, so
            // the expected messages also pin the field order.
            licence.Api.On("/app_api.php", request => Ok(request.Query["type"] + " " + string.Join(" ", request.Form.Values)));

            var (createStatus, create) = await RequestsAsync.Playlist.CreatePlaylistAsync("Mix", "0", "cover.png");
            var (deleteStatus, delete) = await RequestsAsync.Playlist.DeletePlaylistAsync("4");
            var (addStatus, add) = await RequestsAsync.Playlist.AddToPlaylistAsync("8", "4,5");
            var (getStatus, get) = await RequestsAsync.Playlist.GetPlaylistAsync("4");

            Assert.Equal((200, 200, 200, 200), (createStatus, deleteStatus, addStatus, getStatus));
            var keys = GrantedLicence.AccessToken + " " + GrantedLicence.ServerKey;
            Assert.Equal("create_playlist " + keys + " Mix 0 cover.png", Assert.IsType<MessageObject>(create).Message);
            Assert.Equal("delete_playlist " + keys + " 4", Assert.IsType<MessageObject>(delete).Message);
            Assert.Equal("add_to_playlist " + keys + " 8 4,5", Assert.IsType<MessageObject>(add).Message);
            // After the playlist id, GetPlaylistAsync posts two more values, 15 and 0.
            Assert.Equal("get_playlist_songs " + keys + " 4 15 0", Assert.IsType<MessageObject>(get).Message);
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Each payment call has its own refusal text, and these exact strings are pinned
            // below.
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            Assert.Equal((404, (object)"Error: Check your internet connection."), await RequestsAsync.Payments.InitializeSecurionPay("card-1", "9"));
            Assert.Equal((404, (object)"An error occurred: You are not allowed to do this."), await RequestsAsync.Payments.CreateCoinPaymentIntent("5", "receipt-1"));
            Assert.Equal((404, (object)"Request failed: OfflineMode"), await RequestsAsync.Payments.SendPointsPayments("10", "7", "gift"));
            Assert.Equal((404, (object)"Error occurred - InvalidRequestConfiguration"), await RequestsAsync.Payments.InitializePointPaymentAsync("p-1", new Dictionary<string, string>()));
            var (apiStatus, respond) = await RequestsAsync.Playlist.DeletePlaylistAsync("4");
            Assert.Equal((404, "Check your internet connection."), (apiStatus, (string)respond));
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallsGiveTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Every path gets the same refusal, with status and api_status both given as the
            // number 400.
            foreach (var path in new[] { "/initialize-payment-url", "/message-url", "/coinbase-url", "/send-stripe-url", "/initialize-url", "/withdrawal-request-url", "/app_api.php" })
                licence.Api.On(path, request => "{\"status\":400,\"api_status\":400,\"error\":\"Refused\"}");

            var refused = new (int, object)[]
            {
                await RequestsAsync.Payments.InitializePayment("paypal", new Dictionary<string, string>()),
                await RequestsAsync.Payments.ApiKeyPaymentGooglePlay("purchase-1", "pro", "GPA.1"),
                await RequestsAsync.Payments.CreateCoinPaymentCoinbase("5", "ann@example.com", "ann"),
                await RequestsAsync.Payments.SendStripePayments("10", "USD", "tok-1", "7", "Pro"),
                await RequestsAsync.Payments.InitializePointPaymentAsync("p-1", new Dictionary<string, string>()),
                await RequestsAsync.Payments.WithdrawalRequest("paypal=ann@example.com"),
                await RequestsAsync.Playlist.GetPlaylistAsync("4"),
            };

            Assert.All(refused, result => Assert.Equal(400, result.Item1));
            Assert.All(refused, result => Assert.Equal("Refused", Assert.IsType<ErrorObject>(result.Item2).Error));
        }

        [Fact]
        public async Task RefusedPaymentLinkGivesTheProvidersReason()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The first step succeeds with only an order_id, which is enough for the link request.
            licence.Api.On("/post-url", request => "{\"status\":200,\"order_id\":\"order-3\"}");
            licence.Api.On("/base-url/order/generate-link", request => "{\"status\":\"ERROR\",\"reason\":\"Order " + request.Form["order_id"] + " expired\"}");

            // The provider's "ERROR" status maps to code 400, and its reason string becomes the
            // response.
            Assert.Equal((400, (object)"Order order-3 expired"),
                await RequestsAsync.Payments.CreateProPaymentAsync("pro", "3", new Dictionary<string, string>(), "INR", "production"));
        }

        [Fact]
        public async Task PlaylistReplyWithoutStatusGivesTheResponse()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The reply has "status" but no api_status. The call then reports 400 and returns the
            // raw HttpResponseMessage.
            licence.Api.On("/app_api.php", request => "{\"status\":\"200\"}");

            var (apiStatus, respond) = await RequestsAsync.Playlist.CreatePlaylistAsync("Mix", "0", "cover.png");

            Assert.Equal(400, apiStatus);
            Assert.IsType<HttpResponseMessage>(respond);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/send-points-url", request => "<html>busy</html>");
            licence.Api.On("/withdrawal-request-url", request => "<html>busy</html>");

            // The result tuples name their code differently: Code here, apiStatus below.
            Assert.Equal(404, (await RequestsAsync.Payments.SendPointsPayments("10", "7", "gift")).Code);
            Assert.Equal(404, (await RequestsAsync.Payments.WithdrawalRequest("paypal=ann@example.com")).apiStatus);
        }
    }
}
