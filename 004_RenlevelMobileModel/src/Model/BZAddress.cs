/*
 * Carries a postal address as JSON, with each property bound by Newtonsoft.Json to the camel-case
 * key in its attribute; BZCreateUserModelRequest nests it under "address".
 */
using Newtonsoft.Json;

namespace Renlevel.Mobile.Model.Model
{
    public class BZAddress : BaseModel
    {
        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("complement")]
        public string Complement { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("district")]
        public string District { get; set; }

        /// <summary>
        /// Unlike the other fields this is a non-nullable int, so an absent key leaves it at 0.
        /// </summary>
        [JsonProperty("stateId")]
        public int StateId { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }
    }
}
