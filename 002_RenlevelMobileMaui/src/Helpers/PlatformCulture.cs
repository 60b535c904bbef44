namespace Renlevel.Mobile.Maui.Helpers
{
    /// <summary>
    /// A platform culture name such as "pt_BR" or "es-MX", read for its language code ("pt", "es").
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            LanguageCode = (platformCultureString ?? string.Empty).Replace("_", "-").Split('-')[0];
        }

        public string LanguageCode { get; }
    }
}
