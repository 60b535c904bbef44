/*
 * Groups one member's responsibility items under a header, as the list itself, for grouped list
 * display.
 */
using Renlevel.Mobile.Model.Model.App;
using System.Collections.Generic;

namespace Renlevel.Mobile.Maui.Model
{
    public class PatientRespHeaderModel : List<PatientRespItemModel>
    {
        public string FullName { get; set; }

        public StringLocalizable MemberType { get; set; }

        /// <summary>
        /// Uses MemberType's string form, giving "FullName (type)".
        /// </summary>
        public string DisplayName => $"{FullName} ({MemberType})";

        public PatientRespHeaderModel(string fullName, StringLocalizable memberType)
        {
            FullName = fullName;
            MemberType = memberType;
        }
    }
}
