// Stands in for the phone and MAUI's platform layer: the console on which the app runs.
// Usage: Renlevel.Mobile.Host [DATA_FOLDER]; commands come from standard input, one a line.
using Renlevel.Mobile.Host;

PhoneHost.Start(Renlevel.Mobile.Maui.MauiProgram.CreateMauiApp, args.Length > 0 ? args[0] : null)
    .RunConsole(Console.In, Console.IsInputRedirected);
