/*
 * A one-way binding converter from the numeric coupon status to its display text; ConvertBack is
 * not supported.
 */
using System;
using System.Windows.Data;

namespace ParkSettingManage.Converters
{
    /// <summary>
    /// 优免券状态（ParkCarDerate.Status）：0 可用，1 申请使用，2 已使用，与减免记录的状态筛选一致
    /// </summary>
    public class DerateStatusConverter : IValueConverter
    {
        private static readonly string[] Names = { "可用", "申请使用", "已使用" };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-int values, such as null, long or text, become -1. They show empty text, as does
            // any number outside 0–2. For example, 1 gives 申请使用 and 3 gives "".
            int status = value is int ? (int)value : -1;
            return status >= 0 && status < Names.Length ? Names[status] : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
