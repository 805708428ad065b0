/*
 * SQLite table row for an indexed plate Value whose Locations link back through Location.PlateId.
 */
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvatra.Models
{
    public class Plate
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        [Indexed]
        public string Value { get; set; }

        [OneToMany]
        public List<Location> Locations { get; set; }

    }
}
