using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xunit;
using Evvatra.Data;
using Evvatra.Host;
using Evvatra.Infrastructure;
using Evvatra.Interfaces;
using Evvatra.Server;

namespace Evvatra.Tests
{
    /// <summary>The online account against the service stand-in, started here on a free port.</summary>
    public class AccountTests : IAsyncLifetime
    {
        const string Accounts = @"{ ""accounts"": [ { ""userName"": ""ranger@example.com"", ""password"": ""pa55"", ""firstName"": ""Rita"", ""lastName"": ""Ranger"", ""isAdmin"": false, ""pushId"": ""ranger-push"" } ],
            ""lists"": { ""blacklist"": { ""name"": ""wanted.txt"", ""dateUtc"": ""2024-06-01T10:00:00Z"", ""adminPushId"": ""boss-push"", ""plates"": [ ""ABC1234"" ] },
                         ""whitelist"": { ""name"": ""white.txt"", ""dateUtc"": ""2024-06-01T10:00:00Z"", ""adminPushId"": ""boss-push"", ""plates"": [] } } }";

        readonly string previousUrl = Environment.GetEnvironmentVariable("EVVATRA_SERVICE_URL");
        WebApplication server;
        string url;

        public async Task InitializeAsync()
        {
            var file = Path.Combine(TestApp.NewFolder(), "data.json");
            File.WriteAllText(file, Accounts);
            server = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0", "--data", file });
            await server.StartAsync();
            url = server.Urls.First();
            Environment.SetEnvironmentVariable("EVVATRA_SERVICE_URL", url + "/Service/api");
        }

        public async Task DisposeAsync()
        {
            Environment.SetEnvironmentVariable("EVVATRA_SERVICE_URL", previousUrl);
            await server.DisposeAsync();
        }

        /// <summary>Runs the app until the condition holds.</summary>
        static void Until(TestApp app, Func<bool> condition)
        {
            for (int i = 0; i < 30 && !condition(); i++)
                app.Do("wait 1");
            Assert.True(condition());
        }

        static void LogIn(TestApp app, string password = "pa55")
        {
            app.Do("type E-mail ranger@example.com", $"type Password {password}", "tap 4");
        }

        [Fact]
        public void LoginDownloadsTheListsAFlaggedScanIsReportedAStartReloadsThemAndLogoutClearsThem()
        {
            var data = TestApp.NewFolder();
            using (var app = new TestApp(new HostOptions { Data = data, Camera = TestApp.Frames("ABC1234") }))
            {
                var lists = app.Resolve<IOnlineLprHelper>();
                app.Do("tab Settings", "tap \"Log in\"");
                Assert.Contains("ALERT \"Warning\" \"E-mail is mandatory.\"", app.Do("tap 4"));
                Assert.Contains("ALERT \"Warning\" \"Password is mandatory.\"", app.Do("accept", "type E-mail ranger@example.com", "tap 4"));
                app.Do("accept");
                LogIn(app, "wrong");
                Assert.Contains("== Login", app.WaitFor("ALERT \"Error\""));

                app.Do("accept");
                LogIn(app);
                Until(app, () => lists.Blacklist.Content == "ABC1234");
                Assert.Equal("boss-push", lists.Blacklist.PuhId);
                Assert.Contains("== Settings", app.Screen);
                Until(app, () => app.Resolve<ISettings>().UserName == "ranger@example.com");

                app.Do("tab Scan", "tap Scan", "tap Start");
                app.WaitFor("ABC1234");
                Assert.Contains("> notification: Black list mode: The license plate 'ABC1234' is blacklisted!", app.Events);
                Assert.Contains("> push to boss-push: The license plate 'ABC1234' is blacklisted! Reporter: Rita Ranger", app.Events);
                using (var http = new HttpClient())
                    Until(app, () => http.GetStringAsync(url + "/received").Result.Contains("\"UserName\":\"ranger@example.com\",\"Value\":\"ABC1234\""));
                app.Do("tap Stop", "tap Close");
            }
            using (var app = new TestApp(data))
            {
                var lists = app.Resolve<IOnlineLprHelper>();
                Until(app, () => lists.IsInBlacklist("ABC1234"));
                app.Do("tab Settings", "tap \"Advanced settings\"");
                app.WaitFor("label  \"Rita Ranger\"");
                app.Do("tap Logout");
                app.WaitFor("label  \"Not Logged In\"");
                Assert.True(string.IsNullOrEmpty(app.Resolve<ISettings>().Token));
                Assert.False(lists.IsInBlacklist("ABC1234"));
            }
        }

        [Fact]
        public async Task ATokenTheServiceRefusesClearsTheListsAtTheNextStart()
        {
            var data = TestApp.NewFolder();
            string token;
            using (var app = new TestApp(data))
            {
                app.Do("tab Settings", "tap \"Log in\"");
                LogIn(app);
                var lists = app.Resolve<IOnlineLprHelper>();
                Until(app, () => lists.IsInBlacklist("ABC1234") && lists.Whitelist.DateUtc != null);
                token = app.Resolve<ISettings>().Token;
            }
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                (await http.PostAsync(url + "/Service/api/Account/LogoutMobile", new StringContent("{}"))).EnsureSuccessStatusCode();
            }
            using (var app = new TestApp(data))
            {
                app.WaitFor("ALERT \"Error\"");
                Until(app, () => app.Resolve<PlateDatabase>().GetLprFile(LprPurposeType.Blacklist).Content == null);
                Assert.False(app.Resolve<IOnlineLprHelper>().IsInBlacklist("ABC1234"));
            }
        }

        [Fact]
        public async Task ALoginAnsweredWithAPageThatIsNotTheServicesIsToldAsAFailure()
        {
            // A sign-in page between the app and the service answers every request with HTML.
            var portal = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
            portal.Run(context => context.Response.WriteAsync("<html><body>Sign in to the Wi-Fi</body></html>"));
            await portal.StartAsync();
            Environment.SetEnvironmentVariable("EVVATRA_SERVICE_URL", portal.Urls.First() + "/Service/api");
            try
            {
                using (var app = new TestApp())
                {
                    app.Do("tab Settings", "tap \"Log in\"");
                    LogIn(app);
                    Assert.Contains("== Login", app.WaitFor("ALERT \"Error\" \"The login failed."));
                    Assert.DoesNotContain(app.Events, e => e.StartsWith("> error"));
                }
            }
            finally
            {
                await portal.DisposeAsync();
            }
        }

        [Fact]
        public void TheRequestHandlerAsksForALoginOnA401AndTellsOtherFailures()
        {
            using (var app = new TestApp())
            {
                var handler = app.Resolve<IExceptionTaskHandler>();
                HttpResponseMessage response = null;
                bool retried = false;
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => response = await handler.ExecuteInExceptionWrapper(
                    () => Task.FromResult(new HttpResponseMessage(HttpStatusCode.Unauthorized)), () => retried = true, showMessage: true, showLoginOnFail: true));
                var screen = app.Do("screen");
                Assert.Contains("== Login", screen);
                Assert.DoesNotContain("ALERT", screen);
                Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
                LogIn(app);
                Until(app, () => retried);

                foreach (var task in new Func<Task<HttpResponseMessage>>[] { () => throw new HttpRequestException("down"), () => Task.FromResult(new HttpResponseMessage(HttpStatusCode.InternalServerError)) })
                {
                    response = null;
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => response = await handler.ExecuteInExceptionWrapper(task, showMessage: true, showLoginOnFail: true));
                    Assert.Contains("ALERT \"Error\"", app.Do("screen"));
                    Assert.False(response.IsSuccessStatusCode);
                    app.Do("accept");
                }
            }
        }
    }
}
