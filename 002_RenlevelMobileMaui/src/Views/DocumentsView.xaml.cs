/*
 * Page that takes its view model from the BindingContext left by InitializeComponent, gives it
 * this page and its navigation, has it load document info whenever the page appears, and passes a
 * tapped document to it before clearing the selection.
 */
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;

namespace Renlevel.Mobile.Maui.Views;

public partial class DocumentsView : ContentPage
{
    
    #region Ctor

    readonly DocumentsViewModel _viewModel;

    public DocumentsView()
	{
        try
        {
            InitializeComponent();
            // Expects InitializeComponent to have left a DocumentsViewModel in BindingContext; any
            // other value makes this cast throw.
            _viewModel = (DocumentsViewModel)BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;
        }
        catch (Exception ex)
        {
            var error = ex.GetInnerMostException().Message;

            throw;
        }
    }
    
    #endregion

    #region LifeCycle

    protected async override void OnAppearing()
    {
        base.OnAppearing();
        // Runs on every appearance, so the info is reloaded after returning from another page.
        await _viewModel.LoadDocumentInfo();
    }
    #endregion

    #region Events

    private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

        if (_viewModel == null) return;
        if (e.CurrentSelection.Count == 0) return;

        var element = e.CurrentSelection.FirstOrDefault() as Renlevel.Mobile.Model.Model.DocumentDetail;
        if (element == null) return;
        try
        {
            _viewModel.ViewDocument(element);
            var collectionView = (CollectionView)sender;

            // Clearing the selection raises SelectionChanged again with an empty selection, which
            // the count check above ignores, and lets the same document be opened again.
            if (collectionView.SelectedItem != null)
                collectionView.SelectedItem = null;

        }
        catch (Exception ex)
        {
            var error = ex.GetInnerMostException().Message;

            throw;
        }


    }

    #endregion
}
