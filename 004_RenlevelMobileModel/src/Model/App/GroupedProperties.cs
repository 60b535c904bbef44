/*
 * Holds label/value pairs in an observable list that also carries a long and a short name, so one
 * group can be bound as a titled section.
 */
using System.Collections.ObjectModel;

namespace Renlevel.Mobile.Model.Model.App
{
    public class PropertyValue
    {
        public string Property { get; set; }
        public string Value { get; set; }
    }


    public class GroupedProperties : ObservableCollection<PropertyValue>
    {
        public string LongName { get; set; }
        public string ShortName { get; set; }
    }
}
