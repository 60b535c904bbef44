/*
 * Code-behind for a contacts page: it takes its view model from the binding context, gives it the
 * page and its navigation, reloads contacts each time the page appears, and passes each selected
 * contact to the view model.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Views;

public partial class ContactView
{
    #region Attributes

    private readonly ContactViewModel _viewModel;

    #endregion

    #region Behavioral

    /// <summary>
    /// Have to set up all the context
    /// </summary>
    public ContactView()
    {
        try
        {
            InitializeComponent();

            // The binding context must already hold a ContactViewModel once InitializeComponent
            // returns, or this cast throws.
            _viewModel = (ContactViewModel) BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;


        }
        catch (Exception ex)
        {
            string strError = ex.GetInnerMostException().Message;
            throw;
        }
    }

    /// <summary>
    /// As soon as the page will appear
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            await _viewModel.LoadContacts();
        }
        catch (Exception ex)
        {
            // Load errors become an alert, because an exception leaving an async void override has
            // no caller to catch it.
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// When selecting a contact
    /// </summary>
    private void ContactsCv_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        //Get current contact selection
        MobileContact contactSelected =
            e.CurrentSelection?.FirstOrDefault() as MobileContact;
        if (contactSelected == null)                            return;

        _viewModel.HandleContact(contactSelected);
        // Clearing the selection lets the same contact be picked again; the resulting
        // empty-selection event stops at the null check above.
        if (sender is CollectionView collectionView)
            collectionView.SelectedItem = null;
    }

    #endregion

}
