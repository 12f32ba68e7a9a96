/*
 * A one-way binding converter that shows the description of a ParkDerate's DerateType; ConvertBack
 * is not supported.
 */
using System;
using System.Windows.Data;
using Common.Entities;
using Common.Utilities.Helpers;

namespace ParkSettingManage.Converters
{
    /// <summary>
    /// 减免记录的优惠类型：券所属优免规则（ParkDerate）的 DerateType 说明文字
    /// </summary>
    public class DerateTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a ParkDerate, null included, shows as empty text rather than
            // throwing.
            ParkDerate derate = value as ParkDerate;
            return derate == null ? "" : EnumHelper.GetDescription(derate.DerateType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
