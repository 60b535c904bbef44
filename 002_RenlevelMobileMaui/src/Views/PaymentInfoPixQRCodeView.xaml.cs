/*
 * Shows a Pix QR code payment page and, while it is visible, runs a one-second UI timer that
 * counts down, polls the payment status through the view model every fifth tick and reacts once a
 * status arrives. The view model comes from the XAML binding context and receives this page's
 * navigation and the payment model. The _countdown field is a generation number shared by the page
 * events and every timer callback, so callbacks from an earlier appearance stop acting.
 */
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Views;

public partial class PaymentInfoPixQRCodeView : ContentPage
{
    private readonly PaymentInfoPixQRCodeViewModel _viewModel;
    private BZPixModel _bZPixModel = null;
    /// <summary>
    /// Incremented on every appearance and disappearance; a callback acts only while its captured
    /// value still equals this field.
    /// </summary>
    private int _countdown;
    public PaymentInfoPixQRCodeView(BZPixModel bZPixModel)
	{
        try
        {
            InitializeComponent();
            // The cast throws if the XAML binding context is not a PaymentInfoPixQRCodeViewModel.
            _viewModel = (PaymentInfoPixQRCodeViewModel)BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;
            // Clearing comes before the assignment, so the new payment model is not wiped by
            // CleanData.
            _viewModel.CleanData();
            _viewModel.BZPixModel = bZPixModel;
        }
        catch (Exception e)
        {
            throw;
        }

       
    }

    /// <summary>
    /// Each time the page appears, it starts a new 15-minute countdown from the beginning; the
    /// countdown of an earlier appearance stops when the page disappears.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            _viewModel.IsBusy = true;
            PixStatusLabel.IsVisible = false;
            

            TimeSpan remainingTime = TimeSpan.Zero;
            TimeSpan initialTime = TimeSpan.FromMinutes(15);
            int cont = 1;
            // Each callback of this appearance, including the delayed pops, captures this value.
            int countdown = ++_countdown;

            remainingTime = initialTime;
            TimerLabel.Text = remainingTime.ToString(@"hh\:mm\:ss"); // Atualiza o rótulo imediatamente

            Dispatcher.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                // Returning false from a Dispatcher timer callback stops that timer.
                if (countdown != _countdown)
                    return false;
                remainingTime = remainingTime.Subtract(TimeSpan.FromSeconds(1));
                TimerLabel.Text = remainingTime.ToString(@"hh\:mm\:ss");

                // Starting at 15 minutes (900 seconds), the 900th tick shows 00:00:00 and the
                // timer ends.
                if (remainingTime <= TimeSpan.Zero)
                {
                 
                    return false; // Para o timer
                }

                // cont starts at 1 and rises once per tick, so polling happens on ticks 5, 10, 15
                // and so on, roughly every five seconds.
                if (cont % 5 == 0)
                {
                    // A missing status or one carrying an exception message is fetched again.
                    if (_viewModel.BZPixStatusModel == null || !string.IsNullOrEmpty(_viewModel.BZPixStatusModel.ExceptionMessage))
                    {
                        _viewModel.GetPixStatus();
                    }
                    else if (!string.IsNullOrEmpty(_viewModel.BZPixStatusModel.ExceptionMessage) || string.IsNullOrEmpty(_viewModel.BZPixStatusModel?.PixStatus))
                    {
                        _viewModel.GetPixStatus();
                    }
                    else
                    {
                        // With a status present, zeroing the time lets the next tick pass the <=
                        // Zero check and stop the timer, so no further polling happens.
                        remainingTime = TimeSpan.Zero;
                        switch (_viewModel.BZPixStatusModel.PixStatus)
                        {
                            case "paid":
                                _viewModel.ShowNavigationPage(typeof(PaymentSummaryView));
                                break;
                            case "expired":
                                PixStatusLabel.IsVisible = true;
                                PixStatusLabel.Text = Localization.Strings.SessionExpired;
                                // The page is popped after ten seconds, but only if it has not
                                // disappeared and reappeared in the meantime.
                                Dispatcher.StartTimer(TimeSpan.FromSeconds(10), () =>
                                {
                                    if (countdown == _countdown)
                                        _viewModel.Navigation.PopAsync(true);
                                    return false;
                                });
                                break;
                            case "amount_mismatch":
                                PixStatusLabel.IsVisible = true;
                                PixStatusLabel.Text = Localization.Strings.AmountMismatch;
                                Dispatcher.StartTimer(TimeSpan.FromSeconds(10), () =>
                                {
                                    if (countdown == _countdown)
                                        _viewModel.Navigation.PopAsync(true);
                                    return false;
                                });
                                break;
                            case "doc_mismatch":
                                PixStatusLabel.IsVisible = true;
                                PixStatusLabel.Text = Localization.Strings.DocMismatch;
                                Dispatcher.StartTimer(TimeSpan.FromSeconds(10), () =>
                                {
                                    if (countdown == _countdown)
                                        _viewModel.Navigation.PopAsync(true);
                                    return false;
                                });
                                break;
                            case "pending":
                                PixStatusLabel.IsVisible = true;
                                PixStatusLabel.Text = Localization.Strings.PendingBZ;
                                Dispatcher.StartTimer(TimeSpan.FromSeconds(10), () =>
                                {
                                    if (countdown == _countdown)
                                        _viewModel.Navigation.PopAsync(true);
                                    return false;
                                });
                                break;
                            default:
                                PixStatusLabel.IsVisible = true;
                                // Any status not matched above is shown as its raw text.
                                PixStatusLabel.Text = "Status: " + _viewModel.BZPixStatusModel.PixStatus;
                                Dispatcher.StartTimer(TimeSpan.FromSeconds(10), () =>
                                {
                                    if (countdown == _countdown)
                                        _viewModel.Navigation.PopAsync(true);
                                    return false;
                                });
                                break;
                        }
                    }
                }

                cont++;
                return true; // Continua o timer
            });

            // The busy flag covers only the setup; the timer keeps running after it is cleared.
            _viewModel.IsBusy = false;
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
            throw;
        }

    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Advancing the generation makes every pending callback from the last appearance return
        // without acting.
        _countdown++;
    }

    private void ShareBtn_Clicked(object sender, EventArgs e)
    {
        // The busy flag is set only for the duration of the synchronous share call.
        _viewModel.IsBusy = true;
        _viewModel.ShareText();
        _viewModel.IsBusy = false;
    }

    private void CopyCodeBtn_Clicked(object sender, EventArgs e)
    {
        // The busy flag is set only for the duration of the synchronous clipboard call.
        _viewModel.IsBusy = true;
        _viewModel.ClipboardText();
        _viewModel.IsBusy = false;
    }
}
