/*
 * Holds the agent details for the signed-in account and fetches them on demand. The constructor
 * seeds AgentDetails with dash placeholders so that bound fields show "-" before any load.
 * LoadAgentInfo asks the policy data service for the agent whose id comes from the account info
 * service, then replaces the whole object, which raises a change notification. IsBusy is cleared
 * on both success and failure.
 */
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.ViewModels;

public class AgentViewModel : BaseViewModel
{
    private readonly IPolicyDataService _policyDataService;
    private AgentDetail _agentDetails;

    public AgentViewModel(IDialogService dialogService,
        IPolicyDataService policyDataService,
        IAccountInfoService accountInfoService,
        IOrientationService orientationService,
        IServiceProvider serviceProvider)
        : base(dialogService,
              accountInfoService,
              orientationService,
              serviceProvider)
    {
        _policyDataService = policyDataService;
        AgentDetails = new AgentDetail
        {
            Name = "-",
            Address = "-",
            Country = "-",
            Email = "-",
            Phone = "-"
        };
    }

    /// <summary>
    /// Get or set the Agent Details.
    /// </summary>
    public AgentDetail AgentDetails
    {
        get => _agentDetails;
        set
        {
            _agentDetails = value;
            // Only replacing the whole object notifies here. Changing a property on the current
            // AgentDetail raises nothing from this class.
            OnPropertyChanged(nameof(AgentDetails));
        }
    }

    /// <summary>
    /// Loads the agent details for the logged in user.
    /// </summary>
    /// <returns></returns>
    public async Task LoadAgentInfo()
    {
        try
        {
            IsBusy = true;
            // The assignment runs only after the await succeeds, so a failed fetch leaves the
            // previous details in place.
            AgentDetails = await _policyDataService.GetAgentDetails(AccountInfoService.AgentId);
            IsBusy = false;
        }
        catch (Exception e)
        {
            var message = e.GetInnerMostException().Message;
            IsBusy = false;
            // The bare throw keeps the original stack trace, and the caller must handle the
            // failure.
            throw;
        }
    }
}
