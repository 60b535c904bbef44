/*
 * Claim file kinds: Bill is 1 and MedicalRecord is 2.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum ClaimFileTypeEnum
    {
        Bill = 1,
        MedicalRecord
    }
}
