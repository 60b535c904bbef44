/*
 * One provider search result, flattened to strings, with all specialties held in a single string
 * field.
 */
namespace Renlevel.Mobile.Model.Model
{
    public class ProviderResponse : BaseModel
    {
        public string ProviderName { get; set; }
        public string Country { get; set; }
        public string Province { get; set; }
        public string City { get; set; }
        public string Specialties { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
}
