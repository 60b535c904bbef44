/*
 * Link with a localized description, a link value, separate Android and iOS app ids and a nullable
 * domestic carrier id.
 */
using Renlevel.Mobile.Model.Model.App;

namespace Renlevel.Mobile.Model.Model
{
    public class Link : BaseModel
    {
        public StringLocalizable Description { get; set; }
        
        public string LinkValue { get; set; }
        
        public string AndroidAppId { get; set; }
        
        public string IOSAppId { get; set; }
        
        public int? DomesticCarrierId { get; set; }
    }
}
