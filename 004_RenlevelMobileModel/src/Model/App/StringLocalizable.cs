/*
 * Holds one text in several languages as a list of language-code and value pairs, and shows it in
 * the language a shared static service reports. Every read goes through GetValueByLanguage, which
 * falls back to the "en" entry when the requested code is missing or its text is empty. ToString
 * and the implicit string conversion return that value for the service's current code, or the
 * English text when no service is set. Each language property's setter replaces the first pair
 * with its code and then appends the new one.
 */
using Renlevel.Mobile.Model.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace Renlevel.Mobile.Model.Model.App
{
    public class StringLocalizable
    {
        #region Props

        /// <summary>
        /// Lookups take the first pair with a matching key, so duplicate keys passed in through the
        /// list constructor are shadowed.
        /// </summary>
        private List<KeyValuePair<string, string>> _languages;
        /// <summary>
        /// Static, so it is shared by every instance and decides the language for all of them at
        /// once.
        /// </summary>
        public static ILanguageService LanguageService { set; get; }

        /// <summary>
        /// For example, when the service reports "pt" and there is no "pt" pair, the English text
        /// is returned.
        /// </summary>
        public string DefaultLanguage => LanguageService == null ? EN : GetValueByLanguage(LanguageService.LanguageCode);

        public int LanguageOverride { set; get; }

        public string ES

        {
            get { return GetValueByLanguage("es"); }
            set
            {
                // A default KeyValuePair has a null Key, so a non-null Key means a match was
                // found.
                var languageD = _languages.FirstOrDefault(x => x.Key == "es");
                if (languageD.Key != null)
                    _languages.Remove(languageD);

                // A null value is stored as "", which makes later reads fall back to English.
                _languages.Add(new KeyValuePair<string, string>("es", value ?? ""));
            }
        }

        public string EN
        {
            get => GetValueByLanguage("en");
            set
            {
                var languageD = _languages.FirstOrDefault(x => x.Key == "en");
                if (languageD.Key != null)
                    _languages.Remove(languageD);

                _languages.Add(new KeyValuePair<string, string>("en", value ?? ""));
            }
        }

        public string IT
        {
            get => GetValueByLanguage("it");
            set
            {
                var languageD = _languages.FirstOrDefault(x => x.Key == "it");
                if (languageD.Key != null)
                    _languages.Remove(languageD);

                _languages.Add(new KeyValuePair<string, string>("it", value ?? ""));
            }
        }

        public string FR
        {
            get => GetValueByLanguage("fr");
            set
            {
                var languageD = _languages.FirstOrDefault(x => x.Key == "fr");
                if (languageD.Key != null)
                    _languages.Remove(languageD);

                _languages.Add(new KeyValuePair<string, string>("fr", value ?? ""));
            }
        }

        public string PT
        {
            get => GetValueByLanguage("pt");
            set
            {
                var languageD = _languages.FirstOrDefault(x => x.Key == "pt");
                if (languageD.Key != null)
                    _languages.Remove(languageD);

                _languages.Add(new KeyValuePair<string, string>("pt", value ?? ""));
            }
        }

        #endregion Props

        #region Constructor

        public StringLocalizable()
        {
            _languages = new List<KeyValuePair<string, string>>();
        }

        public StringLocalizable(Dictionary<string, string> dictionaryOfLanguages)
        {
            // The pairs are copied into a new list, so later setters do not change the caller's
            // dictionary.
            _languages = dictionaryOfLanguages != null ? dictionaryOfLanguages.ToList() : new List<KeyValuePair<string, string>>();
        }

        public StringLocalizable(string value)
        {
            // A null value is stored as is, so reading "en" returns null rather than "".
            _languages = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("en", value)
            };
        }

        public StringLocalizable(List<KeyValuePair<string, string>> listOfLanguages)
        {
            // The caller's list is kept, not copied, so setters on this instance also change that
            // list.
            _languages = listOfLanguages ?? new List<KeyValuePair<string, string>>();
        }

        #endregion Constructor

        #region Methods

        public static implicit operator string(StringLocalizable localizable)
        {
            // A null instance converts to null instead of calling ToString.
            if (localizable == null) return null;

            return localizable.ToString();
        }

        public string GetValueByLanguage(string languageCode)
        {
            // Worked example: with pairs en "Hi" and es "", asking for "es" finds an empty value
            // and returns "Hi". With no "en" pair, the result is "".
            var language = _languages.FirstOrDefault(x => x.Key == languageCode);

            var lValue = language.Key != null ? language.Value : "";

            if (string.IsNullOrEmpty(lValue))
            {
                language = _languages.FirstOrDefault(x => x.Key == "en");
                lValue = language.Key != null ? language.Value : "";
            }

            return lValue;
        }

        public List<KeyValuePair<string, string>> GetLanguagesList()
        {
            // Returns the internal list itself, so a caller's edits change this instance's texts.
            return _languages;
        }

        public override string ToString()
        {
            return DefaultLanguage;
        }

        #endregion Methods
    }
}
