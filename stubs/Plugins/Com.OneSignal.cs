// Stand-in for Com.OneSignal (the push service), which NuGet does not serve. The builder chain is
// accepted, IdsAvailable gives a player id made once, and a posted notification is printed as an
// event.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.OneSignal.Abstractions;
using Stubs;

namespace Com.OneSignal.Abstractions
{
    public static class IOSSettings
    {
        public const string kOSSettingsKeyAutoPrompt = "kOSSettingsKeyAutoPrompt";
        public const string kOSSettingsKeyInAppLaunchURL = "kOSSettingsKeyInAppLaunchURL";
    }

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public class OSNotificationPayload
    {
        public string body;
    }

    public class OSNotification
    {
        public OSNotificationPayload payload;
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
    }
}

namespace Com.OneSignal
{
    public class OneSignalBuilder
    {
        public OneSignalBuilder Settings(Dictionary<string, bool> settings) => this;
        public OneSignalBuilder InFocusDisplaying(OSInFocusDisplayOption option) => this;
        /// <summary>
        /// The handlers are dropped and never called, unlike OneSignal, which calls them when a
        /// notification arrives or is opened.
        /// </summary>
        public OneSignalBuilder HandleNotificationReceived(Action<OSNotification> handler) => this;
        public OneSignalBuilder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler) => this;
        public void EndInit() { }
    }

    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        readonly string playerId = Guid.NewGuid().ToString();

        public OneSignalBuilder StartInit(string appId) => new OneSignalBuilder();

        public void IdsAvailable(Action<string, string> idsAvailable)
        {
            idsAvailable(playerId, null);
        }

        /// <summary>
        /// Nothing reaches OneSignal's service; the player ids and texts are only printed as a host
        /// event.
        /// </summary>
        public Task PostNotificationAsync(Dictionary<string, object> data)
        {
            var players = data.TryGetValue("include_player_ids", out var ids) ? string.Join(",", ((IEnumerable)ids).Cast<object>()) : string.Empty;
            var contents = data.TryGetValue("contents", out var c) && c is IDictionary<string, string> texts ? string.Join(" ", texts.Values) : string.Empty;
            HostEvents.Raise($"push to {players}: {contents}");
            return Task.CompletedTask;
        }
    }
}
