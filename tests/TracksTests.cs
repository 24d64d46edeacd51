using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Products;
using DeepSoundClient.Classes.Tracks;
using DeepSoundClient.Requests;
using Newtonsoft.Json.Linq;
using Servers;
using Xunit;

namespace DeepSoundClient.Tests
{
    /// <summary>
    /// Each test registers one endpoint, calls one method, and checks the parsed data and the
    /// single recorded request.
    /// </summary>
    public class TracksTests
    {
        /// <summary>
        /// Builds a track object whose id is the given value, so the parsed id shows which request
        /// field the server saw.
        /// </summary>
        private static string Track(string id) => new JObject { ["id"] = id, ["title"] = "Song " + id }.ToString();

        /// <summary>
        /// Wrapper for endpoints that judge success by api_status.
        /// </summary>
        private static string Reply(string data) => "{\"api_status\":\"200\",\"data\":" + data + "}";

        /// <summary>
        /// Wrapper for endpoints that judge success by a "success" message instead of api_status.
        /// </summary>
        private static string Success(string data) => "{\"message\":\"success\",\"data\":" + data + "}";

        /// <summary>
        /// Writes a small file to the temp folder, because the upload calls read the file from this
        /// path.
        /// </summary>
        private static string Song()
        {
            var path = Path.Combine(Path.GetTempPath(), "song.mp3");
            File.WriteAllText(path, "audio");
            return path;
        }

        /// <summary>
        /// Requires exactly one request carrying the access token, with the server key under
        /// keyField; the field name differs by endpoint.
        /// </summary>
        private static StandInRequest Sent(GrantedLicence licence, string keyField = "server_key")
        {
            var request = Assert.Single(licence.Api.Requests);
            Assert.Equal(GrantedLicence.AccessToken, request.Form["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, request.Form[keyField]);
            return request;
        }

        /// <summary>
        /// Shared check for the toggle calls: the reply echoes the posted id, so "7" in the result
        /// proves the id was sent.
        /// </summary>
        private static async Task AssertUserResponse(GrantedLicence licence, string path, Func<Task<(int Code, object Response)>> call)
        {
            licence.Api.On(path, request => "{\"api_status\":\"200\",\"code\":\"200\",\"data\":" + Track(request.Form["id"]) + "}");

            var (code, respond) = await call();

            Assert.Equal(200, code);
            Assert.Equal("7", Assert.IsType<UserResponseObject>(respond).Data["id"].ToString());
            Assert.Equal("7", Sent(licence).Form["id"]);
        }

        [Fact]
        public async Task UploadTrackPostsTheFileAndGivesTheUpload()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            var song = Song();
            // The uploaded file's name becomes the track id, tying the result to the file actually
            // sent.
            licence.Api.On("/upload-track-api", request => Reply(Track(request.FileNames[0])));

            var (code, respond) = await RequestsAsync.Tracks.UploadTrackAsync(song);

            Assert.Equal(200, code);
            Assert.Equal("song.mp3", Assert.IsType<UploadTrackObject>(respond).Data["id"].ToString());
            // This endpoint posts the server key under "api".
            Assert.Equal("song.mp3", Assert.Single(Sent(licence, "api").FileNames));
        }

        [Fact]
        public async Task UploadTrackUncheckedPostsTheFileAndGivesTheUpload()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-upload-track-url", request => Reply(Track(request.FileNames[0])));

            var (code, respond) = await RequestsAsync.Tracks.UploadTrackUncheckedAsync(Song());

            Assert.Equal(200, code);
            Assert.Equal("song.mp3", Assert.IsType<UploadTrackObject>(respond).Data["id"].ToString());
            Assert.Equal("song.mp3", Assert.Single(Sent(licence).FileNames));
        }

        [Fact]
        public async Task ConvertTrackPostsTheTrackAndGivesTheConvertedTrack()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/convert-track-url", request => Reply(Track(request.Form["track_id"])));

            var (code, respond) = await RequestsAsync.Tracks.ConvertTrackAsync("7", "public");

            Assert.Equal(200, code);
            Assert.Equal("7", Assert.IsType<ConvertTrackObject>(respond).Data["id"].ToString());
            Assert.Equal("public", Sent(licence).Form["privacy"]);
        }

        [Fact]
        public async Task ConvertTrackFilePostsTheFileForTheTrack()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // This endpoint reads the track id from the query string while the file is posted as a
            // form.
            licence.Api.On("/get-convert-track-url", request => Reply(Track(request.Query["id"])));

            var (code, respond) = await RequestsAsync.Tracks.ConvertTrackFileAsync("7", Song());

            Assert.Equal(200, code);
            Assert.Equal("7", Assert.IsType<ConvertTrackObject>(respond).Data["id"].ToString());
            Assert.Equal("song.mp3", Assert.Single(Sent(licence).FileNames));
        }

        [Fact]
        public async Task UploadThumbnailPostsTheFileAndTakesAReplyWithoutStatusAsSuccess()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            var song = Song();
            // The reply has no status field at all, yet it must still be taken as success.
            licence.Api.On("/upload-thumbnails", request => "{\"data\":" + Track(request.FileNames[0]) + "}");

            var (code, respond) = await RequestsAsync.Tracks.UploadThumbnailAsync(song);

            Assert.Equal(200, code);
            Assert.Equal("song.mp3", Assert.IsType<UploadThumbnailObject>(respond).Data["id"].ToString());
            // Thumbnail uploads and track submission post the server key under "AdsId".
            Assert.Equal("song.mp3", Assert.Single(Sent(licence, "AdsId").FileNames));
        }

        [Fact]
        public async Task UploadThumbnailUncheckedPostsTheFileAndGivesTheUpload()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-upload-thumbnail-url", request => Reply(Track(request.FileNames[0])));

            var (code, respond) = await RequestsAsync.Tracks.UploadThumbnailUncheckedAsync(Song());

            Assert.Equal(200, code);
            Assert.Equal("song.mp3", Assert.IsType<UploadThumbnailObject>(respond).Data["id"].ToString());
            Assert.Equal("song.mp3", Assert.Single(Sent(licence).FileNames));
        }

        [Fact]
        public async Task SubmitTrackPostsTheFieldsAndGivesTheTrack()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/submit-track", request => Reply(Track(request.Form["track_title"])));

            // Only some of the twelve arguments are checked below; the title comes back as the
            // track id.
            var (code, respond) = await RequestsAsync.Tracks.SubmitTrackAsync("Title", "Text", "Rock", "1", "cc", "Ann", "Best", "en", "Bob", "Label", "2", "song.mp3");

            Assert.Equal(200, code);
            Assert.Equal("Title", Assert.IsType<SubmitTrackObject>(respond).Data["id"].ToString());
            var sent = Sent(licence, "AdsId").Form;
            Assert.Equal(new[] { "Text", "Rock", "1", "en", "2", "song.mp3" },
                new[] { sent["track_description"], sent["category_id"], sent["track_privacy"], sent["Language"], sent["Privacy2"], sent["track_media"] });
        }

        [Fact]
        public async Task SubmitSongPostsTheSongAndGivesTheTrack()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-upload-song", request => Reply(Track(request.Form["title"])));

            // Lyrics, song location and category come from the third, sixth and seventh arguments,
            // and allow_downloads from the last one.
            var (code, respond) = await RequestsAsync.Tracks.SubmitSongAsync("Title", "Text", "La la", "rock", "thumb.jpg", "song.mp3", "3", "0", "1", "1");

            Assert.Equal(200, code);
            Assert.Equal("Title", Assert.IsType<SubmitTrackObject>(respond).Data["id"].ToString());
            var sent = Sent(licence).Form;
            // album_id is always posted, as an empty string when no album is given.
            Assert.Equal(new[] { "La la", "song.mp3", "3", "1", "" }, new[] { sent["lyrics"], sent["song_location"], sent["category_id"], sent["allow_downloads"], sent["album_id"] });
        }

        [Fact]
        public async Task EditTrackPostsTheSettingsAndGivesTheTrack()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-edit-track-info-url", request => Reply(Track(request.Form["id"])));

            // The true flag is sent as spotlight "1", and the dictionary entries are posted as
            // extra form fields.
            var (code, respond) = await RequestsAsync.Tracks.EditTrackAsync("7", true, new Dictionary<string, string> { ["title"] = "New" });

            Assert.Equal(200, code);
            Assert.Equal("7", Assert.IsType<EditTrackObject>(respond).Data["id"].ToString());
            var sent = Sent(licence).Form;
            Assert.Equal(new[] { "1", "New" }, new[] { sent["spotlight"], sent["title"] });
        }

        [Fact]
        public async Task EditTrackByTitlePostsTheFieldsAndGivesTheTrack()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/edit-track", request => Reply(Track(request.Form["id"])));

            // Here the dictionary carries the id; the title is a separate argument, and
            // who_can_comment "2" is posted as well.
            var (code, respond) = await RequestsAsync.Tracks.EditTrackAsync(false, "New", new Dictionary<string, string> { ["id"] = "7" });

            Assert.Equal(200, code);
            Assert.Equal("7", Assert.IsType<EditTrackObject>(respond).Data["id"].ToString());
            var sent = Sent(licence).Form;
            Assert.Equal(new[] { "New", "2" }, new[] { sent["title"], sent["who_can_comment"] });
        }

        [Fact]
        public async Task DeleteTrackPostsTheIdAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-delete-track-url", request => "{\"api_status\":\"200\",\"message\":\"Track " + request.Form["id"] + " deleted\"}");

            var (code, respond) = await RequestsAsync.Tracks.DeleteTrackAsync("7");

            Assert.Equal(200, code);
            Assert.Equal("Track 7 deleted", Assert.IsType<MessageObject>(respond).Message);
            Assert.Equal("7", Sent(licence).Form["id"]);
        }

        [Fact]
        public async Task FavoriteTrackPostsTheId()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            await AssertUserResponse(licence, "/add-or-remove-favorite-track", () => RequestsAsync.Tracks.AddOrRemoveFavoriteTrackAsync("7"));
        }

        [Fact]
        public async Task LikeTrackPostsTheId()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            await AssertUserResponse(licence, "/like-un-like", () => RequestsAsync.Tracks.LikeUnLikeTrackAsync("7"));
        }

        [Fact]
        public async Task DislikeTrackPostsTheId()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            await AssertUserResponse(licence, "/dislike-un-dislike", () => RequestsAsync.Tracks.DislikeUnDislikeTrackAsync("7"));
        }

        [Fact]
        public async Task RePostTrackPostsTheId()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            await AssertUserResponse(licence, "/re-post", () => RequestsAsync.Tracks.RePostTrackAsync("7"));
        }

        [Fact]
        public async Task ReportTrackPostsTheIdAndTheText()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Passing false as the last argument posts the type "report".
            await AssertUserResponse(licence, "/report-un-report", () => RequestsAsync.Tracks.ReportUnReportTrackAsync("7", "Spam", false));
            var sent = licence.Api.Requests[0].Form;
            Assert.Equal(new[] { "Spam", "report" }, new[] { sent["text"], sent["type"] });
        }

        [Fact]
        public async Task TracksByGenrePostsThePageAndGivesTheTracks()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The second track's id echoes the offset, so "20" proves the third argument was sent
            // as the offset.
            licence.Api.On("/get-genres", request => Reply("[" + Track(request.Form["id"]) + "," + Track(request.Form["offset"]) + "]"));

            // Arguments in order: genre id 3, limit 10, offset 20.
            var (code, respond) = await RequestsAsync.Tracks.GetTracksByGenresAsync("3", "10", "20");

            Assert.Equal(200, code);
            var tracks = Assert.IsType<GetTracksByGenresObject>(respond).Data;
            Assert.Equal(new[] { "3", "20" }, new[] { tracks[0]["id"].ToString(), tracks[1]["id"].ToString() });
            Assert.Equal("10", Assert.Single(licence.Api.Requests).Form["limit"]);
        }

        [Fact]
        public async Task TracksByGenreApiPostsThePageAndGivesTheTracks()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-tracks-by-genres-endpoint", request => Success("[" + Track(request.Form["genreType"]) + "," + Track(request.Form["offset"]) + "]"));

            // Unlike GetTracksByGenresAsync, the order here is offset 20, limit 10, then the genre
            // type.
            var (code, respond) = await RequestsAsync.Tracks.GetTracksByGenresAPI("20", "10", "rock");

            Assert.Equal(200, code);
            var tracks = Assert.IsType<GetTracksByGenresObject>(respond).Data;
            Assert.Equal(new[] { "rock", "20" }, new[] { tracks[0]["id"].ToString(), tracks[1]["id"].ToString() });
            // The endpoint-style calls post the server key under "s".
            Assert.Equal("10", Sent(licence, "s").Form["limit"]);
        }

        [Fact]
        public async Task SpotlightGivesTheTracks()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The second id echoes the posted access token, proving the token was sent.
            licence.Api.On("/get-spotlight", request => Reply("[" + Track("1") + "," + Track(request.Form["access_token"]) + "]"));

            var (code, respond) = await RequestsAsync.Tracks.GetSpotlightAsync();

            Assert.Equal(200, code);
            var tracks = Assert.IsType<SpotLightObject>(respond).Data;
            Assert.Equal(new[] { "1", GrantedLicence.AccessToken }, new[] { tracks[0]["id"].ToString(), tracks[1]["id"].ToString() });
        }

        [Fact]
        public async Task SpotLightTracksGivesTheTracks()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/spot-light", request => Reply("[" + Track("1") + "," + Track(request.Form["server_key"]) + "]"));

            var (code, respond) = await RequestsAsync.Tracks.SpotLightTracksAsync();

            Assert.Equal(200, code);
            var tracks = Assert.IsType<SpotLightObject>(respond).Data;
            Assert.Equal(new[] { "1", GrantedLicence.ServerKey }, new[] { tracks[0]["id"].ToString(), tracks[1]["id"].ToString() });
            Sent(licence);
        }

        [Fact]
        public async Task TrackInfoPostsTheIdAndGivesTheTrack()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-track-info", request => Reply(Track(request.Form["id"])));

            var (code, respond) = await RequestsAsync.Tracks.GetTrackInfoAsync("7");

            Assert.Equal(200, code);
            Assert.Equal("7", Assert.IsType<MessageDataObject>(respond).Data["id"].ToString());
            // The fetch list is fixed by the method rather than by the caller.
            Assert.Equal("song.category,song.publisher,song.user.genre,song.ratings", Assert.Single(licence.Api.Requests).Form["fetch"]);
        }

        [Fact]
        public async Task TracksToCategoriesPostsTheCategoryAndGivesTheData()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-tracks-to-categories", request => Reply(Track(request.Form["category_name"])));

            var (code, respond) = await RequestsAsync.Tracks.GetAllTracksToCategories("rock");

            Assert.Equal(200, code);
            Assert.Equal("rock", Assert.IsType<MessageDataObject>(respond).Data["id"].ToString());
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["server_key"], sent["user_id"] });
        }

        [Fact]
        public async Task TracksByPostsToTheChosenEndpointAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The boolean picks the endpoint: true posts to the favourites list, false to the
            // user's tracks.
            licence.Api.On("/get-favourite-tracks", request => "{\"api_status\":\"200\",\"message\":\"favourite " + request.Form["id"] + "\"}");
            licence.Api.On("/get-user-tracks", request => "{\"api_status\":\"200\",\"message\":\"user " + request.Form["type"] + "\"}");

            var (favouriteCode, favourite) = await RequestsAsync.Tracks.GetAllTracksBy("7", "latest", true);
            var (userCode, user) = await RequestsAsync.Tracks.GetAllTracksBy("7", "latest", false);

            // Both calls must report success through their own endpoint.
            Assert.Equal((200, 200), (favouriteCode, userCode));
            Assert.Equal("favourite 7", Assert.IsType<MessageObject>(favourite).Message);
            Assert.Equal("user latest", Assert.IsType<MessageObject>(user).Message);
        }

        [Fact]
        public async Task ExportTracksPostsTheQualityAndGivesTheExport()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/export-tracks-endpoint", request => Success(Track(request.Form["qualityAudio"])));

            var (code, respond) = await RequestsAsync.Tracks.ExportAllTracksAPI("flac");

            Assert.Equal(200, code);
            Assert.Equal("flac", Assert.IsType<MessageDataObject>(respond).Data["id"].ToString());
            Sent(licence, "s");
        }

        [Fact]
        public async Task AddToPlaylistPostsTheIdAndGivesTheTrack()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/add-to-playlist", request => Reply(Track(request.Form["track_id"])));

            var (code, respond) = await RequestsAsync.Tracks.AddToPlaylistAsync("7");

            Assert.Equal(200, code);
            Assert.Equal("7", Assert.IsType<AddModeTrackObject>(respond).Data["id"].ToString());
            Sent(licence);
        }

        [Fact]
        public async Task AddModeTrackPostsTheIdAndGivesTheTrack()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/add-track-url", request => Reply(Track(request.Form["track_id"])));

            var (code, respond) = await RequestsAsync.Tracks.AddModeTrackAsync("7");

            Assert.Equal(200, code);
            Assert.Equal("7", Assert.IsType<AddModeTrackObject>(respond).Data["id"].ToString());
            Sent(licence);
        }

        [Fact]
        public async Task AddModeTrackApiPostsTheModeAndGivesTheTrack()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/add-mode-track-endpoint", request => Success(Track(request.Form["type"])));

            var (code, respond) = await RequestsAsync.Tracks.AddModeTrackAPI("repeat");

            Assert.Equal(200, code);
            Assert.Equal("repeat", Assert.IsType<AddModeTrackObject>(respond).Data["id"].ToString());
            Sent(licence, "s");
        }

        [Fact]
        public async Task SetAsSellPostsTheIdAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/sell-track-url", request => "{\"api_status\":\"200\",\"message\":\"Track " + request.Form["track_id"] + " for sale\"}");

            var (code, respond) = await RequestsAsync.Tracks.SetAsSellAsync("7");

            Assert.Equal(200, code);
            Assert.Equal("Track 7 for sale", Assert.IsType<MessageObject>(respond).Message);
            Sent(licence);
        }

        [Fact]
        public async Task StoryPostsTheKeyAndGivesTheStory()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-story", request => Reply("[" + Track(request.Form["offset"]) + "," + Track("2") + "]"));

            var (code, respond) = await RequestsAsync.Story.GetStoryAsync();

            Assert.Equal(200, code);
            Assert.Equal(new[] { GrantedLicence.ServerKey, "2" }, Assert.IsType<Classes.Product.GetProductsObject>(respond).Data.Select(story => (string)story.Fields["id"]));
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { GrantedLicence.AccessToken, GrantedLicence.ServerKey }, new[] { sent["access_token"], sent["offset"] });
        }

        [Fact]
        public async Task PurchaseProductPostsThePurchaseAndGivesItsInfo()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-purchase-inf", request => "{\"data\":" + Track(request.Form["product_id"]) + "}");

            // The purchase token and package name are posted as purchaseToken and package_name,
            // with the server key under "access_key".
            var (code, respond) = await RequestsAsync.Product.GetPurchaseProductAsync("token-7", "7", "com.example.app");

            Assert.Equal(200, code);
            Assert.Equal("7", Assert.IsType<PurchaseInfoObject>(respond).Data["id"].ToString());
            var sent = Sent(licence, "access_key").Form;
            Assert.Equal(new[] { "token-7", "com.example.app" }, new[] { sent["purchaseToken"], sent["package_name"] });
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // With the purchase flag cleared, neither call is sent.
            App.Support.RetryState.PurchaseState.IsPurchased = false;

            var (spotlightCode, spotlight) = await RequestsAsync.Tracks.GetSpotlightAsync();
            var (convertCode, _) = await RequestsAsync.Tracks.ConvertTrackAsync("7", "public");

            Assert.Equal((404, 404), (spotlightCode, convertCode));
            // The spotlight call reports its refusal as a plain string.
            Assert.Equal("Error -> Check your internet connection.", spotlight);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/add-track-url", request => "{\"api_status\":\"400\",\"error\":\"Track not found\"}");
            licence.Api.On("/like-un-like", request => "{\"api_status\":\"400\",\"error\":\"Track not found\"}");

            var (addCode, add) = await RequestsAsync.Tracks.AddModeTrackAsync("9");
            var (likeCode, like) = await RequestsAsync.Tracks.LikeUnLikeTrackAsync("9");

            Assert.Equal((400, 400), (addCode, likeCode));
            Assert.Equal("Track not found", Assert.IsType<ErrorObject>(add).Error);
            Assert.Equal("Track not found", Assert.IsType<ErrorObject>(like).Error);
        }

        [Fact]
        public async Task ReplyWithoutSuccessMessageGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // A message other than "success" means refusal for these endpoints, and the error text
            // is passed through.
            licence.Api.On("/add-mode-track-endpoint", request => "{\"message\":\"failed\",\"error\":\"Unknown mode\"}");

            var (code, respond) = await RequestsAsync.Tracks.AddModeTrackAPI("fast");

            // The code 400 comes from the missing "success" message, since this reply has no
            // status field.
            Assert.Equal(400, code);
            Assert.Equal("Unknown mode", Assert.IsType<ErrorObject>(respond).Error);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/sell-track-url", request => "<html>busy</html>");

            var (code, respond) = await RequestsAsync.Tracks.SetAsSellAsync("7");

            Assert.Equal(404, code);
            // Non-JSON replies give 404 with a string that starts with "Error: ".
            Assert.StartsWith("Error: ", Assert.IsType<string>(respond));
        }

        [Fact]
        public async Task PurchaseReplyThatIsNotJsonIsABadRequest()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-purchase-inf", request => "<html>busy</html>");

            var (code, respond) = await RequestsAsync.Product.GetPurchaseProductAsync("token-7", "7", "com.example.app");

            // The purchase call is the exception: a non-JSON reply is reported as 400 with a fixed
            // text.
            Assert.Equal(400, code);
            Assert.Equal("Error -> Bad Json PurchaseInfo", respond);
        }
    }
}
