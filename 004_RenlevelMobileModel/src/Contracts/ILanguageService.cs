/*
 * Contract that supplies the current language code, used by StringLocalizable to choose which text
 * to show.
 */
namespace Renlevel.Mobile.Model.Contracts
{
    public interface ILanguageService
    {
        string LanguageCode { get; }
    }
}
