/*
 * Payment origins with implicit numbering from Unknown at 0, so Mobile is 9 and MonerisRecurrent
 * is 10.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum PaymentOriginatorEnum
    {
        Unknown,
        Renlevel,
        AgentPortal,
        ApplicantPortal,
        MemberDirect,
        CbossRecurrent,
        CenPosRecurrent,
        ClaimToPremium,
        FirstDataRecurrent,
        Mobile,
        MonerisRecurrent
    }
}
