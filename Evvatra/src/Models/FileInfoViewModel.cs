/*
 * Holds a file's name and a UTC date.
 */
using System;

namespace Evvatra.Models
{
    public class FileInfoViewModel
    {
        public string Name { get; set; }
        public DateTime DateUtc { get; set; }
    }
}
