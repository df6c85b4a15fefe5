/*
 * Value converters for XAML bindings: a hex string to Color, a file name to ImageSource, and
 * boolean negation. The first two convert only from source to target and throw
 * NotImplementedException on ConvertBack. The boolean converter negates in both directions, so it
 * also works on two-way bindings.
 */
using System;
using Gardaria.GarbeVex.Localization;
using Xamarin.Forms;
using Dictionary.Localization;

namespace Gardaria.GarbeVex.Pages
{
    public class StringToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // Null or empty values are returned unchanged, without conversion.
                if (!string.IsNullOrEmpty(value.ToString ()))
                {
                    // Parses a hex string such as GlobalIndex.StringColor "#404040" into a Color.
                    return Color.FromHex (value.ToString ());
                }
				return value;
            }
			return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class StringToFileImageSourceConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var stringValue = (string)value;

            if (!string.IsNullOrEmpty(stringValue))
                return ImageSource.FromFile(stringValue);

            // Null or empty input gives no image source.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Negating in both directions means a two-way binding through this converter returns
            // to its original value.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
