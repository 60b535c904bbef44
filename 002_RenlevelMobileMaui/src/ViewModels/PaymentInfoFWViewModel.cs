/*
 * Builds a payment page URL for the current payment, then turns the page's reply into the payment
 * method stored on the shared payment service. Url combines account data from IAccountInfoService
 * with the amount, type and card-storage choice from IPaymentInfoService. The reply is assigned to
 * FWResponse, and Validate accepts it only when it contains a Response. Only then does Validate
 * call SummarizeInfo, which sets the method type, processor and PaymentMethod fields and saves the
 * reply on the service. OnPaymentSummaryClicked then opens the summary page.
 */
using Newtonsoft.Json;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Utility;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Views;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.Payment;
using System;
using System.Globalization;
using System.Web;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class PaymentInfoFWViewModel : BaseViewModel
    {
        #region Variables
        private IAccountInfoService _accountInfoService;
        private readonly IPaymentInfoService _paymentInfoService;
        private readonly UrlConstants _urlConstants;
        private bool _loading;
        #endregion

        #region Propiedades
        /// <summary>
        /// Computed on every read, so it always reflects the services' current values. The
        /// HttpUtility collection URL-encodes keys and values when converted to a string and keeps
        /// insertion order, which gives base?Issuer=...&amp;PaymentType=...
        /// </summary>
        public string Url
        {
            get
            {
                var queryString = HttpUtility.ParseQueryString(string.Empty);
                queryString.Add("Issuer", _accountInfoService.Issuer.ToString());
                // Sends the enum's numeric value, not its name.
                queryString.Add("PaymentType", ((int)_paymentInfoService.PaymentType).ToString());
                if (_paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.ACH ||
                    _paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.CreditCard)
                {
                    // PaymentMethodId is sent only for ACH and credit card; for other
                    // method types the page receives no method id.
                    queryString.Add("PaymentMethodId", ((int)_paymentInfoService.PaymentMethodType).ToString());
                }
                queryString.Add("PolicyNumber", _accountInfoService.PolicyNumber);
                queryString.Add("LanguageCode", _accountInfoService.ApplicationLanguageCode);
                // Always two decimals with a dot separator, whatever the device culture, e.g.
                // 1234.5 becomes 1234.50.
                queryString.Add("Amount", _paymentInfoService.Amount.ToString("F2", CultureInfo.InvariantCulture));
                queryString.Add("InvoiceNumber", _accountInfoService.PaymentBalanceInvoice);

                queryString.Add("User", _accountInfoService.UserName);
                if (_paymentInfoService.StoreCard)
                {
                    // Added only when the card is to be stored; otherwise the parameter is absent
                    // from the query.
                    queryString.Add("ActionType", "CreateToken");
                }
                return $"{_urlConstants.FW_PaymentBDAPIUrl}?{queryString}";
            }
        }
        public bool Loading
        {
            get => _loading;
            set
            {
                _loading = value;
                OnPropertyChanged(nameof(Loading));
            }
        }
        public FWResponse FWResponse
        {
            get => _fwResponse;
            set
            {
                _fwResponse = value;
                OnPropertyChanged(nameof(FWResponse));
            }
        }
        #endregion

        #region Constructor
        public PaymentInfoFWViewModel(
            IDialogService dialogService,
            IAccountInfoService accountInfoService,
            IPaymentInfoService paymentInfoService,
            IOrientationService orientationService,
            IServiceProvider serviceProvider) :
        base(dialogService, accountInfoService, orientationService, serviceProvider)
        {
            _accountInfoService = accountInfoService;
            _paymentInfoService = paymentInfoService;
            // SummarizeInfo writes into PaymentMethod without a null check, so an empty token
            // model is created here when none exists yet.
            if (_paymentInfoService.PaymentMethod == null)
            {
                _paymentInfoService.PaymentMethod = new PaymentTokenModel();
            }

            // UrlConstants is built from the account service; its FW_PaymentBDAPIUrl is the base
            // that Url appends the query to.
            _urlConstants = new UrlConstants(accountInfoService);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Returns true only when both FWResponse and its Response are set. A false result leaves
        /// the payment service untouched, because SummarizeInfo runs only on success.
        /// </summary>
        public bool Validate()
        {
            bool isValid = false;
            if (FWResponse is not null)
            {
                isValid = FWResponse.Response is not null;
            }
            if (isValid)
            {
                SummarizeInfo();
            }
            return isValid;
        }
        #endregion

        #region Data
        private FWResponse _fwResponse;

        private void SummarizeInfo()
        {
            // The country code is decided before the method type is reset below. ACH or card
            // payments selected beforehand are labelled US, whatever the policy owner's country
            // is.
            string ownerCountryCode = _paymentInfoService.PolicyDetails.OwnerCountryCode;
            if (_paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.ACH ||
                _paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.CreditCard)
            {
                ownerCountryCode = "US";
            }

            // Starts from None, so a reply method that is not recognised leaves the type as None.
            // The checks run in order: the ACH flag or direct_debit gives ACH, bank_transfer gives
            // PIX, and card or recurring gives CreditCard.
            _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.None;
            _paymentInfoService.ProcessorType = PaymentProcessorTypeEnum.Flywire;
            FWResponse response = FWResponse;
            FWPaymentResponse paymentResponse = response?.Response;
            if (_paymentInfoService.ACH || paymentResponse?.PaymentMethod == "direct_debit")
            {
                _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.ACH;
            }
            else if (paymentResponse?.PaymentMethod == "bank_transfer")
            {
                _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.PIX;
            }
            else if (paymentResponse?.PaymentMethod == "card" || paymentResponse?.PaymentMethod == "recurring")
            {
                _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.CreditCard;
            }

            _paymentInfoService.PaymentMethod.AccountName = _accountInfoService.MemberFullName;
            _paymentInfoService.PaymentMethod.AccountInfo1 = _paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.CreditCard ? paymentResponse?.Last4Digits : null;
            // Card payments get the card type, or Card when none is given. Other methods get
            // method/country, e.g. direct_debit after an earlier ACH selection gives
            // direct_debit/US, and a missing reply gives /US.
            _paymentInfoService.PaymentMethod.AccountInfo2 = _paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.CreditCard ? paymentResponse?.CardType ?? "Card" : paymentResponse?.PaymentMethod + "/" + ownerCountryCode;
            // The month is left-padded and combined with the year before parsing, so month 3 with
            // a four-digit year YYYY becomes 03YYYY and is stored as 03 plus the year's last two
            // digits. ParseExact throws unless the year has four digits, and a missing month or
            // year stores null.
            _paymentInfoService.PaymentMethod.AccountInfo3 = _paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.CreditCard ?
                (!string.IsNullOrEmpty(paymentResponse?.ExpirationMonth) && !string.IsNullOrEmpty(paymentResponse?.ExpirationYear) ? DateTime.ParseExact(paymentResponse?.ExpirationMonth?.PadLeft(2, '0') + paymentResponse?.ExpirationYear, "MMyyyy", CultureInfo.InvariantCulture).ToString("MMyy") : null) : null;
            _paymentInfoService.PaymentMethod.Token = paymentResponse?.Token;
            _paymentInfoService.PaymentMethod.CheckNumber = string.Empty;

            if (_paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.PIX && paymentResponse != null)
            {
                // The keys are set through the indexer, so running this again on the same ExtraInfo
                // replaces the earlier values.
                _paymentInfoService.PaymentMethod.ExtraInfo["BankTransferDueDate"] = paymentResponse?.BankTransferDueDate.ToString("dd/MM/yyyy");
            }
            else if (_paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.CreditCard)
            {
                // The payer amount and currency are stored only when a currency is present; the
                // amount is formatted with the current culture.
                if (!string.IsNullOrEmpty(paymentResponse?.PayerAmountCurrency))
                {
                    _paymentInfoService.PaymentMethod.ExtraInfo["PayerAmount"] = paymentResponse?.PayerAmount.ToString();
                    _paymentInfoService.PaymentMethod.ExtraInfo["PayerAmountCurrency"] = paymentResponse?.PayerAmountCurrency;
                }
            }

            // A null reply leaves any earlier Response on the service in place.
            if (response != null)
            {
                _paymentInfoService.Response = response;
            }
        }

        #endregion

        public async Task OnPaymentSummaryClicked()
        {
            try
            {
                // Does nothing when no navigation is attached to the view model.
                if (Navigation != null)
                    await Navigation.PushAsync(new PaymentSummaryView());
            }
            catch (Exception ex)
            {
                // Errors are shown as an alert that joins the exception message and, when present,
                // the inner message.
                await DialogService.ShowAlertAsync(ex.Message + "; " + (ex.InnerException?.Message ?? string.Empty), "Error", Strings.Ok);
            }
        }
    }
}
