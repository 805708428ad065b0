/*
 * Sets up OneSignal push notifications, shows incoming ones as an in-app alert, saves the device's
 * player ID in settings, and sends a text notification to a single player ID. Both methods go
 * through the shared OneSignal.Current instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Evvatra.Interfaces;
using Evvatra.Models;
using XLabs.Ioc;

namespace Evvatra.Services
{
    public static class PushNotifications
    {
        /// <summary>
        /// Used both to start the SDK and as app_id in every posted notification.
        /// </summary>
        private const string appId = "YOUR_ONESIGNAL_APP_ID";

        public static void Initialize()
        {

            // With in-focus display set to None, the received handler's alert is the only thing
            // shown while the app is open.
            OneSignal.Current
                .StartInit(appId)
                .Settings(new Dictionary<string, bool>() {
                  { IOSSettings.kOSSettingsKeyAutoPrompt, false},
                  {IOSSettings.kOSSettingsKeyInAppLaunchURL, true }})
                .InFocusDisplaying(OSInFocusDisplayOption.None)
                .HandleNotificationReceived(async (notification) =>
                {
                    var dialog = Resolver.Resolve<IDialogManagerService>();
                    await dialog.DisplayAlertAsync("Mobile LPR", notification.payload.body, false);
                })
                .HandleNotificationOpened(result =>
                {
                })
                .EndInit();

            // Saves the player ID, the kind of value PushNotification takes as pushId.
            OneSignal.Current.IdsAvailable(async (playerID, pushToken) =>
            {
                var settings = Resolver.Resolve<ISettings>();
                settings.PushId = playerID;
                await settings.SaveSettings();
            });

        }

        public static async Task PushNotification(string pushId, string text)
        {
            // The payload holds English text only, aimed at the single player ID given.
            var dictionary = new Dictionary<string, object>();
            dictionary["contents"] = new Dictionary<string, string>() { { "en", text } };
            dictionary["include_player_ids"] = new List<string>() { pushId };
            dictionary["app_id"] = appId;

            await OneSignal.Current.PostNotificationAsync(dictionary);
        }

    }
}
