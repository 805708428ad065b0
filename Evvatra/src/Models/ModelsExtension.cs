/*
 * Copies a Location's date, image and coordinates into a new Location; other fields keep defaults.
 */
namespace Evvatra.Models
{
    public static class ModelsExtension
    {
        public static Location Clone(this Location location)
        {
            // ImageSource shares the same array with the source.
            return new Location
            {
                DateUTC = location.DateUTC,
                ImageSource = location.ImageSource,
                Latitude = location.Latitude,
                Longitude = location.Longitude
            };
        }
    }
}
