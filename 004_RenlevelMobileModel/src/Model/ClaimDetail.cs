/*
 * Claim line as shown to a member: status, service dates, per-line amounts and running totals,
 * with the totals also exposed as formatted strings. Only the string properties are computed;
 * every other value is set by the caller.
 */
using Renlevel.Mobile.Model.Model.App;
using System;

namespace Renlevel.Mobile.Model.Model
{
    public class ClaimDetail : BaseModel
    {
        public Int32 ClaimId { get; set; }
        public Int32 ClaimNumber { get; set; }
        public StringLocalizable Status { get; set; }
        public Int32 StatusId { get; set; }
        /// <summary>
        /// From and Thru are nullable; FromThru is a separate string that nothing here derives from
        /// them.
        /// </summary>
        public DateTime? From { get; set; }
        public DateTime? Thru { get; set; }
        public Boolean CarryOver { get; set; }
        public String BillingProvider { get; set; }
        public Decimal BilledAmount { get; set; }
        public Decimal IneligibleAmount { get; set; }
        public Decimal DiscountAmount { get; set; }
        public Decimal DeductibleAmount { get; set; }
        public Decimal CoinsuranseAmount { get; set; }
        public Decimal CopayAmount { get; set; }
        public Decimal PaidAmount { get; set; }
        public Decimal? ProviderPaidAmount { get; set; }
        public String ClaimConfirmationNumber { get; set; }
        public String ClaimSubmissionNumber { get; set; }
        public Int32 PendingDays { get; set; }
        public Decimal TotalBilledAmount { get; set; }
        public Decimal TotalIneligibleAmount { get; set; }
        public Decimal TotalDiscountAmount { get; set; }
        public Decimal TotalDeductibleAmount { get; set; }
        public Decimal TotalCoinsuranseAmount { get; set; }
        public Decimal TotalCopayAmount { get; set; }
        public Decimal TotalPaidAmount { get; set; }

        public Int32 Total { get; set; }

        public Boolean EOBEnable { get; set; }

        public String FromThru { get; set; }

        /// <summary>
        /// Each of these string properties formats its total with "N2" under the current culture,
        /// so 1234.5 becomes "1,234.50" in en-US. They are recomputed on every read and have no
        /// setter.
        /// </summary>
        public String TotalBilledAmountString => TotalBilledAmount.ToString("N2");
        public String TotalIneligibleAmountString => TotalIneligibleAmount.ToString("N2");
        public String TotalDiscountAmountString => TotalDiscountAmount.ToString("N2");
        public String TotalDeductibleAmountString => TotalDeductibleAmount.ToString("N2");
        public String TotalCoinsuranseAmountString => TotalCoinsuranseAmount.ToString("N2");
        public String TotalPaidAmountString => TotalPaidAmount.ToString("N2");
        public String TotalCopayAmountString => TotalCopayAmount.ToString("N2");

        /// <summary>
        /// EnableEOB and EOBEnable are two independent flags; neither is computed from the other.
        /// </summary>
        public Boolean EnableEOB { get; set; }
    }
}
