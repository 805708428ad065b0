using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;
using Evvatra.Host;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evvatra.Tests
{
    /// <summary>The app started as the host starts it, on a data folder of its own, driven by typed commands.</summary>
    public sealed class TestApp : IDisposable
    {
        readonly List<string> output = new List<string>();
        readonly HostSession session;

        public TestApp(HostOptions options)
        {
            session = new HostSession(line => { lock (output) output.Add(line); });
            Screen = session.Start(options);
        }

        public TestApp(string data = null) : this(new HostOptions { Data = data ?? NewFolder() })
        {
        }

        public string Screen { get; private set; }

        /// <summary>The event lines ("> ...") printed so far.</summary>
        public List<string> Events
        {
            get { lock (output) return output.ToList(); }
        }

        public T Resolve<T>() where T : class => XLabs.Ioc.Resolver.Resolve<T>();

        public string Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                Screen = session.Execute(command);
                Assert.DoesNotContain(Events, e => e.StartsWith("! "));
            }
            return Screen;
        }

        /// <summary>Waits until the screen shows the text, running the app meanwhile.</summary>
        public string WaitFor(string text, int seconds = 60)
        {
            for (int i = 0; i < seconds && !Screen.Contains(text); i++)
                Do("wait 1");
            Assert.Contains(text, Screen);
            return Screen;
        }

        public void Dispose() => session.Dispose();

        /// <summary>Starts the app on a camera showing these plates (at 52.5, 13.4) and scans them through Scan → Start.</summary>
        public static TestApp Scanned(string data, params string[] plates)
        {
            var app = new TestApp(new HostOptions { Data = data, Camera = Frames(plates), Position = new Plugin.Geolocator.Abstractions.Position(52.5, 13.4) });
            app.Do("tap Scan", "tap Start");
            app.WaitFor(plates.Last());
            app.Do("tap Stop", "tap Close");
            return app;
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "evvatra-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A plate as a camera frame: black text on white.</summary>
        public static SKBitmap Plate(string text)
        {
            var bitmap = new SKBitmap(480, 160);
            using (var canvas = new SKCanvas(bitmap))
            using (var paint = new SKPaint { Color = SKColors.Black, TextSize = 72, IsAntialias = true, Typeface = SKTypeface.FromFamilyName("DejaVu Sans", SKFontStyle.Bold), TextAlign = SKTextAlign.Center })
            {
                canvas.Clear(SKColors.White);
                if (text != null)
                    canvas.DrawText(text, 240, 105, paint);
            }
            return bitmap;
        }

        /// <summary>A folder of frames, one PNG per text in name order (null: a frame without a plate).</summary>
        public static string Frames(params string[] texts)
        {
            var folder = NewFolder();
            for (int i = 0; i < texts.Length; i++)
                using (var bitmap = Plate(texts[i]))
                using (var data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                    File.WriteAllBytes(Path.Combine(folder, $"{i:D2}.png"), data.ToArray());
            return folder;
        }
    }
}
