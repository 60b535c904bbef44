/*
 * Currency descriptor with two display forms: CurrencyText gives "code - name" and ToString gives
 * "name (symbol)".
 */
namespace Renlevel.Mobile.Model.Model
{
    public class Currency
    {
        public string CurrencyName { get; set; }

        public string CurrencySymbol { get; set; }

        public string CurrencyCode { get; set; }

        public int CurrencyId { get; set; }

        public string CurrencyText
        {
            get
            {
                // With code "USD", name "Dollar" and symbol "$" this yields "USD - Dollar", and
                // ToString yields "Dollar ($)"; a null part shows as empty text.
                return $"{CurrencyCode} - {CurrencyName}";
            }
        }

        public override string ToString()
        {
            return $"{CurrencyName} ({CurrencySymbol})";
        }
    }
}
