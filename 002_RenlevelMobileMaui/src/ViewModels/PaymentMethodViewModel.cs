/*
 * Backs a payment screen: it collects the amount, the payment method and the policy contact
 * details, and pushes each choice into the shared IPaymentInfoService as soon as a property is
 * set. The constructor and Clear seed defaults, and Clear also picks the processor and store-card
 * visibility per issuer. CheckPlatformPaymentEnabled has to run before LoadPaymentMethods, because
 * the latter reads _platformPayEnabled to decide whether to offer the wallet option. Choosing a
 * method sets four flags in turn, and their setters work out PaymentMethodType and whether storing
 * the card is allowed. The Load methods wrap service calls in IsBusy and rethrow failures after
 * clearing it.
 */
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Controls;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.App;
using Renlevel.Mobile.Model.Model.Payment;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyInjection;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class PaymentMethodViewModel : BaseViewModel
    {
        #region Attributes

        #region private Atributes

        /// <summary>
        /// Kept apart from the base class's AccountInfoService; Issuer and CountryId are read
        /// through this field in LoadPaymentMethods and Clear.
        /// </summary>
        private IAccountInfoService _accountInfoService;
        private readonly IPaymentDataService _paymentDataService;
        private readonly IPolicyDataService _policyDataService;
        private readonly IServiceProvider _serviceProvider;
        private PolicyDetail _policyDetail;
        /// <summary>
        /// Amount, method, processor, flags and policy details are written here by the setters and
        /// methods below; this is where the screen's state accumulates.
        /// </summary>
        private readonly IPaymentInfoService _paymentInfoService;
        /// <summary>
        /// Read once in the constructor. When it is null, PaymentDueDate returns an empty string.
        /// </summary>
        private DateTime? _dueDate;
        private decimal _paymentBalance;
        private string _paymentBalanceAmount;
        private string _amount;
        private ObservableCollection<RadioButtonGroupItem> _paymentMethods;
        private RadioButtonGroupItem _selectedPaymentMethod;
        private bool _balanceAmountSelected;
        private bool _anotherAmountSelected;
        private bool _loading;
        private bool _amountIsValid;
        /// <summary>
        /// Written only by CheckPlatformPaymentEnabled and read only by LoadPaymentMethods. It is
        /// false until that check runs, so the wallet item is left out if the check never ran.
        /// </summary>
        private bool _platformPayEnabled;
        /// <summary>
        /// Used only for resource string lookups. The due date and expiration texts use the
        /// thread's current culture.
        /// </summary>
        private CultureInfo _cultureInfo;
        /// <summary>
        /// These four flags are set together, one after another, by SelectedPaymentMethod, and each
        /// setter reads the other three to choose the method type.
        /// </summary>
        private bool _usdPayment;
        private bool _eCheckPayment;
        private bool _pixPayment;
        private bool _localPayment;
        /// <summary>
        /// VisibleStoreCard is decided per issuer in Clear. EnabledStoreCard follows the selected
        /// method, and turning it off also resets StoreCard.
        /// </summary>
        private bool _visibleStoreCard;
        private bool _enabledStoreCard;
        private bool _storeCard;
        private bool _visiblePaymentDisclaimer;

        #endregion private Atributes

        #region Public Properties

        // Balance
        public decimal PaymentBalance
        {
            get
            {
                return _paymentBalance;
            }
            set
            {
                _paymentBalance = value;
                // Always formatted as en-US currency, whatever _cultureInfo is. For example 1234.5
                // becomes "$1,234.50".
                PaymentBalanceAmount = string.Format(new CultureInfo("en-US"), "{0:C}", _paymentBalance);
                OnPropertyChanged();
            }
        }

        public string EntryAmount
        {
            get
            {
                return _amount;
            }
            set
            {
                // The previous text is kept so that PropertyChanged fires only when the normalized
                // text differs. This lets a bound entry show the reformatted value, for example
                // "1250" shown back as "12.50".
                var previousAmount = _amount;
                // Drops every comma and dot and reinserts one dot before the last two digits, so
                // they become cents. For example "12,50" and "1250" become "12.50", and "100"
                // becomes "1.00".
                var digits = Regex.Replace(value, "[,.]", "");
                // With fewer than two characters the input is kept unchanged: "5" stays "5", which
                // is five dollars. Two digits become cents only, so "50" becomes ".50", which is
                // 0.50.
                string amountFormated = digits.Length > 1 ? digits.Insert(digits.Length - 2, ".") : value;
                _amount = amountFormated;
                // Parsed with en-US so the inserted dot is always the decimal separator, even on
                // devices that use a decimal comma. The amount in payment info is overwritten on
                // every set.
                _paymentInfoService.Amount = Convert.ToDecimal(amountFormated, new CultureInfo("en-US"));
                if (previousAmount != amountFormated)
                    OnPropertyChanged();
            }
        }

        public string PaymentBalanceAmount
        {
            get
            {
                return _paymentBalanceAmount;
            }
            set
            {
                _paymentBalanceAmount = value;
                OnPropertyChanged();
            }
        }

        public string PaymentDueDate
        {
            get
            {
                if (!_dueDate.HasValue)
                    return "";

                // Localized "BalanceDue" text followed by the date in short format.
                return $"{Strings.ResourceManager.GetString("BalanceDue", _cultureInfo)} {_dueDate.Value.ToString("d")}";
            }
        }

        //Platform
        public string PlatformPayName
        {
            get
            {
                // The wallet name shown on the wallet item; null on platforms other than iOS and
                // Android.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    return "Apple Pay";
                else if (DeviceInfo.Platform == DevicePlatform.Android)
                    return "Google Pay";
                else
                    return null;
            }
        }

        /// <summary>
        /// Image file name used as the wallet item's logo; null on other platforms.
        /// </summary>
        public string PlatformPayLogo
        {
            get
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    return "apple_pay.png";
                else if (DeviceInfo.Platform == DevicePlatform.Android)
                    return "google_pay.png";
                else
                    return null;
            }
        }

        // Visible
        public bool PlatformPayVisible
        {
            get
            {
                return PaymentDueDate != null;
            }
        }

        // Payment Methods
        public ObservableCollection<RadioButtonGroupItem> PaymentMethods
        {
            get
            {
                return _paymentMethods;
            }
            set
            {
                _paymentMethods = value;
                OnPropertyChanged();
            }
        }

        public bool BalanceAmountSelected
        {
            get
            {
                return _balanceAmountSelected;
            }
            set
            {
                // Choosing the balance marks the amount valid, copies PaymentBalance into payment
                // info and deselects the other-amount option. Setting it to false only stores the
                // flag.
                _balanceAmountSelected = value;
                if (value)
                {
                    AmountIsValid = true;
                    _paymentInfoService.Amount = PaymentBalance;
                    AnotherAmountSelected = false;
                }

                OnPropertyChanged();
            }
        }

        public bool AnotherAmountSelected
        {
            get
            {
                return _anotherAmountSelected;
            }
            set
            {
                _anotherAmountSelected = value;
                // Switching to another amount parses the current entry text again, so the typed
                // amount replaces the balance in payment info.
                if (value)
                    _paymentInfoService.Amount = Convert.ToDecimal(EntryAmount, new CultureInfo("en-US"));

                OnPropertyChanged();
            }
        }

        public RadioButtonGroupItem SelectedPaymentMethod
        {
            get
            {
                // When nothing is chosen, it falls back to the first item and caches it. With an
                // empty list it stays null and is looked up again on the next read.
                return _selectedPaymentMethod ?? (_selectedPaymentMethod = PaymentMethods.FirstOrDefault());
            }
            set
            {
                // Value holds a token-source code for the special items, the saved card's Id for
                // saved cards, and 0 for the wallet. Order matters: each flag setter checks the
                // others' current values. For example, going from a saved card to USD,
                // PixPayment=false first falls back to CreditCard, and then USDPayment=true
                // switches to PaymentToken and enables storing.
                PixPayment = ((TokenSourceEnum)value.Value) == TokenSourceEnum.PIX;
                ECheckPayment = ((TokenSourceEnum)value.Value) == TokenSourceEnum.ECheck;
                LocalPayment = ((TokenSourceEnum)value.Value) == TokenSourceEnum.UseAnotherCard;
                USDPayment = ((TokenSourceEnum)value.Value) == TokenSourceEnum.USD;

                // The processor follows the method: RFBA for eCheck, Pix for PIX, and Stripe for
                // everything else, including the wallet and saved cards. This replaces the
                // issuer-based processor set in Clear.
                if (ECheckPayment)
                    _paymentInfoService.ProcessorType = PaymentProcessorTypeEnum.RFBA;
                else if (PixPayment)
                    _paymentInfoService.ProcessorType = PaymentProcessorTypeEnum.Pix;
                else
                    _paymentInfoService.ProcessorType = PaymentProcessorTypeEnum.Stripe;

                _selectedPaymentMethod = value;
                // Items built without a Model (wallet, another card, PIX) pass null here. Saved
                // cards pass their PaymentTokenModel.
                _paymentInfoService.PaymentMethod = (PaymentTokenModel)value.Model;

                OnPropertyChanged();
            }
        }

        // Amount is valid
        public bool AmountIsValid
        {
            get
            {
                return _amountIsValid;
            }
            set
            {
                _amountIsValid = value;
                OnPropertyChanged();
            }
        }

        //Policy detail
        public PolicyDetail PolicyDetail
        {
            get
            {
                return _policyDetail;
            }
            set
            {
                _policyDetail = value;
                // A null detail is kept locally but not pushed, so payment info keeps its previous
                // details.
                if (value != default)
                    _paymentInfoService.PolicyDetails = value;

                OnPropertyChanged();
            }
        }

        public bool USDPayment
        {
            get
            {
                return _usdPayment;
            }
            set
            {
                // USD and local card allow storing the card, while eCheck and PIX do not. When a
                // flag is turned off, the method type falls back to CreditCard only if no other
                // flag is set, so clearing one flag cannot override the type set by another active
                // one.
                _usdPayment = value;
                if (value)
                {
                    _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.PaymentToken;
                    EnabledStoreCard = true;
                }
                else if (!ECheckPayment && !LocalPayment && !PixPayment)
                {
                    _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.CreditCard;
                    EnabledStoreCard = false;
                }

                OnPropertyChanged();
            }
        }

        public bool ECheckPayment
        {
            get
            {
                return _eCheckPayment;
            }
            set
            {
                _eCheckPayment = value;
                // The ACH flag in payment info mirrors this property on every set, whether true or
                // false.
                _paymentInfoService.ACH = value;
                if (value)
                {
                    _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.ACH;
                    EnabledStoreCard = false;
                }
                else if (!USDPayment && !LocalPayment && !PixPayment)
                {
                    _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.CreditCard;
                    EnabledStoreCard = false;
                }

                OnPropertyChanged();
            }
        }

        public bool LocalPayment
        {
            get
            {
                return _localPayment;
            }
            set
            {
                _localPayment = value;
                if (value)
                {
                    _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.Regular;
                    EnabledStoreCard = true;
                }
                else if (!USDPayment && !ECheckPayment && !PixPayment)
                {
                    _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.CreditCard;
                    EnabledStoreCard = false;
                }

                OnPropertyChanged();
            }
        }

        public bool PixPayment
        {
            get
            {
                return _pixPayment;
            }
            set
            {
                _pixPayment = value;
                if (value)
                {
                    _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.PaymentToken;
                    EnabledStoreCard = false;
                }
                else if (!USDPayment && !LocalPayment && !ECheckPayment)
                {
                    _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.CreditCard;
                    EnabledStoreCard = false;
                }

                OnPropertyChanged();
            }
        }

        public bool VisibleStoreCard
        {
            get
            {
                return _visibleStoreCard;
            }
            set
            {
                _visibleStoreCard = value;
                OnPropertyChanged();
            }
        }

        public bool EnabledStoreCard
        {
            get
            {
                return _enabledStoreCard;
            }
            set
            {
                _enabledStoreCard = value;
                // Disabling also resets StoreCard, so a stored-card choice made earlier is dropped
                // when the new method doesn't allow it. Enabling leaves StoreCard as it was.
                if (!value)
                    StoreCard = value;

                OnPropertyChanged();
            }
        }

        public bool StoreCard
        {
            get
            {
                return _storeCard;
            }
            set
            {
                _storeCard = value;
                // Mirrored into payment info on every set.
                _paymentInfoService.StoreCard = value;
                OnPropertyChanged();
            }
        }

        public bool VisiblePaymentDisclaimer
        {
            get
            {
                return _visiblePaymentDisclaimer;
            }
            set
            {
                _visiblePaymentDisclaimer = value;
                OnPropertyChanged();
            }
        }

        #endregion Public Properties

        #endregion Attributes

        #region Constructors

        public PaymentMethodViewModel(IDialogService dialogService,
                                      IPaymentDataService paymentDataService,
                                      IPolicyDataService policyDataService,
                                      IAccountInfoService accountInfoService,
                                      IPaymentInfoService paymentInfoService,
                                      IOrientationService orientationService,
                                      IServiceProvider serviceProvider) : base(dialogService, accountInfoService, orientationService, serviceProvider)
        {
            _accountInfoService = accountInfoService;
            _paymentDataService = paymentDataService;
            _policyDataService = policyDataService;
            _paymentInfoService = paymentInfoService;
            _serviceProvider = serviceProvider;

            // "0" has a single character, so it is kept as is and Amount becomes 0. Validate fails
            // until the balance is chosen or an amount is typed.
            EntryAmount = "0";
            // Starting defaults for payment info. Clear and SelectedPaymentMethod later replace
            // the processor and the method type.
            _paymentInfoService.PaymentType = PaymentTypeEnum.Regular;
            _paymentInfoService.ProcessorType = PaymentProcessorTypeEnum.RFBA;
            _paymentInfoService.OriginatorType = PaymentOriginatorEnum.Mobile;
            _paymentInfoService.CurrencyCode = "USD";
            _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.Regular;
            AmountIsValid = true;

            // Seeded from Balance here; Clear reloads it from PaymentBalance instead.
            PaymentBalance = accountInfoService.Balance;
            _dueDate = accountInfoService.DueDate;
            PaymentMethods = new ObservableCollection<RadioButtonGroupItem>();

            // GetService returns null for an unregistered service. The throw makes a missing
            // registration fail at construction rather than at the first localized lookup.
            var localizeService = _serviceProvider.GetService<ILocalizeService>();
            if (localizeService == null)
                throw new InvalidOperationException("ILocalizeService is not registered in the service provider.");

            _cultureInfo = localizeService.GetCurrentCultureInfo();

            // A placeholder of 60-space strings, today's date and decimal.MinValue amounts. It
            // goes through the PolicyDetail setter, so payment info receives this same object,
            // which LoadPolicyContactInfo later fills in place.
            var blank = new string(' ', 60);
            PolicyDetail = new PolicyDetail()
            {
                PolicyNumber = blank,
                LegacyPolicyNumber = string.Empty,
                Issuer = blank,
                PrimaryMember = blank,
                DOB = DateTime.Today,
                Language = new StringLocalizable(blank),
                PlanClass = blank,
                PolicyStatus = new StringLocalizable(blank),
                FirstEffectiveDate = DateTime.Today,
                Country = blank,
                CountryZone = blank,
                Address = blank,
                Phone = blank,
                Email = blank,
                TotalPremium = decimal.MinValue,
                Currency = blank,
                NextPayment = decimal.MinValue,
                NextPaymentDue = DateTime.Today,
                Balance = decimal.MinValue,
                PaymentFrequency = new StringLocalizable(blank),
                DeductibleDetails = new List<DeductibleDetail>()
            };
        }

        #endregion Constructors

        #region Task Methods

        public async Task LoadOpenInvoice()
        {
            try
            {
                IsBusy = true;
                // The invoice date is DueDate, else RenewalDate, else today.
                var invoices = await _policyDataService.GetInvoiceDetails(AccountInfoService.PolicyId,
                    AccountInfoService.DueDate ?? AccountInfoService.RenewalDate ?? DateTime.Today);
                // Takes the first invoice that is Open or Sent and has IsExternalUserValidDate
                // set. If none matches, the stored invoice number is null, and the Google Pay
                // request later sends that.
                AccountInfoService.PaymentBalanceInvoice = invoices.AsQueryable()
                    .Where(x => (x.StatusId == (int)PremiumInvoiceStatusEnum.Open || x.StatusId == (int)PremiumInvoiceStatusEnum.Sent) && x.IsExternalUserValidDate)
                    .FirstOrDefault()?.InvoiceNumber;

                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
                throw;
            }
        }

        public async Task LoadPaymentMethods()
        {
            try
            {
                IsBusy = true;
                // Saved payment tokens for the current policy and member.
                var paymentsMethods = await _paymentDataService.GetPaymentMethods(AccountInfoService.PolicyId, AccountInfoService.MemberId);
                PaymentMethods = new ObservableCollection<RadioButtonGroupItem>(paymentsMethods.Select(x =>
                {
                    return new RadioButtonGroupItem
                    {
                        Value = x.Id,
                        LogoImage = CreditCard.GetCreditCardLogo(x.PaymentMethod.ToUpper().Replace("-", " ").Replace(" ", "")),
                        Title = $"{x.PaymentMethod.Replace("-", " ")} {Strings.ResourceManager.GetString("EndingIn", _cultureInfo)} {x.CardNumber}",
                        Description = $"{Strings.ResourceManager.GetString("Expires", _cultureInfo)} {x.ExpirationDate.ToString("MM/yy")}",
                        Checked = false,
                        Model = x
                    };
                }));

                // Depends on CheckPlatformPaymentEnabled having run first. Inserting at Count - 1
                // places the wallet before the last saved card; with no saved cards it goes first.
                if (_platformPayEnabled)
                    PaymentMethods.Insert(Math.Max(PaymentMethods.Count - 1, 0), new RadioButtonGroupItem
                    {
                        Value = 0,
                        LogoImage = PlatformPayLogo,
                        Title = PlatformPayName,
                        Checked = false
                    });

                // Columbia gets an "AvailablePaymentMethods" another-card item, plus a PIX item
                // for Brazil. Other issuers get a single "DifferentMethod" another-card item.
                if (_accountInfoService.Issuer == IssuerEnum.Columbia)
                {
                    PaymentMethods.Add(new RadioButtonGroupItem
                    {
                        Value = (int)TokenSourceEnum.UseAnotherCard,
                        Title = Strings.ResourceManager.GetString("AvailablePaymentMethods", _cultureInfo),
                        Checked = false
                    });

                    if (_accountInfoService.CountryId == (int)CountryEnum.Brazil)
                        PaymentMethods.Add(new RadioButtonGroupItem
                        {
                            Value = (int)TokenSourceEnum.PIX,
                            Title = Strings.ResourceManager.GetString("PIXPayment", _cultureInfo),
                            Checked = false
                        });
                }
                else
                {
                    PaymentMethods.Add(new RadioButtonGroupItem
                    {
                        Value = (int)TokenSourceEnum.UseAnotherCard,
                        Title = Strings.ResourceManager.GetString("DifferentMethod", _cultureInfo),
                        Checked = false
                    });
                }

                // Assigning through the setter runs the flag, processor and model logic for the
                // first item. Checked is then set so the radio group shows it selected.
                SelectedPaymentMethod = PaymentMethods.FirstOrDefault();
                if (SelectedPaymentMethod != default)
                    SelectedPaymentMethod.Checked = true;

                VisiblePaymentDisclaimer = PaymentMethods.Any();
                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
                throw;
            }
        }

        // Policy contact info
        public async Task LoadPolicyContactInfo()
        {
            try
            {
                IsBusy = true;
                // Only the contact fields are copied onto the existing PolicyDetail object. The
                // other placeholder values stay, and payment info sees the changes because it
                // holds the same instance.
                var result = await _policyDataService.GetPolicyContactInfo(AccountInfoService.PolicyId, AccountInfoService.PolicyType);
                PolicyDetail.Address = result.Address;
                PolicyDetail.Phone = result.Phone;
                PolicyDetail.Email = result.Email;
                PolicyDetail.OwnerAddress = result.OwnerAddress;
                PolicyDetail.OwnerCity = result.OwnerCity;
                PolicyDetail.OwnerCountryCode = result.OwnerCountryCode;
                PolicyDetail.OwnerPostalCode = result.OwnerPostalCode;
                PolicyDetail.OwnerProvince = result.OwnerProvince;
                PolicyDetail.PrimaryMember = result.PrimaryMember;
                PolicyDetail.ContactIdentifications = result.ContactIdentifications;
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Logs the innermost exception message before clearing IsBusy and rethrowing.
                Console.WriteLine(ex.GetInnerMostException().Message);
                IsBusy = false;
                throw;
            }
        }

        #endregion Task Methods

        #region Public Methods

        /// <summary>
        /// Resets the screen for a new payment. The issuer decides the processor and whether the
        /// store-card option is visible, and the rest falls back to fixed defaults.
        /// </summary>
        public void Clear()
        {
            _paymentInfoService.PaymentType = PaymentTypeEnum.Regular;

            switch (_accountInfoService.Issuer)
            {
                case IssuerEnum.Columbia:
                    _paymentInfoService.ProcessorType = PaymentProcessorTypeEnum.Stripe;
                    VisibleStoreCard = true;
                    break;

                case IssuerEnum.GoBe:
                    _paymentInfoService.ProcessorType = PaymentProcessorTypeEnum.Pay360;
                    VisibleStoreCard = false;
                    break;

                default:
                    _paymentInfoService.ProcessorType = PaymentProcessorTypeEnum.Default;
                    VisibleStoreCard = false;
                    break;
            }

            _paymentInfoService.OriginatorType = PaymentOriginatorEnum.Mobile;
            _paymentInfoService.CurrencyCode = "USD";
            _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.Regular;
            // Clearing the flags in turn sets PaymentMethodType to CreditCard, unless LocalPayment
            // is still set. This replaces the Regular value written just above, and it also
            // disables storing the card.
            USDPayment = false;
            ECheckPayment = false;
            PixPayment = false;
            StoreCard = false;
            EntryAmount = "0";
            // PaymentBalance must be set before BalanceAmountSelected, because that setter copies
            // the balance into payment info. Otherwise Amount would be left at the 0 from
            // EntryAmount.
            PaymentBalance = AccountInfoService.PaymentBalance;
            BalanceAmountSelected = true;
            // A fresh empty list, so LoadPaymentMethods has to run again before a method can be
            // shown.
            PaymentMethods = new ObservableCollection<RadioButtonGroupItem>();
        }

        // Validate that the amount is greater than zero
        public bool Validate()
        {
            // Checks whatever amount was last written to payment info, by the entry, the balance
            // option or the other-amount option.
            AmountIsValid = _paymentInfoService.Amount > 0;
            return AmountIsValid;
        }

        // Show GooglePay payment screen
        public void ShowPlatformPaymentSummaryView()
        {
            // Runs only on Android; on other platforms nothing happens. PolicyId is sent only for
            // PDP policies with a regular payment type, otherwise 0, and the invoice number comes
            // from LoadOpenInvoice.
            if (DeviceInfo.Platform != DevicePlatform.iOS && DeviceInfo.Platform == DevicePlatform.Android)
                _serviceProvider.GetService<IGooglePayService>().AuthorizePayment(new PaymentRequest()
                {
                    Issuer = AccountInfoService.Issuer.ToString(),
                    PolicyId = ((AccountInfoService.PolicyType == PolicyTypeEnum.PDP) && _paymentInfoService.PaymentType == PaymentTypeEnum.Regular) ? AccountInfoService.PolicyId : 0,
                    PolicyNumber = AccountInfoService.PolicyNumber,
                    InvoiceNumber = AccountInfoService.PaymentBalanceInvoice,
                    Amount = _paymentInfoService.Amount,
                    CurrencyCode = _paymentInfoService.CurrencyCode,
                    ProcessorType = (int)_paymentInfoService.ProcessorType,
                    OriginatorType = (int)_paymentInfoService.OriginatorType,
                    User = AccountInfoService.UserName
                });
        }

        // Platform is enabled?
        public async void CheckPlatformPaymentEnabled()
        {
            // Starts as true and is replaced by the wallet service's answer on Android and iOS. On
            // any other platform it stays true.
            _platformPayEnabled = true;
            if (DeviceInfo.Platform == DevicePlatform.Android)
                _platformPayEnabled = _serviceProvider.GetService<IGooglePayService>().IsEnabled();
            else if (DeviceInfo.Platform == DevicePlatform.iOS)
                _platformPayEnabled = _serviceProvider.GetService<IApplePayService>().IsEnabled();
        }

        #endregion Public Methods
    }
}
