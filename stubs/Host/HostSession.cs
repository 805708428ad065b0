// Stand-in for the Android head's start (MainActivity): Forms platform, the app's own
// registrations and the device services, new App(), SendStart; then the typed commands of the
// text screen. Tests start the app through this same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Plugin.Geolocator;
using Tesseract;
using XLabs.Ioc;
using Evvatra.Interfaces;
using Evvatra.Services;
using Evvatra.Views;
using Stubs;

namespace Evvatra.Host
{
    public class HostOptions
    {
        public string Data = Path.Combine(Directory.GetCurrentDirectory(), "data");
        public string Camera;
        public string Video;
        public Plugin.Geolocator.Abstractions.Position Position;
        public string Callback;

        public static HostOptions Parse(string[] args)
        {
            var options = new HostOptions();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                var value = args[i + 1];
                switch (args[i])
                {
                    case "--data": options.Data = Path.GetFullPath(value); break;
                    case "--camera": options.Camera = Path.GetFullPath(value); break;
                    case "--video": options.Video = Path.GetFullPath(value); break;
                    case "--callback": options.Callback = value; break;
                    case "--position":
                        var parts = value.Split(',');
                        options.Position = new Plugin.Geolocator.Abstractions.Position(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
                        break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            return options;
        }
    }

    public class HostSession : IDisposable
    {
        readonly Action<string> print;
        TextScreen screen;

        public HostSession(Action<string> print)
        {
            this.print = print;
        }

        public MainThread Main { get; private set; }
        public App App { get; private set; }
        public SimpleContainer Container { get; private set; }

        public string Start(HostOptions options)
        {
            Directory.CreateDirectory(options.Data);
            Main = new MainThread();
            HostEvents.Raised += OnEvent;
            Device.PlatformServices = new PlatformServices(Main);
            Device.Info = new HostDeviceInfo();
            PropertiesStore.File = Path.Combine(options.Data, "settings.json");
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesStore>();
            Geolocator.GivenPosition = options.Position;

            Main.Invoke(() =>
            {
                Container = Registrations.Register();
                Container.Register<ICameraService>(new CameraService(options.Camera));
                Container.Register<IStreamService, StreamService>();
                Container.Register<IVideoManager>(new VideoManager(options.Video));
                Container.Register<IDeviceService>(new DeviceService(options.Data));
                Container.Register<IMailService>(new MailService(options.Data));
                Container.Register<ITesseractApi, TesseractApi>();

                screen = new TextScreen();
                MessagingCenter.Subscribe<StreamView>(this, "SetLandscape", _ => HostEvents.Raise("orientation: landscape"));
                MessagingCenter.Subscribe<StreamView>(this, "PreventLandscape", _ => HostEvents.Raise("orientation: portrait"));

                App = new App();
                RegisterCallback(options.Callback, Resolver.Resolve<ISettings>());
                // Sent once, right after the app is built, where on Android Forms sends Start from
                // the activity's OnStart.
                App.SendStart();
            });
            return Screen();
        }

        /// <summary>A calling app is served only when its kind of integration was bought.</summary>
        void RegisterCallback(string mode, ISettings settings)
        {
            var callback = new CallbackService { IsXML = mode == "xml", IsFileXML = mode == "file" };
            if ((mode == "plain" && settings.IsIntegrationEnabled) || (callback.IsXML && settings.IsXMLIntegrationEnabled) || (callback.IsFileXML && settings.IsFileXMLIntegrationEnabled))
                Container.Register<ICallbackService>(callback);
            else if (mode != null)
                HostEvents.Raise($"callback {mode}: not bought, not registered");
        }

        void OnEvent(string text) => print("> " + text);

        /// <summary>Lets queued work finish, updates the pages in view and prints them.</summary>
        public string Screen()
        {
            // Pages get Appearing and Disappearing only here, once queued work has settled, unlike
            // Android, where they are sent as each page is shown or hidden.
            for (int i = 0; i < 10; i++)
            {
                Main.WaitIdle(TimeSpan.FromSeconds(3));
                bool changed = false;
                Main.Invoke(() => changed = screen.UpdatePages());
                if (!changed)
                    break;
            }
            string text = null;
            Main.Invoke(() => text = screen.Render());
            return text;
        }

        /// <summary>Runs one typed command and returns the screen after it (null after quit).</summary>
        public string Execute(string line)
        {
            var (verb, target, value) = Split(line.Trim());
            string error = null;
            switch (verb)
            {
                case "":
                case "screen":
                    break;
                case "quit":
                    return null;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(target, CultureInfo.InvariantCulture)));
                    break;
                case "sleep":
                    // Sleep and Resume come only from these typed commands, unlike Android, where
                    // the activity's pause and resume send them.
                    Main.Invoke(() => App.SendSleep());
                    break;
                case "resume":
                    Main.Invoke(() => App.SendResume());
                    break;
                default:
                    Main.Invoke(() => error = screen.Execute(verb, target, value));
                    break;
            }
            if (error != null)
                print("! " + error);
            return Screen();
        }

        /// <summary>verb, then a target (a number, a word or a "quoted text"), then the rest.</summary>
        static (string, string, string) Split(string line)
        {
            var space = line.IndexOf(' ');
            if (space < 0)
                return (line.ToLowerInvariant(), null, null);
            var verb = line.Substring(0, space).ToLowerInvariant();
            var rest = line.Substring(space + 1).Trim();
            if (verb != "type" && verb != "pick")
                return (verb, rest.Trim('"'), null);
            int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
            if (end < 0)
                return (verb, rest.Trim('"'), string.Empty);
            return (verb, rest.Substring(0, end + (rest.StartsWith("\"") ? 1 : 0)).Trim('"'), rest.Substring(end + 1).Trim());
        }

        public void Dispose()
        {
            HostEvents.Raised -= OnEvent;
            if (Main == null)
                return;
            Main.Invoke(() =>
            {
                screen?.Close();
                MessagingCenter.Unsubscribe<StreamView>(this, "SetLandscape");
                MessagingCenter.Unsubscribe<StreamView>(this, "PreventLandscape");
            });
            Main.WaitIdle(TimeSpan.FromSeconds(2));
            Main.Stop();
        }
    }
}
