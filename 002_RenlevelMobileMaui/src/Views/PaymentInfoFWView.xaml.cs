using Renlevel.Mobile.Maui.ViewModels;

namespace Renlevel.Mobile.Maui.Views;

public partial class PaymentInfoFWView
{

    private readonly PaymentInfoFWViewModel _viewModel;
    private int count;
    private string fwResponse;
    private bool keepPolling = true;
    private bool polling;

    public PaymentInfoFWView()
    {
        try
        {
            InitializeComponent();

            _viewModel = (PaymentInfoFWViewModel)BindingContext;
            _viewModel.Navigation = Navigation;
            _viewModel.Page = this;

        }
        catch (Exception)
        {

            throw;
        }
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();

    }

    private async void OnNextClick(object sender, EventArgs e)
    {
        if (_viewModel.Validate())
            await _viewModel.ShowNavigationPage(typeof(PaymentSummaryView)); //Navigate to  new  page
    }
    private void FlywireWebView_Navigated(object sender, WebNavigatedEventArgs e)
    {
        // Runs every 3 seconds until keepPolling is false. Only the first Navigated event starts it, so one
        // timer polls and the summary step runs once.
        if (polling)
            return;
        polling = true;
        Dispatcher.StartTimer(TimeSpan.FromSeconds(3), () =>
        {
            OnPollingTick();
            return keepPolling;
        });

    }
    private async void OnPollingTick()
    {
        count += 1;
        GetFwResponse();
        // Finishes when a response has arrived or after 200 ticks; at 3 seconds per tick that is
        // about 10 minutes. The response is read by a fire-and-forget call, so this tick sees the
        // value stored by an earlier tick.
        if (_viewModel.FWResponse != null || count >= 200)
        {
            // A null response here means the count limit was reached with no result.
            if (_viewModel.FWResponse == null || _viewModel.FWResponse.Status == "CancelledByUser")
            {
                GoBack();
            }
            else if (_viewModel.Validate())
            {
                await _viewModel.OnPaymentSummaryClicked();

                _viewModel.RemoveNavigationPage(this);  //Clear the flywire view
            }

        }

    }

    private void GetFwResponse()
    {
        MainThread.InvokeOnMainThreadAsync(async () =>
        {

            string fwResponsevalue = await FlywireWebView.EvaluateJavaScriptAsync("getFwResponse()");
            if (!String.IsNullOrEmpty(fwResponsevalue))
            {
                // Stops the polling timer once the widget's text gives a response; text that fails
                // to deserialize leaves polling on, so the count limit still leads back.
                var fwResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<Renlevel.Mobile.Model.Model.Payment.FWResponse>(fwResponsevalue);
                if (fwResponse != null)
                {
                    keepPolling = false;
                    _viewModel.FWResponse = fwResponse;
                }
            }

        });

    }

    private async Task GoBack()
    {
        keepPolling = false;
        await _viewModel.ShowNavigationPage(typeof(PaymentMethodView)); //Navigate to  new  page
    }
}
