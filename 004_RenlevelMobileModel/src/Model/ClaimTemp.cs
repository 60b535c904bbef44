/*
 * Draft claim for a policy member, with a service date, comments and its temporary files as
 * ClaimFileTemp items.
 */
using System;
using System.Collections.Generic;

namespace Renlevel.Mobile.Model.Model
{
    public class ClaimTemp : BaseModel
    {
        /// <summary>
        /// ClaimId is nullable, so a draft may have no claim id yet.
        /// </summary>
        public Int32? ClaimId { get; set; }
        public Int32 PolicyId { get; set; }
        public Int32 MemberId { get; set; }
        public DateTime ServiceDate { get; set; }
        public Int32? ReceivedMethodId { get; set; }
        public String CreatedUser { get; set; }
        public Boolean ApplyToPremium { get; set; }
        public String Comments { get; set; }
        public List<ClaimFileTemp> Files { get; set; }
    }
}
