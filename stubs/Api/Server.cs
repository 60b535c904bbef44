// Stands in for the insurer's server: route registration, one lock over the state, error answers
// ({"Message": ...} with an HTTP error status, which the app's RestService shows).
namespace Api.Stubs;

public static class Server
{
    public static Data D;
    public static IConfiguration Config;

    public static void Get(this WebApplication app, string name, Func<HttpRequest, object> f) =>
        app.MapGet("/api/" + name, (HttpRequest r) => Run(() => f(r)));

    public static void Post<T>(this WebApplication app, string name, Func<T, HttpRequest, object> f) =>
        app.MapPost("/api/" + name, async (HttpRequest r) =>
        {
            T b;
            try { b = await Json.Read<T>(r); }
            catch (Newtonsoft.Json.JsonException e) { return Fail(400, e.Message); }
            return Run(() => f(b, r));
        });

    public static IResult Run(Func<object> f)
    {
        lock (D)
            return Json.Out(f());
    }

    public static IResult Fail(int status, string message) =>
        Results.Content(Json.Text(new { Message = message }), "application/json", null, status);

    public static string Setting(string name, string fallback) => string.IsNullOrEmpty(Config[name]) ? fallback : Config[name];
}
