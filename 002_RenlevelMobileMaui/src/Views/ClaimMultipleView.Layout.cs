using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Maui.Helpers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Xaml.Internals;
using Microsoft.Maui.Layouts;

namespace Renlevel.Mobile.Maui.Views;

public partial class ClaimMultipleView : ContentPage
{
    private StackLayout MainContainer;
    private Picker MembersPicker;
    private StackLayout DateOfServiceStack;
    private DatePicker DateOfServicePicker;
    private StackLayout BankInformationStack;
    private CheckBox ApplyToPremium;
    private StackLayout NoBankInformationStack;
    private Button InvoicesBtn;
    private StackLayout InvoiceFileStack;
    private Image InvoicesRemoveFileBtn;
    private Button MedicalRecordBtn;
    private StackLayout MedicalRecordFileStack;
    private Image MedicalRecordRemoveFileBtn;
    private Button SaveClaimBtn;

    /// <summary>
    /// Builds the form top to bottom: claimant, date of service, bank details, bills, medical
    /// records, comments and submit. Every style and colour is looked up at construction, so a
    /// missing key throws before the page shows.
    /// </summary>
    private void InitializeComponent()
    {
        BackgroundColor = (Color)Resource("AlternativePageBackgroundColor");
        SetBinding(BindingContextProperty, new Binding("ClaimMultipleViewModel", source: Resource("Locator")));
        Title = Translate("Claims");

        var content = new StackLayout
        {
            BackgroundColor = Colors.White,
            Margin = new Thickness(10, 10),
            Spacing = 0,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        content.Children.Add(new BoxView
        {
            HeightRequest = 5,
            BackgroundColor = (Color)Resource("PrimaryBackTitleColor"),
            HorizontalOptions = LayoutOptions.Fill
        });

        content.Children.Add(new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(25, 15, 25, 0),
            Children = { CreateLabel(Translate("Claimant"), "LabelStyleText") }
        });

        MembersPicker = new Picker
        {
            Title = Translate("PickMember"),
            TextColor = new Color(0.4f, 0.4f, 0.4f, 1f),
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = Colors.White,
            TitleColor = (Color)Resource("PrimaryBackTitleColor"),
            Margin = new Thickness(25, 0, 25, 20),
            ItemDisplayBinding = new Binding("FullName")
        };
        MembersPicker.SetBinding(BindingContextProperty, new Binding("ClaimMultipleViewModel", source: Resource("Locator")));
        MembersPicker.SelectedIndexChanged += MembersPicker_SelectedIndexChanged;
        content.Children.Add(MembersPicker);

        var dateOfServiceLabel = CreateLabel(Translate("DateofService"), "LabelStyleText");
        dateOfServiceLabel.Margin = new Thickness(25, 10, 25, 0);

        DateOfServicePicker = new DatePicker
        {
            FontSize = 14,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(25, 0, 25, 0)
        };
        DateOfServicePicker.SetBinding(DatePicker.DateProperty, new Binding("DateOfServiceDate", BindingMode.TwoWay));
        DateOfServicePicker.SetBinding(DatePicker.MaximumDateProperty, new Binding("MaxDate"));

        DateOfServiceStack = new StackLayout
        {
            Children = { dateOfServiceLabel, DateOfServicePicker }
        };
        content.Children.Add(DateOfServiceStack);

        content.Children.Add(new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness(25, 10, 25, 0),
            Children = { CreateLabel(Translate("BankInformationForReimbursements"), "LabelStyleText", LayoutOptions.Start, LayoutOptions.Center) }
        });

        ApplyToPremium = new CheckBox
        {
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center
        };
        ApplyToPremium.CheckedChanged += ApplyToPremium_CheckedChanged;

        BankInformationStack = new StackLayout();
        BankInformationStack.Children.Add(CreateBankInfoRow(CreateBoundLabel("DefaultPaymentMethod.NameLocalizable")));
        BankInformationStack.Children.Add(CreateBankInfoRow(
            CreateBoundLabel("DefaultPaymentMethod.AccountNumber"),
            CreateBoundLabel("DefaultPaymentMethod.BankName")));
        BankInformationStack.Children.Add(CreateBankInfoRow(CreateBoundLabel("DefaultPaymentMethod.Beneficiary")));
        BankInformationStack.Children.Add(CreateBankInfoRow(
            ApplyToPremium,
            CreateLabel(Translate("ApplyToPremium"), "LabelStyle", LayoutOptions.Start, LayoutOptions.Center)));
        content.Children.Add(BankInformationStack);

        var portalLabel = new Label
        {
            Text = Translate("VisitOurPortal"),
            FontSize = 14,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(25, 5, 25, 0),
            HorizontalOptions = LayoutOptions.Start,
            Style = (Style)Resource("HyperLinkStyle")
        };
        var portalTap = new TapGestureRecognizer();
        portalTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("PortalCommand"));
        portalLabel.GestureRecognizers.Add(portalTap);

        NoBankInformationStack = new StackLayout
        {
            Children = { portalLabel }
        };
        content.Children.Add(NoBankInformationStack);

        content.Children.Add(new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness(25, 15, 25, 0),
            Children =
            {
                CreateLabel(Translate("Bills"), "LabelStyleText", LayoutOptions.Start, LayoutOptions.Center),
                CreateLabel(" *", "LabelStyleText", LayoutOptions.Start, LayoutOptions.Center)
            }
        });

        content.Children.Add(new StackLayout
        {
            Margin = new Thickness(25, 5, 25, 0),
            Children = { CreateLabel(Translate("BillsText"), "LabelStyle") }
        });

        InvoicesBtn = CreateSelectFilesButton(InvoicesBtn_Clicked);
        InvoicesRemoveFileBtn = CreateRemoveFileImage(InvoicesRemoveFileBtn_Tapped);
        InvoiceFileStack = CreateFileStack(Translate("Bills"), InvoicesRemoveFileBtn);

        content.Children.Add(new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0),
            Children = { InvoicesBtn, InvoiceFileStack }
        });

        content.Children.Add(new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness(25, 15, 25, 0),
            Children = { CreateLabel(Translate("MedicalRecords"), "LabelStyleText", LayoutOptions.Start, LayoutOptions.Center) }
        });

        content.Children.Add(new StackLayout
        {
            Margin = new Thickness(25, 5, 25, 0),
            Children = { CreateLabel(Translate("MedicalRecordsText"), "LabelStyle") }
        });

        MedicalRecordBtn = CreateSelectFilesButton(MedicalRecordBtn_Clicked);
        MedicalRecordRemoveFileBtn = CreateRemoveFileImage(MedicalRecordRemoveFileBtn_Tapped);
        MedicalRecordFileStack = CreateFileStack(Translate("MedicalRecords"), MedicalRecordRemoveFileBtn);

        content.Children.Add(new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0),
            Children = { MedicalRecordBtn, MedicalRecordFileStack }
        });

        content.Children.Add(new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness(25, 15, 25, 0),
            Children = { CreateLabel(Translate("Comments"), "LabelStyleText") }
        });

        var commentsEditor = new Editor
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HeightRequest = 100,
            FontSize = 14
        };
        commentsEditor.SetBinding(Editor.TextProperty, new Binding("Comments"));

        content.Children.Add(new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness(25, 0, 25, 0),
            Children = { commentsEditor }
        });

        SaveClaimBtn = new Button
        {
            FontSize = 14,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            CornerRadius = 0,
            HeightRequest = 35,
            BackgroundColor = (Color)Resource("PrimaryBackTitleColor"),
            TextColor = Colors.White,
            Text = Translate("SubmitClaim")
        };
        SaveClaimBtn.Clicked += SaveClaimBtn_Clicked;

        var saveGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnSpacing = 0,
            RowDefinitions = { new RowDefinition(GridLength.Star) },
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star) }
        };
        saveGrid.Add(SaveClaimBtn, 0, 0);

        content.Children.Add(new StackLayout
        {
            VerticalOptions = LayoutOptions.Fill,
            Children =
            {
                new StackLayout
                {
                    Margin = new Thickness(25, 20, 25, 15),
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Fill,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center,
                    Children = { saveGrid }
                }
            }
        });

        MainContainer = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Children =
            {
                new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new ScrollView
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Content = new StackLayout
                            {
                                VerticalOptions = LayoutOptions.Fill,
                                Children = { content }
                            }
                        }
                    }
                }
            }
        };

        var busyIndicator = new ActivityIndicator
        {
            Color = new Color(0f, 0f, 0f, 0.5019608f)
        };
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
        AbsoluteLayout.SetLayoutBounds(busyIndicator, new Rect(0.5, 0.5, -1, -1));
        AbsoluteLayout.SetLayoutFlags(busyIndicator, AbsoluteLayoutFlags.PositionProportional);

        var busyLayout = new AbsoluteLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Children = { busyIndicator }
        };
        busyLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));

        var mainGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(10))
            }
        };
        mainGrid.Add(MainContainer, 0, 0);
        mainGrid.Children.Add(busyLayout);

        Content = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Children = { mainGrid }
        };
    }

    private static object Resource(string key)
    {
        // The indexer throws for a missing key, and the ! assumes an application exists. Unlike
        // ClaimDetailView, page resources are never searched.
        return Application.Current!.Resources[key];
    }

    private static string Translate(string key)
    {
        // Passes an empty XamlServiceProvider rather than null, and yields null if the extension
        // returns null.
        return new TranslateExtension { Text = key }.ProvideValue(new XamlServiceProvider())?.ToString();
    }

    /// <summary>
    /// The options are applied only when given; otherwise the style or the Label defaults decide
    /// placement.
    /// </summary>
    private static Label CreateLabel(string text, string styleKey, LayoutOptions? horizontalOptions = null, LayoutOptions? verticalOptions = null)
    {
        var label = new Label
        {
            Text = text,
            Style = (Style)Resource(styleKey)
        };

        if (horizontalOptions.HasValue)
            label.HorizontalOptions = horizontalOptions.Value;

        if (verticalOptions.HasValue)
            label.VerticalOptions = verticalOptions.Value;

        return label;
    }

    private static Label CreateBoundLabel(string path)
    {
        var label = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            Style = (Style)Resource("LabelStyle"),
            HorizontalOptions = LayoutOptions.Start
        };
        // The path is relative to the inherited BindingContext; for example,
        // "DefaultPaymentMethod.BankName" reads BankName from the view model's
        // DefaultPaymentMethod.
        label.SetBinding(Label.TextProperty, new Binding(path));
        return label;
    }

    /// <summary>
    /// With params, one row can hold one or two views laid out side by side with a shared 25-unit
    /// side margin.
    /// </summary>
    private static StackLayout CreateBankInfoRow(params View[] children)
    {
        var row = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness(25, 5, 25, 0)
        };

        foreach (var child in children)
            row.Children.Add(child);

        return row;
    }

    private static Button CreateSelectFilesButton(EventHandler clicked)
    {
        var button = new Button
        {
            FontSize = 12,
            FontAttributes = FontAttributes.Bold,
            Margin = new Thickness(25, 10, 0, 0),
            Padding = new Thickness(5),
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Start,
            CornerRadius = 0,
            BackgroundColor = (Color)Resource("PrimaryBackTitleColor"),
            TextColor = Colors.White,
            HeightRequest = 35,
            Text = Translate("SelectFiles")
        };
        button.Clicked += clicked;
        return button;
    }

    private static Image CreateRemoveFileImage(EventHandler<TappedEventArgs> tapped)
    {
        var image = new Image
        {
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 15,
            WidthRequest = 15,
            Margin = new Thickness(5),
            HorizontalOptions = LayoutOptions.End
        };
        // "ImageSource" resolves against the page's BindingContext, so both remove icons bind to
        // the same value.
        image.SetBinding(Image.SourceProperty, new Binding("ImageSource"));

        var tap = new TapGestureRecognizer();
        tap.Tapped += tapped;
        image.GestureRecognizers.Add(tap);

        return image;
    }

    private static StackLayout CreateFileStack(string text, Image removeFileButton)
    {
        // EndAndExpand pushes the caption and remove icon to the right of the select button in the
        // same row.
        return new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            Margin = new Thickness(0, 5, 25, 0),
            Children =
            {
                new Label
                {
                    Text = text,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)Resource("LabelStyleText"),
                    HorizontalOptions = LayoutOptions.End
                },
                removeFileButton
            }
        };
    }
}
