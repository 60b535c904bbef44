// Stands in for the phone and MAUI's platform layer: starts the app as Android's MainApplication and
// MainActivity do, and drives it as a user does.
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Hosting;

namespace Renlevel.Mobile.Host;

/// <summary>A question the phone shows and the user answers: alert, action sheet, prompt or file picker.</summary>
public sealed record Question(string Text, IReadOnlyList<string> Choices, TaskCompletionSource<string> Answer);

/// <summary>
/// The phone: a UI thread, Essentials' device parts, the platform handlers, and the app started on
/// them. <see cref="Run"/> carries out one user command and returns the screen that follows.
/// </summary>
public sealed class PhoneHost
{
    private readonly List<Question> _questions = new();
    private readonly HttpWatch _http = new();
    private object _shownKey;

    private PhoneHost(Action<string> output)
    {
        Output = output ?? Console.WriteLine;
        Dispatcher = new UiDispatcher();
        Dispatcher.Crashed += ex => Print("app crashed: " + ex);
        Screen = new Screen(this);
        Commands = new Commands(this);
    }

    public UiDispatcher Dispatcher { get; }

    public MauiApp MauiApp { get; private set; }

    public IApplication Application { get; private set; }

    public Window Window { get; private set; }

    public Screen Screen { get; }

    public Commands Commands { get; }

    /// <summary>Where the phone's own messages go (what it opens, dials, shares).</summary>
    public Action<string> Output { get; set; }

    /// <summary>Questions waiting for the user; the last one is on top.</summary>
    public IReadOnlyList<Question> Questions
    {
        get
        {
            lock (_questions)
            {
                _questions.RemoveAll(q => q.Answer.Task.IsCompleted);
                return _questions.ToList();
            }
        }
    }

    internal IMauiContext Context { get; private set; }

    /// <summary>
    /// Starts the app: installs the dispatcher and Essentials, calls <paramref name="createMauiApp"/>
    /// (the app's MauiProgram.CreateMauiApp), takes the IApplication from its services, creates its
    /// window and shows its page. The data folder keeps preferences and files between runs.
    /// </summary>
    public static PhoneHost Start(Func<MauiApp> createMauiApp, string dataFolder = null, Action<string> output = null)
    {
        var phone = new PhoneHost(output);
        dataFolder ??= Environment.GetEnvironmentVariable("PHONE_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "phone-host");
        Directory.CreateDirectory(dataFolder);
        phone.Dispatcher.Invoke(() => phone.Launch(createMauiApp, dataFolder));
        phone.Settle();
        phone.Show();
        return phone;
    }

    private void Launch(Func<MauiApp> createMauiApp, string dataFolder)
    {
        DispatcherProvider.SetCurrent(Dispatcher);
        Essentials.Install(this, dataFolder);
        MauiApp = createMauiApp();
        Application = MauiApp.Services.GetRequiredService<IApplication>();
        Context = new MauiContext(new PhoneServices(MauiApp.Services, this));
        Attach((Element)Application, new ElementStandIn());
        Window = (Window)Application.CreateWindow(new ActivationState(Context));
        Attach(Window, new ElementStandIn());
        Window.DescendantAdded += (_, e) => AttachOne(e.Element);
        AttachTree(Window);
        var window = (IWindow)Window;
        window.Created();
        window.Activated();
        window.Resumed();
    }

    private void Attach(Element element, IElementHandler handler)
    {
        handler.SetMauiContext(Context);
        element.Handler = handler;
    }

    /// <summary>Gives pages and web views their stand-in handlers, as the platform does when it shows them.</summary>
    private void AttachTree(Element element)
    {
        AttachOne(element);
        foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            AttachTree(child);
    }

    private void AttachOne(Element element)
    {
        if (element.Handler == null && element is Page or WebView)
            Attach(element, element is WebView ? new WebViewStandIn() : new PageStandIn());
    }

    /// <summary>Writes a line to <see cref="Output"/>.</summary>
    public void Print(string line)
    {
        lock (_http) Output(line);
    }

    /// <summary>Shows a question and waits for the user's answer (a choice's text when choices are given).</summary>
    internal Task<string> Ask(string text, IReadOnlyList<string> choices)
    {
        var question = new Question(text, choices, new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously));
        lock (_questions) _questions.Add(question);
        return question.Answer.Task;
    }

    internal async Task<bool> Alert(Page page, AlertArguments args)
    {
        var choices = new[] { args.Accept, args.Cancel }.Where(c => c != null).ToList();
        return await Ask($"alert: {args.Title}\n{args.Message}", choices) == args.Accept && args.Accept != null;
    }

    internal Task<string> ActionSheet(Page page, ActionSheetArguments args)
    {
        var choices = (args.Buttons ?? []).Append(args.Destruction).Append(args.Cancel).Where(c => c != null).ToList();
        return Ask("action sheet: " + args.Title, choices);
    }

    internal async Task<string> Prompt(Page page, PromptArguments args)
    {
        var answer = await Ask($"prompt: {args.Title}\n{args.Message}\n(answer TEXT for {args.Accept}, answer alone for {args.Cancel}; now \"{args.InitialValue}\", hint \"{args.Placeholder}\")", null);
        return answer == "" ? null : answer;
    }

    /// <summary>Carries out one command (see <see cref="Commands"/>) and returns its message and the screen that follows.</summary>
    public string Run(string command)
    {
        var words = (command ?? Commands.Quit).Trim().Split(' ', 2);
        if (words[0] == "wait")
        {
            Thread.Sleep(TimeSpan.FromSeconds(words.Length > 1 && double.TryParse(words[1], out var s) ? s : 1));
            Settle();
            return Show();
        }
        string message;
        try { message = Dispatcher.Invoke(() => Commands.Execute(command)); }
        catch (Exception ex) { message = "app crashed: " + ex; }
        if (message == Commands.Quit)
            return message;
        Settle();
        return (string.IsNullOrEmpty(message) ? "" : message + "\n") + Show();
    }

    /// <summary>
    /// Reads commands from <paramref name="input"/> until quit or its end, printing the screen after
    /// each; a screen that changes by itself in between (a timer, a late reply) is printed too.
    /// </summary>
    public void RunConsole(TextReader input, bool echo)
    {
        Print(Commands.Help);
        Print(Show());
        var busy = 0;
        using var watch = new System.Threading.Timer(_ =>
        {
            if (Interlocked.CompareExchange(ref busy, 1, 0) != 0)
                return;
            if (Poll() is { } screen)
                Print(screen);
            Volatile.Write(ref busy, 0);
        }, null, 500, 500);
        while (true)
        {
            var line = input.ReadLine();
            while (Interlocked.CompareExchange(ref busy, 1, 0) != 0)
                Thread.Sleep(10);
            if (line != null && echo)
                Print("> " + line);
            var screen = Run(line);
            if (screen == Commands.Quit)
                return;
            Print(screen);
            Volatile.Write(ref busy, 0);
        }
    }

    /// <summary>Renders the current screen and numbers its elements for the next command.</summary>
    public string Show() => Dispatcher.Invoke(() =>
    {
        _shownKey = Screen.Key;
        try { return Screen.Render(); }
        catch (Exception ex) { return "the screen could not be drawn: " + ex; }
    });

    /// <summary>Returns the screen when the page or the question on top changed by itself (a timer, a
    /// late reply) since it was last shown, else null.</summary>
    public string Poll()
    {
        if (Dispatcher.IdleMilliseconds < 300 || _http.InFlight > 0 || Equals(Dispatcher.Invoke(() => Screen.Key), _shownKey))
            return null;
        return Show();
    }

    /// <summary>Waits until the app is idle (UI thread quiet, no HTTP request open) or asks the user something.</summary>
    public void Settle(int timeoutMilliseconds = 60000)
    {
        var questions = Questions.Count;
        var clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < timeoutMilliseconds && Questions.Count <= questions)
        {
            if (Dispatcher.IdleMilliseconds >= 300 && _http.InFlight == 0)
                return;
            Thread.Sleep(25);
        }
    }

    /// <summary>Counts the HTTP requests in flight anywhere in the process.</summary>
    private sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private int _inFlight;

        public HttpWatch() => DiagnosticListener.AllListeners.Subscribe(this);

        public int InFlight => Volatile.Read(ref _inFlight);

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, (name, _, _) => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key.EndsWith(".Start"))
                Interlocked.Increment(ref _inFlight);
            else if (e.Key.EndsWith(".Stop"))
                Interlocked.Decrement(ref _inFlight);
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }
    }
}
