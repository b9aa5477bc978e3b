/*
 * Turns a tapped-item event argument into the item it carries, so a binding receives the item
 * itself; converting back always returns null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Dortanex.Converters
{
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var item = value as ItemTappedEventArgs;
            return item.Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
