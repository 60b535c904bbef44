/*
 * Groups providers for one contact address in an ObservableCollection, which raises change
 * notifications, with two network ids kept beside them.
 */
using System.Collections.ObjectModel;

namespace Renlevel.Mobile.Model.Model
{
    public class ContactAddressProviders
    {
        public ObservableCollection<ProviderResponse> ProviderResponseCollection { get; set; }

        public ContactAddress ContactAddress { get; set; }

        public int BestDoctorsNetworkId { get; set; }

        public int CentroExcellentNetworkId { get; set; }
    }
}
