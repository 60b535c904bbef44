/*
 * Flattened provider row for a list display, with charges already held as text rather than as a
 * decimal.
 */
namespace Renlevel.Mobile.Model.Model
{
    public class ClaimProviderInfoSummaryForListView
    {
        public string BillingProviderName { get; set; }

        public string TypeOfService { get; set; }

        public string Charges { get; set; }
    }
}
