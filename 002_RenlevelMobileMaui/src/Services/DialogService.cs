/*
 * Shows alerts and confirmation dialogs on the application's main page, and always does the UI
 * work on the main thread.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.LifecycleEvents;
using Renlevel.Mobile.MauiCore.Contracts.Services;

namespace Renlevel.Mobile.Maui.Services
{
    public class DialogService : IDialogService
    {
        /// <summary>
        /// The returned task completes after the user dismisses the alert. If there is no main page
        /// or the alert throws, the error is swallowed and the task completes at once.
        /// </summary>
        public async Task ShowAlertAsync(string message, string title, string ok)
        {
            // Completed when the alert is closed, or with null on failure.
            var tcs = new TaskCompletionSource<string>();
            try
            {
                //Actualizar la UI en el hilo principal
                var mainPage = Application.Current?.MainPage;
                if (mainPage == null)
                {
                    throw  new InvalidOperationException("MainPage is null.");
                }
                // DisplayAlert must run on the UI thread, and awaiting it here waits until the
                // user taps the button.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await mainPage.DisplayAlert(title, message, ok);
                    tcs.SetResult(ok);
                });

            }
            catch (Exception ex)
            {
                string exc = ex.Message;
                // TrySetResult is used because SetResult may already have run before a later
                // exception was raised.
                tcs.TrySetResult(null);
            }
            //Espera hasta que el usuario presione OK
            await tcs.Task;
        }

        /// <summary>
        /// Unlike ShowAlertAsync, this method lets the InvalidOperationException reach the caller
        /// when there is no main page. It returns true for the accept button and false for cancel.
        /// </summary>
        public async Task<bool> ShowDialogAsync(string message, string title, string ok, string cancel)
        {
            var mainPage = Application.Current?.MainPage;

            if (mainPage == null)
                throw new InvalidOperationException("MainPage is null.");


            return await MainThread.InvokeOnMainThreadAsync<bool>(async () =>
            {
                return await mainPage.DisplayAlert(title, message, ok, cancel);
            });
        }
    }
}
