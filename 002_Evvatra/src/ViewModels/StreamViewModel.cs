using Evvatra.Infrastructure;
using Evvatra.Interfaces;

namespace Evvatra.ViewModels
{
    /// <summary>The scanner on an external camera's stream. (Finished under its own issue.)</summary>
    public class StreamViewModel : BaseViewModel
    {
        readonly CameraViewModel cameraViewModel;
        readonly ISettings settings;

        public StreamViewModel(CameraViewModel cameraViewModel, ISettings settings)
        {
            this.cameraViewModel = cameraViewModel;
            this.settings = settings;
        }

        public int ActualCameraWidth { get; set; }

        public int ActualCameraHeight { get; set; }

        public void CloseOnBackKey()
        {
            cameraViewModel.CloseOnBackKey();
        }
    }
}
