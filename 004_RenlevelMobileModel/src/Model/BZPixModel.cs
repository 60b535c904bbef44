/*
 * Result of a PIX call: snake-case JSON keys map to the properties, and a BZQuotationModel is
 * nested under "quotation".
 */
using Newtonsoft.Json;
using System;

namespace Renlevel.Mobile.Model.Model
{
    public class BZPixModel : BaseModel
    {
        /// <summary>
        /// ExceptionMessage and ExceptionData have no JsonProperty attribute, so Newtonsoft maps
        /// them by their own names.
        /// </summary>
        public string ExceptionMessage { get; set; }

        public string ExceptionData { get; set; }

        [JsonProperty("qrcode_content")]
        public string QRCodeContent { get; set; }

        [JsonProperty("pix_id")]
        public int PIXId { get; set; }

        [JsonProperty("pix_uuid")]
        public string PIXUUId { get; set; }

        /// <summary>
        /// ExpireAt is a non-nullable DateTime, so an absent key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("expire_at")]
        public DateTime ExpireAt { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("doc")]
        public string Doc { get; set; }

        [JsonProperty("transaction")]
        public string Transaction { get; set; }

        /// <summary>
        /// The internal setter keeps code outside this assembly from assigning Quotation directly.
        /// </summary>
        [JsonProperty("quotation")]
        public BZQuotationModel Quotation { get; internal set; }
    }
}
