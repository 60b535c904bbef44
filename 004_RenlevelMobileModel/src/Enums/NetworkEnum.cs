/*
 * Provider networks with explicit codes 12, 14 and 15.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum NetworkEnum
    {
        CentersOfExcellence = 12,
        GalbeRixHospital = 14,
        GalbeRixDoctores = 15
    }
}
