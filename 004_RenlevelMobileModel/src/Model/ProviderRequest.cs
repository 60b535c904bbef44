/*
 * Search filter for providers. It covers network and contact, address parts given as both IDs and
 * names, specialty and language, and an Index and Size pair.
 */
using System;

namespace Renlevel.Mobile.Model.Model
{
    public class ProviderRequest : BaseModel
    {
        public int NetworkId { get; set; }
        public int ContactId { get; set; }
        public int AddressTypeId { get; set; }
        public string Street { get; set; }
        public int CityId { get; set; }
        public string City { get; set; }
        public int ProvinceId { get; set; }
        public string Province { get; set; }
        public string PostalCode { get; set; }
        public int CountryId { get; set; }
        public string CountryCode { get; set; }
        public string Country { get; set; }
        public string Apartment { get; set; }
        public string Description { get; set; }
        public int SpecialtyId { get; set; }
        public int LanguageId { get; set; }
        /// <summary>
        /// Index and Size are plain ints, so they are 0 unless set.
        /// </summary>
        public int Index { get; set; }
        public int Size { get; set; }
    }
}
