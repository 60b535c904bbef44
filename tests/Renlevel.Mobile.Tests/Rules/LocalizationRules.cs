// Rules of the texts (001 and the server's localized texts): Spanish and Portuguese members read
// their language, any other culture reads English, and a text the app lacks shows its key.
using System.Collections;
using System.Globalization;
using System.Resources;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Model.Model.App;
using Xunit;

namespace Renlevel.Mobile.Tests.Rules;

public class LocalizationRules
{
    [Theory]
    [InlineData("es-MX", "Inicio")]
    [InlineData("fr-FR", "Home")]
    public void Regional_cultures_use_their_language_and_others_fall_back_to_English(string culture, string home) =>
        Assert.Equal(home, Strings.ResourceManager.GetString(nameof(Strings.Home), new CultureInfo(culture)));

    [Theory]
    [InlineData("es")]
    [InlineData("pt")]
    public void Every_text_is_translated(string language)
    {
        // Only entries with non-blank text are kept, so a blank translation counts as missing.
        static HashSet<string> Keys(ResourceSet set) => set.Cast<DictionaryEntry>()
            .Where(e => !string.IsNullOrWhiteSpace(e.Value as string)).Select(e => (string)e.Key).ToHashSet();
        // tryParents is false, so each set holds only that culture's own entries, and fallback
        // cannot hide a key that es or pt lacks.
        var english = Keys(Strings.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, false));
        var translated = Keys(Strings.ResourceManager.GetResourceSet(new CultureInfo(language), true, false));
        // Ordering the difference lists any missing keys in a stable order when the test fails.
        Assert.Empty(english.Except(translated).Order());
    }

    [Theory]
    [InlineData("pt-BR", "Home", "Início")]
    [InlineData("pt-BR", "NoSuchText", "NoSuchText")]
    [InlineData("pt-BR", null, "")]
    public void Page_texts_follow_the_ui_culture_and_a_missing_text_shows_its_key(string culture, string key, string shown)
    {
        var saved = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try
        {
            // ProvideValue is given no service provider. The rows cover a found key, an unknown
            // key returned as it stands, and a null key giving an empty string.
            Assert.Equal(shown, new TranslateExtension { Text = key }.ProvideValue(null));
        }
        finally
        {
            CultureInfo.CurrentUICulture = saved;
        }
    }

    /// <summary>Texts that come from the server carry one value per language.</summary>
    [Theory]
    [InlineData("pt", "Ativa")]
    [InlineData("es", "Active")]
    [InlineData("fr", "Active")]
    public void Server_texts_fall_back_to_English_when_the_language_is_missing_or_empty(string language, string shown)
    {
        var status = new StringLocalizable(new Dictionary<string, string> { ["en"] = "Active", ["es"] = "", ["pt"] = "Ativa" });
        // es holds an empty string and fr has no entry; both give the en value.
        Assert.Equal(shown, status.GetValueByLanguage(language));
    }
}
