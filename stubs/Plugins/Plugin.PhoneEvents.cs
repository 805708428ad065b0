// Stand-ins for Xam.Plugins.Clipboard, Xam.Plugins.Notifier (Plugin.LocalNotifications) and
// Xam.Plugin.SimpleAudioPlayer, which NuGet does not serve: the phone's clipboard, notifications
// and sound are printed by the host as events.
using Stubs;

namespace Plugin.Clipboard
{
    public class Clipboard
    {
        public string Text { get; private set; }

        public void SetText(string text)
        {
            Text = text;
            HostEvents.Raise("clipboard: " + text);
        }
    }

    public static class CrossClipboard
    {
        public static Clipboard Current { get; } = new Clipboard();
    }
}

namespace Plugin.LocalNotifications
{
    public class LocalNotifications
    {
        public void Show(string title, string body)
        {
            // Shown only as an event line, not as a notification on the machine.
            HostEvents.Raise($"notification: {title}: {body}");
        }
    }

    public static class CrossLocalNotifications
    {
        public static LocalNotifications Current { get; } = new LocalNotifications();
    }
}

namespace Plugin.SimpleAudioPlayer
{
    public class SimpleAudioPlayer
    {
        string loaded;

        public bool Load(string fileName)
        {
            // The file is neither opened nor checked, so Load always answers true.
            loaded = fileName;
            return true;
        }

        public void Play()
        {
            HostEvents.Raise("sound: " + loaded);
        }
    }

    public static class CrossSimpleAudioPlayer
    {
        public static SimpleAudioPlayer Current { get; } = new SimpleAudioPlayer();
    }
}
