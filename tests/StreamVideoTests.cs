/*
 * These tests cover scanning from an external camera URL and from a video file, each locked behind
 * a purchase. A local server started from Evvatra.Server serves frames as snapshots, and a
 * middleware counts its requests to show that polling stops. Gif builds an animated GIF by hand
 * for the video test. Dispose runs after each test and clears the static billing flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using SkiaSharp;
using Xunit;
using Plugin.InAppBilling;
using Evvatra.Data;
using Evvatra.Host;

namespace Evvatra.Tests
{
    /// <summary>Scanning an external camera's stream and a video file, each bought through the app.</summary>
    public class StreamVideoTests : IDisposable
    {
        const string CameraAlert = "Switch on the external camera and enter its URL in Settings → Advanced settings.";
        const string VideoAlert = "Video scan comes with unlocking all paid features in Settings.";

        public void Dispose()
        {
            InAppBilling.AnswerPaidForTests = false;
        }

        /// <summary>Advanced settings: the external camera is bought, or restored when an earlier test bought it.</summary>
        static void BuyExternalCamera(TestApp app)
        {
            InAppBilling.AnswerPaidForTests = true;
            // Before toggling, the helper asks billing whether "lprcam" is already bought; a
            // restored purchase shows no thank-you alert, so waiting for one would fail.
            var restored = CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase).Result.Any(p => p.ProductId == "lprcam");
            app.Do("tab Settings", "tap \"Advanced settings\"", "toggle \"Enable external camera\"");
            if (!restored)
            {
                // Waiting is limited to 10 one-second steps.
                app.WaitFor("Thank you for your purchase!", 10);
                app.Do("accept");
            }
            app.WaitFor("switch \"Enable external camera\" on", 10);
        }

        static string[] StoredPlates(TestApp app) => app.Resolve<PlateDatabase>().GetItems().Select(p => p.Value).OrderBy(p => p).ToArray();

        [Fact]
        public void EachScanAlertsUntilItsFeatureIsBoughtAndTheCameraUntilItsUrlIsSet()
        {
            using (var app = new TestApp())
            {
                Assert.Contains($"ALERT \"Mobile LPR\" \"{CameraAlert}\" [OK]", app.Do("tap \"External Camera\""));
                Assert.Contains($"ALERT \"Mobile LPR\" \"{VideoAlert}\" [OK]", app.Do("accept", "tap \"Video Scan\""));
                // Accepting the alert returns to the Scan screen rather than opening a scanner.
                Assert.StartsWith("== Scan ", app.Do("accept"));

                // The external camera bought, but no URL typed yet; it does not unlock video.
                BuyExternalCamera(app);
                app.Do("tap Close", "tab Scan");
                // Without a URL the camera still alerts even though it has been bought.
                Assert.Contains(CameraAlert, app.Do("tap \"External Camera\""));
                Assert.Contains(VideoAlert, app.Do("accept", "tap \"Video Scan\""));
                Assert.StartsWith("== Scan ", app.Do("accept"));
            }
        }

        [Fact]
        public void StreamFramesYieldStoredPlatesAndStopEndsTheStream()
        {
            var dataFile = Path.Combine(TestApp.NewFolder(), "data.json");
            // Each run works on its own copy of data.json from the test output folder.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data.json"), dataFile);
            // Port 0 lets the system choose a free port; the real address is read from server.Urls
            // after start.
            var server = Evvatra.Server.ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0", "--data", dataFile, "--frames", TestApp.Frames("ABC1234", "XYZ5678") });
            int snapshots = 0;
            // Every request passes through this counter before the server handles it.
            server.Use(async (context, next) =>
            {
                Interlocked.Increment(ref snapshots);
                await next();
            });
            server.StartAsync().GetAwaiter().GetResult();
            try
            {
                using (var app = new TestApp())
                {
                    BuyExternalCamera(app);
                    app.Do($"type \"Enter streaming URL\" {server.Urls.First()}/snapshot.jpg", "tap Close", "tab Scan", "tap \"External Camera\"");

                    // Two taps rotate to landscape and back, each reported as an orientation
                    // event.
                    app.Do("tap Rotate", "tap Rotate");
                    Assert.Equal(new[] { "> orientation: landscape", "> orientation: portrait" }, app.Events.Where(e => e.StartsWith("> orientation")));

                    app.Do("tap Start");
                    app.WaitFor("XYZ5678");
                    Assert.Equal(new[] { "ABC1234", "XYZ5678" }, StoredPlates(app));

                    app.Do("tap Stop");
                    // Stopping reports the stream stopped exactly once.
                    Assert.Single(app.Events, "> stream stopped");
                    var asked = snapshots;
                    app.Do("wait 2");
                    // An unchanged count after two more seconds shows no snapshot was requested
                    // once Stop was tapped.
                    Assert.Equal(asked, snapshots);
                    Assert.StartsWith("== Scan ", app.Do("tap Close"));
                }
            }
            finally
            {
                // The server is stopped even when an assert fails.
                server.StopAsync().GetAwaiter().GetResult();
            }
        }

        [Fact]
        public void VideoScanReadsBothPlatesOfAnAnimatedGif()
        {
            var video = Path.Combine(TestApp.NewFolder(), "plates.gif");
            using (var first = TestApp.Plate("ABC1234"))
            using (var second = TestApp.Plate("XYZ5678"))
                File.WriteAllBytes(video, Gif(first, second));

            // The Video option points the app at the GIF that Video Scan reads.
            using (var app = new TestApp(new HostOptions { Data = TestApp.NewFolder(), Video = video }))
            {
                InAppBilling.AnswerPaidForTests = true;
                app.Do("tab Settings", "tap \"Unlock all paid features\"");
                app.WaitFor("Thank you for your purchase!", 10);
                app.Do("accept", "tab Scan", "tap \"Video Scan\"");

                // The app reports the frame count it found in the file.
                Assert.Contains($"> video: 2 frames of {video}", app.Events);
                app.WaitFor("XYZ5678");
                Assert.Equal(new[] { "ABC1234", "XYZ5678" }, StoredPlates(app));
                app.Do("tap Stop", "tap Close");
            }
        }

        /// <summary>
        /// An animated GIF of black and white frames. Its LZW data stays uncompressed: a clear code
        /// before every pixel keeps the code table, and so the 3-bit code size, from growing.
        /// </summary>
        static byte[] Gif(params SKBitmap[] frames)
        {
            // All frames are assumed to share the first frame's size.
            int width = frames[0].Width, height = frames[0].Height;
            var gif = new List<byte>(Encoding.ASCII.GetBytes("GIF89a"));
            // The logical screen descriptor gives width and height little-endian; 0x80 turns on a
            // two-entry global colour table, whose colours are black at index 0 and white at index
            // 1.
            gif.AddRange(new byte[] { (byte)width, (byte)(width >> 8), (byte)height, (byte)(height >> 8), 0x80, 0, 0, 0, 0, 0, 255, 255, 255 });
            foreach (var frame in frames)
            {
                // The image descriptor covers the full canvas with no local table and is followed
                // by LZW minimum code size 2, so 4 is the clear code, 5 the end code, and codes
                // start 3 bits wide.
                gif.AddRange(new byte[] { 0x2C, 0, 0, 0, 0, (byte)width, (byte)(width >> 8), (byte)height, (byte)(height >> 8), 0, 2 });
                var data = new List<byte>();
                int bits = 0, count = 0;
                // Put packs 3-bit codes least-significant bit first. For example, Put(4) then
                // Put(1) leaves bits 12 with 6 bits pending, and a byte is written only once 8
                // bits are pending.
                void Put(int code)
                {
                    bits |= code << count;
                    for (count += 3; count >= 8; count -= 8, bits >>= 8)
                        data.Add((byte)bits);
                }
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        Put(4);
                        // A red value below 128 gives index 0 (black), anything else index 1
                        // (white).
                        Put(frame.GetPixel(x, y).Red < 128 ? 0 : 1);
                    }
                Put(5);
                // This flushes the partial final byte. A 480×160 frame takes 76,800 × 6 + 3 =
                // 460,803 bits, which is 57,601 bytes.
                if (count > 0)
                    data.Add((byte)bits);
                // The data is written as sub-blocks of at most 255 bytes, each prefixed with its
                // length, so 57,601 bytes become 226 blocks.
                for (int i = 0; i < data.Count; i += 255)
                {
                    var block = data.GetRange(i, Math.Min(255, data.Count - i));
                    gif.Add((byte)block.Count);
                    gif.AddRange(block);
                }
                // A zero-length block ends the frame's image data.
                gif.Add(0);
            }
            // 0x3B is the GIF trailer that ends the file.
            gif.Add(0x3B);
            return gif.ToArray();
        }
    }
}
