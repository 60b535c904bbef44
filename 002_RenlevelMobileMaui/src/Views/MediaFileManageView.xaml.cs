using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using File = Renlevel.Mobile.Model.Model.File;

namespace Renlevel.Mobile.Maui.Views;

/// <summary>
/// Attaches, photographs, previews and deletes the files of one claim document type. Continue
/// hands them to the claim and goes back; the title decides whether they are bills or medical
/// records.
/// </summary>
public partial class MediaFileManageView : ContentPage
{
    private readonly MediaFileManageViewModel _viewModel;

    public MediaFileManageView(string title, int maxAllowedFiles)
    {
        try
        {
            InitializeComponent();

            // The XAML sets BindingContext from the Locator, which builds a new view model for
            // each page.
            _viewModel = (MediaFileManageViewModel)BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;
            // GetMediaFilesMultiple compares this title with Strings.Bills and
            // Strings.MedicalRecords to pick the claim file type.
            Title = title;
            _viewModel.Title = title;
            _viewModel.MaxAllowedFiles = maxAllowedFiles;
        }
        catch (Exception ex)
        {
            _ = ex.GetInnerMostException().Message;
            throw;
        }
    }

    private async void AttachBtn_Clicked(object sender, EventArgs e)
    {
        if (MaxAllowedFilesReached())
            return;

        await _viewModel.AttachImages();
        RefreshFiles();
    }

    private async void PhotoBtn_Clicked(object sender, EventArgs e)
    {
        if (MaxAllowedFilesReached())
            return;

        await _viewModel.TakePhoto();
        RefreshFiles();
    }

    private async void PreviewBtn_Clicked(object sender, EventArgs e)
    {
        await _viewModel.PreviewPdfByImages();
    }

    private void DeleteFile_Tapped(object sender, TappedEventArgs e)
    {
        if (e.Parameter is File file)
        {
            _viewModel.DeleteImage(file);
            _viewModel.MaxAllowedFilesErrorVisible = false;
            RefreshFiles();
        }
    }

    private async void FilesCv_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not File file)
            return;

        // Clearing the selection lets the same file be opened again; ImagePreviewView closes
        // itself with PopModalAsync.
        FilesCv.SelectedItem = null;
        await Navigation.PushModalAsync(new ImagePreviewView(file));
    }

    private async void OnContinueClicked(object sender, EventArgs e)
    {
        // Sends the files to the claim page (an alert when there are none), which shows them
        // when it appears again.
        _viewModel.GetMediaFilesMultiple(_viewModel.Files.ToList(), Title);

        // After a preview, the merged preview file is removed from the server.
        if (_viewModel.TempId > 0)
            _viewModel.GetMediaFiles();

        if (_viewModel.Files.Any())
            await Navigation.PopAsync(true);
    }

    /// <summary>
    /// The view model adds files without a limit, so the page keeps at most MaxAllowedFiles:
    /// adding is refused at the limit and files picked beyond it are dropped, with the message
    /// shown in both cases.
    /// </summary>
    private bool MaxAllowedFilesReached()
    {
        _viewModel.MaxAllowedFilesErrorVisible = _viewModel.Files.Count >= _viewModel.MaxAllowedFiles;
        return _viewModel.MaxAllowedFilesErrorVisible;
    }

    private void RefreshFiles()
    {
        if (_viewModel.Files.Count > _viewModel.MaxAllowedFiles)
        {
            while (_viewModel.Files.Count > _viewModel.MaxAllowedFiles)
                _viewModel.Files.RemoveAt(_viewModel.Files.Count - 1);
            _viewModel.MaxAllowedFilesErrorVisible = true;
        }

        PreviewBtn.IsEnabled = _viewModel.IsManage;
    }
}
