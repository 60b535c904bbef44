/*
 * Plain record for a stored payment method, with the card number and expiry kept as strings.
 */
namespace Renlevel.Mobile.Model.Model
{
    public class PaymentMethod : BaseModel
    {
        public int Id { get; set; }
        public string Method { get; set; }
        public string CardNumber { get; set; }
        public string ExpirationDate { get; set; }
    }
}
