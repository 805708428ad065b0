using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Evvatra.Data;

namespace Evvatra.Tests
{
    public class PlateDetailsTests
    {
        /// <summary>The number of the screen's n-th line of this kind, as the commands take it.</summary>
        static string LineOf(string screen, string kind, int n = 0) =>
            Regex.Matches(screen, $@"^ *(\d+) {kind} ", RegexOptions.Multiline)[n].Groups[1].Value;

        /// <summary>The folder of the mail draft that the last "mail draft" event printed.</summary>
        static string LastDraft(TestApp app) =>
            app.Events.Last(e => e.StartsWith("> mail draft: ")).Substring("> mail draft: ".Length);

        [Fact]
        public void DetailsStepThroughTheRowsAndAnEditedPlateIsKept()
        {
            var data = TestApp.NewFolder();
            using (var app = TestApp.Scanned(data, "ABC1234", "XYZ5678"))
            {
                var screen = app.Do("tab History", "tap XYZ5678");
                Assert.Contains("entry  \"\" \"XYZ5678\"", screen);
                Assert.Contains("\"52.5, 13.4\"", screen);
                Assert.Contains("image  \"photo\"", screen);
                Assert.Contains("[XYZ5678]", screen);

                Assert.Contains("\"ABC1234\"", app.Do("tap arrow_right"));
                Assert.Contains("\"ABC1234\"", app.Do("tap arrow_right"));
                Assert.Contains("\"XYZ5678\"", app.Do("tap arrow_left"));

                Assert.Contains("== Full Photo", app.Do("tap photo"));
                screen = app.Do("back");
                Assert.Contains("== Details", screen);

                // An empty plate is refused.
                app.Do($"type {LineOf(screen, "entry")}", "tap Save");
                Assert.Contains("ALERT \"Warning\" \"Plate is mandatory.\"", app.Screen);
                app.Do("accept");

                screen = app.Do($"type {LineOf(app.Screen, "entry")} xyz999", "tap Save");
                Assert.Contains("\"XYZ999\"", screen);
                Assert.Contains("[XYZ999]", screen);
                Assert.DoesNotContain("button \"Save\"", screen);
                Assert.Contains("row    \"XYZ999\"", app.Do("back"));
            }
            using (var app = new TestApp(data))
                Assert.Contains("row    \"XYZ999\"", app.Do("tab History"));
        }

        [Fact]
        public void DeleteAsksShowsTheNeighbourAndAfterTheLastRowReturnsToTheList()
        {
            using (var app = TestApp.Scanned(TestApp.NewFolder(), "ABC1234", "XYZ5678"))
            {
                app.Do("tab History", "tap XYZ5678", "tap delete.png");
                Assert.Contains("ALERT \"Delete\"", app.Screen);
                Assert.Contains("\"XYZ5678\"", app.Do("cancel"));

                var screen = app.Do("tap delete.png", "accept");
                Assert.Contains("== Details", screen);
                Assert.Contains("\"ABC1234\"", screen);

                screen = app.Do("tap delete.png", "accept");
                Assert.Contains("== History", screen);
                Assert.Contains("0 plates", screen);
            }
        }

        [Fact]
        public void ShareAndTheIncidentReportWriteMailDraftsWithThePhoto()
        {
            using (var app = TestApp.Scanned(TestApp.NewFolder(), "XYZ5678"))
            {
                var photo = app.Resolve<PlateDatabase>().GetItem("XYZ5678").Locations.Single().ImageSource;

                app.Do("tab History", "tap XYZ5678", "tap share.png");
                var draft = LastDraft(app);
                Assert.Contains("Plate: XYZ5678", File.ReadAllText(Path.Combine(draft, "body.txt")));
                Assert.Equal(photo, File.ReadAllBytes(Path.Combine(draft, "XYZ5678.jpg")));

                var detected = Regex.Match(app.Screen, "\"Detected on:\"\\s+\\d+ label  (\"[^\"]+\")").Groups[1].Value;
                Assert.NotEmpty(detected);
                var screen = app.Do("tap Report Incident");
                Assert.Contains($"label  {detected}", screen);
                Assert.Contains($"label  \"{DateTime.Now.ToShortDateString()}\"", screen);
                app.Do("type \"Reported By\" Jane Officer", "type Policy P-77", "type \"Incident Type\" Parking",
                    "type Party Bob Driver", "type Witness Ann Lee", $"type {LineOf(screen, "editor")} Blocked the exit",
                    $"type {LineOf(screen, "editor", 1)} Seen twice", "tap Incident Coordinates", "tap Send");
                Assert.Contains("> url: https://www.openstreetmap.org/?mlat=52.5&mlon=13.4&zoom=17", app.Events);

                draft = LastDraft(app);
                var body = File.ReadAllText(Path.Combine(draft, "body.txt"));
                foreach (var text in new[] { "Reported By: Jane Officer", "Policy Number: P-77", "Plate: XYZ5678", "Incident Type: Parking",
                    "Party Involved: Bob Driver", "Witness: Ann Lee", "Blocked the exit", "Seen twice" })
                    Assert.Contains(text, body);
                Assert.Equal(photo, File.ReadAllBytes(Path.Combine(draft, "XYZ5678.jpg")));

                // The reporter is remembered for the next report.
                screen = app.Do("back", "tap Report Incident");
                Assert.Contains("\"Reported By\" \"Jane Officer\"", screen);
            }
        }
    }
}
