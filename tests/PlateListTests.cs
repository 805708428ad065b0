using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;
using Plugin.InAppBilling;
using Evvatra.Data;
using Evvatra.Host;
using Evvatra.Interfaces;
using Evvatra.Models;
using Evvatra.Infrastructure.Renderers;

namespace Evvatra.Tests
{
    /// <summary>The store sells in these tests: each feature is bought through the app's own flow.</summary>
    public class PlateListTests : IDisposable
    {
        public PlateListTests()
        {
            // Every store request in this class succeeds. Dispose turns this off again, because
            // other classes expect refusals.
            InAppBilling.AnswerPaidForTests = true;
        }

        public void Dispose()
        {
            InAppBilling.AnswerPaidForTests = false;
        }

        /// <summary>
        /// A null callback means no calling app is waiting for a result.
        /// </summary>
        static TestApp Start(string data, string frames, string callback = null) => new TestApp(new HostOptions { Data = data, Camera = frames, Callback = callback });

        /// <summary>Switches a paid mode on in Advanced settings: the purchase goes through and is thanked for.</summary>
        static void Buy(TestApp app, string toggle)
        {
            // Toggling a paid switch starts the purchase. The thanks dialog can take up to 10 s,
            // and only accepting it leaves the switch on.
            app.Do($"toggle \"{toggle}\"");
            app.WaitFor("Thank you for your purchase!", 10);
            Assert.Contains($"switch \"{toggle}\" on", app.Do("accept"));
        }

        static void Scan(TestApp app, string lastPlate)
        {
            // Waits for the last frame's plate, then stops and closes so the next step sees the
            // stored state.
            app.Do("tab Scan", "tap Scan", "tap Start");
            app.WaitFor(lastPlate);
            app.Do("tap Stop", "tap Close");
        }

        /// <summary>
        /// Assert.Single holds because each plate here is seen only once, so its one Location
        /// carries the stored mode.
        /// </summary>
        static int StoredMode(TestApp app, string plate) => Assert.Single(app.Resolve<PlateDatabase>().GetItem(plate).Locations).PlateMode;

        [Fact]
        public void ListsMarkEachStoredSightingWantedNotWhitelistedOrNormal()
        {
            using (var app = Start(TestApp.NewFolder(), TestApp.Frames("ABC1234", "XYZ5678", "DEF4321", "GHI9012")))
            {
                app.Do("tab Settings", "tap \"Advanced settings\"");
                Buy(app, "Enable black list mode");
                // "abc 1234" is typed in lower case with a space, yet ABC1234 must still count as
                // blacklisted.
                app.Do("type \"Enter or paste\" abc 1234, GHI9012");
                Buy(app, "Enable white list mode");
                // ABC1234 is on both lists: it ends up Wanted alone, because being whitelisted
                // keeps NotWhitelisted off.
                app.Do("type \"Enter or paste\" XYZ5678, ABC1234", "tap Close");
                Scan(app, "GHI9012");

                Assert.Equal(OcrRenderView.Mode.Wanted, StoredMode(app, "ABC1234"));
                Assert.Equal(OcrRenderView.Mode.Normal, StoredMode(app, "XYZ5678"));
                Assert.Equal(OcrRenderView.Mode.NotWhitelisted, StoredMode(app, "DEF4321"));
                // The modes are flags: a plate missing from one list and present on the other gets
                // both.
                Assert.Equal(OcrRenderView.Mode.Wanted | OcrRenderView.Mode.NotWhitelisted, StoredMode(app, "GHI9012"));
                Assert.Equal(new[]
                {
                    "> notification: Black list mode: The license plate 'ABC1234' is blacklisted!",
                    "> notification: White list mode: The license plate 'DEF4321' is not whitelisted!",
                    "> notification: Black list mode: The license plate 'GHI9012' is blacklisted!",
                    "> notification: White list mode: The license plate 'GHI9012' is not whitelisted!",
                }, app.Events.Where(e => e.StartsWith("> notification")));
                // There is one alert sound per notification, so GHI9012 sounds twice. Only
                // XYZ5678, which is on neither list's alert, gets the plain scan sound.
                Assert.Equal(4, app.Events.Count(e => e == "> sound: sound.mp3"));
                Assert.Single(app.Events, "> sound: scan");
            }
        }

        [Fact]
        public void EmailAndWebModesForwardThePlateAndItsImage()
        {
            var dataFile = Path.Combine(TestApp.NewFolder(), "data.json");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data.json"), dataFile);
            // Port 0 lets the OS pick a free port, read back from server.Urls. The server works on
            // its own copy of data.json.
            var server = Evvatra.Server.ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0", "--data", dataFile });
            server.StartAsync().GetAwaiter().GetResult();
            var url = server.Urls.Single();
            var mailUrl = Environment.GetEnvironmentVariable("EVVATRA_MAIL_URL");
            // Mail goes to the local server. The previous value is saved above and restored in
            // finally.
            Environment.SetEnvironmentVariable("EVVATRA_MAIL_URL", url + "/lpr/lprmail.php");
            try
            {
                using (var app = Start(TestApp.NewFolder(), TestApp.Frames("ABC1234")))
                {
                    app.Do("tab Settings", "tap \"Advanced settings\"");
                    Buy(app, "Enable e-mail notification");
                    app.Do("type \"Enter e-mail\" officer@example.com");
                    Buy(app, "Call a web service");
                    app.Do($"type \"Enter URL\" {url}/web/plates", "tap Close");
                    Scan(app, "ABC1234");

                    JsonNode received = null;
                    // Polls /received up to 20 times, 500 ms apart (about 10 s), until the web
                    // call has arrived.
                    using (var http = new HttpClient())
                        for (int i = 0; i < 20 && (received?["web"].AsArray().Count ?? 0) == 0; i++, Thread.Sleep(500))
                            received = JsonNode.Parse(http.GetStringAsync(url + "/received").GetAwaiter().GetResult());
                    var mail = Assert.Single(received["mails"].AsArray());
                    Assert.Equal("ABC1234", (string)mail["plate"]);
                    Assert.Equal("officer@example.com", (string)mail["email"]);
                    // A non-zero length shows the image travelled with the plate.
                    Assert.True((int)mail["imageLength"] > 0);
                    var web = Assert.Single(received["web"].AsArray());
                    Assert.Equal("ABC1234", (string)web["plate"]);
                    Assert.True((int)web["image0Length"] > 0);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("EVVATRA_MAIL_URL", mailUrl);
                server.StopAsync().GetAwaiter().GetResult();
            }
        }

        [Fact]
        public void WithIntegrationBoughtACallingAppGetsTheFirstPlateAndScanningStops()
        {
            var data = TestApp.NewFolder();
            using (var app = Start(data, null))
            {
                // The store answers paid here. The unlock applies after a restart on the same data
                // folder, which is the next session.
                app.Do("tab Settings", "tap \"Unlock all paid features\"");
                app.WaitFor("Please restart the app", 10);
                app.Do("accept");
            }

            using (var app = Start(data, TestApp.Frames("ABC1234", "XYZ5678"), "plain"))
            {
                // Unlocking all includes ad-free.
                Assert.DoesNotContain("advert", app.Screen);
                app.Do("tap Scan");
                for (int i = 0; i < 30 && !app.Events.Contains("> result: ABC1234"); i++)
                    app.Do("wait 1");
                // Three more seconds give the second frame a chance. Only one plate stored and one
                // result show that scanning stopped after the first plate.
                app.Do("wait 3");
                Assert.Equal("ABC1234", Assert.Single(app.Resolve<PlateDatabase>().GetItems()).Value);
                Assert.Equal(new[] { "> result: ABC1234" }, app.Events.Where(e => e.StartsWith("> result")));
                Assert.DoesNotContain(app.Events, e => e.StartsWith("> clipboard"));
            }

            // A calling app that asked for an XML file gets one that an XML reader loads.
            using (var app = Start(data, TestApp.Frames("DEF4321"), "file"))
            {
                app.Do("tap Scan");
                for (int i = 0; i < 30 && !app.Events.Any(e => e.StartsWith("> file: ")); i++)
                    app.Do("wait 1");
                // The event carries the path of the XML file written for the calling app.
                var file = app.Events.First(e => e.StartsWith("> file: ")).Substring("> file: ".Length);
                Assert.Equal("DEF4321", System.Xml.Linq.XDocument.Load(file).Root.Element("plate").Value);
                app.Do("tap Stop", "tap Close");
            }
        }

        [Fact]
        public void ListsInForceAreTheLocalOnesSwitchedOnAndTheOnlineOnesWithContent()
        {
            using (var app = new TestApp())
            {
                var settings = app.Resolve<ISettings>();
                var lists = app.Resolve<IOnlineLprHelper>();
                settings.BlackList = "abc 1234,XYZ5678";
                settings.WhiteList = "XYZ5678";
                // Both local lists have content, but with their modes off neither applies.
                Assert.False(lists.IsInBlacklist("ABC1234"));
                Assert.False(lists.IsNotInWhitelist("DEF4321"));

                settings.BlackListMode = true;
                Assert.True(lists.IsInBlacklist("ABC1234"));
                settings.BlackListMode = false;
                // An online list applies without any mode switch.
                lists.Blacklist = new LpFileModel { Content = "GHI9012\nDEF4321" };
                Assert.True(lists.IsInBlacklist("DEF4321"));
                Assert.False(lists.IsInBlacklist("ABC1234"));

                lists.Whitelist = new LpFileModel { Content = "ABC1234" };
                Assert.False(lists.IsNotInWhitelist("ABC1234"));
                Assert.True(lists.IsNotInWhitelist("XYZ5678"));
                // With white list mode on, the local white list counts too, so XYZ5678 is now
                // allowed.
                settings.WhiteListMode = true;
                Assert.False(lists.IsNotInWhitelist("XYZ5678"));
                Assert.True(lists.IsNotInWhitelist("DEF4321"));
            }
        }
    }
}
