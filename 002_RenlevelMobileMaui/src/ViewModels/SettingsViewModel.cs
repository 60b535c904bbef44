/*
 * Backs the settings page. It loads the available languages once and tracks the selected language.
 * A language change updates AccountInfoService, the Strings culture and the localize service, then
 * shows a notice. It also toggles the development environment flag on AccountInfoService and
 * refreshes the displayed server URLs from a UrlConstants built on the same service.
 * ApplyChangesCommand is disabled while IsBusy is true, and IsBusyChanged keeps that state
 * re-evaluated. GetLanguages should run before SelectedLanguage or GetApplicationLanguage is used,
 * because both look up the loaded list.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Utility;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.ViewModels {
    public class SettingsViewModel : BaseViewModel {
        #region Private Properties

        private readonly ISettingsDataService _settingsDataService;
        /// <summary>
        /// Built from the same account service, and read for BaseUrl and FD_APIUrl whenever the dev
        /// flag is set.
        /// </summary>
        private readonly UrlConstants _urlConstants;
        private Language _selectedLanguage;
        private ObservableCollection<Language> _languages;
        private bool _enableTouchId;
        private bool _touchIdAvailable;
        private string _preProductionServer;
        private string _paymentServer;
        private bool _developmentSettings;
        private bool _enableDevEnvironment;
        #endregion

        #region Public Properties
        public Command ApplyChangesCommand { get; }

        /// <summary>
        /// Lazily picks the language matching the stored application language code; when none
        /// matches (or the list is not loaded yet), an empty Language is returned, not kept, so
        /// callers never get null and a later read finds the loaded language.
        /// </summary>
        public Language SelectedLanguage {
            get {
                if (_selectedLanguage == null)
                    _selectedLanguage = Languages.FirstOrDefault(x => x.Code == AccountInfoService.ApplicationLanguageCode);
                return _selectedLanguage ?? new Language();
            }
            set {
                _selectedLanguage = value;
                OnPropertyChanged(nameof(SelectedLanguage));
            }
        }

        public ObservableCollection<Language> Languages {
            get => _languages; set {
                _languages = value;
                OnPropertyChanged(nameof(Languages));
            }
        }

        public bool EnableTouchId {
            get => _enableTouchId; set {
                _enableTouchId = value;
                if (value)
                    OnPropertyChanged(nameof(EnableTouchId));
            }
        }

        public bool TouchIdAvailable {
            get => _touchIdAvailable; set {
                _touchIdAvailable = value;
                OnPropertyChanged(nameof(TouchIdAvailable));
            }
        }

        public string PreProductionServer {
            get => _preProductionServer; set {
                _preProductionServer = value;
                OnPropertyChanged(nameof(PreProductionServer));
            }
        }

        public string PaymentServer { 
            get => _paymentServer; set {
                _paymentServer = value;
                OnPropertyChanged(nameof(PaymentServer));
            }
        }

        public bool DevelopmentSettings {
            get => _developmentSettings; set {
                _developmentSettings = value;
                OnPropertyChanged(nameof(DevelopmentSettings));
            }
        }

        public bool EnableDevEnvironment {
            get => _enableDevEnvironment;
            set {
                // changed is captured before the field is overwritten. It stops the notice when a
                // binding writes back the value already held, and IsBusy suppresses the notice
                // while the view model is busy.
                var changed = _enableDevEnvironment != value;
                _enableDevEnvironment = value;
                // The service flag is written before the two server strings are re-read, and each
                // of those setters raises its own change notification.
                AccountInfoService.EnableDevEnvironment = value;
                PreProductionServer = _urlConstants.BaseUrl;
                PaymentServer = _urlConstants.FD_APIUrl;
                OnPropertyChanged(nameof(EnableDevEnvironment));
                if (changed && !IsBusy)
                    DialogService.ShowAlertAsync(Strings.SettingsChangeMessage, Strings.Message, Strings.Ok);
            }
        }
        #endregion

        #region Constructors
        public SettingsViewModel(IDialogService dialogService, ISettingsDataService settingsDataService, IAccountInfoService accountInfoService, IOrientationService orientationService, IServiceProvider serviceProvider) : base(dialogService, accountInfoService, orientationService, serviceProvider) {
            _settingsDataService = settingsDataService;
            _urlConstants = new UrlConstants(accountInfoService);
            // The command can execute only while IsBusy is false, and that condition is re-queried
            // through IsBusyChanged.
            ApplyChangesCommand = new Command(async () => await ApplyChanges(), () => !IsBusy);
            _languages = new ObservableCollection<Language>();
            // Fields are set directly, so no change notifications fire during construction. The
            // null selection lets SelectedLanguage resolve lazily on its first read.
            _selectedLanguage = null;
            _preProductionServer = _urlConstants.BaseUrl;

            _paymentServer = _urlConstants.FD_APIUrl;


        }
        #endregion

        #region Public Methods

        public async Task GetLanguages() {
            // Returns at once when the list already has items, so languages are fetched at most
            // once per view model instance. An empty server result leaves the list empty, and the
            // next call fetches again.
            if (Languages.Any())
                return;
            IsBusy = true;
            try {
                var languagesFromServer = await _settingsDataService.GetLanguages();
                Languages = new ObservableCollection<Language>(languagesFromServer);
                IsBusy = false;
            }
            catch (Exception e) {
                // IsBusy is reset before rethrowing so the command is enabled again.
                var msj = e.GetInnerMostException().Message;
                IsBusy = false;
                throw;
            }
        }

        public async Task ChangeLanguage(Language selectedLanguage) {
            // Acts only when the chosen language's Id, cast to LanguageEnum, differs from the
            // current one, so picking the current language shows no notice.
            if (AccountInfoService.ApplicationLanguage != (LanguageEnum)selectedLanguage.Id) {
                SelectedLanguage = selectedLanguage;
                // CultureInfo throws CultureNotFoundException for an unrecognised Code, before the
                // account service and the Strings culture are touched.
                var locale = new CultureInfo(selectedLanguage.Code);
                var localizeService = App.Services.GetService<ILocalizeService>();
                AccountInfoService.ApplicationLanguage = (LanguageEnum)selectedLanguage.Id;
                Strings.Culture = locale;
                // The localize service is optional: if none is registered, only Strings.Culture
                // and the stored language change.
                localizeService?.SetLocale(locale);
                await DialogService.ShowAlertAsync(Strings.SettingsChangeMessage, Strings.Message, Strings.Ok);
            }
        }

        /// <summary>
        /// Same steps as ChangeLanguage but driven by SelectedLanguage. Afterwards the page is
        /// popped whether or not the language differed.
        /// </summary>
        public async Task ApplyChanges() {
            if (AccountInfoService.ApplicationLanguage != (LanguageEnum)SelectedLanguage.Id) {
                var locale = new CultureInfo(SelectedLanguage.Code);
                var localizeService = App.Services.GetService<ILocalizeService>();
                AccountInfoService.ApplicationLanguage = (LanguageEnum)SelectedLanguage.Id;
                Strings.Culture = locale;
                localizeService?.SetLocale(locale);
                await DialogService.ShowAlertAsync(Strings.SettingsChangeMessage, Strings.Message, Strings.Ok);
            }
            await Navigation.PopAsync();
        }

        public override void IsBusyChanged() {
            base.IsBusyChanged();
            // Lets the bound control re-query the command's not-busy condition whenever the busy
            // state changes.
            ApplyChangesCommand.ChangeCanExecute();
        }

        /// <summary>
        /// Returns null when languages are not loaded or when none has the current language's Id.
        /// </summary>
        public Language GetApplicationLanguage() => _languages.FirstOrDefault(x => x.Id == (int)AccountInfoService.ApplicationLanguage);

        #endregion
    }
}
