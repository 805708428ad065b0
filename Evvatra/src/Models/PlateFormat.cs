/*
 * Wraps a single Regex pattern string.
 */
namespace Evvatra.Models
{
    public class PlateFormat
    {
        public string Regex { get; set; }
    }
}
