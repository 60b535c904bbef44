/*
 * Exercises payment flows end to end: the dashboard's next payment, amount and method choice,
 * saved and new cards, bank draft, address confirmation, a hosted card page, a QR payment with
 * payer registration and failures. Helpers compose each flow from fixture commands, and Paid asks
 * the server's payments-details endpoint whether any payment of the exact amount exists from today
 * on; the amounts 101 to 104 differ between tests, so one test's payment can't satisfy another's
 * check. Later steps are recognized by page type name, and the hosted and QR flows are finished by
 * posting to the server's pay endpoints and then polling the screen with WaitFor.
 */
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.ViewModels;
using Xunit;

namespace Renlevel.Mobile.Tests.Jobs;

[Collection("app")]
public class PaymentJobs(AppFixture app)
{
    /// <summary>
    /// Login logs out first, so each payment starts on a fresh dashboard.
    /// </summary>
    private string StartPayment(string user, string password)
    {
        app.Login(user, password);
        return app.Tap(Strings.MakePayment);
    }

    private string Amount(decimal amount)
    {
        app.Tap(Strings.SelectAnotherAmount);
        // The amount is typed as whole cents: 101 becomes "10100", which the entry shows as
        // 101.00; the int cast drops any fraction of a cent.
        return app.Type(Strings.SelectAnotherAmount, ((int)(amount * 100)).ToString()); // the entry fills from the cents up
    }

    /// <summary>
    /// Continue is a toolbar item, found by its "[toolbar" prefix.
    /// </summary>
    private string Continue() => app.Tap("[toolbar " + Strings.Continue);

    /// <summary>Whether the server recorded a payment of <paramref name="amount"/> today.</summary>
    private bool Paid(int policyId, decimal amount) =>
        System.Text.Json.JsonDocument.Parse(app.Get($"api/PaymentsDetailsUrl?policyId={policyId}&from={DateTime.Today:yyyy-MM-dd}"))
            .RootElement.EnumerateArray().Any(p => p.GetProperty("Amount").GetDecimal() == amount);

    /// <summary>
    /// Parses screen money such as "$1,312.50" with en-US currency rules, so the refreshed balance
    /// can be compared as a number.
    /// </summary>
    private static decimal Money(string text) => decimal.Parse(text, System.Globalization.NumberStyles.Currency, System.Globalization.CultureInfo.GetCultureInfo("en-US"));

    /// <summary>The dashboard's next payment.</summary>
    private static string NextPayment(string screen) =>
        System.Text.RegularExpressions.Regex.Match(screen, Strings.NextPayment + @"\n\s*\d+\. (\S+)").Groups[1].Value;

    [Fact]
    public void J15_StartAPaymentFromTheDashboard()
    {
        // NextPayment takes the first non-space run of the numbered element after its label, such
        // as "$500.00".
        var balance = NextPayment(app.Login("member", "Member#2024"));
        Assert.StartsWith("$", balance);
        Assert.Contains(balance, app.Tap(Strings.MakePayment));
        Assert.Equal("PaymentMethodView", app.Page.GetType().Name);
    }

    [Fact]
    public void J16_ChooseAmountAndMethod()
    {
        var screen = StartPayment("member", "Member#2024");
        Assert.Contains("VISA ending in 1111", screen);
        Assert.Contains(Strings.DifferentMethod, screen);
        // A zero amount must block Continue: the page stays and the view model marks the amount
        // invalid.
        Amount(0);
        Continue();
        Assert.Equal("PaymentMethodView", app.Page.GetType().Name);
        Assert.False(((PaymentMethodViewModel)app.Page.BindingContext).AmountIsValid);
    }

    /// <summary>A failed load of the methods or of the contact data is shown, and the member stays on the page.</summary>
    [Fact]
    public void J16_AServerFailureWhileChoosingTheMethodIsShown()
    {
        app.Login("member", "Member#2024");
        // Only loading the payment methods runs offline, so its failure shows as a question.
        app.Offline(() => app.Tap(Strings.MakePayment));
        Assert.NotNull(app.Question);
        app.Answer("OK");
        // With no methods loaded, Continue has nothing to pay with and stays; back then lets the
        // payment be reopened online.
        Continue(); // no method to pay with
        app.Run("back");
        app.Tap(Strings.MakePayment);
        app.Tap(Strings.DifferentMethod);
        // Continuing with a different method loads the contact data, which fails here while
        // offline.
        app.Offline(() => Continue());
        Assert.NotNull(app.Question);
        Assert.DoesNotContain("app crashed", app.Said);
        Assert.Equal("PaymentMethodView", app.Page.GetType().Name);
    }

    [Fact]
    public void J17_PayWithASavedCardAndSeeTheBalanceRefreshed()
    {
        var before = NextPayment(app.Login("member", "Member#2024"));
        app.Tap(Strings.MakePayment);
        app.Tap("VISA ending in 1111");
        Amount(101);
        var summary = Continue();
        Assert.Contains("$101.00", summary);
        Assert.Contains(Strings.TransactionApproved, app.Tap("[button " + Strings.Submit));
        // 5001 is the member's policy id on the server.
        Assert.True(Paid(5001, 101));
        app.Open(Strings.Home);
        // The dashboard must drop by exactly the amount paid: "$500.00" before means "$399.00"
        // after.
        Assert.Equal(Money(before) - 101, Money(NextPayment(app.Screen)));
    }

    [Fact]
    public void J18_PayWithANewCard()
    {
        StartPayment("member", "Member#2024");
        app.Tap(Strings.DifferentMethod);
        Amount(103);
        Continue();
        app.Tap(Strings.CreditCard);
        app.Type(Strings.CardholderName, "John Carter");
        // The entry labels here are placeholder texts; Type fills the first entry at or after that
        // text.
        app.Type("1234 5678 1234 5678", "4111111111111111");
        app.Type("05/2048", "12/2030");
        app.Type("(012)", "123");
        Continue();
        Assert.Contains(Strings.TransactionApproved, app.Tap("[button " + Strings.Submit));
        Assert.True(Paid(5001, 103));
    }

    /// <summary>
    /// Fills the bank draft form and continues; shared by J19 and J14.
    /// </summary>
    private void Ach()
    {
        app.Tap(Strings.ACH);
        app.Type(Strings.AccountHolderName, "John Carter");
        app.Type(Strings.AccountABANumber, "021000021");
        app.Type(Strings.AccountNumber, "123456789");
        app.Type(Strings.AccountNumberConfirmation, "123456789");
        Continue();
    }

    [Fact]
    public void J19_PayByBankDraft()
    {
        StartPayment("member", "Member#2024");
        app.Tap(Strings.DifferentMethod);
        Amount(102);
        Continue();
        Ach();
        Assert.Contains(Strings.TransactionApproved, app.Tap("[button " + Strings.Submit));
        Assert.True(Paid(5001, 102));
    }

    [Fact]
    public void J14_ConfirmTheRenewalAddressBeforePaying()
    {
        var invoice = $"api/InvoicesDetailsUrl?policyId=5004&from={DateTime.Today:yyyy-MM-dd}";
        // The server reports the renewal address unconfirmed before the test, so the final check
        // proves the payment confirmed it.
        Assert.Contains("\"IsAddressConfirmed\":false", app.Get(invoice));
        app.Login("invoices", "Invoice#2024");
        app.Open(Strings.Invoices);
        // Make payment stays disabled until the address switch is checked.
        Assert.Contains("[button " + Strings.MakePayment + "] (disabled)", app.Screen);
        app.Run($"check {app.N("[switch")}");
        app.Tap("[button " + Strings.MakePayment);
        app.Tap(Strings.DifferentMethod);
        Continue();
        Ach();
        app.Tap("[button " + Strings.Submit);
        Assert.Contains("\"IsAddressConfirmed\":true", app.Get(invoice));
    }

    [Fact]
    public void J20_PayOnTheHostedFlywirePage()
    {
        // A declined card is not charged when its summary shows again.
        StartPayment("brazil", "Brasil#2024");
        Amount(104);
        Continue();
        // The server's pay endpoint reports a failed card payment, and WaitFor polls the screen
        // for up to 40 seconds until the rejection shows.
        app.Post("flywire/pay?method=card&result=failed");
        app.WaitFor(Strings.TransactionRejected, 40);
        var summary = app.Page;
        // Pushing another page over the summary and going back brings the same summary instance
        // back, which checks the reappearance path.
        app.OnUi(() => summary.Navigation.PushAsync(new Microsoft.Maui.Controls.ContentPage())); // another page over the summary
        app.Run("back");
        Assert.Same(summary, app.Page);
        // Waits five seconds, then requires that no payment of 104 was recorded, so the summary
        // showing again did not charge.
        app.Wait(5);
        Assert.False(Paid(5002, 104));

        StartPayment("brazil", "Brasil#2024");
        // Continuing without choosing an amount reaches the hosted payment page.
        Continue();
        Assert.Equal("PaymentInfoFWView", app.Page.GetType().Name);
        app.Post("flywire/pay?method=card");
        app.WaitFor(Strings.TransactionApproved, 40);
        Assert.Contains(Strings.TransactionApproved, app.Screen);
    }

    [Fact]
    public void J21_PayByPixWithPayerRegistration()
    {
        StartPayment("brazil2", "Brasil#2024");
        app.Tap(Strings.PIXPayment);
        Continue();
        // Picks option 1 of the picker whose label contains "Select".
        app.Pick("Select", 1);
        Continue();
        Assert.Equal("PaymentInfoPixCreateUserView", app.Page.GetType().Name);
        // Each label is a fragment of a placeholder such as "(CPF", which locates its entry.
        app.Type("(CPF", "52998224725");
        app.Type("(Number)", "1000");
        app.Type("(District)", "Bela Vista");
        app.Pick("Country", 0);
        app.Pick("State", 0);
        Continue();
        Assert.Equal("PaymentInfoPixQRCodeView", app.Page.GetType().Name);
        // The server's pix/pay endpoint completes the QR payment, and WaitFor polls until the
        // approval shows.
        app.Post("pix/pay");
        app.WaitFor(Strings.TransactionApproved, 30);
        Assert.Contains(Strings.TransactionApproved, app.Screen);
    }

    [Fact]
    public void J22_NoWalletEntryWhileThePlatformSaysItIsNotEnabled()
    {
        StartPayment("member", "Member#2024");
        // PaymentMethods must hold no entry with Value 0, the entry the test name ties to the
        // wallet.
        Assert.DoesNotContain(((PaymentMethodViewModel)app.Page.BindingContext).PaymentMethods, m => m.Value == 0);
    }

    [Fact]
    public void J23_AnExpiredSavedCardIsRejected()
    {
        StartPayment("member", "Member#2024");
        // That saved card is expired on the server, so submitting it must show the rejection.
        app.Tap("Mastercard ending in 4444");
        Continue();
        Assert.Contains(Strings.TransactionRejected, app.Tap("[button " + Strings.Submit));
    }
}
