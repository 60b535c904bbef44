/*
 * Payment calls for callers, following IPaymentRepository but with some members renamed or
 * reshaped.
 */
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.Payment;

namespace Renlevel.Mobile.MauiCore.Contracts.Services
{
    public interface IPaymentDataService
    {
        /// <summary>
        /// Same parameters and result type as the repository's GetPaymentTokens.
        /// </summary>
        Task<List<PaymentTokenModel>> GetPaymentMethods(int policyId, int memberId);

        Task<Dictionary<string, string>> GetFDPaymentSession(PaymentRequest request);

        /// <summary>
        /// One async call here, where the repository has a FirstData version and a synchronous
        /// Moneris one.
        /// </summary>
        Task<PaymentResponse> GetCardPaymentToken(PaymentRequest paymentInfo);

        Task<PaymentResponse> SubmitPayment(PaymentRequest paymentInfo);

        Task<object> ProcessPayment(PaymentRequest paymentInfo);

        Task<object> CheckTransactionStatus(string reference);

        Task<PaymentResponse> SaveToken(PaymentRequest tokenInfo);

        /// <summary>
        /// Takes a card number like the repository's CheckBINInfo, but returns a string instead of
        /// object.
        /// </summary>
        Task<string> GetCountryCode(string cardNumber);

        Task<BZPixModel> GetPixQRCode(string reference, string cpf, decimal amount, string quotationId = null);

        Task<BZPixStatusModel> GetPixStatus(string pixUUId);

        Task<BZCountryResponse> GetBZCountries();

        Task<BZStateResponse> GetBZStates();

        Task<BZCreateUserModelResponse> CreateBZUser(BZCreateUserModelRequest user);
    }
}
