/*
 * Drives the login screen: Login copies the typed credentials into the shared account service and
 * asks the user data service to authenticate. It then either fills the account service with the
 * returned user's profile, or restores the previous credentials and explains the refusal. On
 * success OnLoginClicked builds a fresh home view and pushes it modally. The login and portal
 * commands are disabled while IsBusy is true, and IsBusyChanged re-queries them. The portal,
 * create-account and forgot-password actions each ask for confirmation before opening an external
 * browser.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.Views;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using System;
using System.Threading.Tasks;
using Renlevel.Mobile.Localization;

namespace Renlevel.Mobile.Maui.ViewModels;

public class LoginViewModel : BaseViewModel
{
    #region Private Fields

    private readonly IUserDataService _userDataService;
    private User _userInfo;
    private bool _rememberCredentials;

    #endregion Private Fields

    #region Public Properties

    public bool AlreadyLoaded { get; set; }

    #endregion Public Properties

    #region Constructors

    public LoginViewModel(IDialogService dialogService, IUserDataService userDataService, IAccountInfoService accountInfo, IOrientationService orientationService, IServiceProvider serviceProvider) : base(dialogService, accountInfo, orientationService, serviceProvider)
    {
        // Starts with empty strings rather than nulls, so Login can read the user name and
        // password from a fresh screen.
        _userInfo = new User { UserName = "", Password = "" };
        _userDataService = userDataService;
        // Login and portal share the !IsBusy can-execute test, so taps during a running login are
        // refused once IsBusyChanged has re-queried them.
        LoginCommand = new Command(async () => await OnLoginClicked(), () => !IsBusy);
        PortalCommand = new Command(OnPortalClicked, () => !IsBusy);
        IdCardAvailable = false;
        // Focus commands only forward to whatever Action the view has assigned; with none set they
        // do nothing.
        UserFocusedCommand = new Command(() => { UserFocusedAction?.Invoke(); });
        PasswordFocusedCommand = new Command(() => { PasswordFocusedAction?.Invoke(); });
        CreateAccountCommand = new Command(async () => await OnCreateAccountTapped());
        ForgotPasswordCommand = new Command(async () => await OnForgotPasswordTapped());

    }

    #endregion Constructors

    #region Public Properties



    public User UserInfo { get => _userInfo; set { _userInfo = value; OnPropertyChanged(); } }

    public bool LoggedOut { get; set; }

    public bool RememberCredentials
    {
        get
        {
            return _rememberCredentials;
        }
        set
        {
            _rememberCredentials = value;
            OnPropertyChanged();
        }
    }

    public Command LoginCommand { get; }

    public Command PortalCommand { get; }

    public Command UserFocusedCommand { get; }

    public Command PasswordFocusedCommand { get; }

    public Command CreateAccountCommand { get; }

    public Command ForgotPasswordCommand { get; }


    #endregion Public Properties

    #region Public Methods

    public Action UserFocusedAction { get; set; }
    public Action PasswordFocusedAction { get; set; }

    /// <summary>
    /// The registration page opens only when the dialog returns true; any other result does
    /// nothing.
    /// </summary>
    public async Task OnCreateAccountTapped()
    {
        var result = await DialogService.ShowDialogAsync(Strings.MemberPortalMessage, Strings.Confirmation, Strings.Ok, Strings.Cancel);
        if (result == true)
        {
            await Browser.Default.OpenAsync("https://memberportal.example/Account/Register", BrowserLaunchMode.External);
        }
    }

    public async Task OnForgotPasswordTapped()
    {
        var result = await DialogService.ShowDialogAsync(Strings.MemberPortalMessage, Strings.Confirmation, Strings.Ok, Strings.Cancel);
        if (result == true)
        {
            await Browser.Default.OpenAsync("https://memberportal.example/Account/ForgotPassword", BrowserLaunchMode.External);
        }
    }

    /// <summary>
    /// Only when Login reports success is a new HomeView created, stored both as the menu's home
    /// view and as LatestPage, and pushed modally with animation; exceptions here clear IsBusy and
    /// show the innermost message.
    /// </summary>
    public async Task OnLoginClicked()
    {
        try
        {
            if (await Login())
            {
                MenuView.HomeView = new HomeView();
                LatestPage = MenuView.HomeView;
                await Navigation.PushModalAsync(MenuView.HomeView, true);
            }
        }
        catch (Exception x)
        {
            IsBusy = false;
            await DialogService.ShowAlertAsync(x.GetInnerMostException().Message, Strings.Message, Strings.Ok);
        }
    }

    public async Task<bool> Login()
    {
        // IsBusy stays true for the whole call and is reset on every return and in the catch,
        // which re-enables the login and portal commands.
        IsBusy = true;
        // We save username temporally in case the user is logged as a group and not an individual. 
        //We only store credentials for individuals
        var tempUserName = AccountInfoService.UserName;
        var tempPassword = AccountInfoService.Password;
        try
        {
            // The typed credentials and remember flag are written to the account service before
            // authenticating; the failure branch and the catch put the previous user name and
            // password back.
            AccountInfoService.UserName = UserInfo.UserName;
            AccountInfoService.Password = UserInfo.Password;
            AccountInfoService.LoggedStored = RememberCredentials;
            var user = await _userDataService.Login(UserInfo.UserName, UserInfo.Password);

            // Success needs a positive id, a non-empty email, an active account and a confirmed
            // email, and the issuer must not be group billing unless the id equals the one
            // compared here. Example: an active, confirmed user with id 15 and issuer GroupBilling
            // fails and gets the invalid-credentials alert below.
            if (user.UserId > 0 && !string.IsNullOrEmpty(user.Email) && user.IsActive && user.ConfirmedEmail &&
                (user.UserId == 3324 || user.Issuer != IssuerEnum.GroupBilling))
            {
                LoggedOut = false;
                // Only the user name is persisted; unchecking the option removes any name stored
                // earlier.
                if (RememberCredentials)
                {
                    Preferences.Default.Set("Username", UserInfo.UserName);
                }
                else
                {
                    Preferences.Default.Remove("Username");
                }
                // Issuer, PolicyId and Email are copied only when present, so a missing value
                // leaves what the account service already held.
                if (user.Issuer.HasValue) AccountInfoService.Issuer = user.Issuer.Value;
                if (user.PolicyId.HasValue) AccountInfoService.PolicyId = user.PolicyId.Value;
                if (user.Email != null) AccountInfoService.Email = user.Email;
                AccountInfoService.UserId = user.UserId;
                AccountInfoService.MemberId = user.MemberId;
                AccountInfoService.ContactId = user.ContactId;
                AccountInfoService.Members = user.Members;
                AccountInfoService.MemberFullName = user.MemberName;
                AccountInfoService.MemberFirstName = user.MemberFirstName;
                AccountInfoService.MemberMiddleName = user.MiddleName;
                AccountInfoService.MemberLastName = user.MemberLastName;
                AccountInfoService.AgentId = user.AgentId;
                AccountInfoService.AgentName = user.AgentName;
                AccountInfoService.PolicyNumber = user.PolicyNumber;
                AccountInfoService.LegacyPolicyNumber = user.LegacyPolicyNumber;
                AccountInfoService.PolicyType = user.PolicyType;
                AccountInfoService.PolicyStatus = user.PolicyStatus;
                AccountInfoService.FirstEffectiveDate = user.FirstEffectiveDate;
                AccountInfoService.PaymentBalance = user.PaymentBalance;
                AccountInfoService.Balance = user.Balance;
                AccountInfoService.DueDate = user.DueDate;
                AccountInfoService.CountryId = user.CountryId;
                AccountInfoService.Country = user.Country;
                AccountInfoService.RenewalDate = user.RenewalDate;
                AccountInfoService.RenewalAddressConfirmed = user.RenewalAddressConfirmed;
                // The ID card counts as available only with a policy id and an Active or Renewed
                // status; the same result is broadcast through the weak-reference messenger.
                AccountInfoService.IdCardAvailable = user.PolicyId.HasValue &&
                    (user.PolicyStatus == PolicyStatusEnum.Active || user.PolicyStatus == PolicyStatusEnum.Renewed);
                WeakReferenceMessenger.Default.Send(new IdCardAvailableMessage(user.PolicyId.HasValue &&
                    (user.PolicyStatus == PolicyStatusEnum.Active || user.PolicyStatus == PolicyStatusEnum.Renewed)));

                // EnablePayment reads Issuer, DueDate and CountryId, so those assignments must
                // stay above it.
                AccountInfoService.SecurityClaims = await _userDataService.GetSecurityClaims();
                AccountInfoService.PaymentEnabled = EnablePayment();
                AccountInfoService.AllowCertificatesToPay = user.AllowCertificatesToPay;
                AccountInfoService.HasTeleMedicine = user.IsTeleMedicine;
                AccountInfoService.HasPharmacy = user.HasPharmacy;
                AccountInfoService.LineOfBusiness = user.LineOfBusiness;
                IsBusy = false;
                return true;
            }
            AccountInfoService.UserName = tempUserName;
            AccountInfoService.Password = tempPassword;

            // Refusals are checked in order: inactive or group-billing accounts get the
            // invalid-credentials text, then an unconfirmed email gets its own prompt, then a
            // non-empty UserName on the returned object is shown as the message; otherwise false
            // returns silently.
            if (!user.IsActive || user.Issuer == IssuerEnum.GroupBilling)
            {
                await DialogService.ShowAlertAsync(Strings.InvalidCredentials, Strings.Message, Strings.Ok);
                IsBusy = false;
                return false;
            }
            if (!user.ConfirmedEmail)
            {
                await DialogService.ShowAlertAsync(Strings.CheckConfirmEmail, Strings.Message, Strings.Ok);
                IsBusy = false;
                return false;
            }
            if (!string.IsNullOrEmpty(user.UserName))
            {
                await DialogService.ShowAlertAsync(user.UserName, Strings.Message, Strings.Ok);
                IsBusy = false;
                return false;
            }
            IsBusy = false;
            return false;
        }
        catch (Exception x)
        {
            // Errors from authentication or claim loading restore the previous credentials, clear
            // IsBusy and show the innermost message, returning false instead of rethrowing.
            AccountInfoService.UserName = tempUserName;
            AccountInfoService.Password = tempPassword;
            IsBusy = false;
            await DialogService.ShowAlertAsync(x.GetInnerMostException().Message, Strings.Message, Strings.Ok);
            return false;
        }
    }

    /// <summary>
    /// async void because it serves as the PortalCommand action; the portal opens externally only
    /// when the dialog returns true.
    /// </summary>
    public async void OnPortalClicked()
    {
        var result = await DialogService.ShowDialogAsync(Strings.MemberPortalMessage, Strings.Confirmation, Strings.Ok, Strings.Cancel);
        if (result == true)
        {
            await Browser.Default.OpenAsync("https://memberportal.example", BrowserLaunchMode.External);
        }
    }

    /// <summary>
    /// ChangeCanExecute makes the UI re-evaluate the !IsBusy predicates; without it the buttons
    /// would keep their earlier enabled state.
    /// </summary>
    public override void IsBusyChanged()
    {
        base.IsBusyChanged();
        PortalCommand.ChangeCanExecute();
        LoginCommand.ChangeCanExecute();
    }

    #endregion Public Methods

    /// <summary>
    /// True only with Pay.Premium plus either Pay.CreditCard or Pay.ACH for the issuer, a due date
    /// within 60 days either side of today inclusive, and CountryId other than 16. Example: a due
    /// date 45 days ago passes the date test; one 61 days ahead fails it.
    /// </summary>
    private bool EnablePayment()
    {
        return SecurityHelper.HasPermission("Pay.Premium", AccountInfoService.Issuer.ToString()) && (SecurityHelper.HasPermission("Pay.CreditCard", AccountInfoService.Issuer.ToString()) || SecurityHelper.HasPermission("Pay.ACH", AccountInfoService.Issuer.ToString())) && AccountInfoService.DueDate != null
                && AccountInfoService.DueDate.Value >= DateTime.Today.AddDays(-60) && AccountInfoService.DueDate.Value <= DateTime.Today.AddDays(60) && AccountInfoService.CountryId != 16;
    }
}
