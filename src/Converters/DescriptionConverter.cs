using System;
using System.Globalization;
using System.Windows.Data;
using WeldeTia.Interfaces;

namespace WeldeTia.Converters
{
    /// <summary>
    /// Shows a code-list value (druh, kategória, charakter) by its Description attribute.
    /// </summary>
    public class DescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as IDruhKatChar)?.GetDescription();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
