/*
 * End-to-end jobs that drive the running app through the shared fixture. Each job signs in as the
 * same member, then taps labels, opens menu entries, picks list items and answers prompts. It
 * checks the screen text a call returns, the pending prompt in app.Question, or what the app
 * reported in app.Said. The language and development-server jobs change app-wide settings, so they
 * undo them in finally blocks. The last job skips the screens and calls core services straight
 * from the app's container.
 */
using Microsoft.Extensions.DependencyInjection;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Xunit;

namespace Renlevel.Mobile.Tests.Jobs;

/// <summary>
/// The app collection shares one AppFixture, so these jobs run one after another against the same
/// app and must leave its settings as they found them.
/// </summary>
[Collection("app")]
public class SettingsJobs(AppFixture app)
{
    [Fact]
    public void J30_ContactTheCompanyByPhoneOrWhatsApp()
    {
        app.Login("member", "Member#2024");
        // Tap returns the screen text after the tap; the position check below needs the chat entry
        // listed above the customer-service entry.
        var screen = app.Tap("[button Contact]");
        Assert.DoesNotContain("service@insurer.example", screen);
        Assert.True(screen.IndexOf("WhatsApp", StringComparison.Ordinal) < screen.IndexOf("Customer service", StringComparison.Ordinal), screen);
        app.Tap("WhatsApp");
        // The pattern allows an optional slash before the query and any number of plus signs
        // before the digits.
        Assert.Matches(@"opens whatsapp://send/?\?phone=\+*13055550188", app.Said);
        app.Tap("Customer service");
        Assert.Contains("dialer with +1 305 555 0100", app.Said);
    }

    [Fact]
    public void J31_TelemedicinePerMember()
    {
        app.Login("member", "Member#2024");
        app.Open(Strings.Services);
        app.Tap(Strings.TeleMedicine);
        Assert.Equal("TeleMedicine1View", app.Page.GetType().Name);
        app.Tap("Lucas");
        // Tapping this member raises a prompt holding the UpdateNationalIdentification text; it is
        // answered with "1" before the next member is tapped.
        Assert.Contains(Strings.UpdateNationalIdentification, app.Question);
        app.Answer("1");
        app.Tap("John");
        Assert.Contains("telemedicine/visit?memberId=1001", app.Said);
    }

    [Fact]
    public void J32_ChangeTheLanguage()
    {
        app.Login("member", "Member#2024");
        app.Tap("[button Settings]");
        try
        {
            app.Pick(Strings.PickLanguage, 1);
            // The confirmation is expected in Spanish, read from the resources for culture es,
            // which shows that index 1 picked Spanish.
            Assert.Contains(Strings.ResourceManager.GetString(nameof(Strings.SettingsChangeMessage), new System.Globalization.CultureInfo("es")), app.Question);
            app.Answer("1");
            app.Run("back");
            Assert.Contains("Servicio al cliente", app.Tap("[button Contact]"));
        }
        finally
        {
            // The restore signs in again and reaches the picker through app.N rather than its
            // localized label. It runs even when an assertion above failed.
            app.Login("member", "Member#2024");
            app.Tap("[button Settings]");
            app.Run($"pick {app.N("[picker")} 0");
            app.Answer("1");
        }
    }

    [Fact]
    public void J33_DevelopmentEnvironmentSwitch()
    {
        app.Login("member", "Member#2024");
        app.Tap("[button Settings]");
        // app.N finds the switch while it is off; checking it raises the confirmation prompt.
        app.Run($"check {app.N("[switch off]")}");
        Assert.Contains(Strings.SettingsChangeMessage, app.Question);
        app.Answer("1");
        try
        {
            Assert.Contains(app.DevUrl, app.Screen);
        }
        finally
        {
            // The switch is now on, so it is found by "[switch on]", and checking it again turns
            // development off.
            app.Run($"check {app.N("[switch on]")}");
            app.Answer("1");
        }
        Assert.DoesNotContain(app.DevUrl, app.Screen);
    }

    [Fact]
    public void J34_CoreCallsWithoutAScreen()
    {
        app.Login("member", "Member#2024");
        // These services come from the running app's container after Login, with no page involved;
        // .Result blocks on each task.
        var services = app.Phone.MauiApp.Services;
        var centers = services.GetRequiredService<ICentersExcellenceService>();
        Assert.Contains(centers.GetNetworks().Result, n => n.Name == "Centers of Excellence");
        Assert.Contains(centers.GetSpecialtiesByNetworkId(12).Result, s => s.Name == "Cardiology");
        var intake = services.GetRequiredService<IMedicalIntakeService>();
        Assert.Contains(intake.GetPrescriptionList(5001).Result, p => p.IntakeNumber == "RX601");
        Assert.Equal("Hypertension", intake.GetPrescriptionDetail("RX601").Result.Diagnostic);
        Assert.Contains(services.GetRequiredService<ISettingsDataService>().GetCurrencies().Result, c => c.CurrencyCode == "BRL");
        Assert.Equal("RL-100245", services.GetRequiredService<IPolicyDataService>().GetPolicyDetails(5001, Renlevel.Mobile.Model.Enums.PolicyTypeEnum.Basic).Result.PolicyNumber);
    }
}
