/*
 * Covers the start page, login outcomes, forgot password and logout on the shared app. J01 reads
 * FirstScreen, captured when the fixture started, so it holds no matter which test ran first. The
 * theory passes each rejection message by its resource name and looks up the localized text at run
 * time.
 */
using Renlevel.Mobile.Localization;
using Xunit;

namespace Renlevel.Mobile.Tests.Jobs;

[Collection("app")]
public class LoginJobs(AppFixture app)
{
    [Fact]
    public void J01_StartShowsTheLoginPageInANavigationPage()
    {
        Assert.Contains("[button Log in]", app.FirstScreen);
        var root = Assert.IsType<NavigationPage>(app.OnUi(() => app.Phone.Window.Page));
        Assert.Equal("LoginView", app.OnUi(() => root.RootPage).GetType().Name);
    }

    // A wrong password takes the inactive account's branch (the server's answer is not active).
    [Theory]
    [InlineData("pending", "Pending#2024", nameof(Strings.CheckConfirmEmail))]
    [InlineData("inactive", "Inactive#2024", nameof(Strings.InvalidCredentials))]
    public void J02_RejectedUnconfirmedAndInactiveAccountsGetTheirMessage(string user, string password, string message)
    {
        app.Login(user, password);
        // GetString takes the resource name given by nameof, so the check follows whatever
        // language the resources supply.
        Assert.Contains(Strings.ResourceManager.GetString(message), app.Question);
        // "1" confirms the question the same way LoggedOut does.
        app.Answer("1");
        Assert.Contains("[button Log in]", app.Screen);
    }

    [Fact]
    public void J02_LogInShowsTheHomeDashboard()
    {
        var screen = app.Login("member", "Member#2024");
        Assert.Contains("=== Home ===", screen);
        Assert.Contains("Welcome John", screen);
    }

    [Fact]
    public void J03_ForgotPasswordAsksThenOpensThePortal()
    {
        app.LoggedOut();
        app.Tap("Forgot password?");
        Assert.Contains(Strings.MemberPortalMessage, app.Question);
        app.Answer("1");
        Assert.Contains("Account/ForgotPassword", app.Said);
    }

    [Fact]
    public void J04_LogOutAsksThenShowsTheLoginPage()
    {
        app.Login("member", "Member#2024");
        app.Open("Log out");
        Assert.NotNull(app.Question);
        app.Answer("1");
        Assert.Contains("[button Log in]", app.Screen);
        // The user name stays in the login field after logging out.
        Assert.Contains("member", app.Screen);
        // Going back from the login page keeps it on screen, since nothing lies under it after
        // logout.
        Assert.Contains("[button Log in]", app.Run("back"));
    }
}
