using System;
using System.Globalization;
using System.Windows.Data;

namespace WeldeTia.Converters
{
    /// <summary>
    /// Groups the farms overview by a farm's Cislo: numbers starting with "L" are hatcheries
    /// (Liahne), all others farms (Chovy), the same rule as IsLiahen.
    /// </summary>
    public class PrehladFariemGroupsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString().StartsWith("L") ? "Liahne" : "Chovy";
        }

        /// <summary>
        /// A group name cannot be turned back into a farm number.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
