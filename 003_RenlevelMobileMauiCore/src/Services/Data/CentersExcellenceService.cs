/*
 * Forwards each centers-of-excellence query to the injected repository and returns its result
 * unchanged. Location lookups are keyed by network: countries, then provinces within a country,
 * then cities within a province, along with specialties and the network list itself. Only
 * GetProvidersByAddress reshapes its input, copying an address into a ProviderRequest.
 */
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Services.Data
{
    /// <summary>
    /// Centers of excellence over the repository; the provider search request is built from an address.
    /// </summary>
    public class CentersExcellenceService : ICentersExcellenceService
    {
        /// <summary>
        /// The constructor sets this once. Every method awaits it and adds no handling, so
        /// repository exceptions reach the caller as they are.
        /// </summary>
        private readonly ICentersExcellenceRepository _centersExcellenceRepository;

        public CentersExcellenceService(ICentersExcellenceRepository centersExcellenceRepository)
        {
            _centersExcellenceRepository = centersExcellenceRepository;
        }

        public async Task<List<ContactAddress>> GetPolicyAddress(int policyId)
        {
            return await _centersExcellenceRepository.GetPolicyAddress(policyId);
        }

        /// <summary>
        /// specialtyId defaults to 0 when a caller passes none, and that 0 is sent as it is.
        /// </summary>
        public async Task<List<ProviderResponse>> GetProvidersByAddress(ContactAddress contactAddress, int networkId, int languageId, int specialtyId = 0)
        {
            // Copies each address field one to one and adds the network, language and specialty
            // ids. A null contactAddress throws here, before the repository is called.
            return await _centersExcellenceRepository.GetProvidersByAddress(new ProviderRequest
            {
                NetworkId = networkId,
                ContactId = contactAddress.ContactId,
                AddressTypeId = contactAddress.AddressTypeId,
                Street = contactAddress.Street,
                CityId = contactAddress.CityId,
                City = contactAddress.City,
                ProvinceId = contactAddress.ProvinceId,
                Province = contactAddress.Province,
                PostalCode = contactAddress.PostalCode,
                CountryId = contactAddress.CountryId,
                CountryCode = contactAddress.CountryCode,
                Country = contactAddress.Country,
                Apartment = contactAddress.Apartment,
                Description = contactAddress.Description,
                SpecialtyId = specialtyId,
                LanguageId = languageId
            });
        }

        public async Task<List<Country>> GetCountriesByNetworkId(int networkId)
        {
            return await _centersExcellenceRepository.GetCountriesByNetworkId(networkId);
        }

        public async Task<List<Province>> GetProvincesByNetworkId(int networkId, int countryId)
        {
            return await _centersExcellenceRepository.GetProvincesByNetworkId(networkId, countryId);
        }

        /// <summary>
        /// Cities need all three ids: network, country and province, passed in that order.
        /// </summary>
        public async Task<List<City>> GetCitiesByNetworkId(int networkId, int countryId, int provinceId)
        {
            return await _centersExcellenceRepository.GetCitiesByNetworkId(networkId, countryId, provinceId);
        }

        public async Task<List<ProviderSpecialty>> GetSpecialtiesByNetworkId(int networkId)
        {
            return await _centersExcellenceRepository.GetSpecialtiesByNetworkId(networkId);
        }

        public async Task<List<Network>> GetNetworks()
        {
            return await _centersExcellenceRepository.GetNetworks();
        }
    }
}
