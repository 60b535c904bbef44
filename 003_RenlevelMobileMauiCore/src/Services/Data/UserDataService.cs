/*
 * Signs a user in and builds that user's ID cards and security claims from the repository. Login
 * uses only its arguments. The other two calls take their ids, issuer and language from the
 * account-info service, so that service must already hold the session's values when they run.
 */
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Services.Data
{
    /// <summary>
    /// Login plus the member lookups, whose ids come from the signed-in session.
    /// </summary>
    public class UserDataService : IUserDataService
    {
        private readonly IUserRepository _userRepository;
        private readonly IAccountInfoService _accountInfoService;

        public UserDataService(IUserRepository userRepository, IAccountInfoService accountInfoService)
        {
            _userRepository = userRepository;
            _accountInfoService = accountInfoService;
        }

        public async Task<User> Login(string userName, string password)
        {
            return await _userRepository.Login(userName, password);
        }

        /// <summary>
        /// One ID card per policy member, for the session's policy, issuer and language.
        /// </summary>
        public async Task<List<IdCardDetail>> GetIdCards()
        {
            var idCards = new List<IdCardDetail>();
            // Members are fetched one after another, each call awaited before the next, so n
            // members mean n repository calls and the cards keep the order of Members; no members
            // gives an empty list and no call.
            foreach (var member in _accountInfoService.Members)
            {
                idCards.Add(await _userRepository.GetIdCards(_accountInfoService.PolicyId, (int)_accountInfoService.Issuer,
                    (int)_accountInfoService.ApplicationLanguage, member.MemberId));
            }
            return idCards;
        }

        public async Task<List<SecurityClaim>> GetSecurityClaims()
        {
            return await _userRepository.GetSecurityClaims(_accountInfoService.UserId);
        }
    }
}
