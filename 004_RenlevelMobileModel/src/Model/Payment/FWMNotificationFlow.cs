/*
 * Sorts notifications into one list per payment stage. It also has a flag for whether a request
 * was made and one for whether the flow was consolidated.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Renlevel.Mobile.Model.Model.Payment
{
    public class FWMNotificationFlow
    {
        [JsonProperty(PropertyName = "requested")]
        public bool Requested { get; set; }
        [JsonProperty(PropertyName = "initiated")]
        public List<FWMNotification> Initiated { get; set; }
        [JsonProperty(PropertyName = "processed")]
        public List<FWMNotification> Processed { get; set; }
        [JsonProperty(PropertyName = "guaranteed")]
        public List<FWMNotification> Guaranteed { get; set; }
        [JsonProperty(PropertyName = "delivered")]
        public List<FWMNotification> Delivered { get; set; }
        [JsonProperty(PropertyName = "failed")]
        public List<FWMNotification> Failed { get; set; }
        [JsonProperty(PropertyName = "cancelled")]
        public List<FWMNotification> Cancelled { get; set; }
        [JsonProperty(PropertyName = "consolidated")]
        public bool Consolidated { get; set; }

        /// <summary>
        /// Every stage list starts empty rather than null, so callers can Add without checks. Under
        /// Newtonsoft's default object-creation handling, a stage absent from the JSON also stays
        /// an empty list.
        /// </summary>
        public FWMNotificationFlow()
        {
            Initiated = new List<FWMNotification>();
            Processed = new List<FWMNotification>();
            Guaranteed = new List<FWMNotification>();
            Delivered = new List<FWMNotification>();
            Failed = new List<FWMNotification>();
            Cancelled = new List<FWMNotification>();
            Consolidated = false;
        }

    }
    
}
