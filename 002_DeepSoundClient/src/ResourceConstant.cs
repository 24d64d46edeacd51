namespace DeepSoundClient
{
    /// <summary>
    /// Ids of the library's Android resources (Resources/values/strings.xml).
    /// </summary>
    public partial class ResourceConstant
    {
        public partial class Id
        {
            public const int noti_critical_account_text = 0x7f0b0001;
            public const int noti_critical_APIV3System_text = 0x7f0b0002;
        }
    }
}
