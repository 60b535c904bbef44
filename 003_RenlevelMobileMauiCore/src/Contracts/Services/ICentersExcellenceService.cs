/*
 * Service-level mirror of ICentersExcellenceRepository with the same lookups; provider search is
 * the only member whose signature differs.
 */
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Services
{
    public interface ICentersExcellenceService
    {
        Task<List<ContactAddress>> GetPolicyAddress(int policyId);

        /// <summary>
        /// Takes address, network, language and specialty separately where the repository takes one
        /// ProviderRequest; specialtyId defaults to 0 when omitted.
        /// </summary>
        Task<List<ProviderResponse>> GetProvidersByAddress(ContactAddress contactAddress, int networkId, int languageId, int specialtyId = 0);

        Task<List<Country>> GetCountriesByNetworkId(int networkId);

        Task<List<Province>> GetProvincesByNetworkId(int networkId, int countryId);

        Task<List<City>> GetCitiesByNetworkId(int networkId, int countryId, int provinceId);

        Task<List<ProviderSpecialty>> GetSpecialtiesByNetworkId(int networkId);

        Task<List<Network>> GetNetworks();
    }
}
