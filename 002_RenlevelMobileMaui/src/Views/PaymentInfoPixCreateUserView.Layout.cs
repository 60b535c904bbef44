/*
 * Builds the page in code: bound entries and pickers inside a scrolling card, each row tinted by
 * its validity flag, with a busy overlay above it in one grid cell.
 */
using System.Diagnostics.CodeAnalysis;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Maui.Controls;
using Renlevel.Mobile.Maui.Helpers;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Renlevel.Mobile.Maui.Views;

public partial class PaymentInfoPixCreateUserView : ContentPage
{
    private StackLayout MainContainer;
    private Label ErrorLabel;
    private BorderedEntry CPFIdentificationText;
    private Picker CountryPicker;
    private Picker StatePicker;
    private BorderedEntry CityEntry;

    /// <summary>
    /// Casts directly, so a resource of another type throws instead of yielding a default.
    /// </summary>
    private static T FindResource<T>(string key) => (T)Application.Current!.Resources[key];

    /// <summary>
    /// Falls back to an empty string when the extension yields null.
    /// </summary>
    private static string Translate(string key) =>
        new TranslateExtension { Text = key }.ProvideValue(null!)?.ToString() ?? string.Empty;

    [MemberNotNull(nameof(MainContainer), nameof(ErrorLabel), nameof(CPFIdentificationText), nameof(CountryPicker), nameof(StatePicker), nameof(CityEntry))]
    private void InitializeComponent()
    {
        var primaryColorConverter = new BoolToObjectConverter<Color>
        {
            TrueObject = FindResource<Color>("PrimaryTitleColor"),
            FalseObject = FindResource<Color>("PrimaryBackTitleColor")
        };
        var validationColorConverter = new BoolToObjectConverter<Color>
        {
            TrueObject = new Color(0.9529412f, 0.9411765f, 0.9411765f, 1f),
            FalseObject = FindResource<Color>("BackgroundErrorColor")
        };
        Resources = new ResourceDictionary
        {
            { "MonthYearConverter", new MonthYearConverter() },
            { "BoolToPrimaryColorConverter", primaryColorConverter },
            { "BoolToValidationColorConverter", validationColorConverter }
        };

        SetBinding(BindingContextProperty, new Binding("PaymentInfoPixCreateUserViewModel", source: FindResource<object>("Locator")));
        Title = Translate("Payment");

        var continueItem = new ToolbarItem { Text = Translate("Continue") };
        continueItem.Clicked += OnNextClick;
        ToolbarItems.Add(continueItem);

        Thickness RowPadding() =>
            DeviceInfo.Platform == DevicePlatform.iOS ? new Thickness(10)
            : DeviceInfo.Platform == DevicePlatform.Android ? new Thickness(8, 0, 8, 0)
            : new Thickness();

        StackLayout Row(string validPath, View content)
        {
            var row = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Horizontal,
                Padding = RowPadding()
            };
            row.SetBinding(VisualElement.BackgroundColorProperty, new Binding(validPath, converter: validationColorConverter));
            row.Children.Add(content);
            return row;
        }

        BorderedEntry Field(string textPath, Keyboard keyboard)
        {
            var entry = new BorderedEntry
            {
                Keyboard = keyboard,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Colors.Transparent,
                FontSize = 14
            };
            entry.SetBinding(Entry.TextProperty, new Binding(textPath, BindingMode.TwoWay));
            entry.SetValue(BorderedEntry.SelectAllOnFocusProperty, true);
            entry.SetValue(BorderedEntry.BorderWithProperty, 0);
            return entry;
        }

        Picker Selector(string titleKey)
        {
            var picker = new Picker
            {
                TextColor = new Color(0.4f, 0.4f, 0.4f, 1f),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemDisplayBinding = new Binding("Name"),
                Title = Translate(titleKey),
                BackgroundColor = FindResource<Color>("AlternativePageBackgroundColor"),
                Margin = new Thickness(0, 5, 0, 0)
            };
            picker.SetBinding(BindingContextProperty, new Binding("PaymentInfoPixCreateUserViewModel", source: FindResource<object>("Locator")));
            return picker;
        }

        var headerLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            FontAttributes = FontAttributes.Bold,
            TextColor = FindResource<Color>("PrimaryBackTitleColor"),
            Text = Translate("PixInfo"),
            FontSize = 18
        };
        var header = new StackLayout { Padding = new Thickness(0), Spacing = 0 };
        header.Children.Add(headerLabel);

        var captionLabel = new Label
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Text = Translate("CreateUserBZ"),
            Style = FindResource<Style>("LabelStyleCaption"),
            FontSize = 14
        };
        var captionPanel = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(5, 10, 5, 10),
            BackgroundColor = Colors.White
        };
        captionPanel.Children.Add(captionLabel);

        ErrorLabel = new Label
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Text = string.Empty,
            Style = FindResource<Style>("LabelStyleText"),
            TextColor = Colors.Red
        };
        var errorPanel = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(5, 10, 5, 10),
            BackgroundColor = Colors.White
        };
        errorPanel.Children.Add(ErrorLabel);

        var separator = new BoxView
        {
            HeightRequest = 5,
            BackgroundColor = FindResource<Color>("PrimaryBackTitleColor"),
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        var nameEntry = Field("Name", Keyboard.Text);
        nameEntry.SetBinding(Entry.PlaceholderProperty, new Binding("NamePlaceholder"));

        CPFIdentificationText = Field("CPFIdentification", Keyboard.Numeric);
        CPFIdentificationText.Placeholder = "CPF *";
        CPFIdentificationText.MaxLength = 11;
        CPFIdentificationText.TextChanged += CPFIdentificationText_TextChanged;

        var emailEntry = Field("Email", Keyboard.Email);
        emailEntry.SetBinding(Entry.PlaceholderProperty, new Binding("EmailPlaceholder"));

        var phoneEntry = Field("Phone", Keyboard.Telephone);
        phoneEntry.SetBinding(Entry.PlaceholderProperty, new Binding("PhonePlaceholder"));

        var addressEntry = Field("Address", Keyboard.Default);
        addressEntry.SetBinding(Entry.PlaceholderProperty, new Binding("AddressPlaceholder"));

        var address1Entry = Field("Address1", Keyboard.Default);
        address1Entry.SetBinding(Entry.PlaceholderProperty, new Binding("Address1Placeholder"));

        var numberEntry = Field("Number", Keyboard.Numeric);
        numberEntry.Placeholder = Translate("Number");

        var districtEntry = Field("District", Keyboard.Default);
        districtEntry.Placeholder = Translate("District");

        var postalCodeEntry = Field("PostalCode", Keyboard.Numeric);
        postalCodeEntry.SetBinding(Entry.PlaceholderProperty, new Binding("ZipCodePlaceholder"));

        CountryPicker = Selector("Country");
        CountryPicker.SelectedIndexChanged += CountryPicker_SelectedIndexChanged;

        StatePicker = Selector("StateProvince");
        StatePicker.SelectedIndexChanged += StatePicker_SelectedIndexChanged;

        CityEntry = Field("City", Keyboard.Default);
        CityEntry.SetBinding(Entry.PlaceholderProperty, new Binding("CityPlaceholder"));

        var form = new StackLayout
        {
            Padding = new Thickness(20, 20, 20, 0),
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.White
        };
        form.Children.Add(Row("IsValid", nameEntry));
        form.Children.Add(Row("CPFIdentificationIsValid", CPFIdentificationText));
        form.Children.Add(Row("IsValid", emailEntry));
        form.Children.Add(Row("IsValid", phoneEntry));
        form.Children.Add(Row("IsValid", addressEntry));
        form.Children.Add(Row("IsValid", address1Entry));
        form.Children.Add(Row("IsValid", numberEntry));
        form.Children.Add(Row("IsValid", districtEntry));
        form.Children.Add(Row("IsValid", postalCodeEntry));
        form.Children.Add(CountryPicker);
        form.Children.Add(StatePicker);
        form.Children.Add(Row("IsValid", CityEntry));

        var card = new StackLayout
        {
            Margin = new Thickness(10, 0),
            Spacing = 0,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.White
        };
        card.Children.Add(captionPanel);
        card.Children.Add(errorPanel);
        card.Children.Add(separator);
        card.Children.Add(form);

        var body = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(10, 20, 10, 20),
            Spacing = 0
        };
        body.Children.Add(header);
        body.Children.Add(card);

        var scroll = new ScrollView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.Transparent,
            Content = body
        };

        MainContainer = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        MainContainer.Children.Add(scroll);

        var busyIndicator = new ActivityIndicator { Color = new Color(0f, 0f, 0f, 0.5019608f) };
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
        AbsoluteLayout.SetLayoutBounds(busyIndicator, new Rect(0.5, 0.5, -1, -1));
        AbsoluteLayout.SetLayoutFlags(busyIndicator, AbsoluteLayoutFlags.PositionProportional);

        var busyOverlay = new AbsoluteLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        busyOverlay.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
        busyOverlay.Children.Add(busyIndicator);

        var grid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        grid.Children.Add(MainContainer);
        grid.Children.Add(busyOverlay);

        Content = grid;
    }
}
