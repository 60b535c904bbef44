/*
 * Code-behind for a page that switches between an invoices panel and a payments panel for a chosen
 * policy year, while the view model does the loading. The constructor takes the view model from
 * the BindingContext set in XAML and gives it the page's navigation and the page itself.
 * OnAppearing either reuses policy years that are already loaded or reloads them. The two tab
 * buttons and the year picker disable controls while they await a load. InvoicesShown records
 * which panel is active and decides which list the picker reloads.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Views;

public partial class InvoicesView : ContentPage
{
	private readonly InvoicesViewModel _viewModel;

	public InvoicesView()
	{
		InitializeComponent();

		// Relies on InitializeComponent having set BindingContext to an InvoicesViewModel; a
		// different type makes this cast throw.
		_viewModel = (InvoicesViewModel)BindingContext;
		_viewModel.Navigation = Navigation;
		_viewModel.Page = this;
		_viewModel.VisibleInvoices = true;
		_viewModel.VisiblePayments = false;
		// The payments panel starts fully transparent so the first switch to it can fade in from
		// 0.
		PaymentsSl.Opacity = 0;
		_viewModel.InvoicesShown = true;
	}

	protected override async void OnAppearing()
	{
		base.OnAppearing();
		try
		{
			// Cached years are reused only when some exist, the balance is unpaid and no forced
			// reload is requested; any other case reloads both the years and the invoices.
			if (_viewModel.PolicyYears.Any() && !_viewModel.BalancePaid && !_viewModel.ForceLoading)
			{
				PolicyYearsPicker.ItemsSource = _viewModel.PolicyYears;
				PolicyYearsPicker.SelectedItem = _viewModel.SelectedPolicyYear;
			}
			else
			{
				// These stay disabled while loading; the finally block re-enables them even if a
				// load throws.
				paymentsBtn.IsEnabled = PolicyYearsPicker.IsEnabled = billsBtn.IsEnabled = false;
				_viewModel.VisibleInvoices = true;
				PolicyYearsPicker.IsEnabled = false;
				await _viewModel.LoadPolicyYears();
				PolicyYearsPicker.ItemsSource = _viewModel.PolicyYears;
				PolicyYearsPicker.SelectedItem = _viewModel.SelectedPolicyYear;
				await _viewModel.LoadInvoices();
				PolicyYearsPicker.IsEnabled = true;
			}
		}
		catch (Exception)
		{
			throw;
		}
		finally
		{
			paymentsBtn.IsEnabled = PolicyYearsPicker.IsEnabled = billsBtn.IsEnabled = true;
		}
	}


	private async void BillsBtn_OnClicked(object sender, EventArgs e)
	{
		// Clicking the already active tab does nothing and skips a reload.
		if (_viewModel.InvoicesShown)
			return;

		paymentsBtn.IsEnabled = PolicyYearsPicker.IsEnabled = billsBtn.IsEnabled = false;
		billsBtn.BorderWidth = 0;
		billsBtn.TextColor = Colors.White;
		billsBtn.BackgroundColor = Color.FromArgb("#005498");
		paymentsBtn.TextColor = Color.FromArgb("#005498");
		paymentsBtn.BorderColor = Color.FromArgb("#005498");
		paymentsBtn.BorderWidth = 2;
		paymentsBtn.BackgroundColor = Colors.White;
		// The current panel fades out before the visibility flags flip and the other panel fades
		// in, so the two panels never show together.
		await PaymentsSl.FadeTo(0, 250);
		_viewModel.VisiblePayments = false;
		_viewModel.VisibleInvoices = true;
		await InvoicesSl.FadeTo(1, 250);
		await _viewModel.LoadInvoices();
		_viewModel.InvoicesShown = true;
		paymentsBtn.IsEnabled = PolicyYearsPicker.IsEnabled = billsBtn.IsEnabled = true;
	}

	private async void PaymentsBtn_OnClicked(object sender, EventArgs e)
	{
		if (!_viewModel.InvoicesShown)
			return;

		paymentsBtn.IsEnabled = PolicyYearsPicker.IsEnabled = billsBtn.IsEnabled = false;
		paymentsBtn.BorderWidth = 0;
		paymentsBtn.TextColor = Colors.White;
		paymentsBtn.BackgroundColor = Color.FromArgb("#005498");
		billsBtn.TextColor = Color.FromArgb("#005498");
		billsBtn.BorderColor = Color.FromArgb("#005498");
		billsBtn.BorderWidth = 2;
		billsBtn.BackgroundColor = Colors.White;
		await InvoicesSl.FadeTo(0, 250);
		_viewModel.VisibleInvoices = false;
		_viewModel.VisiblePayments = true;
		await PaymentsSl.FadeTo(1, 250);
		await _viewModel.LoadPayments();
		_viewModel.InvoicesShown = false;
		paymentsBtn.IsEnabled = PolicyYearsPicker.IsEnabled = billsBtn.IsEnabled = true;
	}

	private async void PolicyYearsPicker_SelectedIndexChanged(object sender,
		EventArgs e)
	{
		// Guards against the event firing before the constructor has assigned the view model.
		if (_viewModel == null)
			return;

		// The as-cast yields null when the selection is cleared.
		_viewModel.SelectedPolicyYear = PolicyYearsPicker.SelectedItem as PolicyYear;
		PolicyYearsPicker.IsEnabled = false;
		
		if(_viewModel.InvoicesShown)
			await _viewModel.LoadInvoices();
		else
			await _viewModel.LoadPayments();

		PolicyYearsPicker.IsEnabled = true;
	}

	private void MakePayment_OnClicked(object sender, EventArgs e)
	{
		_viewModel.ShowPayment();
	}

	private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
	{
		// Clearing the selection at once lets the same row be tapped again.
		if (sender is ListView listView)
			listView.SelectedItem = null;
	}
}
