/*
 * Currency codes, with a single member whose value is 192.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum CurrencyEnum
    {
        UsDollar = 192
    }
}
