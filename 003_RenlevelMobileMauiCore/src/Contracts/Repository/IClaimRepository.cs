/*
 * Data-access contract for claims: temporary claim files that are saved, removed or run through
 * OCR, saving single or multiple claims, paged member searches and their totals, claim detail,
 * eligibility years, claim members, fast-track rules, countries and a member's bank accounts and
 * default payment method.
 */
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Repository
{
    public interface IClaimRepository
    {
        Task<ClaimResponse> ProcessOCRClaimDetailTemp(int id);

        Task<ClaimResponse> RemoveClaimFileTemp(string guid);

        Task<ClaimResponse> SaveClaimFileTemp(ClaimFileTemp file);

        Task<ClaimResponse> SaveClaimMultiple(ClaimTemp claim);

        Task<ClaimResponse> SaveClaim(Claim claim);

        /// <summary>
        /// skip and take page the results; GetTotalClaimsByMember takes the same filters without
        /// them, so the two calls together give one page and the full count.
        /// </summary>
        Task<List<ClaimDetail>> SearchClaimsByMember(int policyId, int memberId, int dateType,
            string from, string thru, int skip, int take);

        Task<ClaimDetail> GetClaimDetail(string claimNumber);

        Task<List<MemberEligibilityYear>> GetMemberEligibilityYears(int policyId, int memberId);

        Task<List<MemberDetail>> GetClaimMembers(string policyNumber);

        Task<FastTrackRule> GetRulesFastTrack(int issuerId, int lineOfBusiness, int countryId);

        Task<List<Country>> GetCountries();

        Task<List<BankAccount>> SearchBankAccounts(int memberId);

        Task<DefaultBankInfoPaymentMethod> GetDefaultPaymentMethod(int memberId);

        Task<int> GetTotalClaimsByMember(int policyId, int memberId, int dateType, string from, string thru);
    }
}
