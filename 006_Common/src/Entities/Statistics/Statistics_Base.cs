/*
 * Abstract base holding the counters and amounts shared by Statistics_ChangeShift and
 * Statistics_Gather, which add only their own IDs, names and times. Every member is an
 * auto-property with no logic, so a new instance is an all-zero report until filled.
 */
namespace Common.Entities.Statistics
{
    /// <summary>
    /// 收费统计的计数与金额（交接班与日/月报表共用）
    /// </summary>
    public abstract class Statistics_Base
    {
        // 进出场次数
        public int Entrance_Count { get; set; }
        public int Exit_Count { get; set; }

        // 入场车辆类别：贵宾/储值/月卡/临时/其他
        public int VIPCard { get; set; }
        public int StordCard { get; set; }
        public int MonthCard { get; set; }
        public int TempCard { get; set; }
        /// <summary>
        /// JobCard is the fifth count and pairs with the 其他 category listed above.
        /// </summary>
        public int JobCard { get; set; }

        // 放行方式：正常/收费/免费/异常
        public int ReleaseType_Normal { get; set; }
        public int ReleaseType_Charge { get; set; }
        public int ReleaseType_Free { get; set; }
        /// <summary>
        /// ReleaseType_Catch pairs with the 异常 release category.
        /// </summary>
        public int ReleaseType_Catch { get; set; }
        public decimal Receivable_Amount { get; set; }
        public decimal Real_Amount { get; set; }
        public decimal Diff_Amount { get; set; }
        public decimal Discount_Amount { get; set; }
        public int Discount_Count { get; set; }
        /// <summary>
        /// Most payment channels have an amount and a matching count, and the OnLine prefix splits
        /// off the online figures of the same channel.
        /// </summary>
        public decimal Cash_Amount { get; set; }
        public decimal CashDiscount_Amount { get; set; }
        public int Cash_Count { get; set; }
        public int CashDiscount_Count { get; set; }
        public decimal OnLine_Amount { get; set; }
        public decimal OnLineDiscount_Amount { get; set; }
        public int OnLine_Count { get; set; }
        public int OnLineDiscount_Count { get; set; }
        public decimal Temp_Amount { get; set; }
        public decimal OnLineTemp_Amount { get; set; }
        public int Temp_Count { get; set; }
        public int OnLineTemp_Count { get; set; }
        public decimal MonthCardExtend_Amount { get; set; }
        public decimal OnLineMonthCardExtend_Amount { get; set; }
        public int MonthCardExtend_Count { get; set; }
        public int OnLineMonthCardExtend_Count { get; set; }
        /// <summary>
        /// VIPExtend_Count has no matching amount field.
        /// </summary>
        public int VIPExtend_Count { get; set; }
        public decimal StordCard_Amount { get; set; }
        /// <summary>
        /// StordCard_CashAmount has no count of its own, unlike StordCard_Amount,
        /// StordCardRecharge_Amount and OnLineStordCard_Amount.
        /// </summary>
        public decimal StordCard_CashAmount { get; set; }
        public decimal StordCardRecharge_Amount { get; set; }
        public decimal OnLineStordCard_Amount { get; set; }
        public int StordCard_Count { get; set; }
        public int StordCardRecharge_Count { get; set; }
        public int OnLineStordCard_Count { get; set; }
    }
}
