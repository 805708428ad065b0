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
                    answer.SetException(e);
                }
            });
            return answer.Task;
        }

        public Task<bool> DisplayAlertAsync(string title, string message, string accept)
        {
            return DisplayAlertAsync(title, message, accept, null);
        }

        public Task<bool> DisplayAlertAsync(string title, string message, bool hasCancel)
        {
            return DisplayAlertAsync(title, message, "OK", hasCancel ? "Cancel" : null);
        }
    }
}
