namespace Renlevel.Mobile.Model.Enums
{
    /// <summary>
    /// Numbered from 1 in order; new members belong at the end.
    /// </summary>
    public enum ContactTypeEnum
    {
        Phone = 1,
        Fax,
        Email,
        PreAuthorization,
        PatientServices,
        WhatsApp
    }
}
