using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Renlevel.Mobile.Maui.Helpers;

namespace Renlevel.Mobile.Maui.Controls;

/// <summary>
/// Bottom bar of shortcuts. Each button runs the page view model's ToolBarTapCommand with its
/// name ("IdCard", "Contact", "Settings", "Language"); the ID card button shows only while
/// IdCardAvailable is true.
/// </summary>
public class BottomToolBarControl : ContentView
{
    public BottomToolBarControl()
    {
        var bar = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition() },
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        bar.SetDynamicResource(BackgroundColorProperty, "PrimaryBackTitleColor");

        var idCard = CreateButton("IdCard");
        idCard.SetBinding(IsVisibleProperty, new Binding("IdCardAvailable"));
        bar.Add(idCard, 0, 0);
        bar.Add(CreateButton("Contact"), 1, 0);
        bar.Add(CreateButton("Settings"), 2, 0);
        bar.Add(CreateButton("Language"), 3, 0);

        Content = bar;
    }

    private static Button CreateButton(string name)
    {
        var button = new Button
        {
            Text = new TranslateExtension { Text = name }.ProvideValue(null)?.ToString(),
            CommandParameter = name,
            FontSize = 12,
            CornerRadius = 0,
            BackgroundColor = Colors.Transparent,
            TextColor = Colors.White
        };
        button.SetBinding(Button.CommandProperty, new Binding("ToolBarTapCommand"));
        return button;
    }
}
