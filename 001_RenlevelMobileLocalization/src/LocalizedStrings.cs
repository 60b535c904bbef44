/*
 * Hands out one static Strings instance through an instance property.
 */
namespace Renlevel.Mobile.Localization
{
    public class LocalizedStrings
    {
        public LocalizedStrings()
        {

        }
        public Strings Strings { get { return LocalizedStringsResources; } }

        /// <summary>
        /// Created once and shared by every LocalizedStrings object.
        /// </summary>
        static readonly Strings LocalizedStringsResources = new Strings();
    }
}
