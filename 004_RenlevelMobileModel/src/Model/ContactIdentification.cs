namespace Renlevel.Mobile.Model.Model
{
    /// <summary>
    /// Identity document of a contact (e.g. a Brazilian CPF in Identification); an IdentificationId
    /// of 0 or less means no real document.
    /// </summary>
    public class ContactIdentification : BaseModel
    {
        public int ContactId { get; set; }
        public int CountryId { get; set; }
        public string CountryName { get; set; }
        public int IdentificationId { get; set; }
        public string Identification { get; set; }
        public int IdentificationTypeId { get; set; }
    }
}
