/*
 * Builds the result tree of a fee calculation. A ParkingFeeResult holds one ParkingFeeResultDay
 * per day slice, each day holds one ParkingFeeResultArea per area segment, and each area holds one
 * ParkingFeeResultDuring per time-of-day window. Every node gets its name and calculated range
 * from the shared base, and the calculators fill in its fee and remaining duration as they walk
 * the same levels. Only the top node overrides CalcFee to sum its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 停车的时段计费结果
    /// </summary>
    [Serializable]
    public class ParkingFeeResultDuring:ParkingFeeResultBase
    {
        public ParkingFeeResultDuring()
        {
        }
        public ParkingFeeResultDuring(string duringName)
            : this(duringName, new DateTimeRange())
        { }
        public ParkingFeeResultDuring(string duringName,DateTimeRange calcDateTimeRange)
            : base(duringName,calcDateTimeRange)
        { }
    }

    /// <summary>
    /// 停车区间计费结果
    /// </summary>
    [Serializable]
    public class ParkingFeeResultArea : ParkingFeeResultBase
    {
        #region 字段
        /// <summary>
        /// Filled by AreaCalcFee in window order, with one entry per window even when that window's
        /// fee is zero.
        /// </summary>
        private List<ParkingFeeResultDuring> m_DuringResults;
        #endregion
        #region 构造函数
        /// <summary>
        /// The parameterless constructor leaves DuringResults null; only the named constructors
        /// create the list.
        /// </summary>
        public ParkingFeeResultArea()
        { }
        public ParkingFeeResultArea(string areaName)
            : this(areaName, new DateTimeRange())
        { }
        public ParkingFeeResultArea(string areaName, DateTimeRange calcDateTimeRange)
            : base(areaName,calcDateTimeRange)
        {
            m_DuringResults = new List<ParkingFeeResultDuring>();
        }
        #endregion
        #region 属性
        public List<ParkingFeeResultDuring> DuringResults
        {
            get { return m_DuringResults; }
            set { m_DuringResults = value; }
        }
        #endregion
    }
    /// <summary>
    /// 停车每天计费结果
    /// </summary>
    [Serializable]
    public class ParkingFeeResultDay:ParkingFeeResultBase
    {
        #region 字段定义
        /// <summary>
        /// Filled by CarTypeCalcFee with one entry per area segment of the day, in segment order.
        /// </summary>
        private List<ParkingFeeResultArea> m_AreaResults;
        #endregion
        #region 构造函数
        /// <summary>
        /// As at the other levels, the parameterless constructor leaves AreaResults null.
        /// </summary>
        public ParkingFeeResultDay()
        { }
        public ParkingFeeResultDay(string dayName)
            : this(dayName, new DateTimeRange())
        { }
        /// <summary>
        /// CarTypeCalcFee uses this constructor, so day results carry an empty name and only their
        /// range.
        /// </summary>
        public ParkingFeeResultDay(DateTimeRange calcDateTimeRange)
            : this(string.Empty, calcDateTimeRange)
        { }
        public ParkingFeeResultDay(string dayName, DateTimeRange calcDateTimeRange)
            :base(dayName,calcDateTimeRange)
        {
            m_AreaResults = new List<ParkingFeeResultArea>();
        }
        
        #endregion
        #region 属性
        public List<ParkingFeeResultArea> AreaResults
        {
            get { return m_AreaResults; }
            set { m_AreaResults = value; }
        }
        #endregion
    }
    /// <summary>
    /// 停车计费结果
    /// </summary>
    [Serializable]
    public class ParkingFeeResult:ParkingFeeResultBase
    {
        #region 字段定义
        /// <summary>
        /// The calculators add one entry per day slice; without borrowing, a 50-hour stay in the
        /// day-first path gives slices of 24, 24 and 2 hours.
        /// </summary>
        private List<ParkingFeeResultDay> m_DayResults;
        #endregion
        #region 构造函数
        public ParkingFeeResult()
        { }
        public ParkingFeeResult(string carTypeName,string ruleID)
            : this(carTypeName, ruleID, new DateTimeRange())
        { }
        /// <summary>
        /// carTypeName becomes the result name, and RuleID records which rule was applied.
        /// </summary>
        public ParkingFeeResult(string carTypeName, string ruleID,DateTimeRange calcDateTimeRange)
            : base(carTypeName,calcDateTimeRange)
        {
            this.RuleID = ruleID;
            m_DayResults = new List<ParkingFeeResultDay>();
        }
        #endregion
        #region 属性
        public string RuleID { get; set; }
        public List<ParkingFeeResultDay> DayResults
        {
            get { return m_DayResults; }
            set { m_DayResults = value; }
        }

        /// <summary>
        /// Each read sums the day results, so a result with no days reports 0 whatever value was
        /// assigned to CalcFee.
        /// </summary>
        public override float CalcFee
        {
            get
            {
                return m_DayResults.Count <= 0 ? 0 : m_DayResults.Sum(d => d.CalcFee);
            }
        }
        #endregion
    }
}
