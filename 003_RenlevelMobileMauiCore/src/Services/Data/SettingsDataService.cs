/*
 * Serves the language, contact, link and currency lists and two temporary-file calls by awaiting
 * the settings repository method of the same name with unchanged arguments; it keeps no state
 * beyond that repository.
 */
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Services.Data
{
    /// <summary>
    /// Settings lookups, passed straight to the repository.
    /// </summary>
    public class SettingsDataService : ISettingsDataService
    {
        private readonly ISettingsRepository _settingsRepository;

        public SettingsDataService(ISettingsRepository settingsRepository)
        {
            _settingsRepository = settingsRepository;
        }

        public async Task<List<Language>> GetLanguages()
        {
            return await _settingsRepository.GetLanguages();
        }

        public async Task<List<MobileContact>> GetContacts(int? issuerId = null)
        {
            // A missing issuerId reaches the repository as null.
            return await _settingsRepository.GetContacts(issuerId);
        }

        public async Task<List<Link>> GetLinks(int? policyId)
        {
            // policyId has no default, so callers must pass it even when it is null.
            return await _settingsRepository.GetLinks(policyId);
        }

        public async Task<int> GetFileByImages(List<byte[]> images)
        {
            // The images go on as one list, and the repository's int is returned unchanged.
            return await _settingsRepository.GetFileByImages(images);
        }

        public async Task<bool> CleanTempFile()
        {
            return await _settingsRepository.CleanTempFile();
        }

        public async Task<List<Currency>> GetCurrencies()
        {
            return await _settingsRepository.GetCurrencies();
        }
    }
}
