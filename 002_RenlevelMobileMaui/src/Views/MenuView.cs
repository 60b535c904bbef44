/*
 * Builds the flyout menu page. The constructor resolves the account info service and MenuViewModel
 * from App.Services, gives the view model this page and its Navigation, and fills a ListView with
 * the drawer items the user has permission for. Selecting an item clears the selection and acts on
 * its ItemType: it dials customer service, confirms logout, or replaces the Detail of the static
 * HomeView with a NavigationPage around the resolved view. Navigation and logout only change pages
 * while HomeView is set. Logout keeps the user name, clears the password and the ID card flags,
 * then pushes the login page modally.
 */
using Microsoft.Extensions.DependencyInjection;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Maui.Model;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.Controls;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Utility;
using Renlevel.Mobile.MauiCore.Enums;
using MenuItem = Renlevel.Mobile.Maui.Model.MenuItem;

namespace Renlevel.Mobile.Maui.Views;

public class MenuView : ContentPage
{
    private readonly ListView _lv;
    /// <summary>
    /// Shared across instances and never assigned here; while it is null, the default menu case and
    /// the logout navigation do nothing.
    /// </summary>
    public static HomeView? HomeView { get; set; }

    public MenuView()
    {
        var accountInfoService = App.Services.GetService<IAccountInfoService>();

        var viewModel = App.Services.GetService<MenuViewModel>();

        if (viewModel is not null)
        {
            // Only set when the view model resolves; a null view model also leaves menuItems null,
            // so the list shows no items.
            viewModel.Navigation = Navigation;
            viewModel.Page = this;
        }

        Title = Strings.Menu;

        this.IconImageSource = "iconhamburgermenu.png";

        var menuItems = viewModel?.DrowerMenu;

        var mainStackLayout = new StackLayout
        {
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = Application.Current?.Resources["White"] as Color,
            Spacing = 20
        };

        var menuTitleStackLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = Application.Current?.Resources["PrimaryBackTitleColor"] as Color,
            Padding = new Thickness(20, 35, 0, 7),
            Children =
            {
                new Label
                {
                    VerticalTextAlignment = TextAlignment.Start,
                    TextColor = Application.Current?.Resources["White"] as Color,
                    Text = Strings.MainMenu,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold
                }
            }
        };

        // Each row binds the MenuItem's IconSource and Description by name. ItemsSource keeps an
        // item only when SecurityHelper.HasPermission accepts its Permission for the issuer
        // string, which is empty if the account service is missing. ToList takes one snapshot at
        // construction, so later changes to DrowerMenu do not reach the list.
        _lv = new ListView
        {
            ItemTemplate = new DataTemplate(() =>
            {
                var menuImage = new Image
                {
                    Margin = new Thickness(20, 0, 5, 0),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 20
                };

                menuImage.SetBinding(Image.SourceProperty, "IconSource");

                var lblTitle = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Application.Current?.Resources["PrimarySelectedTitleColor"] as Color
                };

                lblTitle.SetBinding(Label.TextProperty, "Description");

                var view = new ExtendedViewCell
                {
                    SelectedBackgroundColor = Application.Current?.Resources["PrimarySelectedTitleColor"] as Color ?? Colors.Transparent,
                    View = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            menuImage,
                            lblTitle
                        }
                    }
                };

                return view;
            }),

            ItemsSource = menuItems?
                .Where(x => SecurityHelper.HasPermission(x.Permission, accountInfoService?.Issuer.ToString() ?? string.Empty))
                .ToList(),

            VerticalOptions = LayoutOptions.Fill,
            SeparatorColor = Color.FromArgb("#CCCCCC"),
            Margin = new Thickness(0, 0, 0, 0),
            BackgroundColor = Application.Current?.Resources["White"] as Color
        };

        _lv.ItemSelected += OnItemSelected;

        mainStackLayout.Children.Add(menuTitleStackLayout);
        mainStackLayout.Children.Add(_lv);

        Content = mainStackLayout;
    }

    /// <summary>
    /// Async void event handler: an exception rethrown below is not returned to any caller and
    /// surfaces on the UI context.
    /// </summary>
    private async void OnItemSelected(object? sender,
        SelectedItemChangedEventArgs selectedItemChangedEventArgs)
    {
        // Clearing SelectedItem below raises ItemSelected again with a null selection; this check
        // ends that nested call with no action.
        if (_lv.SelectedItem is not null)
        {
            var item = _lv.SelectedItem as MenuItem;

            BaseViewModel.ComingFromBackground = false;

            // The item is captured first, and the selection is cleared so the same row can be
            // tapped again.
            _lv.SelectedItem = null;

            // Covers a selected object that is not a MenuItem.
            if (ReferenceEquals(item, null)) return;

            switch (item.ItemType)
            {
                case MenuEnums.PageEnum.Empty:
                    return;
                case MenuEnums.PageEnum.CustomerServiceCall:
                    {
                        var dialer = App.Services.GetService<IDialerService>();

                        var phone = Constants.CustomerServicePhone;

                        // The call is made only when both a dialer service and a non-empty number
                        // are available; otherwise the tap does nothing.
                        if (dialer is not null && !string.IsNullOrEmpty(phone))
                        {
                            dialer.MakeCall(phone);
                        }

                        break;
                    }
                case MenuEnums.PageEnum.Logout:
                    {
                        // The bool result is ignored; if the user answers No, nothing changes.
                        await Logout();
                        break;
                    }

                default:
                    {
                        // Every other ItemType is treated as a page, resolved from its TargetType.
                        var home = HomeView;

                        if (home is not null)
                        {
                            try
                            {
                                // The view is wrapped in a new NavigationPage so the detail area
                                // gets its own navigation stack, and the page is recorded in
                                // LatestPage.
                                var newPage =
                                    new NavigationPage(
                                        App.Services.GetService<IViewResolverService>()?.GetViewbyType(item.TargetType));
                                BaseViewModel.LatestPage = newPage;
                                home.Detail = newPage;

                                // Only the popover flyout is closed; in a split layout the menu
                                // stays visible beside the new detail.
                                if (home.FlyoutLayoutBehavior == FlyoutLayoutBehavior.Popover)
                                {
                                    home.IsPresented = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                // The innermost stack trace is read and discarded; the bare throw
                                // rethrows with the original stack intact.
                                _ = ex.GetInnerMostException().StackTrace;
                                throw;
                            }
                        }

                        break;
                    }
            }

            // Cleared again after the awaited logout, so no selection is left behind.
            _lv.SelectedItem = null;

            return;
        }
    }

    public async Task<bool> Logout()
    {
        // True means the user chose Yes; No or a dismissed dialog leads to returning false.
        var confirm = await DisplayAlert(Strings.Confirmation, $"{Strings.Logout}?",
            Strings.Yes, Strings.No);

        if (confirm == true)
        {
            var home = HomeView;

            if (home is not null)
            {
                try
                {
                    var viewModel = App.Services.GetService<LoginViewModel>();

                    if (viewModel is not null)
                    {
                        // A new User keeps the previous user name for the login form and blanks
                        // the password.
                        viewModel.UserInfo = new Renlevel.Mobile.Model.Model.User
                        {
                            UserName = viewModel.UserInfo.UserName,
                            Password = string.Empty
                        };

                        viewModel.LoggedOut = true;

                        if (App.Services.GetService<IAccountInfoService>() is { } accountInfoService)
                        {
                            // The chained assignment sets both the service flag and the view model
                            // flag to false.
                            accountInfoService.IdCardAvailable = viewModel.IdCardAvailable = false;
                            accountInfoService.IdCardsLoaded = false;
                        }
                    }

                    Page viewPage =
                        App.Services.GetService<IViewResolverService>()?.GetViewbyType(typeof(LoginView))!;

                    var newPage =
                        new NavigationPage(viewPage);

                    // Hides the navigation bar on the login page inside its wrapper.
                    NavigationPage.SetHasNavigationBar(viewPage, false);

                    if (home.FlyoutLayoutBehavior == FlyoutLayoutBehavior.Popover)
                    {
                        home.IsPresented = false;
                    }

                    // Pushed modally on this page's Navigation, so it covers the whole flyout.
                    await Navigation.PushModalAsync(newPage);
                }
                catch (Exception ex)
                {
                    _ = ex.GetInnerMostException().StackTrace;
                    throw;
                }
            }

            // Returns true after confirmation even if HomeView was null and no navigation
            // happened.
            return true;
        }

        return false;
    }
}
