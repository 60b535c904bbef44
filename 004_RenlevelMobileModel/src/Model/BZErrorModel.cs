/*
 * Error payload with a numeric status and two text fields, read from the JSON keys "status",
 * "error" and "message".
 */
using Newtonsoft.Json;

namespace Renlevel.Mobile.Model.Model
{
    public class BZErrorModel : BaseModel
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
