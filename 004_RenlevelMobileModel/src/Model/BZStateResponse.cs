/*
 * Wraps a list of BZState in the property State; the list is null until assigned.
 */
using System.Collections.Generic;

namespace Renlevel.Mobile.Model.Model
{
    public class BZStateResponse : BaseModel
    {
        public List<BZState> State { get; set; }
    }
}
