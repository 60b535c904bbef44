/*
 * Backs the claim terms screen. It holds the chosen member, claimant, policy number and
 * form-enabled flag, and turns the member into a new claim object: a single Claim dated today, or
 * a ClaimTemp for the multi-file flow.
 */
using System;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.ViewModels;

public class ClaimTermAndCondicionsViewModel(IDialogService dialogService,
    IAccountInfoService accountInfoService, IOrientationService orientationService,
    IClaimService claimService, IPolicyDataService policyDataService, IServiceProvider serviceProvider)
    : BaseViewModel(dialogService,
    accountInfoService, orientationService, serviceProvider)
    {
        #region Observable

        private MemberDetail _memberDetail;

        public MemberDetail MemberDetail
        {
            set { _memberDetail = value; OnPropertyChanged(nameof(MemberDetail)); }
            get { return _memberDetail; }
        }

        private string _claimant;

        public string Claimant
        {
            set { _claimant = value; OnPropertyChanged(nameof(Claimant)); }
            get { return _claimant; }
        }

        /// <summary>
        /// Copied from account info once at construction and afterwards changes only through its
        /// setter.
        /// </summary>
        private string _policyNumber = accountInfoService.PolicyNumber;

        public string PolicyNumber
        {
            set { _policyNumber = value; OnPropertyChanged(nameof(PolicyNumber)); }
            get { return _policyNumber; }
        }
        
        private bool _isClaimFormEnable;

        public bool IsClaimFormEnable
        {
            set { _isClaimFormEnable = value; OnPropertyChanged(nameof(IsClaimFormEnable)); }
            get { return _isClaimFormEnable; }
        }
        #endregion

        /// <summary>
        /// Needs MemberDetail to be set first, because it reads MemberId from the field directly.
        /// The claim date is today.
        /// </summary>
        public Claim CreateClaim()
        {
            return new Claim()
            {
                MemberId = _memberDetail.MemberId,
                MemberDetail = _memberDetail,
                ClaimDate = DateTime.Today
            };
        }
        
        /// <summary>
        /// Only MemberId is filled; the multi-file screen supplies the rest.
        /// </summary>
        public ClaimTemp CreateClaimMultiple()
        {
            return new ClaimTemp()
            {
                MemberId = _memberDetail.MemberId
            };
        }
    }
