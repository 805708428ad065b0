/*
 * SQLite table row holding image bytes, coordinates, a UTC date, PlateMode and User, linked to one
 * Plate.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvatra.Models
{
    public class Location
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public byte[] ImageSource { get; set; }
        public byte[] FullPhoto { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public DateTime DateUTC { get; set; }
        public int PlateMode { get; set; }

        /// <summary>
        /// Holds Plate.ID, which SQLiteNetExtensions uses to load Plate.Locations.
        /// </summary>
        [ForeignKey(typeof(Plate))]
        public int PlateId { get; set; }
        public string User { get; set; }
    }
}
