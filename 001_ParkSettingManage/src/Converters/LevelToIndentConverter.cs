/*
 * Maps a tree level number to a left margin so that nested items indent. Converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Common.Entities;
using Common.Entities.Enum;
using Common.Utilities.Helpers;
using Framework.Utils;
using ParkSetting.Common;

namespace ParkSettingManage.Converters
{
    public class LevelToIndentConverter : IValueConverter
    {
        #region 属性

        private const double c_IndentSize = 19.0d;

        #endregion

        public object Convert(object o, Type type, object parameter,
                              CultureInfo culture)
        {
            // The value must be a boxed int. Each level adds 19 units, so level 2 gives a left
            // margin of 38 and level 0 gives none.
            return new Thickness((int)o * c_IndentSize, 0, 0, 0);
        }

        public object ConvertBack(object o, Type type, object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

}
