/*
 * Contract that returns a Page instance for a given view Type.
 */
using Microsoft.Maui.Controls;

namespace Renlevel.Mobile.Maui.Contracts.Services
{
    public interface IViewResolverService
    {
        Page GetViewbyType(Type viewType);
    }
}
