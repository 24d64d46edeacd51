using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Common
{
    /// <summary>
    /// The reply of the withdrawals call: a page of the user's withdrawal requests.
    /// </summary>
    public class GetWithdrawalsList
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
