// Stand-ins for the device services that the Android head registers: the camera (image files of
// a folder), an IP camera's stream (HTTP snapshots), a video file (GIF/WebP frames through
// SkiaSharp), the file system, mail drafts and the integration callback. Their results are
// printed as events.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;
using Tesseract;
using XLabs.Ioc;
using Evvatra.Interfaces;
using Evvatra.ViewModels;
using Stubs;

namespace Evvatra.Host
{
    static class Frames
    {
        /// <summary>An image file as JPEG bytes; null when it cannot be decoded.</summary>
        public static byte[] ToJpeg(byte[] image)
        {
            using (var bitmap = SKBitmap.Decode(image))
                return bitmap == null ? null : ToJpeg(bitmap);
        }

        /// <summary>In colour as a camera's frames are (a grey image would decode to one byte per pixel).</summary>
        public static byte[] ToJpeg(SKBitmap bitmap)
        {
            using (var colour = bitmap.Copy(SKImageInfo.PlatformColorType))
            using (var data = colour.Encode(SKEncodedImageFormat.Jpeg, 95))
                return data.ToArray();
        }

        /// <summary>The frame, and the full photo when the settings ask for one.</summary>
        public static Tuple<byte[], byte[]> Pair(byte[] jpeg) =>
            jpeg == null ? null : Tuple.Create(jpeg, Resolver.Resolve<ISettings>().FullPhoto ? jpeg : null);

        /// <summary>Text recognition of the phone's ML reader, done here by the tesseract stand-in.</summary>
        public static async Task<string> Recognise(Stream image)
        {
            var api = new TesseractApi();
            if (!await api.Init("eng") || !await api.SetImage(image))
                return string.Empty;
            return api.Text;
        }
    }

    /// <summary>The camera: the image files of --camera DIR in name order, one per frame asked for.</summary>
    public class CameraService : ICameraService
    {
        readonly ConcurrentQueue<string> files;
        readonly ConcurrentQueue<byte[]> videoFrames = new ConcurrentQueue<byte[]>();

        public CameraService(string folder)
        {
            files = new ConcurrentQueue<string>(folder == null ? new string[0] : Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal));
        }

        public Task<byte[]> GetFrame() => Task.FromResult(GetOriginalCroppedFrame()?.Item1);

        public void PlaySound() => HostEvents.Raise("sound: scan");

        public void Vibrate() => HostEvents.Raise("vibrate");

        public List<Xamarin.Forms.Rectangle> GetRectangles() => new List<Xamarin.Forms.Rectangle>();

        public byte[] GetCroppedFrame() => GetOriginalCroppedFrame()?.Item1;

        /// <summary>A queued video or stream frame first, else the next file; null when none is left.</summary>
        public Tuple<byte[], byte[]> GetOriginalCroppedFrame()
        {
            if (videoFrames.TryDequeue(out var frame))
                return Frames.Pair(frame);
            while (files.TryDequeue(out var file))
            {
                var jpeg = Frames.ToJpeg(File.ReadAllBytes(file));
                if (jpeg != null)
                    return Frames.Pair(jpeg);
            }
            // A camera gives its next frame after a moment.
            Thread.Sleep(100);
            return null;
        }

        public void ClearCroppedFrame()
        {
        }

        public void TestML()
        {
        }

        public Task<string> GetMLText(Stream imageStream) => Frames.Recognise(imageStream);

        public void ProcessVideoFrame(object frame)
        {
            if (frame is byte[] jpeg)
                videoFrames.Enqueue(jpeg);
        }

        public void SaveCameraControlSize(int width, int height)
        {
        }
    }

    /// <summary>An IP camera: one JPEG per HTTP GET of settings.StreamUrl, until Stop.</summary>
    public class StreamService : IStreamService
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool stopped;

        public async Task<byte[]> GetFrame()
        {
            if (stopped)
                return null;
            try
            {
                var response = await http.GetAsync(Resolver.Resolve<ISettings>().StreamUrl);
                return response.IsSuccessStatusCode ? Frames.ToJpeg(await response.Content.ReadAsByteArrayAsync()) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void PlaySound() => HostEvents.Raise("sound: scan");

        public void Vibrate() => HostEvents.Raise("vibrate");

        public Tuple<byte[], byte[]> GetOriginalCroppedFrame() => Frames.Pair(GetFrame().GetAwaiter().GetResult());

        public void ClearCroppedFrame()
        {
        }

        public Task<string> GetMLText(Stream imageStream) => Frames.Recognise(imageStream);

        public void SaveCameraControlSize(int width, int height)
        {
        }

        public void Stop()
        {
            stopped = true;
            HostEvents.Raise("stream stopped");
        }
    }

    /// <summary>The video picker and player: --video FILE, its frames decoded by SkiaSharp's SKCodec.</summary>
    public class VideoManager : IVideoManager
    {
        readonly string file;
        readonly ConcurrentQueue<byte[]> frames = new ConcurrentQueue<byte[]>();

        public VideoManager(string file)
        {
            this.file = file;
        }

        public Task<string> GetVideoFileAsync() => Task.FromResult(file);

        public void SetSource(string uri)
        {
            using (var codec = SKCodec.Create(uri))
            {
                if (codec == null)
                    throw new InvalidDataException("not an image or animation: " + uri);
                using (var bitmap = new SKBitmap(new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Bgra8888, SKAlphaType.Premul)))
                {
                    var count = Math.Max(codec.FrameCount, 1);
                    for (int i = 0; i < count; i++)
                    {
                        // A frame drawn over an earlier one is decoded onto that frame's pixels.
                        var required = codec.FrameCount > 0 ? codec.FrameInfo[i].RequiredFrame : -1;
                        codec.GetPixels(bitmap.Info, bitmap.GetPixels(), new SKCodecOptions(i, required));
                        frames.Enqueue(Frames.ToJpeg(bitmap));
                    }
                }
            }
            HostEvents.Raise($"video: {frames.Count} frames of {uri}");
        }

        public object NextFrame() => frames.TryDequeue(out var frame) ? frame : null;
    }

    /// <summary>Files go into the data folder.</summary>
    public class DeviceService : IDeviceService
    {
        readonly string folder;

        public DeviceService(string folder)
        {
            this.folder = folder;
        }

        public string GetPath() => folder;

        /// <summary>A line per row: plate, date, latitude, longitude, mode.</summary>
        public async Task<string> SaveFile(List<PositionViewModel> csv, string fileName)
        {
            var lines = csv.Select(p => string.Join(",", p.Text, p.DateUTC.ToString("u"),
                p.Location.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                p.Location.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture), p.Location.PlateMode));
            await File.WriteAllLinesAsync(Path.Combine(folder, fileName), lines);
            return folder;
        }

        public async Task SaveXMLFile(string fileName, string content)
        {
            await File.WriteAllTextAsync(Path.Combine(folder, fileName), content);
            HostEvents.Raise("file: " + Path.Combine(folder, fileName));
        }
    }

    /// <summary>The mail app: the draft is written into the data folder.</summary>
    public class MailService : IMailService
    {
        readonly string folder;

        public MailService(string folder)
        {
            this.folder = folder;
        }

        public void OpenEmail(string body, byte[] attachment, string attachmentName)
        {
            var draft = Path.Combine(folder, "mail", DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fffffff"));
            Directory.CreateDirectory(draft);
            File.WriteAllText(Path.Combine(draft, "body.txt"), body);
            if (attachment != null)
                File.WriteAllBytes(Path.Combine(draft, attachmentName), attachment);
            HostEvents.Raise("mail draft: " + draft);
        }
    }

    /// <summary>The app that started this one for a plate: the result is printed.</summary>
    public class CallbackService : ICallbackService
    {
        public bool IsXML { get; set; }
        public bool IsFileXML { get; set; }

        public void ReturnResult(string returnData) => HostEvents.Raise("result: " + returnData);
    }
}
