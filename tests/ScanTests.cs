/*
 * These tests drive the app through TestApp with typed commands over folders of generated PNG
 * frames, then check the plates that PlateDatabase holds. Starting a second TestApp on the same
 * data folder acts as a restart, which is how the tests check that a plate seen again within 60
 * seconds adds nothing. Other tests check that the Settings choices reach the scanner and that a
 * country's plate formats are read. The last test calls PlateDatabase.ShouldSave and SaveItem
 * directly at the 60-second boundary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;
using Evvatra.Data;
using Evvatra.Host;
using Evvatra.Models;

namespace Evvatra.Tests
{
    public class ScanTests
    {
        /// <summary>
        /// The data folder holds what the app stores and the frames folder is what the camera
        /// shows; passing the same data folder to a later Start keeps the stored plates.
        /// </summary>
        static TestApp Start(string data, string frames) => new TestApp(new HostOptions { Data = data, Camera = frames });

        /// <summary>
        /// The asserts match screen text as substrings, so this spacing must match the History row
        /// exactly.
        /// </summary>
        static string Row(string plate) => $"row    \"{plate}\"";

        [Fact]
        public void ScanStoresEachNewPlateOnceAndARescanWithin60SecondsStoresNothingNew()
        {
            var data = TestApp.NewFolder();
            // The null entry becomes a frame without a plate, so the two plates are read from
            // separate frames with an empty one between them.
            using (var app = Start(data, TestApp.Frames("ABC1234", null, "XYZ5678")))
            {
                Assert.Contains("== Scanner", app.Do("tap Scan"));
                app.Do("tap Start");
                // WaitFor advances the app in one-second steps, up to 60, and fails if the text
                // never appears.
                var scanner = app.WaitFor("XYZ5678");
                Assert.Contains("button \"Stop\"", scanner);
                // While scanning, the screen must no longer show a zeroed timer.
                Assert.DoesNotContain("\"00:00:00\"", scanner);
                app.Do("tap Stop", "tap Close");
                // There is one scan sound per stored plate; the empty frame gives none.
                Assert.Equal(2, app.Events.Count(e => e == "> sound: scan"));
                var history = app.Do("tab History");
                Assert.Contains("\"2 plates\"", history);
                Assert.Contains(Row("ABC1234"), history);
                Assert.Contains(Row("XYZ5678"), history);
            }

            // Restarted on the same frames within 60 s, then a new plate: only the new one is stored.
            using (var app = Start(data, TestApp.Frames("ABC1234", "XYZ5678", "DEF4321")))
            {
                Assert.Contains(Row("ABC1234"), app.Do("tab History"));
                app.Do("tab Scan", "tap Scan", "tap Start");
                app.WaitFor("DEF4321");
                app.Do("tap Stop", "tap Close");
                // Events come from this new session only, so a single sound means only DEF4321 was
                // stored in the second run.
                Assert.Equal(new[] { "> sound: scan" }, app.Events.Where(e => e.StartsWith("> sound")));
                var plates = app.Resolve<PlateDatabase>().GetItems();
                // The values are sorted because the test does not rely on the order GetItems
                // returns.
                Assert.Equal(new[] { "ABC1234", "DEF4321", "XYZ5678" }, plates.Select(p => p.Value).OrderBy(v => v));
                // A second Location on either earlier plate would mean the rescan stored a
                // sighting.
                Assert.All(plates, p => Assert.Single(p.Locations));
                Assert.Contains("\"3 plates\"", app.Do("tab History"));
            }
        }

        [Fact]
        public void TheScannerFollowsTheCountryChosenInSettingsAndHighAccuracyReadsTheSamePlate()
        {
            using (var app = Start(TestApp.NewFolder(), TestApp.Frames("BAB1234")))
            {
                Assert.Contains("\"🇺🇸 US\"", app.Do("tap Scan"));
                // A picker is addressed by its current value. Toggling "Copy LP to clipboard"
                // turns copying off, which the clipboard check below relies on.
                app.Do("tap Close", "tab Settings", "pick \"United States\" Germany", "toggle \"High accuracy\"", "toggle \"Copy LP to clipboard\"", "tab Scan");
                Assert.Contains("label  \"🇩🇪\"", app.Screen);
                Assert.Contains("\"🇩🇪 DE\"", app.Do("tap Scan"));
                app.Do("tap Start");
                app.WaitFor("BAB1234");
                app.Do("tap Stop", "tap Close");
                // Exactly one plate is stored, even with high accuracy on.
                Assert.Equal("BAB1234", Assert.Single(app.Resolve<PlateDatabase>().GetItems()).Value);
                Assert.DoesNotContain(app.Events, e => e.StartsWith("> clipboard"));
            }
        }

        [Fact]
        public void RussianPlatesMayStartWithCHighAccuracyReadsAMarkedPlateAndGreekPlatesAreReadInLatinLetters()
        {
            var data = TestApp.NewFolder();
            var frames = TestApp.Frames("C 123 AB 77");
            // A faint mark between digits and letters: the colour pass reads "A123KBC77", the black-and-white passes the plate.
            using (var bitmap = new SKBitmap(480, 160))
            using (var canvas = new SKCanvas(bitmap))
            using (var paint = new SKPaint { TextSize = 64, IsAntialias = true, Typeface = SKTypeface.FromFamilyName("DejaVu Sans", SKFontStyle.Bold) })
            {
                canvas.Clear(SKColors.White);
                canvas.DrawText("A 123", 20, 100, paint);
                canvas.DrawText("BC 77", 265, 100, paint);
                paint.Color = new SKColor(150, 150, 150);
                canvas.DrawText("K", 215, 100, paint);
                // Frames wrote only 00.png, so this marked plate becomes a second frame, read
                // after the "C" plate in name order.
                File.WriteAllBytes(Path.Combine(frames, "01.png"), bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            }
            using (var app = Start(data, frames))
            {
                app.Do("tab Settings", "pick \"United States\" Russia", "toggle \"High accuracy\"", "tab Scan", "tap Scan", "tap Start");
                // The scanner shows the plate without the grey mark.
                app.WaitFor("A123BC77");
                app.Do("tap Stop", "tap Close");
            }
            // The same data folder is used, so the Russian plates stay stored alongside the Greek
            // one.
            using (var app = Start(data, TestApp.Frames("ABE 1234")))
            {
                app.Do("tab Settings", "pick Russia Greece", "tab Scan", "tap Scan", "tap Start");
                app.WaitFor("ABE1234");
                app.Do("tap Stop", "tap Close");
                // There are exactly three values: the plate starting with C, the marked plate
                // without its K, and the Greek plate in Latin letters. The colour-pass reading was
                // not stored.
                Assert.Equal(new[] { "A123BC77", "ABE1234", "C123AB77" }, app.Resolve<PlateDatabase>().GetItems().Select(p => p.Value).OrderBy(v => v));
            }
        }

        [Fact]
        public void ASightingIsStoredAgainOnlyFrom60SecondsAfterTheLastOneUnderItsPlate()
        {
            using (var app = new TestApp())
            {
                var database = app.Resolve<PlateDatabase>();
                var arrived = new List<string>();
                database.NewPlateArrived += p => arrived.Add(p.Value);
                var now = DateTime.UtcNow;
                // The seed sighting lies 60 seconds before now, so the offsets below are counted
                // from now.
                database.SaveItem(new Plate { Value = "ABC1234", Locations = new List<Location> { new Location { DateUTC = now.AddSeconds(-60) } } });

                // Each candidate is reloaded from the database and carries only its new Location,
                // so ShouldSave sees a single sighting to judge.
                Plate Sighting(int seconds)
                {
                    var plate = database.GetItem("ABC1234");
                    plate.Locations = new List<Location> { new Location { DateUTC = now.AddSeconds(seconds), PlateId = plate.ID } };
                    return plate;
                }

                // The offset -1 is 59 seconds after the seed, so it is refused. Offset 0 is
                // exactly 60 seconds after, so it is accepted, which makes the boundary inclusive.
                Assert.False(database.ShouldSave(Sighting(-1)));
                Assert.True(database.ShouldSave(Sighting(0)));

                database.SaveItem(Sighting(0));
                // After the save at offset 0, the 60-second window counts from that sighting, not
                // from the seed.
                Assert.False(database.ShouldSave(Sighting(59)));
                Assert.True(database.ShouldSave(Sighting(60)));

                var stored = database.GetItem("ABC1234");
                // Both sightings are kept, even though the saved object carried only the new
                // Location.
                Assert.Equal(new[] { now.AddSeconds(-60), now }, stored.Locations.Select(l => l.DateUTC).OrderBy(d => d));
                Assert.All(stored.Locations, l => Assert.Equal(stored.ID, l.PlateId));
                // NewPlateArrived fired once for each SaveItem, the seed included; the ShouldSave
                // checks fired nothing.
                Assert.Equal(new[] { "ABC1234", "ABC1234" }, arrived);
            }
        }
    }
}
