/*
 * Links a policy to a domestic carrier, with a creation time and an optional start and end date
 * for the link.
 */
using System;

namespace Renlevel.Mobile.Model.Model
{
    public class PolicyDomesticCarrier : BaseModel
    {
        public int PolicyId { get; set; }
        public int DomesticCarrierId { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
