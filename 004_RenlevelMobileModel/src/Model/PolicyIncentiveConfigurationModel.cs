/*
 * Configures a policy incentive: its plain and localized name and description, amount and issuer,
 * and a first-year-only and a due-date-range flag. It also holds a reason code and optional start
 * and end dates.
 */
using Renlevel.Mobile.Model.Model.App;
using System;

namespace Renlevel.Mobile.Model.Model
{
    public class PolicyIncentiveConfigurationModel
    {
        public string Name { get; set; }

        public StringLocalizable NameLocalizable { get; set; }

        public decimal Amount { get; set; }

        public bool OnlyFirstYear { get; set; }

        public bool DueDateInIncentiveRange { get; set; }

        /// <summary>
        /// Issuer
        /// </summary>
        public int IssuerId { get; set; }

        public bool IsMemberPortal { get; set; }

        public StringLocalizable DescriptionLocalizable { get; set; }

        public int DebitCompanyReason { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// StartDate and EndDate are nullable, so either bound can be left unset.
        /// </summary>
        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }


    }
}
