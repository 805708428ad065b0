/*
 * Wraps one stored Location as a bindable History row. The plate text and the selection flag raise
 * change notifications when they are set, while the date is read straight from the Location.
 */
using System;
using Evvatra.Infrastructure;
using Evvatra.Models;

namespace Evvatra.ViewModels
{
    /// <summary>One History row: one stored sighting (Location) of a plate.</summary>
    public class PositionViewModel : BaseViewModel
    {
        string text;
        bool isSelected;

        public PositionViewModel(Location location, string plate)
        {
            Location = location;
            text = plate;
        }

        public Location Location { get; }

        public string Text
        {
            get => text;
            set
            {
                text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        /// <summary>
        /// No change notification is raised for this property, because it only follows Location,
        /// which is fixed when the row is built.
        /// </summary>
        public DateTime DateUTC => Location.DateUTC;

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
