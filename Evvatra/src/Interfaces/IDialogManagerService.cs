using System.Threading.Tasks;

namespace Evvatra.Interfaces
{
    /// <summary>
    /// Alert contract whose three overloads differ only in button arguments, and each returns a
    /// Task&lt;bool&gt;.
    /// </summary>
    public interface IDialogManagerService
    {
        Task<bool> DisplayAlertAsync(string title, string message, string accept, string cancel);
        Task<bool> DisplayAlertAsync(string title, string message, string accept);
        /// <summary>
        /// This overload takes a bool for a cancel option in place of the named button strings.
        /// </summary>
        Task<bool> DisplayAlertAsync(string title, string message, bool hasCancel);
    }
}
