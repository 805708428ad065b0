// Stand-in for XLabs.Platform (XLabs' device and media picker), which NuGet does not serve. Only
// the types HomePage names; HomePage is opened by nothing, so no picker exists here.
using System.Threading.Tasks;
using XLabs.Platform.Services.Media;

namespace XLabs.Platform.Device
{
    public interface IDevice
    {
        IMediaPicker MediaPicker { get; }
    }
}

namespace XLabs.Platform.Services.Media
{
    public enum CameraDevice { Rear, Front }

    public class CameraMediaStorageOptions
    {
        public CameraDevice DefaultCamera { get; set; }
    }

    public class MediaFile
    {
    }

    public interface IMediaPicker
    {
        Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options);
    }
}
