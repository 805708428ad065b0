/*
 * These tests work the Settings screen and check that choices survive a restart on the same data
 * folder. They also check that the History switch asks for consent and that paid features are
 * refused until billing reports a purchase. InAppBilling.AnswerPaidForTests is static, so the
 * tests that set it reset it in a finally block; otherwise later tests would see a purchase too.
 */
using System.Linq;
using Xunit;
using Plugin.InAppBilling;
using Evvatra.Interfaces;

namespace Evvatra.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// This is the alert shown when billing does not report a purchase.
        /// </summary>
        const string Refusal = "ALERT \"Mobile LPR\" \"Unable to process payment. Please try again.\"";

        [Fact]
        public void SettingsAreKeptAcrossARestartAndHistoryNeedsConsent()
        {
            var data = TestApp.NewFolder();
            using (var app = new TestApp(data))
            {
                // "pick States" finds the picker by part of its "United States" value. "tap Close"
                // leaves Advanced settings before the History switch is used on the main Settings
                // page.
                app.Do("tab Settings", "pick States Germany", "toggle \"Play sound\"", "toggle Vibrate", "toggle \"High accuracy\"",
                    "toggle \"Copy LP\"", "pick Min High", "tap \"Advanced settings\"", "toggle flash", "tap Close", "toggle History");
                Assert.Contains("ALERT \"Privacy Attention\"", app.Do("toggle History"));
                // Cancelling the privacy alert leaves History off.
                Assert.Contains("switch \"History\" off", app.Do("cancel"));
                app.Do("toggle History");
                Assert.Contains("ALERT \"Mobile LPR\" \"You have to restart the app in order to enable history.\"", app.Do("accept"));
            }
            using (var app = new TestApp(data))
            {
                var screen = app.Do("tab Settings");
                // The chosen country shows both in the picker and as the flag label.
                Assert.Contains("picker \"🇩🇪 Germany\"", screen);
                Assert.Contains("label  \"🇩🇪\"", screen);
                Assert.Contains("switch \"Play sound\" off", screen);
                Assert.Contains("switch \"Vibrate\" off", screen);
                Assert.Contains("switch \"High accuracy\" on", screen);
                Assert.Contains("switch \"Copy LP to clipboard\" off", screen);
                Assert.Contains("picker \"High\"", screen);
                // After accepting the consent and restarting, History reads on.
                Assert.Contains("switch \"History\" on", screen);
                // The flash switch lives on the Advanced settings page, so it is checked there.
                Assert.Contains("switch \"Enable flash control\" on", app.Do("tap \"Advanced settings\""));
            }
        }

        [Fact]
        public void UnpaidFeaturesAreRefusedAndTheirSwitchesSnapBack()
        {
            using (var app = new TestApp())
            {
                app.Do("tab Settings");
                Assert.Contains(Refusal, app.Do("tap \"Unlock all\""));
                app.Do("cancel");
                Assert.Contains(Refusal, app.Do("tap \"Remove ads\""));
                app.Do("cancel", "tap \"Advanced settings\"");
                // Each name is matched as part of a switch label through the [^"]* runs in the
                // pattern below. Every refused switch must read off again once the alert is
                // cancelled.
                foreach (var name in new[] { "white list", "black list", "e-mail", "web service", "external camera", "full size", "zoom", "landscape" })
                {
                    Assert.Contains(Refusal, app.Do($"toggle \"{name}\""));
                    Assert.Matches($"switch \"[^\"]*{name}[^\"]*\" off", app.Do("cancel"));
                }
                // Refusing the black list leaves its mode setting false as well as its switch.
                Assert.False(app.Resolve<ISettings>().BlackListMode);
                Assert.Contains("== Settings", app.Do("tap Close"));
            }
        }

        [Fact]
        public void UnlockAllEnablesEveryPaidFeature()
        {
            // With this flag set, billing answers that the purchase went through, so one tap of
            // "Unlock all" should set every flag below.
            InAppBilling.AnswerPaidForTests = true;
            try
            {
                using (var app = new TestApp())
                {
                    app.Do("tab Settings", "tap \"Unlock all\"");
                    var s = app.Resolve<ISettings>();
                    Assert.All(new[] { s.IsAllEnabled, s.IsFullPhotoEnabled, s.IsWebEnabled, s.IsEmailEnabled, s.IsBlackListEnabled, s.IsWhiteListEnabled,
                        s.IsAdFree, s.IsIntegrationEnabled, s.IsVideoEnabled, s.IsXMLIntegrationEnabled, s.IsFileXMLIntegrationEnabled, s.IsExportEnabled,
                        s.IsStreamUrlEnabled, s.UseZoom, s.UseLandscape }, Assert.True);

                    // The typed value goes into the black list entry labelled "Enter or paste".
                    // Closing and reopening Advanced settings then shows that it was kept.
                    var screen = app.Do("tap \"Advanced settings\"", "toggle \"black list\"", "type \"Enter or paste\" XYZ999");
                    Assert.DoesNotContain(Refusal, screen);
                    Assert.Contains("switch \"Enable black list mode\" on", screen);
                    Assert.Contains("\"XYZ999\"", app.Do("tap Close", "tap \"Advanced settings\""));
                }
            }
            finally
            {
                InAppBilling.AnswerPaidForTests = false;
            }
        }

        [Fact]
        public void RemoveAdsHidesTheAdAfterARestart()
        {
            var data = TestApp.NewFolder();
            InAppBilling.AnswerPaidForTests = true;
            try
            {
                using (var app = new TestApp(data))
                    Assert.Contains("ad     \"advert\"", app.Do("tab Settings", "tap \"Remove ads\""));
            }
            finally
            {
                InAppBilling.AnswerPaidForTests = false;
            }
            // The flag is already reset here, so the missing advert comes from state stored in the
            // data folder, not from a fresh billing answer.
            using (var app = new TestApp(data))
                Assert.DoesNotContain("advert", app.Do("tab Settings"));
        }

        [Fact]
        public void AboutAndPartnersOpenTheirLinks()
        {
            using (var app = new TestApp())
            {
                app.Do("tab Settings", "tap \"About us\"", "tap \"https://www.vendor\"");
                // The vendor link is recorded as a url event, not opened.
                Assert.Contains("> url: https://lpr.example/", app.Events);
                var partners = new[] { "partner-one", "partner-two", "partner-three", "partner-four", "partner-five", "partner-six" };
                // The Partners page is opened twice, so each partner link must be recorded exactly
                // twice.
                for (int i = 0; i < 2; i++)
                {
                    Assert.Contains("== Partners", app.Do("tap \"Check our partners\""));
                    foreach (var partner in partners)
                        app.Do("tap " + partner);
                    Assert.Contains("== About", app.Do("tap Close"));
                }
                Assert.All(partners, p => Assert.Equal(2, app.Events.Count(e => e.StartsWith("> url: http") && e.Contains(p + ".example"))));
            }
        }
    }
}
