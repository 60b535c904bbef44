/*
 * Data-access contract for provider lookup: policy addresses, providers matching one
 * ProviderRequest, and networks with their countries, provinces, cities and specialties.
 */
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Repository
{
    public interface ICentersExcellenceRepository
    {
        Task<List<ContactAddress>> GetPolicyAddress(int policyId);
        Task<List<ProviderResponse>> GetProvidersByAddress(ProviderRequest request);
        Task<List<Country>> GetCountriesByNetworkId(int networkId);
        Task<List<Province>> GetProvincesByNetworkId(int networkId, int countryId);
        /// <summary>
        /// Filters nest: a city lookup needs network, country and province ids, a province lookup
        /// only the first two.
        /// </summary>
        Task<List<City>> GetCitiesByNetworkId(int networkId, int countryId, int provinceId);
        Task<List<ProviderSpecialty>> GetSpecialtiesByNetworkId(int networkId);
        Task<List<Network>> GetNetworks();
    }
}
