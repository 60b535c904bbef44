/*
 * Collects images for a claim, either picked from the gallery or taken with the camera, compresses
 * each one and keeps it in Files for display, deletion and PDF preview. PreviewPdfByImages sends
 * all collected bytes to the settings service, stores the returned temporary id and opens a
 * preview URL built from UrlConstants. GetMediaFiles later broadcasts that same id through
 * WeakReferenceMessenger and cleans the temporary file, so it needs a positive TempId from an
 * earlier call. GetMediaFilesMultiple takes files from elsewhere, maps them to ClaimFileTemp
 * records typed by the page title, broadcasts the whole list and then uploads the records one at a
 * time through the claim service.
 */
using System.Collections.ObjectModel;
using System.Net;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Utility;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Localization;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Microsoft.Extensions.DependencyInjection;
using Renlevel.Mobile.Maui.Helpers;
using File = Renlevel.Mobile.Model.Model.File;
using Renlevel.Mobile.MauiCore.Contracts.Services;

namespace Renlevel.Mobile.Maui.ViewModels;

public class MediaFileManageViewModel : BaseViewModel
{
    private readonly ISettingsDataService _settingsDataService;
    private readonly IClaimService _claimService;
    /// <summary>
    /// Built in the constructor from the same account service passed to the base class, not
    /// injected; it supplies the base URL for the preview document.
    /// </summary>
    private readonly UrlConstants _urlConstants;

    #region Lets

    private string _title;
    private ObservableCollection<File> _files;
    private bool _isManage;
    /// <summary>
    /// Temporary document id returned by the settings service; zero means none has been produced
    /// yet, which GetMediaFiles treats as a failure.
    /// </summary>
    private int _tempId;
    private bool _maxAllowedFilesErrorVisible;

    #endregion

    #region Properties

    public string Title
    {
        get { return _title; }
        set
        {
            _title = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<File> Files
    {
        get { return _files; }
        set
        {
            _files = value;
            OnPropertyChanged();
        }
    }

    public bool IsManage
    {
        get
        {
            // Reading recomputes the flag from Files and overwrites the stored field, so a value
            // assigned through the setter lasts only until the next read; nothing here raises a
            // change notification when items are added to or removed from Files.
            return _isManage = _files.Any();
        }
        set
        {
            _isManage = value;
            OnPropertyChanged(nameof(IsManage));
        }
    }

    public int TempId
    {
        get { return _tempId; }
        set { _tempId = value; OnPropertyChanged(nameof(TempId)); }
    }

    public bool MaxAllowedFilesErrorVisible
    {
        get { return _maxAllowedFilesErrorVisible; }
        set { _maxAllowedFilesErrorVisible = value; OnPropertyChanged(nameof(MaxAllowedFilesErrorVisible)); }
    }

    public int MaxAllowedFiles { get; set; }

    #endregion

    #region Constructor

    public MediaFileManageViewModel(
        IDialogService dialogService,
        IAccountInfoService accountInfoService,
        IOrientationService orientationService,
        ISettingsDataService settingsDataService,
        IClaimService claimService,
        IServiceProvider serviceProvider
        )
        : base(dialogService, accountInfoService, orientationService, serviceProvider)
    {
        _settingsDataService = settingsDataService;
        _claimService = claimService;
        _urlConstants = new UrlConstants(accountInfoService);
        _files = new ObservableCollection<File>();
        _isManage = false;
        _tempId = 0;
        _title = string.Empty;
    }

    #endregion

    #region Methods

    public async void GetMediaFiles()
    {
        try
        {
            // TempId is set only through GetFileByImages, so this branch needs PreviewPdfByImages,
            // or a direct GetFileByImages call, to have returned a positive id first.
            if(TempId > 0)
            {
                // Subscribers registered for ValueChangedMessage<int> receive the id before the
                // temporary file cleanup is awaited.
                WeakReferenceMessenger.Default
                        .Send(new ValueChangedMessage<int>(TempId));
                // To clean temp file
                await _settingsDataService.CleanTempFile();
            }
            else
            {
                await DialogService.ShowAlertAsync("GetMediaFiles. " + Strings.ServiceProblem, Strings.Message, Strings.Ok);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.GetInnerMostException().Message);
            await DialogService.ShowAlertAsync("GetMediaFiles. " + Strings.ServiceProblem, Strings.Message, Strings.Ok);
        }
    }

    public async void GetMediaFilesMultiple(List<File> files, string title)
    {
        try
        {
            int fileTypeId = 0;
            // Title is compared with the localized labels, so any other title leaves fileTypeId at
            // 0.
            if (title == Strings.Bills)
            {
                fileTypeId = (int)ClaimFileTypeEnum.Bill;
            }
            else if (title ==  Strings.MedicalRecords)
            {
                fileTypeId = (int)ClaimFileTypeEnum.MedicalRecord;
            }
            if (files != null && files.Any())
            {
                // Claim file temp(files) RESTApi save
                var claimFileTemp = files.Select(file => new ClaimFileTemp()
                {                    
                    Guid = Guid.NewGuid().ToString(),
                    FileName = file.Name,
                    File = file.Bytes,
                    CreatedDate = DateTime.Now,
                    ClaimFileTypeId = fileTypeId // 1=Bill, 2=Medical Record
                }).ToList();

                // Service to send files to ClaimDetailView
                WeakReferenceMessenger.Default.Send(new ValueChangedMessage<List<ClaimFileTemp>>(claimFileTemp));

                // Because ToList materialized the records, the ones uploaded here are the same
                // instances, with the same Guids, as those already sent to the messenger. Uploads
                // run one after another, each awaited.
                foreach (var f in claimFileTemp)
                {
                    var result = await _claimService.SaveClaimFileTemp(f);

                    // A fixed 1.5 second pause follows every upload, so three files add at least
                    // 4.5 seconds before the method finishes.
                    await Task.Delay(1500);
                    // Validation Errors
                    if (result.Status != HttpStatusCode.OK)
                    {
                        // A non-OK status shows an alert but does not stop the loop, and the
                        // remaining files are still uploaded.
                        await DialogService.ShowAlertAsync("HttpStatusCode: " + result?.Status + " DataResponse: " + result?.DataResponse + " " +
                                                         Strings.ServiceProblem, Strings.Message, Strings.Ok);
                    }

                    result = null;
                }
            }
            else
            {
                await DialogService.ShowAlertAsync("GetMediaFilesMultiple - No Files. " +
                                                         Strings.ServiceProblem, Strings.Message, Strings.Ok);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.GetInnerMostException().Message);
            await DialogService.ShowAlertAsync("GetMediaFilesMultiple. " + Strings.ServiceProblem, Strings.Message, Strings.Ok);
        }
    }

    /// <summary>
    /// Sets the shared ComingFromBackground flag before opening the picker, then reads each chosen
    /// image fully into memory, compresses it and appends it to Files. Exceptions are logged and
    /// rethrown, so the caller must handle them.
    /// </summary>
    public async Task AttachImages()
    {
        try
        {
            // To avoid locked by access the multimedia of device
            BaseViewModel.ComingFromBackground = true;

            PickOptions options = new()
            {
                PickerTitle = "Select images",
                FileTypes = FilePickerFileType.Images
            };
            var attachResult = await FilePicker.Default.PickMultipleAsync(options);

            // A cancelled picker gives null here and leaves Files unchanged.
            if (attachResult is null)
                return;

            foreach (var imageFile in attachResult)
            {
                byte[] imageAsBytes;
                using (var stream = await imageFile.OpenReadAsync())
                {
                    imageAsBytes = ReadFully(stream);
                    var compressedBytes = Compress.CompressImage(imageAsBytes, 40);
                    // Stream, Bytes and the ImageSource factory all wrap the same compressed
                    // array. The factory creates a new MemoryStream on each call, so the image can
                    // be loaded more than once.
                    _files.Add(new File
                    {
                        Name = imageFile.FileName,
                        Path = imageFile.FullPath,                        
                        Stream = new MemoryStream(compressedBytes),
                        Bytes = compressedBytes,
                        ImageSource = ImageSource.FromStream(() => new MemoryStream(compressedBytes)),
                    });
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.GetInnerMostException().Message);
            throw;
        }
    }

    /// <summary>
    /// Checks capture support first and returns with an alert when it is absent; otherwise it does
    /// for a single photo what AttachImages does. A FeatureNotSupportedException during capture
    /// also shows the no-camera alert instead of rethrowing, while any other exception is logged
    /// and rethrown.
    /// </summary>
    public async Task TakePhoto()
    {
        if (!MediaPicker.Default.IsCaptureSupported)
        {
            await DialogService.ShowAlertAsync(Strings.NoCameraAvailable, Strings.Message, Strings.Ok);
            return;
        }
        try
        {
            // To avoid locked by access the multimedia of device
            BaseViewModel.ComingFromBackground = true;

            // The title joins the trimmed page Title, a 14-digit local timestamp from year to
            // second, and a .jpg suffix; a null Title yields a name that starts with the
            // underscore.
            FileResult photoResult = await MediaPicker.Default.CapturePhotoAsync(new MediaPickerOptions
            {
                Title = $"{Title?.Trim()}_{DateTime.Now:yyyyMMddHHmmss}.jpg"
            });

            if (photoResult == null)
                return;

            using (var streamPhoto = await photoResult.OpenReadAsync())
            {
                byte[] photoBytes = ReadFully(streamPhoto);
                byte[] compressedBytes = Compress.CompressImage(photoBytes, 40);
                _files.Add(new File
                {
                    Name = photoResult.FileName,
                    Path = photoResult.FullPath,                    
                    Stream = new MemoryStream(compressedBytes),
                    Bytes = compressedBytes,
                    ImageSource = ImageSource.FromStream(() => new MemoryStream(compressedBytes))
                });
            }
        }
        catch (FeatureNotSupportedException fnsEx)
        {
            await DialogService.ShowAlertAsync(Strings.NoCameraAvailable, Strings.Message, Strings.Ok);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.GetInnerMostException().Message);
            throw;
        }
    }

    #region Auxiliary Methods

    /// <summary>
    /// Copies from the stream's current position to its end into a new array; the caller owns and
    /// disposes the input stream.
    /// </summary>
    private byte[] ReadFully(Stream input)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            input.CopyTo(ms);
            return ms.ToArray();
        }
    }

    private ImageSource ReadFullyImageSource(Stream input)
    {
        return ImageSource.FromStream(() => input);
    }

    /// <summary>
    /// Writes the backing field directly, so listeners on TempId get no PropertyChanged
    /// notification for this update.
    /// </summary>
    public async Task<int> GetFileByImages(List<byte[]> images)
    {
        var fileTempId = await _settingsDataService.GetFileByImages(images);
        _tempId = fileTempId;
        return fileTempId;
    }
        
    #endregion
    
    #region Commands

    public async Task PreviewPdfByImages()
    {
        try
        {            
            // Images are sent in Files order; with an empty Files an empty list is passed on, and
            // the service's returned id decides which branch follows.
            var images = _files.Select(x => x.Bytes).ToList();
            int fileTempId = await GetFileByImages(images);
            if (fileTempId > 0)
            {
                // The id is appended as the tempId query parameter of the preview document URL,
                // which Launcher opens outside the app.
                await Launcher.OpenAsync(new Uri($"{_urlConstants.ClaimPreviewDocument}?tempId={fileTempId}"));
            }
            else
            {                
                await DialogService.ShowAlertAsync(Strings.ServiceProblem, Strings.Message, Strings.Ok);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.GetInnerMostException().Message);
            await DialogService.ShowAlertAsync(Strings.ServiceProblem, Strings.Message, Strings.Ok);
        }
    }

    public void DeleteImage(File file)
    {
        // IsBusy brackets a synchronous removal; Remove does nothing if no matching item is in the
        // collection.
        IsBusy = true;
        _files.Remove(file);
        IsBusy = false;        
    }
    
    #endregion

    #endregion
}
