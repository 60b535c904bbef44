// Stands in for the insurer's server: its JSON conventions (Newtonsoft, PascalCase, enums as numbers,
// StringLocalizable as {"EN":..,"ES":..,"PT":..}) and small request helpers.
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Renlevel.Mobile.Model.Model.App;

namespace Api.Stubs;

public static class Json
{
    public static readonly JsonSerializerSettings Settings = new()
    {
        ContractResolver = new DataOnly(),
        Converters = { new LocalizableConverter() }
    };

    public static string Text(object o) => JsonConvert.SerializeObject(o, Settings);
    public static T Clone<T>(T o) => JsonConvert.DeserializeObject<T>(Text(o), Settings);
    public static IResult Out(object o) => o as IResult ?? Results.Content(Text(o), "application/json");

    public static async Task<T> Read<T>(HttpRequest r)
    {
        var body = await new StreamReader(r.Body).ReadToEndAsync();
        r.HttpContext.Items["body"] = body;
        return string.IsNullOrWhiteSpace(body) ? default : JsonConvert.DeserializeObject<T>(body, Settings);
    }

    public static string Q(this HttpRequest r, string name) => r.Query[name].FirstOrDefault();
    public static int Int(this HttpRequest r, string name) => int.TryParse(r.Q(name), out var i) ? i : 0;
    public static decimal Dec(this HttpRequest r, string name) => decimal.TryParse(r.Q(name), NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : 0;
    public static DateTime Date(this HttpRequest r, string name) =>
        DateTime.TryParse(r.Q(name), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.Today;
    public static string Base(this HttpRequest r) => $"{r.Scheme}://{r.Host}/";

    public static StringLocalizable SL(string en, string es, string pt) => new() { EN = en, ES = es, PT = pt };

    // Computed, read-only properties of the model classes are left out, as a server sends only data.
    class DataOnly : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
        {
            var p = base.CreateProperty(member, ms);
            if (!p.Writable && member.DeclaringType.Assembly == typeof(StringLocalizable).Assembly) p.ShouldSerialize = _ => false;
            return p;
        }
    }

    class LocalizableConverter : JsonConverter<StringLocalizable>
    {
        public override void WriteJson(JsonWriter w, StringLocalizable v, JsonSerializer s) =>
            new JObject { ["EN"] = v.EN, ["ES"] = v.ES, ["PT"] = v.PT }.WriteTo(w);

        public override StringLocalizable ReadJson(JsonReader r, Type t, StringLocalizable e, bool has, JsonSerializer s)
        {
            var o = JToken.Load(r);
            return o.Type == JTokenType.Object ? SL((string)o["EN"], (string)o["ES"], (string)o["PT"])
                : o.Type == JTokenType.Null ? null : new StringLocalizable((string)o);
        }
    }
}
