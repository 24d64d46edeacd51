/*
 * Sends comment requests for tracks and returns each reply as a tuple of a status code and a
 * payload. Every method checks that StringDecoder.GetKey yields a non-empty key, and
 * DeleteCommentAsync also checks the purchase state before that. Field names and comparison
 * strings come from PlStorageHelper.Util.Get with integer ids. Each method builds a URL-encoded
 * form that starts with Current.AccessToken and the access key, posts it once on the shared client
 * with ConfigureAwait(false), and deserializes the body to test its Code against a stored string.
 * A match returns the typed object with 200, except in LikeUnLikeCommentAsync, which returns what
 * Current.LikeUnLikeComment produces. A mismatch returns an ErrorObject with 400, and anything
 * thrown is logged and returned as 404 with the exception message.
 */
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Comments;
using InAppBilling.AppCore;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Comments
        {
            /// <summary>
            /// Post a comment on specific track.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> CreateCommentAsync(string id, string timePercentage, string value)
            {
                // All failures are caught below and become 404 results, including the key guard
                // and deserialization errors.
                try
                {
                    // Unlike the chat requests, no purchase check runs here; only a null or empty
                    // key stops the call, with exception text from StringDecoder.BinaryD.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) // apiDeepSoundV1
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(unchecked((int)(((long)((1680156121 - 712269836) ^ -1834499429) * 0x5CAD9E26L) >> 32)))); //Api V1 Is Not allowed in Api V2!

                    // Five fields are sent: the access token, the access key from
                    // PurchaseVerifier.EncodedKey, then the track id, timePercentage and value
                    // exactly as the caller passed them. There is no range or format check on the
                    // percentage.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent([
                        new(InitializeDeepSound.PlStorageHelper.Util.Get(1347557757 ^ 1347537109), Current.AccessToken), // access_token
                        new(InitializeDeepSound.PlStorageHelper.Util.Get(1279590463 ^ 1279594271), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), // server_key
                        new(InitializeDeepSound.PlStorageHelper.Util.Get(1851855421 ^ 1851821466), id), // track_id
                        new(InitializeDeepSound.PlStorageHelper.Util.Get(571752327 ^ 571801159), timePercentage), // time_percentage
                        new(InitializeDeepSound.PlStorageHelper.Util.Get(475519461 ^ 474131489 ^ 1021926762), value) // value

                    ]);

                    // The post goes straight to the shared client with no retry wrapper, and
                    // ConfigureAwait(false) lets the rest of the method continue without the
                    // caller's synchronization context.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.CreateComment, formContent).ConfigureAwait(false);

                    var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // The body is deserialized once to test Code and again to build the result. A
                    // null object from the first call makes the comparison false and leads to the
                    // error branch, and a body that is not valid JSON throws into the catch.
                    if (JsonConvert.DeserializeObject<CreateCommentObject>(result)?.Code == InitializeDeepSound.PlStorageHelper.Util.Get(2062489345 ^ 1313147585 ^ 1157634908)) //200 successfully
                    {
                        var data = JsonConvert.DeserializeObject<CreateCommentObject>(result);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        // The same text is read as an ErrorObject whatever its shape, so any field
                        // the body lacks keeps its default value.
                        var error = JsonConvert.DeserializeObject<ErrorObject>(result);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception e)
                {
                    // The log names come from ids in CommentFailureTextIds, and the first one is
                    // combined with XOR before the lookup.
                    RetryState.LogException(e, InitializeDeepSound.PlStorageHelper.Util.Get(CommentFailureTextIds.boundary ^ CommentFailureTextIds.x), InitializeDeepSound.PlStorageHelper.Util.Get(CommentFailureTextIds.boundary2), 1291);
                    return (apiStatus: 404, respond: InitializeDeepSound.PlStorageHelper.Util.Get(CommentFailureTextIds.adjust1) + e.Message); // Error 
                }
            }

            /// <summary>
            /// return all comments for specific track.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> GetCommentAsync(string id, string limit = "15", string offset = "0")
            {
                try
                {
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) // apiDeepSoundV1
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(1745653146 ^ 1745653007)); //Api V1 Is Not allowed in Api V2!

                    // limit and offset default to "15" and "0" and are sent as strings unchanged,
                    // so another page needs a new call with a different offset.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent([
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(629426094 ^ 629415681), Current.AccessToken), // access_token
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(281521710 ^ 281482557), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), // server_key
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(629037094 ^ 629097978), id), // track_id
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(1886314581 ^ 1886328544), limit), // limit
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(1866319813 ^ 1866328424), offset), // offset
                    ]);

                    // A single post on the shared client with no retry, as in CreateCommentAsync.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetComments, formContent).ConfigureAwait(false);

                    var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // Same double deserialization and null handling as CreateCommentAsync, against
                    // CommentsObject.
                    if (JsonConvert.DeserializeObject<CommentsObject>(result)?.Code == InitializeDeepSound.PlStorageHelper.Util.Get(966290230 ^ 1699714568 ^ 1640469774)) //200 successfully
                    {
                        var data = JsonConvert.DeserializeObject<CommentsObject>(result);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(result);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, InitializeDeepSound.PlStorageHelper.Util.Get(961823604 ^ 961819190), InitializeDeepSound.PlStorageHelper.Util.Get(1020796275 ^ 1020748624), 1211);
                    // The 404 text is a stored prefix followed by e.Message, after the same kind
                    // of log call as the other methods.
                    return (apiStatus: 404, respond: InitializeDeepSound.PlStorageHelper.Util.Get(184772360 ^ 184754913 ^ 333426988) + e.Message); // Error 
                }
            }

            /// <summary>
            /// Delete a specific comment. The person who creates the comment will only be able to delete it.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> DeleteCommentAsync(string id)
            {
                try
                {
                    // This is the only comment method that checks the purchase state, and it does
                    // so before the key check; either failure throws into the catch.
                    if (!RetryState.PurchaseState.IsPurchased) 
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(1260756061 ^ 1260747728)); // apiDeepSoundV1

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) // apiDeepSoundV1
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(1856848986 ^ 1856849119)); //Api V1 Is Not allowed in Api V2!

                    // Only three fields are sent: the token, the access key and the comment id.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent( [
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(2008404784 ^ 2008417161), Current.AccessToken), // access_token
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(2008605995 ^ 2008577816), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), // server_key
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(43928881 ^ 43979059), id), // comment_id
                    ]);

                    // No ownership check happens here, and any reply whose Code does not match is
                    // returned as 400.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DeleteComment, formContent).ConfigureAwait(false);

                    var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // Same double deserialization and Code comparison as the other methods, this
                    // time against DeleteCommentObject.
                    if (JsonConvert.DeserializeObject<DeleteCommentObject>(result)?.Code == InitializeDeepSound.PlStorageHelper.Util.Get(705583990 ^ 59625576 ^ 687541575)) //200 successfully
                    {
                        var data = JsonConvert.DeserializeObject<DeleteCommentObject>(result);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(result);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, InitializeDeepSound.PlStorageHelper.Util.Get(642234922 ^ 642282884), InitializeDeepSound.PlStorageHelper.Util.Get(1751398079 ^ 1751351596), 1121);
                    return (apiStatus: 404, respond: InitializeDeepSound.PlStorageHelper.Util.Get(819180618 ^ 819243806) + e.Message); // Error 
                }
            }

            /// <summary>
            /// Use this endpoint to like / unlike a specific comment.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> LikeUnLikeCommentAsync(string id, bool requestAction)
            {
                try
                {
                    // Only the key guard runs here, with no purchase check.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) // apiDeepSoundV1
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(1856848986 ^ 1856849119)); //Api V1 Is Not allowed in Api V2!

                    // The fourth field maps requestAction to one of two stored strings, so the
                    // same endpoint serves both directions of the toggle.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent([
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(1482410335 ^ 1482386704), Current.AccessToken), // access_token
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(1829113318 ^ 1829158866), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), // server_key
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(1482410335 ^ 1482414821), id), // comment_id
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(1655793650 ^ 1655784949), requestAction ? InitializeDeepSound.PlStorageHelper.Util.Get(1327027199 ^ 1327040196 ^ 143740536) : InitializeDeepSound.PlStorageHelper.Util.Get(2014884397 ^ 2014856830)), // reaction
                    ]);

                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.LikeUnlikeComment, formContent).ConfigureAwait(false);

                    var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    // Here the body is deserialized only once and reused, and a null result or a
                    // mismatched Code falls through to the ErrorObject branch.
                    var data = JsonConvert.DeserializeObject<UserResponseObject>(result);
                    // On a match, the returned tuple comes from Current.LikeUnLikeComment given
                    // the parsed response and requestAction, so the status on success is decided
                    // there and not in this method.
                    if (data?.Code == InitializeDeepSound.PlStorageHelper.Util.Get(1245647552 ^ 1700215033 ^ 495434646)) //200 successfully
                        return Current.LikeUnLikeComment(data, requestAction);

                    var error = JsonConvert.DeserializeObject<ErrorObject>(result);
                    return (apiStatus: 400, respond: error);
                }
                catch (Exception e)
                {
                    // The log names and the 404 prefix come from XOR pairs of
                    // CommentFailureTextIds values.
                    RetryState.LogException(e, InitializeDeepSound.PlStorageHelper.Util.Get(CommentFailureTextIds.adjust8 ^ CommentFailureTextIds.boundary20), InitializeDeepSound.PlStorageHelper.Util.Get(CommentFailureTextIds.adjust9 ^ CommentFailureTextIds.x5), 1181);
                    return (apiStatus: 404, respond: InitializeDeepSound.PlStorageHelper.Util.Get(CommentFailureTextIds.boundary21 ^ CommentFailureTextIds.adjust10) + e.Message); // Error 
                }
            }

            /// <summary>
            /// To report on a specific comment.
            /// </summary>
            /// <param name="id">comment id</param>
            /// <param name="commentDescription">report txt </param>
            /// <param name="requestAction">false => report , true => unreport</param>
            public static async Task<(int apiStatus, dynamic respond)> ReportUnReportCommentAsync(string id, string commentDescription, bool requestAction)
            {
                try
                {
                    // Only the key guard runs here, as in the create, get and like methods.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) // apiDeepSoundV1
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(1856848986 ^ 1856849119)); //Api V1 Is Not allowed in Api V2!

                    // When requestAction is true, a stored string is sent in place of
                    // commentDescription, which is then ignored. When it is false, the caller's
                    // description is sent as the report text. The fifth field switches between two
                    // other stored strings on the same flag.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent([
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(233887783 ^ 233900924), Current.AccessToken), // access_token
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(546794096 ^ 546844216), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), // server_key
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(233887783 ^ 233883394), id), // comment_id
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(1467385243 ^ 1467382452), requestAction ? InitializeDeepSound.PlStorageHelper.Util.Get(CommentReportTextIds.adjust12) : commentDescription), // report unreport
                        new KeyValuePair<string, string>(InitializeDeepSound.PlStorageHelper.Util.Get(CommentReportTextIds.adjust13), requestAction ? InitializeDeepSound.PlStorageHelper.Util.Get(CommentReportTextIds.adjust14) : InitializeDeepSound.PlStorageHelper.Util.Get(CommentReportTextIds.adjust15)), // report unreport

                    ]);

                    // A single post on the shared client with no retry.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ReportComment, formContent).ConfigureAwait(false);

                    var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // The body is deserialized twice into UserResponseObject, as in the create and
                    // delete paths, and the comparison id is an XOR of two CommentReportTextIds
                    // values and a literal.
                    if (JsonConvert.DeserializeObject<UserResponseObject>(result)?.Code == InitializeDeepSound.PlStorageHelper.Util.Get(CommentReportTextIds.AdjustForigner ^ CommentReportTextIds.AdjustForigner2 ^ 649488437)) //200 successfully
                    {
                        var data = JsonConvert.DeserializeObject<UserResponseObject>(result);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(result);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception e)
                {
                    // The log names and the 404 prefix come from XOR pairs of CommentReportTextIds
                    // values.
                    RetryState.LogException(e, InitializeDeepSound.PlStorageHelper.Util.Get(CommentReportTextIds.AdjustForigner3 ^ CommentReportTextIds.AdjustForigner4), InitializeDeepSound.PlStorageHelper.Util.Get(CommentReportTextIds.AdjustForigner5 ^ CommentReportTextIds.AdjustForigner6), 980);
                    return (apiStatus: 404, respond: InitializeDeepSound.PlStorageHelper.Util.Get(CommentReportTextIds.AdjustForigner7 ^ CommentReportTextIds.AdjustForigner8) + e.Message); // Error 
                }
            }
        }
    }
}
