/*
 * Contact kinds numbered 1 to 8, with Phone2 at 7 and Email2 at 8, after the others.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum ContactTypeEnum
    {
        Phone1 = 1,
        Fax,
        Email1,
        PreAuthorization,
        PatientServices,
        WhatsApp,
        Phone2,
        Email2
    }
}
