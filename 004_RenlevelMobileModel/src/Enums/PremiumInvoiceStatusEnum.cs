/*
 * Premium invoice statuses with explicit codes, leaving gaps between Cancelled and Paid.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum PremiumInvoiceStatusEnum
    {
        Open = 93001,
        Cancelled = 93002,
        Paid = 93006,
        Sent = 93007
    }
}
