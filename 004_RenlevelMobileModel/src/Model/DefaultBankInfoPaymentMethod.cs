/*
 * Combines card fields (number, expiration) and bank account fields (id, number, beneficiary, bank
 * name) with the method's id, code and localized name.
 */
using Renlevel.Mobile.Model.Model.App;

namespace Renlevel.Mobile.Model.Model
{
    public class DefaultBankInfoPaymentMethod : BaseModel
    {
        public int PaymentMethodId { get; set; }

        public string Method { get; set; }
        
        public string CardNumber { get; set; }

        /// <summary>
        /// ExpirationDate is kept as a string, not a DateTime, so its format is whatever was
        /// supplied.
        /// </summary>
        public string ExpirationDate { get; set; }

        public string PaymentMethodCode { get; set; }

        public StringLocalizable NameLocalizable { get; set; }
        
        public int BankAccountId { get; set; }

        public string AccountNumber { get; set; }

        public string Beneficiary { get; set; }

        public string BankName { get; set; }
    }
}
