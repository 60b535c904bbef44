/*
 * Member status codes with explicit values, shared in part with MemberStatusEnum. InvalidData is
 * 0, and the others are five-digit codes.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum MemberStatus
    {
        InvalidData = 0,
        ApprovedBySystem = 95001,
        RejectedBySystem = 95002,
        PendingBySystem = 95003,
        ApprovedByUnderwriting = 95004,
        PendingbyInclusionReview = 95009,
        /// <summary>
        /// These two codes sit in the 97000 range while the rest are 95000 codes, and declaration
        /// order does not follow numeric order.
        /// </summary>
        RejectedByUnderwriting = 97014,
        PendingByUnderwriting = 97013,
        OverwrittenByUnderwriting = 95005,
        Active = 95006,
        Deleted = 95007,
        Canceled = 95008,
        Transferred = 95010
    }
}
