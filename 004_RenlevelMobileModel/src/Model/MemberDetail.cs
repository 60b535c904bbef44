/*
 * Member of a policy with names, status, type, coverage dates and deductibles, plus two computed
 * display strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model.App;

namespace Renlevel.Mobile.Model.Model
{
    public class MemberDetail : BaseModel
    {
        /// <summary>
        /// Static and mutable, so changing it alters DeductiblesText for every instance.
        /// </summary>
        public static string OfText = "of";
        public Int32 MemberId { get; set; }
        public MemberStatusEnum MemberStatus { get; set; }
        /// <summary>
        /// The middle name is wrapped in spaces and a double space collapsed, so "A", "B", "C"
        /// gives "A B C" and an empty or null middle name gives "A C".
        /// </summary>
        public String FullName => FirstName + (" " + MiddleName + " ").Replace("  ", " ") + LastName;
        public String FirstName { get; set; }
        public String MiddleName { get; set; }
        public String LastName { get; set; }
        public Int32 MemberEligibilityId { get; set; }
        public MemberTypeEnum MemberTypeId { get; set; }
        public StringLocalizable MemberType { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Null or empty DeductibleDetails gives "-". Otherwise each line is the amount, OfText,
        /// the maximum padded to 9 characters and Type padded to 16, joined by newlines. For
        /// example, deductible 100 and maximum 500 give "$100.00 of   $500.00" in en-US, followed
        /// by the padded Type; a null Type throws.
        /// </summary>
        public String DeductiblesText => DeductibleDetails?.Any() == true ?
                                    string.Join("\n", DeductibleDetails.Select(x => $"${x.Deductible:N2} {OfText} " + $"${x.Maximum:N2}".PadLeft(9) + $"{x.Type.ToString().PadLeft(16)}"))
                                    : "-";

        public List<DeductibleDetail> DeductibleDetails { get; set; }
    }
}
