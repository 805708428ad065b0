/*
 * Code-behind for a page bound to itself, so its XAML can read members such as ScreenWidth.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Ioc;
using Microsoft.AppCenter.Crashes;
using Plugin.SimpleAudioPlayer;
using Evvatra.Interfaces;
using Evvatra.Models;
using SkiaSharp;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Evvatra.Services;
using Plugin.DeviceInfo;

namespace Evvatra
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SepaScanView : ContentPage
    {
        public SepaScanView ()
		{
			InitializeComponent ();
            BindingContext = this;
        }

        /// <summary>
        /// Truncates the shared width, so 411.4 becomes 411.
        /// </summary>
        public int ScreenWidth => (int)App.ScreenWidth;

    }
}
