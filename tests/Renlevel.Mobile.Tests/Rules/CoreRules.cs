// Rules of the core services (003): how RestService builds its query and reports a server's error,
// and how UrlConstants picks the production or development server.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Renlevel.Mobile.Maui.Services;
using Renlevel.Mobile.MauiCore.Services.Shared;
using Renlevel.Mobile.MauiCore.Utility;
using Xunit;

namespace Renlevel.Mobile.Tests.Rules;

public sealed class RestServiceRules : IDisposable
{
    private readonly HttpListener _server = new();
    /// <summary>
    /// The service under test sends real HTTP requests to the listener through a plain handler.
    /// </summary>
    private readonly RestService _rest = new(new HttpClientHandler());
    private readonly string _url;
    /// <summary>
    /// _query holds the query string of the last request Call served, for the assertions that
    /// follow it.
    /// </summary>
    private string _query;

    /// <summary>A server on a free loopback port answering every request with (status, body).</summary>
    public RestServiceRules()
    {
        // Port 0 lets the system choose a free port. The probe is stopped at once so HttpListener
        // can bind that port under the prefix.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        _url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        _server.Prefixes.Add(_url);
        _server.Start();
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so each test has its own listener; Dispose closes
    /// it.
    /// </summary>
    public void Dispose() => _server.Close();

    /// <summary>
    /// The call is started before waiting on the listener; awaiting the listener first would never
    /// finish because no request would come. The reply carries the given status and body, and Call
    /// returns what the service made of it.
    /// </summary>
    private async Task<T> Call<T>(Func<Task<T>> call, int status, string body)
    {
        var pending = call();
        var context = await _server.GetContextAsync();
        _query = context.Request.Url.Query;
        context.Response.StatusCode = status;
        var bytes = Encoding.UTF8.GetBytes(body);
        await context.Response.OutputStream.WriteAsync(bytes);
        // Closing the response ends the reply, so the client's pending call can complete.
        context.Response.Close();
        return await pending;
    }

    [Fact]
    public async Task Query_holds_each_non_null_value_in_invariant_text_and_children_only_when_asked()
    {
        var culture = CultureInfo.CurrentCulture;
        // pt-BR writes 12.5 as 12,5, so the expected query shows that values are written as
        // invariant text.
        CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
        try
        {
            var list = await Call(() => _rest.LoadDataAsync<int>(_url + "api/X", new { policyId = 5, amount = 12.5m, memberId = (int?)null, name = "a b&c" }), 200, "[1,2]");
            Assert.Equal([1, 2], list);
            // memberId is null and left out; the space and the ampersand in name are escaped as
            // %20 and %26.
            Assert.Equal("?policyId=5&amount=12.5&name=a%20b%26c", _query);

            // With the last argument true, the nested range object's non-null members appear as
            // top-level keys; thru is null and is dropped.
            await Call(() => _rest.GetAsync<List<int>>(_url + "api/X", new { policyId = 5, range = new { from = 2020, thru = (int?)null } }, true), 200, "[]");
            Assert.Equal("?policyId=5&from=2020", _query);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Theory]
    [InlineData(404, "{\"Message\":\"Policy not found.\"}", "Policy not found.")]
    [InlineData(500, "Database offline", "Database offline")]
    [InlineData(400, "", "Bad Request")]
    public async Task Error_status_throws_with_the_servers_message(int status, string body, string message)
    {
        // The rows cover the Message field of a JSON body, a plain-text body taken whole, and an
        // empty body that yields the status's reason phrase.
        var error = await Assert.ThrowsAsync<HttpRequestException>(() => Call(() => _rest.GetAsync(_url + "api/File", new { id = 1 }), status, body));
        Assert.Equal(message, error.Message);
        Assert.Equal((HttpStatusCode)status, error.StatusCode);
    }
}

/// <summary>Runs with the app (Preferences hold the development switch); puts the server address back.</summary>
[Collection("app")]
public class UrlConstantsRules(AppFixture app)
{
    [Fact]
    public void Development_switch_picks_the_development_server_read_at_each_use()
    {
        var account = new AccountInfoService();
        var urls = new UrlConstants(account);
        var wasDev = account.EnableDevEnvironment;
        try
        {
            // One base address ends in a slash and the other does not, yet both give the same
            // LoginUrl path.
            Environment.SetEnvironmentVariable("RENLEVEL_API_URL", "http://127.0.0.1:7001");
            Environment.SetEnvironmentVariable("RENLEVEL_API_DEV_URL", "http://127.0.0.1:7002/");
            account.EnableDevEnvironment = false;
            Assert.Equal("http://127.0.0.1:7001/api/LoginUrl", urls.LoginUrl);
            // urls is built once, and LoginUrl changes as soon as the flag flips, so the flag is
            // read at each use.
            account.EnableDevEnvironment = true;
            Assert.Equal("http://127.0.0.1:7002/api/LoginUrl", urls.LoginUrl);
            Environment.SetEnvironmentVariable("RENLEVEL_API_DEV_URL", null);
            // With the development variable cleared, a built-in default base is used.
            Assert.Equal("http://127.0.0.1:5080/api/LoginUrl", urls.LoginUrl);
        }
        finally
        {
            account.EnableDevEnvironment = wasDev;
            // Both variables are set to the fixture's server address, not to their earlier values,
            // so later app tests keep reaching it.
            Environment.SetEnvironmentVariable("RENLEVEL_API_URL", app.Url);
            Environment.SetEnvironmentVariable("RENLEVEL_API_DEV_URL", app.Url);
        }
    }
}
