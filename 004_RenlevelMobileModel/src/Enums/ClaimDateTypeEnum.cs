/*
 * Claim date kinds, numbered 1 to 5 from DateOfService through SubmissionDate.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum ClaimDateTypeEnum
    {
        DateOfService = 1,
        ProcessDate,
        PaymentDate,
        ReceivedDate,
        SubmissionDate
    }
}
