/*
 * Shows the services menu page. The constructor takes the view model that XAML set as
 * BindingContext, gives it this page and its navigation, then fills the list with only the menu
 * entries the current account issuer is permitted to see. Tapping an entry asks the view model to
 * navigate and then clears the selection.
 */
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Enums;

namespace Renlevel.Mobile.Maui.Views;

public partial class ServicesView : ContentPage
{
    private readonly ServicesViewModel _viewModel;

    public ServicesView()
    {
        InitializeComponent();
        _viewModel = (ServicesViewModel)BindingContext;
        _viewModel.Navigation = Navigation;
        _viewModel.Page = this;

        PopulateServiceMenuLv();
    }

    private void PopulateServiceMenuLv()
    {
        var accountInfoService = App.Services.GetService<IAccountInfoService>();

        // If the account service isn't registered, an empty issuer string is checked instead.
        ServiceMenuLv.ItemsSource = _viewModel.ServicesViewMenu.
            Where(x => x.Permission.HasPermission(accountInfoService?.Issuer.ToString() ?? string.Empty))
            .ToList();

        ServiceMenuLv.ItemSelected += ServiceMenuLvOnItemSelected;
    }

    private async void ServiceMenuLvOnItemSelected(object sender, SelectedItemChangedEventArgs selectedItemChangedEventArgs)
    {
        // Clearing SelectedItem below raises this handler again with no selection, so it returns
        // here.
        if (ServiceMenuLv.SelectedItem == null)
            return;

        var item = ServiceMenuLv.SelectedItem as Model.MenuItem;
        // Clearing the selection lets the same row be tapped again.
        ServiceMenuLv.SelectedItem = null;

        if (item != null && item.ItemType != MenuEnums.PageEnum.Empty)
            await _viewModel.ShowNavigationPage(item.TargetType);

        ServiceMenuLv.SelectedItem = null;
    }
}
