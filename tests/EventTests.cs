using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Event;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Requests;
using Xunit;

namespace DeepSoundClient.Tests
{
    public class EventTests
    {
        /// <summary>
        /// Event replies use "status", not "api_status", as their status field.
        /// </summary>
        private static string Events(string first, string second) =>
            "{\"status\":\"200\",\"data\":[{\"id\":\"" + first + "\"},{\"id\":\"" + second + "\"}]}";

        [Fact]
        public async Task ListingsPostThePageAndGiveTheEvents()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The ids echo offset, then limit. GetEventsAsync("5", "2") yields ["2", "5"], which
            // means the first argument is the limit and the second the offset.
            licence.Api.On("/get-events", request => Events(request.Form["offset"], request.Form["limit"]));
            // The ids echo user_id and limit, so ["7", "5"] places the user id first and the limit
            // second.
            licence.Api.On("/get-user-events", request => Events(request.Form["user_id"], request.Form["limit"]));

            var (allStatus, all) = await RequestsAsync.Event.GetEventsAsync("5", "2");
            var (userStatus, user) = await RequestsAsync.Event.GetUserEventsAsync("7", "5", "2");

            Assert.Equal((200, 200), (allStatus, userStatus));
            Assert.Equal(new[] { "2", "5" }, Assert.IsType<TheEventsObject>(all).Data.Select(item => (string)item.Fields["id"]));
            Assert.Equal(new[] { "7", "5" }, Assert.IsType<TheEventsObject>(user).Data.Select(item => (string)item.Fields["id"]));
            var allSent = licence.Api.Requests[0].Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, "5", "2" }, new[] { allSent["access_token"], allSent["limit"], allSent["offset"] });
            // The listing of all events sends no server_key, unlike the per-user listing below.
            Assert.False(allSent.ContainsKey("server_key"));
            var userSent = licence.Api.Requests[1].Form;
            Assert.Equal(new[] { GrantedLicence.ServerKey, "7", "5", "2" },
                new[] { userSent["server_key"], userSent["user_id"], userSent["limit"], userSent["offset"] });
        }

        [Fact]
        public async Task CreateEventPostsTheFieldsAndFilesAndGivesTheEvent()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/create-event", request => "{\"status\":\"200\",\"data\":{\"name\":\"" + request.Form["name"] + "\"}}");
            // The file names are fixed because the server-side names are asserted exactly.
            var image = Path.Combine(Path.GetTempPath(), "poster.png");
            var video = Path.Combine(Path.GetTempPath(), "teaser.mp4");
            File.WriteAllText(image, "image");
            File.WriteAllText(video, "video");

            // The dictionary entries are posted as ordinary form fields next to the two files.
            var (apiStatus, respond) = await RequestsAsync.Event.CreateEventAsync(new Dictionary<string, string> { ["name"] = "Live" }, image, video);

            Assert.Equal(200, apiStatus);
            Assert.Equal("Live", (string)Assert.IsType<CreateEventObject>(respond).Data.Fields["name"]);
            var sent = Assert.Single(licence.Api.Requests);
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey, "Live" },
                new[] { sent.Form["access_token"], sent.Form["server_key"], sent.Form["name"] });
            // The image is attached before the video.
            Assert.Equal(new[] { "poster.png", "teaser.mp4" }, sent.FileNames);
        }

        [Fact]
        public async Task GetEventPostsTheIdAndGivesTheEvent()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The reply carries both status and api_status so that both variants of the call can
            // read it.
            licence.Api.On("/get-event", request => "{\"status\":\"200\",\"api_status\":\"200\",\"data\":{\"id\":\"" + request.Form["event_id"] + "\"}}");

            var (byIdStatus, byId) = await RequestsAsync.Event.GetEventByIdAsync("9");
            var (status, respond) = await RequestsAsync.Event.GetEventById("9");

            Assert.Equal((200, 200), (byIdStatus, status));
            Assert.Equal("9", (string)Assert.IsType<GetEventObject>(byId).Data.Fields["id"]);
            Assert.Equal("9", (string)Assert.IsType<GetEventObject>(respond).Data.Fields["id"]);
            Assert.All(licence.Api.Requests, request => Assert.Equal(new[] { "9", GrantedLicence.ServerKey },
                new[] { request.Form["event_id"], request.Form["server_key"] }));
        }

        [Fact]
        public async Task JoinEventPostsTheIdAndType()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/join-event", request =>
                "{\"status\":\"200\",\"data\":{\"id\":\"" + request.Form["event_id"] + "\",\"type\":\"" + request.Form["type"] + "\"}}");

            var (apiStatus, respond) = await RequestsAsync.Event.JoinEventAsync("9", "join");

            Assert.Equal(200, apiStatus);
            var data = Assert.IsType<JoinEventObject>(respond).Data;
            Assert.Equal(new[] { "9", "join" }, new[] { (string)data["id"], (string)data["type"] });
            Assert.Equal(GrantedLicence.AccessToken, Assert.Single(licence.Api.Requests).Form["access_token"]);
        }

        [Fact]
        public async Task DeleteEventPostsTheId()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // DeleteEventAsync posts "id" while DeleteEvent posts "event_id". Each gets a
            // differently shaped reply, and each reply parses into a different type.
            licence.Api.On("/delete-event", request => request.Form.TryGetValue("id", out var id)
                ? "{\"status\":\"200\",\"data\":{\"id\":\"" + id + "\"}}"
                : "{\"api_status\":\"200\",\"message\":\"Event " + request.Form["event_id"] + " deleted\"}");

            var (asyncStatus, deleted) = await RequestsAsync.Event.DeleteEventAsync("9");
            var (status, respond) = await RequestsAsync.Event.DeleteEvent("8");

            Assert.Equal((200, 200), (asyncStatus, status));
            Assert.Equal("9", (string)Assert.IsType<JoinEventObject>(deleted).Data["id"]);
            Assert.Equal("Event 8 deleted", Assert.IsType<MessageObject>(respond).Message);
            Assert.All(licence.Api.Requests, request => Assert.Equal(GrantedLicence.ServerKey, request.Form["server_key"]));
        }

        [Fact]
        public async Task TicketCallsPostTheIdAndGiveTheTicket()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/buy-ticket-event", request => "{\"status\":\"200\",\"data\":{\"ticket\":\"b" + request.Form["id"] + "\"}}");
            licence.Api.On("/download-ticket-event", request => "{\"status\":\"200\",\"data\":{\"ticket\":\"d" + request.Form["id"] + "\"}}");
            // get-download-ticket posts event_id and answers with api_status, unlike the two
            // ticket endpoints above it.
            licence.Api.On("/get-download-ticket", request => "{\"api_status\":\"200\",\"data\":{\"ticket\":\"g" + request.Form["event_id"] + "\"}}");

            var (buyStatus, bought) = await RequestsAsync.Event.BuyTicketEventAsync("9");
            var (downloadStatus, downloaded) = await RequestsAsync.Event.DownloadTicketEventAsync("9");
            var (getStatus, got) = await RequestsAsync.Event.GetDownloadTicket("9");

            Assert.Equal((200, 200, 200), (buyStatus, downloadStatus, getStatus));
            Assert.Equal("b9", (string)Assert.IsType<BuyTicketEventObject>(bought).Data["ticket"]);
            Assert.Equal("d9", (string)Assert.IsType<DownloadTicketEventObject>(downloaded).Data["ticket"]);
            Assert.Equal("g9", (string)Assert.IsType<DownloadTicketEventObject>(got).Data["ticket"]);
            Assert.All(licence.Api.Requests, request => Assert.Equal(GrantedLicence.ServerKey, request.Form["server_key"]));
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            // Empty file paths are accepted because the refusal comes before any file is read.
            Assert.Equal((404, (object)"Error: ENCODED_MESSAGE_1"), await RequestsAsync.Event.CreateEventAsync(new Dictionary<string, string>(), "", ""));
            Assert.Equal((404, (object)"SSSSENCODED_MESSAGE_1"), await RequestsAsync.Event.BuyTicketEventAsync("9"));
            Assert.Equal((404, (object)"Error: Must Login !"), await RequestsAsync.Event.GetEventById("9"));
            // The guard and catch of these calls read hidden text, so the refusal ends in an exception.
            await Assert.ThrowsAsync<InvalidOperationException>(() => RequestsAsync.Payments.PurchaseAsync("pro", "1"));
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallsGiveTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-events", request => "{\"status\":\"400\",\"error\":\"No events\"}");
            licence.Api.On("/buy-ticket-event", request => "{\"status\":\"400\",\"error\":\"Sold out\"}");
            // delete-event reports its refusal through api_status rather than status.
            licence.Api.On("/delete-event", request => "{\"api_status\":\"400\",\"error\":\"Not yours\"}");

            var refused = new[] { await RequestsAsync.Event.GetEventsAsync(), await RequestsAsync.Event.BuyTicketEventAsync("9"), await RequestsAsync.Event.DeleteEvent("9") };

            Assert.All(refused, result => Assert.Equal(400, result.apiStatus));
            // The errors come back in the same order the calls were made.
            Assert.Equal(new[] { "No events", "Sold out", "Not yours" }, Array.ConvertAll(refused, result => Assert.IsType<ErrorObject>(result.respond).Error));
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/join-event", request => "<html>busy</html>");

            var (apiStatus, respond) = await RequestsAsync.Event.JoinEventAsync("9", "join");

            Assert.Equal(404, apiStatus);
            // Only a non-empty string is required here; the exact text is not pinned.
            Assert.False(string.IsNullOrEmpty(Assert.IsType<string>(respond)));
        }
    }
}
