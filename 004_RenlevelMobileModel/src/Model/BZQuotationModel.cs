/*
 * Quotation read from JSON, where amounts stay strings and two BZReceiptModel objects describe the
 * preview receipt and the credit-card case.
 */
using Newtonsoft.Json;

namespace Renlevel.Mobile.Model.Model
{
    public class BZQuotationModel : BaseModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Quote is a string, so any numeric parsing is left to the caller.
        /// </summary>
        [JsonProperty("quote")]
        public string Quote { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("preview_receipt")]
        public BZReceiptModel PreviewReceipt { get; set; }

        [JsonProperty("credit_card")]
        public BZReceiptModel CreditCard { get; set; }

        [JsonProperty("transaction")]
        public string Transaction { get; set; }
    }
}
