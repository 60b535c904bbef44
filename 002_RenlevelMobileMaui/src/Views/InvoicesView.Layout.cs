/*
 * Builds the invoices page in code. Two tab buttons sit above a period picker and two white
 * panels, one holding an invoices list and one a payments list, all above a 60-unit bottom toolbar
 * row. The page's binding context is the InvoicesViewModel, reached through the "Locator"
 * resource, so each panel's visibility, each list's items and each busy spinner follow view model
 * properties. Static helpers resolve resources and translations and build separators, three-column
 * list headers and loading overlays. The fields are assigned only inside InitializeComponent.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Renlevel.Mobile.Maui.Controls;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.Views.Invoice;

namespace Renlevel.Mobile.Maui.Views;

public partial class InvoicesView : ContentPage
{
    private StackLayout MainContainer;
    private Button billsBtn;
    private Button paymentsBtn;
    private Picker PolicyYearsPicker;
    /// <summary>
    /// Panel visibility is bound to VisibleInvoices and VisiblePayments, so switching tabs is
    /// driven by the view model.
    /// </summary>
    private Grid InvoicesSl;
    private Grid InvoicesInfoSl;
    private ListView InvoicesInfoLv;
    private Button BtnMakePayment;
    private Grid PaymentsSl;
    private Grid PaymentsInfoSl;
    private ListView PaymentsInfoLv;

    /// <summary>
    /// The page's BindingContext is set first, so the later bindings with no source resolve against
    /// the view model. Content is assigned last, once the whole tree exists.
    /// </summary>
    private void InitializeComponent()
    {
        SetValue(BackgroundColorProperty, Resource("AlternativePageBackgroundColor"));
        SetBinding(BindingContextProperty, new Binding("InvoicesViewModel", source: Resource("Locator")));
        SetValue(TitleProperty, Translate("Invoices"));

        billsBtn = new Button
        {
            FontSize = 14,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Fill,
            CornerRadius = 0,
            HeightRequest = 40,
            TextColor = Colors.White
        };
        Grid.SetRow(billsBtn, 0);
        Grid.SetColumn(billsBtn, 0);
        billsBtn.Clicked += BillsBtn_OnClicked;
        billsBtn.SetValue(VisualElement.BackgroundColorProperty, Resource("PrimaryBackTitleColor"));
        billsBtn.SetValue(Button.TextProperty, Translate("Invoices"));

        paymentsBtn = new Button
        {
            FontSize = 14,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Fill,
            CornerRadius = 0,
            HeightRequest = 40,
            BorderWidth = 2,
            BackgroundColor = Colors.White
        };
        Grid.SetRow(paymentsBtn, 0);
        Grid.SetColumn(paymentsBtn, 1);
        paymentsBtn.Clicked += PaymentsBtn_OnClicked;
        paymentsBtn.SetValue(Button.BorderColorProperty, Resource("PrimaryBackTitleColor"));
        paymentsBtn.SetValue(Button.TextColorProperty, Resource("PrimaryBackTitleColor"));
        paymentsBtn.SetValue(Button.TextProperty, Translate("Payments"));

        var tabsGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnSpacing = 0,
            RowDefinitions = { new RowDefinition(GridLength.Star) },
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) },
            Children = { billsBtn, paymentsBtn }
        };

        var tabsStack = new StackLayout
        {
            Margin = new Thickness(25, 25, 25, 20),
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Fill,
            Spacing = 0,
            VerticalOptions = LayoutOptions.Center,
            Children = { tabsGrid }
        };

        var periodLabel = new Label { Margin = new Thickness(25, 0, 25, 5) };
        periodLabel.SetValue(Label.TextProperty, Translate("PickPeriod"));
        periodLabel.SetValue(VisualElement.StyleProperty, Resource("LabelStyle"));

        PolicyYearsPicker = new Picker
        {
            TextColor = Color.FromArgb("#666666"),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ItemDisplayBinding = new Binding("Name")
        };
        PolicyYearsPicker.SetValue(Picker.TitleProperty, Translate("PickPeriod"));
        PolicyYearsPicker.SetBinding(BindingContextProperty, new Binding("InvoicesViewModel", source: Resource("Locator")));
        PolicyYearsPicker.SetValue(VisualElement.BackgroundColorProperty, Resource("AlternativePageBackgroundColor"));
        PolicyYearsPicker.Margin = new Thickness(25, 0, 25, 20);
        PolicyYearsPicker.SelectedIndexChanged += PolicyYearsPicker_SelectedIndexChanged;

        // Invoices list
        var invoicesHeader = new StackLayout
        {
            Children =
            {
                CreateSeparator(5),
                CreateListHeader(20, 45, 35, "Status", "Amount", "DueDate"),
                CreateSeparator(2)
            }
        };

        var ownerSameAddressSwitch = new Switch
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        ownerSameAddressSwitch.SetBinding(Switch.IsToggledProperty, new Binding("OwnerSameAddress"));

        var switchStack = new StackLayout { Children = { ownerSameAddressSwitch } };
        Grid.SetColumn(switchStack, 0);

        var sameAddressCheckLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            Margin = new Thickness(0)
        };
        sameAddressCheckLabel.SetValue(VisualElement.StyleProperty, Resource("LabelStyle"));
        sameAddressCheckLabel.SetBinding(Label.TextProperty, new Binding("ChangedAddressDisclaimerCheck"));

        var sameAddressCheckStack = new StackLayout
        {
            Margin = new Thickness(0, 0, 5, 0),
            Children = { sameAddressCheckLabel }
        };
        Grid.SetColumn(sameAddressCheckStack, 1);

        var sameAddressGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(30, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(70, GridUnitType.Star))
            },
            Children = { switchStack, sameAddressCheckStack }
        };

        var sameAddressStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 5),
            Children = { sameAddressGrid }
        };
        sameAddressStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleSameAddressCheck"));

        BtnMakePayment = new Button
        {
            Margin = new Thickness(10, 0, 10, 0),
            FontSize = 14,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            CornerRadius = 0,
            HeightRequest = 40
        };
        BtnMakePayment.Clicked += MakePayment_OnClicked;
        BtnMakePayment.SetValue(VisualElement.BackgroundColorProperty, Resource("PrimaryBackTitleColor"));
        BtnMakePayment.TextColor = Colors.White;
        BtnMakePayment.SetValue(Button.TextProperty, Translate("MakePayment"));
        BtnMakePayment.SetBinding(VisualElement.IsEnabledProperty, new Binding("EnabledMakePayment"));

        var disclaimerLabel = new Label();
        disclaimerLabel.SetValue(VisualElement.StyleProperty, Resource("LabelStyle"));
        disclaimerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleSameAddressCheck"));
        disclaimerLabel.Margin = new Thickness(10, 5, 5, 5);
        disclaimerLabel.SetBinding(Label.TextProperty, new Binding("ChangedAddressDisclaimer"));

        var invoicesFooter = new StackLayout
        {
            Margin = new Thickness(10),
            Spacing = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.EndAndExpand,
            Children = { sameAddressStack, BtnMakePayment, disclaimerLabel }
        };
        invoicesFooter.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleMakePayment"));

        var invoiceRowTemplate = new InvoiceRowTemplate();
        invoiceRowTemplate.root = this;

        InvoicesInfoLv = new ListView
        {
            Margin = new Thickness(0),
            BackgroundColor = Colors.Transparent,
            HasUnevenRows = true,
            RowHeight = 40,
            SelectionMode = ListViewSelectionMode.None,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        InvoicesInfoLv.SetBinding(ListView.ItemsSourceProperty, new Binding("Invoices"));
        InvoicesInfoLv.ItemSelected += ListView_OnItemSelected;
        InvoicesInfoLv.ItemTemplate = new DataTemplate(invoiceRowTemplate.LoadDataTemplate);
        InvoicesInfoLv.Header = invoicesHeader;
        InvoicesInfoLv.Footer = invoicesFooter;

        InvoicesInfoSl = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 0, 0, 10),
            BackgroundColor = Colors.White,
            Children = { InvoicesInfoLv }
        };

        InvoicesSl = new Grid
        {
            BackgroundColor = Colors.White,
            Margin = new Thickness(10, 0),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Children = { InvoicesInfoSl, CreateLoadingOverlay("LoadingInvoices", LayoutOptions.FillAndExpand) }
        };
        InvoicesSl.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleInvoices"));

        // Payments list
        var paymentsHeader = new StackLayout
        {
            Children =
            {
                CreateSeparator(5),
                CreateListHeader(40, 30, 30, "PaymentMethod", "Amount", "Date"),
                CreateSeparator(2)
            }
        };

        var paymentRowTemplate = new PaymentRowTemplate();
        paymentRowTemplate.root = this;

        PaymentsInfoLv = new ListView
        {
            Margin = new Thickness(0),
            BackgroundColor = Colors.Transparent,
            HasUnevenRows = true,
            RowHeight = 40,
            SelectionMode = ListViewSelectionMode.None,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        PaymentsInfoLv.SetBinding(ListView.ItemsSourceProperty, new Binding("Payments"));
        PaymentsInfoLv.ItemSelected += ListView_OnItemSelected;
        PaymentsInfoLv.ItemTemplate = new DataTemplate(paymentRowTemplate.LoadDataTemplate);
        PaymentsInfoLv.Header = paymentsHeader;

        PaymentsInfoSl = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 0, 0, 10),
            BackgroundColor = Colors.White,
            Children = { PaymentsInfoLv }
        };

        PaymentsSl = new Grid
        {
            BackgroundColor = Colors.White,
            Margin = new Thickness(10, 0),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Children = { PaymentsInfoSl, CreateLoadingOverlay("LoadingPayments", LayoutOptions.FillAndExpand) }
        };
        PaymentsSl.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisiblePayments"));

        var contentStack = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            Children = { tabsStack, periodLabel, PolicyYearsPicker, InvoicesSl, PaymentsSl }
        };

        MainContainer = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Children = { contentStack }
        };
        Grid.SetRow(MainContainer, 0);

        var bottomToolBar = new BottomToolBarControl();
        bottomToolBar.SetBinding(BindingContextProperty, new Binding("InvoicesViewModel", source: Resource("Locator")));
        bottomToolBar.VerticalOptions = LayoutOptions.End;
        bottomToolBar.HeightRequest = 60;

        var bottomStack = new StackLayout { Children = { bottomToolBar } };
        Grid.SetRow(bottomStack, 1);

        var pageGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(60))
            },
            Children = { MainContainer, bottomStack, CreateLoadingOverlay("IsBusy", LayoutOptions.Fill) }
        };

        var rootGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Children = { pageGrid }
        };

        Content = rootGrid;
    }

    /// <summary>
    /// Reads the application resource dictionary, so Application.Current must already be set.
    /// </summary>
    private static object Resource(string key) => Application.Current.Resources[key];

    /// <summary>
    /// Calls ProvideValue with a null service provider, so the extension receives no target
    /// information.
    /// </summary>
    private static object Translate(string key) =>
        new TranslateExtension { Text = key }.ProvideValue(null);

    private static BoxView CreateSeparator(double height)
    {
        var separator = new BoxView
        {
            Margin = new Thickness(0),
            HeightRequest = height,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        separator.SetValue(VisualElement.BackgroundColorProperty, Resource("PrimaryBackTitleColor"));
        return separator;
    }

    /// <summary>
    /// Widths are star weights, not units. For example, 20, 45 and 35 sum to 100, which gives the
    /// invoice columns 20%, 45% and 35% of the row.
    /// </summary>
    private static Grid CreateListHeader(double firstWidth, double secondWidth, double thirdWidth,
        string firstKey, string secondKey, string thirdKey)
    {
        var headerColor = Color.FromArgb("#989898");

        var firstLabel = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            FontSize = 13,
            TextColor = headerColor
        };
        Grid.SetRow(firstLabel, 0);
        Grid.SetColumn(firstLabel, 0);
        firstLabel.SetValue(Label.TextProperty, Translate(firstKey));

        var secondLabel = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 5, 15, 5),
            HorizontalTextAlignment = TextAlignment.End,
            FontSize = 13,
            TextColor = headerColor,
            FontAttributes = FontAttributes.None
        };
        Grid.SetRow(secondLabel, 0);
        Grid.SetColumn(secondLabel, 1);
        secondLabel.SetValue(Label.TextProperty, Translate(secondKey));

        var thirdLabel = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            FontSize = 13,
            TextColor = headerColor,
            HorizontalTextAlignment = TextAlignment.End
        };
        Grid.SetRow(thirdLabel, 0);
        Grid.SetColumn(thirdLabel, 2);
        thirdLabel.SetValue(Label.TextProperty, Translate(thirdKey));

        return new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HeightRequest = 40,
            Margin = new Thickness(15, 0, 10, 0),
            RowDefinitions = { new RowDefinition(GridLength.Star) },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(firstWidth, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(secondWidth, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(thirdWidth, GridUnitType.Star))
            },
            Children = { firstLabel, secondLabel, thirdLabel }
        };
    }

    /// <summary>
    /// One path drives both IsRunning and the overlay's visibility, so the overlay shows only while
    /// that value is true. As a later child in a grid cell, it draws over earlier children in the
    /// same cell.
    /// </summary>
    private static AbsoluteLayout CreateLoadingOverlay(string path, LayoutOptions options)
    {
        var indicator = new ActivityIndicator { Color = Color.FromArgb("#80000000") };
        indicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(path));
        // The proportional position 0.5, 0.5 centres the spinner, and -1 for width and height
        // keeps its own size.
        AbsoluteLayout.SetLayoutBounds(indicator, new Rect(0.5, 0.5, -1, -1));
        AbsoluteLayout.SetLayoutFlags(indicator, AbsoluteLayoutFlags.PositionProportional);

        var overlay = new AbsoluteLayout
        {
            HorizontalOptions = options,
            VerticalOptions = options,
            Children = { indicator }
        };
        overlay.SetBinding(VisualElement.IsVisibleProperty, new Binding(path));
        return overlay;
    }
}
