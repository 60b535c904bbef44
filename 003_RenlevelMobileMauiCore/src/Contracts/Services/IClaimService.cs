/*
 * Claim operations for callers, with exactly the same members, parameters and return types as
 * IClaimRepository.
 */
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Services
{
    public interface IClaimService
    {
        Task<ClaimResponse> ProcessOCRClaimDetailTemp(int id);

        Task<ClaimResponse> RemoveClaimFileTemp(string guid);

        Task<ClaimResponse> SaveClaimFileTemp(ClaimFileTemp file);

        Task<ClaimResponse> SaveClaimMultiple(ClaimTemp claim);

        Task<ClaimResponse> SaveClaim(Claim claim);

        /// <summary>
        /// Paged by skip and take; GetTotalClaimsByMember takes the same filters without them, so
        /// together they give a page and the full count.
        /// </summary>
        Task<List<ClaimDetail>> SearchClaimsByMember(int policyId, int memberId, int dateType,
            string from, string thru, int skip, int take);

        Task<ClaimDetail> GetClaimDetail(string claimNumber);

        Task<List<MemberEligibilityYear>> GetMemberEligibilityYears(int policyId, int memberId);

        Task<List<MemberDetail>> GetClaimMembers(string policyNumber);

        Task<FastTrackRule> GetRulesFastTrack(int issuerId, int lineOfBusiness, int countryId);

        Task<List<Country>> GetCountries();

        /// <summary>
        /// Both bank calls are keyed by memberId alone, unlike the claim searches, which also need
        /// policyId.
        /// </summary>
        Task<List<BankAccount>> SearchBankAccounts(int memberId);

        Task<DefaultBankInfoPaymentMethod> GetDefaultPaymentMethod(int memberId);

        Task<int> GetTotalClaimsByMember(int policyId, int memberId, int dateType, string from, string thru);
    }
}
