using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Requests;
using Xunit;

namespace DeepSoundClient.Tests
{
    /// <summary>
    /// Each test starts its own GrantedLicence, registers canned replies per path on licence.Api,
    /// and then checks both what the request method returned and what licence.Api.Requests
    /// recorded, in call order.
    /// </summary>
    public class PaymentsTests
    {
        /// <summary>
        /// Sets both "api_status" and "status" to "200", because the calls read different fields:
        /// RefusedCallsGiveTheServersError shows IyziPay honouring "api_status" alone and
        /// SendPaymentStatus honouring "status" alone. The message is spliced in raw, so it must
        /// not hold quotes or backslashes. Paid("paid 7") gives
        /// {"api_status":"200","status":"200","message":"paid 7"}.
        /// </summary>
        private static string Paid(string message) => "{\"api_status\":\"200\",\"status\":\"200\",\"message\":\"" + message + "\"}";

        /// <summary>
        /// Fails the test unless the second item is a MessageObject.
        /// </summary>
        private static string Message((int, object) result) => Assert.IsType<MessageObject>(result.Item2).Message;

        [Fact]
        public async Task CashFreeAndPaySeraStartWithTheSessionAndPayWithTheCallersFields()
        {
            // await using disposes the licence when the test ends, even after a failed assertion.
            await using var licence = await GrantedLicence.BeginAsync();
            // Echoing the "s" field proves that both Initialize calls post the session access
            // token under that name.
            licence.Api.On("/update", request => Paid("started " + request.Form["s"]));
            licence.Api.On("/pay", request => Paid("paid " + request.Form["order_id"]));
            var order = new Dictionary<string, string> { ["order_id"] = "7" };

            // The awaits run one after another, so Requests[0] is InitializeCashFree's /update and
            // Requests[1] is CashFree's /pay.
            var results = new[]
            {
                await RequestsAsync.Payments.InitializeCashFreeAsync("wallet", "INR", "secret", "TEST", order),
                await RequestsAsync.Payments.CashFreeAsync("/pay", order),
                await RequestsAsync.Payments.InitializePaySeraAsync("wallet", order),
                await RequestsAsync.Payments.PaySeraAsync("/pay", order),
            };

            Assert.All(results, result => Assert.Equal(200, result.Code));
            Assert.Equal(new[] { "started " + GrantedLicence.AccessToken, "paid 7", "started " + GrantedLicence.AccessToken, "paid 7" }, Array.ConvertAll(results, Message));
            Assert.Equal(GrantedLicence.ServerKey, licence.Api.Requests[0].Form["server_key"]);
            // Dictionary equality compares the whole form, so this proves CashFree posts exactly
            // the caller's fields, with no server_key or session added.
            Assert.Equal(new Dictionary<string, string> { ["order_id"] = "7" }, licence.Api.Requests[1].Form);
        }

        [Fact]
        public async Task SecurionPayPostsThePriceThenTheCharge()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // One handler serves both calls. A "charge" field marks the second call, and otherwise
            // the price is echoed.
            licence.Api.On("/securion", request => Paid(request.Form.TryGetValue("charge", out var charge) ? "charged " + charge : "price " + request.Form["price"]));

            var started = await RequestsAsync.Payments.InitializeSecurionPayAsync("/securion", "12");
            var charged = await RequestsAsync.Payments.SecurionPayAsync("/securion", "ch_1");

            Assert.Equal((200, 200), (started.Code, charged.Code));
            Assert.Equal(new[] { "price 12", "charged ch_1" }, new[] { Message(started), Message(charged) });
            // Only the initialize call is checked for the session field.
            Assert.Equal(GrantedLicence.AccessToken, licence.Api.Requests[0].Form["s"]);
        }

        [Fact]
        public async Task CardTopUpsPostTheCard()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Both card paths share this handler, so their replies differ only by the inputs. For
            // example "4111", "01", "30", "123", "10" gives "4111 01/30 123 10".
            Func<Servers.StandInRequest, string> card = request => Paid(request.Form["card_number"] + " " + request.Form["card_month"] + "/" + request.Form["card_year"] + " " + request.Form["card_cvc"] + " " + request.Form["price"]);
            licence.Api.On("/top-wallet-authorize-net-async", card);
            licence.Api.On("/top-wallet-pay-umoney-async", card);

            var authorizeNet = await RequestsAsync.Payments.TopWalletAuthorizeNetAsync("4111", "01", "30", "123", "10");
            var payUmoney = await RequestsAsync.Payments.TopWalletPayUmoneyAsync("4222", "02", "31", "456", "20");

            Assert.Equal((200, 200), (authorizeNet.Code, payUmoney.Code));
            Assert.Equal(new[] { "4111 01/30 123 10", "4222 02/31 456 20" }, new[] { Message(authorizeNet), Message(payUmoney) });
            // Authorize.Net carries the access token as "xKey" rather than "s".
            Assert.Equal(GrantedLicence.AccessToken, licence.Api.Requests[0].Form["xKey"]);
            Assert.All(licence.Api.Requests, request => Assert.Equal(GrantedLicence.ServerKey, request.Form["server_key"]));
        }

        [Fact]
        public async Task IyziPayPostsTheTokenAndPrice()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/iyzi-pay-async", request => Paid(request.Form["token"] + " " + request.Form["price"]));

            var result = await RequestsAsync.Payments.IyziPayAsync("wallet", "tok", "15");

            Assert.Equal(200, result.Code);
            Assert.Equal("tok 15", Message(result));
            // Assert.Single also proves that exactly one request went out.
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["server_key"]);
        }

        [Fact]
        public async Task AamarpayStartsSucceedsAndCancels()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/aamarpay-async", request => Paid(request.Form["price"] + " " + request.Form["name"] + " " + request.Form["email"] + " " + request.Form["mobile"]));
            licence.Api.On("/success-aamar-pay-async", request => Paid(request.Form["price"] + " " + request.Form["merTxnid"] + " " + request.Form["payStatus"]));
            licence.Api.On("/cancel-aamarpay-async", request => Paid("cancelled " + request.Form["s"]));

            var results = new[]
            {
                await RequestsAsync.Payments.GetAamarpayAsync("30", "Ann", "ann@example.com", "555"),
                await RequestsAsync.Payments.SuccessAamarPayAsync("30", "tx9", "ok"),
                await RequestsAsync.Payments.CancelAamarpayAsync(),
            };

            Assert.All(results, result => Assert.Equal(200, result.Code));
            // CancelAamarpay takes no arguments and still sends the session as "s".
            Assert.Equal(new[] { "30 Ann ann@example.com 555", "30 tx9 ok", "cancelled " + GrantedLicence.AccessToken }, Array.ConvertAll(results, Message));
            Assert.All(licence.Api.Requests, request => Assert.Equal(GrantedLicence.ServerKey, request.Form["server_key"]));
        }

        [Fact]
        public async Task PurchasesPostTheItemUserAndWay()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/purchase-track-async", request => Paid("track " + request.Form["track_id"] + " " + request.Form["user_id"] + " " + request.Form["via"]));
            licence.Api.On("/purchase-album-async", request => Paid("album " + request.Form["album_id"] + " " + request.Form["user_id"] + " " + request.Form["via"]));

            var track = await RequestsAsync.Payments.PurchaseTrackAsync("3", "42", "wallet");
            var album = await RequestsAsync.Payments.PurchaseAlbumAsync("4", "42", "paypal");

            Assert.Equal((200, 200), (track.Code, album.Code));
            Assert.Equal(new[] { "track 3 42 wallet", "album 4 42 paypal" }, new[] { Message(track), Message(album) });
            Assert.All(licence.Api.Requests, request => Assert.Equal(GrantedLicence.AccessToken, request.Form["s"]));
        }

        [Fact]
        public async Task PaymentStatusesPostTheTransactionAndTheCallersFields()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/payment-paypal", request => Paid("paypal " + request.Form["transaction_id"] + " " + request.Form["amount"]));
            licence.Api.On("/initialize-payment-url", request => Paid("modal " + request.Form["transaction_id"] + " " + request.Form["amount"]));

            var paypal = await RequestsAsync.Payments.SendPaymentStatus("t1", new Dictionary<string, string> { ["amount"] = "5" });
            var modal = await RequestsAsync.Payments.SendPaymentModalStatus("t2", new Dictionary<string, string> { ["amount"] = "6" });

            // These calls return a tuple named (apiStatus, respond), not (Code, Item2).
            Assert.Equal((200, 200), (paypal.apiStatus, modal.apiStatus));
            Assert.Equal(new[] { "paypal t1 5", "modal t2 6" }, new[] { ((MessageObject)paypal.respond).Message, ((MessageObject)modal.respond).Message });
            // The status calls send the server key as "app_id", not "server_key".
            Assert.All(licence.Api.Requests, request => Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey },
                new[] { request.Form["s"], request.Form["app_id"] }));
        }

        [Fact]
        public async Task PaymentRequestStatusPostsTheMethodAndIds()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/payment-paypal-request", request => Paid(request.Form["method"] + " " + request.Form["transaction_id"] + " " + request.Form["request_id"]));

            var (apiStatus, respond) = await RequestsAsync.Payments.SendPaymentRequestStatus("paypal", "t1", "r1");

            Assert.Equal(200, apiStatus);
            Assert.Equal("paypal t1 r1", ((MessageObject)respond).Message);
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["app_id"]);
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // With the purchase flag off, every payment call must fail before anything reaches
            // licence.Api.
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            Assert.Equal((404, (object)"Error: The app is disabled"), await RequestsAsync.Payments.PurchaseTrackAsync("3", "42", "wallet"));
            var (apiStatus, respond) = await RequestsAsync.Payments.SendPaymentStatus("t1", new Dictionary<string, string>());
            Assert.Equal(404, apiStatus);
            // The exact text is matched, prefix doubled and all, so rewording either layer of the
            // message breaks this test.
            Assert.Equal("SendPaymentStatus Exception: SendPaymentStatus Exception: ShowSubscriptionPlanSystem >> False !", (string)respond);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallsGiveTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The two replies carry their error code in different fields, matching the field each
            // call reads.
            licence.Api.On("/iyzi-pay-async", request => "{\"api_status\":\"400\",\"error\":\"Card declined\"}");
            licence.Api.On("/payment-paypal", request => "{\"status\":\"400\",\"error\":\"Unknown transaction\"}");

            var iyzi = await RequestsAsync.Payments.IyziPayAsync("wallet", "tok", "15");
            var (apiStatus, respond) = await RequestsAsync.Payments.SendPaymentStatus("t1", new Dictionary<string, string>());

            Assert.Equal((400, 400), (iyzi.Code, apiStatus));
            // Both calls hand back the server's 400 as the code and the parsed ErrorObject as the
            // result.
            Assert.Equal("Card declined", Assert.IsType<ErrorObject>(iyzi.Item2).Error);
            Assert.Equal("Unknown transaction", Assert.IsType<ErrorObject>(respond).Error);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // An HTML body cannot be parsed, and both calls report that as 404 with a string. Each
            // uses its own prefix.
            licence.Api.On("/cancel-aamarpay-async", request => "<html>busy</html>");
            licence.Api.On("/initialize-payment-url", request => "<html>busy</html>");

            var cancel = await RequestsAsync.Payments.CancelAamarpayAsync();
            var (apiStatus, respond) = await RequestsAsync.Payments.SendPaymentModalStatus("t2", new Dictionary<string, string>());

            Assert.Equal((404, 404), (cancel.Code, apiStatus));
            Assert.StartsWith("Error: ", Assert.IsType<string>(cancel.Item2));
            Assert.StartsWith("SendPaymentModalStatus Exception: ", (string)respond);
        }
    }
}
