/*
 * Code-behind for a policy page that takes its view model from the XAML binding context and hands
 * it this page and its navigation. Each time the page appears, it runs three view model loads at
 * once, and any failure is printed and shown in an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;

namespace Renlevel.Mobile.Maui.Views;

public partial class PolicyView : ContentPage
{
    private readonly PolicyViewModel _viewModel;

    public PolicyView()
    {
        try
        {
            InitializeComponent();
            // The cast depends on InitializeComponent having set the BindingContext to a
            // PolicyViewModel; otherwise it throws, and the catch logs and rethrows.
            _viewModel = (PolicyViewModel)BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;
        }
        catch (Exception e)
        {
            Console.WriteLine(e.GetInnerMostException().Message);
            throw;
        }
    }

    private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // Clearing the selection lets the same row be tapped again later.
        var listview = (ListView)sender;
        if (listview != null)
            listview.SelectedItem = null;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            // The loads run together; if any fails, the await rethrows one exception after all
            // finish, so one alert appears.
            await Task.WhenAll(new List<Task>
            {
                _viewModel.LoadPolicyGeneralInfo(),
                _viewModel.LoadPolicyContactInfo(),
                _viewModel.LoadPolicyPaymentInfo()
            }.ToArray());
        }
        catch (Exception e)
        {
            Console.WriteLine(e.GetInnerMostException().Message);
            // OnAppearing is async void, so the error is shown here instead of rethrown.
            await DisplayAlert("Error", e.Message, "OK");
        }
    }
}
