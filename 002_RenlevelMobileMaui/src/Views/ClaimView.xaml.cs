/*
 * Shows the claims of a chosen member and lets the user browse or start claims. The constructor
 * takes the view model from the binding context, gives it the page's navigation, and sets the
 * create button's visibility from a permission check. On appearing, it loads members once and
 * fills the picker. Picking a member reloads the claim total and the claims. Scrolling to the
 * bottom pages in more claims, and tapping a claim opens its detail page.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Views;

public partial class ClaimView : ContentPage
{
    private readonly ClaimViewModel _viewModel;
    
    public ClaimView()
    {
        try
        {
            InitializeComponent();
            // The cast needs InitializeComponent to have set BindingContext to a ClaimViewModel,
            // or it throws InvalidCastException.
            _viewModel = (ClaimViewModel)BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;
            // Visibility is decided only once, at construction, from the view model's permission
            // and the account issuer.
            CreateClaimBtn.IsVisible = SecurityHelper.HasPermission(_viewModel.CreateClaimBtnPermission, _viewModel.AccountInfoService.Issuer.ToString());
        }
        catch (Exception ex)
        {
           var msg = ex.GetInnerMostException().Message;
           throw;
        }
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            // IsBusy drives the overlay spinner; an exception clears it in the catch.
            _viewModel.IsBusy = true;
            // Members load only while the list is empty, so returning to the page reuses the
            // loaded list.
            if (!_viewModel.Members.Any()){await _viewModel.LoadMembers();}
            MembersPicker.ItemsSource = _viewModel.Members;
            // Restoring the earlier selection can raise SelectedIndexChanged, which reloads that
            // member's claims.
            MembersPicker.SelectedItem = _viewModel.SelectedMembersPicker;
            _viewModel.IsBusy = false;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            _viewModel.IsBusy = false;
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }

    private async void CreateClaimBtn_Clicked(object sender, EventArgs e)
    {
        try
        {
            if (_viewModel.Navigation is not null)
            {await _viewModel.Navigation.PushAsync(new ClaimTermAndCondicionsView(_viewModel.SelectedMembersPicker));}
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message + "; " + ex.InnerException?.Message ?? string.Empty, "OK");
        }
    }

    private async void MembersPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // A null or non-MemberDetail selection leaves the current claims untouched.
            if(MembersPicker.SelectedItem is not MemberDetail memberDetail) return;
            _viewModel.SelectedMembersPicker = memberDetail;
            // Clearing first keeps claims from two members from mixing when LoadClaims appends.
            _viewModel.Claims.Clear();
            _viewModel.IsBusy = true;
            // The total and the first claims load concurrently; IsBusy stays true until both
            // finish.
            await Task.WhenAll(new List<Task> { _viewModel.LoadTotalClaims(), _viewModel.LoadClaims() }.ToArray());
            _viewModel.IsBusy = false;
        }
        catch (Exception exception)
        {
            await DisplayAlert("Error MembersPicker_SelectedIndexChanged", exception.Message + "; " + exception.InnerException?.Message ?? string.Empty, "OK");
        }
    }
    
    private async void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
    { 
        try
        {
            // Obtener el tamaño del contenido y el ScrollView
            if(sender is not ScrollView scrollView) return;
            // Example: ScrollY 900 plus Height 600 is 1500, which is at least 1500.5 minus 1, so
            // more claims load while Count is below TotalClaim.
            double bottomThreshold = 1;
            // Detectar si se llegó al final del scroll
            if (e.ScrollY + scrollView.Height >= (scrollView.ContentSize.Height - bottomThreshold) && _viewModel.Claims.Count < _viewModel.TotalClaim)
            {await _viewModel.LoadClaims();}
        }
        catch (Exception exception)
        {
            await DisplayAlert("Error ScrollView_Scrolled", exception.Message + "; " + exception.InnerException?.Message ?? string.Empty, "OK");
        }
    }

    private async void ClaimsCollection_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Clearing the selection below raises this event again with no items, and it returns here.
        if (e.CurrentSelection.Count == 0) return;
        if(e.CurrentSelection.FirstOrDefault() is not ClaimDetail claimDetails) return;
        try
        {
            if (_viewModel.Navigation is not null)
            {await _viewModel.Navigation.PushAsync(new ClaimDetailView(claimDetails));}
        }
        catch (Exception exception)
        {
            await DisplayAlert("Error", exception.Message + "; " + exception.InnerException?.Message ?? string.Empty, "OK");
        }
        // Resetting the selection lets the same claim be tapped again.
        var collectionView = (CollectionView)sender;
        if (collectionView.SelectedItem != null)
        {collectionView.SelectedItem = null;}
    }
}
