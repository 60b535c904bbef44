/*
 * Countries with explicit numeric codes, listed in no numeric order.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum CountryEnum
    {
        Venezuela = 240,
        Bahamas = 16,
        Brazil = 29,
        UnitedStates = 236,
        Ecuador = 64
    }
}
