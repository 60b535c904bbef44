using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Model.Model.Payment;

namespace Renlevel.Mobile.Maui.Platforms.Android.Services
{
    /// <summary>
    /// Android Google Pay service: IsEnabled always returns false, and AuthorizePayment has an
    /// empty body, so calling it has no effect.
    /// </summary>
    public class GooglePayService : IGooglePayService
    {

        public bool IsEnabled()
        {
            return false;
        }

        public void AuthorizePayment(PaymentRequest paymentRequest)
        {
        }
    }
}
