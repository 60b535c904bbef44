/*
 * Derives a policy year's end date and a display label from its start date.
 */
using System;

namespace Renlevel.Mobile.Model.Model
{
   public class PolicyYear : BaseModel
    {
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Adds one year and then subtracts a day, so a start on the 1st of a month ends on the
        /// last day of the previous month a year later.
        /// </summary>
        public DateTime EndDate => this.StartDate.AddYears(1).AddDays(-1);

        public string Name
        {
            get
            {
                return $"{this.StartDate:d} ---- {this.EndDate:d}";
            }
        }
    }
}
