/*
 * Shows alerts on the current main page from any thread. It moves the call onto the main thread
 * and hands the answer back through a TaskCompletionSource, so a caller on a background thread can
 * await the user's choice.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Evvatra.Interfaces;

namespace Evvatra.Services
{
    /// <summary>Alerts on the main page, shown from the main thread whoever asks.</summary>
    public class DialogManagerService : IDialogManagerService
    {
        public Task<bool> DisplayAlertAsync(string title, string message, string accept, string cancel)
        {
            var answer = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    answer.SetResult(await Application.Current.MainPage.DisplayAlert(title, message, accept, cancel));
                }
                catch (Exception e)
                {
                    // The failure is moved onto the returned task; without this catch it would be
                    // lost on the main thread, and the task would never finish.
                    answer.SetException(e);
                }
            });
            return answer.Task;
        }

        /// <summary>A single button is the alert's cancel button, as Page.DisplayAlert requires one.</summary>
        public Task<bool> DisplayAlertAsync(string title, string message, string accept)
        {
            // With accept null the alert has only the cancel button, labelled with this accept
            // text, so pressing it completes the task with false.
            return DisplayAlertAsync(title, message, null, accept);
        }

        public Task<bool> DisplayAlertAsync(string title, string message, bool hasCancel)
        {
            return hasCancel ? DisplayAlertAsync(title, message, "OK", "Cancel") : DisplayAlertAsync(title, message, "OK");
        }
    }
}
