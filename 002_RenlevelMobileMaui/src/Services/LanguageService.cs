/*
 * Gives the current two-letter language code by reading it from the account service that the app's
 * service provider resolves.
 */
using Microsoft.Extensions.DependencyInjection;
using Renlevel.Mobile.Model.Contracts;
using Renlevel.Mobile.MauiCore.Contracts.Model;

namespace Renlevel.Mobile.Maui.Services
{
    public class LanguageService : ILanguageService
    {
        /// <summary>
        /// The service is looked up on every read, so it must be registered in App.Services.
        /// </summary>
        public string LanguageCode => App.Services.GetService<IAccountInfoService>().ApplicationLanguageCode;
    }
}
