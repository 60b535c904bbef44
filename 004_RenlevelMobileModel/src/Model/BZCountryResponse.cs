/*
 * Wraps a list of BZCountry in the property Country; the list is null until assigned.
 */
using System.Collections.Generic;

namespace Renlevel.Mobile.Model.Model
{
    public class BZCountryResponse : BaseModel
    {
        public List<BZCountry> Country { get; set; }
    }
}
