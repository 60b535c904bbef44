/*
 * Supplies the services menu, which currently holds a single telemedicine entry whose visibility
 * follows AccountInfoService.HasTeleMedicine. It also reports whether any visible entry is
 * permitted for the account's issuer.
 */
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.Model;
using MenuItem = Renlevel.Mobile.Maui.Model.MenuItem;
using Renlevel.Mobile.Maui.Views;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Enums;
using Renlevel.Mobile.Model.Model;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using System.Linq;
using System;
using Newtonsoft.Json;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class ServicesViewModel : BaseViewModel {
        public ServicesViewModel(IDialogService dialogService, IAccountInfoService accountInfo,
                                 IOrientationService orientationService, IServiceProvider serviceProvider) : base(dialogService, accountInfo, orientationService, serviceProvider) { }

        /// <summary>
        /// Reads true when some visible item passes SecurityHelper.HasPermission for its Permission
        /// and the issuer's string form. The setter ignores its value and only raises a change
        /// notification, so bindings read the getter again.
        /// </summary>
        public bool HasElements { get => Menu.Any(x => x.Visible && SecurityHelper.HasPermission(x.Permission, AccountInfoService.Issuer.ToString())); set => OnPropertyChanged("HasElements"); }

        /// <summary>
        /// Filters on Visible only, not on permission, and sorts by Order.
        /// </summary>
        public List<MenuItem> ServicesViewMenu => Menu.Where(x => x.Visible ).OrderBy(x => x.Order).ToList();

        /// <summary>
        /// Built anew on every read, so Visible always reflects the current service flag.
        /// </summary>
        private IEnumerable<MenuItem> Menu => new List<MenuItem> {
                new MenuItem { 
                    ItemType = MenuEnums.PageEnum.Telemedicine, 
                    TargetType = typeof(TeleMedicine1View), 
                    Description = Renlevel.Mobile.Localization.Strings.TeleMedicine,
                    IconSource = "icontelemedicine.png",
                    Permission = "Call.TeleMedicine",
                    Visible = AccountInfoService.HasTeleMedicine
                },
        };
    
    }
}
