/*
 * Logs users in and fetches ID cards and security claims by forwarding arguments to the injected
 * rest service at addresses from a UrlConstants instance built in the constructor.
 */
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Utility;

namespace Renlevel.Mobile.MauiCore.Repositories
{
    public class UserRepository : BaseRepository, IUserRepository
    {
        private readonly IRestService _restService;
        private UrlConstants _urlConstants;

        public UserRepository(IRestService restService,
            IAccountInfoService accountInfoService)
        {
            _restService = restService;
            _urlConstants = new UrlConstants(accountInfoService);
        }

        public async Task<User> Login(string userName, string password)
        {
            // Posts a new User that holds only the user name and password, and reads the same type
            // back.
            return await _restService.PostAsync<User>(_urlConstants.LoginUrl, new User
            {
                UserName = userName,
                Password = password
            });
        }

        public async Task<byte[]> GetIdCard(int policyId, int issuerId, int languageId, DocumentTypeEnum idCardType, int? memberId)
        {
            // Shares MemberIdCardUrl with GetIdCards but uses the non-generic GetAsync for raw
            // bytes and adds the document type cast to its int value. Unlike GetIdCards, memberId
            // may be null here.
            return await _restService.GetAsync(_urlConstants.MemberIdCardUrl, new { policyId, issuerId, languageId, idCardType = (int)idCardType, memberId });
        }

        public async Task<IdCardDetail> GetIdCards(int policyId, int issuerId, int languageId, int memberId)
        {
            return await _restService.GetAsync<IdCardDetail>(_urlConstants.MemberIdCardUrl, new { policyId, issuerId, languageId, memberId });
        }

        public async Task<IdCardDetail> GetRxIdCards(int policyId, int issuerId, int languageId, int memberId)
        {
            // Same arguments as GetIdCards, sent to the separate Rx card endpoint.
            return await _restService.GetAsync<IdCardDetail>(_urlConstants.MemberRxIdCardUrl, new { policyId, issuerId, languageId, memberId });
        }

        public async Task<List<SecurityClaim>> GetSecurityClaims(int userId)
        {
            return await _restService.GetAsync<List<SecurityClaim>>(_urlConstants.SecurityClaimsUrl, new { userId });
        }
    }
}
