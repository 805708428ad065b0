using System;
using System.Linq;
using Evvatra.Interfaces;
using Evvatra.Models;

namespace Evvatra.Services
{
    /// <summary>
    /// The black and white lists in force: the local ones typed in Advanced settings (plates
    /// separated by commas) and the online ones that OnlineLprService downloads.
    /// </summary>
    public class OnlineLprHelper : IOnlineLprHelper
    {
        readonly ISettings settings;

        public OnlineLprHelper(ISettings settings)
        {
            this.settings = settings;
        }

        public bool IsLoggedIn => !string.IsNullOrEmpty(settings.Token);

        public LpFileModel Blacklist { get; set; } = new LpFileModel();

        public LpFileModel Whitelist { get; set; } = new LpFileModel();

        public bool IsInBlacklist(string plate)
        {
            return (settings.BlackListMode && Contains(settings.BlackList, plate)) || Contains(Blacklist?.Content, plate);
        }

        public bool IsNotInWhitelist(string plate)
        {
            bool localList = settings.WhiteListMode;
            bool onlineList = !string.IsNullOrWhiteSpace(Whitelist?.Content);

            if (!localList && !onlineList)
                return false;

            return !(localList && Contains(settings.WhiteList, plate)) && !(onlineList && Contains(Whitelist.Content, plate));
        }

        /// <summary>Plates compare as the scanner gives them: upper case, without spaces.</summary>
        static bool Contains(string list, string plate)
        {
            if (string.IsNullOrEmpty(list) || string.IsNullOrEmpty(plate))
                return false;

            return list.Split(new[] { ',', ';', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)
                .Any(entry => Normalize(entry) == Normalize(plate));
        }

        static string Normalize(string plate) => new string(plate.Where(c => !char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant();
    }
}
