/*
 * Builds the payment page's visual tree in code: a two-column tab strip, then a credit card
 * section and a bank account (ACH) section, all bound to the view model that the Locator resource
 * supplies. InitializeComponent assembles the tree through small factory helpers for tabs,
 * sections, field containers and entries, then stores key controls in fields for the rest of the
 * partial class. Validation state reaches the screen through converters that turn view-model
 * booleans into background colors.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Renlevel.Mobile.Maui.Controls;
using Renlevel.Mobile.Maui.Helpers;

namespace Renlevel.Mobile.Maui.Views
{
  public partial class PaymentInfoView : ContentPage
  {
    /// <summary>
    /// These are set only at the end of InitializeComponent, after the whole tree is built, so
    /// other members of this partial class can reach the tabs and entries.
    /// </summary>
    private StackLayout MainContainer;
    private StackLayout TbCreditCard;
    private StackLayout TbACH;
    private BorderedEntry EtCardName;
    private BorderedEntry EtCardNumber;
    private BorderedEntry EtCardExpiration;
    private BorderedEntry EtCardCVV;
    private BorderedEntry EtAccountName;
    private BorderedEntry EtAccountABA;
    private BorderedEntry EtAccountNumber;
    private BorderedEntry EtAccountCheck;
    private BorderedEntry EtAccountNumberConfirmation;

    /// <summary>
    /// MemberNotNull lets the compiler treat every control field as assigned once this returns.
    /// Resources is replaced first because FindResource reads it. Keys not added yet, such as the
    /// colors and Locator, fall through to application resources. An exception partway through
    /// leaves the fields null.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(MainContainer))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(TbCreditCard))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(TbACH))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(EtCardName))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(EtCardNumber))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(EtCardExpiration))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(EtCardCVV))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(EtAccountName))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(EtAccountABA))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(EtAccountNumber))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(EtAccountCheck))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(EtAccountNumberConfirmation))]
    private void InitializeComponent()
    {
      Resources = new ResourceDictionary();

      var monthYearConverter = new MonthYearConverter();
      Resources.Add("MonthYearConverter", monthYearConverter);

      var boolToPrimaryColorConverter = new BoolToObjectConverter<Color>();
      boolToPrimaryColorConverter.TrueObject = (Color)FindResource("PrimaryTitleColor");
      boolToPrimaryColorConverter.FalseObject = (Color)FindResource("PrimaryBackTitleColor");
      Resources.Add("BoolToPrimaryColorConverter", boolToPrimaryColorConverter);

      var boolToValidationColorConverter = new BoolToObjectConverter<Color>();
      boolToValidationColorConverter.TrueObject = new Color(0.9529412f, 0.9411765f, 0.9411765f, 1f);
      boolToValidationColorConverter.FalseObject = (Color)FindResource("BackgroundErrorColor");
      Resources.Add("BoolToValidationColorConverter", boolToValidationColorConverter);

      SetBinding(BindableObject.BindingContextProperty, new Binding("PaymentInfoViewModel", source: FindResource("Locator")));
      SetValue(Page.TitleProperty, Translate("Payment"));

      var nextItem = new ToolbarItem();
      nextItem.SetValue(MenuItem.TextProperty, Translate("Continue"));
      nextItem.Clicked += OnNextClick;
      ToolbarItems.Add(nextItem);

      var rootGrid = new Grid
      {
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill
      };

      var mainContainer = new StackLayout
      {
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill
      };

      // Tabs
      var tabsGrid = new Grid
      {
        RowSpacing = 0,
        ColumnSpacing = 0,
        BackgroundColor = (Color)FindResource("PrimaryBackTitleColor"),
        ColumnDefinitions =
        {
          new ColumnDefinition(GridLength.Star),
          new ColumnDefinition(GridLength.Star)
        }
      };

      var creditCardTab = CreateTab(0, "EnableCreditCardPayment", "CreditCard", "EnableCreditCardView", boolToPrimaryColorConverter);
      tabsGrid.Children.Add(creditCardTab);

      var achTab = CreateTab(1, "EnableACHPayment", "ACH", "EnableACHView", boolToPrimaryColorConverter);
      tabsGrid.Children.Add(achTab);

      mainContainer.Children.Add(tabsGrid);

      // Credit card
      var creditCardSection = CreateSection("EnableCreditCardView", "CreditCardInfo", out var creditCardForm);

      var cardNameContainer = CreateFieldContainer("CardNameIsValid", boolToValidationColorConverter);
      var cardNameEntry = CreateEntry();
      cardNameEntry.SetBinding(Entry.TextProperty, new Binding("CardName", BindingMode.TwoWay));
      cardNameEntry.SetValue(Entry.PlaceholderProperty, Translate("CardholderName"));
      cardNameContainer.Children.Add(cardNameEntry);
      creditCardForm.Children.Add(cardNameContainer);

      var cardNumberContainer = CreateFieldContainer("CardNumberIsValid", boolToValidationColorConverter);
      var cardNumberGrid = new Grid
      {
        RowSpacing = 1,
        ColumnSpacing = 1,
        ColumnDefinitions =
        {
          new ColumnDefinition(new GridLength(0.12, GridUnitType.Star)),
          new ColumnDefinition(GridLength.Star)
        }
      };

      var cardImageContainer = new StackLayout
      {
        Margin = ByPlatform(new Thickness(0), new Thickness(0, 14, 0, 0))
      };
      Grid.SetRow(cardImageContainer, 0);
      Grid.SetColumn(cardImageContainer, 0);
      var cardImage = new Image { InputTransparent = true };
      cardImage.SetBinding(Image.SourceProperty, new Binding("CardImage"));
      cardImageContainer.Children.Add(cardImage);
      cardNumberGrid.Children.Add(cardImageContainer);

      var cardNumberEntryContainer = new StackLayout
      {
        Margin = ByPlatform(new Thickness(6, 3), new Thickness(4, 2, 0, 0))
      };
      Grid.SetRow(cardNumberEntryContainer, 0);
      Grid.SetColumn(cardNumberEntryContainer, 1);
      var cardNumberEntry = CreateEntry();
      cardNumberEntry.SetBinding(Entry.TextProperty, new Binding("CardNumber", BindingMode.TwoWay));
      cardNumberEntry.Placeholder = "1234 5678 1234 5678";
      cardNumberEntry.Keyboard = Keyboard.Numeric;
      cardNumberEntryContainer.Children.Add(cardNumberEntry);
      cardNumberGrid.Children.Add(cardNumberEntryContainer);

      cardNumberContainer.Children.Add(cardNumberGrid);
      creditCardForm.Children.Add(cardNumberContainer);

      var expirationGrid = new Grid
      {
        RowSpacing = 1,
        ColumnSpacing = 1,
        ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition() }
      };

      var cardExpirationContainer = CreateFieldContainer("CardExpirationIsValid", boolToValidationColorConverter);
      Grid.SetColumn(cardExpirationContainer, 0);
      cardExpirationContainer.Margin = new Thickness(0, 0, 4, 0);
      var cardExpirationEntry = CreateEntry();
      cardExpirationEntry.SetBinding(Entry.TextProperty, new Binding("CardExpiration", BindingMode.TwoWay, monthYearConverter));
      cardExpirationEntry.Placeholder = "05/2048";
      cardExpirationEntry.SetValue(BorderedEntry.SelectAllOnFocusProperty, true);
      cardExpirationEntry.HorizontalTextAlignment = TextAlignment.Center;
      cardExpirationEntry.Keyboard = Keyboard.Numeric;
      cardExpirationContainer.Children.Add(cardExpirationEntry);
      expirationGrid.Children.Add(cardExpirationContainer);

      var cardCvvContainer = CreateFieldContainer("CardCVVIsValid", boolToValidationColorConverter);
      Grid.SetColumn(cardCvvContainer, 1);
      cardCvvContainer.Margin = new Thickness(4, 0, 0, 0);
      var cardCvvEntry = CreateEntry();
      cardCvvEntry.SetBinding(Entry.TextProperty, new Binding("CardCVV", BindingMode.TwoWay));
      cardCvvEntry.SetBinding(Entry.PlaceholderProperty, new Binding("CardCVVPh"));
      cardCvvEntry.Keyboard = Keyboard.Numeric;
      cardCvvEntry.HorizontalTextAlignment = TextAlignment.Center;
      cardCvvContainer.Children.Add(cardCvvEntry);
      expirationGrid.Children.Add(cardCvvContainer);

      creditCardForm.Children.Add(expirationGrid);

      var storeCardContainer = new StackLayout
      {
        HorizontalOptions = LayoutOptions.FillAndExpand,
        Margin = new Thickness(0, 20)
      };
      var storeCardGrid = new Grid
      {
        ColumnDefinitions =
        {
          new ColumnDefinition(new GridLength(0.3, GridUnitType.Star)),
          new ColumnDefinition()
        }
      };

      var storeCardSwitchContainer = new StackLayout();
      Grid.SetColumn(storeCardSwitchContainer, 0);
      var storeCardSwitch = new Switch
      {
        HorizontalOptions = LayoutOptions.Start,
        VerticalOptions = LayoutOptions.Center
      };
      storeCardSwitch.SetBinding(Switch.IsToggledProperty, new Binding("EnabledStoreCard"));
      storeCardSwitchContainer.Children.Add(storeCardSwitch);
      storeCardGrid.Children.Add(storeCardSwitchContainer);

      var storeCardLabelContainer = new StackLayout();
      Grid.SetColumn(storeCardLabelContainer, 1);
      var storeCardLabel = new Label
      {
        HorizontalOptions = LayoutOptions.Start,
        Margin = new Thickness(0, 5),
        VerticalOptions = LayoutOptions.Center,
        Style = (Style)FindResource("LabelStyle")
      };
      storeCardLabel.SetValue(Label.TextProperty, Translate("StoreCard"));
      storeCardLabelContainer.Children.Add(storeCardLabel);
      storeCardGrid.Children.Add(storeCardLabelContainer);

      storeCardContainer.Children.Add(storeCardGrid);
      creditCardForm.Children.Add(storeCardContainer);

      mainContainer.Children.Add(creditCardSection);

      // Bank account (ACH)
      var achSection = CreateSection("EnableACHView", "ACHInfo", out var achForm);

      var accountNameContainer = CreateFieldContainer("AccountNameIsValid", boolToValidationColorConverter);
      var accountNameEntry = CreateEntry();
      accountNameEntry.SetBinding(Entry.TextProperty, new Binding("AccountName", BindingMode.TwoWay));
      accountNameEntry.SetValue(Entry.PlaceholderProperty, Translate("AccountHolderName"));
      accountNameContainer.Children.Add(accountNameEntry);
      achForm.Children.Add(accountNameContainer);

      var accountNumbersGrid = new Grid
      {
        RowSpacing = 1,
        ColumnSpacing = 1,
        ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition() }
      };

      var accountAbaContainer = CreateFieldContainer("AccountAbaNumberIsValid", boolToValidationColorConverter);
      Grid.SetColumn(accountAbaContainer, 0);
      accountAbaContainer.Margin = new Thickness(0, 10, 4, 0);
      var accountAbaEntry = CreateNumericEntry("AccountAbaNumber", "AccountABANumber");
      accountAbaContainer.Children.Add(accountAbaEntry);
      accountNumbersGrid.Children.Add(accountAbaContainer);

      var accountNumberContainer = CreateFieldContainer("AccountNumberIsValid", boolToValidationColorConverter);
      Grid.SetColumn(accountNumberContainer, 1);
      accountNumberContainer.Margin = new Thickness(4, 10, 0, 0);
      var accountNumberEntry = CreateNumericEntry("AccountNumber", "AccountNumber");
      accountNumberContainer.Children.Add(accountNumberEntry);
      accountNumbersGrid.Children.Add(accountNumberContainer);

      achForm.Children.Add(accountNumbersGrid);

      var accountCheckGrid = new Grid
      {
        RowSpacing = 1,
        ColumnSpacing = 1,
        ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition() }
      };

      var accountCheckContainer = CreateFieldContainer(null, null);
      Grid.SetColumn(accountCheckContainer, 0);
      accountCheckContainer.Margin = new Thickness(0, 10, 4, 0);
      accountCheckContainer.BackgroundColor = new Color(0.9529412f, 0.9411765f, 0.9411765f, 1f);
      var accountCheckEntry = CreateNumericEntry("AccountCheckNumber", "AccountCheckNumber");
      accountCheckContainer.Children.Add(accountCheckEntry);
      accountCheckGrid.Children.Add(accountCheckContainer);

      var accountConfirmationContainer = CreateFieldContainer("AccountNumberConfirmationIsValid", boolToValidationColorConverter);
      Grid.SetColumn(accountConfirmationContainer, 1);
      accountConfirmationContainer.Margin = new Thickness(4, 10, 0, 0);
      var accountConfirmationEntry = CreateNumericEntry("AccountNumberConfirmation", "AccountNumberConfirmation");
      accountConfirmationContainer.Children.Add(accountConfirmationEntry);
      accountCheckGrid.Children.Add(accountConfirmationContainer);

      achForm.Children.Add(accountCheckGrid);

      mainContainer.Children.Add(achSection);

      rootGrid.Children.Add(mainContainer);

      MainContainer = mainContainer;
      TbCreditCard = creditCardTab;
      TbACH = achTab;
      EtCardName = cardNameEntry;
      EtCardNumber = cardNumberEntry;
      EtCardExpiration = cardExpirationEntry;
      EtCardCVV = cardCvvEntry;
      EtAccountName = accountNameEntry;
      EtAccountABA = accountAbaEntry;
      EtAccountNumber = accountNumberEntry;
      EtAccountCheck = accountCheckEntry;
      EtAccountNumberConfirmation = accountConfirmationEntry;

      Content = rootGrid;
    }

    /// <summary>
    /// Builds one tab cell for the given column of the tab grid. Its visibility follows
    /// isVisiblePath, and a 4-unit bar under the title shows whether the tab is selected.
    /// </summary>
    private StackLayout CreateTab(int column, string isVisiblePath, string titleKey, string isSelectedPath, IValueConverter selectedColorConverter)
    {
      // Both platforms get the same top padding, and any other platform gets none.
      var tab = new StackLayout
      {
        HorizontalOptions = LayoutOptions.FillAndExpand,
        BackgroundColor = (Color)FindResource("PrimaryBackTitleColor"),
        Padding = ByPlatform(new Thickness(0, 8, 0, 0), new Thickness(0, 8, 0, 0))
      };
      Grid.SetRow(tab, 0);
      Grid.SetColumn(tab, column);
      tab.SetBinding(VisualElement.IsVisibleProperty, new Binding(isVisiblePath));

      var title = new Label
      {
        HorizontalOptions = LayoutOptions.CenterAndExpand,
        FontAttributes = FontAttributes.Bold,
        TextColor = (Color)FindResource("PrimaryTitleColor"),
        FontSize = 18
      };
      title.SetValue(Label.TextProperty, Translate(titleKey));
      tab.Children.Add(title);

      var indicator = new BoxView
      {
        HeightRequest = 4,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        Margin = new Thickness(0, 0)
      };
      // With BoolToPrimaryColorConverter, true gives PrimaryTitleColor and false gives
      // PrimaryBackTitleColor. That is the tab's own background, so an unselected bar blends in.
      indicator.SetBinding(VisualElement.BackgroundColorProperty, new Binding(isSelectedPath, converter: selectedColorConverter));
      tab.Children.Add(indicator);

      return tab;
    }

    /// <summary>
    /// Returns the outer section, whose visibility follows isVisiblePath. The inner white panel
    /// comes back through form so the caller can add its fields there.
    /// </summary>
    private StackLayout CreateSection(string isVisiblePath, string titleKey, out StackLayout form)
    {
      var section = new StackLayout();
      section.SetBinding(VisualElement.IsVisibleProperty, new Binding(isVisiblePath));

      var header = new StackLayout
      {
        Padding = new Thickness(0, 20, 0, 0),
        Spacing = 0
      };
      var title = new Label
      {
        HorizontalOptions = LayoutOptions.Center,
        FontAttributes = FontAttributes.Bold,
        TextColor = (Color)FindResource("PrimaryBackTitleColor"),
        FontSize = 18
      };
      title.SetValue(Label.TextProperty, Translate(titleKey));
      header.Children.Add(title);
      section.Children.Add(header);

      var body = new StackLayout
      {
        Margin = new Thickness(10, 0),
        Spacing = 0,
        VerticalOptions = LayoutOptions.FillAndExpand,
        BackgroundColor = Colors.White
      };
      var separator = new BoxView
      {
        HeightRequest = 5,
        BackgroundColor = (Color)FindResource("PrimaryBackTitleColor"),
        HorizontalOptions = LayoutOptions.FillAndExpand
      };
      body.Children.Add(separator);

      form = new StackLayout
      {
        Padding = new Thickness(20),
        VerticalOptions = LayoutOptions.FillAndExpand,
        BackgroundColor = Colors.White
      };
      body.Children.Add(form);
      section.Children.Add(body);

      return section;
    }

    private static StackLayout CreateFieldContainer(string isValidPath, IValueConverter validationColorConverter)
    {
      var container = new StackLayout
      {
        HorizontalOptions = LayoutOptions.Fill,
        Orientation = StackOrientation.Horizontal,
        Padding = ByPlatform(new Thickness(10), new Thickness(8, 0, 8, 0))
      };
      // A null path skips the binding, so the caller can set a fixed background, as the
      // check-number field does.
      if (isValidPath != null)
        container.SetBinding(VisualElement.BackgroundColorProperty, new Binding(isValidPath, converter: validationColorConverter));
      return container;
    }

    private BorderedEntry CreateEntry()
    {
      var entry = new BorderedEntry
      {
        HorizontalOptions = LayoutOptions.FillAndExpand,
        BackgroundColor = Colors.Transparent,
        FontSize = 14
      };
      // The entry draws no border of its own; the surrounding container's bound background marks
      // validity instead.
      entry.SetValue(BorderedEntry.BorderWithProperty, 0);
      // Every entry, numeric ones included, reports focus to Entries_OnFocused.
      entry.Focused += Entries_OnFocused;
      return entry;
    }

    /// <summary>
    /// Holds the setup shared by the ACH number fields: two-way text binding to textPath, a
    /// translated placeholder, select-all on focus, a numeric keyboard and centered text.
    /// </summary>
    private BorderedEntry CreateNumericEntry(string textPath, string placeholderKey)
    {
      var entry = CreateEntry();
      entry.SetBinding(Entry.TextProperty, new Binding(textPath, BindingMode.TwoWay));
      entry.SetValue(Entry.PlaceholderProperty, Translate(placeholderKey));
      entry.SetValue(BorderedEntry.SelectAllOnFocusProperty, true);
      entry.Keyboard = Keyboard.Numeric;
      entry.HorizontalTextAlignment = TextAlignment.Center;
      return entry;
    }

    private object FindResource(string key)
    {
      // Page resources are checked first, then the application's. A key found in neither, or a
      // null current application, throws KeyNotFoundException.
      if (Resources.TryGetValue(key, out var value))
        return value;
      if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        return value;
      throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }

    private static object Translate(string key)
    {
      // Calls the markup extension directly with a null service provider and returns whatever it
      // yields for the key.
      return new TranslateExtension { Text = key }.ProvideValue(null);
    }

    private static Thickness ByPlatform(Thickness iOS, Thickness android)
    {
      if (DeviceInfo.Platform == DevicePlatform.iOS)
        return iOS;
      if (DeviceInfo.Platform == DevicePlatform.Android)
        return android;
      // Any other platform gets default, a zero Thickness.
      return default;
    }
  }
}
