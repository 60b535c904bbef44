// Rules of the app's view models (002 ViewModels): login acceptance, the menu, the payment amount
// and method, and the claim files. The server's answers and the alerts the user would see come from
// fakes; everything else is the app's own.
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Controls;
using Renlevel.Mobile.Maui.Services;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Model;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.Payment;
using Xunit;
using static Renlevel.Mobile.MauiCore.Enums.MenuEnums;
using ModelFile = Renlevel.Mobile.Model.Model.File;
using TheApp = Renlevel.Mobile.Maui.App;

namespace Renlevel.Mobile.Tests.Rules;

/// <summary>
/// LoginViewModel built from the app's container with the server's login answer and the alerts
/// faked; runs with the app (Preferences, permissions) and puts the session back afterwards.
/// </summary>
[Collection("app")]
public sealed class LoginRules : IDisposable
{
    /// <summary>
    /// This is the app's real account service; the constructor saves the session fields a login
    /// changes, and Dispose writes them back as one tuple.
    /// </summary>
    private readonly IAccountInfoService _account = TheApp.Services.GetRequiredService<IAccountInfoService>();
    /// <summary>
    /// Holds the first argument of each call to the faked dialog, in order.
    /// </summary>
    private readonly List<string> _alerts = new();
    private readonly (string, string, List<SecurityClaim>, IssuerEnum, int, bool, bool) _session;

    public LoginRules()
    {
        _session = (_account.UserName, _account.Password, _account.SecurityClaims, _account.Issuer, _account.PolicyId, _account.IdCardAvailable, _account.PaymentEnabled);
        // Credentials start as "previous", so a rejected or failed login can be shown to leave
        // them untouched.
        _account.UserName = "previous";
        _account.Password = "previous";
    }

    public void Dispose() =>
        (_account.UserName, _account.Password, _account.SecurityClaims, _account.Issuer, _account.PolicyId, _account.IdCardAvailable, _account.PaymentEnabled) = _session;

    /// <summary>
    /// Builds the view model from the app's container, with two fakes in place of those services.
    /// The dialog fake records each alert. The user-service fake returns answer for Login and, for
    /// any other call, the given claims as SecurityClaim objects. A Task answer, such as a faulted
    /// one, passes through as it is.
    /// </summary>
    private LoginViewModel Build(object answer, params string[] claims)
    {
        var vm = ActivatorUtilities.CreateInstance<LoginViewModel>(TheApp.Services,
            Fake<IDialogService>.Of((m, a) => { _alerts.Add((string)a[0]); return null; }),
            Fake<IUserDataService>.Of((m, a) => m == nameof(IUserDataService.Login) ? answer
                : claims.Select(c => new SecurityClaim { Permission = c }).ToList()));
        // Login copies UserName from these typed values, which the accepted-login test checks.
        vm.UserInfo = new User { UserName = "typed", Password = "secret" };
        return vm;
    }

    /// <summary>
    /// Builds an active member with a confirmed email. The defaults are issuer YAIS, policy 5001,
    /// status Active, no due date and country 236, which the payment rows rely on.
    /// </summary>
    private static User Member(int userId = 7, IssuerEnum issuer = IssuerEnum.YAIS, int? policyId = 5001,
        PolicyStatusEnum status = PolicyStatusEnum.Active, DateTime? dueDate = null, int countryId = 236) =>
        new() { UserId = userId, Email = "m@example.com", IsActive = true, ConfirmedEmail = true, Issuer = issuer, PolicyId = policyId, PolicyStatus = status, DueDate = dueDate, CountryId = countryId };

    /// <summary>
    /// The second value of each row stands for the expected alert: a resource key, null for the
    /// answer's UserName, or an empty string for no alert.
    /// </summary>
    public static TheoryData<User, string> Rejections => new()
    {
        { Member(issuer: IssuerEnum.GroupBilling), nameof(Strings.InvalidCredentials) },
        { new User { UserName = "The user name or password is incorrect.", IsActive = true, ConfirmedEmail = true }, null },
        { new User { IsActive = true, ConfirmedEmail = true }, "" },
    };

    /// <summary>Group billing gets the generic message, a refusal carrying text shows that text, one without shows nothing.</summary>
    [Theory]
    [MemberData(nameof(Rejections))]
    public async Task Rejected_login_shows_its_message_and_keeps_the_previous_credentials(User answer, string messageKey)
    {
        var vm = Build(answer);
        Assert.False(await vm.Login());
        // Worked case: a null key expects one alert equal to the answer's UserName, and a key
        // expects its text in Strings.Culture.
        var expected = messageKey == "" ? [] : new[] { messageKey == null ? answer.UserName : Strings.ResourceManager.GetString(messageKey, Strings.Culture) };
        Assert.Equal(expected, _alerts);
        Assert.Equal(("previous", "previous"), (_account.UserName, _account.Password));
        // IsBusy must be false again after the refusal.
        Assert.False(vm.IsBusy);
    }

    [Fact]
    public async Task Failed_login_call_shows_the_error_and_keeps_the_previous_credentials()
    {
        // The faulted task passes through the fake unwrapped, so the login call fails with this
        // exception and its message becomes the only alert.
        var vm = Build(Task.FromException<User>(new HttpRequestException("Server unavailable")));
        Assert.False(await vm.Login());
        Assert.Equal(["Server unavailable"], _alerts);
        Assert.Equal(("previous", "previous"), (_account.UserName, _account.Password));
        Assert.False(vm.IsBusy);
    }

    /// <summary>The one group-billing user let through, and the card only for an existing active or renewed policy.</summary>
    [Theory]
    [InlineData(3324, IssuerEnum.GroupBilling, 5001, PolicyStatusEnum.Active, true)]
    [InlineData(7, IssuerEnum.YAIS, 5001, PolicyStatusEnum.Renewed, true)]
    [InlineData(7, IssuerEnum.YAIS, 5001, PolicyStatusEnum.Lapsed, false)]
    [InlineData(7, IssuerEnum.YAIS, null, PolicyStatusEnum.Active, false)]
    public async Task Accepted_login_opens_the_session_and_the_id_card_by_policy_status(int userId, IssuerEnum issuer, int? policyId, PolicyStatusEnum status, bool idCard)
    {
        var vm = Build(Member(userId, issuer, policyId, status));
        Assert.True(await vm.Login());
        Assert.Empty(_alerts);
        // After success the account holds the user name typed in UserInfo, and the UserId and
        // Issuer from the server's answer.
        Assert.Equal(("typed", userId, issuer), (_account.UserName, _account.UserId, _account.Issuer));
        Assert.Equal(idCard, _account.IdCardAvailable);
        // IdCardAvailable is set on both the account and the view model.
        Assert.Equal(idCard, vm.IdCardAvailable);
    }

    [Theory]
    [InlineData(30, 236, "Pay.Premium.YAIS Pay.CreditCard.YAIS", true)]
    [InlineData(-60, 236, "Pay.Premium.YAIS Pay.ACH.YAIS", true)]
    [InlineData(61, 236, "Pay.Premium.YAIS Pay.CreditCard.YAIS", false)]
    [InlineData(-61, 236, "Pay.Premium.YAIS Pay.CreditCard.YAIS", false)]
    [InlineData(null, 236, "Pay.Premium.YAIS Pay.CreditCard.YAIS", false)]
    [InlineData(30, 16, "Pay.Premium.YAIS Pay.CreditCard.YAIS", false)]
    [InlineData(30, 236, "Pay.CreditCard.YAIS Pay.ACH.YAIS", false)]
    [InlineData(30, 236, "Pay.Premium.YAIS Pay.CreditCard.Columbia", false)]
    public async Task Payment_needs_the_permissions_a_due_date_within_sixty_days_and_an_allowed_country(int? dueInDays, int countryId, string claims, bool enabled)
    {
        // The due date is offset from today: -60 and 30 pass, while 61 and -61 fail, as does no
        // due date. Country 16 fails where 236 passes. The claims need Pay.Premium.YAIS plus a
        // card or ACH claim for YAIS, so a Columbia card claim or a missing Premium claim fails.
        var vm = Build(Member(dueDate: dueInDays.HasValue ? DateTime.Today.AddDays(dueInDays.Value) : null, countryId: countryId), claims.Split(' '));
        Assert.True(await vm.Login());
        Assert.Equal(enabled, _account.PaymentEnabled);
    }
}

public class MenuRules
{
    /// <summary>
    /// The menu is built from an account service alone; idCard and teleMedicine default to true, so
    /// only the policy type varies unless a test asks otherwise.
    /// </summary>
    private static MenuViewModel Menu(PolicyTypeEnum type, bool idCard = true, bool teleMedicine = true) =>
        new(null, null, new AccountInfoService { PolicyType = type, IdCardAvailable = idCard, HasTeleMedicine = teleMedicine }, null, null);

    [Theory]
    [InlineData(PolicyTypeEnum.Basic, true, true)]
    [InlineData(PolicyTypeEnum.Platinum, false, true)]
    [InlineData(PolicyTypeEnum.PDP, false, false)]
    public void Invoices_and_claims_show_by_policy_type(PolicyTypeEnum type, bool invoices, bool claims)
    {
        var menu = Menu(type);
        // The drawer and the main-view menu must give the same pair for each policy type.
        foreach (var items in new[] { menu.DrowerMenu, menu.MainViewMenu })
            Assert.Equal((invoices, claims), (items.Any(i => i.ItemType == PageEnum.Invoices), items.Any(i => i.ItemType == PageEnum.Claim)));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Id_card_and_services_show_only_when_the_account_has_them(bool available)
    {
        // Both flags take the same value, so the Idcard and Services entries appear or vanish
        // together.
        var menu = Menu(PolicyTypeEnum.Basic, available, available);
        Assert.Equal(available, menu.DrowerMenu.Any(i => i.ItemType == PageEnum.Idcard));
        Assert.Equal(available, menu.DrowerMenu.Any(i => i.ItemType == PageEnum.Services));
        Assert.Equal(available, menu.MainViewMenu.Any(i => i.ItemType == PageEnum.Services));
    }
}

/// <summary>Built from the app's container (its culture service) with its own session and payment state.</summary>
[Collection("app")]
public class PaymentMethodRules
{
    /// <summary>
    /// Fresh payment and account instances are passed in place of the container's, so each test
    /// starts from its own payment state.
    /// </summary>
    private readonly PaymentInfoService _payment = new();
    private readonly AccountInfoService _account = new() { Issuer = IssuerEnum.YAIS, CountryId = 236, Balance = 300m };
    private readonly PaymentTokenModel _token = new() { Id = 42, AccountInfo1 = "1111", AccountInfo2 = "master-card/US", AccountInfo3 = "0731" };

    /// <summary>
    /// The container supplies the remaining dependencies, and the payment data fake returns the
    /// single saved token for any call.
    /// </summary>
    private PaymentMethodViewModel Build() => ActivatorUtilities.CreateInstance<PaymentMethodViewModel>(TheApp.Services,
        _account, _payment, Fake<IPaymentDataService>.Of((m, a) => new List<PaymentTokenModel> { _token }));

    /// <summary>The last two digits are cents, whatever separators were typed; a single digit stays as it is.</summary>
    [Theory]
    [InlineData("1.234,56", "1234.56")]
    [InlineData("5", "5")]
    public void Amount_entry_puts_the_decimal_point_before_the_last_two_digits(string typed, string amount)
    {
        var vm = Build();
        vm.EntryAmount = typed;
        // Worked case: "1.234,56" keeps the digits 123456, and the point goes before the last two,
        // giving 1234.56.
        Assert.Equal(amount, vm.EntryAmount);
        // The same number lands in the payment state, parsed here as invariant text because
        // EntryAmount uses a dot.
        Assert.Equal(decimal.Parse(amount, System.Globalization.CultureInfo.InvariantCulture), _payment.Amount);
    }

    [Theory]
    [InlineData((int)TokenSourceEnum.ECheck, PaymentProcessorTypeEnum.RFBA, PaymentMethodTypeEnum.ACH, false)]
    [InlineData((int)TokenSourceEnum.PIX, PaymentProcessorTypeEnum.Pix, PaymentMethodTypeEnum.PaymentToken, false)]
    [InlineData((int)TokenSourceEnum.UseAnotherCard, PaymentProcessorTypeEnum.Stripe, PaymentMethodTypeEnum.Regular, true)]
    [InlineData((int)TokenSourceEnum.USD, PaymentProcessorTypeEnum.Stripe, PaymentMethodTypeEnum.PaymentToken, true)]
    [InlineData(42, PaymentProcessorTypeEnum.Stripe, PaymentMethodTypeEnum.CreditCard, false)]
    public void Chosen_method_sets_the_processor_and_method_type_and_whether_a_card_may_be_stored(int value, PaymentProcessorTypeEnum processor, PaymentMethodTypeEnum type, bool canStoreCard)
    {
        var vm = Build();
        // Only a positive value gets the token as Model, and only then must the payment state hold
        // it as PaymentMethod; ACH is set only for ECheck.
        vm.SelectedPaymentMethod = new RadioButtonGroupItem { Value = value, Model = value > 0 ? _token : null };
        Assert.Equal((processor, type, canStoreCard), (_payment.ProcessorType, _payment.PaymentMethodType, vm.EnabledStoreCard));
        Assert.Equal(value == (int)TokenSourceEnum.ECheck, _payment.ACH);
        Assert.Same(value > 0 ? _token : null, _payment.PaymentMethod);
    }

    /// <summary>Saved cards first, then the issuer's other options; the first one is chosen.</summary>
    [Theory]
    [InlineData(IssuerEnum.YAIS, (int)CountryEnum.Brazil, "DifferentMethod")]
    [InlineData(IssuerEnum.Columbia, 236, "AvailablePaymentMethods")]
    [InlineData(IssuerEnum.Columbia, (int)CountryEnum.Brazil, "AvailablePaymentMethods PIXPayment")]
    public async Task Method_list_offers_saved_cards_then_the_issuers_options(IssuerEnum issuer, int countryId, string options)
    {
        (_account.Issuer, _account.CountryId) = (issuer, countryId);
        var vm = Build();
        // The list is built from the fake's token and from the issuer and country set on _account
        // just before.
        await vm.LoadPaymentMethods();
        var culture = TheApp.Services.GetRequiredService<ILocalizeService>().GetCurrentCultureInfo();
        // The titles after the first entry are compared with resource texts read in the culture
        // that the app's culture service reports.
        Assert.Equal(options.Split(' ').Select(k => Strings.ResourceManager.GetString(k, culture)), vm.PaymentMethods.Skip(1).Select(m => m.Title));
        var saved = vm.PaymentMethods[0];
        // The first entry is the saved token: its value is the token Id 42, its logo comes from
        // the brand text and it is preselected.
        Assert.Equal(("mastercard.png", 42, true), (saved.LogoImage, saved.Value, saved.Checked));
        Assert.EndsWith("1111", saved.Title);
        Assert.Same(saved, vm.SelectedPaymentMethod);
        Assert.Same(_token, _payment.PaymentMethod);
    }

    /// <summary>An enabled platform wallet (value 0) is offered, also to a member with no saved card.</summary>
    [Fact]
    public async Task Enabled_wallet_is_offered_without_saved_cards()
    {
        // The wallet fake answers true to any call.
        var wallet = Fake<IGooglePayService>.Of((m, a) => true);
        // services is declared first so the lambda can return the provider it is being assigned
        // to.
        IServiceProvider services = null;
        // The provider hands out the wallet fake for its interface and itself for
        // IServiceProvider, and passes every other type to the app's container.
        services = Fake<IServiceProvider>.Of((m, a) => (Type)a[0] == typeof(IGooglePayService) ? wallet
            : (Type)a[0] == typeof(IServiceProvider) ? services : TheApp.Services.GetService((Type)a[0]));
        var vm = ActivatorUtilities.CreateInstance<PaymentMethodViewModel>(services,
            _account, _payment, Fake<IPaymentDataService>.Of((m, a) => new List<PaymentTokenModel>()));
        // CheckPlatformPaymentEnabled is called before LoadPaymentMethods. With no saved tokens,
        // the list holds the wallet entry at 0 followed by UseAnotherCard.
        vm.CheckPlatformPaymentEnabled();
        await vm.LoadPaymentMethods();
        Assert.Equal([0, (int)TokenSourceEnum.UseAnotherCard], vm.PaymentMethods.Select(p => (int)p.Value));
    }

    [Theory]
    [InlineData(IssuerEnum.Columbia, PaymentProcessorTypeEnum.Stripe, true, 150.25, true)]
    [InlineData(IssuerEnum.GoBe, PaymentProcessorTypeEnum.Pay360, false, 0, false)]
    [InlineData(IssuerEnum.YAIS, PaymentProcessorTypeEnum.Default, false, 80, true)]
    public void Fresh_visit_takes_the_issuers_processor_and_offers_the_balance(IssuerEnum issuer, PaymentProcessorTypeEnum processor, bool storeCard, double balance, bool payable)
    {
        (_account.Issuer, _account.PaymentBalance) = (issuer, (decimal)balance);
        var vm = Build();
        // 999 is entered first, so Clear is seen to replace it with the payment balance.
        vm.EntryAmount = "999";
        vm.Clear();
        Assert.Equal((processor, storeCard), (_payment.ProcessorType, vm.VisibleStoreCard));
        Assert.Equal((decimal)balance, _payment.Amount);
        // The rows give the processor each issuer maps to and whether storing a card is offered; a
        // zero balance fails Validate.
        Assert.Equal(payable, vm.Validate());
    }
}

/// <summary>Documents picked for a claim reach the claim form by their category.</summary>
public class ClaimFileRules
{
    private readonly List<string> _alerts = new();
    private readonly MediaFileManageViewModel _picker;
    private readonly ClaimMultipleViewModel _claim;

    public ClaimFileRules()
    {
        // The alert list is locked on each add, so concurrent calls record one at a time.
        var dialog = Fake<IDialogService>.Of((m, a) => { lock (_alerts) _alerts.Add((string)a[0]); return null; });
        // The claim service fake answers every call with an OK response.
        var server = Fake<IClaimService>.Of((m, a) => new ClaimResponse { Status = HttpStatusCode.OK });
        var account = new AccountInfoService();
        // The picker and the claim form share the dialog, the account and the server fakes.
        _picker = new MediaFileManageViewModel(dialog, account, null, null, server, null);
        // PortalCommand is required by the type and set by the constructor; the test does not use it.
        _claim = new ClaimMultipleViewModel(dialog, account, null, server, null, null) { PortalCommand = null };
    }

    /// <summary>
    /// Each document gets its name and a one-byte body.
    /// </summary>
    private static List<ModelFile> Docs(params string[] names) => names.Select(n => new ModelFile { Name = n, Bytes = [1] }).ToList();

    [Fact]
    public void Each_upload_replaces_the_files_of_its_category_and_a_claim_needs_a_bill()
    {
        _picker.GetMediaFilesMultiple(Docs("record.jpg"), Strings.MedicalRecords);
        // Medical records alone leave ValidateFiles false; after a bill is added it is true.
        Assert.False(_claim.ValidateFiles());
        _picker.GetMediaFilesMultiple(Docs("bill1.jpg"), Strings.Bills);
        Assert.True(_claim.ValidateFiles());
        _picker.GetMediaFilesMultiple(Docs("bill2.jpg"), Strings.Bills);
        // The second bill replaced the first. Type id 2 marks the medical record and 1 marks
        // bills.
        Assert.Equal(["record.jpg:2", "bill2.jpg:1"], _claim.Files.Select(f => $"{f.FileName}:{f.ClaimFileTypeId}"));
    }

    [Fact]
    public void Files_under_another_title_are_no_bill_and_an_empty_upload_only_warns()
    {
        // A title matching no category gives type id 0, which does not count as a bill.
        _picker.GetMediaFilesMultiple(Docs("scan.jpg"), "Receipts");
        Assert.Equal([0], _claim.Files.Select(f => f.ClaimFileTypeId));
        Assert.False(_claim.ValidateFiles());
        // The empty upload leaves the earlier file in place and raises one alert.
        _picker.GetMediaFilesMultiple(Docs(), Strings.Bills);
        Assert.Single(_claim.Files);
        Assert.Single(_alerts);
    }
}

/// <summary>The page MediaFileManageView keeps the limit the claim form gives it (ten per category).</summary>
[Collection("app")]
public class ClaimFileLimitRules(AppFixture app)
{
    [Fact]
    public void A_category_keeps_at_most_ten_files_and_says_so()
    {
        // This one temporary file path is answered eleven times to the file picker below.
        var photo = Path.Combine(Path.GetTempPath(), "trules-bill.png");
        System.IO.File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg=="));
        app.Login("member", "Member#2024");
        app.Open(Strings.Claims);
        app.Pick(Strings.PickMember, 0);
        app.Tap("[button " + Strings.SubmitClaim);
        // app.N finds the screen number of the first unticked box so it can be checked.
        app.Run($"check {app.N("[ ]")}");
        app.Tap("[button " + Strings.Next);
        app.Tap("[button " + Strings.SelectFiles);
        // The screen returned by this tap must show the Bills heading.
        Assert.Contains($"=== {Strings.Bills} ===", app.Tap("[button " + Strings.SelectFiles));
        // Eleven copies of the path are given in one answer; the list keeps ten and shows the
        // MaxAllowedFiles text.
        var screen = app.Answer(string.Join(' ', Enumerable.Repeat(photo, 11)));
        Assert.Contains("[list: 10 items]", screen);
        Assert.Contains(Strings.MaxAllowedFiles, screen);
        app.Tap("[button " + Strings.SelectFiles);
        // With the category full, another tap raises no prompt.
        Assert.Null(app.Question);
    }
}

/// <summary>Contact, telemedicine and settings view models from the app's container, with the server's answer and the alerts faked.</summary>
[Collection("app")]
public class ServiceAnswerRules(AppFixture app)
{
    private readonly List<string> _alerts = new();
    /// <summary>
    /// One shared exception lets each test compare the alert text with its message.
    /// </summary>
    private static readonly HttpRequestException Down = new("Server unavailable");

    /// <summary>
    /// Each read makes a new fake, but all of them add to the same _alerts list.
    /// </summary>
    private IDialogService Dialog => Fake<IDialogService>.Of((m, a) => { lock (_alerts) _alerts.Add((string)a[0]); return null; });

    [Fact]
    public void Failed_link_fetch_for_whatsapp_shows_the_error_and_ends_busy()
    {
        var vm = ActivatorUtilities.CreateInstance<ContactViewModel>(TheApp.Services, Dialog,
            Fake<ISettingsDataService>.Of((m, a) => Task.FromException<List<Link>>(Down)));
        // HandleLink runs on the UI thread, and the faked settings service fails the link fetch.
        app.OnUi(() => { vm.HandleLink("1 305 555 0188"); return 0; });
        // The checks below expect the alert and the ended busy state only after this show command.
        app.Run("show");
        Assert.Equal(["Server unavailable"], _alerts);
        Assert.False(vm.IsBusy);
    }

    [Fact]
    public async Task Failed_telemedicine_request_ends_loading()
    {
        var vm = ActivatorUtilities.CreateInstance<TeleMedicineViewModel>(TheApp.Services, Dialog,
            Fake<IPolicyDataService>.Of((m, a) => Task.FromException<TeleMedicineResult>(Down)));
        // The exception reaches the caller, yet LoadingUrl must already be back to false.
        await Assert.ThrowsAsync<HttpRequestException>(() => vm.GetTeleMedicineUrl(new MemberDetail { MemberId = 1001 }));
        Assert.False(vm.LoadingUrl);
    }

    [Fact]
    public async Task Language_read_before_the_list_loads_is_found_after_it()
    {
        var vm = ActivatorUtilities.CreateInstance<SettingsViewModel>(TheApp.Services, Dialog,
            Fake<ISettingsDataService>.Of((m, a) => new List<Language> { new() { Id = 1, Code = "en" }, new() { Id = 2, Code = "es" }, new() { Id = 3, Code = "pt" } }));
        // Before the list loads, the selected language exists but has no code. Afterwards it holds
        // the entry matching the account's language code.
        Assert.Null(vm.SelectedLanguage.Code);
        await vm.GetLanguages();
        Assert.Equal(TheApp.Services.GetRequiredService<IAccountInfoService>().ApplicationLanguageCode, vm.SelectedLanguage.Code);
    }
}
