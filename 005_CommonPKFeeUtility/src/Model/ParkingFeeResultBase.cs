/*
 * Fields shared by fee results at every level (car type, day, area or period): the name, the range
 * priced, the amount and the prepaid seconds not yet used. CalcFee is virtual, so a derived result
 * can override how the amount is produced.
 */
using System;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 计费结果基类
    /// </summary>
    [Serializable]
    public class ParkingFeeResultBase
    {
        public ParkingFeeResultBase()
        { }
        public ParkingFeeResultBase(string name, DateTimeRange calcDateTimeRange)
        {
            this.Name = name;
            this.CalcDateTimeRange = calcDateTimeRange;
        }
        /// <summary>
        /// 名称(车类、天、区域或时段)
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 计费金额
        /// </summary>
        public virtual float CalcFee { get; set; }
        /// <summary>
        /// 已付费未用完的秒数
        /// </summary>
        public int RemainDuration { get; set; }
        /// <summary>
        /// 计费的时间范围
        /// </summary>
        public DateTimeRange CalcDateTimeRange { get; set; }
    }
}
