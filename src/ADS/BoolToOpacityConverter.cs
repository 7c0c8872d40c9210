using System;
using System.Globalization;
using Xamarin.Forms;

namespace Ads
{
    // An enabled item is shown whole, a disabled one faded.
    public class BoolToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? 1.0 : 0.3;
        }
    }
}
