/*
 * Contact entry with a localized description, a ContactTypeEnum kind, the contact value and a
 * display text.
 */
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model.App;

namespace Renlevel.Mobile.Model.Model
{
    public class MobileContact : BaseModel
    {
        public StringLocalizable Description { get; set; }

        public ContactTypeEnum ContactType { get; set; }

        public string Contact { get; set; }

        public string Text { get; set; }
    }
}
