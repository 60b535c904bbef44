/*
 * Builds the list cell for one invoice payment and returns it as an ExtendedViewCell. The cell
 * holds a one-row grid of three grey 12-point labels, bound to PaymentMethod, AmountString and
 * PaymentDateString, wrapped in a horizontal StackLayout. The bindings name no source, so each
 * label reads the payment item the list assigns as the cell's BindingContext.
 */
using Renlevel.Mobile.Maui.Controls;
using Microsoft.Maui.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;

namespace Renlevel.Mobile.Maui.Views.Invoice
{
    public class PaymentRowTemplate
    {
        public InvoicesView root;

        /// <summary>
        /// Builds one payment row; called for each cell the list creates, so every row gets its own
        /// grid and labels, bound to that row's payment item.
        /// </summary>
        public object LoadDataTemplate()
        {
            Grid grid = new Grid();
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            grid.Margin = new Thickness(15, 5, 10, 5);

            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Star widths of 40, 30 and 30 split the grid's width in those proportions: a
            // 300-point-wide grid gives columns of 120, 90 and 90.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });

            Label paymentMethodLabel = new Label { VerticalOptions = LayoutOptions.Center, FontSize = 12, TextColor = Color.FromRgb(152, 152, 152), FontAttributes = FontAttributes.None };
            Grid.SetRow(paymentMethodLabel, 0);
            Grid.SetColumn(paymentMethodLabel, 0);
            paymentMethodLabel.SetBinding(Label.TextProperty, new Binding("PaymentMethod"));
            grid.Children.Add(paymentMethodLabel);

            // The amount is right-aligned and has a 15-point right margin, which keeps it clear of
            // the date column that follows.
            Label amountLabel = new Label { VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 5, 15, 5), HorizontalTextAlignment = TextAlignment.End, FontSize = 12, TextColor = Color.FromRgb(152, 152, 152), FontAttributes = FontAttributes.None };
            Grid.SetRow(amountLabel, 0);
            Grid.SetColumn(amountLabel, 1);
            amountLabel.SetBinding(Label.TextProperty, new Binding("AmountString"));
            grid.Children.Add(amountLabel);

            Label paymentDateLabel = new Label { VerticalOptions = LayoutOptions.Center, FontSize = 12, TextColor = Color.FromRgb(152, 152, 152), HorizontalTextAlignment = TextAlignment.End, FontAttributes = FontAttributes.None };
            Grid.SetRow(paymentDateLabel, 0);
            Grid.SetColumn(paymentDateLabel, 2);
            paymentDateLabel.SetBinding(Label.TextProperty, new Binding("PaymentDateString"));
            grid.Children.Add(paymentDateLabel);

            // With FillAndExpand on both the wrapper and the grid, the three columns share the
            // cell's full width.
            StackLayout stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            stackLayout.Children.Add(grid);

            // A transparent selected colour means selecting a row adds no highlight colour of its
            // own.
            return new ExtendedViewCell
            {
                SelectedBackgroundColor = Colors.Transparent,
                View = stackLayout,
            };
        }
    }
}
