/*
 * Negates a bool both ways; any value that is not a bool, null included, counts as false and comes
 * back as true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Evvatra.Converters
{
    /// <summary>true to false and back, both ways.</summary>
    public class BoolToOppositeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}
