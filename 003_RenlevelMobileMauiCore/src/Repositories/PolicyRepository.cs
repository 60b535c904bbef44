/*
 * Fetches policy, agent, invoice, payment, member, document, carrier and telemedicine data, and
 * posts address confirmations and log entries. Each method forwards its arguments to the injected
 * rest service at an address from a UrlConstants instance built in the constructor. Four lookups
 * take the same policyId and policyType pair, all return PolicyDetail and differ only in endpoint.
 * DateTime arguments named from are turned into text with the invariant culture before sending, so
 * the sent value does not depend on the device's regional settings.
 */
using System.Globalization;

using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Utility;

namespace Renlevel.Mobile.MauiCore.Repositories
{
    public class PolicyRepository : IPolicyRepository
    {
        private readonly IRestService _restService;
        private UrlConstants _urlConstants;

        public PolicyRepository(IRestService restService, IAccountInfoService accountInfoService)
        {
            _restService = restService;
            _urlConstants = new UrlConstants(accountInfoService);
        }

        public async Task<PolicyDetail> GetPolicyDetails(int policyId, PolicyTypeEnum policyType)
        {
            return await _restService.GetAsync<PolicyDetail>(_urlConstants.PolicyDetailsUrl, new { policyId, policyType });
        }

        public async Task<PolicyDetail> GetPolicyGeneralInfo(int policyId, PolicyTypeEnum policyType)
        {
            return await _restService.GetAsync<PolicyDetail>(_urlConstants.PolicyGeneralInfoUrl, new { policyId, policyType });
        }

        public async Task<PolicyDetail> GetPolicyContactInfo(int policyId, PolicyTypeEnum policyType)
        {
            return await _restService.GetAsync<PolicyDetail>(_urlConstants.PolicyContactInfoUrl, new { policyId, policyType });
        }

        public async Task<PolicyDetail> GetPolicyPaymentInfo(int policyId, PolicyTypeEnum policyType)
        {
            return await _restService.GetAsync<PolicyDetail>(_urlConstants.PolicyPaymentInfoUrl, new { policyId, policyType });
        }

        public async Task<AgentDetail> GetAgentDetails(int agentId)
        {
            return await _restService.GetAsync<AgentDetail>(_urlConstants.AgentDetailsUrl, new { agentId });
        }
        public async Task<List<InvoiceDetail>> GetInvoiceDetails(int policyId, DateTime from)
        {
            // Invariant formatting gives month/day/year then 24-hour time (MM/dd/yyyy HH:mm:ss)
            // whatever the device culture. The payment and member lookups below do the same.
            return await _restService.GetAsync<List<InvoiceDetail>>(_urlConstants.InvoicesDetailsUrl, new { policyId, from = from.ToString(CultureInfo.InvariantCulture) });
        }

        public async Task<List<PaymentDetail>> GetPaymentDetails(int policyId, DateTime from)
        {
            return await _restService.GetAsync<List<PaymentDetail>>(_urlConstants.PaymentsDetailsUrl, new { policyId, from = from.ToString(CultureInfo.InvariantCulture) });
        }

        public async Task<List<PolicyYear>> GetPolicyYears(int policyId)
        {
            return await _restService.GetAsync<List<PolicyYear>>(_urlConstants.PolicyYearsUrl, new { policyId });
        }

        public async Task<List<DocumentDetail>> GetPolicyDocuments(string policyNumber)
        {
            return await _restService.GetAsync<List<DocumentDetail>>(_urlConstants.PolicyDocumentsUrl, new { policyNumber });
        }

        public async Task<byte[]> GetPolicyDocumentDetail(int documentId)
        {
            // Uses the non-generic GetAsync, which returns the document as a byte array rather
            // than a model.
            return await _restService.GetAsync(_urlConstants.PolicyDocumentDetailUrl, new { documentId });
        }

        public async Task<List<MemberDetail>> GetMembersDetails(int policyId, DateTime from)
        {
            return await _restService.GetAsync<List<MemberDetail>>(_urlConstants.PolicyMembersDetailsUrl, new { policyId, from = from.ToString(CultureInfo.InvariantCulture) });
        }

        /// <summary>
        /// The body's elegibilityStartDate may be null, and the property keeps that spelling.
        /// </summary>
        public async Task<object> UpdateAddressConfirmed(int policyId, DateTime? elegibilityStartDate, bool value)
        {
            return await _restService.PostAsync<object>(_urlConstants.UpdateAddressConfirmed, new
            {
                policyId,
                elegibilityStartDate,
                value

            });
        }

        /// <summary>
        /// Unlike the from dates elsewhere, this date is passed as a nullable DateTime without
        /// invariant formatting. A null date is still sent as a member of the argument object.
        /// </summary>
        public async Task<PolicyDomesticCarrier> GetPolicyDomesticCarrier(int policyId, DateTime? date = null)
        {
            return await _restService.GetAsync<PolicyDomesticCarrier>(_urlConstants.PolicyDomesticCarrier, new { policyId, date });
        }

        /// <summary>
        /// Same arguments and formatting as GetMembersDetails, but a different endpoint.
        /// </summary>
        public async Task<List<MemberDetail>> GetMembersDetailsActive(int policyId, DateTime from)
        {
            return await _restService.GetAsync<List<MemberDetail>>(_urlConstants.PolicyMembersDetailsByStatusUrl, new { policyId, from = from.ToString(CultureInfo.InvariantCulture) });
        }

        public async Task<TeleMedicineResult> GetTelemedicineURL(int memberId, int countryId)
        {
            return await _restService.GetAsync<TeleMedicineResult>(_urlConstants.TelemedicineUrl, new { memberId, countryId });
        }

        /// <summary>
        /// Awaits the post only until it completes: the reply is discarded, and email defaults to
        /// false.
        /// </summary>
        public async Task Log(int level, string message, bool email = false)
        {
            await _restService.PostAsync<object>(_urlConstants.Log, new
            {
                level,
                message,
                email
            });
        }
    }
}
