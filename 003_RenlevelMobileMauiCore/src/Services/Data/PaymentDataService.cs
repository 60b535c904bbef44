/*
 * Payment operations over the injected repository; most methods forward their arguments and return
 * the result unchanged. Two add logic. Card tokenization branches on the request's processor type,
 * and the country lookup pulls one field out of the untyped BIN result. The BZ and Pix methods
 * cover Pix QR codes and their status, country and state lists, and user creation.
 */
using Newtonsoft.Json.Linq;

using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.Payment;

namespace Renlevel.Mobile.MauiCore.Services.Data
{
    /// <summary>
    /// Payments over the repository; the card token goes to Moneris or First Data by the request's
    /// processor.
    /// </summary>
    public class PaymentDataService : IPaymentDataService
    {
        private readonly IPaymentRepository _paymentRepository;

        public PaymentDataService(IPaymentRepository paymentRepository)
        {
            _paymentRepository = paymentRepository;
        }

        /// <summary>
        /// Named for payment methods but served by the repository's GetPaymentTokens, scoped by
        /// policy and member.
        /// </summary>
        public async Task<List<PaymentTokenModel>> GetPaymentMethods(int policyId, int memberId)
        {
            return await _paymentRepository.GetPaymentTokens(policyId, memberId);
        }

        /// <summary>
        /// Returns the First Data session values as a string dictionary, just as the repository
        /// produced them.
        /// </summary>
        public async Task<Dictionary<string, string>> GetFDPaymentSession(PaymentRequest request)
        {
            return await _paymentRepository.GetFDPaymentSession(request);
        }

        /// <summary>
        /// Moneris requests run synchronously in the repository, so they are moved off the caller's
        /// thread; every other processor tokenizes through First Data.
        /// </summary>
        public async Task<PaymentResponse> GetCardPaymentToken(PaymentRequest paymentInfo)
        {
            // ProcessorType is an int, so it is compared with the enum's numeric value. Any other
            // number, 0 included, takes the First Data branch.
            if (paymentInfo.ProcessorType == (int)PaymentProcessorTypeEnum.Moneris)
                return await Task.Run(() => _paymentRepository.GetMonerisCardPaymentToken(paymentInfo));
            return await _paymentRepository.GetFirstDataCardPaymentToken(paymentInfo);
        }

        public async Task<PaymentResponse> SubmitPayment(PaymentRequest paymentInfo)
        {
            return await _paymentRepository.SubmitPayment(paymentInfo);
        }

        /// <summary>
        /// ProcessPayment and CheckTransactionStatus return a plain object, so callers need to cast
        /// the result to whatever the repository produced.
        /// </summary>
        public async Task<object> ProcessPayment(PaymentRequest paymentInfo)
        {
            return await _paymentRepository.ProcessPayment(paymentInfo);
        }

        public async Task<object> CheckTransactionStatus(string reference)
        {
            return await _paymentRepository.CheckTransactionStatus(reference);
        }

        public async Task<PaymentResponse> SaveToken(PaymentRequest tokenInfo)
        {
            return await _paymentRepository.SaveToken(tokenInfo);
        }

        /// <summary>
        /// The country code is the "CountryCode" field of the BIN information.
        /// </summary>
        public async Task<string> GetCountryCode(string cardNumber)
        {
            // When the BIN result is not a JSON object, the as cast yields null, and the method
            // then returns null instead of throwing.
            var binInfo = await _paymentRepository.CheckBINInfo(cardNumber) as JObject;
            // The field match ignores case, so "countryCode" also matches. A missing field also
            // gives null.
            return binInfo?.GetValue("CountryCode", StringComparison.OrdinalIgnoreCase)?.ToString();
        }

        /// <summary>
        /// quotationId is optional and is forwarded as null when omitted.
        /// </summary>
        public async Task<BZPixModel> GetPixQRCode(string reference, string cpf, decimal amount, string quotationId = null)
        {
            return await _paymentRepository.GetPixQRCode(reference, cpf, amount, quotationId);
        }

        public async Task<BZPixStatusModel> GetPixStatus(string pixUUId)
        {
            return await _paymentRepository.GetPixStatus(pixUUId);
        }

        public async Task<BZCountryResponse> GetBZCountries()
        {
            return await _paymentRepository.GetBZCountries();
        }

        public async Task<BZStateResponse> GetBZStates()
        {
            return await _paymentRepository.GetBZStates();
        }

        public async Task<BZCreateUserModelResponse> CreateBZUser(BZCreateUserModelRequest user)
        {
            return await _paymentRepository.CreateBZUser(user);
        }
    }
}
