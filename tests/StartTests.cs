/*
 * Checks that a start shows the three main tabs, and that the device id is created once and kept
 * across restarts on one data folder.
 */
using System.IO;
using Xunit;

namespace Evvatra.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheMainTabsAndKeepsTheDeviceIdAcrossStarts()
        {
            var data = TestApp.NewFolder();
            string firstId;
            using (var app = new TestApp(data))
            {
                Assert.Contains("[tabs: *Scan | History | Settings]", app.Screen);
                Assert.Contains("== Settings", app.Do("tab Settings"));
                firstId = app.Resolve<Interfaces.ISettings>().DeviceId;
                Assert.False(string.IsNullOrEmpty(firstId));
            }
            using (var app = new TestApp(data))
                Assert.Equal(firstId, app.Resolve<Interfaces.ISettings>().DeviceId);
            // The id is persisted in settings.json inside the data folder.
            Assert.Contains(firstId, File.ReadAllText(Path.Combine(data, "settings.json")));
        }
    }
}
