using System.Globalization;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Evvatra.Data;
using Evvatra.Infrastructure;
using Evvatra.Interfaces;
using Evvatra.Views;
using XLabs.Ioc;

namespace Evvatra.ViewModels
{
    /// <summary>
    /// One sighting's details page: the plate (editable), its photos, time, place, list mode and
    /// map, with stepping, deleting, sharing and the incident report.
    /// </summary>
    public class PlateDetailsViewModel : BaseViewModel
    {
        readonly PositionViewModel position;
        readonly IPlateDetailsHelper helper;
        readonly IDialogManagerService dialogManagerService;

        string plate;
        bool isDirty;

        Command savePlateCommand;
        Command photoCommand;
        Command fullPhotoCommand;
        Command nextCommad;
        Command previousCommad;
        Command deleteCommad;
        Command reportCommad;
        Command reportIncidentCommand;

        public PlateDetailsViewModel(PositionViewModel position, IPlateDetailsHelper helper, IDialogManagerService dialogManagerService)
        {
            this.position = position;
            this.helper = helper;
            this.dialogManagerService = dialogManagerService;

            plate = position.Text;
            // The factory opens a fresh stream each time the image loads.
            Photo = ImageSource.FromStream(() => new MemoryStream(position.Location.ImageSource));
            Map = new Map();
        }

        /// <summary>The plate text in the entry; editing it shows the Save button.</summary>
        public string Plate
        {
            get
            {
                return plate;
            }
            set
            {
                if (plate == value)
                    return;

                plate = value;
                OnPropertyChanged(nameof(Plate));
                IsDirty = true;
            }
        }

        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                isDirty = value;
                OnPropertyChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// Stores the sighting under the edited plate (upper case, as scanned plates are) and
        /// gives the History row the new text. An empty plate is refused with a warning.
        /// </summary>
        public Command SavePlateCommand
        {
            get
            {
                return savePlateCommand ??
                        (savePlateCommand = new Command(async () =>
                {
                    if (string.IsNullOrWhiteSpace(plate))
                    {
                        await dialogManagerService.DisplayAlertAsync("Warning", "Plate is mandatory.", false);
                        return;
                    }

                    var value = plate.Trim().ToUpperInvariant();
                    Resolver.Resolve<PlateDatabase>().MoveLocation(position.Location, value);
                    position.Text = value;
                    foreach (var pin in Map.Pins)
                        pin.Label = value;

                    plate = value;
                    OnPropertyChanged(nameof(Plate));
                    IsDirty = false;
                }));
            }
        }

        /// <summary>The stored crop of the plate.</summary>
        public ImageSource Photo { get; }

        /// <summary>Opens the crop on the full photo page.</summary>
        public Command PhotoCommand
        {
            get
            {
                return photoCommand ??
                        (photoCommand = new Command(async () =>
                {
                    await Resolver.Resolve<INavigation>().PushAsync(new FullPhotoView
                    {
                        BindingContext = new FullPhotoViewModel(position.Location.ImageSource),
                    });
                }));
            }
        }

        /// <summary>True when the whole frame was stored along with the crop.</summary>
        public bool HasFullPhoto => position.Location.FullPhoto != null;

        /// <summary>Opens the whole stored frame on the full photo page.</summary>
        public Command FullPhotoCommand
        {
            get
            {
                return fullPhotoCommand ??
                        (fullPhotoCommand = new Command(async () =>
                {
                    await Resolver.Resolve<INavigation>().PushAsync(new FullPhotoView
                    {
                        BindingContext = new FullPhotoViewModel(position),
                    });
                }));
            }
        }

        /// <summary>The sighting's time in local time.</summary>
        public string Date => position.Location.DateUTC.ToLocalTime().ToString();

        /// <summary>"latitude, longitude" of the sighting.</summary>
        public string Location => string.Format(CultureInfo.InvariantCulture, "{0:0.######}, {1:0.######}", position.Location.Latitude, position.Location.Longitude);

        PlateModeType Mode => (PlateModeType)position.Location.PlateMode;

        /// <summary>Shown when the plate matched the black list or missed the white list.</summary>
        public bool IsPlateModeTypeVisible => Mode != PlateModeType.None;

        public string ModeText
        {
            get
            {
                switch (Mode)
                {
                    case PlateModeType.InBlackList:
                    case PlateModeType.InBlackList | PlateModeType.NotInWhiteList:
                        return "In black list";
                    case PlateModeType.NotInWhiteList:
                        return "Not in white list";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>The map the page shows; CenterMap puts the sighting on it.</summary>
        public Map Map { get; }

        /// <summary>
        /// Centres the map on the sighting and marks it with a pin labelled with the plate. Called
        /// once the page shows this view model.
        /// </summary>
        public void CenterMap()
        {
            var center = new Position(position.Location.Latitude, position.Location.Longitude);
            Map.MoveToRegion(MapSpan.FromCenterAndRadius(center, Distance.FromKilometers(0.5)));
            Map.Pins.Add(new Pin
            {
                Type = PinType.Place,
                Position = center,
                Label = position.Text,
            });
        }

        public Command NextCommad
        {
            get
            {
                return nextCommad ?? (nextCommad = new Command(() => helper.MoveNext(position)));
            }
        }

        public Command PreviousCommad
        {
            get
            {
                return previousCommad ?? (previousCommad = new Command(() => helper.MovePrevious(position)));
            }
        }

        public Command DeleteCommad
        {
            get
            {
                return deleteCommad ?? (deleteCommad = new Command(() => helper.Delete(position)));
            }
        }

        /// <summary>Shares the sighting: a mail draft with plate, time and place, the crop attached.</summary>
        public Command ReportCommad
        {
            get
            {
                return reportCommad ??
                        (reportCommad = new Command(() =>
                {
                    var body = $"Plate: {position.Text}\nDetected on: {Date}\nLocation: {Location}";
                    Resolver.Resolve<IMailService>().OpenEmail(body, position.Location.ImageSource, $"{position.Text}.jpg");
                }));
            }
        }

        /// <summary>Opens the incident report form for this sighting.</summary>
        public Command ReportIncidentCommand
        {
            get
            {
                return reportIncidentCommand ??
                        (reportIncidentCommand = new Command(async () =>
                {
                    await Resolver.Resolve<INavigation>().PushAsync(new ReportFormView
                    {
                        BindingContext = new ReportFormViewModel(position),
                    });
                }));
            }
        }
    }
}
