/*
 * Loads the support contacts for the account's issuer and acts on a tapped contact. Email contacts
 * are dropped, WhatsApp entries are listed first, and the rest are ordered by type and
 * description. Phone entries go to the base contact handler. A WhatsApp entry looks up the
 * policy's links, adds the contact's number to the WhatsApp link and opens the app through the app
 * load service.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using System.Diagnostics;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.MauiCore.Services;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.ViewModels;

public class ContactViewModel : BaseViewModel
{
    private readonly ISettingsDataService _settingsDataService;
    private readonly IAppLoadService _appLoadService;

    public ContactViewModel(IDialogService dialogService, ISettingsDataService settingsDataService,
        IAccountInfoService accountInfoService, IOrientationService orientationService,
        IAppLoadService appLoadService, IServiceProvider serviceProvider)
        : base(dialogService, accountInfoService, orientationService, serviceProvider)
    {
        _settingsDataService = settingsDataService;
        _appLoadService = appLoadService;
    }


    #region Observable

    private ObservableCollection<MobileContact> _contacts;

    public ObservableCollection<MobileContact> Contacts
    {
        get { return _contacts; }
        set { _contacts = value; OnPropertyChanged(nameof(Contacts)); }
    }

    #endregion
    
    public void HandleContact(MobileContact contact)
    {
        // Only the two phone types and WhatsApp are handled; any other type does nothing.
        switch (contact.ContactType)
        {
            case ContactTypeEnum.Phone1:
            case ContactTypeEnum.Phone2:
            {
                // Calls the base overload with the raw contact value, not this overload, which
                // takes a MobileContact.
                base.HandleContact(contact.Contact);
                break;
            }
            case ContactTypeEnum.WhatsApp:
                // HandleLink is async void, so this returns before the link opens.
                HandleLink(contact.Contact);
                break;
        }
    }

    public async Task LoadContacts()
    {
        try
        {
            IsBusy = true;

            var contacts = await _settingsDataService.GetContacts((int)AccountInfoService.Issuer);

            // The ordering keys are: WhatsApp first (key 0 against 1), then the enum value of
            // ContactType, then the description, with a null description compared as empty.
            Contacts = new ObservableCollection<MobileContact>(contacts
                .Where(c => c.ContactType != ContactTypeEnum.Email1 && c.ContactType != ContactTypeEnum.Email2)
                .OrderBy(x => x.ContactType == ContactTypeEnum.WhatsApp ? 0 : 1)
                .ThenBy(x => x.ContactType)
                .ThenBy(x => x.Description != null ? (string)x.Description : string.Empty)
                .ToList());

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
    /// async void: the caller cannot await this method, so a failure is shown here as an alert.
    /// </summary>
    public async void HandleLink(object contact)
    {
        try
        {
            IsBusy = true;

            // A null or empty contact skips the lookup and only clears IsBusy.
            if (!string.IsNullOrEmpty(contact?.ToString()))
            {
                var links = await _settingsDataService.GetLinks(AccountInfoService.PolicyId);

                // Takes the first link whose value contains the WhatsApp scheme. With no match it
                // stops quietly.
                var whatsAppLink = links.FirstOrDefault(l => l.LinkValue.Contains("whatsapp://"));
                if (whatsAppLink == null)
                {
                    IsBusy = false;
                    return;
                }

                whatsAppLink.LinkValue = $"{whatsAppLink.LinkValue}send?phone=+{contact?.ToString()?.Replace(" ", string.Empty)}";

                _appLoadService.OpenApp(whatsAppLink);
            }

            IsBusy = false;
        }
        catch (Exception e)
        {
            Debug.WriteLine(e.GetInnerMostException().Message);
            IsBusy = false;
            // Because of async void, the failure ends here as an alert and never reaches the
            // caller.
            await DialogService.ShowAlertAsync(e.GetInnerMostException().Message, Strings.Message, Strings.Ok);
        }

    }
}
