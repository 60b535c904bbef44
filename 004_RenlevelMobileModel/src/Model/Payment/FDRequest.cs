/*
 * Request body that nests card, check and billing-address payloads beside method, amount and
 * currency strings, with the amount as text.
 */
namespace Renlevel.Mobile.Model.Model.Payment
{
    public class FDRequest 
    {
        /// <summary>
        /// Only the billing address is created up front, so its fields can be set directly.
        /// credit_card and tele_check stay null until assigned.
        /// </summary>
        public FDRequest()
        {
            billing_address = new FDAddress();
        }
        public string method { get; set; }
        public string merchant_ref { get; set; }
        public string transaction_type { get; set; }
        public string amount { get; set; }
        public string currency_code { get; set; }
        public string issuer { get; set; }
        public int policyPaymentType { get; set; }
        public FDCreditCard credit_card { get; set; }
        
        public FDTeleCheck tele_check { get; set; }
        public FDAddress billing_address { get; set; }
        
    }
}
