/*
 * Shows a payment-entry page where the user picks credit card or ACH entry, then moves on to the
 * payment summary. The page takes its view model from the binding context set in markup and gives
 * it the page and navigation. It gets the account info service from the app's service container.
 * On each appearance it enables payment methods from permission checks against the account issuer,
 * then picks which view to show. Tapping a method tile or focusing an entry resets every
 * validation flag.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.MauiCore.Contracts.Model;

namespace Renlevel.Mobile.Maui.Views;

public partial class PaymentInfoView : ContentPage
{
    private readonly PaymentInfoViewModel _viewModel;

    private IAccountInfoService _accountInfoService;

    public PaymentInfoView()
    {
        try
        {
            InitializeComponent();

            // The view model comes from the BindingContext set while InitializeComponent runs, so
            // this step must follow it; the cast throws if markup sets another type.
            _viewModel = (PaymentInfoViewModel)base.BindingContext;
            _viewModel.Navigation = base.Navigation;
            _viewModel.Page = this;

            _accountInfoService = App.Services.GetService<IAccountInfoService>();

            // Each tile passes itself as the command parameter, so TogglePaymentMethod can tell
            // which one was tapped.
            TbCreditCard.GestureRecognizers.Add(new TapGestureRecognizer
            {
                CommandParameter = TbCreditCard,
                Command = new Command(TogglePaymentMethod),
            });

            TbACH.GestureRecognizers.Add(new TapGestureRecognizer
            {
                CommandParameter = TbACH,
                Command = new Command(TogglePaymentMethod),
            });
        }
        catch (Exception)
        {
            throw;
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Permissions are checked again on every appearance, not only once at construction.
        _viewModel.EnableCreditCardPayment = SecurityHelper.HasPermission("Pay.CreditCard", _accountInfoService.Issuer.ToString());
        _viewModel.EnableACHPayment = SecurityHelper.HasPermission("Pay.ACH", _accountInfoService.Issuer.ToString());

        // The credit card view is chosen only when card payment is allowed and the ACH view is not
        // already on; otherwise the ACH view is switched on.
        if (_viewModel.EnableCreditCardPayment && !_viewModel.EnableACHView)
        {
            _viewModel.EnableCreditCardView = true;
        }
        else
        {
            _viewModel.EnableACHView = true;
        }
    }

    private void TogglePaymentMethod(object sender)
    {
        // Every validity flag is reset, so errors from the previous method are not carried over.
        _viewModel.CardNameIsValid = true;
        _viewModel.CardNumberIsValid = true;
        _viewModel.CardExpirationIsValid = true;
        _viewModel.CardCVVIsValid = true;
        _viewModel.AccountNameIsValid = true;
        _viewModel.AccountAbaNumberIsValid = true;
        _viewModel.AccountNumberIsValid = true;
        _viewModel.AccountNumberConfirmationIsValid = true;

        // The sender is compared by reference with the credit card tile; any other tile falls
        // through to ACH.
        if ((StackLayout)sender == TbCreditCard)
        {
            _viewModel.EnableCreditCardView = true;
        }
        else
        {
            _viewModel.EnableACHView = true;
        }
    }

    private async void OnNextClick(object sender, EventArgs e)
    {
        // Navigation to the summary happens only when Validate passes; otherwise the page stays.
        if (_viewModel.Validate())
        {
            await _viewModel.ShowNavigationPage(typeof(PaymentSummaryView));
        }
    }

    private void Entries_OnFocused(object sender, FocusEventArgs e)
    {
        // Focusing any entry clears the error flags of all fields, not just the focused one.
        _viewModel.CardNameIsValid = true;
        _viewModel.CardNumberIsValid = true;
        _viewModel.CardExpirationIsValid = true;
        _viewModel.CardCVVIsValid = true;
        _viewModel.AccountNameIsValid = true;
        _viewModel.AccountAbaNumberIsValid = true;
        _viewModel.AccountNumberIsValid = true;
        _viewModel.AccountNumberConfirmationIsValid = true;
    }
}
