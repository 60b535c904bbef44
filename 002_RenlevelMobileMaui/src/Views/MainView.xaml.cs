using System.Globalization;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Enums;

namespace Renlevel.Mobile.Maui.Views;

public partial class MainView
{
    private readonly MainViewModel _viewModel;
    private IAccountInfoService _accountInfoService;

    public MainView()
    {
        InitializeComponent();

        // BindingContext is read only after InitializeComponent, since the view model comes from
        // the XAML and must exist before Navigation and Page are handed to it.
        _viewModel = (MainViewModel)BindingContext;

        _accountInfoService = App.Services.GetService<IAccountInfoService>()
                              ?? throw new InvalidOperationException("IAccountInfoService is not registered in the service provider.");

        _viewModel.Navigation = Navigation;
        _viewModel.Page = this;

        // Forces a reload when the stored policy id differs from the current one; a never-stored
        // value reads as 0, so a current id of 5 gives true.
        _accountInfoService.ForceLoading = Preferences.Get("PolicyId", 0) != _accountInfoService.PolicyId;

        // Stored only after the comparison above, so the next start compares against this policy.
        Preferences.Set("PolicyId", _accountInfoService.PolicyId);

        PopulateDashboardMenuLv();

        SecurityHelper.SetPermission(MainContainer);

        BtnMakePayment.GestureRecognizers.Add(new TapGestureRecognizer
            { Command = new Command(MakePayment_OnClicked) });
    }


    protected override void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            // A fixed en-US culture gives the same currency format on every device, e.g. 1234.5
            // becomes "$1,234.50".
            _viewModel.PaymentBalance = string.Format(new CultureInfo("en-US"), "{0:C}", _accountInfoService.PaymentBalance);
            _viewModel.HasBalance = _accountInfoService.PaymentBalance > 0;
            // Payment needs a positive balance and service approval, and is blocked while a
            // renewal address confirmation is pending: the permission applies, renewal is after
            // the first effective date, the due date is absent or equals the renewal date, and the
            // address is unconfirmed.
            _viewModel.PaymentEnabled = _viewModel.HasBalance && _accountInfoService.PaymentEnabled &&
                                        !(SecurityHelper.HasPermission("Pay.RenewalAddressConfirmation", _accountInfoService.Issuer.ToString()) && _accountInfoService.RenewalDate > _accountInfoService.FirstEffectiveDate && (_accountInfoService.DueDate == null || _accountInfoService.RenewalDate == _accountInfoService.DueDate) && !_accountInfoService.RenewalAddressConfirmed);
        }
        catch (Exception e)
        {
            throw;
        }
    }

    private void PopulateDashboardMenuLv()
    {
        var list = _viewModel.GetMenu();

        // Only menu entries whose permission the current issuer holds are shown.
        DashboardMenuLv.ItemsSource = list.Where(x => SecurityHelper.HasPermission(x.Permission, _accountInfoService.Issuer.ToString())).ToList();
        DashboardMenuLv.ItemSelected += DashboardMenuLvOnItemSelected;
    }

    private async void DashboardMenuLvOnItemSelected(object sender, SelectedItemChangedEventArgs selectedItemChangedEventArgs)
    {
        if (DashboardMenuLv.SelectedItem == null)
            return;
        var itemSelected = DashboardMenuLv.SelectedItem as Model.MenuItem;
        // Clearing the selection lets the same item be tapped again; the resulting event stops at
        // the null check above.
        DashboardMenuLv.SelectedItem = null;
        if (itemSelected != null && itemSelected.ItemType != MenuEnums.PageEnum.Empty)
            await _viewModel.ShowNavigationPage(itemSelected.TargetType);
        DashboardMenuLv.SelectedItem = null;
    }

    private void MakePayment_OnClicked()
    {
        _viewModel.ShowPayment();
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true consumes the hardware back button, so it never leaves this page.
        return true;
    }
}
