/*
 * Holds blacklist and whitelist LpFileModel values and checks a plate string against them.
 */
using Evvatra.Models;

namespace Evvatra.Interfaces
{
    public interface IOnlineLprHelper
    {
        bool IsLoggedIn { get; }
        LpFileModel Blacklist { get; set; }
        LpFileModel Whitelist { get; set; }

        bool IsInBlacklist(string plate);

        /// <summary>
        /// Negated check: true means the plate is absent from the whitelist.
        /// </summary>
        bool IsNotInWhitelist(string plate);
    }
}
