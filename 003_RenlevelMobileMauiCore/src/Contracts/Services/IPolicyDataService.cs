/*
 * Policy calls for callers with the same names and parameters as IPolicyRepository;
 * UpdateAddressConfirmed is the only member whose return type differs.
 */
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Services
{
    public interface IPolicyDataService
    {
        /// <summary>
        /// The full detail and its general, contact and payment parts all need policyType as well
        /// as policyId, so the type must be known before any of them can be called.
        /// </summary>
        Task<PolicyDetail> GetPolicyDetails(int policyId, PolicyTypeEnum policyType);
        Task<PolicyDetail> GetPolicyGeneralInfo(int policyId, PolicyTypeEnum policyType);
        Task<PolicyDetail> GetPolicyContactInfo(int policyId, PolicyTypeEnum policyType);
        Task<PolicyDetail> GetPolicyPaymentInfo(int policyId, PolicyTypeEnum policyType);
        Task<AgentDetail> GetAgentDetails(int agentId);
        /// <summary>
        /// The members, invoice and payment lists each take a from date alongside policyId.
        /// </summary>
        Task<List<MemberDetail>> GetMembersDetails(int policyId, DateTime from);
        Task<List<InvoiceDetail>> GetInvoiceDetails(int policyId, DateTime from);
        Task<List<PaymentDetail>> GetPaymentDetails(int policyId, DateTime from);
        Task<List<PolicyYear>> GetPolicyYears(int policyId);
        Task<List<DocumentDetail>> GetPolicyDocuments(string policyNumber);
        Task<byte[]> GetPolicyDocumentDetail(int documentId);

        /// <summary>
        /// Returns bool here, where the repository returns object.
        /// </summary>
        Task<bool> UpdateAddressConfirmed(int policyId, DateTime? elegibilityStartDate, bool value);

        /// <summary>
        /// date may be omitted and then defaults to null.
        /// </summary>
        Task<PolicyDomesticCarrier> GetPolicyDomesticCarrier(int policyId, DateTime? date = null);

        Task<List<MemberDetail>> GetMembersDetailsActive(int policyId, DateTime from);

        Task<TeleMedicineResult> GetTelemedicineURL(int memberId, int countryId);

        /// <summary>
        /// email defaults to false when omitted.
        /// </summary>
        Task Log(int level, string message, bool email = false);
    }
}
