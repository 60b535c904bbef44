/*
 * Records whether an opt-in was accepted, together with a client IP string, as "ipClient" and
 * "accepted".
 */
using Newtonsoft.Json;

namespace Renlevel.Mobile.Model.Model
{
    public class BZOptin : BaseModel
    {
        [JsonProperty("ipClient")]
        public string IPClient { get; set; }

        [JsonProperty("accepted")]
        public bool Accepted { get; set; }
    }
}
