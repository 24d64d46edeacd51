using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Albums;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Requests;
using Xunit;

namespace DeepSoundClient.Tests
{
    public class AlbumsTests
    {
        [Fact]
        public async Task SubmitAlbumPostsTheFieldsAndGivesTheNewAlbum()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The first attempt is dropped, and the album id echoes the title, so "Live-7" proves
            // the repeated request still carried the title.
            licence.Api.On("/create_album", GrantedLicence.DropFirst(request => "{\"api_status\":\"200\",\"album_id\":\"" + request.Form["title"] + "-7\"}"));
            var cover = Path.Combine(Path.GetTempPath(), "album-cover.jpg");
            File.WriteAllText(cover, "image");

            var (apiStatus, respond) = await RequestsAsync.Albums.SubmitAlbumAsync("1,2", cover, "Live", "Songs on stage", "3");

            Assert.Equal(200, apiStatus);
            Assert.Equal("Live-7", Assert.IsType<SubmitAlbumObject>(respond).AlbumId);
            var sent = licence.Resent();
            Assert.Equal("album-cover.jpg", Assert.Single(sent.FileNames));
            // The server key travels as "hash" here, not "server_key"; the arguments map in order
            // to song_ids, cover file, title, description and price.
            Assert.Equal(new[] { "1,2", "Live", "Songs on stage", "3", GrantedLicence.AccessToken, GrantedLicence.ServerKey },
                new[] { sent.Form["song_ids"], sent.Form["title"], sent.Form["description"], sent.Form["price"], sent.Form["access_token"], sent.Form["hash"] });
        }

        [Fact]
        public async Task UpdateAlbumPostsTheCallersFieldsAndGivesTheAlbum()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/update_album", request => "{\"api_status\":\"200\",\"album_data\":{\"id\":\"" + request.Form["album_id"] + "\"}}");

            // The caller's dictionary is sent as given, with the token and the hash added.
            var (apiStatus, respond) = await RequestsAsync.Albums.UpdateAlbumAsync(new Dictionary<string, string> { ["album_id"] = "7", ["title"] = "Live" });

            Assert.Equal(200, apiStatus);
            Assert.Equal("7", (string)Assert.IsType<UpdateAlbumObject>(respond).AlbumData.Fields["id"]);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey, "7", "Live" },
                new[] { sent["access_token"], sent["hash"], sent["album_id"], sent["title"] });
        }

        [Fact]
        public async Task GetAlbumSongsPostsTheAlbumAndGivesItsSongs()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-album-songs-url", request => "{\"api_status\":\"200\",\"data\":[{\"album_id\":\"" + request.Form["album_id"] + "\"},{\"id\":\"2\"}]}");

            var (apiStatus, respond) = await RequestsAsync.Albums.GetAlbumSongsAsync("7");

            Assert.Equal(200, apiStatus);
            var songs = Assert.IsType<GetAlbumSongsObject>(respond).Data;
            // The first song echoes the album id sent, which proves the argument reached the
            // server.
            Assert.Equal(new[] { "7", "2" }, new[] { (string)songs[0].Fields["album_id"], (string)songs[1].Fields["id"] });
            var sent = Assert.Single(licence.Api.Requests).Form;
            // For album songs the server key goes under "fetch".
            Assert.Equal(new[] { "7", GrantedLicence.AccessToken, GrantedLicence.ServerKey },
                new[] { sent["album_id"], sent["access_token"], sent["fetch"] });
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            var (apiStatus, respond) = await RequestsAsync.Albums.UpdateAlbumAsync(new Dictionary<string, string>());

            Assert.Equal(404, apiStatus);
            Assert.Equal("Error: The licence of this app is not verified.", respond);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task UnpurchasedAppGetsNoSongsAndSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            // This call's refusal and catch read hidden text, so the refusal ends in an exception.
            await Assert.ThrowsAsync<InvalidOperationException>(() => RequestsAsync.Albums.GetAlbumSongsAsync("7"));
            // The exception must come before any request is sent.
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/create_album", request => "{\"api_status\":\"400\",\"error\":\"Title is missing\"}");

            var (apiStatus, respond) = await RequestsAsync.Albums.SubmitAlbumAsync("1", "", "", "", "0");

            Assert.Equal(400, apiStatus);
            // An "api_status" of 400 becomes the returned status, with the server's error text.
            Assert.Equal("Title is missing", Assert.IsType<ErrorObject>(respond).Error);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/update_album", request => "<html>busy</html>");

            var (apiStatus, respond) = await RequestsAsync.Albums.UpdateAlbumAsync(new Dictionary<string, string>());

            // A reply that is not JSON must end as 404 with an "Error: " text.
            Assert.Equal(404, apiStatus);
            Assert.StartsWith("Error: ", Assert.IsType<string>(respond));
        }
    }
}
