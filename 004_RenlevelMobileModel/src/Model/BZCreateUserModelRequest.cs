/*
 * Request body for creating a user, serialized with Newtonsoft.Json under the keys given in its
 * attributes; it nests a BZAddress and a BZOptin.
 */
using Newtonsoft.Json;

namespace Renlevel.Mobile.Model.Model
{
    public class BZCreateUserModelRequest : BaseModel
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The C# name CPF serializes under the key "nameCPF", so JSON sent or read uses that key,
        /// not "CPF".
        /// </summary>
        [JsonProperty("nameCPF")]
        public string CPF { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// The setter is internal, so code outside this assembly can read Document but cannot
        /// assign it.
        /// </summary>
        [JsonProperty("document")]
        public string Document { get; internal set; }

        [JsonProperty("isPendingSerpro")]
        public bool IsPendingSerpro { get; set; }

        [JsonProperty("cellphone")]
        public string Cellphone { get; set; }

        [JsonProperty("cellphoneCountryId")]
        public int CellphoneCountryId { get; set; }

        [JsonProperty("address")]
        public BZAddress Address { get; set; }

        [JsonProperty("optin")]
        public BZOptin Optin { get; set; }

        [JsonProperty("ttl")]
        public int TTL { get; set; }
    }
}
