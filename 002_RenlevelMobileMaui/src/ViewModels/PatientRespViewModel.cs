/*
 * Backs a page that shows each policy member's deductibles and maximums for a chosen policy year.
 * LoadPolicyYears fetches the policy's years, sorts them newest first and selects the first.
 * LoadPolicyMembers then uses SelectedPolicyYear's StartDate to fetch members and turns each
 * member into a header row holding its deductible items. Until LoadPolicyYears runs,
 * SelectedPolicyYear holds the blank PolicyYear set in the constructor, so members would be
 * requested with that object's default StartDate. Both loads set IsBusy while they run and clear
 * it before rethrowing any error.
 */
using Microsoft.Extensions.DependencyInjection;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.Model;
using Renlevel.Mobile.Model.Model;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class PatientRespViewModel : BaseViewModel
    {
        #region Members

        private readonly IPolicyDataService _policyDataService;
        private readonly IServiceProvider _serviceProvider;
        private ObservableCollection<PolicyYear> _policyYears;

        private ObservableCollection<PatientRespHeaderModel> _itemDetails;
        private ObservableCollection<MemberDetail> _membersDetails;
        private MemberDetail _familyTotal;

        private PolicyYear _selectedPolicyYear;
        /// <summary>
        /// Captured once in the constructor, so the family total label keeps this culture even if
        /// the app language changes while this instance lives.
        /// </summary>
        private CultureInfo _cultureInfo;
        #endregion

        #region Properties

        public ObservableCollection<PolicyYear> PolicyYears
        {
            get => _policyYears;
            set
            {
                _policyYears = value;
                OnPropertyChanged(nameof(PolicyYears));
            }
        }

        public PolicyYear SelectedPolicyYear
        {
            get
            {
                // When no year is stored, the first entry of PolicyYears is picked;
                // LoadPolicyYears orders that list newest first.
                if (_selectedPolicyYear == null)
                {
                    PolicyYear firstResult = PolicyYears.FirstOrDefault();
                    if (firstResult != null)
                    {
                        _selectedPolicyYear = firstResult;
                    }
                }

                return _selectedPolicyYear;
            }
            set
            {
                // Null is never stored here; assigning null stores an empty PolicyYear instead, as
                // happens when LoadPolicyYears finds no years.
                _selectedPolicyYear = value ?? new PolicyYear();
                OnPropertyChanged(nameof(SelectedPolicyYear));
            }
        }


        public ObservableCollection<PatientRespHeaderModel> ItemDetails
        {
            get => _itemDetails;
            set
            {
                _itemDetails = value;
                OnPropertyChanged(nameof(ItemDetails));
            }
        }
        public ObservableCollection<MemberDetail> MembersDetails
        {
            get => _membersDetails;
            set
            {
                _membersDetails = value;
                OnPropertyChanged(nameof(MembersDetails));
            }
        }

        /// <summary>
        /// Get Member from dependent Family
        /// </summary>
        public MemberDetail FamilyTotal
        {
            get => _familyTotal;
            set
            {
                _familyTotal = value;
                OnPropertyChanged(nameof(FamilyTotal));
            }
        }
        #endregion
        #region Constructors - Functions

        public PatientRespViewModel(
            IDialogService dialogService,
            IPolicyDataService policyDataService,
            IAccountInfoService accountInfoService,
            IOrientationService orientationService,
            IServiceProvider serviceProvider) :
            base(dialogService, accountInfoService, orientationService, serviceProvider)
        {
            _policyDataService = policyDataService;
            _serviceProvider = serviceProvider;
            _policyYears = new ObservableCollection<PolicyYear>();
            _selectedPolicyYear = new PolicyYear();
            _itemDetails = new ObservableCollection<PatientRespHeaderModel>();

            // Construction fails with InvalidOperationException when the localization service is
            // not registered.
            ILocalizeService service = _serviceProvider.GetService<ILocalizeService>() 
                ?? throw new InvalidOperationException("ILocalizeService is not registered in the service provider.");

            _cultureInfo = service.GetCurrentCultureInfo();
        }

        public async Task LoadPolicyYears()
        {
            try
            {
                IsBusy = true;

                List<PolicyYear> policyYears = await _policyDataService.GetPolicyYears(AccountInfoService.PolicyId);

                // Sorted by StartDate, newest first, so years A (oldest), B and C (newest) are
                // listed C, B, A and C becomes the default selection.
                PolicyYears = new ObservableCollection<PolicyYear>(policyYears.OrderByDescending(x => x.StartDate));

                SelectedPolicyYear = PolicyYears.FirstOrDefault();

                IsBusy = false;
            }
            catch (Exception ex)
            {
                string error = ex.GetInnerMostException().Message;
                // Resets IsBusy so the page leaves its busy state, then rethrows with the original
                // stack trace for the caller to handle.
                IsBusy = false;
                throw;
            }
        }

        public async Task LoadPolicyMembers()
        {
            try
            {
                IsBusy = true;
                // OfText is static, so this assignment affects every MemberDetail instance, not
                // only the members loaded here.
                MemberDetail.OfText = Strings.of; /* variable static */

                var policyYear = SelectedPolicyYear;
                if (policyYear == null)
                {
                    IsBusy = false;
                    throw new InvalidOperationException("SelectedPolicyYear cannot be null when loading policy members.");
                }

                // Members are ordered by MemberTypeId; OrderBy is stable, so members with equal
                // type ids keep the order the service returned.
                var members = (await _policyDataService.GetMembersDetails(AccountInfoService.PolicyId, policyYear.StartDate)).OrderBy(x => x.MemberTypeId).ToList();

                // The entry with MemberId 0 is the family total. It is relabelled with the
                // localized TotalFamily text and moved to the end, so members of type 1, 2, 2 with
                // the total listed first end up as the three members followed by the total.
                MemberDetail MemberTotal = members.FirstOrDefault(x => x.MemberId == 0);
                if (MemberTotal != null)
                {
                    MemberTotal.FirstName = Strings.ResourceManager.GetString("TotalFamily", _cultureInfo);
                    members.Remove(MemberTotal);
                    members.Add(MemberTotal);
                }

                ItemDetails = new ObservableCollection<PatientRespHeaderModel>(
                members.Select(d =>
                {
                    // Each member becomes a header with its name and member type, holding one item
                    // per deductible detail; a member with no details gets an empty header.
                    var header = new PatientRespHeaderModel(d.FullName, d.MemberType);
                    header.AddRange(
                       d.DeductibleDetails.Select(x => new PatientRespItemModel
                        {
                            Maximum = x.Maximum,
                            Deductible = x.Deductible,
                            Type = x.Type
                        }));

                    return header;
                }));

                IsBusy = false;
            }
            catch (Exception ex)
            {
                string error = ex.GetInnerMostException().Message;
                IsBusy = false;
                throw;
            }
        }

        #endregion
    }
}
