/*
 * Stream source contract that repeats seven ICameraService members with the same signatures and
 * adds Stop.
 */
using System.IO;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Evvatra.Interfaces
{
    public interface IStreamService
    {
        Task<byte[]> GetFrame();
        void PlaySound();
        void Vibrate();
        System.Tuple<byte[], byte[]> GetOriginalCroppedFrame();
        void ClearCroppedFrame();
        Task<string> GetMLText(Stream imageStream);
        void SaveCameraControlSize(int width, int height);
        /// <summary>
        /// Stop is the one member that ICameraService lacks.
        /// </summary>
        void Stop();
    }
}
