/*
 * Pharmacy request data for a member: prescription date, diagnosis, doctor, phone and the
 * prescription's front photo as raw bytes.
 */
using System;

namespace Renlevel.Mobile.Model.Model
{
    public class Pharmacy : BaseModel
    {
        public int MemberId { get; set; }
        public DateTime PrescriptionDate { get; set; }
        public string Diagnostic { get; set; }
        public string DoctorName { get; set; }
        public string MemberPhone { get; set; }
        public byte[] PrescriptionFrontPhoto { get; set; }
    }
}
