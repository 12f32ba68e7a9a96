namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 日期类型
    /// </summary>
    public enum EnumParkingFeeDayType
    {
        /// <summary>
        /// 不区分
        /// </summary>
        None,
        /// <summary>
        /// 工作日
        /// </summary>
        Workday,
        /// <summary>
        /// 非工作日(周末、节假日)
        /// </summary>
        NotWorkday
    }

    /// <summary>
    /// 时段计费方式
    /// </summary>
    public enum EnumParkingFeeDuringCalcMode
    {
        /// <summary>
        /// 重新计算:先按最小时段阶梯,超出部分按间隔计费
        /// </summary>
        ReCalc,
        /// <summary>
        /// 按间隔计费,不用最小时段阶梯
        /// </summary>
        PerCostMode
    }
}
