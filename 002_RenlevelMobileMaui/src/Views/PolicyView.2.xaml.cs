namespace Renlevel.Mobile.Maui.Views;

[XamlCompilation(XamlCompilationOptions.Skip)]
public partial class PolicyView : ContentPage
{
    public PolicyView() {
        // Compilation is skipped, so this parses the page's XAML at runtime.
        InitializeComponent();
    }
}
