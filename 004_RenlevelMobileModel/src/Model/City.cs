namespace Renlevel.Mobile.Model.Model
{
    /// <summary>
    /// City, tied to its province and country by ProvinceId and CountryId.
    /// </summary>
    public class City : BaseModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int ProvinceId { get; set; }
        public int CountryId { get; set; }
    }
}
