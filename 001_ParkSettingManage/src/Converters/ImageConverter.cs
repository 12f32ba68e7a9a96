/*
 * Turns a stored relative image path into a bitmap for WPF bindings by resolving it under the
 * park's image folder. The conversion works one way only.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Framework.Utils.Helpers;
using ParkSetting.Common;

namespace ParkSettingManage.Converters
{
    public class ImageConverter : IValueConverter
    {
        #region IValueConverter 成员
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string path = (string)value;
            // Null or empty paths yield an empty string instead of a bitmap.
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }
            return GetContrastsImage(path);


        }

        private BitmapSource GetContrastsImage(string path)
        {

            try
            {
                // A leading backslash is dropped because Path.Combine returns a rooted second
                // argument unchanged, which would discard ImagePath; e.g. "\a\b.jpg" resolves to
                // ImagePath\a\b.jpg.
                if (path.StartsWith("\\"))
                {
                    path = path.Substring(1);
                }
                string newFileName = Path.Combine(ShareData.Parkinfo.ImagePath, path.Replace("\\", "\\"));
                if (File.Exists(newFileName))
                {
                    return ImageHelper.LoadBitmapByFileName(newFileName);
                }
            
            }
            catch (Exception)
            {
            }

            // Reached when the file is missing or any step throws, so the binding receives null.
            return null;

        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
