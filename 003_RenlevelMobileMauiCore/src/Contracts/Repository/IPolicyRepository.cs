/*
 * Data-access contract for policy data: the full detail or its general, contact and payment parts
 * by policy id and type, agent detail, invoices, payments and members from a date, policy years,
 * documents and their bytes, address confirmation, the domestic carrier, the telemedicine URL and
 * logging.
 */
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Repository
{
    public interface IPolicyRepository
    {
        Task<PolicyDetail> GetPolicyDetails(int policyId, PolicyTypeEnum policyType);

        Task<PolicyDetail> GetPolicyGeneralInfo(int policyId, PolicyTypeEnum policyType);

        Task<PolicyDetail> GetPolicyContactInfo(int policyId, PolicyTypeEnum policyType);

        Task<PolicyDetail> GetPolicyPaymentInfo(int policyId, PolicyTypeEnum policyType);

        Task<AgentDetail> GetAgentDetails(int agentId);

        Task<List<InvoiceDetail>> GetInvoiceDetails(int policyId, DateTime from);

        Task<List<PaymentDetail>> GetPaymentDetails(int policyId, DateTime from);

        Task<List<PolicyYear>> GetPolicyYears(int policyId);

        Task<List<DocumentDetail>> GetPolicyDocuments(string policyNumber);

        Task<byte[]> GetPolicyDocumentDetail(int documentId);

        Task<List<MemberDetail>> GetMembersDetails(int policyId, DateTime from);

        /// <summary>
        /// Returns Task&lt;object&gt; here, while IPolicyDataService exposes the same call as
        /// Task&lt;bool&gt;.
        /// </summary>
        Task<object> UpdateAddressConfirmed(int policyId, DateTime? elegibilityStartDate, bool value);

        /// <summary>
        /// date may be omitted and then defaults to null.
        /// </summary>
        Task<PolicyDomesticCarrier> GetPolicyDomesticCarrier(int policyId, DateTime? date = null);

        Task<List<MemberDetail>> GetMembersDetailsActive(int policyId, DateTime from);

        Task<TeleMedicineResult> GetTelemedicineURL(int memberId, int countryId);

        /// <summary>
        /// level is a plain int, and email defaults to false when omitted.
        /// </summary>
        Task Log(int level, string message, bool email = false);
    }
}
