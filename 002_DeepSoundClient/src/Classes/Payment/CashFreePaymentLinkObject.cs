using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Payment
{
    /// <summary>
    /// The reply of a CashFree payment link request: its status, the link, or the reason it was refused.
    /// </summary>
    public class CashFreePaymentLinkObject
    {
        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("paymentLink")] public string PaymentLink { get; set; }

        [JsonProperty("reason")] public string Reason { get; set; }
    }
}
