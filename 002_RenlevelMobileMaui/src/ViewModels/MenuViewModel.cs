/*
 * Builds the app's navigation entries and exposes two filtered, ordered views of them, one for the
 * side drawer and one for the main screen. Menu creates a fresh list on every access, so each
 * entry's visibility is computed from the account service's current values, such as ID card
 * availability, policy type and telemedicine. An entry reaches a view only if it is visible and
 * its Type flags include that view's flag, so entries marked Drawer | MainView appear in both.
 */
using Renlevel.Mobile.Maui.Model;
using MenuItem = Renlevel.Mobile.Maui.Model.MenuItem;
using Renlevel.Mobile.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.MauiCore.Enums;
using Microsoft.Extensions.DependencyInjection;
using Renlevel.Mobile.Model.Enums;

namespace Renlevel.Mobile.Maui.ViewModels;

public class MenuViewModel : BaseViewModel
{
    #region Constructor

    public MenuViewModel(
        IDialogService dialogService,
        IUserDataService userDataService,
        IAccountInfoService accountInfo,
        IOrientationService orientationService,
        IServiceProvider serviceProvider)
        : base(dialogService, accountInfo, orientationService, serviceProvider)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Recomputed on every read. LINQ's OrderBy is stable, so items with equal Order keep the
    /// position they have in Menu.
    /// </summary>
    public List<MenuItem> DrowerMenu => Menu.Where(x => x.Visible && x.Type.HasFlag(MenuEnums.MenuTypeEnum.Drawer))
        .OrderBy(x => x.Order).ToList();

    /// <summary>
    /// Uses the same filter with the MainView flag; Home and Logout carry only Drawer, so they
    /// never appear here.
    /// </summary>
    public List<MenuItem> MainViewMenu => Menu.Where(x => x.Visible && x.Type.HasFlag(MenuEnums.MenuTypeEnum.MainView))
        .OrderBy(x => x.Order).ToList();

    #endregion    

    #region Menu Attributes

    /// <summary>
    /// Expression-bodied, so every access builds new MenuItem instances; a list read earlier does
    /// not reflect later account changes until the views are read again.
    /// </summary>
    IEnumerable<MenuItem> Menu =>
        new List<MenuItem>()
        {
            new MenuItem
                {
                    // Entries with no Visible assignment, such as Home, Policy and Logout, rely on
                    // MenuItem's default for that property. Invoices shows only for Basic
                    // policies, and Claims for Basic or Platinum. The call entry sets no Type, so
                    // whether it appears in either view depends on the default Type value.
                    ItemType = MenuEnums.PageEnum.Home,
                    TargetType = typeof(MainView),
                    Description = Strings.Home,
                    IconSource = "iconhome.png",
                    Type = MenuEnums.MenuTypeEnum.Drawer
                },
            new MenuItem
                {
                    ItemType = MenuEnums.PageEnum.Idcard,
                    TargetType = typeof(IdCardView),
                    Description = Strings.IdCard,
                    IconSource = "iconidcardmenu.png",
                    Type = MenuEnums.MenuTypeEnum.Drawer,
                    Visible = AccountInfoService.IdCardAvailable
                },
            new MenuItem
                {
                    ItemType = MenuEnums.PageEnum.Policy,
                    TargetType = typeof(PolicyView),
                    Description = Strings.PolicyInformation,
                    IconSource = "iconpolicy.png",
                    Type = MenuEnums.MenuTypeEnum.Drawer | MenuEnums.MenuTypeEnum.MainView
                },
            new MenuItem
                {
                    ItemType = MenuEnums.PageEnum.PatientResp,
                    TargetType = typeof(PatientRespView),
                    Description = Strings.PatientResponsibility,
                    IconSource = "iconpayments.png",
                    Type = MenuEnums.MenuTypeEnum.Drawer | MenuEnums.MenuTypeEnum.MainView,
                },
            new MenuItem
                {
                    ItemType = MenuEnums.PageEnum.Agent,
                    TargetType = typeof(AgentView),
                    Description = Strings.AgentInformation,
                    IconSource = "iconagentinfo.png",
                    Type = MenuEnums.MenuTypeEnum.Drawer | MenuEnums.MenuTypeEnum.MainView
                },
            new MenuItem
                {
                    ItemType = MenuEnums.PageEnum.Invoices,
                    TargetType = typeof(InvoicesView),
                    Description = Strings.Invoices,
                    IconSource = "iconpayments.png",
                    Type = MenuEnums.MenuTypeEnum.Drawer | MenuEnums.MenuTypeEnum.MainView,
                    Visible = AccountInfoService.PolicyType == PolicyTypeEnum.Basic
                },
                new MenuItem
                {
                    ItemType = MenuEnums.PageEnum.Claim,
                    TargetType = typeof(ClaimView),
                    Description = Strings.Claims,
                    IconSource = "iconclaims.png",
                    Type = MenuEnums.MenuTypeEnum.Drawer | MenuEnums.MenuTypeEnum.MainView,
                    Permission = "Call.CustomerClaim",
                    Visible = AccountInfoService.PolicyType == PolicyTypeEnum.Basic || AccountInfoService.PolicyType == PolicyTypeEnum.Platinum
                },
            new MenuItem
                {
                    ItemType = MenuEnums.PageEnum.Documents,
                    TargetType = typeof(DocumentsView),
                    Description = Strings.Documents,
                    IconSource = "icondocuments.png",
                    Type = MenuEnums.MenuTypeEnum.Drawer | MenuEnums.MenuTypeEnum.MainView
                },
            new MenuItem
                {
                    ItemType = MenuEnums.PageEnum.Services,
                    TargetType = typeof(ServicesView),
                    Permission = "Call.CustomerService",
                    Description = Strings.Services,
                    IconSource = "iconsupport.png",
                    Type = MenuEnums.MenuTypeEnum.Drawer | MenuEnums.MenuTypeEnum.MainView,
                    // TeleMedicine
                    Visible = HasAvailableServices()
                },
            new MenuItem
                {
                    ItemType = MenuEnums.PageEnum.Links,
                    TargetType = typeof(LinksView),
                    Description = Strings.Links,
                    IconSource = "iconlinks.png",
                    Type = MenuEnums.MenuTypeEnum.Drawer | MenuEnums.MenuTypeEnum.MainView
                },
            new MenuItem()
                {
                    ItemType = MenuEnums.PageEnum.CustomerServiceCall,
                    Description = Strings.CallCustomerService,
                    IconSource = "iconphonemenu.png",
                },
            new MenuItem()
                {
                    ItemType = MenuEnums.PageEnum.Logout,
                    Description = Strings.Logout,
                    IconSource = "iconlogout.png",
                    Type = MenuEnums.MenuTypeEnum.Drawer,
                },
        };

    #endregion
    
    /// <summary>
    /// Wraps the telemedicine flag that decides whether the Services entry is visible; it is read
    /// again each time Menu is built.
    /// </summary>
    bool HasAvailableServices()
    {
        return AccountInfoService.HasTeleMedicine;
    }
}
