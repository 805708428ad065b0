/*
 * Runs an HTTP call given as a factory, with an optional retry callback.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Evvatra.Interfaces
{
    public interface IExceptionTaskHandler
    {
        /// <summary>
        /// The call is passed as a Func so the wrapper itself starts it, and both flags default to
        /// true.
        /// </summary>
        Task<HttpResponseMessage> ExecuteInExceptionWrapper(Func<Task<HttpResponseMessage>> task, Action retryAction = null, bool showMessage = true, bool showLoginOnFail = true);
    }
}
