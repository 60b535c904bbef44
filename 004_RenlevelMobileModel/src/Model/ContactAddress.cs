namespace Renlevel.Mobile.Model.Model
{
    /// <summary>
    /// Postal address of a contact (provider or member), the address part of ProviderRequest.
    /// </summary>
    public class ContactAddress : BaseModel
    {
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
    }
}
