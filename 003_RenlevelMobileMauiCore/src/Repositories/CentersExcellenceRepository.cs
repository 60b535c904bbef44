/*
 * Fetches address, provider, location, specialty and network lists for a provider search by
 * calling endpoints through the injected REST service. Endpoint URLs come from a UrlConstants
 * instance built once from the account info service. Each lookup is a single awaited GET with an
 * anonymous parameter object, except provider search, which POSTs its request.
 */
using Newtonsoft.Json;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Utility;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.QueryStringParameterObject;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Renlevel.Mobile.MauiCore.Repositories
{
    public class CentersExcellenceRepository : ICentersExcellenceRepository
    {
        private readonly IRestService _restService;
        /// <summary>
        /// Created once in the constructor, so every call reads its URL properties from the same
        /// instance for this repository's lifetime.
        /// </summary>
        private UrlConstants _urlConstants;

        public CentersExcellenceRepository(IRestService restService, IAccountInfoService accountInfoService)
        {
            _restService = restService;
            _urlConstants = new UrlConstants(accountInfoService);
        }

        public async Task<List<ContactAddress>> GetPolicyAddress(int policyId)
        {
            // The anonymous object's property names are what GetAsync receives, so renaming
            // policyId changes the parameter sent.
            return await _restService.GetAsync<List<ContactAddress>>(_urlConstants.PolicyAddressUrl, new { policyId = policyId }, false);
        }

        public async Task<List<ProviderResponse>> GetProvidersByAddress(ProviderRequest request)
        {
            // The whole ProviderRequest is handed to PostAsync as the payload instead of an
            // anonymous parameter object.
            return await _restService.PostAsync<List<ProviderResponse>>(_urlConstants.ProvidersUrl, request, null);
        }

        public async Task<List<Country>> GetCountriesByNetworkId(int networkId)
        {
            return await _restService.GetAsync<List<Country>>(_urlConstants.CountriesByNetworkUrl, new { networkId = networkId }, false);
        }

        public async Task<List<Province>> GetProvincesByNetworkId(int networkId, int countryId)
        {
           // Provinces are scoped by both network and country, so callers need a country id first.
           return await _restService.GetAsync<List<Province>>(_urlConstants.ProvincesUrl, new { networkId = networkId, countryId = countryId }, false);
        }

        public async Task<List<City>> GetCitiesByNetworkId(int networkId, int countryId, int provinceId)
        {
            // Cities take all three ids, so a caller chooses a country and then a province before
            // this call.
            return await _restService.GetAsync<List<City>>(_urlConstants.CitiesUrl, new { networkId = networkId, countryId = countryId, provinceId = provinceId }, false);
        }

        public async Task<List<ProviderSpecialty>> GetSpecialtiesByNetworkId(int networkId)
        {
            return await _restService.GetAsync<List<ProviderSpecialty>>(_urlConstants.SpecialtiesUrl, new { networkId = networkId }, false);
        }

        public async Task<List<Network>> GetNetworks()
        {
            // Null passes no parameters, so the networks list is requested unfiltered.
            return await _restService.GetAsync<List<Network>>(_urlConstants.NetworksUrl, null, false);
        }
    }
}
