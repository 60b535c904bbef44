/*
 * Holds a user account with its member and policy context. This covers identifiers and
 * credentials, account, policy and language enums, policy status and balances, renewal and due
 * dates, agent data and feature flags. MemberName builds a display name from up to four name
 * parts.
 */
using Renlevel.Mobile.Model.Enums;
using System;
using System.Collections.Generic;

namespace Renlevel.Mobile.Model.Model
{
    public class User : BaseModel
    {
        /// <summary>
        /// Members starts as an empty list, so it can be filled without a null check.
        /// </summary>
        public User()
        {
            Members = new List<MemberDetail>();
        }

        public int UserId { get; set; }
        public int MemberId { get; set; }
        public int ContactId { get; set; }
        public List<MemberDetail> Members { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public AccountTypeEnum UserType { get; set; }
        /// <summary>
        /// Member's Country Code.
        /// Ex. PA, CR, ES, SOUTHAMERICA 
        /// </summary>
        public PolicyTypeEnum PolicyType { get; set; }
        public LanguageEnum Language { get; set; }
        public int CountryId { get; set; }
        public string Country { get; set; }

        /// <summary>
        /// Issuer, PolicyId, PolicyGroupId, FirstEffectiveDate, RenewalDate and DueDate are
        /// nullable, so unset values stay null rather than 0 or MinValue.
        /// </summary>
        public IssuerEnum? Issuer { get; set; }

        public int? PolicyId { get; set; }
        public int? PolicyGroupId { get; set; }
        public string PolicyNumber { get; set; }
        public string LegacyPolicyNumber { get; set; }
        public PolicyStatusEnum PolicyStatus { get; set; }
        public DateTime? FirstEffectiveDate { get; set; }
        public bool AllowCertificatesToPay { get; set; }
        /// <summary>
        /// PaymentBalance and Balance are separate decimals, and nothing in this class links them.
        /// </summary>
        public decimal PaymentBalance { get; set; }
        public decimal Balance { get; set; }
        public DateTime? RenewalDate { get; set; }
        public DateTime? DueDate { get; set; }
        public bool RenewalAddressConfirmed { get; set; }
        public int AgentId { get; set; }
        public string AgentName { get; set; }
        
        public string MemberName
        {
            get
            {
                // Starts from the first name and appends the middle, mother's maiden and last
                // names, each after one space and only when not null or whitespace. First "F", a
                // blank middle name, maiden "M" and last "L" give "F M L".
                var name = this.MemberFirstName;

                if (!String.IsNullOrWhiteSpace(this.MiddleName))
                    name = name + " " + this.MiddleName;

                if (!String.IsNullOrWhiteSpace(this.MotherMaidenName))
                    name = name + " " + this.MotherMaidenName;

                if (!String.IsNullOrWhiteSpace(this.MemberLastName))
                    name = name + " " + this.MemberLastName;

                // The first name itself is not checked, so a null or empty first name makes the
                // result start with a space when any later part is present.
                return name;
            }
        }
        public string MemberFirstName { get; set; }
        public string MemberLastName { get; set; }
        public string MiddleName { get; set; }
        public string MotherMaidenName { get; set; }
        public bool IsActive { get; set; }
        public bool ConfirmedEmail { get; set; }
        public bool IsTeleMedicine { get; set; }
        public bool HasPharmacy { get; set; }
        public int LineOfBusiness { get; set; }
    }
}
