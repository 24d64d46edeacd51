/*
 * Maps JSON records to and from objects through Newtonsoft.Json. FamilyObject holds string fields
 * and a nested UserDataObject, Details holds seven counts, and DetailsUnion carries a boolean, an
 * untyped array or a Details object. On read, DetailsUnionJsonConverter picks the union member
 * from the kind of the current JSON token. On write, it emits the first member that is set,
 * checking Bool, then the array, then Details. Every mapped property uses
 * NullValueHandling.Ignore, so null values are left out of written JSON and JSON nulls are skipped
 * on read.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.BriteRio
{
    /// <summary>
    /// Every field here is a string, so Json.NET turns a JSON number under one of these keys into
    /// its text form, and no parsing of ids or flags happens in this class.
    /// </summary>
    public class FamilyObject
    {
        private string _id;
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id
        {
            get => _id;
            set => _id = value;
        }

        private string _memberId;
        [JsonProperty("member_id", NullValueHandling = NullValueHandling.Ignore)]
        public string MemberId
        {
            get => _memberId;
            set => _memberId = value;
        }

        private string _member;
        [JsonProperty("member", NullValueHandling = NullValueHandling.Ignore)]
        public string Member
        {
            get => _member;
            set => _member = value;
        }

        private string _active;
        [JsonProperty("active", NullValueHandling = NullValueHandling.Ignore)]
        public string Active
        {
            get => _active;
            set => _active = value;
        }

        private string _userId;
        [JsonProperty("user_id", NullValueHandling = NullValueHandling.Ignore)]
        public string UserId
        {
            get => _userId;
            set => _userId = value;
        }

        private string _requesting;
        [JsonProperty("requesting", NullValueHandling = NullValueHandling.Ignore)]
        public string Requesting
        {
            get => _requesting;
            set => _requesting = value;
        }

        /// <summary>
        /// The nested object is read with UserDataObject's own mappings; an absent or null
        /// "user_data" key leaves this null.
        /// </summary>
        private UserDataObject _userData;
        [JsonProperty("user_data", NullValueHandling = NullValueHandling.Ignore)]
        public UserDataObject UserData
        {
            get => _userData;
            set => _userData = value;
        }

        private string _type;
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type
        {
            get => _type;
            set => _type = value;
        }
    }

    /// <summary>
    /// Each implicit operator fills exactly one member, so assigning a bool, a List&lt;object&gt;
    /// or a Details to a DetailsUnion gives a union with the other two left null; a default union
    /// has all three null.
    /// </summary>
    public struct DetailsUnion
    {
        /// <summary>
        /// Nullable so that null can mean "not this case" while false stays a real value.
        /// </summary>
        public bool? Bool;
        public List<object> AnythingArray;
        public Details DetailsClass;

        public static implicit operator DetailsUnion(bool @bool) => new DetailsUnion { Bool = @bool };
        public static implicit operator DetailsUnion(List<object> anythingArray) => new DetailsUnion { AnythingArray = anythingArray };
        public static implicit operator DetailsUnion(Details detailsClass) => new DetailsUnion { DetailsClass = detailsClass };
    }

    public class Details
    {
        private string _postCount;
        [JsonProperty("post_count", NullValueHandling = NullValueHandling.Ignore)]
        public string PostCount
        {
            get => _postCount;
            set => _postCount = value;
        }

        private string _albumCount;
        [JsonProperty("album_count", NullValueHandling = NullValueHandling.Ignore)]
        public string AlbumCount
        {
            get => _albumCount;
            set => _albumCount = value;
        }

        private string _followingCount;
        [JsonProperty("following_count", NullValueHandling = NullValueHandling.Ignore)]
        public string FollowingCount
        {
            get => _followingCount;
            set => _followingCount = value;
        }

        private string _followersCount;
        [JsonProperty("followers_count", NullValueHandling = NullValueHandling.Ignore)]
        public string FollowersCount
        {
            get => _followersCount;
            set => _followersCount = value;
        }

        private string _groupsCount;
        [JsonProperty("groups_count", NullValueHandling = NullValueHandling.Ignore)]
        public string GroupsCount
        {
            get => _groupsCount;
            set => _groupsCount = value;
        }

        private string _likesCount;
        [JsonProperty("likes_count", NullValueHandling = NullValueHandling.Ignore)]
        public string LikesCount
        {
            get => _likesCount;
            set => _likesCount = value;
        }

        private string _mutualFriendsCount;
        [JsonProperty("mutual_friends_count", NullValueHandling = NullValueHandling.Ignore)]
        public string MutualFriendsCount
        {
            get => _mutualFriendsCount;
            set => _mutualFriendsCount = value;
        }
    }

    internal class DetailsUnionJsonConverter : JsonConverter
    {
        /// <summary>
        /// Both the plain and the nullable union type are accepted, so one converter instance
        /// serves fields of either type.
        /// </summary>
        public override bool CanConvert(System.Type objectType) => objectType == typeof(DetailsUnion) || objectType == typeof(DetailsUnion?);
        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The token kind alone decides the member: true or false becomes Bool, "{" becomes
            // Details, and "[" becomes a List<object> of whatever the array holds.
            switch (reader.TokenType)
            {
                case JsonToken.Boolean:
                    var boolValue = serializer.Deserialize<bool>(reader);
                    // Starting from default keeps the two members that are not chosen null, which
                    // is what WriteJson relies on to find the set member.
                    DetailsUnion union = default;
                    union.Bool = boolValue;
                    return union;
                case JsonToken.StartObject:
                    var objectValue = serializer.Deserialize<Details>(reader);
                    union = default;
                    union.DetailsClass = objectValue;
                    return union;
                case JsonToken.StartArray:
                    var arrayValue = serializer.Deserialize<List<object>>(reader);
                    union = default;
                    union.AnythingArray = arrayValue;
                    return union;
            }

            // Any token not handled above, such as a JSON null, number or string, ends here, and
            // the exception aborts the surrounding deserialization.
            throw new System.Exception("");
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            // Unboxing copies the struct, so the assignment in the fallback branch below changes
            // only this local copy, never the caller's value.
            var value = (DetailsUnion)untypedValue;
            // Bool is tested first, so a union holding false writes false instead of falling
            // through, and a union with several members set writes only its boolean.
            if (value.Bool != null)
            {
                serializer.Serialize(writer, value.Bool.Value);
                return;
            }

            if (value.AnythingArray != null)
            {
                serializer.Serialize(writer, value.AnythingArray);
            }
            else if (value.DetailsClass != null)
            {
                serializer.Serialize(writer, value.DetailsClass);
            }
            else
            {
                // With nothing set, a fresh Details is written; all its properties are null and
                // ignored, so the output is an empty object "{}".
                value.DetailsClass = new Details();
                serializer.Serialize(writer, value.DetailsClass);
            }
        }

        /// <summary>
        /// The converter keeps no state, so this one shared instance can be registered wherever the
        /// union type appears.
        /// </summary>
        public static readonly DetailsUnionJsonConverter Singleton = new DetailsUnionJsonConverter();
    }
}
