/*
 * Wires the page to the view model that its XAML sets as binding context, gives it the page's
 * navigation and the page itself, and reloads agent info whenever the page appears.
 */
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;

namespace Renlevel.Mobile.Maui.Views;

public partial class AgentView : ContentPage
{
    #region ViewModel
    readonly AgentViewModel _viewModel;
    #endregion
    #region Implementation
    public AgentView()
    {
        try
        {
            InitializeComponent();

            // The cast relies on InitializeComponent having set BindingContext to an
            // AgentViewModel.
            this._viewModel = (AgentViewModel)this.BindingContext;
            this._viewModel.Navigation = this.Navigation;
            this._viewModel.Page = this;
        }
        catch (Exception ex)
        {
            var innerException = ex.GetInnerMostException();
            string message = innerException.Message;
            throw;
        }
    }
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // OnAppearing also fires when returning to this page, so agent info is fetched again each
        // time.
        await this._viewModel.LoadAgentInfo();
    }
    #endregion
}
