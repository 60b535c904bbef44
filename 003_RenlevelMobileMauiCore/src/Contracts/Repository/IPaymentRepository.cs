/*
 * Data-access contract for payments: stored tokens per policy and member, card tokens from two
 * processors, submitting, processing and status checks, saving tokens, card BIN lookup, and the BZ
 * calls for Pix QR codes and status, countries, states and user creation.
 */
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.Payment;

namespace Renlevel.Mobile.MauiCore.Contracts.Repository
{
    public interface IPaymentRepository
    {
        Task<List<PaymentTokenModel>> GetPaymentTokens(int policyId, int memberId);

        Task<Dictionary<string, string>> GetFDPaymentSession(PaymentRequest request);

        Task<PaymentResponse> GetFirstDataCardPaymentToken(PaymentRequest paymentInfo);

        /// <summary>
        /// The only synchronous member here; the caller gets the PaymentResponse directly, unlike
        /// the Task-returning FirstData version.
        /// </summary>
        PaymentResponse GetMonerisCardPaymentToken(PaymentRequest paymentInfo);

        Task<PaymentResponse> SubmitPayment(PaymentRequest paymentInfo);

        /// <summary>
        /// ProcessPayment, CheckTransactionStatus and CheckBINInfo return object, so callers must
        /// know what type to cast the result to.
        /// </summary>
        Task<object> ProcessPayment(PaymentRequest paymentInfo);

        Task<object> CheckTransactionStatus(string reference);

        Task<PaymentResponse> SaveToken(PaymentRequest tokenInfo);

        Task<object> CheckBINInfo(string cardNumber);

        Task<BZPixModel> GetPixQRCode(string reference, string cpf, decimal amount, string quotationId = null);

        Task<BZPixStatusModel> GetPixStatus(string pixUUId);

        Task<BZCountryResponse> GetBZCountries();

        Task<BZStateResponse> GetBZStates();

        Task<BZCreateUserModelResponse> CreateBZUser(BZCreateUserModelRequest user);
    }
}
