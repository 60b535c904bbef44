/*
 * Checks the pages reached from the drawer: ID cards, policy information, agent, patient
 * responsibility, invoices, documents and links. Most tests assert on screen text and on what the
 * phone reports in Said. Two tests change live app state, a card's image list on the UI thread and
 * the account's policy id in the app's service container, to force an edge case, and restore it in
 * finally so later tests on the shared app see the original data.
 */
using Microsoft.Extensions.DependencyInjection;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Xunit;

namespace Renlevel.Mobile.Tests.Jobs;

[Collection("app")]
public class PolicyJobs(AppFixture app)
{
    /// <summary>
    /// The first line that renders a stream image; comparing it before and after a flip shows
    /// whether the shown side changed, and First throws when no such line exists.
    /// </summary>
    private static string ImageLine(string screen) => screen.Split('\n').First(l => l.Contains("[image stream image"));

    [Fact]
    public void J08_IdCardsPerMemberOpenFullScreenAndFlip()
    {
        app.Login("member", "Member#2024");
        var list = app.Open(Strings.IdCard);
        // Three rows, one ID card per member.
        Assert.Contains("[list: 3 items]", list);
        app.Tap("Expand");
        Assert.Equal("IdCardPopup", app.Page.GetType().Name);
        var front = ImageLine(app.Screen);
        app.Tap("Flip card");
        // Waits a second after the flip before reading the image line again.
        Assert.NotEqual(front, ImageLine(app.Wait(1)));
    }

    [Fact]
    public void J08_FlippingACardWithOnlyOneImageKeepsItShown()
    {
        app.Login("member", "Member#2024");
        app.Open(Strings.IdCard);
        // Takes the last card's view model on the UI thread, where the bound collection must be
        // read.
        var card = app.OnUi(() => ((Renlevel.Mobile.Maui.ViewModels.IdCardViewModel)app.Page.BindingContext).IdCards.Last());
        var back = card.Images[1];
        // Removing the second image leaves the card with a single side to flip to.
        app.OnUi(() => card.Images.Remove(back));
        try
        {
            var flip = System.Text.RegularExpressions.Regex.Matches(app.Screen, @"(\d+)\. Flip card").Last();
            // Taps the element numbered one before the last "Flip card" line, the flip control of
            // the edited card.
            var screen = app.Run($"tap {int.Parse(flip.Groups[1].Value) - 1}");
            Assert.DoesNotContain("app crashed", app.Said);
            Assert.Equal("IdCardView", app.Page.GetType().Name);
            Assert.Contains("[list: 3 items]", screen);
        }
        finally
        {
            // Puts the removed image back, so later tests find the card as the server sent it.
            app.OnUi(() => { card.Images.Add(back); return 0; });
        }
    }

    [Fact]
    public void J09_ShareAnIdCardImage()
    {
        app.Login("member", "Member#2024");
        app.Open(Strings.IdCard);
        app.Tap("Share");
        Assert.Contains("share sheet", app.Said);
        Assert.Contains("IdCard.png", app.Said);
    }

    [Fact]
    public void J10_PolicyInformationShowsGeneralContactPaymentAndDeductibles()
    {
        app.Login("member", "Member#2024");
        var screen = app.Open(Strings.PolicyInformation);
        Assert.Contains("John A. Carter", screen);
        Assert.Contains("1200 Brickell Ave, Miami, FL 33131", screen);
        Assert.Contains("Quarterly", screen);
        Assert.Contains("[list: 2 items]", screen);
        Assert.Contains("$2,342.12", screen);
    }

    [Fact]
    public void J10_PolicyThatFailsToLoadShowsTheError()
    {
        app.Login("member", "Member#2024");
        var account = Renlevel.Mobile.Maui.App.Services.GetRequiredService<IAccountInfoService>();
        var policyId = account.PolicyId;
        // An id the server doesn't know makes the policy load fail; the original id is restored in
        // finally.
        account.PolicyId = 999999;
        try
        {
            app.Open(Strings.PolicyInformation);
            // The server's error text must reach the question unchanged.
            Assert.Contains("Policy not found.", app.Question);
            Assert.DoesNotContain("app crashed", app.Said);
        }
        finally
        {
            account.PolicyId = policyId;
        }
    }

    [Fact]
    public void J11_AgentDetailsAndCallingTheAgent()
    {
        app.Login("member", "Member#2024");
        var screen = app.Open(Strings.AgentInformation);
        Assert.Contains("sofia.delgado@agents.example", screen);
        app.Tap("+1 305 555 0123");
        // Tapping the number opens the dialer, which Said records with the number.
        Assert.Contains("dialer with +1 305 555 0123", app.Said);
    }

    [Fact]
    public void J12_PatientResponsibilityByYearWithTheFamilyTotalLast()
    {
        app.Login("member", "Member#2024");
        app.Open(Strings.PatientResponsibility);
        // Index 1 picks the second period, whose range the screen must then show.
        var screen = app.Pick(Strings.PickPeriod, 1);
        Assert.Contains("1/1/2026 ---- 12/31/2026]", screen);
        var family = screen.IndexOf(Strings.TotalFamily, StringComparison.Ordinal);
        // The family total must come after both members' rows, since it is shown last.
        Assert.True(family > screen.IndexOf("Lucas Carter", StringComparison.Ordinal) && family > screen.IndexOf("John A. Carter", StringComparison.Ordinal), screen);
    }

    [Fact]
    public void J13_InvoicesAndPaymentsByPolicyYear()
    {
        app.Login("member", "Member#2024");
        var screen = app.Open(Strings.Invoices);
        Assert.Contains("$1,312.50", screen);
        Assert.Contains("[button " + Strings.MakePayment, screen);
        app.Pick(Strings.PickPeriod, 1);
        // After choosing the second period, the Payments button must list at least one payment.
        var payments = app.Tap("[button " + Strings.Payments);
        Assert.Matches(@"\[list: [1-9]\d* items\]", payments);
    }

    [Fact]
    public void J28_PolicyDocumentsOpenInTheBrowser()
    {
        app.Login("member", "Member#2024");
        var screen = app.Open(Strings.Documents);
        Assert.Contains("Renewal notice", screen);
        app.Tap("Renewal notice");
        // Each document opens in the browser with its documentId in the address.
        Assert.Contains("ViewPolicyDocumentUrl?documentId=", app.Said);
    }

    [Fact]
    public void J29_UsefulLinksOpen()
    {
        app.Login("member", "Member#2024");
        var screen = app.Open(Strings.Links);
        Assert.Contains("Find a doctor", screen);
        app.Tap("Find a doctor");
        // A link opens its address as given, which Said records.
        Assert.Contains("https://providers.example/search", app.Said);
    }
}
