/*
 * String keys whose values each equal their own identifier, grouped as general options, mode
 * flags, enable flags, account details and a few extras.
 */
namespace Evvatra.Infrastructure
{
    /// <summary>
    /// There are 42 constants, and each one matches an ISettings property of the same name, both
    /// ways. Adding a setting therefore means adding an entry here and a property there.
    /// </summary>
    public static class SettingTypes
    {
        public const string Country = "Country";
        public const string PlaySound = "PlaySound";
        public const string Vibrate = "Vibrate";
        public const string HiAccuracy = "HiAccuracy";
        public const string History = "History";
        public const string IsAdFree = "IsAdFree";
        public const string IsExportEnabled = "IsExportEnabled";
        public const string CopyToClipboard = "CopyToClipboard";
        public const string ReporterName = "ReporterName";
        /// <summary>
        /// Several features come in threes: a Mode flag, a value such as WhiteList, and a separate
        /// IsWhiteListEnabled key further down.
        /// </summary>
        public const string WhiteListMode = "WhiteListMode";
        public const string WhiteList = "WhiteList";
        public const string BlackListMode = "BlackListMode";
        public const string BlackList = "BlackList";
        public const string EmailMode = "EmailMode";
        public const string Email = "Email";
        public const string WebMode = "WebMode";
        public const string Web = "Web";
        public const string FullPhoto = "FullPhoto";
        public const string Online = "Online";
        public const string UseFlash = "UseFlash";
        public const string UseZoom = "UseZoom";
        public const string StreamUrl = "StreamUrl";

        /// <summary>
        /// The enable keys pair with the mode keys above, and IsAllEnabled, IsIntegrationEnabled,
        /// the two XML keys and IsVideoEnabled stand alone.
        /// </summary>
        public const string IsWhiteListEnabled = "IsWhiteListEnabled";
        public const string IsBlackListEnabled = "IsBlackListEnabled";
        public const string IsEmailEnabled = "IsEmailEnabled";
        public const string IsWebEnabled = "IsWebEnabled";
        public const string IsFullPhotoEnabled = "IsFullPhotoEnabled";
        public const string IsAllEnabled = "IsAllEnabled";
        public const string IsIntegrationEnabled = "IsIntegrationEnabled";
        public const string IsXMLIntegrationEnabled = "IsXMLIntegrationEnabled";
        public const string IsFileXMLIntegrationEnabled = "IsFileXMLIntegrationEnabled";
        public const string IsStreamUrlEnabled = "IsStreamUrlEnabled";
        public const string IsVideoEnabled = "IsVideoEnabled";

        /// <summary>
        /// These account keys hold string values in ISettings except IsAdmin, which is a bool.
        /// </summary>
        public const string Token = "Token";
        public const string DeviceId = "DeviceId";
        public const string PushId = "PushId";
        public const string FirstName = "FirstName";
        public const string LastName = "LastName";
        public const string IsAdmin = "IsAdmin";

        public const string UserName = "UserName";

        /// <summary>
        /// This is the only key whose ISettings property is an int and not a bool or string.
        /// </summary>
        public const string ErrorCorrectionMode = "ErrorCorrectionMode";

        public const string UseLandscape = "UseLandscape";
    }
}
