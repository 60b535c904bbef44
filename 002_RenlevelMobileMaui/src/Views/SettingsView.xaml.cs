/*
 * Code-behind for a settings page that takes its view model from the BindingContext set in XAML
 * and gives it the page and its navigation. Each time the page appears, it refreshes the biometric
 * label, the development-settings flags and the language list. The language picker is disabled
 * while languages load or a chosen language is applied.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Model.Enums;

namespace Renlevel.Mobile.Maui.Views
{
    public partial class SettingsView : ContentPage
    {
        private readonly ViewModels.SettingsViewModel _viewModel;

        public SettingsView()
        {
            InitializeComponent();

            // This must follow InitializeComponent, which sets BindingContext; the cast throws if
            // it is not a SettingsViewModel.
            _viewModel = (ViewModels.SettingsViewModel)BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            _viewModel.IsBusy = true;

            var accountInfoService = App.Services.GetService<MauiCore.Contracts.Model.IAccountInfoService>();
            // This is null when the service is missing, so it matches neither auth type below.
            var localAuthType = App.Services.GetService<Contracts.Services.IAppInfoService>()?.GetLocalAuthType;
            // Values other than FaceId and TouchId keep the label text from the XAML.
            if (localAuthType == (int)LocalAuthTypeEnum.FaceId)
                EnableTouchLabel.Text = Localization.Strings.EnableFaceId;
            if (localAuthType == (int)LocalAuthTypeEnum.TouchId)
                EnableTouchLabel.Text = Localization.Strings.EnableTouchId;

            // With no account info service, the issuer is empty and the dev environment flag falls
            // back to false.
            _viewModel.DevelopmentSettings = Helpers.SecurityHelper.HasPermission("View.DevelopmentSettings", accountInfoService?.Issuer.ToString() ?? string.Empty);
            _viewModel.EnableDevEnvironment = accountInfoService?.EnableDevEnvironment ?? false;

            LanguagePicker.IsEnabled = false;
            await _viewModel.GetLanguages();
            // ItemsSource is set first so that SelectedItem can be matched against the loaded
            // list.
            LanguagePicker.ItemsSource = _viewModel.Languages;
            LanguagePicker.SelectedItem = _viewModel.SelectedLanguage;

            _viewModel.IsBusy = false;
            LanguagePicker.IsEnabled = true;
        }

        private async void LanguagePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            LanguagePicker.IsEnabled = false;
            // The type check skips a null selection, such as when the picker's items are replaced.
            if (LanguagePicker.SelectedItem is Renlevel.Mobile.Model.Model.Language selectedItem)
            {
                await _viewModel.ChangeLanguage(selectedItem);
            }
            LanguagePicker.IsEnabled = true;
        }
    }
}
