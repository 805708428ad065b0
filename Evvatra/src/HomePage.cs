/*
 * Runs a live plate scanner. A Start/Stop button toggles a loop that takes cropped frames from the
 * camera service and encodes each as JPEG. It gets each frame's text through GetMLText and filters
 * that text to a plate pattern. New plates are listed in an overlay label, and each sighting is
 * stored in PlateDatabase with its position and image. The shared isStarted flag links clicks to
 * the running loop, and a History button opens a modal plate list. The page also holds image
 * helpers: two crop-and-threshold routines read by Tesseract, a mod-97 checksum and a Laplacian
 * convolution.
 */
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Tesseract;
using Xamarin.Forms;
using Evvatra.Data;
using Evvatra.Infrastructure;
using Evvatra.Interfaces;
using Evvatra.Models;
using Evvatra.Views;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services.Media;

namespace Evvatra
{
    /// <summary>
    /// The page owns the camera preview, the overlay widgets and the recognition helpers. Its
    /// fields are created in BuildUi and changed from background tasks only through the main-thread
    /// dispatcher.
    /// </summary>
    public class HomePage : ContentPage
    {
        private Entry _entry;
        private Button _takePictureButton;
        private Button _tryPictureButton;

        private Label _recognizedTextLabel;
        private ProgressBar _progressBar;
        private CameraImage _takenImage;
        private Image _takenImage2;
        private Image _takenImage3;
        private Image borderImage;
        private Image mlImage;

        /// <summary>
        /// StartLPR sets a plate alphabet only on first initialisation, while both OCR helpers set
        /// the full alphabet on every call. Whichever call ran last leaves its lists in force.
        /// </summary>
        private readonly ITesseractApi tesseractApi;
        private readonly IDevice device;
        private readonly PlateDatabase database;

        private MediaFile photo = null;
        private SKColor c2;

        private SKColor skWhite;
        private SKColor skBlack;

        /// <summary>
        /// Services come from the XLabs resolver, so the container must already hold ITesseractApi,
        /// IDevice and PlateDatabase when the page is built. BuildUi must run before WireEvents,
        /// because the handlers attach to buttons that BuildUi creates.
        /// </summary>
        public HomePage()
        {
            // Only iOS gets a 25-unit top inset; other platforms keep zero padding.
            if (Device.OS == TargetPlatform.iOS)
            {
                Padding = new Thickness(0, 25, 0, 0);
            }

            // Registers this page's Navigation in the container; the History handler later
            // resolves INavigation from the same resolver to push its modal page.
            Resolver.Resolve<IContainer>().Register(Navigation);
            tesseractApi = Resolver.Resolve<ITesseractApi>();
            device = Resolver.Resolve<IDevice>();
            database = Resolver.Resolve<PlateDatabase>();
            BuildUi();
            WireEvents();
        }

        private void BuildUi()
        {
            _takePictureButton = new Button
            {
                Text = "Start"
            };

            _tryPictureButton = new Button
            {
                Text = "History"
            };

            _recognizedTextLabel = new Label
            {
                Text = string.Empty,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.FromRgba(250, 250, 250, 120)
            };

            _entry = new Entry
            {
                Text = "0.7"
            };

            // Writes the cap back to the shared App.ScreenWidth, so any later reader sees 640 at
            // most, not just this page.
            if (App.ScreenWidth > 640)
            {
                App.ScreenWidth = 640;
            }

            // The preview takes the capped width and the full screen height; AspectFill crops the
            // camera image to fill that box.
            _takenImage = new CameraImage
            {
                WidthRequest = App.ScreenWidth,
                HeightRequest = App.ScreenHeight,
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(0, 0, 0, 0),
            };


            _takenImage2 = new Image
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                IsOpaque = true,
                WidthRequest = 180,
                HeightRequest = 40
            };

            _takenImage3 = new Image
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 180,
                HeightRequest = 40
            };

            borderImage = new Image
            {
                WidthRequest = 180,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End
            };

            mlImage = new Image
            {
                WidthRequest = 180,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End
            };

            // A Grid without row or column definitions puts every child in the same cell, so the
            // label and the small image grid are drawn over the preview.
            var graphContainer = new Grid();
            graphContainer.Children.Add(_takenImage);
            graphContainer.Children.Add(_recognizedTextLabel);

            // Three rows are defined, but only _takenImage3 is moved to row 1. borderImage,
            // _takenImage2 and mlImage all stay in row 0 on top of each other.
            var grid = new Grid { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.End };
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());

            grid.Children.Add(borderImage);
            grid.Children.Add(_takenImage2);
            grid.Children.Add(_takenImage3);
            Grid.SetRow(_takenImage3, 1);
            grid.Children.Add(mlImage);

            graphContainer.Children.Add(grid);

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Children =
                    {

                        _takePictureButton,
                        _tryPictureButton,
                        graphContainer,
                    },
                    HorizontalOptions = LayoutOptions.Center
                }
            };
        }

        private void WireEvents()
        {
            _takePictureButton.Clicked += TakePictureButton_Clicked;
            _tryPictureButton.Clicked += _tryPictureButton_Clicked;
        }

        /// <summary>
        /// Creates a fresh CarNumberList on every click and shows it modally through the navigation
        /// registered in the constructor.
        /// </summary>
        private async void _tryPictureButton_Clicked(object sender, System.EventArgs e)
        {
            var carNumberList = new CarNumberList();
            await Resolver.Resolve<INavigation>().PushModalAsync(carNumberList, new NavigationPage(carNumberList));
        }

        /// <summary>
        /// Returns five points, repeating the top-left corner at the end, so drawing them as
        /// connected lines closes the outline. Example: a rectangle at (10,20) sized 30x40 gives
        /// (10,20), (40,20), (40,60), (10,60), (10,20).
        /// </summary>
        private SKPoint[] ToPointsArray(Rectangle b)
        {
            return new SKPoint[]
            {
                new SKPoint((float) b.Left, (float) b.Top),
                new SKPoint((float) b.Right, (float) b.Top),
                new SKPoint((float) b.Right, (float) b.Bottom),
                new SKPoint((float) b.Left, (float) b.Bottom),
                new SKPoint((float) b.Left, (float) b.Top),
            };
        }

        /// <summary>
        /// Each pass asks the camera service for a cropped frame and runs recognition on it off the
        /// UI thread. The pass awaits that work before starting the next one, so passes within one
        /// loop never overlap.
        /// </summary>
        private async Task StartLPR()
        {
            // Tesseract is initialised once; later starts skip both Init and the list setup.
            if (!tesseractApi.Initialized)
            {
                await tesseractApi.Init("eng");

                // Together the two lists leave a plate alphabet of a few letters plus digits; the
                // same excluded letters are stripped from the recognised text further down.
                tesseractApi.SetBlacklist("DFGIJLQNRSUVWZ`~!@#$%^&*()_-+=}{<>,./?:;'\"\\|");
                tesseractApi.SetWhitelist("ABCEHKMOPTXY1234567890");
            }

            var cameraService = Resolver.Resolve<ICameraService>();

            skWhite = new SKColor(255, 255, 255, 255);
            skBlack = new SKColor(0, 0, 0, 255);

            // A click while a loop runs flips the flag to false. This call's while check then
            // fails at once, and the earlier loop exits when it next tests the flag after its
            // current pass.
            isStarted = !isStarted;
            this._takePictureButton.Text = isStarted ? "Stop" : "Start";

            while (isStarted)
            {
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();

                float limit = 0.7f;
                // TryParse sets limit to 0 when the entry text is not a number, replacing the 0.7
                // default.
                float.TryParse(_entry.Text, out limit);

                cameraService.GetCroppedFrame();
                var rectangles = cameraService.GetRectangles();

                // Decoding, encoding and recognition run on a thread-pool thread; every UI change
                // inside goes through BeginInvokeOnMainThread.
                await Task.Run(async () =>
                {
                    // A null tuple or null bytes skip the whole body, and the loop goes straight
                    // to its next pass.
                    byte[] croppedFrame = cameraService.GetOriginalCroppedFrame()?.Item1;

                    if (croppedFrame != null)
                    {
                        using (SKBitmap skBitmap = SKBitmap.Decode(croppedFrame))
                        {
                            cameraService.ClearCroppedFrame();

                            var pixelsAddr = skBitmap.GetPixels(out IntPtr length);

                            // Wraps the decoded pixels in an SKImage with a row stride of Width
                            // times BytesPerPixel and encodes them as JPEG at quality 100. The
                            // same encoded data is later shown in mlImage and stored with the
                            // sighting.
                            using (SKImage img = SKImage.FromPixels(skBitmap.Info, pixelsAddr, skBitmap.Width * skBitmap.BytesPerPixel))
                            {
                                var data = img.Encode(SKEncodedImageFormat.Jpeg, 100);

                                // This recognition goes through the camera service, not Tesseract;
                                // a null result ends the pass without any UI or database change.
                                string mlText = await Resolver.Resolve<ICameraService>().GetMLText(data.AsStream());

                                if (mlText != null)
                                {
                                    mlText = mlText.ToUpperInvariant();

                                    // Removes the same characters as the Tesseract blacklist, then
                                    // drops spaces. Example: "ad 1234 ce" becomes "AD 1234 CE",
                                    // loses D to give "A 1234 CE", and ends as "A1234CE".
                                    const string removed = "DFGIJLQNRSUVWZ`~!@#$%^&*()_-+=}{<>,./?:;'\"\\|";
                                    var filteredText = new string(mlText.ToCharArray().Where(c => !removed.Contains(c.ToString())).ToArray());
                                    mlText = filteredText.Replace(" ", "");

                                    // The pattern is one or two letters, four digits, then exactly
                                    // two letters. It is unanchored, and Regex.Match returns the
                                    // first run that fits. Example: "XAB1234CEZ" cannot match from
                                    // X, so it yields "AB1234CE".
                                    if (Regex.IsMatch(mlText, @"[A-Z]{1,2}\d\d\d\d[A-Z]{2,2}"))
                                    {
                                        var filteredPlate = Regex.Match(mlText, @"[A-Z]{1,2}\d\d\d\d[A-Z]{2,2}").Value;

                                        Device.BeginInvokeOnMainThread(() =>
                                        {

                                            // A plate already in the label is neither added again
                                            // nor sounded. A new plate is prepended, so the newest
                                            // appears on top.
                                            if (!_recognizedTextLabel.Text.Contains(filteredPlate))
                                            {
                                                _recognizedTextLabel.Text = filteredPlate + "\n" + _recognizedTextLabel.Text;
                                                Resolver.Resolve<ICameraService>().PlaySound();
                                            }

                                            // The image factory opens a stream from data whenever
                                            // it runs, so the preview can reload the encoded JPEG.
                                            mlImage.Source = ImageSource.FromStream(() => data.AsStream());
                                        });


                                        // Waits up to 10 seconds for a position before the
                                        // sighting is stored. A missing or failed position is
                                        // replaced by fixed coordinates, as the scanner does.
                                        Position position;
                                        try
                                        {
                                            // A null result from the geolocator also falls back to
                                            // the fixed pair via the null-coalescing operator.
                                            position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10)) ?? new Position(52.517558, 13.408334);
                                        }
                                        catch (Exception)
                                        {
                                            position = new Position(52.517558, 13.408334);
                                        }


                                        // Looks up an existing plate by its text; the sighting
                                        // below is built either way.
                                        var plate = this.database.GetItem(filteredPlate);

                                        var location = new Location()
                                        {
                                            DateUTC = DateTime.UtcNow,
                                            ImageSource = data.ToArray(),
                                            Latitude = position.Latitude,
                                            Longitude = position.Longitude
                                        };

                                        // A new plate starts with this one sighting. For a known
                                        // plate, the location gets the plate's ID and replaces the
                                        // Locations list, so the plate handed to the database
                                        // carries only the new sighting.
                                        if (plate == null)
                                        {
                                            plate = new Plate()
                                            {
                                                Value = filteredPlate,
                                                Locations = new List<Location> { location }
                                            };
                                        }
                                        else
                                        {
                                            location.PlateId = plate.ID;
                                            plate.Locations = new List<Location> { location };
                                        }

                                        // Storage depends on the database's ShouldSave result;
                                        // when it is false, the sighting is dropped.
                                        if (this.database.ShouldSave(plate))
                                        {
                                            this.database.SaveItem(plate);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The lambda returns false on every path, and the awaiting loop does not read
                    // the value.
                    return false;
                });


                stopWatch.Stop();
            }


        }



        /// <summary>
        /// Shared between StartLPR calls: each click flips it, and the running loop tests it once
        /// per pass.
        /// </summary>
        private bool isStarted;

        /// <summary>
        /// async void, so each click starts a new StartLPR call without waiting for an earlier one;
        /// the flag decides which loop keeps running.
        /// </summary>
        private async void TakePictureButton_Clicked(object sender, EventArgs e)
        {
            await StartLPR();
        }


        /// <summary>
        /// Walks every column and row, recording each distinct colour with its HSV value channel,
        /// then orders the colours from darkest to brightest. A repeated colour rewrites the same
        /// v, since v depends only on the colour. The result maps each colour to itself, and
        /// ProcessWithOCR reads only the keys. Example: pixels black, white, black give the keys
        /// black, white.
        /// </summary>
        private Dictionary<SKColor, SKColor> LoadColors(byte[] buffer)
        {
            SKBitmap sourceBitmap = SKBitmap.Decode(buffer);

            var dict = new Dictionary<SKColor, float>();

            for (int x = 0; x < sourceBitmap.Width; x++)
            {
                for (int y = 0; y < sourceBitmap.Height; y++)
                {
                    var color = sourceBitmap.GetPixel(x, y);

                    color.ToHsv(out float h, out float s, out float v);

                    if (dict.ContainsKey(color))
                    {
                        dict[color] = v;
                    }
                    else
                    {
                        dict.Add(color, v);
                    }
                }
            }

            return dict.OrderBy(c => c.Value).Select(c => c.Key).ToDictionary(cd => cd);
        }

        /// <summary>
        /// Crops a 320x240-unit window around the preview centre and paints a pixel black when its
        /// exact colour is among the first threshold entries of colors, white otherwise. It shows
        /// the crop in _takenImage2 and reads it with Tesseract. Returns true when the text
        /// contains match or holds a checksum-valid IBAN-shaped run. Returns false otherwise, or
        /// when SetImage fails.
        /// </summary>
        private Task<bool> ProcessWithOCR(byte[] buffer, Dictionary<SKColor, SKColor> colors, int threshold, string match)
        {
            return Task.Run(async () =>
            {
                SKBitmap bitmap = SKBitmap.Decode(buffer);

                // Colours come sorted by ascending brightness, so the first threshold entries are the
                // darkest. Those are painted black and all others white.
                var newColors = colors.Take(threshold).Select(c => c.Key).ToDictionary(cd => cd);

                // The window is given in view units and mapped to bitmap pixels by the
                // bitmap-to-view size ratio. Example: a 640x480 view over a 1280x960 bitmap gives
                // x 160, y 120, x2 480, y2 360, hence pixels 320..960 by 240..720, a 640x480 crop.
                // The view must be at least 320 wide and 240 high for px and py to stay
                // non-negative.
                double x = (_takenImage.Width / 2) - 160;
                double y = (_takenImage.Height / 2) - 120;


                double x2 = x + 320;
                double y2 = y + 240;

                int px = (int)(x / _takenImage.Width * bitmap.Width);
                int py = (int)(y / _takenImage.Height * bitmap.Height);

                int px2 = (int)(x2 / _takenImage.Width * bitmap.Width);
                int py2 = (int)(y2 / _takenImage.Height * bitmap.Height);



                // Source pixel (xw, yh) lands at (xw - px, yh - py), so the crop starts at the new
                // bitmap's origin.
                SKBitmap newBitmap = new SKBitmap(px2 - px, py2 - py);
                for (int xw = px; xw < px2; xw++)
                {
                    for (int yh = py; yh < py2; yh++)
                    {
                        var pixel = bitmap.GetPixel(xw, yh);

                        // Only an exact colour match counts, so a colour one step away from a
                        // listed dark colour turns white.
                        if (newColors.ContainsKey(pixel))
                        {
                            newBitmap.SetPixel(xw - px, yh - py, new SKColor(0, 0, 0));
                        }
                        else
                        {
                            newBitmap.SetPixel(xw - px, yh - py, new SKColor(255, 255, 255));
                        }
                    }
                }


                var pixelsAddr = newBitmap.GetPixels(out IntPtr length);

                MemoryStream ms = new MemoryStream();

                // Encodes the crop as PNG into ms. The byte copy below feeds Tesseract, while ms
                // itself stays open as the source of _takenImage2.
                using (SKImage img = SKImage.FromPixels(newBitmap.Info, pixelsAddr, newBitmap.Width * newBitmap.BytesPerPixel))
                {
                    img.Encode(SKEncodedImageFormat.Png, 100).SaveTo(ms);
                }



                var pngBytes = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(pngBytes, 0, (int)ms.Length);

                // Rewinds after the copy so the image source reads the PNG from the start. pngBytes
                // holds an independent copy for Tesseract.
                ms.Position = 0;

                Device.BeginInvokeOnMainThread(() =>
                {
                    _takenImage2.Source = ImageSource.FromStream(() => ms);
                });


                // Switches the shared Tesseract lists to all letters and digits on every call, and
                // they stay that way after this method returns.
                tesseractApi.SetBlacklist("`~!@#$%^&*()_-+=}{<>,./?:;'\"\\|");
                tesseractApi.SetWhitelist("ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890");
                

                var result = await tesseractApi.SetImage(pngBytes);
                if (result)
                {
                    string replacedText = tesseractApi.Text.Replace(" ", "");

                    // The match string is tested first, case-insensitively, against the raw text
                    // with its spaces kept. Only the IBAN test uses the space-free text.
                    if (tesseractApi.Text.ToLowerInvariant().Contains(match.ToLowerInvariant()))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _recognizedTextLabel.Text = tesseractApi.Text;
                        });
                        return true;
                    }

                    // The pattern is two letters followed by a fixed run of digits, unanchored,
                    // and only its first occurrence is checked. Both branches update the label on
                    // the main thread and return true without waiting for the alert to close.
                    if (Regex.IsMatch(replacedText, @"[A-Z]{2,2}\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d") && ValidateChecksum(Regex.Match(replacedText, @"[A-Z]{2,2}\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d").Value))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            _recognizedTextLabel.Text = tesseractApi.Text;
                            _recognizedTextLabel.Text = this._recognizedTextLabel.Text.Replace(" ", "");
                            await DisplayAlert("IBAN recognized", Regex.Match(_recognizedTextLabel.Text, @"[A-Z]{2,2}\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d").Value, "OK");
                        });
                        return true;
                    }
                }

                return false;
            });

        }

        /// <summary>
        /// Uses the same crop, display and recognition as ProcessWithOCR. Pixels are split by
        /// average brightness instead of a colour list, and the result goes to _takenImage3.
        /// </summary>
        private Task<bool> ProcessWithOCRBlackAndWhite(byte[] buffer, float limit, string match)
        {
            return Task.Run(async () =>
            {
                SKBitmap bitmap = SKBitmap.Decode(buffer);

                double x = (_takenImage.Width / 2) - 160;
                double y = (_takenImage.Height / 2) - 120;


                double x2 = x + 320;
                double y2 = y + 240;

                int px = (int)(x / _takenImage.Width * bitmap.Width);
                int py = (int)(y / _takenImage.Height * bitmap.Height);

                int px2 = (int)(x2 / _takenImage.Width * bitmap.Width);
                int py2 = (int)(y2 / _takenImage.Height * bitmap.Height);

                SKBitmap newBitmap = new SKBitmap(px2 - px, py2 - py);
                for (int xw = px; xw < px2; xw++)
                {
                    for (int yh = py; yh < py2; yh++)
                    {
                        var pixel = bitmap.GetPixel(xw, yh);

                        // Pixels brighter than limit become black and the rest white, so light
                        // characters end up dark on a white background. Example with limit 0.7:
                        // (200,200,200) gives 600/765 ≈ 0.78 and turns black; (150,150,150) gives
                        // ≈ 0.59 and turns white.
                        if (GetBrightness(pixel.Red, pixel.Green, pixel.Blue) > limit)
                        {
                            newBitmap.SetPixel(xw - px, yh - py, new SKColor(0, 0, 0));
                        }
                        else
                        {
                            newBitmap.SetPixel(xw - px, yh - py, new SKColor(255, 255, 255));
                        }
                    }
                }

                var pixelsAddr = newBitmap.GetPixels(out IntPtr length);

                MemoryStream ms = new MemoryStream();

                using (SKImage img = SKImage.FromPixels(newBitmap.Info, pixelsAddr, newBitmap.Width * newBitmap.BytesPerPixel))
                {
                    img.Encode(SKEncodedImageFormat.Png, 100).SaveTo(ms);
                }

                var pngBytes = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(pngBytes, 0, (int)ms.Length);

                // Rewinds after the copy so the image source reads the PNG from the start. pngBytes
                // holds an independent copy for Tesseract.
                ms.Position = 0;

                Device.BeginInvokeOnMainThread(() =>
                {
                    _takenImage3.Source = ImageSource.FromStream(() => ms);
                });


                tesseractApi.SetBlacklist("`~!@#$%^&*()_-+=}{<>,./?:;'\"\\|");
                tesseractApi.SetWhitelist("ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890");

                var result = await tesseractApi.SetImage(pngBytes);
                if (result)
                {
                    string replacedText = tesseractApi.Text.Replace(" ", "");

                    if (tesseractApi.Text.ToLowerInvariant().Contains(match.ToLowerInvariant()))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _recognizedTextLabel.Text = tesseractApi.Text;
                        });
                        return true;
                    }

                    if (Regex.IsMatch(replacedText, @"[A-Z]{2,2}\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d") && ValidateChecksum(Regex.Match(replacedText, @"[A-Z]{2,2}\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d").Value))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            _recognizedTextLabel.Text = tesseractApi.Text;
                            _recognizedTextLabel.Text = this._recognizedTextLabel.Text.Replace(" ", "");
                            await DisplayAlert("IBAN recognized", Regex.Match(_recognizedTextLabel.Text, @"[A-Z]{2,2}\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d").Value, "OK");
                        });
                        return true;
                    }
                }

                return false;
            });

        }

        /// <summary>
        /// Applies the mod-97 test to a run of letters and digits and returns true only when the
        /// remainder is 1. Null or empty input returns false. The rearranging step needs at least
        /// four characters after spaces are removed, or Substring throws.
        /// </summary>
        public static bool ValidateChecksum(string iban)
        {
            if (string.IsNullOrEmpty(iban))
            {
                return false;
            }

            const int aVal = 'A';
            const int mod97 = 97;

            iban = iban.ToUpper();

            // The anchored pattern tests only the first character, which must be an uppercase
            // letter or a digit after ToUpper.
            if (!Regex.IsMatch(iban, @"^[A-Z0-9]"))
            {
                return false;
            }

            iban = iban.Replace(" ", string.Empty);

            // 1. Check the length of the IBAN according to country rules.
            // This is the responsibility of the calling program.

            // 2. Move the four initial characters to the end of the string.
            // result: AL35202111090000000001234567123456
            // 1234567890123456789012345678901234567890
            // 0000000001111111111222222222233333333334

            var reArrange = iban.Substring(4, (iban.Length - 4)) + iban.Substring(0, 4);

            // 3. Replace each letter in the string with two digits, thereby expanding the string,
            // where A = 10, B = 11, ..., Z = 35.
            // result: 3520211109000000000123456712345616212710
            var sb = new StringBuilder();

            // Each letter becomes its two-digit value, and each digit stays as itself. Example:
            // "1234AL35" gives "1234" + "10" + "21" + "35" = "1234102135".
            foreach (char c in reArrange)
            {
                int v;

                // A character that is neither a letter nor a digit reaching this loop makes
                // int.Parse throw a FormatException.
                if (char.IsLetter(c))
                {
                    v = c - aVal + 10;
                }
                else
                {
                    v = int.Parse(c.ToString());
                }

                sb.Append(v);
            }

            var res = sb.ToString();


            // 4. Interpret the string as a decimal integer and 
            // compute the remainder of that number on division by 97.
            //
            // If the remainder is 1, the check digit test is passed and
            // the IBAN might be valid.

            int cs = int.Parse(res.Substring(0, 1));

            // Folds the digits left to right, keeping only the remainder, so cs stays below 97 and
            // cs*10+9 never exceeds 969 whatever the length. Example: "3520" goes 3, 35, 352 % 97
            // = 61, then 610 % 97 = 28.
            for (var i = 1; i < res.Length; i++)
            {
                cs *= 10;
                cs += int.Parse(res.Substring(i, 1));
                cs %= mod97;
            }

            return cs == 1;
        }


        /// <summary>
        /// Builds a new array on every read, so a caller changing the returned matrix does not
        /// affect later reads. The weights sum to zero (24 against 24 neighbours of -1), so a flat
        /// area convolves to 0 and clamps to black, while edges come out bright.
        /// </summary>
        public static double[,] Laplacian5x5
        {
            get
            {
                return new double[,] {
                { -1,  -1, -1,  -1, -1},
                { -1,  -1, -1,  -1, -1},
                { -1,  -1, 24, -1, -1},
                { -1,  -1, -1, -1, -1},
                { -1,  -1, -1, -1, -1}
            };
            }
        }

        /// <summary>
        /// Appling laplacian5x5 filter to source bitmap
        /// Sums middle color with it's neighbours 
        /// It allows to "grow up" small changes in color 
        /// And make hidden or low contrast details more visible
        /// </summary>
        /// <param name="sourceBitmap">Source bitmap</param>
        /// <param name="grayscale">If grayscale filter is applied</param>
        public void Laplacian5x5Filter(SKBitmap sourceBitmap, bool grayscale = true)
        {
            // Grayscale defaults to true here, unlike ConvolutionFilter's own default, with factor
            // 1 and bias 0.
            ConvolutionFilter(sourceBitmap, HomePage.Laplacian5x5, 1.0, 0, grayscale);
        }

        /// <summary>
        /// Convolution filter, optionally converting to grayscale first
        /// Performs main math operations
        /// </summary>
        /// <param name="sourceBitmap">Source bitmap</param>
        /// <param name="filterMatrix">Filter matrix (core)</param>
        /// <param name="factor">Filter factor</param>
        /// <param name="bias">Filter bias</param>
        private void ConvolutionFilter(SKBitmap sourceBitmap,
                                      double[,] filterMatrix,
                                      double factor = 1,
                                      int bias = 0,
                                      bool grayscale = false)
        {
            // The code treats each pixel as four bytes, with byte 0 as blue, 1 green, 2 red and 3
            // alpha. Its SetPixel calls recover x and y from the byte offset, which lands on the
            // right pixel only when RowBytes equals Width*4.
            byte[] pixelBuffer = sourceBitmap.Bytes;

            double blue = 0.0;
            double green = 0.0;
            double red = 0.0;

            if (grayscale == true)
            {
                float rgb = 0;

                // The weights 0.11, 0.59 and 0.3 sum to 1, so rgb never exceeds 255. Example: blue
                // 100, green 200, red 50 gives 11 + 118 + 15 = 144 in all three channels.
                for (int k = 0; k < pixelBuffer.Length; k += 4)
                {
                    rgb = pixelBuffer[k] * 0.11f;
                    rgb += pixelBuffer[k + 1] * 0.59f;
                    rgb += pixelBuffer[k + 2] * 0.3f;

                    pixelBuffer[k] = (byte)rgb;
                    pixelBuffer[k + 1] = pixelBuffer[k];
                    pixelBuffer[k + 2] = pixelBuffer[k];
                    pixelBuffer[k + 3] = 255;
                    // For pixel index p = k/4, x is p minus Width times (p / Width), that is p %
                    // Width, and y is p / Width. Example: Width 10 and k 56 give p 14, so x 4 and
                    // y 1.
                    sourceBitmap.SetPixel(k / 4 - sourceBitmap.Width * (k / 4 / sourceBitmap.Width), k / 4 / sourceBitmap.Width, new SKColor(pixelBuffer[k], pixelBuffer[k], pixelBuffer[k]));
                }
            }

            blue = 0.0;
            green = 0.0;
            red = 0.0;
            int filterWidth = filterMatrix.GetLength(1);
            int filterHeight = filterMatrix.GetLength(0);

            // For a 5x5 matrix the offset is 2, so every neighbour read stays inside the buffer.
            // Rows and columns within 2 pixels of an edge are skipped and keep their grayscale or
            // original colour.
            int filterOffset = (filterWidth - 1) / 2;
            int calcOffset = 0;

            int byteOffset = 0;
            byte[] resultBuffer = new byte[pixelBuffer.Length];

            for (int bY = filterOffset; bY < sourceBitmap.Height - filterOffset; bY++)
            {
                for (int bX = filterOffset; bX < sourceBitmap.Width - filterOffset; bX++)
                {
                    blue = 0;
                    green = 0;
                    red = 0;

                    // The neighbour sums read pixelBuffer, not the bitmap, so the SetPixel writes
                    // below never feed into later sums.
                    byteOffset = bY * sourceBitmap.RowBytes + bX * 4;

                    for (int filterY = -filterOffset; filterY <= filterOffset; filterY++)
                    {
                        for (int filterX = -filterOffset; filterX <= filterOffset; filterX++)
                        {
                            calcOffset = byteOffset + (filterX * 4) + (filterY * sourceBitmap.RowBytes);

                            blue += pixelBuffer[calcOffset] * filterMatrix[filterY + filterOffset, filterX + filterOffset];
                            green += pixelBuffer[calcOffset + 1] * filterMatrix[filterY + filterOffset, filterX + filterOffset];
                            red += pixelBuffer[calcOffset + 2] * filterMatrix[filterY + filterOffset, filterX + filterOffset];
                        }
                    }

                    blue = factor * blue + bias;
                    green = factor * green + bias;
                    red = factor * red + bias;

                    // Each channel is clamped to 0..255 before the byte cast. Sums can fall far
                    // outside that range: a centre of 200 with neighbours of 50 gives 24*200 -
                    // 24*50 = 3600.
                    if (blue > 255)
                    {
                        blue = 255;
                    }
                    else if (blue < 0)
                    {
                        blue = 0;
                    }

                    if (green > 255)
                    {
                        green = 255;
                    }
                    else if (green < 0)
                    {
                        green = 0;
                    }

                    if (red > 255)
                    {
                        red = 255;
                    }
                    else if (red < 0)
                    {
                        red = 0;
                    }

                    resultBuffer[byteOffset] = (byte)(blue);
                    resultBuffer[byteOffset + 1] = (byte)(green);
                    resultBuffer[byteOffset + 2] = (byte)(red);
                    resultBuffer[byteOffset + 3] = 255;
                    sourceBitmap.SetPixel(byteOffset / 4 - sourceBitmap.Width * (byteOffset / 4 / sourceBitmap.Width), byteOffset / 4 / sourceBitmap.Width, new SKColor((byte)red, (byte)green, (byte)blue));
                }
            }
        }

        /// <summary>
        /// Averages the three channels into the range 0..1: black gives 0, white 1, and
        /// (128,128,128) gives 384/765 ≈ 0.50.
        /// </summary>
        public float GetBrightness(byte r, byte g, byte b)
        {
            return (r + g + b) / (255f + 255f + 255f);
        }


        /// <summary>
        /// Opens the device media picker with the rear camera as the default and returns the file
        /// the picker yields.
        /// </summary>
        private async Task<MediaFile> TakePic()
        {
            CameraMediaStorageOptions camOptions = new CameraMediaStorageOptions()
            {
                DefaultCamera = CameraDevice.Rear
            };

            return await device.MediaPicker.SelectPhotoAsync(camOptions);
        }



    }
}
