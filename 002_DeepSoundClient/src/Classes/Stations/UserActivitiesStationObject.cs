using System.Collections.Generic;
using DeepSoundClient.Classes.User;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Stations
{
    /// <summary>
    /// The reply of the user-activities call: the user's activities.
    /// </summary>
    public class UserActivitiesStationObject
    {
        [JsonProperty("data")] public List<ActivityDataObject> Data { get; set; }
    }
}
