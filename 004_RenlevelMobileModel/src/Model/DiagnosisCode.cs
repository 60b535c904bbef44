/*
 * Diagnosis code with a plain name, a description and a localized name; FastTrackRule holds lists
 * of these.
 */
using Renlevel.Mobile.Model.Model.App;

namespace Renlevel.Mobile.Model.Model
{
    public class DiagnosisCode : BaseModel
    {
        public int DiagnosisCodeId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public StringLocalizable NameLocalizable { get; set; }
    }
}
