/*
 * Builds a radio control from an image beside a bound title label. A tap gesture checks it. Any
 * change to IsChecked or to either image source reruns OnImageChanged, which shows the checked or
 * unchecked picture to match.
 */
using System.ComponentModel;
using Microsoft.Maui.Controls;

namespace Renlevel.Mobile.Maui.Controls;

/// <summary>
/// Image-and-title radio button. IsChecked binds two-way by default; CheckedChanged is raised only
/// when the user's tap checks it, not when a binding or code changes IsChecked, so handlers that
/// uncheck the other buttons do not set each other off.
/// </summary>
public class RadioButton : ContentView
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(RadioButton), string.Empty);

    /// <summary>
    /// Its change handler is OnImageChanged, so checking or unchecking from code or a binding also
    /// swaps the image.
    /// </summary>
    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false, BindingMode.TwoWay, propertyChanged: OnImageChanged);

    /// <summary>
    /// Changing either image source also reruns OnImageChanged, so an image set after IsChecked
    /// still shows the right picture.
    /// </summary>
    public static readonly BindableProperty CheckedImageSourceProperty = BindableProperty.Create(nameof(CheckedImageSource), typeof(ImageSource), typeof(RadioButton), null, propertyChanged: OnImageChanged);

    public static readonly BindableProperty UncheckedImageSourceProperty = BindableProperty.Create(nameof(UncheckedImageSource), typeof(ImageSource), typeof(RadioButton), null, propertyChanged: OnImageChanged);

    private readonly Image _image;

    public event PropertyChangedEventHandler CheckedChanged;

    public RadioButton()
    {
        // The picture is a fixed 20 by 20. Only OnImageChanged sets its Source, so it stays empty
        // until IsChecked or an image source changes from its default.
        _image = new Image { WidthRequest = 20, HeightRequest = 20, VerticalOptions = LayoutOptions.Center };

        var title = new Label { VerticalOptions = LayoutOptions.Center };
        // The source is this control itself, not its BindingContext, so the label follows the
        // control's own Title property.
        title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

        var tap = new TapGestureRecognizer();
        tap.Tapped += (sender, e) =>
        {
            // A tap on a button that is already checked does nothing: it neither unchecks it nor
            // raises CheckedChanged.
            if (IsChecked)
                return;
            // IsChecked is set before the event is raised, so the image and the two-way binding
            // are already updated when CheckedChanged handlers run.
            IsChecked = true;
            CheckedChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
        };
        GestureRecognizers.Add(tap);

        Content = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 5,
            Children = { _image, title }
        };
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public bool IsChecked
    {
        get => (bool)GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }

    public ImageSource CheckedImageSource
    {
        get => (ImageSource)GetValue(CheckedImageSourceProperty);
        set => SetValue(CheckedImageSourceProperty, value);
    }

    public ImageSource UncheckedImageSource
    {
        get => (ImageSource)GetValue(UncheckedImageSourceProperty);
        set => SetValue(UncheckedImageSourceProperty, value);
    }

    private static void OnImageChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var radioButton = (RadioButton)bindable;
        // Chooses by the current IsChecked rather than by newValue, so one handler serves all
        // three properties; a source left unset shows no image.
        radioButton._image.Source = radioButton.IsChecked ? radioButton.CheckedImageSource : radioButton.UncheckedImageSource;
    }
}
