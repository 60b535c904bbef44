/*
 * Loads policy years, invoices and payments for the current policy and decides whether the member
 * may start a payment. LoadPolicyYears fills PolicyYears newest first and selects one.
 * LoadInvoices and LoadPayments query that selected year and fetch nothing while no year is
 * selected. LoadInvoices works out the amount owed, picks the first payable invoice and sets the
 * visibility and enablement flags, whose setters keep VisibleMakePayment and the payment info
 * service in step. ShowPayment then sends the member to the in-app payment flow or, after a
 * confirmation, to an external browser.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.Views;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using System.Collections.ObjectModel;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class InvoicesViewModel : BaseViewModel
    {
        #region Fields
        private readonly IPolicyDataService _policyDataService;
        private readonly IAccountInfoService _accountInfoService;
        private readonly IPaymentInfoService _paymentInfoService;
        private readonly IServiceProvider _serviceProvider;
        private readonly System.Globalization.CultureInfo _cultureInfo;
        private bool _loadingInvoices;
        private bool _loadingPayments;
        private PolicyYear? _selectedPolicyYear;
        private ObservableCollection<InvoiceDetail> _invoices;
        private ObservableCollection<PaymentDetail> _payments;
        private ObservableCollection<PolicyYear> _policyYears;
        private bool _paymentEnabled;
        private bool _visiblePayments;
        private bool _visibleInvoices;
        private bool _visibleMakePayment;
        private bool _enabledMakePayment;
        private bool _visibleSameAddressCheck;
        private bool _ownerSameAddress;
        #endregion
        #region Constructor
        public InvoicesViewModel(IDialogService dialogService, IPolicyDataService policyDataService, IAccountInfoService accountInfoService, IPaymentInfoService paymentInfoService, IOrientationService orientationService, IServiceProvider serviceProvider) : base(dialogService, accountInfoService, orientationService, serviceProvider)
        {
            _policyDataService = policyDataService;
            _accountInfoService = accountInfoService;
            _paymentInfoService = paymentInfoService;
            _serviceProvider = serviceProvider;
            _policyYears = [];
            _invoices = [];
            _payments = [];
            // Throws if no localization service is registered; the culture is read once here, so
            // the disclaimer texts keep this culture for the life of the view model.
            var localizeService = _serviceProvider.GetService<ILocalizeService>() ?? throw new InvalidOperationException("ILocalizeService is not registered in the service provider.");

            _cultureInfo = localizeService.GetCurrentCultureInfo();
        }
        #endregion
        #region Methods
        public bool ForceLoading => _accountInfoService.ForceLoading;
        public bool InvoicesShown { get; set; }
        public bool LoadingInvoices
        {
            get { return _loadingInvoices; }
            set { _loadingInvoices = value; OnPropertyChanged(); }
        }
        public bool LoadingPayments
        {
            get { return _loadingPayments; }
            set { _loadingPayments = value; OnPropertyChanged(); }
        }
        public ObservableCollection<PolicyYear> PolicyYears
        {
            get { return _policyYears; }
            set { _policyYears = value; OnPropertyChanged(); }
        }
        public PolicyYear? SelectedPolicyYear
        {
            // On first access with no selection, falls back to the first year (the newest after
            // LoadPolicyYears) and stores it without raising PropertyChanged; with no years it
            // stays null.
            get => _selectedPolicyYear ??= PolicyYears.FirstOrDefault();
            set { _selectedPolicyYear = value; OnPropertyChanged(); }
        }
        public ObservableCollection<InvoiceDetail> Invoices
        {
            get { return _invoices; }
            set { _invoices = value; OnPropertyChanged(); }
        }
        public ObservableCollection<PaymentDetail> Payments
        {
            get { return _payments; }
            set { _payments = value; OnPropertyChanged(); }
        }

        public bool PaymentEnabled
        {
            get => _paymentEnabled;
            set
            {
                _paymentEnabled = value;
                // Make Payment is visible only when invoices are visible and payment is enabled;
                // for example, VisibleInvoices true with PaymentEnabled false hides it.
                VisibleMakePayment = VisibleInvoices && _paymentEnabled;
                OnPropertyChanged();
            }
        }
        public bool VisibleInvoices
        {
            get => _visibleInvoices;
            set
            {
                _visibleInvoices = value;
                VisibleMakePayment = _visibleInvoices && PaymentEnabled;
                OnPropertyChanged();
            }
        }
        public bool VisiblePayments
        {
            get => _visiblePayments;
            set
            {
                _visiblePayments = value;
                // VisiblePayments takes no part in the result; its setter only recomputes
                // VisibleMakePayment from the other two flags.
                VisibleMakePayment = VisibleInvoices && PaymentEnabled;
                OnPropertyChanged();
            }
        }
        public bool VisibleMakePayment
        {
            get => _visibleMakePayment;
            set
            {
                _visibleMakePayment = value;
                OnPropertyChanged();
            }
        }
        public bool EnabledMakePayment
        {
            get => _enabledMakePayment;
            set
            {
                _enabledMakePayment = value;
                OnPropertyChanged();
            }
        }
        public bool VisibleSameAddressCheck
        {
            get => _visibleSameAddressCheck;
            set
            {
                _visibleSameAddressCheck = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Fills the localized format with the member's full name and country, in that order; a
        /// missing resource gives an empty string.
        /// </summary>
        public string ChangedAddressDisclaimerCheck => string.Format(Strings.ResourceManager.GetString("ChangedAddressDisclaimerCheck", _cultureInfo) ?? string.Empty, _accountInfoService.MemberFullName, _accountInfoService.Country);
        public string ChangedAddressDisclaimer => string.Format(Strings.ResourceManager.GetString("ChangedAddressDisclaimer", _cultureInfo) ?? string.Empty);
        public bool OwnerSameAddress
        {
            get => _ownerSameAddress;
            set
            {
                _ownerSameAddress = value;
                // The checkbox drives payment only while the address confirmation is shown:
                // ticking it then enables Make Payment and passes the answer and the selected
                // year's start date to the payment info service.
                if (VisibleSameAddressCheck)
                {
                    EnabledMakePayment = _ownerSameAddress;
                    _paymentInfoService.OwnerSameAddress = _ownerSameAddress;
                    _paymentInfoService.ElegibilityStartDate = SelectedPolicyYear?.StartDate;
                }
                OnPropertyChanged();
            }
        }
        public bool BalancePaid
        {
            get => _accountInfoService.BalancePaid;
            // Stored in the account info service; this property raises no PropertyChanged, so
            // bindings are not told of changes.
            set => _accountInfoService.BalancePaid = value;
        }

        public async Task LoadInvoices()
        {
            try
            {
                LoadingInvoices = true;
                // With no selected year nothing is fetched, and the current invoices and flags are
                // left as they are.
                if (SelectedPolicyYear is not null)
                {
                    var invoices = await _policyDataService.GetInvoiceDetails(AccountInfoService.PolicyId, SelectedPolicyYear.StartDate);
                    Invoices = new ObservableCollection<InvoiceDetail>(invoices);

                    var statusIds = new[] { (int)PremiumInvoiceStatusEnum.Open, (int)PremiumInvoiceStatusEnum.Sent };

                    // An invoice is payable when its status is Open or Sent and it is valid for
                    // external users; the predicate is an expression, applied through AsQueryable
                    // on the in-memory list.
                    System.Linq.Expressions.Expression<Func<InvoiceDetail, bool>> isPayable = x =>
                           statusIds.Contains(x.StatusId) && x.IsExternalUserValidDate;
                    // Assignment runs right to left: OwnerSameAddress is cleared while
                    // VisibleSameAddressCheck still holds its previous value, so a check that was
                    // shown also clears EnabledMakePayment; the next two lines then reset the
                    // payment info service values to null.
                    PaymentEnabled = VisibleSameAddressCheck = OwnerSameAddress = false;
                    _paymentInfoService.OwnerSameAddress = null;
                    _paymentInfoService.ElegibilityStartDate = null;
                    var detail = await _policyDataService.GetPolicyPaymentInfo(AccountInfoService.PolicyId, AccountInfoService.PolicyType);
                    // Uses the due balance if positive, otherwise the next payment if positive,
                    // otherwise 0; for example, due 0 and next 120 gives 120, and due 50 gives 50.
                    var requiredBalance = (detail.DuePaymentBalance) > 0 ? detail.DuePaymentBalance
                        : (detail.NextPayment > 0 ? detail.NextPayment : 0);
                    InvoiceDetail? invoice = Invoices.AsQueryable().FirstOrDefault(isPayable);
                    // With nothing owed, PaymentEnabled stays false from the reset above and no
                    // balance is stored.
                    if (requiredBalance > 0)
                    {
                        PaymentEnabled = AccountInfoService.PaymentEnabled;

                        if (invoice is not null)
                        {
                            // The address confirmation is required only when the issuer has the
                            // permission, the policy has renewed after its first effective date,
                            // any due date equals the renewal date and the payable invoice's
                            // address is not yet confirmed; without a payable invoice it stays
                            // false.
                            VisibleSameAddressCheck =
                                SecurityHelper.HasPermission("Pay.RenewalAddressConfirmation", AccountInfoService.Issuer.ToString())
                                && AccountInfoService.RenewalDate > AccountInfoService.FirstEffectiveDate
                                && (!AccountInfoService.DueDate.HasValue || AccountInfoService.RenewalDate == AccountInfoService.DueDate)
                                && !invoice.IsAddressConfirmed;
                        }
                        // When the confirmation is shown, Make Payment stays disabled until the
                        // member ticks OwnerSameAddress.
                        EnabledMakePayment = !VisibleSameAddressCheck;
                        AccountInfoService.PaymentBalance = requiredBalance;
                        AccountInfoService.Balance = detail.Balance;
                        // Stores the payable invoice's number, or an empty string when no invoice
                        // qualifies.
                        AccountInfoService.PaymentBalanceInvoice = Invoices.AsQueryable().FirstOrDefault(isPayable)?.InvoiceNumber ?? string.Empty;
                    }
                }
                // Reset after every successful load, including when no year is selected.
                BalancePaid = false;
                LoadingInvoices = false;
            }
            catch (Exception)
            {
                // The loading flag is cleared before rethrowing so the view does not stay in its
                // loading state.
                LoadingInvoices = false;
                throw;
            }
        }

        public async Task LoadPayments()
        {
            try
            {
                LoadingPayments = true;
                if (SelectedPolicyYear is not null)
                {
                    var payments = await _policyDataService.GetPaymentDetails(AccountInfoService.PolicyId, SelectedPolicyYear.StartDate);
                    Payments = new ObservableCollection<PaymentDetail>(payments);
                }
                else
                {
                    // With no selected year the list is emptied rather than left showing the
                    // previous year's payments.
                    Payments = [];
                }
                LoadingPayments = false;
            }
            catch (Exception)
            {
                LoadingPayments = false;
                throw;
            }
        }

        public async Task LoadPolicyYears()
        {
            try
            {
                IsBusy = true;
                var policies = await _policyDataService.GetPolicyYears(AccountInfoService.PolicyId);
                // Years are sorted newest first and the newest is selected, which is also the year
                // SelectedPolicyYear falls back to.
                PolicyYears = [.. policies.OrderByDescending(x => x.StartDate)];
                SelectedPolicyYear = PolicyYears.FirstOrDefault();
                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
                throw;
            }
        }
        #endregion

        internal async void ShowPayment()
        {
            // ELVATIA members pay in the app; all other issuers are sent to the external member
            // portal after they confirm.
            if (AccountInfoService.Issuer == IssuerEnum.ELVATIA)
            {
                await ShowNavigationPage(typeof(PaymentMethodView));
            }
            else
            {
                if (await DialogService.ShowDialogAsync(Strings.MemberPortalMessage, Strings.Confirmation, Strings.Ok, Strings.Cancel))
                {
                    await Browser.OpenAsync("https://memberportal.carrier.example", BrowserLaunchMode.External);
                }
            }

        }
    }
}
