/*
 * Domestic carriers: UHC is 1 and Aetna is 2.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum DomesticCarrierEnum
    {
        UHC = 1,
        Aetna
    }
}
