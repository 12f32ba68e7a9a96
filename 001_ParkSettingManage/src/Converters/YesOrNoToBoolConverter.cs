/*
 * Converts a YesOrNo value to a bool for one-way bindings.
 */
using System;
using System.Windows.Data;
using Common.Entities;

namespace ParkSettingManage.Converters
{
    public class YesOrNoToBoolConverter : IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // Only YesOrNo.Y gives true and every other member gives false. The value must be a
            // boxed YesOrNo, or the unboxing cast throws.
            return ((YesOrNo)value == YesOrNo.Y ? 1 : 0) != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

}
