/*
 * Loads members into the XAML-created TeleMedicineViewModel each time the page appears, and passes
 * a member picked in a CollectionView to the view model's GetTeleMedicineUrl, showing failures as
 * alerts.
 */
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Views;

public partial class TeleMedicine1View : ContentPage
{
    private readonly TeleMedicineViewModel _viewModel;
    public TeleMedicine1View()
    {
        try
        {
            InitializeComponent();
            // BindingContext must already be a TeleMedicineViewModel set by the XAML; any other
            // value throws here and is rethrown below.
            _viewModel = (TeleMedicineViewModel)BindingContext;
            _viewModel.Navigation = this.Navigation;
            // The view model also gets this page, as TeleMedicineView does.
            _viewModel.Page       = this;
        }
        catch (Exception ex)
        {
            var _ = ex.GetInnerMostException().Message;
            // Rethrows the original exception with its stack intact; the innermost message above
            // is only read.
            throw;
        }
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            await _viewModel.LoadMembers();
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }

    private async void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_viewModel == null)
            return;

        // Clearing SelectedItem below raises this event again with an empty selection, which ends
        // here.
        if (e.CurrentSelection.Count == 0)
            return;

        var item = e.CurrentSelection.FirstOrDefault() as MemberDetail;

        if (item == null)
            return;

        try
        {
            await _viewModel.GetTeleMedicineUrl(item);

            var cv = (CollectionView)sender;

            // Cleared only after the call succeeds; when it throws, the member stays selected.
            if (cv.SelectedItem != null)
                cv.SelectedItem = null;
        }
        catch (Exception ex)
        {
            var _ = ex.GetInnerMostException().Message;
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }
}
