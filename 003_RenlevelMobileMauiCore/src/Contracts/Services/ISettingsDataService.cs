/*
 * The same settings calls and signatures as ISettingsRepository.
 */
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Services
{
    public interface ISettingsDataService
    {
        Task<List<Language>> GetLanguages();
        /// <summary>
        /// issuerId may be omitted, defaulting to null, while GetLinks's policyId may be null but
        /// must be passed.
        /// </summary>
        Task<List<MobileContact>> GetContacts(int? issuerId = null);
        Task<List<Link>> GetLinks(int? policyId);

        Task<int> GetFileByImages(List<byte[]> images);

        Task<bool> CleanTempFile();

        Task<List<Currency>> GetCurrencies();
    }
}
