/*
 * Sets up the application shell: the constructor wraps the tabbed main page in a navigation page,
 * puts the Android toolbar at the bottom and initializes push notifications. On start it starts
 * AppCenter analytics and crash reporting, makes sure a device id is stored in settings, then
 * loads online LPR data. On resume the same load runs again on a background task after a delay.
 * The static screen and size fields are shared with views.
 */
using System;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Evvatra.Interfaces;
using Evvatra.Services;
using Evvatra.Views;
using XLabs.Ioc;
using System.Threading.Tasks;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using Plugin.InAppBilling;
using Plugin.DeviceInfo;

namespace Evvatra
{
    public class App : Xamarin.Forms.Application
    {
        public static double ScreenHeight;
        public static double ScreenWidth;
        public static int CameraHeight = 480;
        public static int ModelSize = 300;
        public static float Density = 480;


        public App()
        {
            // The root page of your application

            var tabs = new MainPageView();
            tabs.On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
            var mainPage = new NavigationPage(tabs);
            mainPage.BarTextColor = Color.White;
            MainPage = mainPage;

            PushNotifications.Initialize();
        }

        protected override async void OnStart()
        {
            AppCenter.Start("android={android-app-secret};ios={ios-app-secret};", typeof(Analytics), typeof(Crashes));

            ISettings settings = Resolver.Resolve<ISettings>();

            // A device id is generated and saved only when settings hold none, so later starts
            // keep the stored one.
            if(string.IsNullOrEmpty(settings.DeviceId))
            {
                settings.DeviceId = CrossDeviceInfo.Current.GenerateAppId();
                await settings.SaveSettings();
            }

            await Resolver.Resolve<IOnlineLprService>().InitOnlineLprData();

        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
            // The task is not awaited, so OnResume returns at once and the load runs off the UI
            // thread.
            Task.Run(async () =>
            {
                await Task.Delay(2000); // wait until everything initialized in OnStart() has fisnished
                await Resolver.Resolve<IOnlineLprService>().InitOnlineLprData();
            });
        }
    }
}
