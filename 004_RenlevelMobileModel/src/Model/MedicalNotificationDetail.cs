/*
 * Medical notification for a member, with status, intake number, diagnostic, doctor name and
 * phone, and a prescription image held as bytes.
 */
using Renlevel.Mobile.Model.Model.App;
using System;

namespace Renlevel.Mobile.Model.Model
{
    public class MedicalNotificationDetail : BaseModel
    {
        public int MedicalNotificationId { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Formats with the current culture's short date pattern and has no placeholder branch, so
        /// DateTime.MinValue prints as a date rather than "-".
        /// </summary>
        public string CreatedDateString => CreatedDate.ToString("d");
        public string MemberName { get; set; }
        public StringLocalizable Status { get; set; }
        public string IntakeNumber { get; set; }
        public string Diagnostic { get; set; }
        public string DoctorName { get; set; }
        public string PhoneNumber { get; set; }
        public byte[] PrescriptionImg { get; set; }
    }
}
