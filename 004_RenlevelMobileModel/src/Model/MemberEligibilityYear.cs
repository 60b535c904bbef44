using System;

namespace Renlevel.Mobile.Model.Model
{
    /// <summary>
    /// One eligibility period of a member, bounded by StartDate and EndDate.
    /// </summary>
    public class MemberEligibilityYear : BaseModel
    {
        public int MemberEligibilityId { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
