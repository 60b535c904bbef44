using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Renlevel.Mobile.Maui.Controls;

/// <summary>
/// ViewCell carrying the background colour a row takes while selected; platform handlers read it,
/// this class only stores it.
/// </summary>
public class ExtendedViewCell : ViewCell
{
    public static readonly BindableProperty SelectedBackgroundColorProperty = BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(ExtendedViewCell), Colors.Transparent);

    public Color SelectedBackgroundColor
    {
        get => (Color)GetValue(SelectedBackgroundColorProperty);
        set => SetValue(SelectedBackgroundColorProperty, value);
    }
}
