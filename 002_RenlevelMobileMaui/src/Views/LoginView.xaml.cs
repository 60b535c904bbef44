using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Views;

/// <summary>
/// First page of the app, also shown again on logout. Created by DI and by the view resolver, so
/// it keeps a public parameterless constructor.
/// </summary>
public partial class LoginView : ContentPage
{
    private readonly LoginViewModel _viewModel;

    public LoginView()
    {
        try
        {
            InitializeComponent();

            // The XAML sets BindingContext, so it exists only after InitializeComponent.
            _viewModel = (LoginViewModel)BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;

            // Return on the user name moves to the password; return on the password logs in.
            _viewModel.UserFocusedAction = () => PasswordEntry.Focus();
            _viewModel.PasswordFocusedAction = () =>
            {
                if (_viewModel.LoginCommand.CanExecute(null))
                    _viewModel.LoginCommand.Execute(null);
            };

            // "Remember me" stores the user name under "Username"; an empty form starts with it.
            var rememberedUserName = Preferences.Default.Get("Username", string.Empty);
            if (!string.IsNullOrEmpty(rememberedUserName) && string.IsNullOrEmpty(_viewModel.UserInfo.UserName))
            {
                _viewModel.UserInfo = new User { UserName = rememberedUserName, Password = string.Empty };
                _viewModel.RememberCredentials = true;
            }
        }
        catch (Exception ex)
        {
            _ = ex.GetInnerMostException().Message;
            throw;
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true swallows the back button after a logout, so it can't return to the
        // signed-in pages.
        return _viewModel.LoggedOut || base.OnBackButtonPressed();
    }
}
