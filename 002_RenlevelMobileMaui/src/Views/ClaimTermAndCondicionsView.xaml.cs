/*
 * Shows the claim terms for one member and keeps the claim form disabled until the terms checkbox
 * is ticked. The constructor takes the view model from the XAML binding context and gives it this
 * page's navigation. Each time the page appears, the member's details are copied into the view
 * model and the checkbox and form flag are reset. The button then opens the multiple-claim page
 * built by the view model.
 */
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Maui.Helpers;

namespace Renlevel.Mobile.Maui.Views;

public partial class ClaimTermAndCondicionsView : ContentPage
{
    private readonly ClaimTermAndCondicionsViewModel _viewModel;
    private MemberDetail _memberDetail;

    public ClaimTermAndCondicionsView(MemberDetail memberDetail)
    {
        try
        {
            InitializeComponent();
            // The cast depends on the XAML setting BindingContext, so it must follow
            // InitializeComponent.
            _viewModel = (ClaimTermAndCondicionsViewModel)BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;
            // Held here and copied into the view model on each appearance.
            _memberDetail = memberDetail;
                      
        }
        catch (Exception ex)
        {
            var msg = ex.GetInnerMostException().Message;
            throw ;
        }
    }

   
    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            _viewModel.IsBusy = true;
            _viewModel.MemberDetail = _memberDetail;
            _viewModel.Claimant = _memberDetail.FullName;
            _viewModel.IsClaimFormEnable = false;
            // Cleared on every appearance, so returning to this page requires ticking the terms
            // again.
            TermBox.IsChecked = false;
            _viewModel.IsBusy = false;
        }
        catch (Exception )
        { throw ; }
    }

    private void TermBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        if (TermBox.IsChecked)
            _viewModel.IsClaimFormEnable = true;
        else
            _viewModel.IsClaimFormEnable = false;
    }

    private async void ClaimFromBtn_Clicked(object sender, EventArgs e)
    {
        try
        {
            if (_viewModel.Navigation != null)
            {
                // CreateClaimMultiple runs before the push, and any exception from either shows as
                // an alert.
                await _viewModel.Navigation.PushAsync(new ClaimMultipleView(_viewModel.CreateClaimMultiple()));
            }
            else
            {
                // Handle the case where Navigation is null
                await DisplayAlert("Error", "Navigation is not available.", "OK");
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }
}
