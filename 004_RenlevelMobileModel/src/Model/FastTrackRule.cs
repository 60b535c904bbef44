/*
 * Rule with an id and lists of DiagnosisCode and TypeOfService items; both lists are null until
 * assigned.
 */
using System.Collections.Generic;

namespace Renlevel.Mobile.Model.Model
{
    public class FastTrackRule : BaseModel
    {
        public int Id { get; set; }

        public List<DiagnosisCode> Diagnosis { get; set; }

        public List<TypeOfService> TypeOfServices { get; set; }
    }
}
