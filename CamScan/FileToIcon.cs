using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace VelraDex
{
    /// <summary>
    /// Thumbnail of the file at the bound path, made by PathToIcon and kept per path until
    /// ClearInstanceCacheStatic drops it (after the file changed).
    /// </summary>
    public class FileToIcon : IValueConverter
    {
        private static Dictionary<string, object> _iconCache = new Dictionary<string, object>();
        private static IMultiValueConverter _pathToIcon = new PathToIcon();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string path = value.ToString();
            object icon;
            if (!_iconCache.TryGetValue(path, out icon))
            {
                icon = _pathToIcon.Convert(new object[] { path }, targetType, parameter, culture);
                _iconCache[path] = icon;
            }
            return icon;
        }

        /// <summary>
        /// One way only: the thumbnail never writes back to the path.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        public static void ClearInstanceCacheStatic(string path)
        {
            _iconCache.Remove(path);
        }
    }
}
