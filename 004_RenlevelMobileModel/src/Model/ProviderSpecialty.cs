/*
 * Provider specialty lookup entry with an ID, plain and localized names, a description and a
 * taxonomy code.
 */
using Renlevel.Mobile.Model.Model.App;

namespace Renlevel.Mobile.Model.Model
{
    public class ProviderSpecialty : BaseModel
    {
        public int ProviderSpecialtyId { get; set; }
        public StringLocalizable NameLocalizable { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string TaxonomyCode { get; set; }
    }
}
