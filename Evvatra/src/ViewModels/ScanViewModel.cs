using Xamarin.Forms;
using XLabs.Ioc;
using Evvatra.Infrastructure;
using Evvatra.Interfaces;
using Evvatra.Views;

namespace Evvatra.ViewModels
{
    /// <summary>
    /// The Scan tab: opens the scanner on the device camera, the external camera or a video, and
    /// shows the selected country's flag in its header.
    /// </summary>
    public class ScanViewModel : BaseViewModel
    {
        readonly INavigation navigation;
        readonly ICountriesService countriesService;
        readonly ISettings settings;
        readonly IDialogManagerService dialogManagerService;
        Command scanCommand;
        Command scanCameraCommand;
        Command scanVideoCommand;
        Command updateViewCommand;

        public ScanViewModel(INavigation navigation, ICountriesService countriesService, ISettings settings, IDialogManagerService dialogManagerService)
        {
            this.navigation = navigation;
            this.countriesService = countriesService;
            this.settings = settings;
            this.dialogManagerService = dialogManagerService;
        }

        public string Description => countriesService.GetSelectedCountry()?.Flag;

        /// <summary>Run on appearing: the Settings tab may have changed the country.</summary>
        public Command UpdateViewCommand => updateViewCommand ?? (updateViewCommand = new Command(() => OnPropertyChanged(nameof(Description))));

        public Command ScanCommand => scanCommand ?? (scanCommand = new Command(async () => await OpenScanner()));

        public Command ScanCameraCommand => scanCameraCommand ?? (scanCameraCommand = new Command(async () =>
        {
            if (!settings.IsStreamUrlEnabled || string.IsNullOrEmpty(settings.StreamUrl))
            {
                await dialogManagerService.DisplayAlertAsync("Mobile LPR", "Switch on the external camera and enter its URL in Settings → Advanced settings.", "OK");
                return;
            }

            var page = new StreamView { BindingContext = new StreamViewModel(Resolver.Resolve<CameraViewModel>(), settings) };
            await navigation.PushModalAsync(page, new NavigationPage(page));
        }));

        /// <summary>
        /// Opens the scanner on a video file: the file is picked and set as the source, scanning
        /// starts and the video's frames are fed to the camera service.
        /// </summary>
        public Command ScanVideoCommand => scanVideoCommand ?? (scanVideoCommand = new Command(async () =>
        {
            if (!settings.IsVideoEnabled)
            {
                await dialogManagerService.DisplayAlertAsync("Mobile LPR", "Video scan comes with unlocking all paid features in Settings.", "OK");
                return;
            }

            var cameraViewModel = await OpenScanner();
            cameraViewModel.ScanVideoCommand.Execute(null);
            cameraViewModel.StartScanCommand.Execute(null);
            cameraViewModel.ScanNextVideoFrameCommand.Execute(null);
        }));

        async System.Threading.Tasks.Task<CameraViewModel> OpenScanner()
        {
            var viewModel = Resolver.Resolve<CameraViewModel>();
            Page page = Device.RuntimePlatform == Device.iOS ? new CameraViewiOS() : new CameraView();
            page.BindingContext = viewModel;
            await navigation.PushModalAsync(page, new NavigationPage(page));
            return viewModel;
        }
    }
}
