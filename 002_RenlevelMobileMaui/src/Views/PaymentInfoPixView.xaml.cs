/*
 * Drives a Pix payment page. On appearing it fills a picker with the view model's contact
 * identifications, and the user either picks one or types another CPF. On Next it asks the view
 * model for a Pix QR code, and the result's ExceptionMessage picks the next step: null pushes the
 * QR code page, "UnregisteredUser" pushes a user-creation page, and other codes show text in
 * ErrorLabel. The view model, taken from BindingContext in the constructor, holds the shared
 * state: the selected identification, the typed CPF and the validity flag that the text and picker
 * handlers set.
 */
using Newtonsoft.Json.Linq;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.Controls;
using Renlevel.Mobile.Maui.ViewModels;
using System.Text.RegularExpressions;

namespace Renlevel.Mobile.Maui.Views;

public partial class PaymentInfoPixView : ContentPage
{
    readonly PaymentInfoPixViewModel _viewModel;

    public PaymentInfoPixView()
    {
        try
        {
            InitializeComponent();
            // The XAML must set BindingContext to a PaymentInfoPixViewModel; any other type makes
            // this cast throw, and the catch below rethrows it.
            _viewModel = (PaymentInfoPixViewModel)BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;
            // Passes the type of the QR code page, which this page pushes on success, to the view
            // model's RemoveNavigationPage.
            _viewModel.RemoveNavigationPage(typeof(PaymentInfoPixQRCodeView));
        }
        catch (Exception)
        {
            throw;
        }

    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            _viewModel.IsBusy = true;
            this.ErrorLabel.IsVisible = false;
            // The picker stays disabled while its ItemsSource is replaced.
            // CPFPicker_SelectedIndexChanged ignores any selection that is not a
            // ContactIdentification.
            this.CPFPicker.IsEnabled = false;
            this.CPFPicker.ItemsSource = _viewModel.ContactIdentifications;
            this.CPFPicker.IsEnabled = true;
             _viewModel.IsBusy = false;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            throw;
        }
    }

    async void OnNextClick(object sender, EventArgs e)
    {
        // When Validate fails, the else branch shows "CPF" plus the localized incomplete text.
        if (_viewModel.Validate())
        {
            this.ErrorLabel.IsVisible = false;
            this.ErrorLabel.Text = "";

            Renlevel.Mobile.Model.Model.BZPixModel result = await _viewModel.GetPixQRCode();
            // A null result is reported as no services being available, and no navigation happens.
            if (result == null)
            {
                this.ErrorLabel.IsVisible = true;
                this.ErrorLabel.Text = "Error: " + Strings.NoServicesAvailable;
                return;
            }

            switch (result.ExceptionMessage)
            {
                case "UnregisteredUser":
                    // ExceptionData is parsed as JSON and its "id" value is read. A missing key
                    // gives an empty string, while text that is not JSON throws out of this
                    // handler.
                    string id = JObject.Parse(result.ExceptionData)["id"]?.ToString() ?? string.Empty;
                    // A typed CPF wins over the picker selection. The picker value is used only
                    // when SelectedOtherIdentification is null or empty.
                    string tax_id = string.IsNullOrEmpty(_viewModel.SelectedOtherIdentification) ? _viewModel.SelectedIdentificationPicker.Identification : _viewModel.SelectedOtherIdentification;
                    if (_viewModel.Navigation is not null)
                    {
                        try
                        {
                            await _viewModel.Navigation.PushAsync(new PaymentInfoPixCreateUserView(id, tax_id), true);
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert("Error", ex.Message + "; " + ex.InnerException?.Message ?? string.Empty, "OK");
                        }
                    }
                    break;
                case "InvalidUser":
                    this.ErrorLabel.IsVisible = true;
                    this.ErrorLabel.Text = Strings.BZInvalidUser ?? "";
                    break;
                case "NoLimit":
                    this.ErrorLabel.IsVisible = true;
                    this.ErrorLabel.Text = Strings.BZNoLimit ?? "";
                    break;
                case "DailyLimitExceeded":
                    this.ErrorLabel.IsVisible = true;
                    this.ErrorLabel.Text = Strings.BZDailyLimitExceeded ?? "";
                    break;
                // These three codes show the raw code after "Error: " instead of a localized
                // string.
                case "AccessTokenMissing":
                case "FailedQuotation":
                case "FailedRequest":
                    this.ErrorLabel.IsVisible = true;
                    this.ErrorLabel.Text = "Error: " + result.ExceptionMessage;
                    break;
                case "SettingsMissing":
                    this.ErrorLabel.IsVisible = true;
                    this.ErrorLabel.Text = Strings.BZSettingsMissing ?? "";
                    break;
                case "InvalidCPF":
                    this.ErrorLabel.IsVisible = true;
                    this.ErrorLabel.Text = Strings.BZInvalidCPF ?? "";
                    break;
                case "SessionExpired":
                    this.ErrorLabel.IsVisible = true;
                    this.ErrorLabel.Text = Strings.BZSessionExpired ?? "";
                    break;
                // No exception message means the request succeeded, and the returned model goes
                // straight to the QR code page.
                case null:
                    if (_viewModel.Navigation is not null)
                    {
                        try
                        {
                            await _viewModel.Navigation.PushAsync(new PaymentInfoPixQRCodeView(result), true);
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert("Error", ex.Message + "; " + ex.InnerException?.Message ?? string.Empty, "OK");
                        }
                    }
                    break;
                // Any unlisted code is shown as is.
                default:
                    this.ErrorLabel.IsVisible = true;
                    this.ErrorLabel.Text = "Error:  " + result.ExceptionMessage;
                    break;
            }
        }
        else
        {
            this.ErrorLabel.IsVisible = true;
            this.ErrorLabel.Text = "CPF " + Strings.Incomplete;
        }
    }

    void OtherCPFText_TextChanged(object sender, TextChangedEventArgs e)
    {
        // TextChanged can fire during InitializeComponent, before _viewModel is assigned.
        if (_viewModel is null)
            return;

        Entry cpfText = sender as Entry;
        // Only digits reach this test, so the optional dots and dash never match and the pattern
        // accepts exactly 11 digits. For example, "123456789" sets the flag false and
        // "12345678901" sets it true.
        Regex regex =new("^(\\d{3}(\\.|)\\d{3}(\\.|)\\d{3}(\\-|)\\d{2})$");
        
        if (cpfText?.Text is null) 
            return;

        // Any text with a dash or any other non-digit is reverted to the previous value. This
        // keeps the entry digits-only, and reverting raises TextChanged again with the old text.
        if (cpfText.Text.Contains("-"))
        {
            cpfText.Text = e.OldTextValue;
            return;
        }

        if (!cpfText.Text.All(char.IsDigit))
        {
            cpfText.Text = e.OldTextValue;
            return;
        }

        if (!regex.IsMatch(cpfText.Text))
        {
            _viewModel.CPFIdentificationIsValid = false;
            return;
        }
        _viewModel.CPFIdentificationIsValid = true;
    }

    void CPFPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if(this.CPFPicker.SelectedItem is not Renlevel.Mobile.Model.Model.ContactIdentification) 
            return;

        _viewModel.SelectedIdentificationPicker = this.CPFPicker.SelectedItem as Renlevel.Mobile.Model.Model.ContactIdentification;

        if(_viewModel.SelectedIdentificationPicker.IdentificationId > 0)
        {
            _viewModel.SelectedOtherIdentification = string.Empty;
            _viewModel.CPFIdentificationIsValid = true;
            this.OtherCPFText.IsEnabled = false;
        }
        else
        {
            this.OtherCPFText.IsEnabled = true;
        }
    }
}
