/*
 * Invoice with amount, due date and status, plus two formatted strings for display.
 */
using Renlevel.Mobile.Model.Model.App;
using System;
using System.Globalization;

namespace Renlevel.Mobile.Model.Model
{
    public class InvoiceDetail : BaseModel
    {
        public int InvoiceId { get; set; }

        public string InvoiceNumber { get; set; }

        public decimal Amount { get; set; }

        /// <summary>
        /// Always formats with en-US regardless of device culture, so 1234.5 becomes "$1,234.50"; a
        /// new CultureInfo is created on each read.
        /// </summary>
        public string AmountString => string.Format(new CultureInfo("en-US"), "{0:C}", this.Amount);

        public DateTime DueDate { get; set; }

        /// <summary>
        /// As in DocumentDetail, DateTime.MinValue shows as "-" and other dates use the current
        /// culture's short date pattern.
        /// </summary>
        public string DueDateString => DueDate != DateTime.MinValue ? DueDate.ToString("d") : "-";

        public int StatusId { get; set; }

        public StringLocalizable Status { get; set; }

        public bool IsExternalUserValidDate { get; set; }

        public bool IsAddressConfirmed { get; set; }
    }
}
