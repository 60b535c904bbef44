/*
 * Contract that forces the screen into landscape or into portrait orientation.
 */
namespace Renlevel.Mobile.Maui.Contracts.Services
{
    public interface IOrientationService
    {
        void ForceLandscape();

        void ForcePortrait();
    }
}
