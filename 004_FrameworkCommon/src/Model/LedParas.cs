using System;
using Common.Core;
using Common.Entities;
using Common.Utilities.Helpers;

namespace Framework.Common.Model
{
    /// <summary>
    /// 动态字符替换参数
    /// Display属性中，需要动态替换的字符格式为 {0},{1} ....
    /// LCD1:{0} 车位：{1}/{2}      
    /// LCD1:已收费    
    /// LCD1:月租车       
    /// LCD1:{0}到期        
    ///
    /// LCD2:{1}   欢迎光临    
    /// LCD2:{0}
    /// LCD2:请自觉上月租车道  请凭卡自助出场 羊城通支付优惠2信用积分10分
    /// </summary>
    public class LedParas
    {
        /// <summary>
        /// 车道名 参数{0}
        /// </summary>
        public string GateName { get; set; }

        /// <summary>
        /// 月租车类型名 参数{1}
        /// </summary>
        public string CardTypeName { get; set; }

        /// <summary>
        /// 车牌号 参数{2}
        /// </summary>
        public string Plate_No { get; set; }

        /// <summary>
        /// 到期时间 参数{3]
        /// </summary>
        public DateTime? ExpireDate { get; set; }

        /// <summary>
        /// 剩余天数=到期时间-现在时间  参数{4}
        /// </summary>
        public int RemainingDay
        {
            // Gives 0 when no expiry date is set. Days truncates toward zero, so 1.9 days left
            // gives 1 and 0.5 days overdue gives 0.
            get
            {
                int time = 0;
                if (ExpireDate.HasValue && ExpireDate.HasValue)
                    time = (ExpireDate.Value - DateTime.Now).Days;
                return time;
            }
        }

        /// <summary>
        /// 固定消息 参数{5}
        /// </summary>
        public string FixMsg { get; set; }

        /// <summary>
        /// 固定消息2 参数{6}
        /// </summary>
        public string FixMsg2 { get; set; }

        /// <summary>
        /// 固定消息 参数{7}
        /// </summary>
        public string FixMsg3 { get; set; }
        /// <summary>
        /// 固定消息 参数{8}
        /// </summary>
        public string FixMsg4 { get; set; }

        /// <summary>
        /// 已缴费用 参数{9}
        /// </summary>
        public decimal? PayAmount { get; set; }

        /// <summary>
        /// 支付1余额参数{10}
        /// </summary>
        public decimal? BalanceAmount { get; set; }

        /// <summary>
        /// 剩余车位{11}
        /// </summary>
        public string ParkingSpace { get; set; }

        /// <summary>
        /// 总车位{12}
        /// </summary>
        public string TotalParkingSpace { get; set; }


        /// <summary>
        /// 停车时长{13} 格式：n天nn小时nn分
        /// </summary>
        public string SLong
        {
            get
            {
                string stimespan = "";
                // A stay of a day or more is shown with days, hours and minutes, and seconds are
                // dropped. For example, 1d2h3m4s gives "1天2时3分"; 2h3m4s gives "2时3分4秒".
                if (SLongTimeSpan.Days > 0)
                {
                    stimespan = SLongTimeSpan.Days.ToString() + LanguagerManager.GetLngValue("ln_ctr_days", "天") + SLongTimeSpan.Hours.ToString() + LanguagerManager.GetLngValue("ln_ctr_hours", "时") + SLongTimeSpan.Minutes.ToString() + LanguagerManager.GetLngValue("ln_ctr_mintues", "分");
                }
                else
                {
                    stimespan = SLongTimeSpan.Hours.ToString() + LanguagerManager.GetLngValue("ln_ctr_hours", "时") + SLongTimeSpan.Minutes.ToString() + LanguagerManager.GetLngValue("ln_ctr_mintues", "分") + SLongTimeSpan.Seconds.ToString() + LanguagerManager.GetLngValue("ln_ctr_seconds", "秒");
                }
                return stimespan;
            }
        }

        /// <summary>
        /// 停车时间对象
        /// </summary>
        public TimeSpan SLongTimeSpan { get; set; }


        /// <summary>
        /// 当前车位剩余数量
        /// </summary>
        public int InParkingCarNum { get; set; }
        /// <summary>
        /// 最近出场车辆
        /// </summary>
        public string NearestCar { get; set; }

        /// <summary>
        /// 欠费
        /// </summary>
        public decimal? OweFee { get; set; }
        /// <summary>
        /// 入场时间
        /// </summary>
        public string EnterTime { get; set; }
        /// <summary>
        /// 出场时间
        /// </summary>
        public string OutTime { get; set; }

    }
}
