using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Ioc;
using Evvatra.Infrastructure;
using Evvatra.Interfaces;

namespace Evvatra.ViewModels
{
    /// <summary>
    /// The scanner on an external camera's stream. Recognition and storing are the wrapped
    /// CameraViewModel's: while it scans, the stream's frames are handed to the camera service as
    /// a video's frames are, and its display properties are shown here under the same names.
    /// </summary>
    public class StreamViewModel : BaseViewModel
    {
        readonly CameraViewModel cameraViewModel;
        readonly ISettings settings;
        Command startScanCommand;
        volatile IStreamService streamService;

        public StreamViewModel(CameraViewModel cameraViewModel, ISettings settings)
        {
            this.cameraViewModel = cameraViewModel;
            this.settings = settings;
            cameraViewModel.PropertyChanged += (sender, e) => OnPropertyChanged(e.PropertyName);
        }

        /// <summary>The external camera's address, played by the page's VideoPlayer.</summary>
        public string StreamUrl => settings.StreamUrl;

        public string Timer => cameraViewModel.Timer;

        public string CountryCodeText => cameraViewModel.CountryCodeText;

        public string CarNumberText => cameraViewModel.CarNumberText;

        public string CommandText => cameraViewModel.CommandText;

        public ImageSource CommandImage => cameraViewModel.CommandImage;

        public Color CommandColor => cameraViewModel.CommandColor;

        public Color CommandTextColor => cameraViewModel.CommandTextColor;

        public Command SetLandscapeCommand => cameraViewModel.SetLandscapeCommand;

        /// <summary>The player's size, which the camera view model's scan loop passes on.</summary>
        public int ActualCameraWidth
        {
            get { return cameraViewModel.ActualCameraWidth; }
            set { cameraViewModel.ActualCameraWidth = value; }
        }

        public int ActualCameraHeight
        {
            get { return cameraViewModel.ActualCameraHeight; }
            set { cameraViewModel.ActualCameraHeight = value; }
        }

        /// <summary>
        /// Toggles the camera view model's scanning. When it starts, a stream is opened and its
        /// frames are fed on a background task; when it stops, that stream is stopped.
        /// </summary>
        public Command StartScanCommand => startScanCommand ?? (startScanCommand = new Command(() =>
        {
            cameraViewModel.StartScanCommand.Execute(null);

            if (cameraViewModel.CommandText == "Stop")
            {
                var stream = streamService = Resolver.Resolve<IStreamService>();
                Task.Run(() => FeedFrames(stream));
            }
            else
            {
                StopStream();
            }
        }));

        /// <summary>
        /// Takes the stream's frames one by one until it is stopped and hands each cropped JPEG to
        /// ICameraService.ProcessVideoFrame, from which the camera view model's scan loop reads it.
        /// </summary>
        async Task FeedFrames(IStreamService stream)
        {
            var cameraService = Resolver.Resolve<ICameraService>();
            stream.SaveCameraControlSize(ActualCameraWidth, ActualCameraHeight);

            while (stream == streamService)
            {
                var frame = stream.GetOriginalCroppedFrame();

                // Without a frame the stream is asked again after a pause rather than at once.
                if (frame == null)
                {
                    await Task.Delay(500);
                    continue;
                }

                stream.ClearCroppedFrame();
                cameraService.ProcessVideoFrame(frame.Item1);
            }
        }

        /// <summary>Stops the open stream, if scanning opened one; its feeder then ends.</summary>
        void StopStream()
        {
            streamService?.Stop();
            streamService = null;
        }

        /// <summary>Close: scanning and the stream stop before the page is popped.</summary>
        protected override void OnBackCommandExecuted()
        {
            base.OnBackCommandExecuted();

            CloseOnBackKey();
        }

        /// <summary>The back key: scanning and the stream stop.</summary>
        public void CloseOnBackKey()
        {
            cameraViewModel.CloseOnBackKey();
            StopStream();
        }
    }
}
