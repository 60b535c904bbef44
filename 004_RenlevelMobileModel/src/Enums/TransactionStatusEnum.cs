/*
 * Transaction statuses with explicit values 0 to 3, where Approved is the zero value.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum TransactionStatusEnum
    {
        Approved = 0,
        Rejected = 1,
        Failed = 2,
        Pending = 3
    }
}
