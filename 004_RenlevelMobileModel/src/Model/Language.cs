/*
 * Language with an id, a code and a localized name.
 */
using Renlevel.Mobile.Model.Model.App;

namespace Renlevel.Mobile.Model.Model
{
    public class Language
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public StringLocalizable Name { get; set; }

        /// <summary>
        /// Returns the EN member of Name; a null Name throws NullReferenceException.
        /// </summary>
        public string DefaultLanguage => Name.EN;
    }
}
