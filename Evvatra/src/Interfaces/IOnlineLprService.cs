/*
 * Online LPR contract covering login and logout, account and file information, list files by
 * purpose, and plate uploads.
 */
using System.Threading.Tasks;
using Evvatra.Infrastructure;
using Evvatra.Models;

namespace Evvatra.Interfaces
{
    public interface IOnlineLprService
    {
        /// <summary>
        /// Takes a callback to run when the login view closes.
        /// </summary>
        Task ShowLoginView(System.Action loginClosed);
        Task<bool> Login(string userName, string password, string uniqueDeviceId, string pushId);
        Task<AccountInfoViewModel> GetAccountInfo(bool showErrorMessage);
        Task InitOnlineLprData();
        /// <summary>
        /// The purpose value chooses between the blacklist and the whitelist file, and is
        /// synchronous, unlike the calls around it.
        /// </summary>
        LpFileModel GetLprFile(LprPurposeType purposeType);
        Task Logout(string token);
        void ClearLprData();
        /// <summary>
        /// The three bools control retrying, messages and showing login.
        /// </summary>
        Task<FileInfoViewModel> GetFileInfo(LprPurposeType purposeType, bool retry, bool showMessage, bool showLogin);
        /// <summary>
        /// Plate locations are untyped objects.
        /// </summary>
        Task<bool> Add(object plateLocation);
        Task<bool> IsUploaded(object plateLocation);
    }
}
