using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.User
{
    /// <summary>
    /// The reply of the upgrade-membership call: the data the server gives back.
    /// </summary>
    public class UpgradeMembershipObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
