/*
 * Lists the claims of one member page by page and shows that member's total claim count.
 * LoadMembers fills the picker and selects the first member, and LoadClaims and LoadTotalClaims
 * then query by the selected MemberId. Paging follows the number of claims already loaded, so each
 * call appends the next page of 20. All three methods log a failure and rethrow it.
 */
using System.Threading.Tasks;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.ViewModels;

public class ClaimViewModel : BaseViewModel
{
    private readonly IClaimService _claimService;
    private int _skip;
    /// <summary>
    /// Page size sent with each claim search.
    /// </summary>
    private int _take;
    private bool _isLoadingMore;

    /// <summary>
    /// Fixed permission name exposed to the view for the create-claim action.
    /// </summary>
    public string CreateClaimBtnPermission => "Create.CustomerClaim";

    #region Members Search    

    public ClaimViewModel(IDialogService dialogService,
        IAccountInfoService accountInfoService, IOrientationService orientationService,
        IClaimService claimService, IPolicyDataService policyDataService, IServiceProvider serviceProvider)
        : base(dialogService, accountInfoService, orientationService, serviceProvider)
    {
        _claimService = claimService;
        _claims = new ObservableCollection<ClaimDetail>();
        _members = new ObservableCollection<MemberDetail>();
        _selectedMembersPicker = new MemberDetail();
        _isCreateClaimEnable = false;
        _hasTotalClaim = false;
        _totalClaim = 0;
        _skip = 0;
        _take = 20;
    }

    #endregion

    #region Observable

    private ObservableCollection<ClaimDetail> _claims;

    public ObservableCollection<ClaimDetail> Claims
    {
        get { return _claims; }
        set { _claims = value; OnPropertyChanged(nameof(Claims)); }
    }

    private ObservableCollection<MemberDetail> _members;

    public ObservableCollection<MemberDetail> Members
    {
        get { return _members; }
        set { _members = value; OnPropertyChanged(nameof(Members)); }
    }

    private MemberDetail _selectedMembersPicker;

    public MemberDetail SelectedMembersPicker
    {
        get { return _selectedMembersPicker; }
        set { _selectedMembersPicker = value; OnPropertyChanged(nameof(SelectedMembersPicker)); }
    }

    private bool _isCreateClaimEnable;

    public bool IsCreateClaimEnable
    {
        set { _isCreateClaimEnable = value; OnPropertyChanged(nameof(IsCreateClaimEnable)); }
        get { return _isCreateClaimEnable; }
    }

    private bool _hasTotalClaim;

    public bool HasTotalClaim
    {
        set { _hasTotalClaim = value; OnPropertyChanged(nameof(HasTotalClaim)); }
        get { return _hasTotalClaim; }
    }

    private int _totalClaim;

    public int TotalClaim
    {
        set { _totalClaim = value; OnPropertyChanged(nameof(TotalClaim)); }
        get { return _totalClaim; }
    }

    #endregion

    public async Task LoadClaims()
    {
        try
        {
            IsBusy = true;
            
            // The offset equals the number of claims already shown, and a null or empty list gives
            // 0. For example, with 20 loaded, the next request asks for items 20 to 39.
            var skip = Claims?.Count > 0 ? Claims.Count : 0;

            // The 0 and the two empty strings are passed as fixed arguments. Sorting applies only
            // within the fetched page: page one [5, 3] followed by page two [9, 1] shows as 5, 3,
            // 9, 1.
            var claims = await _claimService.SearchClaimsByMember(AccountInfoService.PolicyId,
                SelectedMembersPicker.MemberId, 0, string.Empty, string.Empty, skip, _take);

            // Appends the fetched page, sorted newest claim number first, to the claims already
            // shown.
            Claims = new ObservableCollection<ClaimDetail>((skip > 0 ? Claims : Enumerable.Empty<ClaimDetail>()).Concat(claims.OrderByDescending(c => c.ClaimNumber)));

            IsBusy = false;
        }
        catch (Exception e)
        {
            Debug.WriteLine(e.GetInnerMostException().Message);
            IsBusy = false;
            throw;
        }
    }

    /// <summary>
    /// HasTotalClaim turns true only after a successful count. On failure both values keep their
    /// earlier state and the exception is rethrown.
    /// </summary>
    public async Task LoadTotalClaims()
    {
        try
        {
            var totalClaims = await _claimService.GetTotalClaimsByMember(AccountInfoService.PolicyId
                , SelectedMembersPicker.MemberId
                , 0
                , string.Empty
                , string.Empty);


            HasTotalClaim = true;
            TotalClaim = totalClaims;
        }
        catch (Exception e)
        {
            Debug.WriteLine(e.GetInnerMostException().Message);
            throw;
        }
    }

    public async Task LoadMembers()
    {
        try
        {
            IsBusy = true;

            var members = await _claimService.GetClaimMembers(AccountInfoService.PolicyNumber);

            Members = new ObservableCollection<MemberDetail>(members);

            // Falls back to an empty MemberDetail when the policy has no members, so later
            // MemberId reads do not hit null.
            SelectedMembersPicker = Members.FirstOrDefault() ?? new MemberDetail();

            IsBusy = false;
        }
        catch (Exception e)
        {
            Console.WriteLine(e.GetInnerMostException().Message);
            IsBusy = false;
            throw;
        }
    }
}
