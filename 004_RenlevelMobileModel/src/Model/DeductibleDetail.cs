/*
 * One deductible line: amount and maximum as decimals plus a typed label;
 * MemberDetail.DeductiblesText renders a list of these.
 */
using System;
using Renlevel.Mobile.Model.Model.App;

namespace Renlevel.Mobile.Model.Model
{
    public class DeductibleDetail : BaseModel
    {
        public Int32 TypeId { get; set; }
        public Decimal Deductible { get; set; }
        public Decimal Maximum { get; set; }
        public StringLocalizable Type { get; set; }
    }
}
