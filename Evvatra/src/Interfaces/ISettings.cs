/*
 * Settings contract with 42 properties that match the SettingTypes keys name for name, plus an
 * asynchronous save.
 */
namespace Evvatra.Interfaces
{
    public interface ISettings
    {
        /// <summary>
        /// Strings hold free values such as lists, addresses and account data, while bools hold the
        /// mode and enable flags.
        /// </summary>
        string Country { get; set; }
        bool PlaySound { get; set; }
        bool Vibrate { get; set; }
        bool HiAccuracy { get; set; }
        bool History { get; set; }
        bool IsAdFree { get; set; }
        bool IsExportEnabled { get; set; }
        bool IsIntegrationEnabled { get; set; }
        bool IsXMLIntegrationEnabled { get; set; }
        bool IsFileXMLIntegrationEnabled { get; set; }
        bool CopyToClipboard { get; set; }
        string ReporterName { get; set; }
        /// <summary>
        /// WhiteListMode, WhiteList and IsWhiteListEnabled form a trio, and the BlackList, Email
        /// and Web groups follow the same pattern.
        /// </summary>
        bool WhiteListMode { get; set; }
        string WhiteList { get; set; }
        bool IsWhiteListEnabled { get; set; }
        bool BlackListMode { get; set; }
        string BlackList { get; set; }
        bool IsBlackListEnabled { get; set; }
        bool EmailMode { get; set; }
        string Email { get; set; }
        bool IsEmailEnabled { get; set; }
        bool WebMode { get; set; }
        string Web { get; set; }
        bool IsWebEnabled { get; set; }
        bool FullPhoto { get; set; }
        bool IsFullPhotoEnabled { get; set; }
        bool IsAllEnabled { get; set; }
        bool Online { get; set; }
        bool UseFlash { get; set; }
        bool UseZoom { get; set; }
        bool UseLandscape { get; set; }
        string StreamUrl { get; set; }
        bool IsStreamUrlEnabled { get; set; }
        bool IsVideoEnabled { get; set; }
        string Token { get; set; }
        bool IsAdmin { get; set; }
        string DeviceId { get; set; }
        string PushId { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string UserName { get; set; }
        /// <summary>
        /// This is the only int property, and its SettingTypes key is ErrorCorrectionMode.
        /// </summary>
        int ErrorCorrectionMode { get; set; }

        /// <summary>
        /// This is the only method and the only asynchronous member, and the property setters have
        /// no Task to await.
        /// </summary>
        System.Threading.Tasks.Task SaveSettings();
    }
}
