/*
 * SQLite table row for a file: byte content, purpose type, PuhId, name, optional UTC date and
 * autoincremented Id.
 */
using System;
using SQLite;

namespace Evvatra.Models
{
    public class LprFile
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public byte[] Content { get; set; }
        public int PurposeType { get; set; }
        public string PuhId { get; set; }
        public DateTime? DateUtc { get; set; }
        public string Name { get; set; }
    }
}
