using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui;

namespace Renlevel.Mobile.Maui.Controls;

/// <summary>
/// One row of a radio-button list: Value identifies the choice (a saved method's id, 0 for the
/// platform wallet, or a TokenSourceEnum value) and Model carries the saved method, if any.
/// Changing Checked also refreshes the row's radio image.
/// </summary>
public class RadioButtonGroupItem : ObservableObject
{
    private bool _checked;

    public int Value { get; set; }

    public string LogoImage { get; set; }

    public string Title { get; set; }

    public string Description { get; set; }

    public object Model { get; set; }

    public bool Checked
    {
        get => _checked;
        set
        {
            _checked = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(Image));
        }
    }

    public string Image => Checked ? "radio_checked" : "radio_unchecked";

    /// <summary>
    /// The logo column collapses for rows without a logo.
    /// </summary>
    public GridLength WidthLogoImage => string.IsNullOrEmpty(LogoImage) ? new GridLength(0) : new GridLength(40);

    public string FullTitle => string.IsNullOrEmpty(Description) ? Title : $"{Title}\n{Description}";
}
