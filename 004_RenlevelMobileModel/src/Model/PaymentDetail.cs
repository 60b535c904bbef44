/*
 * Holds one payment record and formats it for display, showing the amount as currency text and the
 * date as short date text.
 */
using Renlevel.Mobile.Model.Model.App;
using System;
using System.Globalization;

namespace Renlevel.Mobile.Model.Model
{
    public class PaymentDetail : BaseModel
    {
        public int PaymentId { get; set; }
        /// <summary>
        ///  Payment method.
        /// Ex: 1-Credit Card, 2-ATH
        /// </summary>
        public StringLocalizable PaymentMethod { get; set; }

        /// <summary>
        /// Amount paid.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Always uses en-US currency rules, whatever the device culture: 1234.5 becomes
        /// "$1,234.50".
        /// </summary>
        public string AmountString { get => string.Format(new CultureInfo("en-US"), "{0:C}", this.Amount); }

        /// <summary>
        /// Payment Date.
        /// </summary>
        public DateTime? PaymentDate { get; set; }

        /// <summary>
        /// A null date and DateTime.MinValue both show "-"; other dates use the current culture's
        /// short pattern.
        /// </summary>
        public string PaymentDateString { get => this.PaymentDate is null || this.PaymentDate == DateTime.MinValue
                    ? "-"
                    : this.PaymentDate.Value.ToString("d"); }

        public StringLocalizable Status { get; set; }
    }
}
