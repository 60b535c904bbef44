// Stands in for the phone and MAUI's platform layer: handlers for the app, windows, pages and web views.
using System.Net;
using System.Text.RegularExpressions;
using Jint;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace Renlevel.Mobile.Host;

/// <summary>The app's services as the platform's MauiContext sees them, plus the platform's own parts.</summary>
internal sealed class PhoneServices(IServiceProvider app, PhoneHost phone) : IServiceProvider, IKeyedServiceProvider
{
    private readonly IAnimationManager _animations = new AnimationManager(new UiTicker(phone.Dispatcher));

    public object GetService(Type serviceType) =>
        serviceType == typeof(IAnimationManager) ? _animations : app.GetService(serviceType);

    public object GetKeyedService(Type serviceType, object serviceKey) => serviceKey switch
    {
        "Microsoft.Maui.Controls.DisplayAlert" => (Func<Page, AlertArguments, Task<bool>>)phone.Alert,
        "Microsoft.Maui.Controls.DisplayActionSheet" => (Func<Page, ActionSheetArguments, Task<string>>)phone.ActionSheet,
        "Microsoft.Maui.Controls.DisplayPrompt" => (Func<Page, PromptArguments, Task<string>>)phone.Prompt,
        _ => (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey),
    };

    public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} for key {serviceKey}.");

    /// <summary>The display's frame clock: animation frames run on the UI thread.</summary>
    private sealed class UiTicker(UiDispatcher dispatcher) : Ticker
    {
        private IDispatcherTimer _timer;

        public override bool IsRunning => _timer?.IsRunning ?? false;

        public override void Start()
        {
            _timer ??= dispatcher.CreateTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(16);
            _timer.Tick -= OnTick;
            _timer.Tick += OnTick;
            _timer.Start();
        }

        public override void Stop() => _timer?.Stop();

        private void OnTick(object sender, EventArgs e) => Fire?.Invoke();
    }
}

/// <summary>Platform side of the application and its window: only holds the MauiContext.</summary>
internal sealed class ElementStandIn() : ElementHandler<IElement, object>(new PropertyMapper<IElement, ElementStandIn>())
{
    protected override object CreatePlatformElement() => new();
}

/// <summary>Platform side of a page or view: the page counts as shown; a navigation page's stack is
/// taken over as soon as it is asked for.</summary>
internal sealed class PageStandIn() : ViewHandler<IView, object>(new PropertyMapper<IView, PageStandIn>(), Commands)
{
    /// <summary>
    /// Navigation is reported finished on the next dispatch, with nothing shown or animated; MAUI's
    /// platform handler first builds the new page stack on screen and only then calls
    /// NavigationFinished.
    /// </summary>
    private static readonly CommandMapper<IView, PageStandIn> Commands = new()
    {
        ["RequestNavigation"] = (handler, view, request) => Dispatcher.GetForCurrentThread()
            .Dispatch(() => ((IStackNavigation)view).NavigationFinished(((NavigationRequest)request).NavigationStack)),
    };

    protected override object CreatePlatformView() => new();
}

/// <summary>Platform side of a WebView: loads the page over HTTP and runs its scripts with Jint.</summary>
public sealed class WebViewStandIn() : ViewHandler<IWebView, object>(Map, Commands)
{
    private static readonly HttpClient Http = new();

    private static readonly PropertyMapper<IWebView, WebViewStandIn> Map = new() { [nameof(IWebView.Source)] = (h, v) => h.Load() };

    private static readonly CommandMapper<IWebView, WebViewStandIn> Commands = new()
    {
        [nameof(IWebView.EvaluateJavaScriptAsync)] = (h, v, a) => h.Evaluate((EvaluateJavaScriptAsyncRequest)a),
        [nameof(IWebView.Eval)] = (h, v, a) => h.Evaluate(new EvaluateJavaScriptAsyncRequest((string)a)),
        [nameof(IWebView.Reload)] = (h, v, a) => h.Load(),
    };

    public string Url { get; private set; }

    public string Html { get; private set; }

    /// <summary>The page's links and forms, which the user can tap and fill in as in the phone's browser.</summary>
    public List<object> Controls { get; } = new();

    private bool _posted;

    /// <summary>The page's text as a reader sees it.</summary>
    public string Text => Html == null ? "(loading)" : WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(Regex.Replace(Html,
        "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase), "<[^>]+>", " "), "\\s+", " ").Trim());

    protected override object CreatePlatformView() => new();

    private async Task<string> Fetch() => _posted ? Html
        : VirtualView.Source is UrlWebViewSource ? await Http.GetStringAsync(Url)
        : (VirtualView.Source as HtmlWebViewSource)?.Html;

    private void Load() => Navigate((VirtualView.Source as UrlWebViewSource)?.Url ?? (VirtualView.Source as HtmlWebViewSource)?.BaseUrl, null);

    /// <summary>Loads a page: GET, or POST with a form's fields; raises Navigating and Navigated as the phone's WebView does.</summary>
    public async void Navigate(string url, HttpContent post)
    {
        Url = url;
        Html = null;
        Controls.Clear();
        if (VirtualView?.Source == null || VirtualView.Navigating(WebNavigationEvent.NewPage, Url))
            return;
        var result = WebNavigationResult.Success;
        try
        {
            _posted = false;
            if (post != null || VirtualView.Source is UrlWebViewSource)
            {
                using var response = post == null ? await Http.GetAsync(url) : await Http.PostAsync(url, post);
                Url = response.RequestMessage?.RequestUri?.ToString() ?? url;
                _posted = response.RequestMessage?.Method == HttpMethod.Post;
                Html = await response.Content.ReadAsStringAsync();
            }
            else
                Html = await Fetch();
        }
        catch (Exception ex)
        {
            Html = "could not load the page: " + ex.Message;
            result = WebNavigationResult.Failure;
        }
        Parse();
        VirtualView?.Navigated(WebNavigationEvent.NewPage, Url, result);
    }

    private string Absolute(string href) => Url == null ? href : new Uri(new Uri(Url), WebUtility.HtmlDecode(href)).ToString();

    private static string Attribute(string tag, string name) =>
        Regex.Match(tag, $"\\b{name}\\s*=\\s*(\"([^\"]*)\"|'([^']*)'|([^\\s>]+))", RegexOptions.IgnoreCase) is { Success: true } m
            ? WebUtility.HtmlDecode(m.Groups[2].Value + m.Groups[3].Value + m.Groups[4].Value) : null;

    private void Parse()
    {
        foreach (Match a in Regex.Matches(Html ?? "", "<a\\s([^>]*)>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            if (Attribute(a.Groups[1].Value, "href") is { } href)
                Controls.Add(new WebLink(this, Regex.Replace(a.Groups[2].Value, "<[^>]+>", "").Trim(), Absolute(href)));
        foreach (Match f in Regex.Matches(Html ?? "", "<form([^>]*)>(.*?)</form>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
        {
            var form = new WebForm(this, Absolute(Attribute(f.Groups[1].Value, "action") ?? Url), Attribute(f.Groups[1].Value, "method")?.ToUpperInvariant() ?? "GET", new());
            foreach (Match i in Regex.Matches(f.Groups[2].Value, "<(input|select|textarea|button)\\b([^>]*)>(?:(.*?)</(?:select|textarea|button)>)?", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            {
                var tag = i.Groups[2].Value;
                var type = i.Groups[1].Value.ToLowerInvariant() == "input" ? Attribute(tag, "type")?.ToLowerInvariant() ?? "text" : i.Groups[1].Value.ToLowerInvariant();
                var field = new WebField(form, Attribute(tag, "name"), type) { Value = Attribute(tag, "value") ?? Regex.Replace(i.Groups[3].Value, "<[^>]+>", "").Trim(), Checked = Regex.IsMatch(tag, "\\bchecked\\b") };
                if (type == "select")
                    field.Value = Regex.Matches(i.Groups[3].Value, "<option([^>]*)>", RegexOptions.IgnoreCase).Select(o => Attribute(o.Groups[1].Value, "value")).FirstOrDefault();
                form.Fields.Add(field);
                if (type != "hidden")
                    Controls.Add(field);
            }
        }
    }

    /// <summary>Fetches the current page again, runs its scripts, then the expression; a string comes back
    /// as it is, null or undefined as "null", any other value as JSON.</summary>
    private async void Evaluate(EvaluateJavaScriptAsyncRequest request)
    {
        try
        {
            // Each call fetches the page again (unless it came from a POST) and runs its scripts
            // in a new engine, so nothing set by earlier calls or by the loaded page carries over;
            // a real WebView evaluates the script in the live page and keeps its state.
            var html = await Fetch() ?? "";
            var engine = new Engine(o => o.TimeoutInterval(TimeSpan.FromSeconds(5)));
            // The page sees only this small fake DOM: getElementById and querySelector always give
            // null, setTimeout never calls its function, and event listeners are dropped, unlike a
            // browser, where these reach the real document and timers.
            engine.Execute($"var window = this, self = this; var location = {{ href: '{Url}' }};" +
                           "var document = { addEventListener: function () {}, getElementById: function () { return null; }, querySelector: function () { return null; } };" +
                           "function addEventListener() {} function setTimeout(f) { } function setInterval() {} var console = { log: function () {}, error: function () {} };");
            foreach (Match script in Regex.Matches(html, "<script([^>]*)>(.*?)</script>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            {
                try
                {
                    var src = Regex.Match(script.Groups[1].Value, "src\\s*=\\s*[\"']([^\"']+)").Groups[1].Value;
                    engine.Execute(src == "" ? script.Groups[2].Value : await Http.GetStringAsync(new Uri(new Uri(Url), src)));
                }
                catch (Exception) { }
            }
            var value = engine.Evaluate(request.Script);
            request.TrySetResult(value.IsNull() || value.IsUndefined() ? "null"
                : value.IsString() ? value.AsString()
                : new Jint.Native.Json.JsonSerializer(engine).Serialize(value).ToString());
        }
        catch (Exception ex)
        {
            request.TrySetResult("null");
            System.Diagnostics.Debug.WriteLine(ex);
        }
    }
}

/// <summary>A link on a web page.</summary>
public sealed record WebLink(WebViewStandIn Page, string Text, string Href);

/// <summary>A form on a web page; submitting it loads its answer in the same WebView.</summary>
public sealed record WebForm(WebViewStandIn Page, string Action, string Method, List<WebField> Fields)
{
    public void Submit(WebField button)
    {
        var fields = Fields.Where(f => f.Name != null && (f.Type is not ("submit" or "button") || f == button) && (f.Type is not ("checkbox" or "radio") || f.Checked))
            .Select(f => new KeyValuePair<string, string>(f.Name, f.Value ?? "")).ToList();
        if (Method == "POST")
            Page.Navigate(Action, new FormUrlEncodedContent(fields));
        else
            Page.Navigate(Action.Split('?')[0] + "?" + new FormUrlEncodedContent(fields).ReadAsStringAsync().Result, null);
    }
}

/// <summary>A field or button of a web form.</summary>
public sealed class WebField(WebForm form, string name, string type)
{
    public WebForm Form => form;

    public string Name => name;

    public string Type => type;

    public string Value { get; set; }

    public bool Checked { get; set; }
}
