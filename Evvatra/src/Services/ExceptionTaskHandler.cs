using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using XLabs.Ioc;
using Evvatra.Interfaces;

namespace Evvatra.Services
{
    /// <summary>
    /// Runs a request of the online service. A failure is told to the user when showMessage; a
    /// refused session with showLoginOnFail opens the login view, which runs retryAction once the
    /// user is logged in. Always hands back a response, a failed one when the request threw.
    /// </summary>
    public class ExceptionTaskHandler : IExceptionTaskHandler
    {
        readonly IDialogManagerService dialogManagerService;

        public ExceptionTaskHandler(IDialogManagerService dialogManagerService)
        {
            this.dialogManagerService = dialogManagerService;
        }

        public async Task<HttpResponseMessage> ExecuteInExceptionWrapper(Func<Task<HttpResponseMessage>> task, Action retryAction = null, bool showMessage = true, bool showLoginOnFail = true)
        {
            HttpResponseMessage response;
            try
            {
                response = await task();
            }
            catch (Exception e)
            {
                if (showMessage)
                    _ = dialogManagerService.DisplayAlertAsync("Error", "The online service could not be reached. Check your internet connection and try again.", "OK");

                return new HttpResponseMessage(HttpStatusCode.ServiceUnavailable) { ReasonPhrase = e.Message };
            }

            if (response.StatusCode == HttpStatusCode.Unauthorized && showLoginOnFail)
            {
                // Resolved here: the online service itself is built with this handler.
                await Resolver.Resolve<IOnlineLprService>().ShowLoginView(retryAction);
            }
            else if (!response.IsSuccessStatusCode && showMessage)
            {
                var message = response.StatusCode == HttpStatusCode.Unauthorized
                    ? "The e-mail or password is wrong, or the session has expired."
                    : $"The online service answered {(int)response.StatusCode} {response.ReasonPhrase}.";
                _ = dialogManagerService.DisplayAlertAsync("Error", message, "OK");
            }

            return response;
        }
    }
}
