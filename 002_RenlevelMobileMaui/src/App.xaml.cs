/*
 * Builds the MAUI service container once, stores it in the static Services, sets up language and
 * culture, and shows the login page inside a navigation page. OnStart repeats the language,
 * ID-card and culture setup on each start.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.Model.Contracts;
using Renlevel.Mobile.Model.Model.App;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Services;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Maui.Views;

namespace Renlevel.Mobile.Maui;

public partial class App : Microsoft.Maui.Controls.Application
{
    #region Properties    
    /// <summary>
    /// Set once in the constructor from the built MAUI app; OnStart reads it.
    /// </summary>
    public static IServiceProvider Services { get; private set; }
    #endregion

    public App()
    {
        try
        {
            InitializeComponent();
            //-------------Renlevel Core-----
              Services = MauiProgram.CreateMauiApp().Services;
            //---------------------------
            var accountInfoService = Services.GetService<IAccountInfoService>();
            StringLocalizable.LanguageService = new LanguageService();
            // The service may be unregistered, so the ID-card flag is only cleared when it
            // resolves.
            if (accountInfoService is not null)
                accountInfoService.IdCardAvailable = false;
            
            var localize = Services.GetService<ILocalizeService>();
            if (localize is not null)
            {
                // One culture feeds both the resource strings and the service's locale, so text
                // and formatting agree.
                System.Globalization.CultureInfo ci = localize.GetCurrentCultureInfo();
                Strings.Culture = ci;
                localize.SetLocale(ci);
            }

            // Throws if LoginView is unregistered; the catch below rethrows it.
            var loginView = Services.GetRequiredService<LoginView>();
            NavigationPage nav = new(loginView);
            // Hides the bar only on the login page; pages pushed later keep their own setting.
            NavigationPage.SetHasNavigationBar(loginView, false);

            MainPage = nav;
        }
        catch (Exception ex)
        {
            // Without its services or login page the app cannot start, so the error is passed on.
            Console.WriteLine(ex.Message);
            throw;
        }
    }

    protected override void OnStart()
    {
        try
        {
            var accountInfoService = Services.GetService<IAccountInfoService>();
            StringLocalizable.LanguageService = new LanguageService();
            // No null checks here, so a missing service throws into the catch and skips the
            // culture steps.
            accountInfoService.IdCardAvailable = false;
            
            var localize = Services.GetService<ILocalizeService>();
            System.Globalization.CultureInfo ci = localize.GetCurrentCultureInfo();
            Strings.Culture = ci;
            localize.SetLocale(ci);
        }
        catch (Exception ex)
        {
            // The message stays in a local, and start continues.
            var msg = ex.Message;
        }
    }
}
