/*
 * Contract to check that Google Pay is enabled and to authorize a PaymentRequest with it.
 */
using Renlevel.Mobile.Model.Model.Payment;

namespace Renlevel.Mobile.Maui.Contracts.Services
{
    public interface IGooglePayService
    {
        bool IsEnabled();

        void AuthorizePayment(PaymentRequest paymentRequest);
    }
}
