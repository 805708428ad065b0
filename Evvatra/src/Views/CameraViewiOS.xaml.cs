using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvatra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraViewiOS : ContentPage
    {
        /// <summary>
        /// Loads the scanner layout: camera picture, then timer, plate number and country code
        /// labels, the scan button and the ad strip. The page code sets no BindingContext, so the
        /// Timer, CarNumberText and StartScanCommand bindings stay empty until one is assigned.
        /// </summary>
        public CameraViewiOS()
        {
            InitializeComponent();
        }
    }
}
