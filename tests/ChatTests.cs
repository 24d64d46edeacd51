using System;
using System.Threading.Tasks;
using App.Support;
using DeepSoundClient.Classes.Chat;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Requests;
using InAppBilling.AppCore;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DeepSoundClient.Tests
{
    /// <summary>
    /// Tests for RequestsAsync.Chat. Each test begins its own licence, registers a reply per path
    /// with licence.Api.On, then checks both the parsed result and the form that was posted.
    /// </summary>
    public class ChatTests
    {
        /// <summary>
        /// Wraps data in a 200 envelope. api_status is the string "200", but the tests expect the
        /// int 200, so the client must parse the status text into a number.
        /// </summary>
        private static string Reply(string data) => "{\"api_status\":\"200\",\"data\":" + data + "}";

        /// <summary>
        /// Handlers echo form fields into id and text. The values that come back in the result show
        /// which form field carried each argument.
        /// </summary>
        private static string Message(string id, string text) => new JObject { ["id"] = id, ["text"] = text }.ToString();

        [Fact]
        public async Task SendMessagePostsTheTextAndGivesTheMessage()
        {
            // Assert.Single on licence.Api.Requests relies on each licence starting with an empty
            // request list.
            await using var licence = await GrantedLicence.BeginAsync();
            // SendMessageAsync's first argument must land in recipient_id and its second in text,
            // or the echoed "7"/"Hello" won't match.
            licence.Api.On("/message-protocols", request => Reply(Message(request.Form["recipient_id"], request.Form["text"])));

            (int apiStatus, object resultApi) = await RequestsAsync.Chat.SendMessageAsync("7", "Hello", "", "");

            Assert.Equal(200, apiStatus);
            var sentMessage = Assert.IsType<MessageDataObject>(resultApi).Data;
            // Data here is one JSON object indexed by key, not a typed list.
            Assert.Equal(new[] { "7", "Hello" }, new[] { (string)sentMessage["id"], (string)sentMessage["text"] });
            var sent = Assert.Single(licence.Api.Requests).Form;
            // This call sends the server key under "hash", where the list calls use "server_key".
            Assert.Equal(GrantedLicence.AccessToken, sent["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, sent["hash"]);
        }

        [Fact]
        public async Task GetConversationListPostsThePageAndGivesTheConversations()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/get-conversation-list", request =>
                Reply("[{\"chat_time\":" + request.Form["offset"] + "},{\"chat_time\":" + request.Form["limit"] + ",\"get_count_seen\":2}]"));

            var (apiStatus, respond) = await RequestsAsync.Chat.GetConversationListAsync("5", "20", "ann");

            Assert.Equal(200, apiStatus);
            var list = Assert.IsType<GetConversationListObject>(respond).Data;
            // The expected 20 then 5 means the first argument ("5") is sent as limit and the
            // second ("20") as offset. ChatTime parses as a long.
            Assert.Equal(new[] { 20L, 5L }, new[] { list[0].ChatTime, list[1].ChatTime });
            Assert.Equal(2, list[1].GetCountSeen);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal("ann", sent["keyword"]);
            Assert.Equal(GrantedLicence.ServerKey, sent["server_key"]);
        }

        [Fact]
        public async Task GetChatConversationsPostsTheUserAndGivesTheMessages()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // last_id is echoed as id and username as text.
            licence.Api.On("/get-user-messages", request => Reply(Message(request.Form["last_id"], request.Form["username"])));

            // Argument order is username, limit, last_id, first_id. For example, "30" comes back
            // as id and "3" goes out as first_id.
            var (apiStatus, respond) = await RequestsAsync.Chat.GetChatConversationsAsync("ann", "10", "30", "3");

            Assert.Equal(200, apiStatus);
            var data = Assert.IsType<MessageDataObject>(respond).Data;
            Assert.Equal(new[] { "30", "ann" }, new[] { (string)data["id"], (string)data["text"] });
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(new[] { "3", "10" }, new[] { sent["first_id"], sent["limit"] });
            Assert.Equal(GrantedLicence.ServerKey, sent["server_key"]);
        }

        [Fact]
        public async Task GetChatConversationByLastIdPostsTheIdAndGivesTheMessages()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // This form key is camel case (lastMessageId), unlike the snake_case keys of the other
            // calls.
            licence.Api.On("/get-users-list-after-id", request => Reply(Message(request.Form["lastMessageId"], "After")));

            (int apiStatus, object resultApi) = await RequestsAsync.Chat.GetChatConversationByLastIdAsync("12");

            Assert.Equal(200, apiStatus);
            Assert.Equal("12", (string)Assert.IsType<MessageDataObject>(resultApi).Data["id"]);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(GrantedLicence.AccessToken, sent["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, sent["hash"]);
        }

        [Fact]
        public async Task UpdateMessagePostsTheEditAndGivesTheMessages()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // This reply's data is an array: the edited message first, then another. It is parsed
            // into a list whose items expose a Fields dictionary.
            licence.Api.On("/update-message-protocols", request => Reply("[" + Message(request.Form["message_id"], request.Form["text"]) + "," + Message("9", "Old") + "]"));

            (int apiStatus, object resultApi) = await RequestsAsync.Chat.UpdateMessageAsync("4", "Edited", "8", "7");

            Assert.Equal(200, apiStatus);
            var messages = Assert.IsType<GetChatConversationsObject>(resultApi).Data;
            Assert.Equal(new[] { "8", "Edited", "9" }, new[] { (string)messages[0].Fields["id"], (string)messages[0].Fields["text"], (string)messages[1].Fields["id"] });
            var sent = Assert.Single(licence.Api.Requests).Form;
            // Arguments map in order to id, text, message_id and recipient_id.
            Assert.Equal(new[] { "4", "Edited", "8", "7" }, new[] { sent["id"], sent["text"], sent["message_id"], sent["recipient_id"] });
            Assert.Equal(GrantedLicence.ServerKey, sent["hash"]);
        }

        [Fact]
        public async Task DeleteMessagesPostsTheIdAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // Delete replies carry only a message, no data, so they parse as a MessageObject.
            licence.Api.On("/delete-messages", request => "{\"api_status\":\"200\",\"message\":\"Message " + request.Form["post_id"] + " deleted\"}");

            var (apiStatus, respond) = await RequestsAsync.Chat.DeleteMessagesAsync("15");

            Assert.Equal(200, apiStatus);
            Assert.Equal("Message 15 deleted", Assert.IsType<MessageObject>(respond).Message);
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["server_key"]);
        }

        [Fact]
        public async Task DeleteChatPostsTheUserAndGivesTheMessage()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/delete-chat", request => "{\"api_status\":\"200\",\"message\":\"Chat with " + request.Form["user_id"] + " deleted\"}");

            var (apiStatus, respond) = await RequestsAsync.Chat.DeleteChatAsync("7");

            Assert.Equal(200, apiStatus);
            Assert.Equal("Chat with 7 deleted", Assert.IsType<MessageObject>(respond).Message);
            Assert.Equal(GrantedLicence.ServerKey, Assert.Single(licence.Api.Requests).Form["server_key"]);
        }

        [Fact]
        public async Task DeleteConversationPostsTheRecipientAndGivesTheConversation()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // DeleteConversationAsync posts to the same path as SendMessageAsync. Only
            // recipient_id is echoed back.
            licence.Api.On("/message-protocols", request => Reply(Message(request.Form["recipient_id"], "Deleted")));

            (int apiStatus, object resultApi) = await RequestsAsync.Chat.DeleteConversationAsync("7");

            Assert.Equal(200, apiStatus);
            Assert.Equal("7", (string)Assert.IsType<MessageDataObject>(resultApi).Data["id"]);
            var sent = Assert.Single(licence.Api.Requests).Form;
            Assert.Equal(GrantedLicence.AccessToken, sent["access_token"]);
            Assert.Equal(GrantedLicence.ServerKey, sent["hash"]);
        }

        [Fact]
        public async Task UnpurchasedAppSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // With IsPurchased false, the call returns 404 with a plain string. The empty request
            // list shows the check runs before anything is sent.
            RetryState.PurchaseState.IsPurchased = false;

            var (apiStatus, respond) = await RequestsAsync.Chat.DeleteChatAsync("7");

            Assert.Equal(404, apiStatus);
            Assert.Equal("Error: Check your network connection and try again.", respond);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task ChatSwitchedOffSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // ShowChatBox is static. The finally block sets it back to true so later tests still
            // reach the network.
            AppSettings.ShowChatBox = false;
            try
            {
                var (apiStatus, respond) = await RequestsAsync.Chat.DeleteMessagesAsync("15");

                Assert.Equal(404, apiStatus);
                Assert.Equal("Error: Chat is switched off in this app.", respond);
                Assert.Empty(licence.Api.Requests);
            }
            finally
            {
                AppSettings.ShowChatBox = true;
            }
        }

        [Fact]
        public async Task RefusedCallGivesTheServersError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // The server's own 400 is passed through as apiStatus, with the body parsed as an
            // ErrorObject rather than mapped to 404.
            licence.Api.On("/update-message-protocols", request => "{\"api_status\":\"400\",\"status\":\"400\",\"error\":\"Message not found\"}");

            (int apiStatus, object resultApi) = await RequestsAsync.Chat.UpdateMessageAsync("4", "Edited", "99", "7");

            Assert.Equal(400, apiStatus);
            Assert.Equal("Message not found", Assert.IsType<ErrorObject>(resultApi).Error);
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesAnError()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // A body that isn't JSON yields 404 and a string starting "Error: ".
            licence.Api.On("/get-user-messages", request => "<html>busy</html>");

            // Only the username is given; the other arguments take their defaults.
            var (apiStatus, respond) = await RequestsAsync.Chat.GetChatConversationsAsync("ann");

            Assert.Equal(404, apiStatus);
            Assert.StartsWith("Error: ", Assert.IsType<string>(respond));
        }

        [Fact]
        public async Task SendMessageWithoutKeyRefusesAndSendsNothing()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            // With EncodedKey emptied, SendMessageAsync returns 400 with the exception as the
            // result object instead of throwing, and posts nothing.
            PurchaseVerifier.EncodedKey = "";

            (int apiStatus, object resultApi) = await RequestsAsync.Chat.SendMessageAsync("7", "Hello", "", "");

            Assert.Equal(400, apiStatus);
            Assert.IsType<UnauthorizedAccessException>(resultApi);
            Assert.Empty(licence.Api.Requests);
        }

        [Fact]
        public async Task SendMessageGivesTheBareErrorOfAReplyThatIsNotJson()
        {
            await using var licence = await GrantedLicence.BeginAsync();
            licence.Api.On("/message-protocols", request => "<html>busy</html>");

            (int apiStatus, object resultApi) = await RequestsAsync.Chat.SendMessageAsync("7", "Hello", "", "");

            Assert.Equal(404, apiStatus);
            // For SendMessageAsync, a non-JSON reply still gives 404, but the text has no "Error:
            // " prefix, unlike GetChatConversationsAsync.
            Assert.DoesNotContain("Error: ", Assert.IsType<string>(resultApi));
        }
    }
}
