/*
 * Reads languages, contacts, links and currencies, posts image bytes to the merge endpoint and
 * requests temp-file cleanup. Addresses come from a UrlConstants instance built in the
 * constructor, and arguments go straight to the injected rest service.
 */
using Renlevel.Mobile.Model.Model;

using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Utility;

namespace Renlevel.Mobile.MauiCore.Repositories
{
    public class SettingsRepository : ISettingsRepository
    {
        private readonly IRestService _restService;
        private UrlConstants _urlConstants;

        public SettingsRepository(IRestService restService, IAccountInfoService accountInfoService)
        {
            _restService = restService;
            _urlConstants = new UrlConstants(accountInfoService);
        }

        public async Task<List<Language>> GetLanguages()
        {
            return await _restService.GetAsync<List<Language>>(_urlConstants.LanguagesUrl, null);
        }

        public async Task<List<MobileContact>> GetContacts(int? issuerId = null)
        {
            // issuerId defaults to null and is still sent as a named argument, as a null policyId
            // is in GetLinks.
            return await _restService.GetAsync<List<MobileContact>>(_urlConstants.ContactsUrl, new { issuerId });
        }

        public async Task<List<Link>> GetLinks(int? policyId)
        {
            return await _restService.GetAsync<List<Link>>(_urlConstants.LinksUrl, new { policyId = policyId });
        }

        public async Task<int> GetFileByImages(List<byte[]> images)
        {
            // The whole list of image byte arrays is the post body, and the reply is read as a
            // single int.
            return await _restService.PostAsync<int>(_urlConstants.MergeFile, images);
        }

        public async Task<bool> CleanTempFile()
        {
            // A parameterless GET whose reply is read as a bool.
            return await _restService.GetAsync<bool>(_urlConstants.CleanTempFile, null);
        }

        public async Task<List<Currency>> GetCurrencies()
        {
            return await _restService.GetAsync<List<Currency>>(_urlConstants.CurrenciesUrl, null);
        }
    }
}
