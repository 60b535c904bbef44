/*
 * Creates the claim detail page, takes the view model from the binding context set up during
 * layout, gives it this page and its navigation, and pushes the stored claim into it each time the
 * page appears.
 */
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;
using System;

namespace Renlevel.Mobile.Maui.Views;

public partial class ClaimDetailView : ContentPage
{
    #region - Variable
    readonly ClaimDetailViewModel _viewModel;
    ClaimDetail _claimDetail;
    #endregion

    #region - Constructor
    public ClaimDetailView(ClaimDetail claimDetail)
    {
        try
        {
            InitializeComponent();
            // This cast works only because InitializeComponent has already bound the context; any
            // constructor exception is rethrown unchanged.
            this._viewModel = (ClaimDetailViewModel)this.BindingContext;
            this._viewModel.Navigation = Navigation;
            this._viewModel.Page = this;
            this._claimDetail = claimDetail;
        }
        catch (Exception ex)
        {
            var msg = ex.GetInnerMostException().Message;
            throw;
        }
    }
    #endregion

    #region - Event
    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            _viewModel.IsBusy = true;
            _viewModel.Detail = _claimDetail;
            _viewModel.IsBusy = false;
        }
        catch (Exception)
        {
            throw;
        }
    }
    #endregion
}
