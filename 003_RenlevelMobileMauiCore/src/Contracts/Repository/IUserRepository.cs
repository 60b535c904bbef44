/*
 * Data-access contract for the user: login by name and password, id cards and Rx id cards by
 * policy, issuer, language and member, and security claims.
 */
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Repository
{
    public interface IUserRepository
    {
        Task<User> Login(string userName, string password);

        /// <summary>
        /// memberId is nullable here, but a required int in GetIdCards and GetRxIdCards.
        /// </summary>
        Task<byte[]> GetIdCard(int policyId, int issuerId, int languageId, DocumentTypeEnum idCardType, int? memberId);

        Task<IdCardDetail> GetIdCards(int policyId, int issuerId, int languageId, int memberId);

        Task<IdCardDetail> GetRxIdCards(int policyId, int issuerId, int languageId, int memberId);

        Task<List<SecurityClaim>> GetSecurityClaims(int userId);
    }
}
