/*
 * Builds the controls for one invoice list row: three grey 12-point labels bound to the row item's
 * Status, AmountString and DueDateString, laid out in a three-column grid inside a vertical stack
 * and wrapped in an ExtendedViewCell. Each call creates new controls, so rows never share label
 * instances, and text appears only once the cell's BindingContext holds an item with those
 * property names.
 */
namespace Renlevel.Mobile.Maui.Views.Invoice
{
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using Controls;

    public class InvoiceRowTemplate
    {
        public InvoicesView root;

        /// <summary>
        /// Builds one invoice row as a single grid row with star column weights: status 20, amount
        /// 45 and due date 35, matching the header that InvoicesView builds.
        /// </summary>
        public object LoadDataTemplate()
        {
            // Status text stays left-aligned in its column, unlike the two end-aligned labels that
            // follow.
            var statusLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12,
                TextColor = Color.FromRgb(152, 152, 152),
                FontAttributes = FontAttributes.None,
            };
            // These attached grid positions take effect when the label is added to the grid built
            // below.
            Grid.SetRow(statusLabel, 0);
            Grid.SetColumn(statusLabel, 0);
            // The path is resolved against the cell's BindingContext at runtime; a missing
            // property leaves the label empty rather than throwing.
            statusLabel.SetBinding(Label.TextProperty, "Status");

            // The 15-unit right margin keeps end-aligned amounts from running into the end-aligned
            // due date in the next column.
            var amountLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 5, 15, 5),
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = 12,
                TextColor = Color.FromRgb(152, 152, 152),
                FontAttributes = FontAttributes.None,
            };
            Grid.SetRow(amountLabel, 0);
            Grid.SetColumn(amountLabel, 1);
            amountLabel.SetBinding(Label.TextProperty, "AmountString");

            var dueDateLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12,
                TextColor = Color.FromRgb(152, 152, 152),
                HorizontalTextAlignment = TextAlignment.End,
                FontAttributes = FontAttributes.None,
            };
            Grid.SetRow(dueDateLabel, 0);
            Grid.SetColumn(dueDateLabel, 2);
            dueDateLabel.SetBinding(Label.TextProperty, "DueDateString");

            // Selection background is set to transparent, so a tapped row keeps its normal look.
            return new ExtendedViewCell()
            {
                SelectedBackgroundColor = Colors.Transparent,
                View = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                             {
                                 new Grid
                                 {
                                    // Star weights sum to 100, so with 300 units left after the 15
                                    // and 10 side margins, status gets 60, amount 135 and due date
                                    // 105.
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Margin = new Thickness(15, 5, 10, 5),
                                    RowDefinitions =
                                    {
                                        new RowDefinition { Height = GridLength.Star },
                                    },
                                    ColumnDefinitions =
                                    {
                                          new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) },
                                          new ColumnDefinition { Width = new GridLength(45, GridUnitType.Star) },
                                          new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) }
                                    },
                                    Children =
                                    {
                                         statusLabel,

                                         amountLabel,

                                         dueDateLabel,
                                    }
                                 }

                             }
                }
            };
        }
    }
}
