/*
 * Address kinds, numbered 1 to 6 from Residence through CurrentLocation.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum AddressTypeEnum
    {
        Residence = 1,
        Business,
        MailingAddress,
        BillingAddress,
        Other,
        CurrentLocation
    }
}
