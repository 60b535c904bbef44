/*
 * Supplies the home screen's bindings: greeting, policy, agent and email text are read live from
 * the shared account service, while balance and payment flags are settable properties that raise
 * change notifications. Commands push the ID card and settings pages inside new navigation pages,
 * and the menu list comes from the injected menu view model. ShowPayment routes payment either to
 * an in-app page or to the external member portal depending on the issuer.
 */
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Model;
using MenuItem = Renlevel.Mobile.Maui.Model.MenuItem;
using Renlevel.Mobile.Maui.Views;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using System;
using System.Collections.Generic;
using Microsoft.Maui.Devices;
using Renlevel.Mobile.Localization;

namespace Renlevel.Mobile.Maui.ViewModels;

public class MainViewModel : BaseViewModel
{
    #region Private Fields

    private readonly MenuViewModel _menuViewModel;

    private string _paymentBalance;
    private bool _hasBalance;
    private bool _paymentEnabled;
    private int _heightRequest;

    #endregion Private Fields

    #region Constructors

    public MainViewModel(IAccountInfoService accountInfoService, IDialogService dialogService,
        MenuViewModel menuViewModel, IOrientationService orientationService, IServiceProvider serviceProvider) : base(dialogService, accountInfoService, orientationService, serviceProvider)
    {
        _menuViewModel = menuViewModel;
        IdCardCommand = new Command(IdCardCommandClicked);
        GoToSettingsCommand = new Command(GoToSettingsCommandClicked);
        // The current policy id is saved to preferences each time this view model is constructed.
        Preferences.Set("PolicyId", accountInfoService.PolicyId);
}

    #endregion Constructors

    #region Public Properties

    /// <summary>
    /// Expression-bodied properties raise no change notification; they show the account service
    /// values as of each read.
    /// </summary>
    public string WelcomeMessage =>Strings.Welcome + " " + AccountInfoService.MemberFirstName;

    public string PolicyNumber => AccountInfoService.CompletePolicyNumber;

    public string AgentName => AccountInfoService.AgentName;

    public string PaymentBalance { get => _paymentBalance; set { _paymentBalance = value; OnPropertyChanged(); } }

    public bool HasBalance { get => _hasBalance; set { _hasBalance = value; OnPropertyChanged(); } }

    public bool PaymentEnabled { get => _paymentEnabled; set { _paymentEnabled = value; OnPropertyChanged(); } }

    /// <summary>
    /// The getter depends only on the device idiom, giving 500 on tablets and 250 otherwise; the
    /// value stored by the setter does not change what is returned.
    /// </summary>
    public int HeightRequest
    {
        get => DeviceInfo.Idiom == DeviceIdiom.Tablet ? 500 : 250;
        set { _heightRequest = value; OnPropertyChanged(); }
    }

    public string UserEmail => AccountInfoService.Email;

    public Command IdCardCommand { get; }
    public Command GoToSettingsCommand { get; }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// When Navigation is null the tap does nothing. Errors from the push are caught inside this
    /// async void handler and shown as the outer message joined to any inner message with a
    /// semicolon.
    /// </summary>
    public async void IdCardCommandClicked()
    {
        if (Navigation != null)
        {
            try
            {
                // The push is marshalled to the main thread, and the view is wrapped in its own
                // NavigationPage.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await Navigation.PushAsync(new NavigationPage(new IdCardView()));
                });
            }
            catch (Exception ex)
            {
                await DialogService.ShowAlertAsync(ex.Message + "; " + (ex.InnerException?.Message ?? string.Empty), "Error", Strings.Ok);
            }
        }
    }
    /// <summary>
    /// Pushes the settings page the same way the ID card command pushes its page.
    /// </summary>
    public async void GoToSettingsCommandClicked()
    {
        if (Navigation != null)
        {
            try
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await Navigation.PushAsync(new NavigationPage(new SettingsView()));
                });
            }
            catch (Exception ex)
            {
                await DialogService.ShowAlertAsync(ex.Message + "; " + (ex.InnerException?.Message ?? string.Empty), "Error", Strings.Ok);
            }
        }
    }

    public List<MenuItem> GetMenu()
    {
        return _menuViewModel.MainViewMenu;
    }

    /// <summary>
    /// Issuers YAIS and Columbia (whose members the payment page offers Flywire and PIX) pay in
    /// the app; every other issuer is offered the web portal after confirming.
    /// </summary>
    public async void ShowPayment()
    {
        // Any issuer other than the two listed gets the confirmation dialog and, on true, the
        // portal in the external browser; the two listed issuers go to the payment method page
        // through ShowNavigationPage.
        if (AccountInfoService.Issuer != IssuerEnum.YAIS && AccountInfoService.Issuer != IssuerEnum.Columbia)
        {
            var result = await DialogService.ShowDialogAsync(Strings.MemberPortalMessage, Strings.Confirmation, Strings.Ok, Strings.Cancel);
            if (result == true)
            {
                await Browser.Default.OpenAsync("https://memberportal.example", BrowserLaunchMode.External);
            }
        }
        else
        {
            await ShowNavigationPage(typeof(PaymentMethodView));
        }
    }
    #endregion Public Methods
}
