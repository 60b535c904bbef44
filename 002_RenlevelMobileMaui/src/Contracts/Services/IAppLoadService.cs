using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Contracts.Services
{
    public interface IAppLoadService
    {
        void OpenURL(Link link);

        /// <summary>
        /// Opens the link's app, or its store page when that fails.
        /// </summary>
        void OpenApp(Link link);
    }
}
