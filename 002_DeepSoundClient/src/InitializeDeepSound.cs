/*
 * Holds the shared state that the client's calls depend on and builds their endpoint URLs.
 * Initialize verifies the given data and package name through a new PurchaseVerifier, which it
 * stores in Billing. Only when the first result is non-null does it create Api and configure the
 * HTTP client, whose returned URL becomes WebsiteUrl. ApiEndpoints builds each URL from the key
 * that StringDecoder reads plus a path, so those URLs depend on that key rather than on
 * WebsiteUrl. Initialize is async void, so callers cannot await it, and Billing, Api and
 * WebsiteUrl may still be unset when other code reads them.
 */
using System;
using App.Support;
using DeepSound.Networking;
using InAppBilling.AppCore;
using Resources.Text;
using SecureResources;
using StringDecoding;

namespace DeepSoundClient;

public static class InitializeDeepSound
{
    /// <summary>
    /// Set only when verification succeeds, from the value ConfigureClient returns; otherwise it
    /// keeps its previous value, which is null before the first success.
    /// </summary>
    public static string WebsiteUrl { get; internal set; }
    /// <summary>
    /// Null until Initialize runs. Current reads it for its checks, messages and registration URL,
    /// so calls made earlier fail inside their try and end in the catch.
    /// </summary>
    internal static PurchaseVerifier Billing;
    /// <summary>
    /// Created once, when the type is first used, and kept separate from Billing. Endpoint URLs can
    /// therefore be built even while Billing is still being replaced or verified.
    /// </summary>
    internal static readonly PurchaseVerifier StringDecoder = new PurchaseVerifier();
    public static string ServerKey { get; internal set; }
    /// <summary>
    /// Created only when verification returns a non-null first item; Current reads an endpoint from
    /// it, so it must be set before GetOptionsAsync runs.
    /// </summary>
    internal static StringTable Api;
    /// <summary>
    /// A null first item means verification failed. A non-null first item is passed to
    /// ConfigureClient, and the second item becomes IsExtended.
    /// </summary>
    internal static (string, bool) InitResult;
    /// <summary>
    /// Copied from the second item of the verification result, and only when verification
    /// succeeded.
    /// </summary>
    public static bool IsExtended { get; internal set; }

    /// <summary>
    /// Because this method is async void, exceptions thrown after the first await, including the
    /// one rethrown at the end, never reach the caller's try block. They are raised on the
    /// synchronization context instead.
    /// </summary>
    public static async void Initialize(string data, string packageName, bool openSsl)
    {
        try
        {
            // Each call replaces the verifier, so nothing from an earlier Initialize carries over.
            Billing = new PurchaseVerifier();

            // Only the first item is tested for success; the second item is used after the branch.
            InitResult = await Billing.VerifyAsync(data, packageName);
            if (InitResult.Item1 != null)
            {
                Api = new StringTable();
                // openSsl is passed straight to ConfigureClient, and its return value becomes
                // WebsiteUrl.
                WebsiteUrl = DeepSoundApi.ConfigureClient(InitResult.Item1, openSsl);
            }
            else
            {
                // A null first item throws here. The catch below then logs it and throws its own
                // exception, so IsExtended is left unchanged.
                throw new Exception(Billing.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-312544712 ^ -312543316), 60103)));
            }

            // Set only on the success path, after Api and WebsiteUrl are in place.
            IsExtended = InitResult.Item2;
        }
        catch (Exception exception)
        {
            RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1432042577 ^ -1511971480 ^ 256237959), 59681), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1437135637 ^ -1437135949), 61638), 35);

            // The original exception is replaced rather than wrapped, so its message and stack
            // trace reach only the log call above.
            throw new Exception(Billing.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-104008616 ^ -104008800), 59348)));
        }
    }

    /// <summary>
    /// Get_api_request maps Get_Login to its own path and every other value, including any added
    /// later, to the data path.
    /// </summary>
    internal enum API_Requests
    {
        Get_Login,
        Get_data,
    }

    /// <summary>
    /// The path of a BriteRio request, put after the website that SetClientBriteRio names.
    /// </summary>
    internal static string Get_api_request(API_Requests request) => request switch
    {
        API_Requests.Get_Login => "/get-login",
        _ => "/get-data",
    };

    /// <summary>
    /// The text that a refused call gives: the licence of this app is not verified.
    /// </summary>
    internal static string DoGetSystemCacheString() => Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_account_text);

    /// <summary>
    /// The texts that a refused call gives.
    /// </summary>
    internal static class Exceptions
    {
        internal static class ErrorsException
        {
            /// <summary>
            /// Read from the Android string resources on each access, so it follows the current
            /// device language.
            /// </summary>
            internal static string ErrorNoInternet => Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection);

            internal const string ErrorTextEmpty = "A required text is empty.";
        }
    }

    /// <summary>
    /// The store of the library's hidden texts, read by id. The store is not part of this build, so
    /// every read fails and says so.
    /// </summary>
    internal static class PlStorageHelper
    {
        internal static class Util
        {
            internal static string Get(int id) => throw new InvalidOperationException("Hidden text " + id + " is not in this build.");
        }
    }

    /// <summary>
    /// The endpoints that the calls post to: the website URL that the key names, plus a path.
    /// </summary>
    internal static class ApiEndpoints
    {
        /// <summary>
        /// Each property below rebuilds its URL on every read by calling GetKey again; nothing is
        /// cached, so a change in the key takes effect at once.
        /// </summary>
        internal static string GetAddressListUrl => Url("/get-address-list-url");
        internal static string EditAddressUrl => Url("/edit-address-url");
        internal static string HandleAdsUrl => Url("/handle-ads-url");
        internal static string AdvertiseUrl => Url("/advertise-url");
        internal static string CreateAdvertise => Url("/create-advertise");
        internal static string GetAdvertise => Url("/get-advertise");
        internal static string EditAdvertiseUrl => Url("/edit-advertise-url");
        internal static string DeleteAdvertiseUrl => Url("/delete-advertise-url");
        internal static string DeleteAlbumUrl => Url("/delete-album-url");
        internal static string GetAlbumUrl => Url("/get-album-url");
        internal static string GetAlbumSongsUrl => Url("/get-album-songs-url");
        /// <summary>
        /// Underscore and hyphen forms such as /create_album and /create-album are distinct paths,
        /// and the property a caller picks decides which route the server receives.
        /// </summary>
        internal static string Create_Album => Url("/create_album");
        internal static string Update_Album => Url("/update_album");
        internal static string CreateAlbum => Url("/create-album");
        internal static string DeleteAlbum => Url("/delete-album");
        internal static string GetAlbumSongs => Url("/get-album-songs");
        internal static string GetAlbum => Url("/get-album");
        internal static string UpdateAlbumSongs => Url("/update-album-songs");
        internal static string GetArticle => Url("/get-article");
        internal static string GetArticleComments => Url("/get-article-comments");
        internal static string LikeArticle => Url("/like-article");
        internal static string CreatePost => Url("/create-post");
        internal static string UpdateArticle => Url("/update-article");
        internal static string GetArticles => Url("/get-articles");
        /// <summary>
        /// Get_Articles and GetArticles differ only in the separator of their paths, in the same
        /// way as the album pair above.
        /// </summary>
        internal static string Get_Articles => Url("/get_articles");
        internal static string Get_Article => Url("/get_article");
        internal static string Get_Comment => Url("/get_comment");
        internal static string Create_Comment => Url("/create_comment");
        internal static string Comment_Like_Action => Url("/comment_like_action");
        internal static string Delete_Comment => Url("/delete_comment");
        /// <summary>
        /// Sign-in, registration and password paths; Login and SignIn build different paths even
        /// though their names are close.
        /// </summary>
        internal static string Login => Url("/login");
        internal static string SocialLogin => Url("/social-login");
        internal static string ForgotPassword => Url("/forgot-password");
        internal static string DeleteUser => Url("/delete-user");
        internal static string Register => Url("/register");
        internal static string DsoundLogin => Url("/dsound-login");
        internal static string DsoundRegister => Url("/dsound-register");
        internal static string DsoundResetpass => Url("/dsound-resetpass");
        internal static string ResetPassword => Url("/reset-password");
        internal static string Logout => Url("/logout");
        internal static string TwoFactor => Url("/two-factor");
        internal static string ConfirmUserUnusal => Url("/confirm-user-unusal");
        /// <summary>
        /// Messaging paths, from the conversation list through to deleting a whole chat.
        /// </summary>
        internal static string MessageProtocols => Url("/message-protocols");
        internal static string UpdateMessageProtocols => Url("/update-message-protocols");
        internal static string GetUsersListAfterId => Url("/get-users-list-after-id");
        internal static string GetConversationList => Url("/get-conversation-list");
        internal static string SendMessage => Url("/send-message");
        internal static string GetUserMessages => Url("/get-user-messages");
        internal static string DeleteMessages => Url("/delete-messages");
        internal static string DeleteChat => Url("/delete-chat");
        /// <summary>
        /// Comment paths; songs and audios each have their own show and create paths.
        /// </summary>
        internal static string CreateComment => Url("/create-comment");
        internal static string CommentAction => Url("/comment-action");
        internal static string GetCommentData => Url("/get-comment-data");
        internal static string ShowCommentsSongs => Url("/show-comments-songs");
        internal static string ShowCommentsAudios => Url("/show-comments-audios");
        internal static string CreateNewCommentSongs => Url("/create-new-comment-songs");
        internal static string CreateNewCommentAudios => Url("/create-new-comment-audios");
        internal static string GetComments => Url("/get-comments");
        internal static string DeleteComment => Url("/delete-comment");
        internal static string LikeUnlikeComment => Url("/like-unlike-comment");
        internal static string ReportComment => Url("/report-comment");
        internal static string ContactUs => Url("/contact-us");
        internal static string GetNotifications => Url("/get-notifications");
        internal static string GetCountNotifications => Url("/get-count-notifications");
        /// <summary>
        /// Prices, discovery, search and trending paths used by the browsing screens.
        /// </summary>
        internal static string GetPrices => Url("/get-prices");
        internal static string GetDiscover => Url("/get-discover");
        internal static string GetSearch => Url("/get-search");
        internal static string UpdateInterest => Url("/update-interest");
        internal static string LoginUrl => Url("/login-url");
        internal static string GetNotificationsCountUrl => Url("/get-notifications-count-url");
        internal static string GetTrending => Url("/get-trending");
        internal static string WithdrawalsList => Url("/withdrawals-list");
        internal static string ImportTrack => Url("/import-track");
        internal static string GetNewestMusic => Url("/get-newest-music");
        internal static string SendWithdrawAsync => Url("/send-withdraw-async");
        internal static string GetSessionsAsync => Url("/get-sessions-async");
        internal static string DeleteSessionsAsync => Url("/delete-sessions-async");
        internal static string UploadBankRecipeAsync => Url("/upload-bank-recipe-async");
        internal static string importMusicAsync => Url("/import-music-async");
        internal static string GetWithdrawalsAsync => Url("/get-withdrawals-async");
        internal static string AddReaction => Url("/add-reaction");
        internal static string AddPlayAds => Url("/add-play-ads");
        internal static string ProfileData => Url("/profile-data");
        internal static string GetSessions => Url("/get-sessions");
        internal static string ArtistsUrl => Url("/artists-url");
        internal static string TopSellerUrl => Url("/top-seller-url");
        internal static string RunUrl => Url("/run-url");
        internal static string ApiUrlEmailLogin => Url("/api-url-email-login");
        internal static string ApiUrlPostData => Url("/api-url-post-data");
        internal static string ApiAdMoneyToWallet => Url("/api-ad-money-to-wallet");
        /// <summary>
        /// Event paths, including ticket purchase and download.
        /// </summary>
        internal static string GetEvents => Url("/get-events");
        internal static string CreateEvent => Url("/create-event");
        internal static string GetEvent => Url("/get-event");
        internal static string JoinEvent => Url("/join-event");
        internal static string DeleteEvent => Url("/delete-event");
        internal static string BuyTicketEvent => Url("/buy-ticket-event");
        internal static string DownloadTicketEvent => Url("/download-ticket-event");
        internal static string GetUserEvents => Url("/get-user-events");
        internal static string GetDownloadTicket => Url("/get-download-ticket");
        internal static string EventSubmit => Url("/event-submit");
        internal static string EventSubmitExtended => Url("/event-submit-extended");
        /// <summary>
        /// Purchase and wallet top-up paths, one per payment provider named in each property.
        /// </summary>
        internal static string Purchase => Url("/purchase");
        internal static string TopWalletStripe => Url("/top-wallet-stripe");
        internal static string TopWalletRazorpay => Url("/top-wallet-razorpay");
        internal static string Paystack => Url("/paystack");
        internal static string paystack_request => Url("/paystack_request");
        internal static string Update => Url("/update");
        internal static string TopWalletAuthorizeNetAsync => Url("/top-wallet-authorize-net-async");
        internal static string TopWalletPayUmoneyAsync => Url("/top-wallet-pay-umoney-async");
        internal static string PurchaseTrackAsync => Url("/purchase-track-async");
        internal static string PurchaseAlbumAsync => Url("/purchase-album-async");
        internal static string IyziPayAsync => Url("/iyzi-pay-async");
        internal static string AamarpayAsync => Url("/aamarpay-async");
        internal static string SuccessAamarPayAsync => Url("/success-aamar-pay-async");
        internal static string CancelAamarpayAsync => Url("/cancel-aamarpay-async");
        internal static string PostUrl => Url("/post-url");
        internal static string SubmitUrl => Url("/submit-url");
        internal static string PaymentPaypal => Url("/payment-paypal");
        internal static string InitializePaymentUrl => Url("/initialize-payment-url");
        internal static string PaymentPaypalRequest => Url("/payment-paypal-request");
        internal static string SecurionPayUrl => Url("/securion-pay-url");
        internal static string MessageUrl => Url("/message-url");
        internal static string CoinbaseUrl => Url("/coinbase-url");
        internal static string SendPointsUrl => Url("/send-points-url");
        internal static string SendStripeUrl => Url("/send-stripe-url");
        internal static string SendInappGoogleUrl => Url("/send-inapp-google-url");
        internal static string InitializeUrl => Url("/initialize-url");
        internal static string WithdrawalRequestUrl => Url("/withdrawal-request-url");
        internal static string WithdrawalRequestAsyncUrl => Url("/withdrawal-request-async-url");
        internal static string WithdrawalRequestFormUrl => Url("/withdrawal-request-form-url");

        // The payment link calls put their path after these bases.
        internal static string BaseUrl => Url("/base-url/");
        /// <summary>
        /// Both bases end in a slash, so an appended path that starts with a slash produces a
        /// double slash; for example, base "K/base-url/" plus "/x" gives "K/base-url//x".
        /// </summary>
        internal static string SandboxBaseUrl => Url("/sandbox-base-url/");
        /// <summary>
        /// Playlist paths for reading, creating, editing and deleting.
        /// </summary>
        internal static string GetPublicPlaylist => Url("/get-public-playlist");
        internal static string GetPlaylistSongs => Url("/get-playlist-songs");
        internal static string UpdatePlaylist => Url("/update-playlist");
        internal static string DeleteEditPlaylistEndpoint => Url("/delete-edit-playlist-endpoint");
        internal static string PlaylistEndpoint => Url("/playlist-endpoint");
        internal static string CreateUpdatePlaylistEndpoint => Url("/create-update-playlist-endpoint");
        internal static string CreatePlaylist => Url("/create-playlist");
        internal static string EditPlaylist => Url("/edit-playlist");
        /// <summary>
        /// Store product and cart paths.
        /// </summary>
        internal static string GetProducts => Url("/get-products");
        internal static string CreateProduct => Url("/create-product");
        internal static string EditProduct => Url("/edit-product");
        internal static string GetProductById => Url("/get-product-by-id");
        internal static string GetProductReviews => Url("/get-product-reviews");
        internal static string DeleteProduct => Url("/delete-product");
        internal static string AddToCart => Url("/add-to-cart");
        internal static string GetCartsEndpoint => Url("/get-carts-endpoint");
        internal static string ChangeQtyProductEndpoint => Url("/change-qty-product-endpoint");
        internal static string GetUserProductsEndpoint => Url("/get-user-products-endpoint");
        internal static string BuyProductEndpoint => Url("/buy-product-endpoint");
        internal static string ChangeQty => Url("/change-qty");
        internal static string CreateProductByUpload => Url("/create-product-by-upload");
        /// <summary>
        /// These three use underscores throughout and are separate routes from any hyphen form with
        /// a similar name.
        /// </summary>
        internal static string Post_Registered_Purchase_API => Url("/post_registered_purchase_api");
        internal static string Get_Products_API => Url("/get_products_api");
        internal static string Get_Purchase_API => Url("/get_purchase_api");
        internal static string GetStory => Url("/get-story");
        internal static string GetGenres => Url("/get-genres");
        internal static string GetSpotlight => Url("/get-spotlight");
        internal static string GetTrackInfo => Url("/get-track-info");
        internal static string GetPurchaseInf => Url("/get-purchase-inf");
        internal static string AddToPlaylist => Url("/add-to-playlist");
        internal static string EditTrack => Url("/edit-track");
        internal static string SpotLight => Url("/spot-light");
        internal static string ExportTracksEndpoint => Url("/export-tracks-endpoint");
        internal static string GetTracksByGenresEndpoint => Url("/get-tracks-by-genres-endpoint");
        internal static string AddModeTrackEndpoint => Url("/add-mode-track-endpoint");
        /// <summary>
        /// Track upload, edit, favourite and reaction paths.
        /// </summary>
        internal static string SubmitTrack => Url("/submit-track");
        internal static string UploadThumbnails => Url("/upload-thumbnails");
        internal static string ConvertTrackUrl => Url("/convert-track-url");
        internal static string AddTrackUrl => Url("/add-track-url");
        internal static string SellTrackUrl => Url("/sell-track-url");
        internal static string UploadTrackApi => Url("/upload-track-api");
        internal static string GetTracksToCategories => Url("/get-tracks-to-categories");
        internal static string GetFavouriteTracks => Url("/get-favourite-tracks");
        internal static string GetUserTracks => Url("/get-user-tracks");
        internal static string GetUploadTrackUrl => Url("/get-upload-track-url");
        internal static string GetUploadThumbnailUrl => Url("/get-upload-thumbnail-url");
        internal static string GetUploadSong => Url("/get-upload-song");
        internal static string GetEditTrackInfoUrl => Url("/get-edit-track-info-url");
        internal static string GetDeleteTrackUrl => Url("/get-delete-track-url");
        internal static string AddOrRemoveFavoriteTrack => Url("/add-or-remove-favorite-track");
        internal static string LikeUnLike => Url("/like-un-like");
        internal static string DislikeUnDislike => Url("/dislike-un-dislike");
        internal static string RePost => Url("/re-post");
        internal static string ReportUnReport => Url("/report-un-report");
        /// <summary>
        /// The id is appended as given, without URL encoding. For example, id "42" yields key +
        /// "/get-convert-track-url?id=42", and a null id yields a query that ends in "id=".
        /// </summary>
        internal static string GetConvertTrackUrl(string id) => Url("/get-convert-track-url?id=" + id);
        /// <summary>
        /// User account, profile and follow paths.
        /// </summary>
        internal static string DeleteAccountApi => Url("/delete-account-api");
        internal static string ChangePasswordApi => Url("/change-password-api");
        internal static string UpdateUserDataApi => Url("/update-user-data-api");
        internal static string UpdateCoverUserApi => Url("/update-cover-user-api");
        internal static string UpdateAvatarUserApi => Url("/update-avatar-user-api");
        internal static string BlockUnBlockApi => Url("/block-un-block-api");
        internal static string FollowApi => Url("/follow-api");
        internal static string GetUserDataApi => Url("/get-user-data-api");
        internal static string GenresApi => Url("/genres-api");
        internal static string GetFollowersApi => Url("/get-followers-api");
        internal static string UpgradeMembershipApi => Url("/upgrade-membership-api");
        internal static string GetProUserApi => Url("/get-pro-user-api");
        internal static string GetUserApi => Url("/get-user-api");
        internal static string NewsFeedApi => Url("/news-feed-api");
        /// <summary>
        /// Station and per-user content paths.
        /// </summary>
        internal static string Station => Url("/station");
        internal static string UserAlbums => Url("/user-albums");
        internal static string UserLatestSong => Url("/user-latest-song");
        internal static string UserStations => Url("/user-stations");
        internal static string UserStoreUrl => Url("/user-store-url");
        internal static string UserTopSongUrl => Url("/user-top-song-url");
        internal static string UpdatePasswordUrl => Url("/update-password-url");
        internal static string BlockUser => Url("/block-user");
        internal static string UnBlockUser => Url("/un-block-user");
        internal static string ChangePassword => Url("/change-password");
        internal static string DeleteAccount => Url("/delete-account");
        internal static string FollowUser => Url("/follow-user");
        internal static string UnFollowUser => Url("/un-follow-user");
        internal static string Genres => Url("/genres");
        internal static string Artists => Url("/artists");
        /// <summary>
        /// Social and registration URLs, plus purchase history and feed fetching.
        /// </summary>
        internal static string Fb_AuthUrl => Url("/fb_auth-url");
        internal static string RegisterUrl => Url("/register-url");
        internal static string GetMyPurchases => Url("/get-my-purchases");
        internal static string FetchTrackNewFeed => Url("/fetch-track-new-feed");
        internal static string ProRegisterData => Url("/pro-register-data");
        internal static string SearchStation => Url("/search-station");
        internal static string UpdateImageUserProfile => Url("/update-image-user-profile");
        internal static string UpdateImageUserUrl => Url("/update-image-user-url");
        internal static string UpdateUserDataUrl => Url("/update-user-data-url");
        internal static string GetSoundDataUrl => Url("/get-sound-data-url");
        /// <summary>
        /// Sign-in, membership, block list and feed paths; the last of these ends the list of
        /// key-based URLs.
        /// </summary>
        internal static string SignIn => Url("/sign-in");
        internal static string UpdateUserData => Url("/update-user-data");
        internal static string UpgradeMembership => Url("/upgrade-membership");
        internal static string GetBlocksUrl => Url("/get-blocks-url");
        internal static string GetFavoriteUrl => Url("/get-favorite-url");
        internal static string GetFeedUrl => Url("/get-feed-url");
        internal static string GetFeed => Url("/get-feed");
        internal static string GetRecentPosts => Url("/get-recent-posts");
        internal static string GetPostData => Url("/get-post-data");

        // The BriteRio calls put these paths after the website that SetClientBriteRio names.
        internal static string AuthBriteRio => "/auth-brite-rio";
        /// <summary>
        /// Unlike the URLs above, these paths carry no key prefix, so callers must join them to a
        /// base themselves.
        /// </summary>
        internal static string Auth => "/auth";
        /// <summary>
        /// The trailing slash lets a value follow directly, for example "/get-user-data/" + "7"
        /// gives "/get-user-data/7".
        /// </summary>
        internal static string GetUserData => "/get-user-data/";

        /// <summary>
        /// Plain concatenation with no separator checks. A key "K" plus "/login" gives "K/login", a
        /// key that ends in a slash gives a double slash, and a null key leaves just the path,
        /// because concatenating null yields an empty string.
        /// </summary>
        private static string Url(string path) => StringDecoder.GetKey(PurchaseVerifier.EncodedKey) + path;
    }
}
