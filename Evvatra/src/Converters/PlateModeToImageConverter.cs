using System;
using System.Globalization;
using Xamarin.Forms;
using Evvatra.Infrastructure;

namespace Evvatra.Converters
{
    /// <summary>A stored PlateMode to the image of its PlateModeType; none for a plain sighting.</summary>
    public class PlateModeToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not an int, such as null, is treated as PlateModeType.None and gets
            // no image.
            switch (value is int mode ? (PlateModeType)mode : PlateModeType.None)
            {
                case PlateModeType.InBlackList:
                // A plate that is both black-listed and outside the white list shows the black
                // list image: that flag wins.
                case PlateModeType.InBlackList | PlateModeType.NotInWhiteList:
                    return ImageSource.FromFile("blacklist.png");
                case PlateModeType.NotInWhiteList:
                    return ImageSource.FromFile("whitelist.png");
                default:
                    return null;
            }
        }

        /// <summary>
        /// One-way only; a binding that writes back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
