/*
 * Lets the user choose an amount and a payment method, then moves to the next payment screen. The
 * constructor takes the view model from the binding context and hands it this page and its
 * navigation. Each time the page appears, it resets the view model, loads the methods and the open
 * invoice if they are missing, and binds the method list. Tapping a row checks that one item and
 * stores it as the selected method. The Next click then routes on that item's Value.
 */
using Renlevel.Mobile.Maui.Controls;
using Renlevel.Mobile.Maui.ViewModels;

namespace Renlevel.Mobile.Maui.Views
{
    public partial class PaymentMethodView : ContentPage
    {
        private readonly PaymentMethodViewModel _viewModel;

        public PaymentMethodView()
        {
            try
            {
                InitializeComponent();
                
                // The binding context comes from InitializeComponent; if it is another type, the
                // cast throws and the page cannot be built.
                _viewModel = (PaymentMethodViewModel)BindingContext;
                _viewModel.Navigation = Navigation;
                _viewModel.Page = this;

                _viewModel.CheckPlatformPaymentEnabled();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void ClearViewModel()
        {
            // Unchecks every row in the bound list before resetting the view model, so no row
            // still shows as checked.
            foreach (RadioButtonGroupItem radioButton in RbgPaymentMethod.ItemsSource)
            {
                if (radioButton.Checked)
                {
                    radioButton.Checked = false;
                }
            }

            _viewModel.Clear();
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                _viewModel.Clear();
                _viewModel.RemoveNavigationPage(typeof(PaymentInfoFWView));
                // The balance is copied again on every appearance, so it reflects the account
                // service's current value.
                _viewModel.PaymentBalance = _viewModel.AccountInfoService.Balance;

                // Methods load only while the list is empty, and that first load also defaults the
                // amount choice to the balance.
                if (!_viewModel.PaymentMethods.Any())
                {
                    _viewModel.BalanceAmountSelected = true;

                    await _viewModel.LoadPaymentMethods();
                }

                if (string.IsNullOrEmpty(_viewModel.AccountInfoService.PaymentBalanceInvoice))
                {
                    await _viewModel.LoadOpenInvoice();
                }

                RbgPaymentMethod.ItemsSource = _viewModel.PaymentMethods;
                // Detaching and then attaching means repeated appearances leave exactly one
                // handler on the list.
                RbgPaymentMethod.ItemSelected -= OnPaymentMethodSelected;
                RbgPaymentMethod.ItemSelected += OnPaymentMethodSelected;
                // Sizes the list to fit all rows, for example 3 methods with a row height of 50
                // gives 150.
                RbgPaymentMethod.HeightRequest = _viewModel.PaymentMethods.Count * RbgPaymentMethod.RowHeight;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async void OnNextClick(object sender, EventArgs e)
        {
            // Nothing happens if validation fails or no method is chosen.
            if (_viewModel.Validate() && _viewModel.SelectedPaymentMethod != null)
            {
                // A Value of zero goes to the platform summary, a negative Value to an info
                // screen, and a positive Value to the payment summary.
                if (_viewModel.SelectedPaymentMethod.Value == 0)
                {
                    _viewModel.ShowPlatformPaymentSummaryView();
                }
                else if (_viewModel.SelectedPaymentMethod.Value < 0)
                {
                    try
                    {
                        // If loading fails, an alert is shown and the user stays on this page.
                        await _viewModel.LoadPolicyContactInfo();
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Error", ex.Message, "OK");
                        return;
                    }

                    var viewType = typeof(PaymentInfoView);
                    // For the Columbia issuer, the one the view model offers Pix to, the choice of
                    // Pix picks the Pix screen and anything else picks the FW screen. Other issuers
                    // keep PaymentInfoView.
                    if (_viewModel.AccountInfoService.Issuer == Renlevel.Mobile.Model.Enums.IssuerEnum.Columbia && _viewModel.PixPayment)
                    {
                        viewType = typeof(PaymentInfoPixView);
                    }
                    if (_viewModel.AccountInfoService.Issuer == Renlevel.Mobile.Model.Enums.IssuerEnum.Columbia && !_viewModel.PixPayment)
                    {
                        viewType = typeof(PaymentInfoFWView);
                    }

                    await _viewModel.ShowNavigationPage(viewType);
                }
                else
                {
                    await _viewModel.ShowNavigationPage(typeof(PaymentSummaryView));
                }
            }
        }

        private void OnAmountCheckedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Keeps the two amount options exclusive: choosing the balance disables the custom
            // entry, and any other sender enables and focuses it.
            if (RbPaymentBalance == sender)
            {
                RbPaymentInput.IsChecked = false;
                EtPaymentInput.IsEnabled = false;

                return;
            }

            RbPaymentBalance.IsChecked = false;
            EtPaymentInput.IsEnabled = true;
            EtPaymentInput.Focus();
        }

        private void OnPaymentMethodSelected(object sender, SelectedItemChangedEventArgs eventArgs)
        {
            // Setting SelectedItem to null at the end raises this event again, and this check
            // ignores that second call.
            if (((ListView)sender).SelectedItem != null)
            {
                foreach (RadioButtonGroupItem radioButton in ((ListView)sender).ItemsSource)
                {
                    if (radioButton.Checked)
                    {
                        radioButton.Checked = false;
                    }
                }

                if (!((RadioButtonGroupItem)((ListView)sender).SelectedItem).Checked)
                {
                    ((RadioButtonGroupItem)((ListView)sender).SelectedItem).Checked = true;
                }

                // Clearing the selection afterwards lets the same row be tapped again.
                _viewModel.SelectedPaymentMethod = (RadioButtonGroupItem)((ListView)sender).SelectedItem;

                ((ListView)sender).SelectedItem = null;
            }
        }

        private void Entries_OnFocused(object sender, FocusEventArgs e)
        {
            _viewModel.AmountIsValid = true;
        }
    }
}
