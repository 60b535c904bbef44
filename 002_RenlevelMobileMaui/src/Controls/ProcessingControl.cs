using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Renlevel.Mobile.Maui.Controls;

/// <summary>
/// Busy overlay: a centred activity indicator shown while the view model in its BindingContext
/// has IsBusy set; hidden otherwise, so it does not cover the page.
/// </summary>
public class ProcessingControl : ContentView
{
    public ProcessingControl()
    {
        SetBinding(IsVisibleProperty, new Binding("IsBusy"));

        var indicator = new ActivityIndicator { Color = Color.FromArgb("#80000000") };
        indicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
        AbsoluteLayout.SetLayoutBounds(indicator, new Rect(0.5, 0.5, -1, -1));
        AbsoluteLayout.SetLayoutFlags(indicator, AbsoluteLayoutFlags.PositionProportional);

        Content = new AbsoluteLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Children = { indicator }
        };
    }
}
