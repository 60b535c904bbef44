/*
 * Service type lookup entry with an ID, a code, a plain name and a localized name.
 */
using Renlevel.Mobile.Model.Model.App;

namespace Renlevel.Mobile.Model.Model
{
    public class TypeOfService : BaseModel
    {
        public int TypeOfServiceId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public StringLocalizable NameLocalizable { get; set; }
    }
}
