/*
 * Defines the rule pieces for one time-of-day window. ParkingFeeRuleSubDuring is a single minimum
 * tier: a covered length in seconds and its fee. ParkingFeeRuleDuring is a window with tiers in
 * MinRules, an optional day type and a per-step charge (PerTime seconds for PerCost). DuringCalc
 * reads the tiers first and applies the per-step charge to whatever they leave. AreaCalcFee uses
 * Direct, DuringBegin, DuringEnd and Duration to find where each window ends. Window bounds are
 * kept as strings so configuration can set them, and they are parsed on every read.
 */
using System;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 停车费子时段规则，如停车5元/15分，10元/1小时，15元/2小时
    /// </summary>
    public class ParkingFeeRuleSubDuring
    {
        public ParkingFeeRuleSubDuring()
        { }
        public ParkingFeeRuleSubDuring(int durationSeconds, float fee)
        {
            this.DurationSeconds = durationSeconds;
            this.Fee = fee;
        }
        public ParkingFeeRuleSubDuring(TimeSpan duration, float fee)
        {
            // Convert.ToInt32 rounds a fractional TotalSeconds to the nearest whole second, with
            // ties going to even. It throws OverflowException for spans beyond the int range.
            this.DurationSeconds = Convert.ToInt32(duration.TotalSeconds);
            this.Fee = fee;
        }

        #region 属性
        /// <summary>
        /// 持续时长
        /// </summary>
        public int DurationSeconds { get; set; }
        /// <summary>
        /// 持续时长
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                return new TimeSpan(0, 0, this.DurationSeconds);
            }
        }
        /// <summary>
        /// 费用
        /// </summary>
        public float Fee { get; set; }
        #endregion
    }

    /// <summary>
    /// 停车的时段计费规则，如00:00:00-08:00:00 白天时段
    /// </summary>
    public class ParkingFeeRuleDuring : ParkingFeeRuleBase<ParkingFeeRuleSubDuring>
    {
        private EnumParkingFeeDayType m_DayType;
        #region 构造函数
        public ParkingFeeRuleDuring()
            : this(string.Empty) { }

        public ParkingFeeRuleDuring(string duringName)
            : this(duringName, EnumParkingFeeDayType.None)
        {
        }
        /// <summary>
        /// When begin and end are both 00:00:00, Direct is 0, which Duration treats as a full
        /// 86400-second window.
        /// </summary>
        public ParkingFeeRuleDuring(string duringName, EnumParkingFeeDayType dayType)
            : this(duringName, dayType,TimeSpan.Parse("00:00:00"),TimeSpan.Parse("00:00:00"))
        {
        }

        public ParkingFeeRuleDuring(string duringName, EnumParkingFeeDayType dayType, TimeSpan duringBegin,TimeSpan duringEnd)
            : base(duringName)
        {
            m_DayType = dayType;
            // TimeSpan.ToString gives the constant format, e.g. 08:00:00, which DuringBegin and
            // DuringEnd read back with TimeSpan.Parse. A malformed configured string throws
            // FormatException only when those properties are read.
            this.sDuringBegin = duringBegin.ToString();
            this.sDuringEnd = duringEnd.ToString();
        }
        #endregion

        #region 属性
        public EnumParkingFeeDayType DayType
        {
            get { return m_DayType; }
            set { m_DayType = value; }
        }

        /// <summary>
        /// 计费开始时间,配置文件
        /// </summary>
        public TimeSpan DuringBegin
        {
            get
            {
                return TimeSpan.Parse(this.sDuringBegin);
            }
        }
        /// <summary>
        /// 配置文件配置起始时间
        /// </summary>
        public string sDuringBegin { get; set; }

        /// <summary>
        /// 计量结束时间
        /// </summary>
        public TimeSpan DuringEnd
        {
            get
            {
                return TimeSpan.Parse(this.sDuringEnd);
            }
        }
        /// <summary>
        /// 配置文件配置结束时间
        /// </summary>
        public string sDuringEnd { get; set; }
        /// <summary>
        /// 时间计量方向
        /// </summary>
        public int Direct
        {
            get
            {
                // CompareTo yields 1 for a window inside one day, -1 for one that crosses
                // midnight, and 0 when begin equals end.
                return this.DuringEnd.CompareTo(this.DuringBegin);
            }
        }
        /// <summary>
        /// 计费计量时差
        /// </summary>
        public int Duration
        {
            get
            {
                //时长范围,24小时
                int durationRange = ParkingConst.DAYSECENDS;
                //需考虑到时间方向
                if (Direct > 0)
                {
                    //计费时段,按开始时间至结束时间计费
                    durationRange = Convert.ToInt32((DuringEnd - DuringBegin).TotalSeconds);
                }
                else if (Direct < 0)
                {
                    //计数时段,按划过零点计算
                    //最大值为，按开始时长减去结束时长余一天的秒数,再用一天的秒数去减
                    durationRange = Convert.ToInt32((DuringBegin - DuringEnd).TotalSeconds) % ParkingConst.DAYSECENDS;
                    // Example for a window from 20:00:00 to 08:00:00: begin minus end is 43200
                    // seconds, 43200 % 86400 is 43200, and 86400 - 43200 leaves 43200, the twelve
                    // hours through midnight. A 22:00 to 06:00 window gives 86400 - 57600 = 28800.
                    durationRange = ParkingConst.DAYSECENDS - durationRange;
                }

                // For bounds within one day, the result lies between 1 and 86400, and DuringCalc
                // rejects any slice longer than this.
                return durationRange;
            }
        }

        /// <summary>
        /// 多少时间计费一段
        /// </summary>
        public int PerTime { get; set; }
        /// <summary>
        /// 每多少时间计费金额
        /// </summary>
        public float PerCost { get; set; }
        #endregion
    }
}
