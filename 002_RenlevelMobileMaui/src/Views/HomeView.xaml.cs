/*
 * Builds the home screen as a flyout menu over a navigable main view.
 */
using Renlevel.Mobile.Localization;

namespace Renlevel.Mobile.Maui.Views;

public class HomeView : FlyoutPage
{
    public HomeView()
    {
        Title = Strings.Home;

        Flyout = new MenuView();
        Detail = new NavigationPage(new MainView());

        // Popover shows the menu on top of the detail page instead of beside it.
        FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
    }
}
