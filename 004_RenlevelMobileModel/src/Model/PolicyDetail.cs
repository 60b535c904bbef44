/*
 * Gathers a policy's identity, holder, status, contact and billing figures, and exposes string
 * properties that format them for display. Money uses fixed en-US currency formatting. Dates use
 * the current culture's short pattern and show "-" when unset, meaning MinValue or null.
 * CompletePolicyNumber combines the current and legacy numbers.
 */
using Renlevel.Mobile.Model.Model.App;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Renlevel.Mobile.Model.Model
{
    public class PolicyDetail : BaseModel
    {
        public string PolicyNumber { get; set; }
        public string LegacyPolicyNumber { get; set; }
        /// <summary>
        /// Puts the legacy number on a second line in parentheses: "P1" with legacy "L9" gives
        /// "P1", a line break, then "(L9)". A null or empty legacy number returns PolicyNumber
        /// alone.
        /// </summary>
        public string CompletePolicyNumber 
        {
            get
            {
                if (!String.IsNullOrEmpty(LegacyPolicyNumber))
                    return PolicyNumber + "\n(" + LegacyPolicyNumber + ")";
                else
                    return PolicyNumber;
            }
        }
        public string Issuer { get; set; }
        public string PrimaryMember { get; set; }
        public DateTime DOB { get; set; }
        public StringLocalizable Language { get; set; }
        public string PlanClass { get; set; }
        public StringLocalizable PolicyStatus { get; set; }
        public DateTime? FirstEffectiveDate { get; set; }
        public string Country { get; set; }
        public string CountryZone { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public List<ContactIdentification> ContactIdentifications { get; set; }

        //Personal Information subject
        public string OwnerAddress { get; set; }
        public string OwnerCity { get; set; }
        public string OwnerProvince { get; set; }
        public string OwnerPostalCode { get; set; }
        public string OwnerCountryCode { get; set; }

        public decimal TotalPremium { get; set; }

        /// <summary>
        /// TotalPremium, NextPayment and Balance are all shown with en-US currency formatting
        /// regardless of the Currency field, so 50 appears as "$50.00".
        /// </summary>
        public string TotalPremiumString { get => string.Format(new CultureInfo("en-US"), "{0:C}", this.TotalPremium); }

        public decimal NextPayment { get; set; }

        public string NextPaymentString { get => string.Format(new CultureInfo("en-US"), "{0:C}", this.NextPayment); }

        public DateTime NextPaymentDue { get; set; }

        /// <summary>
        /// NextPaymentDue is not nullable, so only DateTime.MinValue maps to "-".
        /// </summary>
        public string NextPaymentDueString { get => this.NextPaymentDue == DateTime.MinValue ? "-" : this.NextPaymentDue.ToString("d"); }

        public decimal Balance { get; set; }

        /// <summary>
        /// Due Payment Balance (sin contar los proximos 10 dias)
        /// </summary>
        public decimal DuePaymentBalance { get; set; }

        /// <summary>
        /// Formats Balance, not DuePaymentBalance; the latter has no string form here.
        /// </summary>
        public string BalanceString { get => string.Format(new CultureInfo("en-US"), "{0:C}", this.Balance); }

        /// <summary>
        /// 1- Monthly, 2-Quarterly, 3-Semester, 4-Anual
        /// </summary>
        /// <see cref="PaymentFrequencyEnum"/>
        public StringLocalizable PaymentFrequency { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// DeductibleDetails and ContactIdentifications are not created by this class, so they stay
        /// null until assigned.
        /// </summary>
        public List<DeductibleDetail> DeductibleDetails { get; set; }

        /// <summary>
        /// DOB is not nullable, so an unset value of DateTime.MinValue shows "-".
        /// </summary>
        public string DobString { get => this.DOB == DateTime.MinValue ? "-" : this.DOB.ToString("d"); }

        public string FirstEffectiveDateString
        {
            get
            {
                // The null check comes first, so .Value is read only when a date is set.
                return this.FirstEffectiveDate is null || this.FirstEffectiveDate == DateTime.MinValue
                    ? "-"
                    : this.FirstEffectiveDate.Value.ToString("d");
            }
        }
    }
}
