/*
 * Exposes a single synchronous call, CheckOnline, returning a bool.
 */
namespace Renlevel.Mobile.MauiCore.Contracts.Services
{
    public interface IConnectionService
    {
        bool CheckOnline();
    }
}
