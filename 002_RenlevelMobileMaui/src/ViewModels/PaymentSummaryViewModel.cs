/*
 * Drives the payment summary screen: it builds the title, logo and description of the chosen
 * payment method from the state in IPaymentInfoService, submits the payment, and turns the outcome
 * into three display flags (approved, pending, rejected) of which at most one is ever true.
 * SubmitPayment confirms the eligibility address when needed and may look up a country from the
 * card prefix. It then tokenizes a new card and branches on the processor: Flywire either marks a
 * bank transfer pending, processes ACH directly, or submits and then polls through
 * CheckTransaction, while other processors submit once. IPaymentInfoService.Response holds the
 * interim processor response that SubmitPayment and CheckTransaction read and replace. It is
 * cleared once a submission finishes or fails. A Created and Approved result can save a card token
 * and refreshes the balances held by the account service.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.Payment;
using System.Globalization;
using System.Net;

namespace Renlevel.Mobile.Maui.ViewModels
{
    /// <summary>
    /// ViewModel for the PaymentSummaryPage that handles payment submission and processing
    /// </summary>
    public class PaymentSummaryViewModel : BaseViewModel
    {
        /// <summary>
        /// Services come from the constructor; the payment info service holds the selected method,
        /// amount, processor and interim processor response that this view model reads and also
        /// writes back.
        /// </summary>
        private IDialogService _dialogService;
        private IAccountInfoService _accountInfoService;
        private readonly IPaymentDataService _paymentDataService;
        private IPaymentInfoService _paymentInfoService;
        private IPolicyDataService _policyDataService;
        private IServiceProvider _serviceProvider;

        // Private fields for property values
        private bool _loading;
        /// <summary>
        /// Copied from the payment info service once, in the constructor; SubmitPayment reads the
        /// amount from the service directly, not from this field.
        /// </summary>
        private decimal _paymentAmount;
        private string _paymentMethod;
        /// <summary>
        /// Starts true and is set back to true whenever PaymentResponse is cleared to null.
        /// </summary>
        private bool _enableSubmit = true;
        private PaymentResponse _paymentResponse;
        private bool _enablePaymentResponse;
        /// <summary>
        /// These three flags are kept mutually exclusive by their setters; all three may be false
        /// at once.
        /// </summary>
        private bool _transactionApproved;
        private bool _transactionPending;
        private bool _transactionRejected;
        /// <summary>
        /// Culture passed to every resource lookup for localized labels and failure reasons; set
        /// once in the constructor.
        /// </summary>
        private CultureInfo _cultureInfo;

        // Internal state variables
        bool flag;
        int count;
        /// <summary>
        /// Counts polling attempts in CheckTransaction; reset to zero at the start of every call,
        /// so each call gets its own budget.
        /// </summary>
        int checkTransactionCount;
        /// <summary>
        /// Title and logo are derived values, rebuilt each time the PaymentMethod setter runs.
        /// </summary>
        private string _paymentMethodLogoImage;
        private string _paymentMethodTitle;

        /// <summary>
        /// Initializes a new instance of the PaymentSummaryViewModel class
        /// </summary>
        /// <param name="dialogService">Service for displaying dialogs</param>
        /// <param name="accountInfoService">Service for account information</param>
        /// <param name="paymentInfoService">Service for payment information</param>
        /// <param name="orientationService">Service for handling device orientation</param>
        /// <param name="paymentDataService">Service for payment-related data operations</param>
        /// <param name="policyDataService">Service for policy-related data operations</param>
        /// <param name="serviceProvider">The service provider</param>
        public PaymentSummaryViewModel(
            IDialogService dialogService,
            IAccountInfoService accountInfoService,
            IPaymentInfoService paymentInfoService,
            IOrientationService orientationService,
            IPaymentDataService paymentDataService,
            IPolicyDataService policyDataService,
            IServiceProvider serviceProvider) : base(dialogService, accountInfoService, orientationService, serviceProvider)
        {
            _dialogService = dialogService;
            _paymentDataService = paymentDataService;
            _policyDataService = policyDataService;
            _accountInfoService = accountInfoService;
            _paymentInfoService = paymentInfoService;
            _serviceProvider = serviceProvider;

            // A snapshot of the amount at construction time; later changes to the service amount
            // do not update PaymentAmount.
            _paymentAmount = paymentInfoService.Amount;
            _paymentMethodLogoImage = string.Empty;
            _paymentMethodTitle = string.Empty;
            _paymentResponse = null;

            // Resolved here rather than injected; without it no culture exists for resource
            // lookups, so construction fails at once.
            var localizeService = _serviceProvider.GetService<ILocalizeService>();
            if (localizeService == null)
            {
                throw new InvalidOperationException("ILocalizeService is not registered in the service provider.");
            }

            // Must be set before PaymentMethod is assigned below, because that setter passes
            // _cultureInfo to the resource manager.
            _cultureInfo = localizeService.GetCurrentCultureInfo();
            // Assigns through the property, not the field, so that the setter builds
            // PaymentMethodTitle and PaymentMethodLogoImage; a null stored method leaves the value
            // null and the title falls back to the platform wallet name.
            PaymentMethod = _paymentInfoService.PaymentMethod?.PaymentMethod;
        }

        /// <summary>
        /// Gets the formatted payment amount as a currency string
        /// </summary>
        public string PaymentAmount
        {
            // Always formatted with en-US rules whatever the user's culture, so 1234.5 shows as
            // "$1,234.50".
            get { return string.Format(new CultureInfo("en-US"), "{0:C}", _paymentAmount); }
            set
            {
                // Parsed with en-US number rules, so it expects plain numeric text such as
                // "1234.50".
                _paymentAmount = Convert.ToDecimal(value, new CultureInfo("en-US"));
                OnPropertyChanged(nameof(PaymentAmount));
            }
        }

        /// <summary>
        /// Gets or sets the payment method description
        /// </summary>
        public string PaymentMethod
        {
            get
            {
                return _paymentMethod;
            }
            set
            {
                // The field is updated first because CreditCardIssuer, used for the logo below,
                // reads PaymentMethod and must see the new value.
                _paymentMethod = value;
                // The PaymentMethod setter rebuilds both the title and the logo.
                var formatedPaymentMethod = string.Empty;
                if (_paymentInfoService.PaymentMethod != null)
                {
                    // GooglePay has no case here, so a stored Google Pay method gets an empty
                    // title.
                    switch (_paymentInfoService.PaymentMethodType)
                    {
                        case PaymentMethodTypeEnum.ApplePay:
                            // Apple Pay shows the method text in upper case.
                            formatedPaymentMethod = _paymentMethod.ToUpper() ?? "";
                            break;
                        case PaymentMethodTypeEnum.PIX:
                            // PIX ignores the method text and shows a fixed localized
                            // bank-transfer label.
                            formatedPaymentMethod = Strings.BankTransfer;
                            break;
                        case PaymentMethodTypeEnum.ACH:
                            // Flywire ACH shows the localized eCheckPayment text; other processors
                            // show "ABA", the localized EndingIn text and the last four characters
                            // of the method text, so that text needs at least four characters.
                            formatedPaymentMethod =
                                _paymentInfoService.ProcessorType == PaymentProcessorTypeEnum.Flywire
                                    ? Strings.ResourceManager.GetString("eCheckPayment", _cultureInfo) ?? ""
                                    : "ABA " + Strings.ResourceManager.GetString("EndingIn", _cultureInfo) + " " +
                                      _paymentMethod.Substring(_paymentMethod.Length - 4);
                            break;
                        case PaymentMethodTypeEnum.CreditCard:
                            // Hyphens become spaces and the brand is upper-cased: "master-card"
                            // with card number ending 4242 gives "MASTER CARD", the EndingIn text,
                            // then "4242". With no card number both trailing parts are empty, and
                            // only spaces follow the brand.
                            formatedPaymentMethod =
                                $"{_paymentMethod.Replace("-", " ").ToUpper()} {(!string.IsNullOrEmpty(_paymentInfoService.PaymentMethod.CardNumber) ? Strings.ResourceManager.GetString("EndingIn", _cultureInfo) : string.Empty)} {(!string.IsNullOrEmpty(_paymentInfoService.PaymentMethod.CardNumber) ? _paymentInfoService.PaymentMethod.CardNumber?[^4..] : string.Empty)}";
                            break;
                    }
                }
                else
                    formatedPaymentMethod = PlatformPayName ?? string.Empty;

                var paymentMethodLogo = string.Empty;
                if (_paymentInfoService.PaymentMethod != null)
                {
                    // Stored wallet methods get no logo; PIX and ACH share the check image; cards
                    // get an issuer-specific logo.
                    switch (_paymentInfoService.PaymentMethodType)
                    {
                        case PaymentMethodTypeEnum.ApplePay:
                        case PaymentMethodTypeEnum.GooglePay:
                            break;
                        case PaymentMethodTypeEnum.PIX:
                            paymentMethodLogo = ACHLogo;
                            break;
                        case PaymentMethodTypeEnum.ACH:
                            paymentMethodLogo = ACHLogo;
                            break;
                        case PaymentMethodTypeEnum.CreditCard:
                            // CreditCardIssuer parses the just-updated PaymentMethod, so an
                            // unrecognised brand yields the Unknown_CC logo.
                            paymentMethodLogo = CreditCard.GetCreditCardLogo(CreditCardIssuer);
                            break;
                    }
                }
                else
                    paymentMethodLogo = PlatformPayLogo;

                // Assigning through the properties raises change notifications for both, before
                // the PaymentMethod notification itself.
                PaymentMethodTitle = formatedPaymentMethod ?? string.Empty;
                PaymentMethodLogoImage = paymentMethodLogo ?? string.Empty;
                OnPropertyChanged(nameof(PaymentMethod));
            }
        }

        /// <summary>
        /// Gets or sets whether the submit action is enabled
        /// </summary>
        public new bool EnableSubmit
        {
            // Declared with new, so it hides the base class member; code that works through a
            // BaseViewModel reference reaches the base member, not this field.
            get => _enableSubmit;
            set
            {
                _enableSubmit = value;
                OnPropertyChanged(nameof(EnableSubmit));
            }
        }

        /// <summary>
        /// Gets or sets the payment response from the payment processor
        /// </summary>
        public PaymentResponse? PaymentResponse
        {
            get => _paymentResponse;
            set
            {
                _paymentResponse = value;
                // A non-null response shows the result card. Any status other than Created counts
                // as rejected, whatever TransactionStatus says. Created with Approved marks
                // approval, Created with Pending marks pending, and Created with any other status
                // is rejected.
                if (value != null)
                {
                    EnablePaymentResponse = true;
                    if (value.Status != HttpStatusCode.Created)
                    {
                        TransactionRejected = true;
                    }
                    else if (value.TransactionStatus == TransactionStatusEnum.Approved)
                    {
                        TransactionApproved = true;
                        // The account is flagged as paid only on approval; this setter never
                        // clears the flag.
                        AccountInfoService.BalancePaid = true;
                    }
                    else if (value.TransactionStatus == TransactionStatusEnum.Pending)
                    {
                        TransactionPending = true;
                    }
                    else
                    {
                        TransactionRejected = true;
                    }
                }
                else
                {
                    // Clearing the response hides the card and re-enables submission; the three
                    // outcome flags keep their previous values.
                    EnablePaymentResponse = false;
                    EnableSubmit = true;
                }
                OnPropertyChanged(nameof(PaymentResponse));
            }
        }

        /// <summary>
        /// Gets or sets whether the payment response card is enabled
        /// </summary>
        public bool EnablePaymentResponse
        {
            get => _enablePaymentResponse;
            set
            {
                _enablePaymentResponse = value;
                OnPropertyChanged(nameof(EnablePaymentResponse));
            }
        }

        /// <summary>
        /// Gets or sets whether the transaction was approved
        /// </summary>
        public bool TransactionApproved
        {
            get => _transactionApproved;
            set
            {
                _transactionApproved = value;
                // Setting true clears the other two flags; setting false clears nothing. This
                // stops the mutual assignments from recursing, since the cleared flags are set to
                // false.
                if (value)
                {
                    TransactionPending = false;
                    TransactionRejected = false;
                }
                OnPropertyChanged(nameof(TransactionApproved));
            }
        }

        /// <summary>
        /// Gets or sets whether the transaction is pending
        /// </summary>
        public bool TransactionPending
        {
            get => _transactionPending;
            set
            {
                _transactionPending = value;
                // Same exclusivity rule as TransactionApproved: only a true value clears the other
                // two.
                if (value)
                {
                    TransactionApproved = false;
                    TransactionRejected = false;
                }
                OnPropertyChanged(nameof(TransactionPending));
            }
        }

        /// <summary>
        /// Gets or sets whether the transaction was rejected
        /// </summary>
        public bool TransactionRejected
        {
            get => _transactionRejected;
            set
            {
                _transactionRejected = value;
                // Same exclusivity rule: a true value clears approved and pending; false leaves
                // them as they are.
                if (value)
                {
                    TransactionApproved = false;
                    TransactionPending = false;
                }
                OnPropertyChanged(nameof(TransactionRejected));
            }
        }

        /// <summary>
        /// Gets the platform-specific payment method name
        /// </summary>
        public string? PlatformPayName
        {
            get
            {
                // Returns null on any platform other than iOS or Android; the PaymentMethod setter
                // turns that into an empty title.
                return DeviceInfo.Platform switch
                {
                    DevicePlatform platform when platform == DevicePlatform.iOS => "Apple Pay",
                    DevicePlatform platform when platform == DevicePlatform.Android => "Google Pay",
                    _ => null
                };
            }
        }
        /// <summary>
        /// Gets the platform-specific payment method logo
        /// </summary>
        public string? PlatformPayLogo
        {
            get
            {
                // Null on platforms other than iOS and Android; the PaymentMethod setter stores an
                // empty logo path in that case.
                return DeviceInfo.Platform switch
                {
                    DevicePlatform platform when platform == DevicePlatform.iOS => "apple_pay.png",
                    DevicePlatform platform when platform == DevicePlatform.Android => "google_pay.png",
                    _ => null
                };
            }
        }

        /// <summary>
        /// Gets the ACH payment method logo
        /// </summary>
        public string ACHLogo => "check.png";

        /// <summary>
        /// Gets the payment processor type
        /// </summary>
        public PaymentProcessorTypeEnum ProcessorType => _paymentInfoService.ProcessorType;

        /// <summary>
        /// Gets the credit card issuer based on the payment method
        /// </summary>
        public CreditCard.CreditCardIssuer CreditCardIssuer
        {
            get
            {
                // Defaults to Unknown_CC for non-card methods, for a missing stored method, and
                // whenever parsing fails.
                var issuer = CreditCard.CreditCardIssuer.Unknown_CC;
                try
                {
                    if (_paymentInfoService.PaymentMethod != null && _paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.CreditCard)
                    {
                        // Hyphens and spaces are removed and the enum name is matched
                        // case-insensitively, so "master-card" and "Master Card" both become
                        // "mastercard" before parsing. A null PaymentMethod or an unmatched name
                        // throws and is caught below.
                        issuer = (CreditCard.CreditCardIssuer)Enum.Parse(typeof(CreditCard.CreditCardIssuer), PaymentMethod.Replace("-", " ").Replace(" ", string.Empty), true);
                    }
                }
                catch (Exception)
                {
                    issuer = CreditCard.CreditCardIssuer.Unknown_CC;
                }

                return issuer;
            }
        }

        /// <summary>
        /// Gets or sets the payment method logo image path
        /// </summary>
        public string PaymentMethodLogoImage
        {
            get { return _paymentMethodLogoImage; }
            set
            {
                _paymentMethodLogoImage = value;
                OnPropertyChanged(nameof(PaymentMethodLogoImage));
            }
        }

        /// <summary>
        /// Gets or sets the payment method title
        /// </summary>
        public string PaymentMethodTitle
        {
            get { return _paymentMethodTitle; }
            set
            {
                _paymentMethodTitle = value;
                OnPropertyChanged(nameof(PaymentMethodTitle));
            }
        }

        /// <summary>
        /// Gets additional information about the payment method
        /// </summary>
        public string PaymentMethodDescription
        {
            get
            {
                var paymentMethodDescription = string.Empty;
                // GooglePay and a missing stored method both produce an empty description.
                if (_paymentInfoService.PaymentMethod != null)
                {
                    switch (_paymentInfoService.PaymentMethodType)
                    {
                        case PaymentMethodTypeEnum.ApplePay:
                            // Expiry is shown as month and two-digit year only when a date was
                            // set, which here means later than DateTime.MinValue.
                            if (_paymentInfoService.PaymentMethod.ExpirationDate > DateTime.MinValue)
                            {
                                paymentMethodDescription = $"{Strings.ResourceManager.GetString("Expires", _cultureInfo)} {_paymentInfoService.PaymentMethod.ExpirationDate:MM/yy}";
                            }
                            break;
                        case PaymentMethodTypeEnum.PIX:
                            // The due date is read as raw text from ExtraInfo and shown only when
                            // that key is present.
                            if (_paymentInfoService.PaymentMethod.ExtraInfo.ContainsKey("BankTransferDueDate"))
                                paymentMethodDescription = Strings.ResourceManager.GetString("BankTransferDueDate", _cultureInfo) + " " + _paymentInfoService.PaymentMethod.ExtraInfo["BankTransferDueDate"];
                            break;
                        case PaymentMethodTypeEnum.ACH:
                            // Flywire ACH shows no description; otherwise the last four characters
                            // of AccountInfo1 follow the localized Account and EndingIn texts, and
                            // a null AccountInfo1 leaves that part blank.
                            paymentMethodDescription =
                            _paymentInfoService.ProcessorType == PaymentProcessorTypeEnum.Flywire
                            ? ""
                            : $"{Strings.ResourceManager.GetString("Account", _cultureInfo)} {Strings.ResourceManager.GetString("EndingIn", _cultureInfo)} {_paymentInfoService.PaymentMethod.AccountInfo1?[^4..]}";
                            break;
                        case PaymentMethodTypeEnum.CreditCard:
                            if (_paymentInfoService.PaymentMethod.ExpirationDate > DateTime.MinValue)
                            {
                                paymentMethodDescription = $"{Strings.ResourceManager.GetString("Expires", _cultureInfo)} {_paymentInfoService.PaymentMethod.ExpirationDate:MM/yy}";
                            }
                            break;
                    }
                }
                return paymentMethodDescription;
            }
        }

        /// <summary>
        /// Submits the payment for processing
        /// </summary>
        /// <returns>The payment response</returns>
        public async Task<PaymentResponse?> SubmitPayment()
        {
            // Set here and reset after the catch block, so both the normal path and the exception
            // path clear it before returning.
            IsBusy = true;
            // Default result, returned unchanged when the address is not confirmed or card
            // tokenization fails. The PaymentResponse setter would show it as rejected.
            var response = new PaymentResponse
            {
                Status = HttpStatusCode.Created,
                TransactionStatus = TransactionStatusEnum.Rejected,
            };

            var paymentMethod = _paymentInfoService.PaymentMethod;
            // AccountInfo2 is split on "/": for "X/Y", "X" goes into AccountData and "Y" becomes
            // the default country code.
            string[] accountInfo2Parts = paymentMethod.AccountInfo2.Split("/");
            try
            {
                // With OwnerSameAddress false or null the address counts as confirmed without a
                // server call; only true requires the policy service to confirm it.
                var isEligibilityAddressConfirmed = !_paymentInfoService.OwnerSameAddress.GetValueOrDefault();
                if (_paymentInfoService.OwnerSameAddress == true)
                {
                    isEligibilityAddressConfirmed = await _policyDataService.UpdateAddressConfirmed(AccountInfoService.PolicyId, _paymentInfoService.ElegibilityStartDate, (bool)_paymentInfoService.OwnerSameAddress);
                }
                // If confirmation fails, nothing is submitted and the default Rejected response is
                // returned.
                if (isEligibilityAddressConfirmed)
                {
                    var countryCode = accountInfo2Parts.Length > 1 ? accountInfo2Parts[1] : string.Empty;
                    // Only an untokenized card with a number triggers a country lookup, using at
                    // most the first eight digits. Lookup errors are swallowed, so the country
                    // from AccountInfo2 is kept.
                    if (string.IsNullOrEmpty(paymentMethod.Token) && _paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.CreditCard && !string.IsNullOrEmpty(paymentMethod.AccountInfo1))
                    {
                        try
                        {
                            string iin = paymentMethod.AccountInfo1.Length >= 8
                                ? paymentMethod.AccountInfo1.Substring(0, 8)
                                : paymentMethod.AccountInfo1;
                            countryCode = await _paymentDataService.GetCountryCode(iin);
                        }
                        catch (Exception) { }
                    }

                    var cvv = paymentMethod.CVV;
                    // For ZOOZ the CVV slot of AccountData carries the account email instead of
                    // the CVV.
                    if (_paymentInfoService.ProcessorType == PaymentProcessorTypeEnum.ZOOZ)
                    {
                        cvv = _accountInfoService.Email;
                    }

                    // CertificateId carries the policy id only for INDEPENDEN policies paying a
                    // Regular payment, otherwise 0. AccountData joins four fields with "|": first
                    // AccountInfo2 part, account name, AccountInfo3 and CVV.
                    var paymentRequest = new PaymentRequest
                    {
                        Issuer = AccountInfoService.Issuer.ToString(),
                        PolicyId = AccountInfoService.PolicyId,
                        CertificateId = (AccountInfoService.PolicyType == PolicyTypeEnum.INDEPENDEN) && (_paymentInfoService.PaymentType == PaymentTypeEnum.Regular) ? AccountInfoService.PolicyId : 0,
                        PolicyNumber = AccountInfoService.PolicyNumber,
                        InvoiceNumber = AccountInfoService.PaymentBalanceInvoice,
                        Amount = _paymentInfoService.Amount,
                        CurrencyCode = _paymentInfoService.CurrencyCode,
                        PaymentType = (int)_paymentInfoService.PaymentType,
                        ProcessorType = (int)_paymentInfoService.ProcessorType,
                        OriginatorType = (int)_paymentInfoService.OriginatorType,
                        PaymentMethodId = (int)_paymentInfoService.PaymentMethodType,
                        AccountNumber = paymentMethod.AccountInfo1,
                        AccountData = $"{accountInfo2Parts[0]}|{paymentMethod.AccountName}|{paymentMethod.AccountInfo3}|{cvv}",
                        Country = countryCode,
                        CheckNumber = paymentMethod.CheckNumber,
                        User = AccountInfoService.UserName,
                        TokenId = paymentMethod.Token,
                        logStep = 1
                    };

                    // Validate card token
                    PaymentResponse? paymentTokenResponse = null;
                    // Tokenization runs only when Token is null; an empty-string token skips it,
                    // although it does allow the country lookup above.
                    if ((paymentMethod.Token is null) && (_paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.CreditCard))
                    {
                        paymentTokenResponse = await _paymentDataService.GetCardPaymentToken(paymentRequest);
                    }
                    // Continues when no tokenization was attempted, or when it returned Created
                    // with a token; any other outcome leaves the default Rejected response.
                    if ((paymentTokenResponse == null) || ((paymentTokenResponse != null) && (paymentTokenResponse.Status == HttpStatusCode.Created) && (paymentTokenResponse.Token != null)))
                    {
                        var storeCard = false;
                        // After tokenization the request no longer carries the full number or CVV:
                        // "4111111111111111" becomes "*****1111" and the CVV slot holds the email.
                        // A null AccountInfo1 gives just "*****".
                        paymentRequest.AccountNumber = "*****" + paymentMethod.AccountInfo1?.Substring(paymentMethod.AccountInfo1.Length - 4);
                        paymentRequest.AccountData = $"{accountInfo2Parts[0]}|{paymentMethod.AccountName}|{paymentMethod.AccountInfo3}|{_accountInfoService.Email}";
                        // A freshly issued token replaces the stored one in the request.
                        if (paymentTokenResponse?.Token != null)
                        {
                            paymentRequest.TokenId = paymentTokenResponse.Token;
                        }

                        // For the Pix processor, the identifiers come from the BZPixModel kept in
                        // Response; if Response holds another type they stay null.
                        if (_paymentInfoService.ProcessorType == PaymentProcessorTypeEnum.Pix)
                        {
                            var pix = _paymentInfoService.Response as BZPixModel;
                            paymentRequest.AuthorizationNumber = pix?.PIXId.ToString();
                            paymentRequest.ReferenceNumber = pix?.Transaction;
                            // For Pix, AccountData is replaced with a multi-line quotation
                            // summary. Fees falls back to Fee when Fees is null.
                            paymentRequest.AccountData = $"\r\nBRL Amount: {pix?.Quotation.CreditCard.BRLquantity}\r\nFGN Amount: {pix?.Quotation.CreditCard.FGNquantity}\r\nFees: {pix?.Quotation.CreditCard.Fees ?? pix?.Quotation.CreditCard.Fee}\r\nIOF: {pix?.Quotation.CreditCard.IOF}\r\nExchange Currency: {pix?.Quotation.Currency}\r\nCPF: {pix?.Doc}\r\nName: {pix?.Name}";
                        }

                        if (_paymentInfoService.ProcessorType == PaymentProcessorTypeEnum.Flywire)
                        {
                            if (_paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.PIX)
                            {
                                // Flywire bank transfer makes no server call here; the result is
                                // Created with Pending and a pending-transfer message, so the
                                // screen shows pending.
                                response.TransactionStatus = TransactionStatusEnum.Pending;
                                response.TransactionMessage = Strings.TransactionPendingBankTransfer;
                            }
                            else if (_paymentInfoService.PaymentMethodType == PaymentMethodTypeEnum.ACH)
                            {
                                // Flywire ACH reuses the references from the stored FWResponse and
                                // processes the payment in one call; without a true "success" the
                                // default Rejected response stands.
                                var ach = _paymentInfoService.Response as FWResponse;
                                paymentRequest.AuthorizationNumber = ach?.BDIReference;
                                paymentRequest.ReferenceNumber = ach?.Response.Reference;

                                var processPaymentResult = await _paymentDataService.ProcessPayment(paymentRequest);
                                // Serializing and re-reading as a JObject lets the "success" field
                                // be read whatever type ProcessPayment returns; a missing field
                                // counts as false.
                                var processPaymentJson = JsonConvert.DeserializeObject<JObject>(JsonConvert.SerializeObject(processPaymentResult));
                                bool success = false;
                                if (processPaymentJson != null && processPaymentJson.TryGetValue("success", out var successToken) && successToken != null)
                                {
                                    success = successToken.Value<bool>();
                                }

                                if (success)
                                {
                                    response = new PaymentResponse
                                    {
                                        Status = HttpStatusCode.Created,
                                        TransactionStatus = TransactionStatusEnum.Approved,
                                        TransactionTag = paymentRequest.ReferenceNumber
                                    };
                                }
                            }
                            else if (_paymentInfoService.Response != null)
                            {
                                // An interim response already exists from an earlier submission,
                                // so the transaction is only polled, not submitted again.
                                response = await CheckTransaction(paymentRequest);
                            }
                            else
                            {
                                // First submission: the FWResponse taken from DataResponse is
                                // stored so that CheckTransaction can read its BDIReference, then
                                // polling starts. If DataResponse is empty, the earlier Response
                                // is kept.
                                response = await _paymentDataService.SubmitPayment(paymentRequest);
                                var fwResponse = response.DataResponse != null
                                    ? JsonConvert.DeserializeObject<FWResponse>(JsonConvert.SerializeObject(response.DataResponse))
                                    : null;
                                if (fwResponse != null)
                                {
                                    _paymentInfoService.Response = fwResponse;
                                }
                                response = await CheckTransaction(paymentRequest);
                            }

                            if (_paymentInfoService.PaymentMethodType != PaymentMethodTypeEnum.PIX && _paymentInfoService.PaymentMethodType != PaymentMethodTypeEnum.ACH)
                            {
                                // For Flywire methods other than PIX and ACH, the polling result
                                // in DataResponse is read back as a notification flow; a null
                                // result keeps the previous Response.
                                var notification = JsonConvert.DeserializeObject<FWMNotificationFlow>(JsonConvert.SerializeObject(response.DataResponse));
                                if (notification != null)
                                {
                                    _paymentInfoService.Response = notification;
                                }

                                var notificationResponse = _paymentInfoService.Response as FWMNotificationFlow;
                                var guaranteed = notificationResponse?.Guaranteed;
                                // When the first guaranteed notification reports a brand different
                                // from the displayed method, assigning PaymentMethod rebuilds the
                                // title and logo. If the user had not chosen to store the card,
                                // the token is then saved anyway, as a modification.
                                if (guaranteed?.Count > 0 && guaranteed[0].Data?.PaymentMethod?.Brand != null && PaymentMethod != guaranteed[0].Data.PaymentMethod.Brand)
                                {
                                    PaymentMethod = guaranteed[0].Data.PaymentMethod.Brand;

                                    if (!_paymentInfoService.StoreCard)
                                    {
                                        storeCard = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Processors other than Flywire get a single submission whose response
                            // is returned as is.
                            response = await _paymentDataService.SubmitPayment(paymentRequest);
                        }


                        // Token saving and the balance refresh run only for Created plus
                        // Approved.
                        if ((response.Status == HttpStatusCode.Created) && (response.TransactionStatus == TransactionStatusEnum.Approved))
                        {
                            // Non-short-circuit OR on two booleans; the result equals ||, and the
                            // token is saved when the user asked to store the card or the brand
                            // changed.
                            if (_paymentInfoService.StoreCard | storeCard)
                            {
                                // AccountData here uses the PaymentMethod property, which may hold
                                // the brand corrected above, and has no CVV slot. ActionType is
                                // "ModifyToken" only for the brand-change case.
                                var saveTokenRequest = new PaymentRequest
                                {
                                    TokenId = response.Token,
                                    Issuer = AccountInfoService.Issuer.ToString(),
                                    PolicyId = AccountInfoService.PolicyId,
                                    PolicyNumber = AccountInfoService.PolicyNumber,
                                    CustomField = AccountInfoService.MemberId + "_" + AccountInfoService.ContactId,
                                    PaymentMethodId = (int)_paymentInfoService.PaymentMethodType,
                                    AccountNumber = "*****" + paymentMethod.AccountInfo1?.Substring(paymentMethod.AccountInfo1.Length - 4),
                                    AccountData = $"{PaymentMethod}|{paymentMethod.AccountName}|{paymentMethod.AccountInfo3}",
                                    Country = countryCode,
                                    ProcessorType = (int)_paymentInfoService.ProcessorType,
                                    OriginatorType = (int)_paymentInfoService.OriginatorType,
                                    User = AccountInfoService.UserName,
                                    ActionType = storeCard ? "ModifyToken" : null,
                                    logStep = 2
                                };

                                await _paymentDataService.SaveToken(saveTokenRequest);
                            }

                            // Refresh Account Data
                            var updatedPayment = await _policyDataService.GetPolicyPaymentInfo(AccountInfoService.PolicyId, AccountInfoService.PolicyType);
                            // The due balance wins when positive, otherwise the next payment when
                            // positive, otherwise 0; due 0 and next 50 gives 50.
                            var paymentBalance = updatedPayment.DuePaymentBalance > 0 ? updatedPayment.DuePaymentBalance : updatedPayment.NextPayment > 0 ? updatedPayment.NextPayment : 0;
                            _accountInfoService.PaymentBalance = paymentBalance;
                            _accountInfoService.Balance = updatedPayment.Balance;
                        }

                        // Clearing the interim response makes the next Flywire attempt submit
                        // afresh instead of only polling an old transaction.
                        _paymentInfoService.Response = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception clears the interim response and shows a generic alert. The
                // returned value is whatever response held at that point, so a failure after
                // approval, such as in SaveToken, still returns Approved.
                _paymentInfoService.Response = null;
                Console.WriteLine(ex.Message);
                await _dialogService.ShowAlertAsync(Strings.ServiceProblem, Strings.Message, Strings.Ok);
            }

            IsBusy = false;

            return response;
        }

        /// <summary>
        /// Checks the status of a transaction
        /// </summary>
        /// <param name="paymentInfo">The payment information</param>
        /// <returns>The payment response</returns>
        private async Task<PaymentResponse> CheckTransaction(PaymentRequest paymentInfo)
        {
            // Up to 20 attempts with a 2000 ms pause after each inconclusive one, about 40 seconds
            // plus call time; running out returns this Created and Rejected timeout response.
            int delayMs = 2000;
            PaymentResponse paymentResponse = new PaymentResponse()
            {
                Status = HttpStatusCode.Created,
                TransactionStatus = TransactionStatusEnum.Rejected,
                TransactionMessage = Strings.CheckTransactionTimeout,
            };

            // Each call starts a fresh 20-attempt budget.
            checkTransactionCount = 0;
            while (checkTransactionCount < 20)
            {
                checkTransactionCount++;
                try
                {
                    // Only Flywire is polled; for any other processor the loop just waits all 20
                    // rounds and returns the timeout response.
                    if (_paymentInfoService.ProcessorType == PaymentProcessorTypeEnum.Flywire)
                    {
                        // Requires Response to hold an FWResponse; any other value makes the cast
                        // throw, and the catch ends polling with InternalServerError.
                        dynamic? result = await _paymentDataService.CheckTransactionStatus(((FWResponse)_paymentInfoService.Response).BDIReference);

                        // Deserialize the JSON string to the C# object
                        FWMNotificationFlow? notificationFlow = JsonConvert.DeserializeObject<FWMNotificationFlow>(JsonConvert.SerializeObject(result));

                        // Any guaranteed, failed or cancelled entry is a final outcome; with all
                        // three lists empty the transaction is still in progress and the loop
                        // waits and retries.
                        if (notificationFlow?.Guaranteed.Count > 0 || notificationFlow?.Failed.Count > 0 || notificationFlow?.Cancelled.Count > 0)
                        {
                            // The latest entry of each list is used, and a failure prefers the
                            // latest Failed entry over the latest Cancelled one. When guaranteed
                            // is null one of the other lists was non-empty, so failed is non-null
                            // where PaymentId is read below.
                            FWMNotification? guaranteed = notificationFlow.Guaranteed.LastOrDefault();
                            FWMNotification? failed = notificationFlow.Failed.LastOrDefault() != null ? notificationFlow.Failed.LastOrDefault() : notificationFlow.Cancelled.LastOrDefault();
                            var statusTx = string.Empty;
                            if (failed != null)
                            {
                                // The reason code is looked up as a resource key, falling back to
                                // the raw Reason text; without a code, the cancellation reason is
                                // looked up the same way and shown raw when no resource matches.
                                if (!string.IsNullOrEmpty(failed.Data.ReasonCode))
                                {
                                    statusTx = Strings.ResourceManager.GetString(failed.Data.ReasonCode, _cultureInfo);
                                    if (string.IsNullOrEmpty(statusTx))
                                    {
                                        statusTx = failed.Data.Reason;
                                    }
                                }
                                else if (!string.IsNullOrEmpty(failed.Data.CancellationReason))
                                {
                                    statusTx = Strings.ResourceManager.GetString(failed.Data.CancellationReason, _cultureInfo);
                                    if (string.IsNullOrEmpty(statusTx))
                                    {
                                        statusTx = failed.Data.CancellationReason;
                                    }
                                }
                            }

                            // TransactionStatus is Approved even for failures. The outcome is
                            // carried by Status instead: Created when a guaranteed entry exists,
                            // otherwise ExpectationFailed. The PaymentResponse setter then treats
                            // any non-Created status as rejected.
                            paymentResponse = new PaymentResponse
                            {
                                Status = guaranteed != null ? HttpStatusCode.Created : HttpStatusCode.ExpectationFailed,
                                StatusDescription = $"{guaranteed?.Data.Status} {failed?.Data.ReasonCode} {failed?.Data.Reason} {failed?.Data.CancellationReason}".Trim(),
                                TransactionTag = guaranteed != null ? guaranteed.Data.PaymentId : failed.Data.PaymentId,
                                TransactionStatus = TransactionStatusEnum.Approved,
                                TransactionMessage = statusTx,
                                Token = paymentInfo.TokenId,
                                AuthorizationNumber = guaranteed != null ? guaranteed.Data.PaymentId : failed.Data.PaymentId,
                                DataResponse = result
                            };
                            // Clears the interim response on a final outcome; SubmitPayment then
                            // re-stores the notification read from DataResponse.
                            _paymentInfoService.Response = null;
                            break;
                        }
                    }

                    // Reached only after an inconclusive attempt, since a final outcome breaks out
                    // first; it also runs after the last attempt before the timeout response is
                    // returned.
                    await Task.Delay(delayMs);
                }
                catch (Exception ex)
                {
                    // Any error, whether from the network, the cast or missing notification data,
                    // stops polling at once; the message includes the stack trace, and a
                    // non-Created status is shown as rejected.
                    paymentResponse = new PaymentResponse
                    {
                        Status = HttpStatusCode.InternalServerError,
                        TransactionStatus = TransactionStatusEnum.Rejected,
                        TransactionMessage = ex.Message + " - " + ex.StackTrace,
                    };
                    break;
                }
            }

            // Returns the final outcome, the error response, or the initial timeout response when
            // no attempt reached a result.
            return paymentResponse;
        }
    }
}
