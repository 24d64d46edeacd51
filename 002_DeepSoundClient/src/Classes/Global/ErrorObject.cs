using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Global
{
    /// <summary>
    /// The reply of a call that the server refused: its status and its error text.
    /// </summary>
    public class ErrorObject
    {
        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("error")] public string Error { get; set; }
    }
}
