// Rules of the app's helpers (002 Helpers): card issuer and Luhn, the amount and expiry converters,
// and permissions.
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.Services;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using Xunit;
using static Renlevel.Mobile.Maui.Helpers.CreditCard;
using static Renlevel.Mobile.MauiCore.Enums.MenuEnums;
using TheApp = Renlevel.Mobile.Maui.App;

namespace Renlevel.Mobile.Tests.Rules;

public class CreditCardRules
{
    [Theory]
    [InlineData("4111 1111 1111 1111", CreditCardIssuer.Visa, "visa.png", "Visa")]
    [InlineData("5500-0000-0000-0004", CreditCardIssuer.MasterCard, "mastercard.png", "Mastercard")]
    [InlineData("378282246310005", CreditCardIssuer.AmericanExpress, "amex.png", "American Express")]
    [InlineData("6011111111111117", CreditCardIssuer.Discover, "discover.png", "Discover")]
    [InlineData("30569309025904", CreditCardIssuer.DinersClub, "dinersclub.png", "Diners Club")]
    [InlineData("4111 1111-1111 1111", CreditCardIssuer.Unknown_CC, "unknown_cc.png", "")]
    public void Issuer_logo_and_gateway_name_follow_the_number(string number, CreditCardIssuer issuer, string logo, string gatewayName)
    {
        // Separators may be spaces or dashes, but the last row mixes both within one number and
        // gets Unknown_CC, the generic logo and an empty gateway name.
        Assert.Equal(issuer, GetIssuer(number));
        Assert.Equal(logo, GetCreditCardLogo(issuer));
        Assert.Equal(gatewayName, GetFirstDataIssuer(issuer));
    }

    /// <summary>Saved tokens give the brand as text; the payment list shows its logo.</summary>
    [Theory]
    [InlineData("AMERICANEXPRESS", "amex.png")]
    [InlineData("Jcb", null)]
    [InlineData("ELO", "unknown_cc.png")]
    public void Logo_by_brand_name_ignores_case_and_unknown_brands_get_the_generic_logo(string brand, string logo) =>
        Assert.Equal(logo, GetCreditCardLogo(brand));

    /// <summary>
    /// The two numbers differ only in the check digit. For the first, the leftmost 5 is doubled to
    /// 10, counting 1, the next 5 counts 5 and the final 4 counts 4. The sum is 10, a multiple of
    /// ten, while a final 5 gives 11.
    /// </summary>
    [Theory]
    [InlineData("5500-0000-0000-0004", true)]
    [InlineData("5500 0000 0000 0005", false)]
    public void Luhn_check_accepts_only_a_valid_check_digit(string number, bool valid) =>
        Assert.Equal(valid, PassesLuhnTest(number));
}

public class ConverterRules
{
    /// <summary>
    /// pt-BR is passed as the culture, yet the expected text is en-US, so the culture argument does
    /// not choose the format.
    /// </summary>
    private static readonly CultureInfo Brazil = new("pt-BR");

    /// <summary>The amount entry reads typed digits as cents and always shows en-US text.</summary>
    [Theory]
    [InlineData(null, "0.00")]
    [InlineData("5", "0.05")]
    [InlineData("1.234,56", "1,234.56")]
    public void Amount_shown_reads_the_digits_as_cents(string typed, string shown) =>
        Assert.Equal(shown, new DecimalConverter().Convert(typed, typeof(string), null, Brazil));

    [Theory]
    [InlineData("1,234.56", 1234.56)]
    [InlineData("", 0)]
    [InlineData("abc", 0)]
    public void Amount_read_back_drops_group_commas_and_bad_text_gives_zero(string text, decimal amount) =>
        Assert.Equal(amount, Convert.ToDecimal(new DecimalConverter().ConvertBack(text, typeof(decimal), null, Brazil)));

    [Theory]
    [InlineData("0720319", "07/2031", "072031")]
    [InlineData("0", "0", "0")]
    [InlineData(null, "", null)]
    public void Expiry_shows_month_slash_year_and_reads_back_the_digits(string typed, string shown, string stored)
    {
        var converter = new MonthYearConverter();
        // Worked cases: "0720319" shows 07/2031 with the trailing 9 dropped, "0" shows as it is,
        // and null shows empty.
        Assert.Equal(shown, converter.Convert(typed, typeof(string), null, Brazil));
        // ConvertBack gets the shown text plus an underscore and must return only the digits; the
        // null row has no stored value to check.
        if (stored != null)
            Assert.Equal(stored, converter.ConvertBack(shown + "_", typeof(string), null, Brazil));
    }
}

/// <summary>Permissions come from the signed-in account's claims, in the app's own container.</summary>
[Collection("app")]
public sealed class PermissionRules : IDisposable
{
    private readonly AppFixture _app;
    /// <summary>
    /// The account service is the app's own, so replacing its claims changes what SecurityHelper
    /// sees; Dispose puts the saved list back for later tests.
    /// </summary>
    private readonly IAccountInfoService _account = TheApp.Services.GetRequiredService<IAccountInfoService>();
    private readonly List<SecurityClaim> _saved;

    public PermissionRules(AppFixture app)
    {
        _app = app;
        _saved = _account.SecurityClaims;
        // Two claims, each ending in the issuer name YAIS.
        _account.SecurityClaims = [new() { Permission = "Pay.Premium.YAIS" }, new() { Permission = "Call.CustomerClaim.YAIS" }];
    }

    public void Dispose() => _account.SecurityClaims = _saved;

    /// <summary>
    /// pay.PREMIUM with yais matches Pay.Premium.YAIS regardless of case; Columbia matches no
    /// claim; a null permission is granted.
    /// </summary>
    [Theory]
    [InlineData("pay.PREMIUM", "yais", true)]
    [InlineData("Pay.Premium", "Columbia", false)]
    [InlineData(null, "YAIS", true)]
    public void Permission_for_an_issuer_needs_that_issuers_claim(string permission, string issuer, bool granted) =>
        Assert.Equal(granted, SecurityHelper.HasPermission(permission, issuer));

    /// <summary>
    /// customerclaim is found inside Call.CustomerClaim.YAIS regardless of case, Pay.ACH is in
    /// neither claim, and an empty permission is granted.
    /// </summary>
    [Theory]
    [InlineData("customerclaim", true)]
    [InlineData("Pay.ACH", false)]
    [InlineData("", true)]
    public void Permission_without_issuer_matches_part_of_any_claim(string permission, bool granted) =>
        Assert.Equal(granted, SecurityHelper.HasPermission(permission));

    /// <summary>The drawer (MenuView) keeps the items whose permission the account has for its issuer.</summary>
    [Fact]
    public void Menu_items_needing_a_permission_show_only_with_its_claim()
    {
        // The view model gets only an account service here, with its other dependencies null.
        var menu = new MenuViewModel(null, null, new AccountInfoService { PolicyType = PolicyTypeEnum.Basic, HasTeleMedicine = true }, null, null);
        var shown = menu.DrowerMenu.Where(i => SecurityHelper.HasPermission(i.Permission, "YAIS")).Select(i => i.ItemType).ToList();
        Assert.Contains(PageEnum.Claim, shown);
        Assert.DoesNotContain(PageEnum.Services, shown);
    }

    [Fact]
    public void Buttons_without_their_permission_are_hidden_in_nested_layouts_and_content_views()
    {
        // The controls are created on the UI thread through app.OnUi, which hands back the
        // visibility flags read there.
        var visible = _app.OnUi(() =>
        {
            Button Needs(string permission)
            {
                var button = new Button();
                BindableProperties.SetPermission(button, permission);
                return button;
            }
            // Premium matches a claim and stays visible. Pay.ACH matches none and is hidden at
            // each depth: in the grid, in a StackLayout inside a ScrollView, and in a StackLayout
            // inside a ContentView.
            var buttons = new[] { Needs("Premium"), Needs("Pay.ACH"), Needs("Pay.ACH"), Needs("Pay.ACH") };
            SecurityHelper.SetPermission(new Grid
            {
                buttons[0], buttons[1],
                new ScrollView { Content = new StackLayout { buttons[2] } },
                new ContentView { Content = new StackLayout { buttons[3] } }
            });
            return buttons.Select(b => b.IsVisible).ToArray();
        });
        Assert.Equal([true, false, false, false], visible);
    }
}
