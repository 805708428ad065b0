/*
 * Collects an incident report for one sighting and turns it into a mail draft. The constructor
 * reads the reporter's name from ISettings and fixes both dates. Among the form properties, only
 * ReportedBy raises change notifications. Both commands are built lazily on the first get and then
 * reused. Sending saves the settings before it builds the body and calls the mail service.
 */
using System;
using System.Globalization;
using System.Text;
using Xamarin.Forms;
using Evvatra.Infrastructure;
using Evvatra.Interfaces;
using XLabs.Ioc;

namespace Evvatra.ViewModels
{
    /// <summary>
    /// The incident report for one sighting: the typed fields are sent as a mail draft with the
    /// plate's photo attached. The reporter's name is kept in the settings.
    /// </summary>
    public class ReportFormViewModel : BaseViewModel
    {
        readonly PositionViewModel position;
        readonly ISettings settings;

        string reportedBy;

        Command locationLinkCommand;
        Command sendCommand;

        public ReportFormViewModel(PositionViewModel position)
        {
            this.position = position;
            // ISettings must be resolvable when the form is built, because ReporterName is read
            // from it straight away.
            settings = Resolver.Resolve<ISettings>();

            reportedBy = settings.ReporterName;
            // The date is taken once, in local time and in the current culture's short date
            // format, so it does not advance if the form stays open past midnight.
            CurrentDate = DateTime.Now.ToShortDateString();
            // DateUTC is shifted to the device's local time and formatted with the current
            // culture's default date-and-time pattern.
            IncidentDate = position.Location.DateUTC.ToLocalTime().ToString();
        }

        /// <summary>Written to settings.ReporterName as it is typed; SendCommand saves the settings.</summary>
        public string ReportedBy
        {
            get
            {
                return reportedBy;
            }
            set
            {
                reportedBy = value;
                settings.ReporterName = value;
                OnPropertyChanged(nameof(ReportedBy));
            }
        }

        /// <summary>
        /// These properties raise no change notification, so a value set from code will not refresh
        /// the form. They are only read when the mail body is built.
        /// </summary>
        public string PolicyNo { get; set; }
        public string IncidentNo { get; set; }
        public string CurrentDate { get; }
        public string IncidentType { get; set; }

        /// <summary>The sighting's time in local time.</summary>
        public string IncidentDate { get; }

        public string InfoParty1 { get; set; }
        public string InfoParty2 { get; set; }
        public string InfoParty3 { get; set; }
        public string InfoWitness1 { get; set; }
        public string InfoWitness2 { get; set; }
        public string InfoWitness3 { get; set; }
        public string Description { get; set; }
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// The invariant culture keeps '.' as the decimal separator on any locale. The 0.######
        /// format rounds to six decimals and drops trailing zeros, so 48.85 stays "48.85" and
        /// 2.2945123 becomes "2.294512".
        /// </summary>
        string Coordinates => string.Format(CultureInfo.InvariantCulture, "{0:0.######}, {1:0.######}", position.Location.Latitude, position.Location.Longitude);

        /// <summary>
        /// The coordinates are written at full precision and in the invariant culture, so a locale
        /// that uses a decimal comma cannot break the query string.
        /// </summary>
        string LocationLink => string.Format(CultureInfo.InvariantCulture, "https://www.openstreetmap.org/?mlat={0}&mlon={1}&zoom=17", position.Location.Latitude, position.Location.Longitude);

        /// <summary>Opens the sighting's position on a web map.</summary>
        public Command LocationLinkCommand
        {
            get
            {
                return locationLinkCommand ??
                        (locationLinkCommand = new Command(() =>
                {
                    Device.OpenUri(new Uri(LocationLink));
                }));
            }
        }

        /// <summary>
        /// Saves the reporter's name, then opens a mail draft holding the plate and every field,
        /// with the plate's photo attached.
        /// </summary>
        public Command SendCommand
        {
            get
            {
                return sendCommand ??
                        (sendCommand = new Command(async () =>
                {
                    // This is awaited first, so the reporter's name is stored before the mail
                    // service is called.
                    await settings.SaveSettings();

                    // Empty fields still produce their label lines, for example "Witness: " with
                    // nothing after it. A null Description or AdditionalInfo appends only a line
                    // break.
                    var body = new StringBuilder()
                        .AppendLine("GENERAL INFORMATION")
                        .AppendLine($"Reported By: {ReportedBy}")
                        .AppendLine($"Policy Number: {PolicyNo}")
                        .AppendLine($"Incident Number: {IncidentNo}")
                        .AppendLine($"Date of Report: {CurrentDate}")
                        .AppendLine()
                        .AppendLine("INCIDENT INFORMATION")
                        .AppendLine($"Plate: {position.Text}")
                        .AppendLine($"Incident Type: {IncidentType}")
                        .AppendLine($"Time of Incident: {IncidentDate}")
                        .AppendLine($"Incident Coordinates: {Coordinates} {LocationLink}")
                        .AppendLine($"Party Involved: {InfoParty1}")
                        .AppendLine($"Party Involved: {InfoParty2}")
                        .AppendLine($"Party Involved: {InfoParty3}")
                        .AppendLine($"Witness: {InfoWitness1}")
                        .AppendLine($"Witness: {InfoWitness2}")
                        .AppendLine($"Witness: {InfoWitness3}")
                        .AppendLine()
                        .AppendLine("INCIDENT DESCRIPTION")
                        .AppendLine(Description)
                        .AppendLine()
                        .AppendLine("ADDITIONAL INFORMATION")
                        .AppendLine(AdditionalInfo)
                        .ToString();

                    // The attachment is named after the plate text as it stands, so the plate
                    // AB123 gives AB123.jpg.
                    Resolver.Resolve<IMailService>().OpenEmail(body, position.Location.ImageSource, $"{position.Text}.jpg");
                }));
            }
        }
    }
}
