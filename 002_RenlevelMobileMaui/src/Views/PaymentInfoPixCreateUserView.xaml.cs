/*
 * A page that collects a new user's identification and address data, creates that user through its
 * view model and, if creation succeeds, requests a Pix QR code and opens a page that shows it. The
 * constructor takes the view model from the XAML binding context and gives it the navigation, the
 * page, the quotation id and the CPF. OnAppearing loads states and countries, fills both pickers
 * and preselects the entries that match the view model. The next-button handler runs validation,
 * user creation and the QR request in that order and shows any failure in ErrorLabel.
 */
using Renlevel.Mobile.Maui.Controls;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using System.Text.RegularExpressions;
using Renlevel.Mobile.Localization;

namespace Renlevel.Mobile.Maui.Views;

public partial class PaymentInfoPixCreateUserView : ContentPage
{
    readonly PaymentInfoPixCreateUserViewModel _viewModel;
    public PaymentInfoPixCreateUserView(string id, string cpf)
    {
        try
        {
            InitializeComponent();

            // The XAML must set BindingContext to a PaymentInfoPixCreateUserViewModel, or this
            // cast throws; the catch passes any exception on unchanged to whoever builds the page.
            _viewModel = (PaymentInfoPixCreateUserViewModel)BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;
            _viewModel.QuotationId = id;
            _viewModel.CPFIdentification = cpf;
        }
        catch(Exception)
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
            ErrorLabel.IsVisible = false;

            // Both loads run at once, and WhenAll waits for both; if either throws, the catch
            // below handles it.
            var listTask = new List<Task>()
            {
                _viewModel.GetBZStates(),
                _viewModel.GetBZCountries()
            };

            await Task.WhenAll(listTask.ToArray());

            CountryPicker.ItemsSource = _viewModel.BZCountries;
            // FirstOrDefault returns null when no code matches, for example when CountryCode is
            // null. The picker then has no selection, and SelectedCountryPicker becomes null.
            CountryPicker.SelectedItem = _viewModel.BZCountries.FirstOrDefault(c => 
            c.Code.Equals(_viewModel.CountryCode, StringComparison.OrdinalIgnoreCase));
            _viewModel.SelectedCountryPicker = CountryPicker.SelectedItem as BZCountry;

            StatePicker.ItemsSource = _viewModel.BZStates;
            // States are matched by name rather than code, ignoring case, so a stored State of
            // "são paulo" still selects "São Paulo".
            StatePicker.SelectedItem = _viewModel.BZStates.FirstOrDefault(s =>
            s.Name.Equals(_viewModel.State, StringComparison.OrdinalIgnoreCase));
            _viewModel.SelectedStatePicker = StatePicker.SelectedItem as BZState;

            _viewModel.IsBusy = false;
        }
        catch (Exception ex)
        {
            System.Console.WriteLine(ex.Message);
            // A failed load clears the busy flag and is shown, not rethrown from this async void
            // handler.
            _viewModel.IsBusy = false;
            await DisplayAlert("Error", $"{ex.Message}; {ex.InnerException?.Message ?? string.Empty}", "OK");
        }
    }

    async void OnNextClick(object sender, EventArgs e)
    {
        // Validate returns messages, and an empty list means the input passed. On failure the
        // messages are joined one per line at the end of this handler.
        List<string> errors = _viewModel.Validate();
        if (errors.Any() == false)
        {
            ErrorLabel.IsVisible = false;
            ErrorLabel.Text = "";

            // A null user from CreateBZUser is reported with the NoCreated text; the QR code is
            // requested only after a 201 status.
            var user = await _viewModel.CreateBZUser();
            if (user != null)
            {
                if (user.Status == 201)
                {
                    var pix = await _viewModel.GetPixQRCode();
                    if (pix == null)
                    {
                        ErrorLabel.IsVisible = true;
                        ErrorLabel.Text = Strings.NoServicesAvailable ?? "";
                    }
                    else if (pix.ExceptionMessage == null && _viewModel.Navigation != null)
                    {

                        try
                        {
                            await _viewModel.Navigation.PushAsync(new PaymentInfoPixQRCodeView(pix), animated: true);
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert("Error", $"{ex.Message}; {ex.InnerException?.Message ?? string.Empty}", "OK");
                        }
                    }
                    else
                    {
                        // Known codes get localized texts, and three codes show the raw code
                        // instead. Any unlisted code falls to the default.
                        switch (pix.ExceptionMessage)
                        {
                            case "InvalidUser":
                                ErrorLabel.IsVisible = true;
                                ErrorLabel.Text = Strings.BZInvalidUser ?? "";
                                break;
                            case "NoLimit":
                                ErrorLabel.IsVisible = true;
                                ErrorLabel.Text = Strings.BZNoLimit ?? "";
                                break;
                            case "DailyLimitExceeded":
                                ErrorLabel.IsVisible = true;
                                ErrorLabel.Text = Strings.BZDailyLimitExceeded ?? "";
                                break;
                            case "AccessTokenMissing":
                            case "FailedQuotation":
                            case "FailedRequest":
                                ErrorLabel.IsVisible = true;
                                ErrorLabel.Text = $"Error: {pix.ExceptionMessage}";
                                break;
                            case "SettingsMissing":
                                ErrorLabel.IsVisible = true;
                                ErrorLabel.Text = Strings.BZSettingsMissing ?? "";
                                break;
                            case "InvalidCPF":
                                ErrorLabel.IsVisible = true;
                                ErrorLabel.Text = Strings.BZInvalidCPF ?? "";
                                break;
                            case "SessionExpired":
                                ErrorLabel.IsVisible = true;
                                ErrorLabel.Text = Strings.BZSessionExpired ?? "";
                                break;
                            default:
                                ErrorLabel.IsVisible = true;
                                ErrorLabel.Text = $"Error:  {pix.ExceptionMessage}";
                                break;
                        }
                    }                    
                }
                else
                {
                    // For example, status 400 with errors "A" and "B" shows "Error: -Status:400 -
                    // A", a line break, then "B".
                    if (user.Errors.Any())
                    { 
                        ErrorLabel.IsVisible = true;
                        ErrorLabel.Text = $"Error: -Status:{user.Status} - {string.Join(Environment.NewLine, user.Errors.Select(x => x.Message))}";
                    }
                    else
                    {
                        ErrorLabel.IsVisible = true;
                        ErrorLabel.Text = $"Error: -Status:{user.Status}";
                    }
                }
            }
            else
            { 
                ErrorLabel.IsVisible = true;
                ErrorLabel.Text = $"Error: {Strings.NoCreated}";
            }
        }
        else
        {
            ErrorLabel.IsVisible = true;
            ErrorLabel.Text = string.Join(Environment.NewLine, errors);
        }
    }

    private void CPFIdentificationText_TextChanged(object sender, TextChangedEventArgs e)
    {
        // TextChanged also fires inside InitializeComponent, before _viewModel is set, when the
        // singleton view model still holds the CPF of an earlier visit.
        if (_viewModel is null)
            return;
        Entry entry = sender as Entry;
        var regex = new Regex(@"^(\d{3}(\.|)\d{3}(\.|)\d{3}(\-|)\d{2})$");

        if (entry?.Text == null)
            return;
            
        // A dash, and any other non-digit character, is rejected by restoring the previous text.
        // The regex therefore only ever sees digits, so in effect it accepts exactly 11 digits:
        // "12345678901" is valid, and "1234" or an empty text is not.
        if (entry.Text.Contains("-"))
        {
            entry.Text = e.OldTextValue;
            return;
        }
        if (!entry.Text.All(char.IsDigit))
        {
            entry.Text = e.OldTextValue;
            return;
        }
        if (!regex.IsMatch(entry.Text))
        {
            _viewModel.CPFIdentificationIsValid = false;
        }
        else 
        {
            _viewModel.CPFIdentificationIsValid = true;
        }
    }
    private void CountryPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if(CountryPicker.SelectedItem is not BZCountry)
            return;

        _viewModel.SelectedCountryPicker = CountryPicker.SelectedItem as BZCountry;

        // Choosing Brazil enables the state and city inputs and then locks the country picker, so
        // it cannot be changed after that. Other countries clear the state list, the state
        // selection and the city, and leave the country picker enabled.
        if(_viewModel.SelectedCountryPicker.Code == "BR")
        {
            StatePicker.ItemsSource = _viewModel.BZStates;
            StatePicker.IsEnabled = true;
            CityEntry.IsEnabled = true;
            CountryPicker.IsEnabled = false;
        }
        else
        {
            StatePicker.ItemsSource = null;
            _viewModel.SelectedStatePicker = null;
            StatePicker.IsEnabled = false;

            _viewModel.City = string.Empty;
            CityEntry.IsEnabled = false;
        }

    }
    private void StatePicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A null selection, which can come from clearing ItemsSource, is ignored, so it never
        // overwrites SelectedStatePicker. The non-Brazil branch above clears that value itself.
        if (StatePicker.SelectedItem is not BZState)
            return;

        _viewModel.SelectedStatePicker = StatePicker.SelectedItem as BZState;
    }
}
