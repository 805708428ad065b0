/*
 * Wraps a stored photo as an image source, from either a position's full photo or raw bytes; the
 * factory builds a new MemoryStream on each load.
 */
using System.IO;
using Xamarin.Forms;
using Evvatra.Infrastructure;

namespace Evvatra.ViewModels
{
    public class FullPhotoViewModel : BaseViewModel
    {
        public FullPhotoViewModel(PositionViewModel positionViewModel)
        {
            FullPhoto = ImageSource.FromStream(() => new MemoryStream(positionViewModel.Location.FullPhoto));
        }

        public FullPhotoViewModel(byte[] photo)
        {
            FullPhoto = ImageSource.FromStream(() => new MemoryStream(photo));
        }

        public ImageSource FullPhoto { get; set; }
    }
}
