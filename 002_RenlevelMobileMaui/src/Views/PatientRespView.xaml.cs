/*
 * Code-behind for a page whose picker lists policy years from its view model; picking a year
 * stores it on the view model and loads that year's members. The constructor takes the view model
 * from the binding context set by XAML and gives it this page and its navigation. Years already
 * held are reused when the page reappears; otherwise they are loaded, and errors are shown in an
 * alert.
 */
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PatientRespView : ContentPage
{
    private readonly PatientRespViewModel _viewModel;

    public PatientRespView()
    {
        try
        {
            InitializeComponent();
            // The cast throws if the XAML binding context is not a PatientRespViewModel; the catch
            // rethrows it.
            _viewModel = (PatientRespViewModel)BindingContext;
            _viewModel.Navigation = this.Navigation;
            _viewModel.Page = this;
        }
        catch (Exception ex)
        {
            var innerEx = ex.GetInnerMostException().Message;
            throw;
        }
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            if (_viewModel.PolicyYears.Any())
            {
                PolicyYearsPicker.ItemsSource = _viewModel.PolicyYears;
                // Setting SelectedItem can raise SelectedIndexChanged, which loads members for
                // that year.
                PolicyYearsPicker.SelectedItem = _viewModel.SelectedPolicyYear;
                return;
            }

            PolicyYearsPicker.IsEnabled = false;

            await _viewModel.LoadPolicyYears();

            PolicyYearsPicker.ItemsSource = _viewModel.PolicyYears;
            PolicyYearsPicker.SelectedItem = _viewModel.SelectedPolicyYear;

            PolicyYearsPicker.IsEnabled = true;

        }
        catch (Exception ex)
        {
            var innerEx = ex.GetInnerMostException().Message;
            await DisplayAlert("Error", ex.Message, "OK");
        }
        finally
        {
            // Re-enables the picker even when loading fails.
            PolicyYearsPicker.IsEnabled = true;
        }
    }

    private async void PolicyYearsPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The handler can run during InitializeComponent, before the field is assigned.
        if (_viewModel is null)
        {
            return;
        }

        // With no selection this yields null, which is stored as is.
        var policyYear = PolicyYearsPicker.SelectedItem as PolicyYear;

        _viewModel.SelectedPolicyYear = policyYear;

        // Blocks a second selection while members load.
        PolicyYearsPicker.IsEnabled = false;

        try
        {
            await _viewModel.LoadPolicyMembers();
        }
        catch (Exception ex)
        {
            var innerEx = ex.GetInnerMostException().Message;
            await DisplayAlert("Error", ex.Message, "OK");
        }

        PolicyYearsPicker.IsEnabled = true;
    }
}
