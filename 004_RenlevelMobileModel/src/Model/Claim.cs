/*
 * Full claim for a policy member: identifiers, dates, attachments and nested provider and banking
 * data. Each uploaded document is a byte array paired with a string holding its name. Nullable ids
 * sit beside the objects they refer to, such as TypeOfServiceId with TypeOfService and
 * ClaimBankingInformationId with ClaimBankingInformation. Nothing here keeps such pairs in step.
 */
using System;
using System.Collections.Generic;

namespace Renlevel.Mobile.Model.Model
{
    public class Claim : BaseModel
    {
        public Int32 ClaimId { get; set; }
        public DateTime ClaimDate { get; set; }
        public Int32 PolicyId { get; set; }
        public Int32 MemberId { get; set; }
        public MemberDetail MemberDetail { get; set; }
        public String SubmissionNumber { get; set; }
        public String PolicyHolderEmail { get; set; }
        public Int32 ClaimFormId { get; set; }
        public String ClaimFormName { get; set; }
        /// <summary>
        /// MedicalRecords holds the file contents in memory and MedicalRecordsName its name; the
        /// same pattern repeats for every other byte[] field.
        /// </summary>
        public byte[] MedicalRecords { get; set; }
        public String MedicalRecordsName { get; set; }
        public byte[] GeneralDocuments { get; set; }
        public String GeneralDocumentsName { get; set; }
        public String Comments { get; set; }
        public Int32 LastStep { get; set; }
        /// <summary>
        /// SubmitDate is nullable, unlike ClaimDate and CreateDate, so a claim can exist with no
        /// submit date set.
        /// </summary>
        public DateTime? SubmitDate { get; set; }
        public String BatchNumber { get; set; }
        public DateTime CreateDate { get; set; }
        public String CreateUser { get; set; }
        public Boolean IsDeleted { get; set; }
        public Int32 StatusId { get; set; }
        public Boolean IsBanking { get; set; }
        public Int32? DiagnosisCodeId { get; set; }
        public String DiagnosisOther { get; set; }
        public Int32? TypeOfServiceId { get; set; }
        public TypeOfService TypeOfService { get; set; }
        public String TypeOfServiceOther { get; set; }
        public Boolean RelatedToAccident { get; set; }
        public DateTime? FirstSympthomDate { get; set; }
        public DateTime? SimilarSympthomPreviously { get; set; }
        public String MedicalHistory { get; set; }
        public String TreatingPhysician { get; set; }
        /// <summary>
        /// PoliceReportId is a non-nullable Int32, so it defaults to 0 when not set.
        /// </summary>
        public Int32 PoliceReportId { get; set; }
        public String PoliceReportName { get; set; }
        public String OtherInsuranceCompanyName { get; set; }
        public byte[] OtherInsuranceBill { get; set; }
        public String OtherInsuranceBillName { get; set; }
        public byte[] OtherInsuranceBenefits { get; set; }
        public String OtherInsuranceBenefitsName { get; set; }
        public byte[] OtherInsuranceMedicalRecords { get; set; }
        public String OtherInsuranceMedicalRecordsName { get; set; }
        public Int32? ClaimBankingInformationId { get; set; }
        public Int32? FastTrackRuleId { get; set; }
        public List<ClaimProvider> Providers { get; set; }
        public ClaimBankingInformation ClaimBankingInformation { get; set; }
    }
}
