/*
 * Policy statuses where Unknown is 0, and the rest are explicit codes.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum PolicyStatusEnum
    {
        Unknown = 0,
        Active = 96005,
        Renewed = 96006,
        Lapsed = 96007,
        Grace = 96008,
        PendingByPayment = 97023
    }
}
