namespace DeepSoundClient
{
    /// <summary>
    /// Ids of the library's Android resources (Resources/values/strings.xml).
    /// </summary>
    public partial class ResourceConstant
    {
        public partial class Id
        {
            /// <summary>
            /// Both classes hold const fields, so any assembly built against them keeps the old
            /// value until it is rebuilt; change a value only together with the resource it names.
            /// </summary>
            public const int noti_critical_account_text = 0x7f0b0001;
            public const int noti_critical_APIV3System_text = 0x7f0b0002;
        }

        public partial class String
        {
            /// <summary>
            /// Each string takes the next id in sequence, and no two entries may share one, since a
            /// lookup by id could not tell them apart; a new string takes the next free id after
            /// the last.
            /// </summary>
            public const int Lbl_Error_Exception = 0x7f0c0001;
            public const int Lbl_Error_Network = 0x7f0c0002;
            public const int Lbl_Error_TripleDesAppServiceProvider = 0x7f0c0003;
            public const int Lbl_Error_AllowInternet = 0x7f0c0004;
            public const int Lbl_Error_AUTHENTICATION = 0x7f0c0005;
            public const int Lbl_Error_is_empty_API_KEY = 0x7f0c0006;
            public const int Lbl_Error_request = 0x7f0c0007;
            public const int Lbl_Error_ShowChatBox = 0x7f0c0008;
            public const int Lbl_CheckYourInternetConnection = 0x7f0c0009;
            public const int Lbl_SomeThingWentWrong = 0x7f0c000a;
            public const int Lbl_lang = 0x7f0c000b;
            public const int Lbl_Error = 0x7f0c000c;
            public const int Lbl_Error_CheckCurrencyUser = 0x7f0c000d;
            public const int Lbl_You_are_not = 0x7f0c000e;
            public const int Lbl_error_occurred = 0x7f0c000f;
            public const int Lbl_keyAppMissing = 0x7f0c0010;
            public const int Lbl_No_Internet_Connection = 0x7f0c0011;
            public const int Lbl_AppVersion_Not_Correct = 0x7f0c0012;
            public const int Lbl_There_was_an_error_processing_your_request = 0x7f0c0013;
            public const int Lbl_Please_login_first = 0x7f0c0014;
            public const int Lbl_CreateProduct_Failed = 0x7f0c0015;
            public const int Lbl_UpdateProduct_Failed = 0x7f0c0016;
            public const int Lbl_DeleteProduct_Failed = 0x7f0c0017;
            public const int Lbl_AddToCart_Failed = 0x7f0c0018;
            public const int Lbl_SessionNotfound = 0x7f0c0019;
            public const int Lbl_AccessTokenNull_Error = 0x7f0c001a;
            public const int Lbl_Access_Token = 0x7f0c001b;
            public const int Lbl_Action = 0x7f0c001c;
            public const int Lbl_Operationkey = 0x7f0c001d;
            public const int Lbl_Access_file = 0x7f0c001e;
            public const int Lbl_Authorization = 0x7f0c001f;
            public const int Lbl_Status = 0x7f0c0020;
            public const int Lbl_200 = 0x7f0c0021;
        }
    }

    /// <summary>
    /// The same ids under the name that the calls read them by (Resource.String.*).
    /// </summary>
    public partial class Resource : ResourceConstant
    {
    }
}
