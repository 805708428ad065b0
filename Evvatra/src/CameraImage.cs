/*
 * Declares an Image subclass that adds nothing beyond Xamarin.Forms Image.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvatra
{
   public class CameraImage : Image
    {
        /// <summary>
        /// Empty body; only the base Image constructor's setup runs.
        /// </summary>
        public CameraImage()
        {

        }

    }
}
