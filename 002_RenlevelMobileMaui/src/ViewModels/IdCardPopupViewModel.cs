/*
 * Backs a popup that shows ID card images and lets the user share one of them as a PNG file. The
 * view supplies IdCardDetails and SelectedImage. ShareCommand receives an image id, looks up that
 * image's bytes in IdCardDetails and hands them to SharingHelper. The command is disabled while
 * the view model is busy.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.Views;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class IdCardPopupViewModel : BaseViewModel
    {
        #region Fields
        private ObservableCollection<IdCardImage> _idCardDetails;
        private IdCardImage _selectedImage;
        #endregion
        #region Constructor
        public IdCardPopupViewModel(IDialogService dialogService, IAccountInfoService accountInfoService, IOrientationService orientationService, IServiceProvider serviceProvider)
            : base(dialogService, accountInfoService, orientationService, serviceProvider)
        {
            // The can-execute check reads IsBusy each time it is queried, so the UI re-checks it
            // only when IsBusyChanged calls ChangeCanExecute.
            this.ShareCommand = new Command(ShareImage, (x) => !IsBusy);
        }
        #endregion
        #region Methods
        public void ShareImage(object imageId)
        {
            // The command parameter must be a boxed Guid; a null or differently typed parameter
            // makes this unboxing throw.
            Guid id = (Guid)imageId;
            // An unknown id, or an image without bytes, yields null, and then nothing is shared.
            var imageBytes = IdCardDetails.FirstOrDefault(i => i.Id == id)?.ImageBytes;
            if (imageBytes is not null)
            {
                SharingHelper.ShareFile(fileName: "IdCard.png", imageBytes);
            }
        }
        #endregion
        #region Properties
        public ObservableCollection<IdCardImage> IdCardDetails
        {
            get { return _idCardDetails; }
            set { _idCardDetails = value; OnPropertyChanged(); }
        }
        public IdCardImage SelectedImage
        {
            get { return _selectedImage; }
            set { _selectedImage = value; OnPropertyChanged(); }
        }

        public Command ShareCommand { get; }

        #endregion
        public override void IsBusyChanged()
        {
            base.IsBusyChanged();
            ShareCommand.ChangeCanExecute();
        }
    }
}
