/*
 * Gives the app's policy screens their policy, agent, member, invoice, payment, document, carrier
 * and telemedicine data, plus a server log call, through one injected policy repository. Each
 * method awaits the repository method of the same name with its arguments unchanged and hands back
 * what it returns. Only UpdateAddressConfirmed reshapes the answer, turning it into a bool. The
 * class holds no state but that repository, so its calls need no particular order.
 */
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Services.Data
{
    /// <summary>
    /// Policy data, passed straight to the repository except for the address confirmation result.
    /// </summary>
    public class PolicyDataService : IPolicyDataService
    {
        private readonly IPolicyRepository _policyRepository;

        public PolicyDataService(IPolicyRepository policyRepository)
        {
            _policyRepository = policyRepository;
        }

        public async Task<PolicyDetail> GetPolicyDetails(int policyId, PolicyTypeEnum policyType)
        {
            return await _policyRepository.GetPolicyDetails(policyId, policyType);
        }

        public async Task<PolicyDetail> GetPolicyGeneralInfo(int policyId, PolicyTypeEnum policyType)
        {
            return await _policyRepository.GetPolicyGeneralInfo(policyId, policyType);
        }

        public async Task<PolicyDetail> GetPolicyContactInfo(int policyId, PolicyTypeEnum policyType)
        {
            return await _policyRepository.GetPolicyContactInfo(policyId, policyType);
        }

        public async Task<PolicyDetail> GetPolicyPaymentInfo(int policyId, PolicyTypeEnum policyType)
        {
            return await _policyRepository.GetPolicyPaymentInfo(policyId, policyType);
        }

        public async Task<AgentDetail> GetAgentDetails(int agentId)
        {
            return await _policyRepository.GetAgentDetails(agentId);
        }

        public async Task<List<MemberDetail>> GetMembersDetails(int policyId, DateTime from)
        {
            return await _policyRepository.GetMembersDetails(policyId, from);
        }

        public async Task<List<InvoiceDetail>> GetInvoiceDetails(int policyId, DateTime from)
        {
            return await _policyRepository.GetInvoiceDetails(policyId, from);
        }

        public async Task<List<PaymentDetail>> GetPaymentDetails(int policyId, DateTime from)
        {
            return await _policyRepository.GetPaymentDetails(policyId, from);
        }

        public async Task<List<PolicyYear>> GetPolicyYears(int policyId)
        {
            return await _policyRepository.GetPolicyYears(policyId);
        }

        public async Task<List<DocumentDetail>> GetPolicyDocuments(string policyNumber)
        {
            return await _policyRepository.GetPolicyDocuments(policyNumber);
        }

        public async Task<byte[]> GetPolicyDocumentDetail(int documentId)
        {
            return await _policyRepository.GetPolicyDocumentDetail(documentId);
        }

        /// <summary>
        /// The server answers JSON true or false.
        /// </summary>
        public async Task<bool> UpdateAddressConfirmed(int policyId, DateTime? elegibilityStartDate, bool value)
        {
            // The repository's answer is turned to text and parsed. A null answer gives null text,
            // which Convert.ToBoolean reads as false. "True" or "true" (any case, surrounding
            // spaces allowed) gives true. Any other text, such as "1", throws FormatException to
            // the caller.
            return Convert.ToBoolean((await _policyRepository.UpdateAddressConfirmed(policyId, elegibilityStartDate, value))?.ToString());
        }

        public async Task<PolicyDomesticCarrier> GetPolicyDomesticCarrier(int policyId, DateTime? date = null)
        {
            // date stays optional here and is passed on as given, null included.
            return await _policyRepository.GetPolicyDomesticCarrier(policyId, date);
        }

        /// <summary>
        /// Takes the same arguments as GetMembersDetails but goes to a separate repository call, so
        /// the two lists can differ; this class filters nothing itself.
        /// </summary>
        public async Task<List<MemberDetail>> GetMembersDetailsActive(int policyId, DateTime from)
        {
            return await _policyRepository.GetMembersDetailsActive(policyId, from);
        }

        public async Task<TeleMedicineResult> GetTelemedicineURL(int memberId, int countryId)
        {
            return await _policyRepository.GetTelemedicineURL(memberId, countryId);
        }

        public async Task Log(int level, string message, bool email = false)
        {
            // The email flag defaults to false and is passed on; the task completes when the
            // repository call does and yields no value.
            await _policyRepository.Log(level, message, email);
        }
    }
}
