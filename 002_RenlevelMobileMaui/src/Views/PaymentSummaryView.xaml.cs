using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Enums;

namespace Renlevel.Mobile.Maui.Views;

public partial class PaymentSummaryView : ContentPage
{
    private readonly PaymentSummaryViewModel _viewModel;

    public PaymentSummaryView()
    {
        try
        {
            InitializeComponent();
            // The view model comes from the Locator resource set as BindingContext in XAML, so it
            // must be read after InitializeComponent.
            _viewModel = (PaymentSummaryViewModel)BindingContext;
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

        // Flywire and Pix submit as soon as the page appears, without waiting for the button;
        // OnAppearing can fire again on return to this page, but submit is then already disabled.
        if (_viewModel.EnableSubmit && _viewModel.ProcessorType is PaymentProcessorTypeEnum.Flywire or PaymentProcessorTypeEnum.Pix)
        {
            SubmitPaymentAsync();
        }
    }

    private void Pay_OnClicked(object sender, EventArgs e)
    {
        SubmitPaymentAsync();
    }

    /// <summary>
    /// The Submit button is hidden before the call and never shown again, so each page instance
    /// submits at most once from the button.
    /// </summary>
    private async Task SubmitPaymentAsync()
    {
        _viewModel.EnableSubmit = false;
        _viewModel.IsBusy = true;
        // IsBusy is cleared only after this call returns; an exception here leaves the busy
        // overlay shown.
        _viewModel.PaymentResponse = await _viewModel.SubmitPayment();
        // Verifica se a requisição teve sucesso e se o status da transação é "Aprovado"
        if ((_viewModel.PaymentResponse.Status == System.Net.HttpStatusCode.Created ||
             _viewModel.PaymentResponse.Status == System.Net.HttpStatusCode.OK) &&
            _viewModel.PaymentResponse.TransactionStatus == TransactionStatusEnum.Approved)
        {
            // Buscando a página PaymentMethodView na pilha de navegação
            var paymentMethodView = Navigation.NavigationStack
                .FirstOrDefault(x => x.GetType() == typeof(PaymentMethodView));

            // Remove a página de PaymentInfoView da pilha de navegação
            if (_viewModel.ProcessorType == PaymentProcessorTypeEnum.Flywire)
                _viewModel.RemoveNavigationPage(typeof(PaymentInfoFWView));
            else if (_viewModel.ProcessorType == PaymentProcessorTypeEnum.Pix)
            {
                _viewModel.RemoveNavigationPage(typeof(PaymentInfoPixView));
                _viewModel.RemoveNavigationPage(typeof(PaymentInfoPixCreateUserView));
                _viewModel.RemoveNavigationPage(typeof(PaymentInfoPixQRCodeView));
            }
            else
               _viewModel.RemoveNavigationPage(typeof(PaymentInfoView));

            // The method page is looked up before any removal and its view model cleared before
            // the page itself is removed.
            if (paymentMethodView is PaymentMethodView paymentMethodPage)
                paymentMethodPage.ClearViewModel();
            
            _viewModel.RemoveNavigationPage(typeof(PaymentMethodView));
        }
        else
        {
            // On failure the processor's info pages are still removed, but the method page stays
            // so another method can be chosen.
            if (_viewModel.ProcessorType == PaymentProcessorTypeEnum.Flywire)
                _viewModel.RemoveNavigationPage(typeof(PaymentInfoFWView));
            else if (_viewModel.ProcessorType == PaymentProcessorTypeEnum.Pix)
            {
                _viewModel.RemoveNavigationPage(typeof(PaymentInfoPixView));
                _viewModel.RemoveNavigationPage(typeof(PaymentInfoPixCreateUserView));
                _viewModel.RemoveNavigationPage(typeof(PaymentInfoPixQRCodeView));
            }
        }

        _viewModel.IsBusy = false;
    }
}
