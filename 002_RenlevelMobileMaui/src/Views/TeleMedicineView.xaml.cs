/*
 * Works like TeleMedicine1View but routes a chosen MemberDetail to the view model's
 * GetTeleMedicineUrl from two pickers, the MembersLv ListView and a CollectionView. Members load
 * each time the page appears. Every async void handler catches its own exceptions and shows them
 * in an alert, so none escapes to the UI thread.
 */
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Views;

public partial class TeleMedicineView : ContentPage
{
    private readonly TeleMedicineViewModel _viewModel;
    public TeleMedicineView()
    {
        try
        {
            InitializeComponent();

            _viewModel = (TeleMedicineViewModel)BindingContext;
            _viewModel.Navigation = this.Navigation;
            _viewModel.Page = this;
        }
        catch (Exception ex)
        {
            var _ = ex.GetInnerMostException().Message;
            throw;
        }
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            // Runs on every appearance, including a return from a pushed page.
            await _viewModel.LoadMembers();
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }

    private async void MembersLv_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        var member = MembersLv.SelectedItem as MemberDetail;
        // Clearing before the await lets the same member be picked again even if the request
        // fails; the ItemSelected this raises finds a null SelectedItem and returns below.
        MembersLv.SelectedItem = null;
        if (member == null)
            return;

        try
        {
            await _viewModel.GetTeleMedicineUrl(member);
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

        // Empty when the event fires again after SelectedItem is cleared below.
        if (e.CurrentSelection.Count == 0)
            return;

        var item = e.CurrentSelection.FirstOrDefault() as MemberDetail;

        if (item == null)
            return;

        try
        {
            await _viewModel.GetTeleMedicineUrl(item);

            var cv = (CollectionView)sender;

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
