/*
 * Shows a file's bytes as an image on a modal page: the constructor keeps the file, OnAppearing
 * draws it, and the dismiss button closes the page.
 */
using Renlevel.Mobile.Maui.Helpers;

namespace Renlevel.Mobile.Maui.Views;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ImagePreviewView : ContentPage
{
    private readonly Renlevel.Mobile.Model.Model.File _file;
    public ImagePreviewView(Renlevel.Mobile.Model.Model.File file)
	{
		try
		{
			_file = new Renlevel.Mobile.Model.Model.File();
			InitializeComponent();
			
            //...set global file
            _file = file;
        }
		catch (Exception ex)
		{
			var innerMostException = ex.GetInnerMostException().Message;
			throw;
		}
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
		try
		{
			// The factory lambda builds a fresh MemoryStream over the file's bytes whenever the
			// image source opens it.
			this.PreviewImg.Source = ImageSource.FromStream(() => new MemoryStream(_file.Bytes));
		}
		catch (Exception)
		{
			throw;
		}
    }

    private void dismissButton_Clicked(object sender, EventArgs e)
    {
        // Pops the top modal page, so this view must be shown with PushModalAsync.
        Navigation.PopModalAsync();
    }
}
