using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Stations;
using DeepSoundClient.Requests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DeepSoundClient.Tests
{
    /// <summary>
    /// Covers AddStationsAsync: the fields it posts, and its result for success, refusal, a
    /// non-purchased app and a non-JSON reply.
    /// </summary>
    public class StationsTests
    {
        [Fact]
        public async Task AddStationPostsTheFieldsAndGivesTheNewStation()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The reply is assembled from a JObject so the station name and URL sent in the form
            // come back as the new station's data.
            licence.Api.On("/station", request =>
                "{\"api_status\":200,\"data\":" + new JObject { ["id"] = "9", ["station"] = request.Form["station"], ["url"] = request.Form["url"] } + "}");

            var (apiStatus, respond) = await RequestsAsync.User.AddStationsAsync("7", "Jazz FM", "http://radio.test/jazz", "logo.png", "Jazz", "NL");

            Assert.Equal(200, apiStatus);
            var added = Assert.IsType<AddStationsObject>(respond);
            Assert.Equal("9", added.Data["id"]?.ToString());
            Assert.Equal("Jazz FM", added.Data["station"]?.ToString());
            Assert.Equal("http://radio.test/jazz", added.Data["url"]?.ToString());
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(GrantedLicence.AccessToken, sent["access_token"]);
            // This endpoint posts the server key under "code" rather than a key-named field.
            Assert.Equal(GrantedLicence.ServerKey, sent["code"]);
            // The first, fourth, fifth and sixth arguments map to id, logo, genre and country.
            Assert.Equal(new[] { "7", "logo.png", "Jazz", "NL" }, new[] { sent["id"], sent["logo"], sent["genre"], sent["country"] });
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // With the purchase flag cleared the call refuses before sending anything.
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            var (apiStatus, respond) = await RequestsAsync.User.AddStationsAsync("7", "Jazz FM", "http://radio.test/jazz", "logo.png", "Jazz", "NL");

            Assert.Equal(404, apiStatus);
            // Only the opening words of the refusal text are fixed.
            Assert.StartsWith("Please go to this website", Assert.IsType<string>(respond));
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The error echoes the posted station name, proving the form was sent even though the
            // call was refused.
            licence.Api.On("/station", request => "{\"api_status\":\"400\",\"status\":\"400\",\"error\":\"Station " + request.Form["station"] + " exists\"}");

            var (apiStatus, respond) = await RequestsAsync.User.AddStationsAsync("7", "Jazz FM", "http://radio.test/jazz", "logo.png", "Jazz", "NL");

            Assert.Equal(400, apiStatus);
            var error = Assert.IsType<ErrorObject>(respond);
            // The status string from the server is kept on the ErrorObject together with the error
            // text.
            Assert.Equal("400", error.Status);
            Assert.Equal("Station Jazz FM exists", error.Error);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/station", request => "<html>busy</html>");

            var (apiStatus, respond) = await RequestsAsync.User.AddStationsAsync("7", "Jazz FM", "http://radio.test/jazz", "logo.png", "Jazz", "NL");

            // A non-JSON reply becomes 404 with a string, not an ErrorObject.
            Assert.Equal(404, apiStatus);
            Assert.IsType<string>(respond);
        }
    }
}
