/*
 * Loads the policy's links from the settings data service into a bindable collection and opens a
 * chosen link through the app load service. Links stays null until LoadLinks succeeds, and IsBusy
 * is set for the duration of the load.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.Views;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Model;
using System.Collections.ObjectModel;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class LinksViewModel : BaseViewModel
    {
        #region Fields
        private readonly ISettingsDataService _settingsDataService;
        private readonly IAppLoadService _appLoadService;
        private ObservableCollection<Link> _links;
        #endregion
        #region Constructor
        public LinksViewModel(IDialogService dialogService, ISettingsDataService settingsDataService, IAccountInfoService accountInfoService, IOrientationService orientationService, IAppLoadService appLoadService, IServiceProvider serviceProvider) : base(dialogService, accountInfoService, orientationService, serviceProvider)
        {
            _settingsDataService = settingsDataService;
            _appLoadService = appLoadService;
        }
        #endregion
        #region Methods
        public ObservableCollection<Link> Links
        {
            get { return _links; }
            set { _links = value; OnPropertyChanged(); }
        }

        public void HandleLink(Link link)
        {
            // Opening is left entirely to OpenURL on the app load service, which receives the
            // whole Link object.
            _appLoadService.OpenURL(link);

        }

        public async Task LoadLinks()
        {
            try
            {
                IsBusy = true;
                var links = await _settingsDataService.GetLinks(AccountInfoService.PolicyId);
                // A new collection replaces the old one, so the view rebinds through
                // PropertyChanged.
                Links = new ObservableCollection<Link>(links);
                IsBusy = false;
            }
            catch (Exception e)
            {
                var error = e.GetInnerMostException().Message;
                // IsBusy is cleared before rethrowing so a failed load does not leave the page
                // busy.
                IsBusy = false;
                throw;
            }
        }
        #endregion
    }
}
