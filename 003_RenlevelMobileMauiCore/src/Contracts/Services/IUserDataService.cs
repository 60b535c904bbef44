/*
 * User calls for callers; GetIdCards and GetSecurityClaims take no arguments, unlike the
 * IUserRepository calls that take ids.
 */
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Services
{
    public interface IUserDataService
    {
        Task<User> Login(string userName, string password);

        Task<List<IdCardDetail>> GetIdCards();

        Task<List<SecurityClaim>> GetSecurityClaims();
    }
}
