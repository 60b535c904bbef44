/*
 * Exposes one claim's detail for display, plus a command that opens its report in the device's
 * default browser. Detail starts as an empty ClaimDetail until a caller assigns one. HandleCommand
 * runs HandleLabelEOB, which builds the report address from the UrlConstants base, the claim's
 * identifiers and the app language.
 */
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Utility;
using Renlevel.Mobile.Model.Model;
using System.Web;

namespace Renlevel.Mobile.Maui.ViewModels;

public class ClaimDetailViewModel : BaseViewModel
{
    private readonly IClaimService _claimService;
    private readonly UrlConstants _urlConstants;
    private ClaimDetail _detail;

    public ClaimDetailViewModel(IDialogService dialogService,
        IAccountInfoService accountInfoService,
        IOrientationService orientationService,
        IClaimService claimService,
        IPolicyDataService policyDataService,
        IServiceProvider serviceProvider)
        : base(dialogService,
              accountInfoService,
              orientationService,
              serviceProvider)
    {
        _claimService = claimService;
        _urlConstants = new UrlConstants(accountInfoService);
        _detail = new ClaimDetail();

        // The can-execute check reads IsBusy each time the command is queried.
        HandleCommand = new Command(HandleLabelEOB, () => !IsBusy);
    }

    /// <summary>
    /// Gets the command that opens the EOB report.
    /// </summary>
    public Command HandleCommand { get; }

    /// <summary>
    /// Gets or sets the full claim detail
    /// </summary>
    public ClaimDetail Detail
    {
        get => _detail;
        set
        {
            _detail = value;
            OnPropertyChanged(nameof(Detail));
        }
    }

    /// <summary>
    /// This will open eob url in device's default browser
    /// </summary>
    public void HandleLabelEOB()
    {
        // Note that claimHeaderId is filled from ClaimNumber, not from a header field. For
        // example, ClaimId 5, ClaimNumber 77 and a language enum value of 1 append
        // ?claimId=5&claimHeaderId=77&languageId=1 to the report base URL.
        var url = $"{_urlConstants.ViewReportEobUrl}?claimId={Detail.ClaimId}&claimHeaderId={Detail.ClaimNumber}&languageId={(int)AccountInfoService.ApplicationLanguage}";
        // new Uri throws UriFormatException when the assembled string is not a valid absolute URI.
        Launcher.OpenAsync(new Uri(url));
    }
}
