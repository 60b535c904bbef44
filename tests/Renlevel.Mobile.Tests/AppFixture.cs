// The app as a user has it: MauiProgram's app on the stand-in phone (stubs/Host), talking to the
// server stand-in (stubs/Api) started here on a free loopback port. One per test run (MAUI is process-wide).
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Host;
using Xunit;

namespace Renlevel.Mobile.Tests;

[CollectionDefinition("app", DisableParallelization = true)]
public class AppCollection : ICollectionFixture<AppFixture> { }

public sealed class AppFixture : IDisposable
{
    private readonly Process _server;
    private readonly List<string> _said = new();
    private readonly string _data;

    public AppFixture()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = $"http://127.0.0.1:{port}/";
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Api.Stubs.dll")}\" --urls http://127.0.0.1:{port}")
        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        _server = Process.Start(start);
        _server.OutputDataReceived += (_, _) => { };
        _server.ErrorDataReceived += (_, _) => { };
        _server.BeginOutputReadLine();
        _server.BeginErrorReadLine();
        Http = new HttpClient { BaseAddress = new Uri(Url) };
        for (var i = 0; i < 150 && !Up(); i++)
            Thread.Sleep(100);
        Environment.SetEnvironmentVariable("RENLEVEL_API_URL", Url);
        Environment.SetEnvironmentVariable("RENLEVEL_API_DEV_URL", DevUrl = $"http://localhost:{port}/");
        _data = Directory.CreateTempSubdirectory("renlevel-phone").FullName;
        Phone = PhoneHost.Start(Renlevel.Mobile.Maui.MauiProgram.CreateMauiApp, _data, line => { lock (_said) _said.Add(line); });
        Screen = FirstScreen = Phone.Show();
    }

    /// <summary>The screen the app showed when it started.</summary>
    public string FirstScreen { get; }

    public string Url { get; }

    /// <summary>The development server's address: the same server under another name.</summary>
    public string DevUrl { get; }

    public HttpClient Http { get; }

    /// <summary>Runs <paramref name="step"/> while the server can't be reached, as on a lost network.</summary>
    public void Offline(Action step)
    {
        Environment.SetEnvironmentVariable("RENLEVEL_API_URL", "http://127.0.0.1:9/");
        Environment.SetEnvironmentVariable("RENLEVEL_API_DEV_URL", "http://127.0.0.1:9/");
        try { step(); }
        finally
        {
            Environment.SetEnvironmentVariable("RENLEVEL_API_URL", Url);
            Environment.SetEnvironmentVariable("RENLEVEL_API_DEV_URL", DevUrl);
        }
    }

    public PhoneHost Phone { get; }

    /// <summary>The screen after the last command.</summary>
    public string Screen { get; private set; }

    /// <summary>The text of the question on top (alert, sheet, prompt), or null.</summary>
    public string Question => Phone.Questions.LastOrDefault()?.Text;

    /// <summary>What the phone opened, dialed, mailed or shared since the test started.</summary>
    public string Said
    {
        get { lock (_said) return string.Join("\n", _said); }
    }

    private bool Up()
    {
        try { using var c = new TcpClient("127.0.0.1", new Uri(Url).Port); return true; }
        catch (SocketException) { return false; }
    }

    public string Run(string command) => Screen = Phone.Run(command);

    /// <summary>The number of the first element on the screen whose line contains <paramref name="text"/> (after number <paramref name="after"/>).</summary>
    public int N(string text, int after = 0)
    {
        foreach (Match m in Regex.Matches(Screen, @"^\s*(\d+)\. (.*)$", RegexOptions.Multiline))
            if (int.Parse(m.Groups[1].Value) > after && m.Groups[2].Value.Contains(text, StringComparison.OrdinalIgnoreCase))
                return int.Parse(m.Groups[1].Value);
        throw new Xunit.Sdk.XunitException($"no \"{text}\" on the screen:\n{Screen}\n{Question}");
    }

    public string Tap(string text, int after = 0) => Run($"tap {N(text, after)}");

    /// <summary>Types into the first field after the label <paramref name="label"/>.</summary>
    public string Type(string label, string value) => Run($"type {N("[entry", N(label) - 1)} {value}");

    public string Pick(string picker, int index) => Run($"pick {N("[picker " + picker)} {index}");

    public string Select(int index) => Run($"select {N("[list:")} {index}");

    public string Answer(string text) => Run("answer " + text);

    public string Wait(double seconds) => Run($"wait {seconds}");

    /// <summary>Waits until the screen contains <paramref name="text"/> (timers, polling).</summary>
    public string WaitFor(string text, int seconds = 30)
    {
        for (var i = 0; i < seconds && !Screen.Contains(text) && !(Question?.Contains(text) ?? false); i++)
            Wait(1);
        return Screen;
    }

    public T OnUi<T>(Func<T> read) => Phone.Dispatcher.Invoke(read);

    public Page Page => OnUi(() => Phone.Screen.CurrentPage);

    private const string LogoutIcon = "iconlogout.png";

    /// <summary>Back on the login page: questions dismissed, logged out through the drawer.</summary>
    public string LoggedOut()
    {
        lock (_said) _said.Clear();
        for (var i = 0; i < 8; i++)
        {
            while (Phone.Questions.Count > 0)
                Run("back");
            Run("show");
            if (Page.GetType().Name == "LoginView")
                return Screen;
            if (!Screen.Contains(LogoutIcon))
                Run("menu");
            if (Screen.Contains(LogoutIcon))
            {
                Tap(LogoutIcon);
                if (Phone.Questions.Count > 0)
                    Answer("1");
            }
            else
                Run("back");
        }
        return Screen;
    }

    /// <summary>Logs in from the login page: user name, password, the button (in whatever language it shows).</summary>
    public string Login(string user, string password)
    {
        LoggedOut();
        var name = N("[entry");
        Run($"type {name} {user}");
        Run($"type {N("[entry", name)} {password}");
        return Tap("[button");
    }

    /// <summary>Opens a drawer item.</summary>
    public string Open(string item)
    {
        Run("menu");
        return Tap(item);
    }

    public string Post(string path) => Http.PostAsync(path, null).Result.Content.ReadAsStringAsync().Result;

    public string Get(string path) => Http.GetStringAsync(path).Result;

    public void Dispose()
    {
        try { _server.Kill(true); } catch (InvalidOperationException) { }
        _server.Dispose();
        try { Directory.Delete(_data, true); } catch (IOException) { }
    }
}
