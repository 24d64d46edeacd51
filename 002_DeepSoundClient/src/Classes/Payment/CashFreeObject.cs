using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Payment
{
    /// <summary>
    /// The reply of a CashFree order: its status, the order's fields and the payment link added to it.
    /// </summary>
    public class CashFreeObject
    {
        [JsonProperty("status")] public int Status { get; set; }

        [JsonProperty("app_id")] public string AppId { get; set; }

        [JsonProperty("order_id")] public string OrderId { get; set; }

        [JsonProperty("order_amount")] public string OrderAmount { get; set; }

        [JsonProperty("customer_name")] public string CustomerName { get; set; }

        [JsonProperty("customer_email")] public string CustomerEmail { get; set; }

        [JsonProperty("customer_phone")] public string CustomerPhone { get; set; }

        [JsonProperty("return_url")] public string ReturnUrl { get; set; }

        [JsonProperty("notify_url")] public string NotifyUrl { get; set; }

        [JsonProperty("signature")] public string Signature { get; set; }

        [JsonProperty("json_form")] public string JsonForm { get; set; }
    }
}
