/*
 * Receipt breakdown nested inside BZQuotationModel; every field, quantities included, is a string
 * taken as-is from the JSON.
 */
using Newtonsoft.Json;

namespace Renlevel.Mobile.Model.Model
{
    public class BZReceiptModel : BaseModel
    {
        [JsonProperty("FGNquantity")]
        public string FGNquantity { get; set; }

        [JsonProperty("BRLquantity")]
        public string BRLquantity { get; set; }

        [JsonProperty("iof")]
        public string IOF { get; set; }

        /// <summary>
        /// "fees" and "fee" are separate keys, each bound to its own property.
        /// </summary>
        [JsonProperty("fees")]
        public string Fees { get; set; }

        [JsonProperty("fee")]
        public string Fee { get; set; }
    }
}
