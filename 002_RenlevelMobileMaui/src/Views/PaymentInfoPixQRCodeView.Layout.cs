/*
 * Builds the Pix QR code payment page entirely in code and binds it to the locator's
 * PaymentInfoPixQRCodeViewModel. InitializeComponent first sets up converters and resources, then
 * nests a header and a white card inside a scroll view. The card holds the QR image, share and
 * copy buttons, timer and status labels, bound transaction details and translated agreement text.
 * Small factory methods give repeated controls a shared look through FindResource and Translate.
 */
namespace Renlevel.Mobile.Maui.Views;
using Renlevel.Mobile.Maui.Services;
using Renlevel.Mobile.Maui.Model;
using Newtonsoft.Json;
using Renlevel.Mobile.Maui.Helpers;
using CommunityToolkit.Mvvm.Input;
using Renlevel.Mobile.Model;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

public partial class PaymentInfoPixQRCodeView : ContentPage
{
    private StackLayout MainContainer;
    private Image MyImage;
    private Button ShareBtn;
    private Button CopyCodeBtn;
    /// <summary>
    /// Timer and status labels start empty and are kept in fields so they can be updated after the
    /// page is built.
    /// </summary>
    private Label TimerLabel;
    private Label PixStatusLabel;

    public PaymentInfoPixQRCodeView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The converters are built before Resources is replaced, so their colours come from
    /// application resources; after replacement the page dictionary holds only the three
    /// converters.
    /// </summary>
    private void InitializeComponent()
    {
        var boolToPrimaryColorConverter = new BoolToObjectConverter<Color>
        {
            TrueObject = (Color)FindResource("PrimaryTitleColor"),
            FalseObject = (Color)FindResource("PrimaryBackTitleColor")
        };
        var boolToValidationColorConverter = new BoolToObjectConverter<Color>
        {
            TrueObject = new Color(0.9529412f, 0.9411765f, 0.9411765f, 1f),
            FalseObject = (Color)FindResource("BackgroundErrorColor")
        };
        Resources = new ResourceDictionary
        {
            { "MonthYearConverter", new MonthYearConverter() },
            { "BoolToPrimaryColorConverter", boolToPrimaryColorConverter },
            { "BoolToValidationColorConverter", boolToValidationColorConverter }
        };

        SetBinding(BindingContextProperty, new Binding("PaymentInfoPixQRCodeViewModel", source: FindResource("Locator")));
        SetValue(TitleProperty, Translate("Payment"));

        var headerLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            FontAttributes = FontAttributes.Bold,
            FontSize = 18
        };
        headerLabel.SetValue(Label.TextColorProperty, FindResource("PrimaryBackTitleColor"));
        headerLabel.SetValue(Label.TextProperty, Translate("PixInfo"));
        var header = new StackLayout { Padding = new Thickness(0), Spacing = 0, Children = { headerLabel } };

        var topBar = new BoxView { HeightRequest = 5, HorizontalOptions = LayoutOptions.FillAndExpand };
        topBar.SetValue(VisualElement.BackgroundColorProperty, FindResource("PrimaryBackTitleColor"));

        var imageSource = new UriImageSource { CachingEnabled = false };
        imageSource.SetBinding(UriImageSource.UriProperty, new Binding("BZPixModel.ImageUrl"));
        MyImage = new Image
        {
            MinimumWidthRequest = 100,
            WidthRequest = 200,
            MinimumHeightRequest = 100,
            HeightRequest = 200,
            Source = imageSource
        };
        var imageRow = new StackLayout { Padding = new Thickness(0, 20, 0, 0), Spacing = 0, Children = { MyImage } };

        ShareBtn = CreateActionButton("Share", new Thickness(0, 0, 5, 0));
        ShareBtn.Clicked += ShareBtn_Clicked;
        CopyCodeBtn = CreateActionButton("CopyCode", new Thickness(5, 0, 0, 0));
        CopyCodeBtn.Clicked += CopyCodeBtn_Clicked;
        var buttonsRow = new StackLayout
        {
            Margin = new Thickness(10),
            Padding = new Thickness(1),
            HeightRequest = 40,
            Orientation = StackOrientation.Horizontal,
            Children = { ShareBtn, CopyCodeBtn }
        };
        buttonsRow.SetValue(VisualElement.BackgroundColorProperty, FindResource("PrimaryTitleColor"));

        var copyCodeLabel = CreateTextLabel();
        copyCodeLabel.SetValue(Label.TextProperty, Translate("CopyCode"));
        TimerLabel = CreateTextLabel();
        TimerLabel.Text = "";
        var timerRow = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Center,
            Padding = new Thickness(0, 5, 0, 5),
            Spacing = 0,
            Children = { copyCodeLabel, TimerLabel }
        };

        PixStatusLabel = CreateTextLabel();
        PixStatusLabel.TextColor = Colors.Red;
        PixStatusLabel.Text = "";
        PixStatusLabel.FontSize = 16;
        var statusRow = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Center,
            Padding = new Thickness(12, 7, 12, 12),
            Margin = new Thickness(5, 0, 5, 0),
            Spacing = 0,
            Children = { PixStatusLabel }
        };

        var transactionCaption = CreateTextLabel();
        transactionCaption.SetValue(Label.TextProperty, Translate("TransactionLaber"));
        var pixCaption = CreateTextLabel();
        pixCaption.Text = "PIX: ";
        var docCaption = CreateTextLabel();
        docCaption.Text = "CPF: ";

        var card = new StackLayout
        {
            Margin = new Thickness(10, 0),
            Spacing = 0,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.White,
            Children =
            {
                topBar,
                imageRow,
                buttonsRow,
                timerRow,
                statusRow,
                CreateSeparator(),
                CreateDetailRow(new Thickness(12, 5, 12, 0), transactionCaption, "BZPixModel.Transaction"),
                CreateDetailRow(new Thickness(12, 5, 12, 0), pixCaption, "BZPixModel.PIXId"),
                CreateDetailRow(new Thickness(12, 5, 12, 5), docCaption, "BZPixModel.Doc"),
                CreateSeparator(),
                CreateAgreementBlock("BZAgreement1", "BZAgreement2", "BZAgreement3", "BZAgreement4"),
                CreateAgreementBlock("BZAgreement5", "BZAgreement6", "BZAgreement7", "BZAgreement8", "BZAgreement9",
                    "BZAgreement10", "BZAgreement11", "BZAgreement12", "BZAgreement14", "BZAgreement15")
            }
        };

        var body = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(10, 20, 10, 20),
            Spacing = 0,
            Children = { header, card }
        };

        var scrollView = new ScrollView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.Transparent,
            Content = body
        };

        MainContainer = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Children = { scrollView }
        };

        Content = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Children = { MainContainer }
        };
    }

    /// <summary>
    /// Checks the page dictionary first, then the application's. It returns null when neither has
    /// the key rather than throwing.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }

    /// <summary>
    /// Calls the markup extension directly with no service provider, giving the translated value
    /// for the key.
    /// </summary>
    private static object Translate(string key)
    {
        return new TranslateExtension { Text = key }.ProvideValue(null);
    }

    private Button CreateActionButton(string textKey, Thickness margin)
    {
        var button = new Button
        {
            FontSize = 14,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HeightRequest = 40,
            Margin = margin
        };
        button.SetValue(VisualElement.BackgroundColorProperty, FindResource("PrimaryBackTitleColor"));
        button.SetValue(Button.TextColorProperty, FindResource("PrimaryTitleColor"));
        button.SetValue(Button.TextProperty, Translate(textKey));
        return button;
    }

    private Label CreateTextLabel()
    {
        var label = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            FontAttributes = FontAttributes.Bold
        };
        label.SetValue(VisualElement.StyleProperty, FindResource("LabelStyleText"));
        return label;
    }

    /// <summary>
    /// The value label binds to a path under the page's inherited binding context, such as
    /// "BZPixModel.Doc".
    /// </summary>
    private StackLayout CreateDetailRow(Thickness padding, Label caption, string valuePath)
    {
        var value = CreateTextLabel();
        value.SetBinding(Label.TextProperty, new Binding(valuePath));
        return new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = padding,
            Margin = new Thickness(5, 0, 5, 0),
            Spacing = 0,
            Children = { caption, value }
        };
    }

    private BoxView CreateSeparator()
    {
        var separator = new BoxView
        {
            HeightRequest = 2,
            Margin = new Thickness(12, 0, 12, 0)
        };
        separator.SetValue(VisualElement.BackgroundColorProperty, FindResource("AlternativePageBackgroundColor"));
        return separator;
    }

    /// <summary>
    /// Each key becomes one caption-styled label, and passing no keys yields an empty block.
    /// </summary>
    private StackLayout CreateAgreementBlock(params string[] textKeys)
    {
        var block = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(15, 10, 15, 0),
            BackgroundColor = Colors.White
        };
        foreach (var textKey in textKeys)
        {
            var label = new Label { HorizontalTextAlignment = TextAlignment.Start };
            label.SetValue(Label.TextProperty, Translate(textKey));
            label.SetValue(VisualElement.StyleProperty, FindResource("LabelStyleCaption"));
            // The first label acts as a heading. Setting its size after the style makes the local
            // 16 override the style's size.
            if (block.Children.Count == 0)
                label.FontSize = 16;
            block.Children.Add(label);
        }
        return block;
    }
}
