/*
 * Looks up Text as a key in the Strings resource manager and falls back to the key itself when no
 * entry exists; a null Text yields an empty string.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Renlevel.Mobile.Maui.Helpers
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        readonly CultureInfo? ci;
        const string ResourceId = "Renlevel.Mobile.Localization.Strings";

        public TranslateExtension()
        {
        }

        public string Text { get; set; }

        public object? ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            // ci is never assigned, so it is null and the lookup uses the current UI culture.
            var translation = Localization.Strings.ResourceManager.GetString(Text, ci);

            if (translation == null)
            {
                translation = Text;
            }

            return translation;
        }
    }
}
