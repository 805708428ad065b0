/*
 * Drives live licence-plate scanning for a camera screen and exposes its state to bindings.
 * StartScanCommand toggles scanning: each start bumps a run counter, starts a one-second clock and
 * awaits StartLPR. StartLPR pulls cropped frames one at a time and reads them with the camera
 * service's text reader and, in high-accuracy mode, also with Tesseract on thresholded copies. It
 * keeps the text most often matched by the selected country's plate formats. The winning plate
 * goes either to a short in-memory list (iOS without history) or to SaveToDatabase, which adds
 * location and images, raises list alerts, feeds callback, clipboard and upload outputs, and
 * stores it. The video commands instead hand frames from a chosen file to the camera service.
 */
using SkiaSharp;
using Plugin.Clipboard;
using Plugin.LocalNotifications;
using Plugin.SimpleAudioPlayer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Com.OneSignal;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.InAppBilling;
using Tesseract;
using Xamarin.Forms;
using XLabs.Ioc;
using Evvatra.Data;
using Evvatra.Infrastructure;
using Evvatra.Interfaces;
using static Evvatra.Infrastructure.Renderers.OcrRenderView;
using Evvatra.Views;
using Evvatra.Services;
using Evvatra.Models;
using Position = Plugin.Geolocator.Abstractions.Position;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Evvatra.ViewModels
{
    public class CameraViewModel : BaseViewModel
    {
        /// <summary>
        /// Elapsed scan time shown through Timer; the timer callback adds one second per tick and a
        /// stop resets it to zero.
        /// </summary>
        private TimeSpan timer;
        private string commandText;
        private string carNumberText;
        private string countryCodeText;
        /// <summary>
        /// Shared between the UI thread and the background frame loop; clearing it ends the loop
        /// before its next frame and ends the clock at its next tick.
        /// </summary>
        private bool isStarted = false;
        /// <summary>
        /// Run token: each start increments it, and the timer callback and StartLPR loop belonging
        /// to an older value stop themselves when they see a newer one.
        /// </summary>
        private int scanRun;
        /// <summary>
        /// Matches one or two capital letters, four digits and exactly two capital letters, e.g.
        /// AB1234CD.
        /// </summary>
        private const string NumberRegex = "[A-Z]{1,2}\\d\\d\\d\\d[A-Z]{2,2}";
        private Command startScanCommand;
        private Command scanVideoCommand;
        private Command scanNextVideoFrameCommand;
        private Command setLandscapeCommand;
        private readonly INavigation navigation;
        private readonly PlateDatabase database;
        private readonly ISettings settings;
        private readonly ITesseractApi tesseractApi;
        /// <summary>
        /// Created lazily on the main thread; only its last entry is compared, to skip a repeat of
        /// the same plate within timeIntervalInSec.
        /// </summary>
        private List<string> inMemoryPlates;

        /// <summary>
        /// UTC time of the last plate added to inMemoryPlates, used with timeIntervalInSec for that
        /// repeat check.
        /// </summary>
        private DateTime lastScan;
        /// <summary>
        /// Seconds during which the same plate read twice in a row on iOS without history is
        /// ignored.
        /// </summary>
        private const int timeIntervalInSec = 60;
        /// <summary>
        /// Plate formats of the country selected at construction; ProcessImage tries them in list
        /// order and the first whose regex matches wins.
        /// </summary>
        private List<PlateFormat> formats;
        /// <summary>
        /// Characters of the selected country that are removed from OCR output and also passed to
        /// Tesseract as its blacklist.
        /// </summary>
        private string forbiddenCharacters;
        private readonly IOnlineLprHelper lprHelper;
        private readonly IOnlineLprService lprService;

        #region For Tests
        /// <summary>
        /// One client is kept and reused for every email and web upload.
        /// </summary>
        private HttpClient httpClient = new HttpClient();
        #endregion

        /// <summary>
        /// When true, every recognized plate is saved without the ShouldSave check or list alerts,
        /// and frames without a plate are saved as "Not recognized".
        /// </summary>
        private bool shouldSaveEverything;
        private bool isLandscape;

        /// <summary>
        /// The selected country is read once here, so a country changed later is not seen by this
        /// instance.
        /// </summary>
        public CameraViewModel(INavigation navigation, PlateDatabase database, ICountriesService countryService, ISettings settings, ITesseractApi tesseractApi, IOnlineLprHelper lprHelper)
        {
            this.database = database;
            this.navigation = navigation;
            this.settings = settings;
            this.tesseractApi = tesseractApi;
            this.lprHelper = lprHelper;
            // Resolved from the container rather than passed in like the other services.
            this.lprService = Resolver.Resolve<IOnlineLprService>();
            formats = countryService.GetSelectedCountry().PlateFormats.ToList();
            forbiddenCharacters = countryService.GetSelectedCountry().ForbiddenCharecters;
            timer = TimeSpan.Zero;
            CommandText = "Start";

            countryCodeText = countryService.GetSelectedCountry().Code;
        }

        /// <summary>
        /// Each execution flips the landscape state and sends a message with a new StreamView as
        /// the sender, so subscribers keyed on that sender type receive it.
        /// </summary>
        public Command SetLandscapeCommand
        {
            get
            {
                if(setLandscapeCommand == null)
                {
                    setLandscapeCommand = new Command(() =>
                    {
                        // Starts false, so the first execution sends "SetLandscape" and the second
                        // sends "PreventLandscape".
                        isLandscape = !isLandscape;

                        if (isLandscape)
                            MessagingCenter.Send(new StreamView(), "SetLandscape");
                        else
                            MessagingCenter.Send(new StreamView(), "PreventLandscape");

                    });
                }
                return setLandscapeCommand;
            }
        }

        public bool ShouldSaveEverything
        {
            get { return shouldSaveEverything; }
            set
            {
                shouldSaveEverything = value;
                OnPropertyChanged("ShouldSaveEverything");
            }
        }

        public int Width
        {
            get
            {
                return (int)App.ScreenWidth;
            }
        }

        public int ActualCameraWidth { get; set; }

        public int ActualCameraHeight { get; set; }

        /// <summary>
        /// Screen height reduced by timeIntervalInSec, that is 60 units.
        /// </summary>
        public int Height
        {
            get { return (int)App.ScreenHeight - timeIntervalInSec; }
        }

        public String Timer 
        {
            get
            {
                // The colons are escaped as TimeSpan custom format literals; 75 elapsed seconds
                // display as 00:01:15.
                return timer.ToString("hh\\:mm\\:ss");
            }
        }

        /// <summary>
        /// Setting the text also raises change notifications for the three properties below, which
        /// derive their values from it.
        /// </summary>
        public string CommandText
        {
            get { return commandText; }
            set
            {
                commandText = value;
                OnPropertyChanged("CommandText");
                OnPropertyChanged("CommandImage");
                OnPropertyChanged("CommandColor");
                OnPropertyChanged("CommandTextColor");
            }
        }

        /// <summary>
        /// Any text other than "Start" counts as running, so the stop image and colours are shown.
        /// </summary>
        public ImageSource CommandImage
        {
            get
            {
                if(commandText == "Start")
                {
                    return ImageSource.FromFile("start.png");
                }
                else
                {
                    return ImageSource.FromFile("stop.png");
                }
            }
        }

        public Color CommandColor
        {
            get
            {
                if (commandText == "Start")
                {
                    return Color.FromHex("#1A8BEE");
                }
                else
                {
                    return Color.FromHex("#FFFFFF");
                }
            }
        }

        public Color CommandTextColor
        {
            get
            {
                if (commandText == "Start")
                {
                    return Color.FromHex("#FFFFFF");
                }
                else
                {
                    return Color.FromHex("#000000");
                }
            }
        }
        public String CarNumberText
        {
            get { return carNumberText; }
            set
            {
                carNumberText = value;
                OnPropertyChanged("CarNumberText");
            }
        }

        public String CountryCodeText
        {
            get { return countryCodeText; }
            set
            {
                countryCodeText = value;
                OnPropertyChanged("CountryCodeText");
            }
        }

        /// <summary>
        /// One command instance serves both start and stop; each execution toggles isStarted and
        /// branches on the new value.
        /// </summary>
        public Command StartScanCommand
        {
            get
            {
                if (startScanCommand == null)
                {
                    startScanCommand = new Command(async () =>
                   {
                       try
                       {
                            // A toggle while a run is still finishing its current frame starts a
                            // new run; scanRun lets the old loop notice this and exit.
                            isStarted = !isStarted;

                            if (isStarted)
                           {
                               CommandText = "Stop";
                               // Captured by the timer callback below; if stop and start are
                               // pressed again, the old callback sees a newer scanRun and returns
                               // false.
                               var run = ++scanRun;

                               Device.StartTimer(TimeSpan.FromSeconds(1),
                                       () => {
                                           // Returning false from the StartTimer callback ends the
                                           // timer once scanning stops or a newer run starts.
                                           if (!isStarted || run != scanRun)
                                               return false;

                                           timer = timer.Add(TimeSpan.FromSeconds(1));

                                           GC.Collect();

                                           OnPropertyChanged("Timer");

                                           return true;
                                       });

                               // Awaited so the command stays busy until the scan loop ends. An
                               // exception ends scanning and shows Start again.
                               await StartLPR();
                           }
                           else
                           {
                               // Stopping only resets the displayed text and clock; the scan loop
                               // itself exits once it sees isStarted false after its current
                               // frame.
                               CommandText = "Start";
                               timer = TimeSpan.Zero;
                               OnPropertyChanged("Timer");
                           }
                       }
                       catch
                       {
                           isStarted = false;
                           CommandText = "Start";
                       }
                   });
                }
                return startScanCommand;
            }
        }

        /// <summary>
        /// Lets the user pick a video file and switches the video manager to it; a null or empty
        /// path leaves the source unchanged.
        /// </summary>
        public Command ScanVideoCommand
        {
            get
            {
                if(scanVideoCommand == null)
                {
                    scanVideoCommand = new Command(async () =>
                    {
                        var videoManager = Resolver.Resolve<IVideoManager>();
                        var filePath = await videoManager.GetVideoFileAsync();

                        if(!String.IsNullOrEmpty(filePath))
                            videoManager.SetSource(filePath);
                    }
                    );
                }

                return scanVideoCommand;
            }
        }


        /// <summary>
        /// Drains the video manager: frames are requested until NextFrame returns null, and each is
        /// processed on a worker thread before the next is requested.
        /// </summary>
        public Command ScanNextVideoFrameCommand
        {
            get
            {
                if(scanNextVideoFrameCommand == null)
                {
                    scanNextVideoFrameCommand = new Command(async () =>
                    {
                       var videoManager = Resolver.Resolve<IVideoManager>();
                        object result = null;
                        // Processing is awaited inside the loop, so at most one video frame is
                        // handled at a time.
                        do
                        {
                            result = videoManager.NextFrame();

                            if (result != null)
                            {
                                await Task.Run(() =>
                                {
                                    var cameraService = Resolver.Resolve<ICameraService>();
                                    cameraService.ProcessVideoFrame(result);
                                }
                                );
                            }

                        }
                        while (result != null);
                    });
                }

                return scanNextVideoFrameCommand;
            }
        }

        /// <summary>
        /// Main scan loop for one run; it keeps location updates active for its lifetime and exits
        /// when stopped or replaced by a newer run.
        /// </summary>
        private async Task StartLPR()
        {
            // Read before the first await: the run this loop belongs to.
            var run = scanRun;

            #region LocationManager code
            // On iOS location tracking starts only when History is on, matching SaveToDatabase,
            // which asks for a position there only in that case. Failures are ignored and scanning
            // continues without live updates.
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (settings.History)
                    {
                        // Updates at most every 10 seconds and only after moving 20 units of
                        // distance, as the Geolocator API defines them.
                        await CrossGeolocator.Current.StartListeningAsync(TimeSpan.FromSeconds(10), 20);
                    }
                }
                else
                {
                    await CrossGeolocator.Current.StartListeningAsync(TimeSpan.FromSeconds(10), 20);
                }
            }
            catch (Exception)
            {
            }
            #endregion

            var cameraService = Resolver.Resolve<ICameraService>();
            // In the interpolated string "}}{{" yields "}{", so the set holds the country's
            // forbidden characters plus common punctuation, including '-' and '.'.
            var removed = $"{forbiddenCharacters}`~!@#$%^&*()_-+=}}{{<>,./?:;'\"\\|";

            // The blacklist is set only when this call initializes the engine.
            if (!tesseractApi.Initialized)
            {
                await tesseractApi.Init("eng");
                tesseractApi.SetBlacklist(removed);
            }
            // The camera control's size must be assigned to ActualCameraWidth and
            // ActualCameraHeight before scanning starts, since it is passed on here once per run.
            cameraService.SaveCameraControlSize(ActualCameraWidth, ActualCameraHeight);

            // Read once per run, so toggling high accuracy takes effect on the next start.
            bool accuracy = settings.HiAccuracy;

            // The loop runs once per frame and awaits each Task.Run, so frames are processed
            // strictly one after another. isStarted is checked only between frames, so a stop
            // request, or a newer run started meanwhile, takes effect once the current frame finishes.
            while (isStarted && run == scanRun)
            {
                await Task.Run(async () =>
                {
                    try
                    {
                        // Returns null when no frame is ready, in which case this iteration does
                        // nothing and the loop asks again; Item1 is the cropped image bytes and
                        // Item2 the full photo bytes, which may be null.
                        var processedFrame = cameraService.GetOriginalCroppedFrame();

                        if(processedFrame != null)
                        {
                            var croppedData = processedFrame.Item1;
                            var fullPhotoData = processedFrame.Item2;
                            var recognizedPlates = new List<string>();

                            // The decoded bitmap is disposed at the end of this block, so every
                            // pass and every save below must finish inside it.
                            using (var mlBitmap = SKBitmap.Decode(croppedData))
                            {
                                // Called once the cropped bytes are decoded; from here on only the
                                // bitmap is used.
                                cameraService.ClearCroppedFrame();

                                // The colour pass gates the frame: it returns false only when the
                                // reader found no text at all, and text that matches no format
                                // still lets the thresholded passes run.
                                var isProcessed = await ProcessImage(mlBitmap, false, 0.7f, removed, cameraService, recognizedPlates);

                                // Leaving the lambda ends only this frame; the while loop
                                // continues with the next one.
                                if (!isProcessed)
                                    return;

                                // Each thresholded pass adds up to two readings, one from the
                                // camera service and one from Tesseract, so a frame can yield up
                                // to seven candidate plates.
                                if (accuracy)
                                {
                                    await ProcessImage(mlBitmap, true, 0.3f, removed, cameraService, recognizedPlates);
                                    await ProcessImage(mlBitmap, true, 0.5f, removed, cameraService, recognizedPlates);
                                    await ProcessImage(mlBitmap, true, 0.7f, removed, cameraService, recognizedPlates);
                                }

                                // Majority vote: for readings AB1234CD, AB1234CD, AB1284CD the
                                // first group wins with two votes. On a tie the plate read first
                                // wins, because GroupBy keeps first-seen order and
                                // OrderByDescending is stable.
                                var group = recognizedPlates.GroupBy(p => p).OrderByDescending(gp => gp.Count()).FirstOrDefault();

                                if (group != null)
                                {
                                    var plate = group.Key;

                                    // On iOS without history nothing is written to the database;
                                    // the plate is only shown, remembered in memory and signalled.
                                    if (Device.RuntimePlatform == Device.iOS && !settings.History)
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            if (inMemoryPlates == null)
                                                inMemoryPlates = new List<string>();

                                            // Only the immediately previous plate is compared, so
                                            // A, B, A within a minute shows A twice.
                                            var lastOrDefault = inMemoryPlates.LastOrDefault();

                                            // Example: AB1234CD read at 10 s and again at 50 s is
                                            // ignored (40 ≤ 60); read again at 80 s it is shown,
                                            // since lastScan is still 10 s and 70 > 60.
                                            if (lastOrDefault != null && lastOrDefault == plate)
                                                if ((DateTime.UtcNow - lastScan).TotalSeconds <= timeIntervalInSec)
                                                {
                                                    return;
                                                }

                                            // The list only grows while this view model lives;
                                            // lastScan is reset only when a plate is accepted.
                                            inMemoryPlates.Add(plate);
                                            lastScan = DateTime.UtcNow;

                                            CarNumberText = plate;

                                            if (settings.PlaySound)
                                                cameraService.PlaySound();

                                            if (settings.Vibrate)
                                                cameraService.Vibrate();

                                            if (settings.CopyToClipboard)
                                                CrossClipboard.Current.SetText(CarNumberText);
                                        });
                                    }
                                    else
                                    {
                                        // Re-encodes the cropped bitmap as JPEG at quality 100;
                                        // the row stride is taken as width times bytes per pixel.
                                        var croppedPixelPtr = mlBitmap.GetPixels(out IntPtr croppedLength);
                                        using (var croppedImage = SKImage.FromPixels(mlBitmap.Info, croppedPixelPtr, mlBitmap.Width * mlBitmap.BytesPerPixel))
                                        {
                                            using var croppedImageData = croppedImage.Encode(SKEncodedImageFormat.Jpeg, 100);

                                            // Without full photo bytes, execution falls through to
                                            // save only the cropped image.
                                            if (fullPhotoData != null)
                                            {
                                                using (var fullPhotoBitmap = SKBitmap.Decode(fullPhotoData))
                                                {
                                                    var fullPhotoPtr = fullPhotoBitmap.GetPixels(out IntPtr fullPhotoLength);
                                                    using (var fullPhotoImg = SKImage.FromPixels(fullPhotoBitmap.Info, fullPhotoPtr, fullPhotoBitmap.Width * fullPhotoBitmap.BytesPerPixel))
                                                    {
                                                        using var fullPhotoImagaData = fullPhotoImg.Encode(SKEncodedImageFormat.Jpeg, 100);

                                                        // Awaited, so the frame loop does not fetch the next
                                                        // frame until saving, alerts and uploads are done.
                                                        await SaveToDatabase(plate, croppedImageData, fullPhotoImagaData, cameraService);

                                                        // A registered callback that is in neither XML mode
                                                        // takes the first saved plate as the result and ends
                                                        // scanning after this frame.
                                                        if (Resolver.IsRegistered<ICallbackService>() && !Resolver.Resolve<ICallbackService>().IsXML && !Resolver.Resolve<ICallbackService>().IsFileXML)
                                                        {
                                                            isStarted = false;
                                                            Resolver.Resolve<ICallbackService>().ReturnResult(plate);
                                                        }

                                                        return;
                                                    }
                                                }
                                            }


                                            // Same save and callback handling as above, for frames
                                            // that came without a full photo.
                                            await SaveToDatabase(plate, croppedImageData, null, cameraService);

                                            if (Resolver.IsRegistered<ICallbackService>() && !Resolver.Resolve<ICallbackService>().IsXML && !Resolver.Resolve<ICallbackService>().IsFileXML)
                                            {
                                                isStarted = false;
                                                Resolver.Resolve<ICallbackService>().ReturnResult(plate);
                                            }

                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    // With no plate recognized, the cropped image is kept only
                                    // when ShouldSaveEverything is on, under the fixed value "Not
                                    // recognized".
                                    if (ShouldSaveEverything)
                                    {
                                        var croppedPixelPtr = mlBitmap.GetPixels(out IntPtr croppedLength);
                                        using (var croppedImage = SKImage.FromPixels(mlBitmap.Info, croppedPixelPtr, mlBitmap.Width * mlBitmap.BytesPerPixel))
                                        {
                                            using var croppedImageData = croppedImage.Encode(SKEncodedImageFormat.Jpeg, 100);

                                            // All such frames share one plate value, so they are
                                            // all handled by the same database item.
                                            await SaveToDatabase("Not recognized", croppedImageData, null, cameraService);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                );
            }

            // A newer run keeps the location listening that it started.
            if (run != scanRun)
                return;

            #region LocationManager code
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (settings.History)
                    {
                        await CrossGeolocator.Current.StopListeningAsync();
                    }
                }
                else
                {
                    await CrossGeolocator.Current.StopListeningAsync();
                }
            }
            catch (Exception)
            {
            }
            #endregion
        }

        /// <summary>
        /// Runs one recognition pass on a bitmap and appends each reading that matched a plate
        /// format to recognizedPlates.
        /// </summary>
        private async Task<bool> ProcessImage(SKBitmap originalBitmap, bool blackAndWhite, float limit, string removed, ICameraService cameraService, List<string> recognizedPlates)
        {
            // Thresholded pass: the bitmap is converted at the given limit and read by both the
            // camera service and Tesseract. This branch always returns true.
            if (blackAndWhite)
            {
                using (var blackAndWhiteImage = MakeBlackAndWhite(originalBitmap, limit))
                {
                    var mlResult = await ProcessImage(blackAndWhiteImage, removed, (stream) =>
                    {
                        return cameraService.GetMLText(stream);
                    });

                    // Non-matching readings are dropped, so only format matches take part in the
                    // vote.
                    if(mlResult.IsMatch)
                        recognizedPlates.Add(mlResult.Plate);


                    // Tesseract receives the same JPEG-encoded thresholded image as the camera
                    // service reader.
                    var ocrResult = await ProcessImage(blackAndWhiteImage, removed, async (stream) =>
                    {
                        var successfull = await tesseractApi.SetImage(stream);
                        // A failed SetImage counts as no text.
                        return successfull ? tesseractApi.Text : String.Empty;
                    });

                    if(ocrResult.IsMatch)
                        recognizedPlates.Add(ocrResult.Plate);
                }
            }
            else
            {
                // Colour pass: limit is not used here and only the camera service reader runs.
                var mlResult = await ProcessImage(originalBitmap, removed, (stream) =>
                {
                    return cameraService.GetMLText(stream);
                });

                if(mlResult.IsMatch)
                    recognizedPlates.Add(mlResult.Plate);

                // Plate is empty only when the reader returned no text, which tells StartLPR to
                // skip the thresholded passes for this frame.
                if(String.IsNullOrEmpty(mlResult.Plate))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Encodes the bitmap, hands the stream to the given reader and normalizes its text against
        /// the plate formats.
        /// </summary>
        private async Task<PlateResult> ProcessImage(SKBitmap mlBitmap, string removed, Func<Stream, Task<String>> getMLText)
        {
            var mlPixelPtr = mlBitmap.GetPixels(out IntPtr mlLength);
            // The stride passed is width times bytes per pixel, so rows are taken as tightly
            // packed.
            using (var img = SKImage.FromPixels(mlBitmap.Info, mlPixelPtr, mlBitmap.Width * mlBitmap.BytesPerPixel))
            {
                using var data = img.Encode(SKEncodedImageFormat.Jpeg, 100);
                using var stream = data.AsStream();
                // The stream is disposed when this block ends, so the reader must finish with it
                // before its task completes.
                var plate = await getMLText.Invoke(stream);

                if (!String.IsNullOrEmpty(plate))
                {
                    plate = plate.ToUpperInvariant();
                    // Example: "ab 1234-cd." becomes "AB 1234-CD.", then "AB 1234CD" once '-' and
                    // '.' are removed, then "AB1234CD" after the spaces go.
                    var cleanText = new String(plate.ToCharArray().Where(c => !removed.Contains(c.ToString())).ToArray());
                    plate = cleanText.Replace(" ", "");

                    // Regex.IsMatch finds a match anywhere in the text, so leading or trailing
                    // noise is allowed; the list order of formats decides between formats that
                    // both match.
                    var format = formats.FirstOrDefault(nr => Regex.IsMatch(plate, nr.Regex));

                    if (format != null)
                    {
                        // Only the first matched substring is kept; "XAB1234CDZ" yields AB1234CD
                        // if the format has no anchors.
                        var formatedText = Regex.Match(plate, format.Regex).Value;
                        return new PlateResult { Plate = formatedText, IsMatch = true };
                    }
                    else
                    {
                        // A non-matching result carries the cleaned text, so the colour pass can
                        // tell it from no text at all.
                        return new PlateResult { Plate = plate, IsMatch = false };
                    }
                }
                else if (ShouldSaveEverything)
                {
                    return new PlateResult { Plate = String.Empty, IsMatch = false };
                }

                return new PlateResult { Plate = String.Empty, IsMatch = false };
            }
        }

        /// <summary>
        /// Returns the last known position when one exists, otherwise a fresh fix. It returns null
        /// when location is unavailable or disabled, or when any call throws.
        /// </summary>
        public async Task<Position> GetCurrentPosition()
        {
            Position position = null;
			try
            {
                var locator = CrossGeolocator.Current;
                // Desired accuracy in metres, as the Geolocator API defines it.
                locator.DesiredAccuracy = 100;

                // A cached position is preferred, so the returned point may be older than the
                // scan.
                position = await locator.GetLastKnownLocationAsync();

                if (position != null)
                    return position;

                // Checked only after the cached lookup, so a cached position is still returned
                // while location is off.
                if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                {
                    return null;
                }

                // Waits up to 20 seconds with no cancellation token; the final argument asks for
                // heading as well.
                position = await locator.GetPositionAsync(TimeSpan.FromSeconds(20), null, true);
            }
            catch (Exception)
            {
            }

            return position;
        }

        /// <summary>
        /// Builds a location record for the plate and stores it. Unless ShouldSaveEverything is on,
        /// this happens only when the database allows it, with list alerts, user signals, callback
        /// or clipboard output and optional uploads in that order.
        /// </summary>
        private async Task SaveToDatabase(string plate, SKData data, SKData fullPhoto, ICameraService cameraService)
        {
            #region Location
            Position position = null;

            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (settings.History)
                        position = await GetCurrentPosition();
                }
                else
                {
                    position = await GetCurrentPosition();
                }

                // Any missing or failed position is replaced by a fixed coordinate, so latitude
                // and longitude are always filled.
                if (position == null)
                    position = new Position(52.517558, 13.408334);
            }
            catch (Exception)
            {
                position = new Position(52.517558, 13.408334);
            }
            #endregion

            // Looks up an existing plate by value so that the new location is attached to it
            // instead of creating a second plate.
            var item = database.GetItem(plate);

            var location = new Models.Location
            {
                DateUTC = DateTime.UtcNow,
                ImageSource = data.ToArray(),
                FullPhoto = fullPhoto?.ToArray(),
                Latitude = position.Latitude,
                Longitude = position.Longitude,
                PlateMode = Mode.Normal,
                User = settings.UserName
            };

            if (item == null)
            {
                item = new Models.Plate()
                {
                    Value = plate,
                    Locations = new List<Models.Location>
                        {
                            location
                        }
                };
            }
            else
            {
                // The item's Locations list is replaced by one holding only the new location, so
                // the saved item carries only this sighting.
                location.PlateId = item.ID;
                item.Locations = new List<Models.Location>()
                    {
                         location
                     };
            }

            // In this mode the plate is shown and saved at once, with no list checks, signals,
            // callback output or uploads.
            if (ShouldSaveEverything)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CarNumberText = plate;
                });

                database.SaveItem(item);
            }
            else
            {
                // Everything below, including alerts and uploads, runs only when ShouldSave
                // accepts the item; otherwise the reading is dropped silently.
                if (database.ShouldSave(item))
                {
                    #region Online LPR
                    // The blacklist check runs first and the whitelist check second. A plate that
                    // hits both keeps both flags: Wanted and NotWhitelisted.
                    if (lprHelper.IsInBlacklist(plate))
                    {
                        // While the mode is still Normal the flag replaces it instead of being
                        // combined with it.
                        location.PlateMode = location.PlateMode != Mode.Normal ? location.PlateMode | Mode.Wanted : Mode.Wanted;

                        if (lprHelper.IsLoggedIn)
                        {
                            if (!string.IsNullOrEmpty(lprHelper?.Blacklist.PuhId))
                            {
                                PushNotifications.PushNotification(lprHelper?.Blacklist.PuhId, "The license plate '" + plate + "' is blacklisted! Reporter: " + settings.FirstName + " " + settings.LastName);
                            }

                            // Sent once per list hit, so a plate in both lists is reported twice,
                            // the second time with both flags.
                            lprService.Add(new { settings.UserName, item.Value, location.Latitude, location.Longitude, location.ImageSource, location.PlateMode, location.DateUTC, settings.DeviceId });
                        }
                    }

                    if (lprHelper.IsNotInWhitelist(plate))
                    {
                        // When the blacklist check above already set Wanted, this ORs
                        // NotWhitelisted into it.
                        location.PlateMode = location.PlateMode != Mode.Normal ? location.PlateMode | Mode.NotWhitelisted : Mode.NotWhitelisted;

                        if (lprHelper.IsLoggedIn)
                        {
                            if (!string.IsNullOrEmpty(lprHelper?.Whitelist.PuhId))
                            {
                                PushNotifications.PushNotification(lprHelper?.Whitelist.PuhId, "The license plate '" + plate + "' is not whitelisted! Reporter: " + settings.FirstName + " " + settings.LastName);
                            }

                            lprService.Add(new { settings.UserName, item.Value, location.Latitude, location.Longitude, location.ImageSource, location.PlateMode, location.DateUTC, settings.DeviceId });
                        }
                    }
                    #endregion

                    // UI, notifications, sound and clipboard work is queued to the main thread,
                    // and this method continues without waiting for it.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CarNumberText = plate;

                        bool isBlackListMode = false;

                        // The lists are queried again here, separately from the flag logic above.
                        if (lprHelper.IsInBlacklist(plate))
                        {
                            CrossLocalNotifications.Current.Show("Black list mode", $"The license plate '{plate}' is blacklisted!");
                            var player = CrossSimpleAudioPlayer.Current;
                            player.Load("sound.mp3");
                            player.Play();
                            isBlackListMode = true;
                        }

                        if (lprHelper.IsNotInWhitelist(plate))
                        {
                            CrossLocalNotifications.Current.Show("White list mode", $"The license plate '{plate}' is not whitelisted!");
                            var player = CrossSimpleAudioPlayer.Current;
                            player.Load("sound.mp3");
                            player.Play();
                            isBlackListMode = true;
                        }

                        // A list alert already played its own sound, so the regular scan sound is
                        // suppressed; vibration is not affected.
                        if (settings.PlaySound && !isBlackListMode)
                            cameraService.PlaySound();

                        if (settings.Vibrate)
                            cameraService.Vibrate();

                        // When a callback service is registered the clipboard setting is ignored,
                        // and a callback in neither XML mode gets nothing here; StartLPR returns
                        // its result after this method.
                        if (Resolver.IsRegistered<ICallbackService>())
                        {
                            if (Resolver.Resolve<ICallbackService>().IsXML)
                            {
                                // Copies an XML record with the plate, the Base64 cropped image
                                // and "latitude|longitude" to the clipboard.
                                CrossClipboard.Current.SetText(String.Format("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><data><plate>{0}</plate><image>{1}</image><location>{2}|{3}</location></data>", plate, Convert.ToBase64String(location.ImageSource), location.Latitude, location.Longitude));
                            }
                            else if (Resolver.Resolve<ICallbackService>().IsFileXML)
                            {
                                // The same XML goes to a file named from the plate and the current
                                // local tick count, so each save gets its own name.
                                Resolver.Resolve<IDeviceService>().SaveXMLFile(plate + "_" + DateTime.Now.Ticks.ToString() + ".txt", String.Format("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><data><plate>{0}</plate><image>{1}</image><location>{2}|{3}</location></data>", plate, Convert.ToBase64String(location.ImageSource), location.Latitude, location.Longitude));
                            }
                        }
                        else if (settings.CopyToClipboard)
                            CrossClipboard.Current.SetText(CarNumberText);
                    });

                    // Saved after the UI work is queued and before the uploads, so a failed upload
                    // does not prevent storage.
                    database.SaveItem(item);
                    #region For tests
                    try
                    {
                        // Posts the sighting as JSON; dev_id is 0 on iOS and 1 on other platforms.
                        if (settings.EmailMode && !string.IsNullOrEmpty(settings.Email))
                        {
                            var myobj = new
                            {
                                dev_id = (Device.RuntimePlatform == Device.iOS) ? 0 : 1,
                                email = settings.Email,
                                lat = location.Latitude,
                                lon = location.Longitude,
                                plate = item.Value,
                                image = Convert.ToBase64String(location.ImageSource)
                            };

                            var json = JsonConvert.SerializeObject(myobj);
                            // HTTP Basic authentication: the credential pair is UTF-8 encoded here
                            // and Base64 encoded into the header below.
                            var authHeader = System.Text.Encoding.UTF8.GetBytes("<username>:<password>");
                            // The EVVATRA_MAIL_URL environment variable overrides the built-in
                            // endpoint.
                            using var request = new HttpRequestMessage(HttpMethod.Post, Environment.GetEnvironmentVariable("EVVATRA_MAIL_URL") ?? "https://mail-relay.example/lpr/lprmail.php") { Content = new StringContent(json, Encoding.UTF8, "application/json") };
                            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authHeader));
                            // The response is disposed without its status being read, and any
                            // exception is swallowed by the catch below.
                            using var response = await httpClient.SendAsync(request).ConfigureAwait(false);
                        }

                        // Posts to the user's own address; image1 is null when no full photo was
                        // taken and flags carries PlateMode as an integer.
                        if (settings.WebMode && !string.IsNullOrEmpty(settings.Web))
                        {
                            var myobj = new
                            {
                                plate = item.Value,
                                lat = location.Latitude,
                                lon = location.Longitude,
                                image0 = Convert.ToBase64String(location.ImageSource),
                                image1 = location.FullPhoto != null ? Convert.ToBase64String(location.FullPhoto) : null,
                                flags = (int)location.PlateMode
                            };

                            var json = JsonConvert.SerializeObject(myobj);
                            // Both posts are awaited, so a slow server delays the next frame of
                            // the scan loop.
                            using var response = await httpClient.PostAsync(settings.Web, new StringContent(json, Encoding.UTF8, "application/json")).ConfigureAwait(false);
                        }


                    }
                    catch
                    { 
                    
                    }
                    #endregion
                }

            }
        }

        #region For test
        /// <summary>
        /// Produces a new bitmap of the same size in which every pixel is opaque white or opaque
        /// black; the caller owns and disposes it.
        /// </summary>
        private unsafe SKBitmap MakeBlackAndWhite(SKBitmap original, float limit)
        {
            // Uses the platform's default colour type, which the loop writes as four bytes per
            // pixel.
            var bitmap = new SKBitmap(original.Width, original.Height, false);
            // Source pixels are read as four consecutive bytes with no row padding, the first
            // three taken as blue, green and red.
            byte* origP = (byte*)original.GetPixels().ToPointer();
            byte* bmpP = (byte*)bitmap.GetPixels().ToPointer();
            for (int i = 0; i < original.Height; i++)
            {
                for (int j = 0; j < original.Width; j++)
                {
                    //Get Pixel 
                    byte b = *origP++;
                    byte g = *origP++;
                    byte r = *origP++;
                    // Read only to advance the pointer; source transparency does not affect the
                    // result.
                    var alpha = *origP++;
                    // Example with limit 0.5: a pixel of 200,200,200 gives 600/765 ≈ 0.78 and
                    // turns white, and 100,100,100 gives 300/765 ≈ 0.39 and turns black.
                    if (GetBrightness(b, g, r) > limit)
                    {
                        *bmpP++ = 255;
                        *bmpP++ = 255;
                        *bmpP++ = 255;
                        *bmpP++ = 255;
                    }
                    else
                    {
                        *bmpP++ = 0;
                        *bmpP++ = 0;
                        *bmpP++ = 0;
                        *bmpP++ = 255;
                    }
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Mean of the three channels scaled to 0..1 (765 is 3 × 255); since the channels are
        /// summed, argument order does not change the result.
        /// </summary>
        public float GetBrightness(byte r, byte g, byte b)
        {
            return (float)(r + g + b) / 765;
        }

        #endregion

        /// <summary>
        /// Clearing isStarted lets the frame loop exit after its current frame and ends the clock
        /// at its next tick.
        /// </summary>
        protected override void OnBackCommandExecuted()
        {
            base.OnBackCommandExecuted();

            isStarted = false;
        }

        /// <summary>
        /// Same stop as the back command, for the hardware back key; the loop finishes its current
        /// frame first.
        /// </summary>
        public void CloseOnBackKey()
        {
            isStarted = false;
        }

        /// <summary>
        /// Result of one reading: IsMatch true means Plate is the matched format text; false with
        /// text means no format matched; an empty Plate means no text was read.
        /// </summary>
        class PlateResult
        {
            public string Plate { get; set; }

            public bool IsMatch { get; set; }
        }
    }
}
