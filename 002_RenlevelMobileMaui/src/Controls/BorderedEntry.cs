/*
 * Declares three attached bindable properties on an Entry subclass: a border color defaulting to
 * transparent, a border width stored as an int defaulting to 0, and a select-all-on-focus flag
 * defaulting to false. Each pair of static accessors reads or writes its value through GetValue
 * and SetValue on whatever BindableObject is passed, so the values can be set on any element, not
 * only a BorderedEntry.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Renlevel.Mobile.Maui.Controls;

public class BorderedEntry : Entry
{
    public static readonly BindableProperty BorderColorProperty = BindableProperty.CreateAttached("BorderColor", typeof(Color), typeof(BorderedEntry), Colors.Transparent);
    
    public static Color GetBorderColor(BindableObject target) => (Color)target.GetValue(BorderColorProperty);

    public static void SetBorderColor(BindableObject target, Color value) => target.SetValue(BorderColorProperty, value);

    public static readonly BindableProperty BorderWithProperty = BindableProperty.CreateAttached("BorderWith", typeof(int), typeof(BorderedEntry), 0);

    public static int GetBorderWith(BindableObject target) => (int)target.GetValue(BorderWithProperty);

    public static void SetBorderWith(BindableObject target, int value) => target.SetValue(BorderWithProperty, value);

    public static readonly BindableProperty SelectAllOnFocusProperty = BindableProperty.CreateAttached("SelectAllOnFocus", typeof(bool), typeof(BorderedEntry), false);
    
    public static bool GetSelectAllOnFocus(BindableObject target) => (bool)target.GetValue(SelectAllOnFocusProperty);

    public static void SetSelectAllOnFocus(BindableObject target, bool value) => target.SetValue(SelectAllOnFocusProperty, value);

}
