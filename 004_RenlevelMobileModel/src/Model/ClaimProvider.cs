/*
 * One provider entry on a claim, with its charges in a given Currency, its country of service and
 * its service date range.
 */
using System;

namespace Renlevel.Mobile.Model.Model
{
    public class ClaimProvider : BaseModel
    {
        public string BillingProviderName { get; set; }

        public Country CountryOfService { get; set; }

        /// <summary>
        /// Charges is a bare decimal; the paired Currency property names the currency it is in.
        /// </summary>
        public decimal Charges { get; set; }

        public Currency Currency { get; set; }
        
        public bool IsCountryOfServiceOutsideUS { get; set; }

        public DateTime DateOfServiceDateFrom { get; set; }

        /// <summary>
        /// Both service dates are non-nullable, so unset values are DateTime.MinValue; nothing here
        /// checks that the from date precedes the to date.
        /// </summary>
        public DateTime DateOfServiceDateTo { get; set; }

        public string DescriptionOfProcedure { get; set; }

        public int UploadBillId { get; set; }

        public string UploadBillTitle { get; set; }

        public string LocalInsurance { get; set; }

        public bool IsLocalInsurance { get; set; }
    }
}
