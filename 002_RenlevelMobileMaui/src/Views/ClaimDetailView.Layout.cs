/*
 * Builds the claim detail page in code: captions are translated, resources come from the page or
 * the application, and each caption/path pair becomes a separator, a caption and a bound value
 * label inside a scrolling card. A busy overlay covers the content while IsBusy is true.
 */
namespace Renlevel.Mobile.Maui.Views;

using Microsoft.Maui.Layouts;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;

/// <summary>
/// Represents the details view for a claim.
/// </summary>
public partial class ClaimDetailView : ContentPage
{
    /// <summary>
    /// Each pair is a translation key for the caption and a binding path resolved against the view
    /// model; the 13 rows plus the EOB link give the details stack 40 children.
    /// </summary>
    private static readonly (string CaptionKey, string ValuePath)[] DetailRows =
    {
        ("ClaimNumber", "Detail.ClaimNumber"),
        ("ConfirmationNumber", "Detail.ClaimConfirmationNumber"),
        ("ClaimStatus", "Detail.Status"),
        ("FromToDate", "Detail.FromThru"),
        ("BillingProvider", "Detail.BillingProvider"),
        ("BilledAmount", "Detail.TotalBilledAmountString"),
        ("Discount", "Detail.TotalDiscountAmountString"),
        ("Ineligible", "Detail.TotalIneligibleAmountString"),
        ("Ded", "Detail.TotalDeductibleAmountString"),
        ("CoIns", "Detail.TotalCoinsuranseAmountString"),
        ("CoPay", "Detail.TotalCopayAmountString"),
        ("Paid", "Detail.TotalPaidAmountString"),
        ("PendingDays", "Detail.PendingDays"),
    };

    private StackLayout MainContainer;

    /// <summary>
    /// The binding context comes from the Locator resource's ClaimDetailViewModel property, so the
    /// constructor can read it only after this runs; the overlay is added after the content in the
    /// same grid row, so it draws on top.
    /// </summary>
    private void InitializeComponent()
    {
        SetValue(VisualElement.BackgroundColorProperty, FindResource("AlternativePageBackgroundColor"));
        SetBinding(BindingContextProperty, new Binding("ClaimDetailViewModel", source: FindResource("Locator")));
        SetValue(TitleProperty, Translate("Claim"));

        var header = new BoxView
        {
            HeightRequest = 5d,
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };
        header.SetValue(VisualElement.BackgroundColorProperty, FindResource("PrimaryBackTitleColor"));

        var eobLabel = new Label();
        eobLabel.SetValue(Label.TextProperty, Translate("ViewEOB"));
        eobLabel.SetValue(VisualElement.StyleProperty, FindResource("LabelStyleText"));

        var eobTap = new TapGestureRecognizer();
        eobTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("HandleCommand"));

        var eobLink = new StackLayout();
        eobLink.GestureRecognizers.Add(eobTap);
        eobLink.Children.Add(eobLabel);

        var details = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(15d, 10d, 15d, 10d),
            BackgroundColor = Colors.White,
        };
        details.Children.Add(eobLink);

        foreach (var (captionKey, valuePath) in DetailRows)
        {
            details.Children.Add(CreateSeparator());
            details.Children.Add(CreateCaption(captionKey));
            details.Children.Add(CreateValue(valuePath));
        }

        var card = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            Spacing = 0d,
            Margin = new Thickness(10d, 20d, 10d, 20d),
            BackgroundColor = Colors.White,
        };
        card.Children.Add(header);
        card.Children.Add(details);

        var scroll = new ScrollView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.Transparent,
            Content = card,
        };

        MainContainer = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
        };
        Grid.SetRow(MainContainer, 0);
        MainContainer.Children.Add(scroll);

        var busyIndicator = new ActivityIndicator
        {
            Color = new Color(0f, 0f, 0f, 0.5019608f),
        };
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
        AbsoluteLayout.SetLayoutBounds(busyIndicator, new Rect(0.5, 0.5, -1d, -1d));
        AbsoluteLayout.SetLayoutFlags(busyIndicator, AbsoluteLayoutFlags.PositionProportional);

        var busyOverlay = new AbsoluteLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
        };
        busyOverlay.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
        busyOverlay.Children.Add(busyIndicator);

        var contentGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(10d)),
            },
        };
        contentGrid.Children.Add(MainContainer);
        contentGrid.Children.Add(busyOverlay);

        var root = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
        };
        root.Children.Add(contentGrid);

        Content = root;
    }

    private BoxView CreateSeparator()
    {
        var separator = new BoxView();
        separator.SetValue(VisualElement.BackgroundColorProperty, FindResource("AlternativePageBackgroundColor"));
        separator.HeightRequest = 2d;
        return separator;
    }

    private Label CreateCaption(string captionKey)
    {
        var caption = new Label();
        caption.SetValue(Label.TextProperty, Translate(captionKey));
        caption.SetValue(VisualElement.StyleProperty, FindResource("LabelStyleCaption"));
        return caption;
    }

    private Label CreateValue(string valuePath)
    {
        var value = new Label();
        value.SetBinding(Label.TextProperty, new Binding(valuePath));
        value.SetValue(VisualElement.StyleProperty, FindResource("LabelStyleText"));
        return value;
    }

    /// <summary>
    /// Page resources win over application resources with the same key; a key in neither throws
    /// KeyNotFoundException and stops the page from being built.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }

    private static object Translate(string key)
    {
        return new TranslateExtension { Text = key }.ProvideValue(null);
    }
}
