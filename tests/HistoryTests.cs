using System;
using System.IO;
using Plugin.InAppBilling;
using SQLite;
using Xunit;

namespace Evvatra.Tests
{
    public class HistoryTests
    {
        [Fact]
        public void HistoryListsScansNewestFirstSearchesAndDeletesTheSelectedRows()
        {
            var data = TestApp.NewFolder();
            using (var app = TestApp.Scanned(data, "ABC1234", "XYZ5678"))
            {
                var screen = app.Do("tab History");
                Assert.Contains("2 plates", screen);
                Assert.True(screen.IndexOf("XYZ5678") < screen.IndexOf("ABC1234"));

                screen = app.Do("type search abc");
                Assert.Contains("1 plates", screen);
                Assert.DoesNotContain("XYZ5678", screen);

                // Leaving edit clears the selection.
                Assert.Contains("[x] | ABC1234", app.Do("tap history_edit", "tap Select All"));
                Assert.Contains("[ ] | ABC1234", app.Do("tap history_edit", "tap history_edit"));

                // Select All takes only the rows the search shows.
                screen = app.Do("tap Select All", "type search");
                Assert.Contains("[x] | ABC1234", screen);
                Assert.Contains("[ ] | XYZ5678", screen);

                Assert.Contains("ALERT \"Delete\"", app.Do("tap Delete selected"));
                Assert.Contains("2 plates", app.Do("cancel"));
                app.Do("tap Delete selected");
                screen = app.Do("accept");
                Assert.Contains("1 plates", screen);
                Assert.DoesNotContain("ABC1234", screen);
            }
            using (var app = new TestApp(data))
            {
                var screen = app.Do("tab History");
                Assert.Contains("XYZ5678", screen);
                Assert.DoesNotContain("ABC1234", screen);
            }
        }

        [Fact]
        public void AKnownPlateSeenAgainAfterTheIntervalIsListedAtOnce()
        {
            var data = TestApp.NewFolder();
            TestApp.Scanned(data, "ABC1234").Dispose();
            using (var database = new SQLiteConnection(Path.Combine(data, "Plates.db3")))
                database.Execute("UPDATE Location SET DateUTC = ?", DateTime.UtcNow.AddMinutes(-2));
            using (var app = TestApp.Scanned(data, "ABC1234"))
                Assert.Contains("2 plates", app.Do("tab History"));
        }

        [Fact]
        public void ExportIsRefusedUnpaidAndOncePaidWritesTheRowsShown()
        {
            var data = TestApp.NewFolder();
            var file = Path.Combine(data, "LPR.csv");
            using (var app = TestApp.Scanned(data, "ABC1234", "XYZ5678"))
            {
                app.Do("tab History", "tap history_export");
                app.WaitFor("Unable to process payment");
                app.Do("accept");
                Assert.False(File.Exists(file));

                InAppBilling.AnswerPaidForTests = true;
                try
                {
                    app.Do("type search xyz", "tap history_export");
                    app.WaitFor($"Licence plates are saved to: {data}.");
                }
                finally
                {
                    InAppBilling.AnswerPaidForTests = false;
                }
            }
            var line = Assert.Single(File.ReadAllLines(file));
            Assert.StartsWith("XYZ5678,", line);
            Assert.Contains(",52.5,13.4,", line);
        }

        [Fact]
        public void HistorySwitchOffRemovesTheHistoryTabAlsoAtTheNextStart()
        {
            var data = TestApp.NewFolder();
            using (var app = new TestApp(data))
            {
                app.Do("tab Settings", "toggle History");
                Assert.Contains("[tabs: Scan | *Settings]", app.Screen);
            }
            using (var app = new TestApp(data))
                Assert.Contains("[tabs: *Scan | Settings]", app.Screen);
        }
    }
}
