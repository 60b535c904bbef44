/*
 * Wraps the claim endpoints. Each method picks an address from a UrlConstants instance built once
 * in the constructor from the account-info service, hands its arguments to the injected rest
 * service and returns the result unchanged. Most calls use GetAsync with an anonymous object whose
 * property names are the argument names, and the others post a model or a bare member id as the
 * body. There is no validation, caching or error handling here, so exceptions from the rest
 * service reach the caller as they are.
 */
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Utility;

namespace Renlevel.Mobile.MauiCore.Repositories
{
    public class ClaimRepository : IClaimRepository
    {
        private readonly IRestService _restService;
        /// <summary>
        /// Assigned only in the constructor, so addresses come from the account-info service given
        /// at construction.
        /// </summary>
        private UrlConstants _urlConstants;

        public ClaimRepository(IRestService restService, IAccountInfoService accountInfoService)
        {
            _restService = restService;
            _urlConstants = new UrlConstants(accountInfoService);
        }

        public async Task<ClaimResponse> ProcessOCRClaimDetailTemp(int id)
        {
            return await _restService.GetAsync<ClaimResponse>(_urlConstants.ProcessClaimDetail, new { id });
        }

        /// <summary>
        /// Removal is requested with a GET that carries only the file's guid.
        /// </summary>
        public async Task<ClaimResponse> RemoveClaimFileTemp(string guid)
        {
            return await _restService.GetAsync<ClaimResponse>(_urlConstants.RemoveClaimFile, new { guid });
        }

        /// <summary>
        /// Unlike the other posts here, this upload goes through PostAsyncWithNewClient.
        /// </summary>
        public async Task<ClaimResponse> SaveClaimFileTemp(ClaimFileTemp file)
        {
            return await _restService.PostAsyncWithNewClient<ClaimResponse>(_urlConstants.SaveClaimFile, file);
        }

        public async Task<ClaimResponse> SaveClaimMultiple(ClaimTemp claim)
        {
            return await _restService.PostAsync<ClaimResponse>(_urlConstants.SaveClaimMultiple, claim);
        }

        public async Task<ClaimResponse> SaveClaim(Claim claim)
        {
            return await _restService.PostAsync<ClaimResponse>(_urlConstants.SaveClaim, claim);
        }

        /// <summary>
        /// Paged by skip and take. GetTotalClaimsByMember takes the same filter without them, so a
        /// caller can pair one page with the overall count.
        /// </summary>
        public async Task<List<ClaimDetail>> SearchClaimsByMember(int policyId, int memberId, int dateType, string from, string thru, int skip, int take)
        {
            return await _restService.GetAsync<List<ClaimDetail>>(_urlConstants.ClaimsUrl, new { policyId, memberId, dateType, from, thru, skip, take });
        }

        public async Task<ClaimDetail> GetClaimDetail(string claimNumber)
        {
            return await _restService.GetAsync<ClaimDetail>(_urlConstants.ClaimDetailsUrl, new { claimNumber });
        }

        public async Task<List<MemberEligibilityYear>> GetMemberEligibilityYears(int policyId, int memberId)
        {
            return await _restService.GetAsync<List<MemberEligibilityYear>>(_urlConstants.MemberEligibilityYearsUrl, new { policyId, memberId });
        }

        public async Task<List<MemberDetail>> GetClaimMembers(string policyNumber)
        {
            return await _restService.GetAsync<List<MemberDetail>>(_urlConstants.ClaimMembers, new { policyNumber });
        }

        public async Task<List<Country>> GetCountries()
        {
            // Passes null instead of an argument object because no filter is sent.
            return await _restService.GetAsync<List<Country>>(_urlConstants.CountriesUrl, null);
        }

        public async Task<FastTrackRule> GetRulesFastTrack(int issuerId, int lineOfBusiness, int countryId)
        {
            return await _restService.GetAsync<FastTrackRule>(_urlConstants.ClaimRules, new { issuerId, lineOfBusiness, countryId });
        }

        /// <summary>
        /// Posts the bare member id as the request body rather than as a named argument.
        /// GetDefaultPaymentMethod does the same.
        /// </summary>
        public async Task<List<BankAccount>> SearchBankAccounts(int memberId)
        {
            return await _restService.PostAsync<List<BankAccount>>(_urlConstants.BankAccounts, memberId);
        }

        public async Task<DefaultBankInfoPaymentMethod> GetDefaultPaymentMethod(int memberId)
        {
            return await _restService.PostAsync<DefaultBankInfoPaymentMethod>(_urlConstants.DefaultPaymentMethod, memberId);
        }

        public async Task<int> GetTotalClaimsByMember(int policyId, int memberId, int dateType, string from, string thru)
        {
            return await _restService.GetAsync<int>(_urlConstants.TotalClaimsUrl, new { policyId, memberId, dateType, from, thru });
        }
    }
}
