/*
 * Province lookup row linked to a country by CountryId, with an ISO code.
 */
namespace Renlevel.Mobile.Model.Model
{
    public class Province:BaseModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int CountryId { get; set; }

        public string ISO { get; set; }
    }
}
