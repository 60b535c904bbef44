using System.Collections.Generic;
using Newtonsoft.Json;

namespace Renlevel.Mobile.Model.Model
{
    /// <summary>
    /// Answer to BZCreateUserModelRequest; Status 201 means the user was created, otherwise
    /// Errors tells why.
    /// </summary>
    public class BZCreateUserModelResponse : BaseModel
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("errors")]
        public List<BZErrorModel> Errors { get; set; } = new List<BZErrorModel>();
    }
}
