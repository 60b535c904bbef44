/*
 * Telemedicine call results: Error is -1, Ok is 0 and MissCpf is 1.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum TeleMedicineResultEnum
    {
        Error = -1,
        Ok = 0,
        MissCpf = 1
    }
}
