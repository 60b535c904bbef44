/*
 * Checks the home dashboard, the drawer and the bottom toolbar after a member login, comparing
 * screen text with the server's own answer and with page type names. J05 asks the server's login
 * endpoint directly for the balance it expects on the dashboard, and the last test runs the home
 * view model's command on the UI thread, then refreshes the screen text.
 */
using System.Net.Http.Json;
using Renlevel.Mobile.Localization;
using Xunit;

namespace Renlevel.Mobile.Tests.Jobs;

[Collection("app")]
public class HomeJobs(AppFixture app)
{
    [Fact]
    public void J05_DashboardShowsTheAccountAndItsTilesOpenTheirPages()
    {
        var screen = app.Login("member", "Member#2024");
        Assert.Contains("Welcome John", screen);
        Assert.Contains("RL-100245", screen);
        Assert.Contains("Sofia Delgado", screen);
        // Reads the account straight from the server with the same credentials, so the expected
        // balance comes from the data and not from a fixed value.
        var account = System.Text.Json.JsonDocument.Parse(app.Http.PostAsJsonAsync("api/LoginUrl", new { UserName = "member", Password = "Member#2024" }).Result.Content.ReadAsStringAsync().Result);
        // The balance is formatted as en-US currency to match the dashboard, so 1312.5 becomes
        // "$1,312.50".
        Assert.Contains(account.RootElement.GetProperty("PaymentBalance").GetDecimal().ToString("C", System.Globalization.CultureInfo.GetCultureInfo("en-US")), screen);
        app.Tap(Strings.AgentInformation);
        Assert.Equal("AgentView", app.Page.GetType().Name);
    }

    [Fact]
    public void J06_DrawerListsTheItemsTheAccountMayUseAndOpensThem()
    {
        app.Login("member", "Member#2024");
        var menu = app.Run("menu");
        foreach (var item in new[] { Strings.Home, Strings.IdCard, Strings.Invoices, Strings.Claims, Strings.Services, Strings.Links, Strings.Logout })
            Assert.Contains(item, menu);
        // The member account's drawer must not offer the customer-service call item.
        Assert.DoesNotContain(Strings.CallCustomerService, menu);
        app.Tap(Strings.Documents);
        Assert.Equal("DocumentsView", app.Page.GetType().Name);
    }

    [Fact]
    public void J07_BottomToolbarOpensItsPages()
    {
        app.Login("member", "Member#2024");
        foreach (var (button, page) in new[] { ("ID card", "IdCardView"), ("Contact", "ContactView"), ("Settings", "SettingsView"), ("Language", "LanguageView") })
        {
            app.Tap($"[button {button}]");
            Assert.Equal(page, app.Page.GetType().Name);
            // Goes back to the dashboard so the next toolbar button is found on the home screen.
            app.Run("back");
        }
    }

    [Fact]
    public void J07_HomeSettingsCommandOpensTheSettings()
    {
        app.Login("member", "Member#2024");
        var home = (Renlevel.Mobile.Maui.ViewModels.MainViewModel)app.OnUi(() => app.Page.BindingContext);
        // OnUi needs a value, hence the return 0; the command has to run on the UI thread.
        app.OnUi(() => { home.GoToSettingsCommand.Execute(null); return 0; });
        // "show" re-reads the screen after the navigation the command started.
        app.Run("show");
        Assert.Equal("SettingsView", app.Page.GetType().Name);
    }
}
