/*
 * Typed app preferences stored in Xamarin.Forms Application.Current.Properties, each under a key
 * equal to its property name through nameof, so renaming a property orphans its stored value.
 * Getters return a fixed default when the key is absent and do not write that default back.
 * Setters change only the in-memory dictionary; values reach storage only when SaveSettings is
 * awaited. Application.Current must exist before any member is used, since every accessor
 * dereferences it.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Evvatra.Services
{
	public class Settings : Interfaces.ISettings
	{
        #region Preferences
        /// <summary>
        /// Returns an empty string when the key is absent, but a stored null comes back as null
        /// because casting null to string succeeds.
        /// </summary>
        public string Country
        {
            get
            {
                // ContainsKey guards the read because the indexer throws KeyNotFoundException for
                // a missing key.
                if (Application.Current.Properties.ContainsKey(nameof(Country)))
                    return (string)Application.Current.Properties[nameof(Country)];

                return string.Empty;
            }
            set
            {
                // Adds or replaces the entry in memory; call SaveSettings afterwards to persist
                // it.
                Application.Current.Properties[nameof(Country)] = value;
            }
        }

        /// <summary>
        /// Defaults to true when never stored; the only other flags with a true default are
        /// Vibrate, History and CopyToClipboard, every other bool here defaults to false.
        /// </summary>
        public bool PlaySound
        {
            // The cast unboxes the stored object, so a value of any type other than bool throws
            // InvalidCastException; the same holds for every bool property below.
            get =>
                Application.Current.Properties.ContainsKey(nameof(PlaySound)) ? (bool)Application.Current.Properties[nameof(PlaySound)] : true;
            set
            {
                Application.Current.Properties[nameof(PlaySound)] = value;
            }
        }

        /// <summary>
        /// Defaults to false until a value is stored.
        /// </summary>
        public bool UseLandscape
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(UseLandscape)) ? (bool)Application.Current.Properties[nameof(UseLandscape)] : false;
            set
            {
                Application.Current.Properties[nameof(UseLandscape)] = value;
            }
        }

        /// <summary>
        /// Defaults to true, like PlaySound, when no value has been stored.
        /// </summary>
        public bool Vibrate
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(Vibrate)) ? (bool)Application.Current.Properties[nameof(Vibrate)] : true;
            set
            {
                Application.Current.Properties[nameof(Vibrate)] = value;
            }
        }

        /// <summary>
        /// Defaults to false when absent.
        /// </summary>
        public bool HiAccuracy
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(HiAccuracy)) ? (bool)Application.Current.Properties[nameof(HiAccuracy)] : false;
            set
            {
                Application.Current.Properties[nameof(HiAccuracy)] = value;
            }
        }

        /// <summary>
        /// Defaults to true when the key has never been stored.
        /// </summary>
        public bool History
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(History)) ? (bool)Application.Current.Properties[nameof(History)] : true;
            set
            {
                Application.Current.Properties[nameof(History)] = value;
            }
        }

        /// <summary>
        /// Defaults to false when absent.
        /// </summary>
        public bool IsAdFree
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsAdFree)) ? (bool)Application.Current.Properties[nameof(IsAdFree)] : false;
            set
            {
                Application.Current.Properties[nameof(IsAdFree)] = value;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool IsExportEnabled
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsExportEnabled)) ? (bool)Application.Current.Properties[nameof(IsExportEnabled)] : false;
            set
            {
                Application.Current.Properties[nameof(IsExportEnabled)] = value;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool IsVideoEnabled
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsVideoEnabled)) ? (bool)Application.Current.Properties[nameof(IsVideoEnabled)] : false;
            set
            {
                Application.Current.Properties[nameof(IsVideoEnabled)] = value;
            }
        }

        /// <summary>
        /// Defaults to false; stored separately from the two XML integration flags, so setting one
        /// leaves the others unchanged.
        /// </summary>
        public bool IsIntegrationEnabled
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsIntegrationEnabled)) ? (bool)Application.Current.Properties[nameof(IsIntegrationEnabled)] : false;
            set
            {
                Application.Current.Properties[nameof(IsIntegrationEnabled)] = value;
            }
        }

        /// <summary>
        /// Defaults to false; its key is independent of IsFileXMLIntegrationEnabled.
        /// </summary>
        public bool IsXMLIntegrationEnabled
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsXMLIntegrationEnabled)) ? (bool)Application.Current.Properties[nameof(IsXMLIntegrationEnabled)] : false;
            set
            {
                Application.Current.Properties[nameof(IsXMLIntegrationEnabled)] = value;
            }
        }

        /// <summary>
        /// Defaults to false when absent.
        /// </summary>
        public bool IsFileXMLIntegrationEnabled
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsFileXMLIntegrationEnabled)) ? (bool)Application.Current.Properties[nameof(IsFileXMLIntegrationEnabled)] : false;
            set
            {
                Application.Current.Properties[nameof(IsFileXMLIntegrationEnabled)] = value;
            }
        }

        /// <summary>
        /// Defaults to true, the last of the four flags that start on.
        /// </summary>
        public bool CopyToClipboard
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(CopyToClipboard)) ? (bool)Application.Current.Properties[nameof(CopyToClipboard)] : true;
            set
            {
                Application.Current.Properties[nameof(CopyToClipboard)] = value;
            }
        }

        /// <summary>
        /// Empty string when unset; a stored non-string value throws InvalidCastException on read.
        /// </summary>
        public string ReporterName
        {
            get
            {
                if (Application.Current.Properties.ContainsKey(nameof(ReporterName)))
                    return (string)Application.Current.Properties[nameof(ReporterName)];

                return string.Empty;
            }
            set
            {
                Application.Current.Properties[nameof(ReporterName)] = value;
            }
        }


        /// <summary>
        /// Defaults to false; kept under its own key, so it does not follow IsWhiteListEnabled or
        /// BlackListMode.
        /// </summary>
        public bool WhiteListMode
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(WhiteListMode)) ? (bool)Application.Current.Properties[nameof(WhiteListMode)] : false;
            set
            {
                Application.Current.Properties[nameof(WhiteListMode)] = value;
            }
        }

        /// <summary>
        /// Defaults to false; a separate key from WhiteListMode, so the two can differ.
        /// </summary>
        public bool IsWhiteListEnabled
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsWhiteListEnabled)) ? (bool)Application.Current.Properties[nameof(IsWhiteListEnabled)] : false;
            set
            {
                Application.Current.Properties[nameof(IsWhiteListEnabled)] = value;
            }
        }

        /// <summary>
        /// Stored and returned as one string exactly as set; this class does no splitting or
        /// checking of it.
        /// </summary>
        public string WhiteList
        {
            get
            {
                if (Application.Current.Properties.ContainsKey(nameof(WhiteList)))
                    return (string)Application.Current.Properties[nameof(WhiteList)];

                return string.Empty;
            }
            set
            {
                Application.Current.Properties[nameof(WhiteList)] = value;
            }
        }

        /// <summary>
        /// Defaults to false; nothing here clears it when WhiteListMode is set, so both can be true
        /// at once.
        /// </summary>
        public bool BlackListMode
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(BlackListMode)) ? (bool)Application.Current.Properties[nameof(BlackListMode)] : false;
            set
            {
                Application.Current.Properties[nameof(BlackListMode)] = value;
            }
        }

        /// <summary>
        /// Empty string when unset, otherwise returned as stored with no parsing.
        /// </summary>
        public string BlackList
        {
            get
            {
                if (Application.Current.Properties.ContainsKey(nameof(BlackList)))
                    return (string)Application.Current.Properties[nameof(BlackList)];

                return string.Empty;
            }
            set
            {
                Application.Current.Properties[nameof(BlackList)] = value;
            }
        }

        /// <summary>
        /// Defaults to false; independent of BlackListMode.
        /// </summary>
        public bool IsBlackListEnabled
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsBlackListEnabled)) ? (bool)Application.Current.Properties[nameof(IsBlackListEnabled)] : false;
            set
            {
                Application.Current.Properties[nameof(IsBlackListEnabled)] = value;
            }
        }




        /// <summary>
        /// Defaults to false; independent of IsEmailEnabled, each under its own key.
        /// </summary>
        public bool EmailMode
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(EmailMode)) ? (bool)Application.Current.Properties[nameof(EmailMode)] : false;
            set
            {
                Application.Current.Properties[nameof(EmailMode)] = value;
            }
        }

        /// <summary>
        /// Empty string when unset; no format check is made on the stored value.
        /// </summary>
        public string Email
        {
            get
            {
                if (Application.Current.Properties.ContainsKey(nameof(Email)))
                    return (string)Application.Current.Properties[nameof(Email)];

                return string.Empty;
            }
            set
            {
                Application.Current.Properties[nameof(Email)] = value;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool IsEmailEnabled
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsEmailEnabled)) ? (bool)Application.Current.Properties[nameof(IsEmailEnabled)] : false;
            set
            {
                Application.Current.Properties[nameof(IsEmailEnabled)] = value;
            }
        }



        /// <summary>
        /// Defaults to false; as with the list and email groups, mode, value and enabled flag are
        /// three unrelated keys.
        /// </summary>
        public bool WebMode
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(WebMode)) ? (bool)Application.Current.Properties[nameof(WebMode)] : false;
            set
            {
                Application.Current.Properties[nameof(WebMode)] = value;
            }
        }

        /// <summary>
        /// Empty string when unset; returned exactly as stored.
        /// </summary>
        public string Web
        {
            get
            {
                if (Application.Current.Properties.ContainsKey(nameof(Web)))
                    return (string)Application.Current.Properties[nameof(Web)];

                return string.Empty;
            }
            set
            {
                Application.Current.Properties[nameof(Web)] = value;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool IsWebEnabled
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsWebEnabled)) ? (bool)Application.Current.Properties[nameof(IsWebEnabled)] : false;
            set
            {
                Application.Current.Properties[nameof(IsWebEnabled)] = value;
            }
        }

        /// <summary>
        /// Defaults to false; a separate key from IsFullPhotoEnabled.
        /// </summary>
        public bool FullPhoto
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(FullPhoto)) ? (bool)Application.Current.Properties[nameof(FullPhoto)] : false;
            set
            {
                Application.Current.Properties[nameof(FullPhoto)] = value;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool IsFullPhotoEnabled
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsFullPhotoEnabled)) ? (bool)Application.Current.Properties[nameof(IsFullPhotoEnabled)] : false;
            set
            {
                Application.Current.Properties[nameof(IsFullPhotoEnabled)] = value;
            }
        }

        /// <summary>
        /// Defaults to false; it is its own key and is not derived from the other enabled flags.
        /// </summary>
        public bool IsAllEnabled
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsAllEnabled)) ? (bool)Application.Current.Properties[nameof(IsAllEnabled)] : false;
            set
            {
                Application.Current.Properties[nameof(IsAllEnabled)] = value;
            }
        }

        /// <summary>
        /// Defaults to false when absent.
        /// </summary>
        public bool Online
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(Online)) ? (bool)Application.Current.Properties[nameof(Online)] : false;
            set
            {
                Application.Current.Properties[nameof(Online)] = value;
            }
        }



        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool UseFlash
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(UseFlash)) ? (bool)Application.Current.Properties[nameof(UseFlash)] : false;
            set
            {
                Application.Current.Properties[nameof(UseFlash)] = value;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool UseZoom
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(UseZoom)) ? (bool)Application.Current.Properties[nameof(UseZoom)] : false;
            set
            {
                Application.Current.Properties[nameof(UseZoom)] = value;
            }
        }

        /// <summary>
        /// Defaults to false; a separate key from StreamUrl, which may hold a value while this is
        /// false.
        /// </summary>
        public bool IsStreamUrlEnabled
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsStreamUrlEnabled)) ? (bool)Application.Current.Properties[nameof(IsStreamUrlEnabled)] : false;
            set
            {
                Application.Current.Properties[nameof(IsStreamUrlEnabled)] = value;
            }
        }

        /// <summary>
        /// Empty string when unset.
        /// </summary>
        public string StreamUrl
        {
            get
            {
                if (Application.Current.Properties.ContainsKey(nameof(StreamUrl)))
                    return (string)Application.Current.Properties[nameof(StreamUrl)];

                return string.Empty;
            }
            set
            {
                Application.Current.Properties[nameof(StreamUrl)] = value;
            }
        }

        /// <summary>
        /// Empty string when unset; held in the same Properties dictionary as every other setting
        /// and persisted with them by SaveSettings.
        /// </summary>
        public string Token
        {
            get
            {
                if (Application.Current.Properties.ContainsKey(nameof(Token)))
                    return (string)Application.Current.Properties[nameof(Token)];

                return string.Empty;
            }
            set
            {
                Application.Current.Properties[nameof(Token)] = value;
            }
        }

        /// <summary>
        /// Defaults to false; returns whatever was last set, with no check in this class.
        /// </summary>
        public bool IsAdmin 
		{
            get =>
                Application.Current.Properties.ContainsKey(nameof(IsAdmin)) ? (bool)Application.Current.Properties[nameof(IsAdmin)] : false;
            set
            {
                Application.Current.Properties[nameof(IsAdmin)] = value;
            }
        }

        /// <summary>
        /// Empty string when unset; this class never generates a value, it only returns what was
        /// stored.
        /// </summary>
        public string DeviceId
        {
            get
            {
                if (Application.Current.Properties.ContainsKey(nameof(DeviceId)))
                    return (string)Application.Current.Properties[nameof(DeviceId)];

                return string.Empty;
            }
            set
            {
                Application.Current.Properties[nameof(DeviceId)] = value;
            }
        }

        /// <summary>
        /// Empty string when unset.
        /// </summary>
        public string PushId
        {
            get
            {
                if (Application.Current.Properties.ContainsKey(nameof(PushId)))
                    return (string)Application.Current.Properties[nameof(PushId)];

                return string.Empty;
            }
            set
            {
                Application.Current.Properties[nameof(PushId)] = value;
            }
        }

        /// <summary>
        /// Empty string when unset; nothing here copies between these name settings and
        /// AccountInfoViewModel.
        /// </summary>
        public string FirstName
        {
            get
            {
                if (Application.Current.Properties.ContainsKey(nameof(FirstName)))
                    return (string)Application.Current.Properties[nameof(FirstName)];

                return string.Empty;
            }
            set
            {
                Application.Current.Properties[nameof(FirstName)] = value;
            }
        }

        /// <summary>
        /// Empty string when unset.
        /// </summary>
        public string LastName
        {
            get
            {
                if (Application.Current.Properties.ContainsKey(nameof(LastName)))
                    return (string)Application.Current.Properties[nameof(LastName)];

                return string.Empty;
            }
            set
            {
                Application.Current.Properties[nameof(LastName)] = value;
            }
        }

        /// <summary>
        /// Empty string when unset.
        /// </summary>
        public string UserName
        {
            get
            {
                if (Application.Current.Properties.ContainsKey(nameof(UserName)))
                    return (string)Application.Current.Properties[nameof(UserName)];

                return string.Empty;
            }
            set
            {
                Application.Current.Properties[nameof(UserName)] = value;
            }
        }

        /// <summary>
        /// Defaults to 1, the only numeric setting; the cast unboxes to int, so a stored long or
        /// double throws InvalidCastException instead of converting.
        /// </summary>
        public int ErrorCorrectionMode
        {
            get =>
                Application.Current.Properties.ContainsKey(nameof(ErrorCorrectionMode)) ? (int)Application.Current.Properties[nameof(ErrorCorrectionMode)] : 1;
            set
            {
                Application.Current.Properties[nameof(ErrorCorrectionMode)] = value;
            }
        }
        #endregion

        /// <summary>
        /// Persists the entire Properties dictionary, including keys written elsewhere, so setter
        /// changes made before this call survive a restart; awaiting it ensures the write has
        /// finished.
        /// </summary>
        public async Task SaveSettings()
		{
            await Application.Current.SavePropertiesAsync();
        }
    }
}
