using System.Globalization;

namespace Renlevel.Mobile.Model.QueryStringParameterObject
{
    /// <summary>
    /// Turns a parameter object (usually anonymous) into a query string: each public property name
    /// becomes a parameter name, its value is written with the invariant culture, and null values are
    /// left out. With processChildren, properties of nested objects are added under their own names.
    /// </summary>
    public static class QueryStringParameters
    {
        public static string ToQueryString(object parameters, bool processChildren = false)
        {
            var pairs = new List<string>();
            Add(pairs, parameters, processChildren);
            return pairs.Count == 0 ? string.Empty : "?" + string.Join("&", pairs);
        }

        private static void Add(List<string> pairs, object parameters, bool processChildren)
        {
            if (parameters == null)
                return;
            foreach (var property in parameters.GetType().GetProperties())
            {
                var value = property.GetValue(parameters);
                if (value == null)
                    continue;
                if (processChildren && Type.GetTypeCode(value.GetType()) == TypeCode.Object && value is not Guid)
                {
                    Add(pairs, value, true);
                    continue;
                }
                pairs.Add($"{Uri.EscapeDataString(property.Name)}={Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture))}");
            }
        }
    }
}
