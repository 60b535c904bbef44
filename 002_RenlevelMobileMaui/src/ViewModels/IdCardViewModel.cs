/*
 * Loads the member's ID cards into a bindable collection, opens a popup for a chosen image and
 * shares any image as a PNG file. GetIdCards refills IdCards from IUserDataService and records the
 * load in the account info service, which IsIdCardsLoaded later reads back. ShowSelectedIdCard and
 * ShareImage both find images by id across every card's Images. ShareCommand is blocked while
 * IsBusy is true.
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
using System.Threading.Tasks;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class IdCardViewModel : BaseViewModel
    {
        #region Fields
        private readonly IUserDataService _userDataService;
        private readonly IServiceProvider _serviceProvider;
        private ObservableCollection<IdCardDetail> _idCards;
        private IdCardImage _selectedImage;
        #endregion
        #region Constructor
        public IdCardViewModel(IUserDataService userDataService, IDialogService dialogService, IAccountInfoService accountInfoService, IOrientationService orientationService, IServiceProvider serviceProvider) : base(dialogService, accountInfoService, orientationService, serviceProvider)
        {
            _userDataService = userDataService;
            _serviceProvider = serviceProvider;
            this.ShareCommand = new Command(ShareImage, (x) => !IsBusy);
            // Created here so GetIdCards can clear and refill the same instance instead of
            // replacing it.
            this.IdCards = new ObservableCollection<IdCardDetail>();
        }
        #endregion
        #region Methods
        public void ShareImage(object imageId)
        {
            Guid id = (Guid)imageId;
            // The images of all cards are flattened into one sequence, so the id matches whichever
            // card holds it; no match or missing bytes means nothing is shared.
            var imageBytes = IdCards.SelectMany(x => x.Images).FirstOrDefault(x => x.Id == id)?.ImageBytes;
            if (imageBytes is not null)
            {
                SharingHelper.ShareFile(fileName: "IdCard.png", imageBytes);
            }
        }
        public ObservableCollection<IdCardDetail> IdCards
        {
            get { return _idCards; }
            set { _idCards = value; OnPropertyChanged(); }
        }
        public IdCardImage SelectedImage
        {
            get { return _selectedImage; }
            set { _selectedImage = value; OnPropertyChanged(); }
        }

        public Command ShareCommand { get; }
        #endregion
        public async Task GetIdCards()
        {
            IsBusy = true;
            try
            {
                var list = await _userDataService.GetIdCards();

                // Clearing the existing collection keeps any binding to this instance, which is
                // then told about each added card.
                IdCards.Clear();
                foreach (var item in list)
                {
                    IdCards.Add(item);
                }
                // The flag is set only after the whole list has been copied; on failure it keeps
                // its earlier value.
                AccountInfoService.IdCardsLoaded = true;
                IsBusy = false;
            }
            catch (Exception e)
            {
                // The innermost exception's message is logged and the exception is rethrown, so
                // the caller still sees the failure after IsBusy is cleared.
                Console.WriteLine(e.GetInnerMostException().Message);
                IsBusy = false;
                throw;
            }

        }

        public override void IsBusyChanged()
        {
            base.IsBusyChanged();
            ShareCommand.ChangeCanExecute();
        }

        public async Task ShowSelectedIdCard(Guid id)
        {
            // First throws InvalidOperationException when no card holds an image with this id; the
            // popup receives all images of the matching card together with the chosen one.
            var selectedImages = IdCards.First(x => x.Images.Any(i => i.Id == id)).Images;
            SelectedImage = selectedImages.First(x => x.Id == id);
            var popup = new IdCardPopup(selectedImages, SelectedImage);
            await ShowNavigationPage(popup);
        }

        public bool IsIdCardsLoaded()
        {
            // Reads the flag that GetIdCards sets after a successful load.
            return _serviceProvider.GetService<IAccountInfoService>().IdCardsLoaded;
        }
    }
}
