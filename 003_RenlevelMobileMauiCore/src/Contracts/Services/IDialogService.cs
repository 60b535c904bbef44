/*
 * Async user prompts: ShowAlertAsync offers one button, while ShowDialogAsync offers two and
 * returns a bool for the choice.
 */
namespace Renlevel.Mobile.MauiCore.Contracts.Services
{
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string ok);

        Task<bool> ShowDialogAsync(string message, string title, string ok, string cancel);
    }
}
