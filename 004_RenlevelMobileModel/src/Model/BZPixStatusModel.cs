/*
 * Status reply for a PIX item, holding pix_id and pix_status as strings.
 */
using Newtonsoft.Json;

namespace Renlevel.Mobile.Model.Model
{
    public class BZPixStatusModel : BaseModel
    {
        public string ExceptionMessage { get; set; }

        /// <summary>
        /// The JSON key is the literal "9853"; the property prefixes it with V only because an
        /// identifier cannot start with a digit.
        /// </summary>
        [JsonProperty("9853")]
        public string V9853 { get; set; }

        [JsonProperty("pix_id")]
        public string PixId { get; set; }

        [JsonProperty("pix_status")]
        public string PixStatus { get; set; }
    }
}
