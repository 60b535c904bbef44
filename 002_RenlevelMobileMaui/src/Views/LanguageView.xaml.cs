using Microsoft.Maui.Controls;

namespace Renlevel.Mobile.Maui.Views
{
    /// <summary>
    /// Language choice opened from the bottom toolbar. It shares the singleton SettingsViewModel
    /// with SettingsView: the pick is only stored as SelectedLanguage, and ApplyChangesCommand
    /// applies it and goes back.
    /// </summary>
    public partial class LanguageView : ContentPage
    {
        private readonly ViewModels.SettingsViewModel _viewModel;

        public LanguageView()
        {
            InitializeComponent();

            // The XAML sets BindingContext, so it exists only after InitializeComponent.
            _viewModel = (ViewModels.SettingsViewModel)BindingContext;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // SettingsView sets these too, so they are taken back each time this page shows.
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;

            LanguagePicker.IsEnabled = false;
            await _viewModel.GetLanguages();
            LanguagePicker.ItemsSource = _viewModel.Languages;
            LanguagePicker.SelectedItem = _viewModel.GetApplicationLanguage() ?? _viewModel.SelectedLanguage;
            LanguagePicker.IsEnabled = true;
        }

        private void LanguagePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (LanguagePicker.SelectedItem is Renlevel.Mobile.Model.Model.Language selectedItem)
            {
                _viewModel.SelectedLanguage = selectedItem;
            }
        }
    }
}
