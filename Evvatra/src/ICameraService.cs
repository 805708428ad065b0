/*
 * Camera contract: asynchronous frame capture, cropped frames returned singly or as a byte-array
 * pair, sound and vibration, an asynchronous text result from an image stream, and control size
 * storage.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Evvatra
{
    public interface ICameraService
    {
        Task<byte[]> GetFrame();
        void PlaySound();
        void Vibrate();
        List<Xamarin.Forms.Rectangle> GetRectangles();
        byte[] GetCroppedFrame();
        System.Tuple<byte[], byte[]> GetOriginalCroppedFrame();
        void ClearCroppedFrame();
        void TestML();
        Task<string> GetMLText(Stream imageStream);
        void ProcessVideoFrame(object frame);
        void SaveCameraControlSize(int width, int height);
    }
}
