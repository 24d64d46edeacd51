using System.IO;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Playlist;
using DeepSoundClient.Requests;
using InAppBilling.AppCore;
using Xunit;

namespace DeepSoundClient.Tests
{
    /// <summary>
    /// Each test starts its own GrantedLicence and checks the returned pair together with the forms
    /// recorded by licence.Api.
    /// </summary>
    public class PlaylistTests
    {
        /// <summary>
        /// Writes a small file of the given name into the temp folder and returns its full path. A
        /// repeated name overwrites the earlier file, and the file is left in place.
        /// </summary>
        private static string Cover(string name)
        {
            var path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllText(path, "image");
            return path;
        }

        [Fact]
        public async Task GetPublicPlaylistPostsThePage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Echoing "offset" rather than "limit" shows that the second argument lands in
            // "offset".
            licence.Api.On("/get-public-playlist", request =>
                "{\"api_status\":\"200\",\"status\":\"200\",\"message\":\"from " + request.Form["offset"] + "\"}");

            var (apiStatus, respond) = await RequestsAsync.Playlist.GetPublicPlaylistAsync("5", "10");

            Assert.Equal(200, apiStatus);
            Assert.Equal("from 10", Assert.IsType<MessageObject>(respond).Message);
            var sent = Assert.Single(licence.Api.Requests).Form;
            // Playlist reads send the token as "access_token" and the server key as "hash".
            Assert.Equal(new[] { "5", "10", GrantedLicence.AccessToken, GrantedLicence.ServerKey },
                new[] { sent["limit"], sent["offset"], sent["access_token"], sent["hash"] });
        }

        [Fact]
        public async Task GetPlaylistSongsPostsTheIdAndGivesTheSongs()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The second song is an empty object. It still counts, which the Count of 2 below
            // checks.
            licence.Api.On("/get-playlist-songs", request => "{\"api_status\":\"200\",\"data\":[{\"id\":\"" + request.Form["id"] + "\"},{}]}");

            var (apiStatus, respond) = await RequestsAsync.Playlist.GetPlaylistSongsAsync("3");

            Assert.Equal(200, apiStatus);
            var songs = Assert.IsType<GetPlaylistSongObject>(respond).Data;
            Assert.Equal(2, songs.Count);
            Assert.Equal("3", (string)songs[0].Fields["id"]);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { "3", GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["id"], sent["access_token"], sent["hash"] });
        }

        [Fact]
        public async Task UpdatePlaylistPostsTheFieldsWithTheCover()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/update-playlist", request => "{\"api_status\":\"200\",\"data\":{\"name\":\"" + request.Form["name"] + "\"}}");
            var cover = Cover("cover.png");

            var (apiStatus, respond) = await RequestsAsync.Playlist.UpdatePlaylistAsync("3", "Road", "1", cover);

            Assert.Equal(200, apiStatus);
            Assert.Equal("Road", (string)Assert.IsType<CreatePlaylistObject>(respond).Data.Fields["name"]);
            var sent = Assert.Single(licence.Api.Requests);
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey, "3", "Road", "1" },
                new[] { sent.Form["access_token"], sent.Form["hash"], sent.Form["id"], sent.Form["name"], sent.Form["privacy"] });
            // The server sees only the file's name, never the temp path.
            Assert.Equal("cover.png", Assert.Single(sent.FileNames));
            Assert.Equal("DeepSound_App", sent.Headers["User-Agent"]);

            // The cover argument can be left out, and then no file part is posted.
            var (withoutCoverStatus, _) = await RequestsAsync.Playlist.UpdatePlaylistAsync("3", "Road", "0");

            Assert.Equal(200, withoutCoverStatus);
            Assert.Equal("0", licence.Api.Requests[1].Form["privacy"]);
            Assert.Empty(licence.Api.Requests[1].FileNames);
        }

        [Fact]
        public async Task CreatePlaylistDraftsPostTheirFields()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/create-update-playlist-endpoint", request => "{\"api_status\":\"200\",\"data\":{\"name\":\"" + request.Form["name"] + "\"}}");
            licence.Api.On("/create-playlist", request => "{\"api_status\":\"200\",\"message\":\"" + request.Form["title"] + " created\"}");

            // The one-argument overload posts "name" and "server_key" to
            // /create-update-playlist-endpoint and returns a PlaylistSongsObject. The two-argument
            // overload posts to /create-playlist with the server key as "client_id" and returns a
            // MessageObject.
            var (byNameStatus, byName) = await RequestsAsync.Playlist.CreatePlaylistAsync("Road");
            var (status, respond) = await RequestsAsync.Playlist.CreatePlaylistAsync("Trip", "Songs for the car");

            Assert.Equal((200, 200), (byNameStatus, status));
            Assert.Equal("Road", (string)Assert.IsType<PlaylistSongsObject>(byName).Data.Fields["name"]);
            Assert.Equal("Trip created", Assert.IsType<MessageObject>(respond).Message);
            var byNameSent = licence.Api.Requests[0].Form;
            Assert.Equal(new[] { "Road", GrantedLicence.AccessToken, GrantedLicence.ServerKey },
                new[] { byNameSent["name"], byNameSent["access_token"], byNameSent["server_key"] });
            var sent = licence.Api.Requests[1].Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey, "Songs for the car" },
                new[] { sent["access_token"], sent["client_id"], sent["description"] });
        }

        [Fact]
        public async Task EditPlaylistPostsTheFieldsWithAndWithoutTheImage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/edit-playlist", request => "{\"api_status\":\"200\",\"message\":\"" + request.Form["playlist_title"] + " edited\"}");
            var image = Cover("edit.jpg");

            var (withImageStatus, withImage) = await RequestsAsync.Playlist.EditPlaylistAsync("3", "Road", "public", image);
            // An empty image path posts the form with no file part.
            var (status, respond) = await RequestsAsync.Playlist.EditPlaylistAsync("4", "Trip", "private", "");

            Assert.Equal((200, 200), (withImageStatus, status));
            Assert.Equal("Road edited", Assert.IsType<MessageObject>(withImage).Message);
            Assert.Equal("Trip edited", Assert.IsType<MessageObject>(respond).Message);
            Assert.Equal("edit.jpg", Assert.Single(licence.Api.Requests[0].FileNames));
            Assert.Empty(licence.Api.Requests[1].FileNames);
            Assert.All(licence.Api.Requests, request => Assert.Equal(GrantedLicence.ServerKey, request.Form["client_id"]));
            Assert.Equal(new[] { "4", "private", GrantedLicence.AccessToken },
                new[] { licence.Api.Requests[1].Form["playlist_id"], licence.Api.Requests[1].Form["playlist_type"], licence.Api.Requests[1].Form["access_token"] });
        }

        [Fact]
        public async Task DeleteAndSendPostTheirFields()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/delete-edit-playlist-endpoint", request => "{\"api_status\":\"200\",\"message\":\"Playlist " + request.Form["playlist_id"] + " deleted\"}");
            licence.Api.On("/playlist-endpoint", request => "{\"api_status\":\"200\",\"message\":\"" + request.Form["field"] + " set\"}");

            var (deleteStatus, deleted) = await RequestsAsync.Playlist.DeleteEditPlaylistAsync("3");
            // Arguments are token, field and value, posted under those names.
            var (sendStatus, sentReply) = await RequestsAsync.Playlist.SendPlaylistAsync("t1", "privacy", "1");

            Assert.Equal((200, 200), (deleteStatus, sendStatus));
            Assert.Equal("Playlist 3 deleted", Assert.IsType<MessageObject>(deleted).Message);
            Assert.Equal("privacy set", Assert.IsType<MessageObject>(sentReply).Message);
            Assert.All(licence.Api.Requests, request => Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey },
                new[] { request.Form["access_token"], request.Form["server_key"] }));
            var sent = licence.Api.Requests[1].Form;
            Assert.Equal(new[] { "t1", "privacy", "1" }, new[] { sent["token"], sent["field"], sent["value"] });
        }

        [Fact]
        public async Task RefusedGuardsSendNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            var (publicStatus, publicRespond) = await RequestsAsync.Playlist.GetPublicPlaylistAsync();
            var (deleteStatus, deleteRespond) = await RequestsAsync.Playlist.DeleteEditPlaylistAsync("3");
            // Purchase is turned back on here, so the songs call is refused by a different guard
            // than the first two calls.
            App.Support.RetryState.PurchaseState.IsPurchased = true;
            PurchaseVerifier.EncodedKey = "";
            var (songsStatus, songsRespond) = await RequestsAsync.Playlist.GetPlaylistSongsAsync("3");

            // All three refusals give 404, and none of them sends a request.
            Assert.Equal((404, 404, 404), (publicStatus, deleteStatus, songsStatus));
            Assert.StartsWith("Failed You are not allowed", Assert.IsType<string>(publicRespond));
            // Matched exactly, including the leading space.
            Assert.Equal(" errorPlease check your internet connection and try again", deleteRespond);
            Assert.Equal("Failed You are not logged in to the app", songsRespond);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallsGiveTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-playlist-songs", request => "{\"api_status\":\"400\",\"status\":\"400\",\"error\":\"Playlist not found\"}");
            licence.Api.On("/playlist-endpoint", request => "{\"api_status\":\"400\",\"status\":\"400\",\"error\":\"Bad field\"}");

            var (songsStatus, songs) = await RequestsAsync.Playlist.GetPlaylistSongsAsync("99");
            var (sendStatus, sent) = await RequestsAsync.Playlist.SendPlaylistAsync("t1", "nope", "1");

            Assert.Equal((400, 400), (songsStatus, sendStatus));
            Assert.Equal("Playlist not found", Assert.IsType<ErrorObject>(songs).Error);
            Assert.Equal("Bad field", Assert.IsType<ErrorObject>(sent).Error);
        }

        [Fact]
        public async Task CreatePlaylistByTitleGivesTheErrorOfAFailedRequest()
        {
            await using var licence = await GrantedLicence.BeginAsync();

            // No handler is registered for /create-playlist. The call still returns 400, and the
            // reply's "404" lands in ErrorObject.Status.
            var (apiStatus, respond) = await RequestsAsync.Playlist.CreatePlaylistAsync("Trip", "Songs for the car");

            Assert.Equal(400, apiStatus);
            Assert.Equal("404", Assert.IsType<ErrorObject>(respond).Status);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/create-update-playlist-endpoint", request => "<html>busy</html>");

            var (apiStatus, respond) = await RequestsAsync.Playlist.CreatePlaylistAsync("Road");

            Assert.Equal(404, apiStatus);
            // An unparsable reply yields a string that starts with " error", leading space
            // included.
            Assert.StartsWith(" error", Assert.IsType<string>(respond));
        }
    }
}
