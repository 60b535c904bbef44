/*
 * Gathers the data for a claim that carries several files and submits it. Files arrive as batches
 * through the weak-reference messenger. A batch that holds bills or medical records replaces the
 * earlier files of that type, and all other files add up. LoadMembers fills the member picker, and
 * GetDefaultPaymentMethod reads the selected member. SaveClaimMultiple builds a ClaimTemp from the
 * bound fields, sends it, and asks for OCR processing of the returned id before it pops back to
 * the root page. ValidateFiles and CleanData support the form around this flow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Utility;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.ViewModels;

public class ClaimMultipleViewModel : BaseViewModel
{
    private DateTime _dateOfServiceDate;

    private readonly IClaimService _claimService;
    private bool _isApplyToPremium;
    private string _comments;
    private DefaultBankInfoPaymentMethod _defaultPaymentMethod;

    /// <summary>
    /// Bound to the portal action; the constructor sets it to run OnPortalClicked.
    /// </summary>
    public required Command PortalCommand { get; set; }
    
    /// <summary>
    /// Localized section title, fixed at construction and read-only to the view.
    /// </summary>
    private string _billTitle = Strings.Bills;
    public string BillTitle => _billTitle;
    
    private string _medicalRecordTitle = Strings.MedicalRecords;
    public string MedicalRecordTitle => _medicalRecordTitle;

    /// <summary>
    /// Filled by GetDefaultPaymentMethod for the member selected at the time of that call.
    /// </summary>
    public DefaultBankInfoPaymentMethod DefaultPaymentMethod
    {
        set { _defaultPaymentMethod = value; OnPropertyChanged(nameof(DefaultPaymentMethod)); }
        get { return _defaultPaymentMethod; }
    }

    public string Comments
    {
        set { _comments = value; OnPropertyChanged(nameof(Comments)); }
        get { return _comments; }
    }

    public bool IsApplyToPremium
    {
        set { _isApplyToPremium = value; OnPropertyChanged(nameof(IsApplyToPremium)); }
        get { return _isApplyToPremium; }
    }

    public ClaimMultipleViewModel(IDialogService dialogService,
        IAccountInfoService accountInfoService, IOrientationService orientationService,
        IClaimService claimService, IPolicyDataService policyDataService, IServiceProvider serviceProvider)
        : base(dialogService, accountInfoService, orientationService, serviceProvider)
    {
        // An exception raised while wiring the messenger or the command is shown as an alert
        // instead of being thrown, so construction still completes.
        try
        {
            _claimService = claimService;

            //Bill Messenger
            WeakReferenceMessenger.Default.Register<ValueChangedMessage<List<ClaimFileTemp>>>(
                this,
                (recipient, message) =>
                {
                    // Each message carries one batch of temporary claim files.
                    var files = message.Value;

                    // The Files setter accepts null, so the list is recreated before the batch is
                    // merged.
                    if (_files == null)
                        _files = new List<ClaimFileTemp>();

                    // A type is replaced only when the batch contains that type. For example, with
                    // 2 bills and 1 medical record held, a batch of 1 bill leaves 1 medical record
                    // plus the new bill, while a batch of only medical records keeps both bills.
                    if (files.Any(f => f.ClaimFileTypeId == (int)ClaimFileTypeEnum.Bill))
                    {
                        if (_files.Any(f => f.ClaimFileTypeId == (int)ClaimFileTypeEnum.Bill))
                        {
                            _files.RemoveAll(f => f.ClaimFileTypeId == (int)ClaimFileTypeEnum.Bill);
                        }
                    }

                    if (files.Any(f => f.ClaimFileTypeId == (int)ClaimFileTypeEnum.MedicalRecord))
                    {
                        if (_files.Any(f => f.ClaimFileTypeId == (int)ClaimFileTypeEnum.MedicalRecord))
                        {
                            _files.RemoveAll(f => f.ClaimFileTypeId == (int)ClaimFileTypeEnum.MedicalRecord);
                        }
                    }

                    // The whole batch is appended, so files of any other type are never removed
                    // and build up across messages.
                    _files.AddRange(files);
                    
                });
            
            WeakReferenceMessenger.Default.Register<ValueChangedMessage<int>>(
                this,
                (recipient, message) =>
                {
                    var idx = message.Value;
                });

            _imageSource = "iconclose.png";

            PortalCommand = new Command(async () => await OnPortalClicked());
        }
        catch (Exception e)
        {
            // Reports the innermost exception's message, not the outer wrapper.
            DialogService.ShowAlertAsync(e.GetInnerMostException().Message, Strings.Message, Strings.Ok);
        }
    }
    
    
    #region Observable

    private ObservableCollection<MemberDetail> _members = new ObservableCollection<MemberDetail>();

    public ObservableCollection<MemberDetail> Members
    {
        get { return _members; }
        set { _members = value; OnPropertyChanged(nameof(Members)); }
    }

    /// <summary>
    /// Starts as an empty MemberDetail so that reads of MemberId before a selection do not hit
    /// null.
    /// </summary>
    private MemberDetail _selectedMembersPicker = new MemberDetail();

    public MemberDetail SelectedMembersPicker
    {
        get { return _selectedMembersPicker; }
        set { _selectedMembersPicker = value; OnPropertyChanged(nameof(SelectedMembersPicker)); }
    }

    public DateTime DateOfServiceDate
    {
        set { _dateOfServiceDate = value; OnPropertyChanged(nameof(DateOfServiceDate)); }
        get { return _dateOfServiceDate; }
    }

    /// <summary>
    /// Each read returns today's date, so the date of service has the current day as its upper
    /// bound.
    /// </summary>
    public DateTime MaxDate
    {
        get => DateTime.Today;
    }

    private string _imageSource = "iconclose.png";

    public string ImageSource
    {
        get { return _imageSource; }
        set { _imageSource = value; OnPropertyChanged(nameof(ImageSource)); }
    }

    private ClaimTemp _claimTemp = new ClaimTemp();

    public ClaimTemp ClaimTemp
    {
        get { return _claimTemp; }
        set { _claimTemp = value; OnPropertyChanged(nameof(ClaimTemp)); }
    }

    /// <summary>
    /// Working list of uploaded files, filled by the messenger handler and read by
    /// SaveClaimMultiple and ValidateFiles.
    /// </summary>
    private List<ClaimFileTemp> _files = new List<ClaimFileTemp>();

    public List<ClaimFileTemp> Files
    {
        get { return _files; }
        set { _files = value; OnPropertyChanged(nameof(Files)); }
    }

    #endregion

    /// <summary>
    /// Asks the service to delete a temporary file by its guid. The local Files list is left as it
    /// is, and any failure becomes an alert instead of an exception.
    /// </summary>
    public async Task RemoveClaimFileTemp(string guid)
    {
        try
        {
            await _claimService.RemoveClaimFileTemp(guid);
        }
        catch
        {
            await DialogService.ShowAlertAsync($"RemoveClaimFileTemp - {Strings.ServiceProblem}", Strings.Message,
                Strings.Ok);
        }
    }

    /// <summary>
    /// The submit path runs in order: save the claim, read the id, run OCR on that id, confirm,
    /// then navigate. An alert appears when either call fails or OCR fails. When the id is not
    /// positive, no OCR runs and no message is shown.
    /// </summary>
    public async Task SaveClaimMultiple()
    {
        try
        { 
            var files = new List<ClaimFileTemp>();
            // Each file is copied down to its Guid and type, with no claim detail link, so the
            // server gets only the references.
            files.AddRange(Files.Select(file => new ClaimFileTemp()
            {
                ClaimDetailTempId = null,
                Guid = file.Guid,
                ClaimFileTypeId = file.ClaimFileTypeId
            }));

            var claimTemp = new ClaimTemp
            {
                ClaimId = null,
                PolicyId = AccountInfoService.PolicyId,
                MemberId = SelectedMembersPicker.MemberId,
                ServiceDate = DateOfServiceDate,
                CreatedUser = AccountInfoService.UserName,
                ApplyToPremium = IsApplyToPremium,
                Comments = Comments,
                Files = files
            };

            var result = await _claimService.SaveClaimMultiple(claimTemp);
            if (result.Status == HttpStatusCode.OK)
            {
                // DataResponse is converted to the new temporary claim id; for example, "42" gives
                // 42, and only a value above 0 moves on to OCR.
                var claimTempId = Convert.ToInt32(result.DataResponse);

                if (claimTempId > 0)
                {
                    var ocrProcess = await _claimService.ProcessOCRClaimDetailTemp(claimTempId);
                    if (ocrProcess.Status == HttpStatusCode.OK)
                    {
                        await DialogService.ShowAlertAsync(
                            $"{Strings.SubmissionNumber}:{result.SubmissionNumber}",
                            Strings.Successful, Strings.Ok);
                        
                        // Pops to the root page only when a navigation stack is attached.
                        if (Navigation != null)
                            await Navigation.PopToRootAsync(true);
                    }
                    else
                    {
                        await DialogService.ShowAlertAsync($"SaveClaimMultiple - {Strings.ServiceProblem}",
                            Strings.Message,
                            Strings.Ok);
                    }
                }
            }
            else
            {
                await DialogService.ShowAlertAsync($"SaveClaimMultiple - {Strings.ServiceProblem}",
                    Strings.Message,
                    Strings.Ok);
            }
        }
        catch (Exception e)
        {
            // After logging, the exception is rethrown, so the caller must handle submit failures.
            var er = e.GetInnerMostException().Message;
            Debug.WriteLine(e);
            throw;
        }
    }


    /// <summary>
    /// Replaces the member list. Unlike the claim list screen, it leaves the current selection
    /// unchanged.
    /// </summary>
    public async Task LoadMembers()
    {
        try
        {
            IsBusy = true;

            var members = await _claimService.GetClaimMembers(AccountInfoService.PolicyNumber);

            Members = new ObservableCollection<MemberDetail>(members);

            IsBusy = false;
        }
        catch (Exception e)
        {
            Console.WriteLine(e.GetInnerMostException().Message);
            // IsBusy is cleared on the failure path too, so the busy indicator does not stay on.
            IsBusy = false;
            throw;
        }
    }

    /// <summary>
    /// Uses the MemberId of the current selection, so it must run after a member is picked.
    /// Exceptions pass on to the caller.
    /// </summary>
    public async Task GetDefaultPaymentMethod()
    {
        try
        {
            DefaultPaymentMethod = await _claimService.GetDefaultPaymentMethod(SelectedMembersPicker.MemberId);
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
    }

    /// <summary>
    /// Only DateOfServiceDate goes through its setter. The files, members, selection, premium flag
    /// and comments are written straight to their fields, so no change notification is raised for
    /// them.
    /// </summary>
    public void CleanData()
    {
        _files = new List<ClaimFileTemp>();
        DateOfServiceDate = DateTime.Today;
        _members = new();
        _selectedMembersPicker = new();
        _isApplyToPremium = false;
        _comments = string.Empty;
    }

    /// <summary>
    /// True only when at least one bill is present; medical records alone do not count.
    /// </summary>
    public bool ValidateFiles()
    {
        return Files.Any(f => f.ClaimFileTypeId == (int)ClaimFileTypeEnum.Bill);
    }

    /// <summary>
    /// Opens the member portal in the external browser, but only after the user confirms the
    /// dialog.
    /// </summary>
    public async Task OnPortalClicked()
    {
        if (await DialogService.ShowDialogAsync(Strings.MemberPortalMessage, Strings.Confirmation, Strings.Ok,
            Strings.Cancel))
        {
            await Browser.Default.OpenAsync("https://memberportal.example", BrowserLaunchMode.External);
        }
    }
}
