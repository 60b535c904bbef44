using Android.Util;
using Microsoft.Extensions.DependencyInjection;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using System.Globalization;
using System.Threading;
using Localization = Renlevel.Mobile.Localization;

namespace Renlevel.Mobile.Maui.Platforms.Android.Services
{
    /// <summary>
    /// Localize service
    /// </summary>
    public class LocalizeService : ILocalizeService
    {
        /// <summary>
        /// Set a especific Locale
        /// </summary>
        /// <param name="ci">Culture info</param>
        public void SetLocale(CultureInfo ci)
        {
            // Sets both culture and UI culture on the current thread only.
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        /// <summary>
        /// Get the current culture from the settings
        /// </summary>
        /// <returns>The current culture info</returns>
        public CultureInfo GetCurrentCultureInfo()
        {
            // Only "en", "es" or "pt" come from the settings, so the fallbacks below guard other
            // codes.
            string language = App.Services.GetService<IAccountInfoService>().ApplicationLanguageCode;
            try
            {
                return new CultureInfo(language);
            }
            catch (CultureNotFoundException exc1)
            {
                Log.Debug("BD2go", exc1.Message);
                try
                {
                    // Retries with the platform's language code after mapping, and gives "en" if
                    // that fails too.
                    return new CultureInfo(ToDotnetFallbackLanguage(new PlatformCulture(language)));
                }
                catch (CultureNotFoundException exc2)
                {
                    Log.Debug("BD2go", exc2.Message);
                    return new CultureInfo("en");
                }
            }
        }

        /// <summary>
        /// To dotnet fallback language
        /// </summary>
        /// <param name="platCulture">Platform culture</param>
        /// <returns>Plat culture leanguage code</returns>
        private string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {
            string dotnetLanguage = platCulture.LanguageCode;
            // "gsw" has no .NET culture, so Swiss German falls back to "de-CH".
            if (platCulture.LanguageCode == "gsw") dotnetLanguage = "de-CH"; // German Switzerland
            return dotnetLanguage;
        }
    }
}
