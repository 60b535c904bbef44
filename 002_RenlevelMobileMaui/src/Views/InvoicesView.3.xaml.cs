namespace Renlevel.Mobile.Maui.Views
{
    using System;
    using CommunityToolkit.Mvvm.Messaging;
    using Helpers;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using Microsoft.Extensions.DependencyInjection;
    using Model.Commerce;
    using MauiCore.Helpers;
    using MauiCore.Messages;
    using Localization;
    using Microsoft.Maui.Layouts;
    using MauiCore.ViewModels;
    using Services;
    using Controls;
    using Renlevel.Mobile.Maui.Views.Invoice;

    public partial class InvoicesView : ContentPage
    {
        public InvoicesViewModel VM
        {
            // The cast throws if BindingContext holds anything other than an InvoicesViewModel.
            get { return (InvoicesViewModel)this.BindingContext; }
            set { this.BindingContext = value; }
        }

        public InvoicesView(InvoicesViewModel viewModel)
        {
            this.InitializeComponent();

            this.VM = viewModel;

            // Only iOS gets the 50-unit top padding. Other platforms keep the default.
            if (Device.RuntimePlatform == Device.iOS)
            {
                this.Padding = new Thickness(0, 50, 0, 0);
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // When creation is not allowed, the toolbar items are left exactly as they are.
            if (this.VM.IsNewCustomerCreationAllowedParam)
            {
                // OnAppearing runs each time the page is shown, so the toolbar is cleared first.
                // Without this, every return to the page would add another "new invoice" button.
                this.ToolbarItems.Clear();
                var addButton = new Microsoft.Maui.Controls.ToolbarItem
                {
                    Text = L10N.INSTANCE.NEW_INVOICE,
                    IconImageSource = Resource.ActionibleIcon,
                    Priority = 0,
                    Order = ToolbarItemOrder.Primary
                };
                addButton.Clicked += this.VM.New_ClickedAsync;
                this.ToolbarItems.Add(addButton);
            }

            // Reloads the list when an AddInvoiceSuccessMessage with this token arrives.
            // RefreshCommand is run with a null parameter.
            MessagingCenter.Subscribe<AddInvoiceSuccessMessage>(this, AddInvoiceSuccessMessage.TOKEN, async (sender) => await this.VM.RefreshCommand.ExecuteAsync(null));
        }

        /// <summary>
        /// Builds one invoice row as a single grid row with fixed column widths: status 20, amount
        /// 45 and due date 35. Adding the grid margins of 15 and 10 gives a row 125 units wide.
        /// </summary>
        private object LoadDataTemplate()
        {
            var statusLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12,
                TextColor = Color.FromRgb(152, 152, 152),
                FontAttributes = FontAttributes.None,
            };
            Grid.SetRow(statusLabel, 0);
            Grid.SetColumn(statusLabel, 0);
            // Bindings name item properties by string. If "Status", "AmountString" or
            // "DueDateString" is renamed, the label shows nothing and no exception is thrown.
            statusLabel.SetBinding(Label.TextProperty, "Status");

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
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Margin = new Thickness(15, 5, 10, 5),
                                    RowDefinitions =
                                    {
                                        new RowDefinition { Height = GridLength.Star },
                                    },
                                    ColumnDefinitions =
                                    {
                                          new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                                          new ColumnDefinition { Width = new GridLength(45, GridUnitType.Absolute) },
                                          new ColumnDefinition { Width = new GridLength(35, GridUnitType.Absolute) }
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
