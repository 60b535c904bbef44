/*
 * Shows ID card images in a landscape page where the user can share a card or flip to another one.
 * The constructor passes the page, navigation, card list and selected card to the view model taken
 * from the XAML binding context, then forces landscape; leaving the page restores portrait. Tap
 * handlers read each image's Guid from an attached property to choose the card.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Views;

public partial class IdCardPopup : ContentPage
{
	private readonly IdCardPopupViewModel _viewModel;

	public IdCardPopup(ObservableCollection<IdCardImage> idCardsDetails, IdCardImage selectedImage)
	{
		InitializeComponent();
		// The cast throws unless the XAML sets an IdCardPopupViewModel as BindingContext.
		_viewModel = (IdCardPopupViewModel)BindingContext;
		_viewModel.Page = this;
		_viewModel.Navigation = Navigation;
		_viewModel.IdCardDetails = idCardsDetails;
		_viewModel.SelectedImage = selectedImage;
		_viewModel.ForceLandscape();
	}

	private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
	{
		Guid id = BindableProperties.GetId(sender as Image);
		_viewModel.ShareImage(id);
	}

	private void TapGestureRecognizerShare_OnTapped(object sender, EventArgs e)
	{
		Guid id = BindableProperties.GetId(BindableProperties.GetImage(sender as BindableObject));
		_viewModel.ShareImage(id);
	}

	private async void TapGestureRecognizerFlipImage_OnTapped(object sender, EventArgs e)
	{
		var container = sender as BindableObject;
		Image idCardImage = BindableProperties.GetImage(container);
		Guid id = BindableProperties.GetId(idCardImage);
		// Takes the first card whose Id differs from the shown one, so two cards toggle back and
		// forth; with fewer than two, the tap does nothing.
		var nextImage = _viewModel.IdCardDetails.FirstOrDefault(x => x.Id != id);
		if (nextImage == null)
			return;
		// The Id changes before the fade, so a share tap during the animation already targets the
		// new card.
		BindableProperties.SetId(idCardImage, nextImage.Id);
		await idCardImage.FadeTo(0, 250);
		idCardImage.Source = ImageSource.FromStream(() => new MemoryStream(nextImage.ImageBytes));
		await idCardImage.FadeTo(1, 250);
	}

	protected override void OnDisappearing()
	{
		// Leaving the page undoes the landscape forced in the constructor.
		_viewModel.ForcePortrait();
		base.OnDisappearing();
	}
}
