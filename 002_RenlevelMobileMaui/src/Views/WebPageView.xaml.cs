/*
 * Builds a page in code that shows one web view loading the URL given to the constructor, inside a
 * stack layout with extra top padding on iOS.
 */
using Microsoft.Maui.Platform;

namespace Renlevel.Mobile.Maui.Views;

public partial class WebPageView : ContentPage
{
    public WebPageView(string url)
    {
        InitializeComponent();

        WebView webView = new()
        {
            Source = new UrlWebViewSource()
            {
                Url = url
            },
            VerticalOptions = LayoutOptions.Fill
        };

        Padding = new Thickness(10, DeviceInfo.Platform == DevicePlatform.iOS ? 20 : 0, 10, 5);

        var layout = new StackLayout();
        layout.Children.Add(webView);

        Content = layout;
    }
}
