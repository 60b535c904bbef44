/*
 * A thin pass-through from the claim service contract to the injected claim repository. Every
 * method awaits the repository method of the same name with the same arguments and returns its
 * result. The service adds no checks or caching of its own, so repository exceptions reach the
 * caller unchanged.
 */
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Services.Data
{
    /// <summary>
    /// Claims, passed straight to the repository.
    /// </summary>
    public class ClaimService : IClaimService
    {
        private readonly IClaimRepository _claimRepository;

        public ClaimService(IClaimRepository claimRepository)
        {
            _claimRepository = claimRepository;
        }

        /// <summary>
        /// ProcessOCRClaimDetailTemp takes an int id and RemoveClaimFileTemp takes a guid string;
        /// both return a ClaimResponse, as SaveClaimFileTemp does.
        /// </summary>
        public async Task<ClaimResponse> ProcessOCRClaimDetailTemp(int id)
        {
            return await _claimRepository.ProcessOCRClaimDetailTemp(id);
        }

        public async Task<ClaimResponse> RemoveClaimFileTemp(string guid)
        {
            return await _claimRepository.RemoveClaimFileTemp(guid);
        }

        public async Task<ClaimResponse> SaveClaimFileTemp(ClaimFileTemp file)
        {
            return await _claimRepository.SaveClaimFileTemp(file);
        }

        /// <summary>
        /// SaveClaimMultiple takes a ClaimTemp while SaveClaim takes a Claim; both answer with a
        /// ClaimResponse.
        /// </summary>
        public async Task<ClaimResponse> SaveClaimMultiple(ClaimTemp claim)
        {
            return await _claimRepository.SaveClaimMultiple(claim);
        }

        public async Task<ClaimResponse> SaveClaim(Claim claim)
        {
            return await _claimRepository.SaveClaim(claim);
        }

        /// <summary>
        /// skip and take select one page of results. from and thru are passed on as strings,
        /// neither parsed nor checked here.
        /// </summary>
        public async Task<List<ClaimDetail>> SearchClaimsByMember(int policyId, int memberId, int dateType, string from, string thru, int skip, int take)
        {
            return await _claimRepository.SearchClaimsByMember(policyId, memberId, dateType, from, thru, skip, take);
        }

        public async Task<ClaimDetail> GetClaimDetail(string claimNumber)
        {
            return await _claimRepository.GetClaimDetail(claimNumber);
        }

        public async Task<List<MemberEligibilityYear>> GetMemberEligibilityYears(int policyId, int memberId)
        {
            return await _claimRepository.GetMemberEligibilityYears(policyId, memberId);
        }

        public async Task<List<MemberDetail>> GetClaimMembers(string policyNumber)
        {
            return await _claimRepository.GetClaimMembers(policyNumber);
        }

        /// <summary>
        /// Fast-track rules are looked up by issuer, line of business and country ids, in that
        /// argument order.
        /// </summary>
        public async Task<FastTrackRule> GetRulesFastTrack(int issuerId, int lineOfBusiness, int countryId)
        {
            return await _claimRepository.GetRulesFastTrack(issuerId, lineOfBusiness, countryId);
        }

        public async Task<List<Country>> GetCountries()
        {
            return await _claimRepository.GetCountries();
        }

        /// <summary>
        /// Bank accounts and the default payment method are both keyed by member id alone.
        /// </summary>
        public async Task<List<BankAccount>> SearchBankAccounts(int memberId)
        {
            return await _claimRepository.SearchBankAccounts(memberId);
        }

        public async Task<DefaultBankInfoPaymentMethod> GetDefaultPaymentMethod(int memberId)
        {
            return await _claimRepository.GetDefaultPaymentMethod(memberId);
        }

        /// <summary>
        /// Takes the same filters as SearchClaimsByMember but without skip and take, so it counts
        /// across all pages rather than within one.
        /// </summary>
        public async Task<int> GetTotalClaimsByMember(int policyId, int memberId, int dateType, string from, string thru)
        {
            return await _claimRepository.GetTotalClaimsByMember(policyId, memberId, dateType, from, thru);
        }
    }
}
