/*
 * Lists the policy's active members. For a chosen member, it asks IPolicyDataService for a
 * telemedicine link, then either opens it through IAppLoadService or shows an alert, depending on
 * the result code. LoadMembers should run first to fill Members. GetTeleMedicineUrl uses the
 * member's MemberId and the account's CountryId. LoadingUrl and IsBusy track the two calls
 * separately.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class TeleMedicineViewModel : BaseViewModel
    {
        #region Members
        private readonly IAppLoadService _appLoadService;
        private readonly IPolicyDataService _policyDataService;
        private ObservableCollection<MemberDetail> _members;
        private bool _loadingUrl;
        #endregion

        #region Properties
        public ObservableCollection<MemberDetail> Members
        {
            get => _members;
            set
            {
                _members = value;
                // Called to reset the collection view on Maui
                base.OnPropertyChanged (nameof(Members));
            }
        }
        public bool LoadingUrl
        {
            get => _loadingUrl;
            set
            {
                _loadingUrl = value;
                OnPropertyChanged(nameof(LoadingUrl));
            }
        }
        #endregion

        #region Constructor
        public TeleMedicineViewModel (IDialogService dialogService, IAccountInfoService accountInfoService,
                                 IOrientationService orientationService, IAppLoadService appLoadService, IPolicyDataService policyDataService, IServiceProvider serviceProvider) : base(dialogService, accountInfoService, orientationService, serviceProvider)
        {
            _appLoadService = appLoadService;
            _policyDataService = policyDataService;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Opening is delegated entirely to IAppLoadService. GetTeleMedicineUrl wraps the returned
        /// URL in a Link to reach it.
        /// </summary>
        public void HandleLink(Link link) => _appLoadService.OpenURL(link);

        public async Task GetTeleMedicineUrl(MemberDetail member) 
        {
            LoadingUrl = true; 
            // LoadingUrl is cleared also when this call throws; the error goes on to the caller.
            TeleMedicineResult teleMedicineResult;
            try
            {
                teleMedicineResult = await _policyDataService.GetTelemedicineURL(member.MemberId, AccountInfoService.CountryId);
            }
            finally
            {
                LoadingUrl = false;
            }
            // Response is an int matched against TeleMedicineResultEnum values. Error and MissCpf
            // show different alerts, Ok opens the URL, and any other value does nothing.
            switch (teleMedicineResult.Response)
            {
                case (int)TeleMedicineResultEnum.Error:
                    await DialogService.ShowAlertAsync(Strings.ServiceProblem, Strings.Message, Strings.Ok);
                    break;
                case (int)TeleMedicineResultEnum.Ok:
                    HandleLink (new Link { LinkValue = teleMedicineResult.Url });
                    break;
                case (int)TeleMedicineResultEnum.MissCpf:
                    await DialogService.ShowAlertAsync(Strings.UpdateNationalIdentification, Strings.Message, Strings.Ok);
                    break;
            }
        }
        public async Task LoadMembers()
        {
            try
            {
                IsBusy = true;
                // Fetches the members active as of today's date for the account's policy.
                var members = await _policyDataService.GetMembersDetailsActive(AccountInfoService.PolicyId , DateTime.Today);
                // A new collection is assigned, so the setter's notification makes the bound view
                // reload the whole list.
                Members = new ObservableCollection<MemberDetail>(members);
                IsBusy = false;
            }
            catch (Exception e)
            {
                // IsBusy is cleared before the exception is rethrown to the caller.
                var msj = e.GetInnerMostException().Message;
                IsBusy = false;
                throw;
            }
        }
        #endregion
    }
}
