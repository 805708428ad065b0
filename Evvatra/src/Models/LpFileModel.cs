/*
 * Holds a file's text content, purpose type, PuhId, name and an optional UTC date.
 */
using System;

namespace Evvatra.Models
{
    public class LpFileModel
    {
        public string Content { get; set; }
        public int PurposeType { get; set; }
        public string PuhId { get; set; }
        public string Name { get; set; }
        public DateTime? DateUtc { get; set; }
    }
}
