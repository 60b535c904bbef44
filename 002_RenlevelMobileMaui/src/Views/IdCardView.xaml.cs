/*
 * Code-behind for the ID card page. It takes its view model from the page's BindingContext, gives
 * it the page and navigation, loads cards when the page first appears, and sends each tap to a
 * view-model action. Taps find their target by an id that the GetId and GetImage helpers read from
 * the tapped element. Flipping swaps the shown image in place with a fade.
 */
using System.Collections.ObjectModel;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Views;

public partial class IdCardView : ContentPage
{
    private readonly IdCardViewModel _viewModel;

    public IdCardView()
    {
        InitializeComponent();

        // This relies on BindingContext already being an IdCardViewModel once InitializeComponent
        // has run; otherwise this cast or the next line throws.
        _viewModel = (IdCardViewModel)BindingContext;
        _viewModel.Page = this;
        _viewModel.Navigation = Navigation;

    }


    protected override async void OnAppearing()
    {
        try
        {
            if (_viewModel.IsIdCardsLoaded() == false)
            {
                await _viewModel.GetIdCards();
            }
            else
            {
                // The items are copied before Clear empties the old collection, then bound again
                // as a new instance.
                var items = new List<IdCardDetail>(_viewModel.IdCards);
                _viewModel.IdCards.Clear();
                _viewModel.IdCards = new ObservableCollection<IdCardDetail>(items);
            }
        }
        catch (Exception e)
        {
            // This is an async void override, so an exception escaping it would reach no caller;
            // errors are only logged here.
            Console.WriteLine(e.Message);
        }
    }

    private async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
    {
        //Get IdCardId from Id property
        var idCardId = ((BindableObject)sender).GetId();
        
        await _viewModel.ShowSelectedIdCard(idCardId);
    }

    private void TapGestureRecognizer_OnTappedEmpty(object? sender, EventArgs e)
    {
        
    }


    private void TapGestureRecognizerShare_OnTapped(object? sender, EventArgs e)
    {
        //Get IdCardId from Id property
        var idCardId = ((BindableObject)sender).GetImage().GetId();
    
        // The id is read from the image, and the flip handler rewrites it, so it names the side
        // currently shown.
        _viewModel.ShareImage(idCardId);
    }
    
    private async void TapGestureRecognizerFullScreen_OnTapped(object? sender, EventArgs e)
    {
        //Get IdCardId from Id property
        var idCardId = ((BindableObject)sender)!.GetImage().GetId();
        await _viewModel.ShowSelectedIdCard(idCardId);
    }
    
    private async void TapGestureRecognizerFlipImage_OnTapped(object? sender, EventArgs e)
    {
        var view = (sender as BindableObject)!;
        var idCardImage = view.GetImage();
        var currentImageId = idCardImage.GetId();

        // First throws if no card owns the tapped image's id.
        var idCardDetail = _viewModel.IdCards.First(x => x.Images.Any(i => i.Id == currentImageId));

        // A card with only one image has no other side, so the tap does nothing. With more than two
        // images, this always picks the first one that differs, not the next in order.
        var nextImage = idCardDetail.Images.FirstOrDefault(x => x.Id != currentImageId);
        if (nextImage == null)
            return;
        
        // The id changes before the fade, so a tap during the animation already reads the new
        // side.
        idCardImage.SetId(nextImage.Id);
        await idCardImage.FadeTo(0, 250);

        idCardImage.Source = ImageSource.FromStream(() => new MemoryStream(nextImage.ImageBytes));
        await idCardImage.FadeTo(1, 250);



    }
}
