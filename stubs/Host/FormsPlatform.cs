// Stand-in for the Xamarin.Forms platform of the Android head: the main thread (a queue run by
// the host), Device.PlatformServices, Device.Info, and the system resources and properties store
// that Application looks up in DependencyService. Nothing is drawn: TextScreen shows the pages.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Stubs;

namespace Evvatra.Host
{
    /// <summary>The app's main thread: runs queued actions one by one, with itself as SynchronizationContext.</summary>
    public class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        long lastActivity = Environment.TickCount64;
        int running;

        public MainThread()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public void Enqueue(Action action)
        {
            Interlocked.Exchange(ref lastActivity, Environment.TickCount64);
            // Work that arrives after the app was closed is dropped, as a closed app's would be.
            if (!queue.IsAddingCompleted)
                queue.TryAdd(action);
        }

        /// <summary>Runs the action on the main thread and waits for it.</summary>
        public void Invoke(Action action)
        {
            if (IsCurrent)
            {
                action();
                return;
            }
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Enqueue(() =>
            {
                try { action(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            });
            done.Task.GetAwaiter().GetResult();
        }

        /// <summary>Waits until the queue has been empty for a moment (at most maxWait).</summary>
        public void WaitIdle(TimeSpan maxWait)
        {
            var until = Environment.TickCount64 + (long)maxWait.TotalMilliseconds;
            while (Environment.TickCount64 < until)
            {
                if (queue.Count == 0 && Volatile.Read(ref running) == 0 && Environment.TickCount64 - Interlocked.Read(ref lastActivity) > 250)
                    return;
                Thread.Sleep(20);
            }
        }

        public void Stop() => queue.CompleteAdding();

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Volatile.Write(ref running, 1);
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // An exception thrown by queued work is printed as an event and the loop goes
                    // on with the next action, unlike Android's main looper, where an unhandled
                    // exception ends the app.
                    HostEvents.Raise("error: " + e.GetBaseException().Message);
                }
                finally
                {
                    Interlocked.Exchange(ref lastActivity, Environment.TickCount64);
                    Volatile.Write(ref running, 0);
                }
            }
        }
    }

    class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly MainThread main;

        public PlatformServices(MainThread main)
        {
            this.main = main;
        }

        public bool IsInvokeRequired => !main.IsCurrent;
        /// <summary>
        /// Always light in this stub, unlike Xamarin.Forms on Android, which follows the system's
        /// night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => main.Enqueue(action);

        public Ticker CreateTicker() => new HostTicker(main);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 16, NamedSize.Large => 22, NamedSize.Title => 24, NamedSize.Header => 28, _ => 14 };

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// Throws in this stub, unlike Xamarin.Forms on Android, which gives the application's
        /// isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on the host");

        /// <summary>
        /// Only printed as an event, where Android would hand the URI to another app to open.
        /// </summary>
        public void OpenUriAction(Uri uri) => HostEvents.Raise("url: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => main.Enqueue(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication() => HostEvents.Raise("quit");

        /// <summary>
        /// Every view measures 100 by 40 in this stub whatever the constraints, unlike Android,
        /// where the native view is measured against them.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    class HostTicker : Ticker
    {
        readonly MainThread main;
        Timer timer;

        public HostTicker(MainThread main)
        {
            this.main = main;
        }

        /// <summary>
        /// Ticks every 16 ms from a timer, not from Android's display refresh.
        /// </summary>
        protected override void EnableTimer() => timer = new Timer(_ => main.Enqueue(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer() => timer?.Dispose();
    }

    class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary in this stub, unlike Xamarin.Forms on Android, which supplies the
        /// system text styles that Device.Styles looks up.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties, kept as JSON in the data folder.</summary>
    class PropertiesStore : IDeserializer
    {
        public static string File { get; set; }

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (System.IO.File.Exists(File))
                foreach (var property in JsonDocument.Parse(System.IO.File.ReadAllText(File)).RootElement.EnumerateObject())
                    properties[property.Name] = property.Value.ValueKind switch
                    {
                        JsonValueKind.True => true,
                        JsonValueKind.False => false,
                        JsonValueKind.Number => property.Value.GetInt32(),
                        JsonValueKind.String => property.Value.GetString(),
                        _ => null
                    };
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            lock (this)
                System.IO.File.WriteAllText(File, JsonSerializer.Serialize(properties.ToDictionary(p => p.Key, p => p.Value), new JsonSerializerOptions { WriteIndented = true }));
            return Task.CompletedTask;
        }
    }
}
