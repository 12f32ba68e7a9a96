/*
 * Shared constants: a 1970-01-01 default timestamp and the 86400 seconds of a day, the longest
 * span a fee step may cover.
 */
using System;
namespace Common.PKFeeUtility.Model
{
    public class ParkingConst
    {
        /// <summary>
        /// 默认时间起始值
        /// </summary>
        public static DateTime DATETIMEDEFAULT=new DateTime(1970, 1, 1, 0, 0, 0, 0);
        /// <summary>
        /// 一天的秒数
        /// </summary>
        public const int DAYSECENDS = 86400;
    }
}
