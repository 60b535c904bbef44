/*
 * Contract that sets the app's CultureInfo and reads back the current one.
 */
using System.Globalization;

namespace Renlevel.Mobile.Maui.Contracts.Services
{
    public interface ILocalizeService
    {
        void SetLocale(CultureInfo ci);

        CultureInfo GetCurrentCultureInfo();
    }
}
