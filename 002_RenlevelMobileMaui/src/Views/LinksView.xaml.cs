/*
 * Shows a page of links whose view model comes from the XAML binding context and receives this
 * page's navigation and the page itself. Links reload each time the page appears, and a tapped
 * link is passed to the view model before the selection is cleared.
 */
using Microsoft.Maui.Controls;

using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;

namespace Renlevel.Mobile.Maui.Views;

public partial class LinksView : ContentPage
{
    readonly LinksViewModel _viewModel;
    
    public LinksView()
    {
        try
        {
            InitializeComponent();
            
            // The XAML must set BindingContext to a LinksViewModel, or this cast throws and the
            // exception reaches the caller.
            _viewModel = (LinksViewModel)BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;
            
        }
        catch (Exception ex)
        {
            var innerError = ex.GetInnerMostException().Message;
            throw;
        }
    }
    
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Runs on every appearance, so returning to this page reloads the links.
        await _viewModel.LoadLinks();
    }
    

    void CollectionView_SelectionChanged(System.Object sender, Microsoft.Maui.Controls.SelectionChangedEventArgs e)
    {
        if (_viewModel == null)
        {
            return;
        }
        
        // Clearing SelectedItem below raises this event again with an empty selection, which this
        // check ignores.
        if (e.CurrentSelection.Count == 0)
        {
            return;
        }
        
        if (e.CurrentSelection.FirstOrDefault() is Renlevel.Mobile.Model.Model.Link item == false)
        {
            return;
        }
        
        try
        {
            _viewModel.HandleLink(item);
            
            // Clearing the selection lets the same link be tapped again and raise the event.
            var collectionView = (CollectionView)sender;
            
            if(collectionView.SelectedItem != null)
            {
                collectionView.SelectedItem = null;
            }
        }
        catch(Exception? ex)
        {
            var errorMessage = ex.GetInnerMostException().Message;
             
            throw;
        }
    }
}
