/*
 * Maps one group JSON object to and from GroupClass through Newtonsoft.Json, with one property for
 * each key named in its JsonProperty attribute. Most fields keep the JSON value as text. IsOwner
 * and Members are value types, so on read a missing or null key leaves them at false and 0, the
 * same way strings are left null.
 */
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.BriteRio
{
    /// <summary>
    /// The class only holds data and does no checking: any combination of fields, including all of
    /// them empty, is accepted as read.
    /// </summary>
    public class GroupClass
    {
        private string _id;
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id
        {
            get => _id;
            set => _id = value;
        }

        private string _userId;
        [JsonProperty("user_id", NullValueHandling = NullValueHandling.Ignore)]
        public string UserId
        {
            get => _userId;
            set => _userId = value;
        }

        /// <summary>
        /// "group_name" and "name" are separate keys mapped to separate properties; neither is
        /// filled from the other.
        /// </summary>
        private string _groupName;
        [JsonProperty("group_name", NullValueHandling = NullValueHandling.Ignore)]
        public string GroupName
        {
            get => _groupName;
            set => _groupName = value;
        }

        private string _groupTitle;
        [JsonProperty("group_title", NullValueHandling = NullValueHandling.Ignore)]
        public string GroupTitle
        {
            get => _groupTitle;
            set => _groupTitle = value;
        }

        private string _avatar;
        [JsonProperty("avatar", NullValueHandling = NullValueHandling.Ignore)]
        public string Avatar
        {
            get => _avatar;
            set => _avatar = value;
        }

        private string _cover;
        [JsonProperty("cover", NullValueHandling = NullValueHandling.Ignore)]
        public string Cover
        {
            get => _cover;
            set => _cover = value;
        }

        private string _about;
        [JsonProperty("about", NullValueHandling = NullValueHandling.Ignore)]
        public string About
        {
            get => _about;
            set => _about = value;
        }

        private string _category;
        [JsonProperty("category", NullValueHandling = NullValueHandling.Ignore)]
        public string Category
        {
            get => _category;
            set => _category = value;
        }

        private string _privacy;
        [JsonProperty("privacy", NullValueHandling = NullValueHandling.Ignore)]
        public string Privacy
        {
            get => _privacy;
            set => _privacy = value;
        }

        private string _joinPrivacy;
        [JsonProperty("join_privacy", NullValueHandling = NullValueHandling.Ignore)]
        public string JoinPrivacy
        {
            get => _joinPrivacy;
            set => _joinPrivacy = value;
        }

        private string _active;
        [JsonProperty("active", NullValueHandling = NullValueHandling.Ignore)]
        public string Active
        {
            get => _active;
            set => _active = value;
        }

        /// <summary>
        /// Kept as the raw string from the JSON; no date or time conversion is done here.
        /// </summary>
        private string _registered;
        [JsonProperty("registered", NullValueHandling = NullValueHandling.Ignore)]
        public string Registered
        {
            get => _registered;
            set => _registered = value;
        }

        /// <summary>
        /// GroupId is distinct from Id and is read from its own "group_id" key, so a payload may
        /// fill one and leave the other null.
        /// </summary>
        private string _groupId;
        [JsonProperty("group_id", NullValueHandling = NullValueHandling.Ignore)]
        public string GroupId
        {
            get => _groupId;
            set => _groupId = value;
        }

        /// <summary>
        /// Stored exactly as received, with no parsing or validation of the address.
        /// </summary>
        private string _url;
        [JsonProperty("url", NullValueHandling = NullValueHandling.Ignore)]
        public string Url
        {
            get => _url;
            set => _url = value;
        }

        private string _name;
        [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        private string _categoryId;
        [JsonProperty("category_id", NullValueHandling = NullValueHandling.Ignore)]
        public string CategoryId
        {
            get => _categoryId;
            set => _categoryId = value;
        }

        private string _type;
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type
        {
            get => _type;
            set => _type = value;
        }

        private string _username;
        [JsonProperty("username", NullValueHandling = NullValueHandling.Ignore)]
        public string Username
        {
            get => _username;
            set => _username = value;
        }

        /// <summary>
        /// IsJoined is text while IsOwner is a bool, so callers compare this one against strings
        /// rather than testing it as a flag.
        /// </summary>
        private string _isJoined;
        [JsonProperty("is_joined", NullValueHandling = NullValueHandling.Ignore)]
        public string IsJoined
        {
            get => _isJoined;
            set => _isJoined = value;
        }

        /// <summary>
        /// A bool can never be null, so the Ignore setting never drops it on write: an unset owner
        /// flag is written as "is_owner": false.
        /// </summary>
        private bool _isOwner;
        [JsonProperty("is_owner", NullValueHandling = NullValueHandling.Ignore)]
        public bool IsOwner
        {
            get => _isOwner;
            set => _isOwner = value;
        }

        /// <summary>
        /// An int, unlike the string fields: Json.NET converts a numeric string such as "12" to 12,
        /// but non-numeric text makes deserialization throw. On write, 0 is always emitted because
        /// an int is never null.
        /// </summary>
        private int _members;
        [JsonProperty("members", NullValueHandling = NullValueHandling.Ignore)]
        public int Members
        {
            get => _members;
            set => _members = value;
        }
    }
}
