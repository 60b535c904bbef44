/*
 * Carries a route search: origin and destination city IDs, the journey day and a departure time
 * kept as text.
 */
using System;

namespace Renlevel.Mobile.Model.Model.App
{
    public class SearchParameters
    {
        public int FromCityId { get; set; }

        public int ToCityId { get; set; }

        public DateTime JourneyDate { get; set; }

        public string DepartureTime { get; set; }

    }
}
