/*
 * Holds the policy details shown to the user and fills them from IPolicyDataService in three
 * separate loads: general, contact and payment data. Each loader raises its own Loading flag and
 * copies the response fields onto the one shared PolicyDetail instance. It then assigns that
 * instance back to the property, which raises a change notification for it. The constructor
 * pre-fills every field so bindings have values before any load finishes. The payment load also
 * rebuilds the Deductibles list from the returned deductible details. The loaders write different
 * fields, so they can be called in any order.
 */
using System.Globalization;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.App;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Maui.Contracts.Services;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class PolicyViewModel : BaseViewModel
    {
        #region Private Properties
        private readonly IPolicyDataService _policyDataService;
        private PolicyDetail _policyDetail;
        private bool _loadingPolicyInfo;
        private bool _loadingContactInfo;
        private bool _loadingPaymentInfo;
        private bool _loadingDeductibleInfo;
        /// <summary>
        /// Set once in the constructor from the account's policy type. It is not refreshed if that
        /// type changes later.
        /// </summary>
        private bool _isIndividualPolicy;
        /// <summary>
        /// Formatted rows for the deductible list, rebuilt by LoadPolicyPaymentInfo. The same
        /// collection instance is kept and cleared rather than replaced.
        /// </summary>
        private ObservableCollection<PropertyValue> _deductibles;
        #endregion

        #region Public Properties
        public PolicyDetail PolicyDetail
        {
            get => _policyDetail;
            set
            {
                _policyDetail = value;
                OnPropertyChanged (nameof(PolicyDetail));
            }
        }

        public bool IsIndividual
        {
            get => _isIndividualPolicy;
            set
            {
                _isIndividualPolicy = value;
                OnPropertyChanged(nameof(IsIndividual));
            }
        }
        public bool LoadingPolicyInfo
        {
            get => _loadingPolicyInfo;
            set
            {
                _loadingPolicyInfo = value;
                OnPropertyChanged(nameof(LoadingPolicyInfo));
            }
        }
        public bool LoadingContactInfo
        {
            get => _loadingContactInfo;
            set
            {
                _loadingContactInfo = value;
                OnPropertyChanged(nameof(LoadingContactInfo));
            }
        }
        public bool LoadingPaymentInfo
        {
            get => _loadingPaymentInfo;
            set
            {
                _loadingPaymentInfo = value;
                OnPropertyChanged(nameof(LoadingPaymentInfo));
            }
        }
        public bool LoadingDeductibleInfo
        {
            get => _loadingDeductibleInfo;
            set
            {
                _loadingDeductibleInfo = value;
                OnPropertyChanged(nameof(LoadingDeductibleInfo));
            }
        }
        public ObservableCollection<PropertyValue> Deductibles
        {
            get => _deductibles;
            set
            {
                _deductibles = value;
                OnPropertyChanged(nameof(Deductibles));
            }
        }
        #endregion

        #region Constructors
        public PolicyViewModel(IDialogService dialogService, IPolicyDataService policyDataService, IAccountInfoService accountInfoService,  IOrientationService orientationService, IServiceProvider serviceProvider) : base(dialogService, accountInfoService, orientationService, serviceProvider)
        {
            _policyDataService = policyDataService;
            Deductibles = new ObservableCollection<PropertyValue>();
            // Text fields start as 60 spaces, dates as today and amounts as decimal.MinValue. Each
            // one is overwritten by whichever loader owns it.
            var emptyTex = new string(' ', 60);
            PolicyDetail = new PolicyDetail()
            {
                PolicyNumber = emptyTex,
                LegacyPolicyNumber = string.Empty,
                Issuer = emptyTex,
                PrimaryMember = emptyTex,
                DOB = DateTime.Today,
                Language = new StringLocalizable(emptyTex),
                PlanClass = emptyTex,
                PolicyStatus = new StringLocalizable(emptyTex),
                FirstEffectiveDate = DateTime.Today,
                Country = emptyTex,
                CountryZone = emptyTex,
                Address = emptyTex,
                Phone = emptyTex,
                Email = emptyTex,
                TotalPremium = decimal.MinValue,
                Currency = emptyTex,
                NextPayment = decimal.MinValue,
                NextPaymentDue = DateTime.Today,
                Balance = decimal.MinValue,
                PaymentFrequency = new StringLocalizable(emptyTex),
                DeductibleDetails = new List<DeductibleDetail>()
            };
            IsIndividual = accountInfoService.PolicyType == PolicyTypeEnum.Individual;
        }
        #endregion
        #region Public Methods
        public async Task LoadPolicyGeneralInfo()
        {
            try
            {
                LoadingPolicyInfo = true;
                // Uses the policy id and type held by AccountInfoService at the time of the call.
                var response = await _policyDataService.GetPolicyGeneralInfo(AccountInfoService.PolicyId , AccountInfoService.PolicyType);
                // Fields are written onto the existing PolicyDetail instance, so values set by the
                // constructor and by the other loaders stay in place.
                PolicyDetail.PolicyNumber = response.PolicyNumber;
                PolicyDetail.LegacyPolicyNumber = response.LegacyPolicyNumber;
                PolicyDetail.Issuer = response.Issuer;
                PolicyDetail.PrimaryMember = response.PrimaryMember;
                PolicyDetail.DOB = response.DOB;
                PolicyDetail.Language = response.Language;
                PolicyDetail.PlanClass = response.PlanClass;
                PolicyDetail.PolicyStatus = response.PolicyStatus;
                PolicyDetail.FirstEffectiveDate = response.FirstEffectiveDate;
                PolicyDetail.Country = response.Country;
                PolicyDetail.CountryZone = response.CountryZone;
                // Important: Used to reset the whole UI
                PolicyDetail = PolicyDetail;
                LoadingPolicyInfo = false;
            }
            catch (Exception e)
            {
                // On failure the flag is cleared so the loading indicator stops, and the exception
                // is rethrown for the caller to handle.
                Console.WriteLine(e.GetInnerMostException().Message);
                LoadingPolicyInfo = false;
                throw;
            }
        }
        public async Task LoadPolicyContactInfo()
        {
            try
            {
                LoadingContactInfo = true;
                var response = await _policyDataService.GetPolicyContactInfo(AccountInfoService.PolicyId , AccountInfoService.PolicyType);
                PolicyDetail.Address = response.Address;
                PolicyDetail.Phone = response.Phone;
                PolicyDetail.Email = response.Email;
                // Important: Used to reset the whole UI
                PolicyDetail = PolicyDetail;
                LoadingContactInfo = false;
            }
            catch (Exception e)
            {
                // Same cleanup as the general loader: clear the flag, then rethrow.
                Console.WriteLine(e.GetInnerMostException().Message);
                LoadingContactInfo = false;
                throw;
            }
        }
        public async Task LoadPolicyPaymentInfo()
        {
            try
            {
                // The chained assignment sets LoadingDeductibleInfo and then LoadingPaymentInfo to
                // true, because this one call feeds both the payment and the deductible sections.
                LoadingPaymentInfo = LoadingDeductibleInfo = true;
                var response = await _policyDataService.GetPolicyPaymentInfo(AccountInfoService.PolicyId , AccountInfoService.PolicyType);
                PolicyDetail.TotalPremium = response.TotalPremium;
                PolicyDetail.Currency = response.Currency;
                PolicyDetail.NextPayment = response.NextPayment;
                PolicyDetail.NextPaymentDue = response.NextPaymentDue;
                PolicyDetail.Balance = response.Balance;
                PolicyDetail.PaymentFrequency = response.PaymentFrequency;
                PolicyDetail.DeductibleDetails = response.DeductibleDetails;
                // Important: Used to reset the whole UI
                PolicyDetail = PolicyDetail;
                // Cleared first, so calling this method again replaces the rows instead of
                // appending to them.
                Deductibles.Clear();
                foreach (var deductibleDetail in PolicyDetail.DeductibleDetails)
                {
                    // Each row pairs the deductible type with its amount formatted as en-US
                    // currency, whatever the device culture. For example, 1500 becomes
                    // "$1,500.00".
                    Deductibles.Add(new PropertyValue()
                    {
                        Property = deductibleDetail.Type,
                        Value = string.Format(new CultureInfo("en-US"), "{0:C}", deductibleDetail.Deductible),
                    });
                }
                LoadingPaymentInfo = LoadingDeductibleInfo = false;
            }
            catch (Exception e)
            {
                // Unlike the general and contact loaders, a failure here is logged and not
                // rethrown, so the caller's await completes normally with both flags cleared.
                // Fields written before the failing step keep their new values.
                Console.WriteLine(e.GetInnerMostException().Message);
                LoadingPaymentInfo = LoadingDeductibleInfo = false;
            }
        }
        #endregion
    }
}
