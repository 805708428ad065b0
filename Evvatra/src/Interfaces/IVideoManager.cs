/*
 * Gets a video file path asynchronously, sets a source URI, and returns frames as objects.
 */
using System.Threading.Tasks;

namespace Evvatra.Interfaces
{
    public interface IVideoManager
    {
        Task<string> GetVideoFileAsync();
        void SetSource(string uri);
        object NextFrame();
    }
}
