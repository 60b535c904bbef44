/*
 * Languages with explicit codes 1 to 3.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum LanguageEnum
    {
        English = 1,
        Spanish = 2,
        Portuguese = 3
    }
}
