/*
 * Data-access contract for settings: languages, contacts, links, currencies, turning a list of
 * images into an int result, and clearing a temp file.
 */
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Repository
{
    public interface ISettingsRepository
    {
        Task<List<Language>> GetLanguages();

        /// <summary>
        /// issuerId may be omitted and defaults to null, whereas GetLinks takes a nullable id that
        /// must still be passed.
        /// </summary>
        Task<List<MobileContact>> GetContacts(int? issuerId = null);

        Task<List<Link>> GetLinks(int? policyId);

        Task<int> GetFileByImages(List<byte[]> images);

        Task<bool> CleanTempFile();

        Task<List<Currency>> GetCurrencies();
    }
}
