/*
 * One summary row per user and card type, with CarNum as a car count and three decimal amounts.
 */
namespace Common.Entities.Statistics
{
    /// <summary>
    /// 值班收费分类汇总行（SSJE 实收金额，YSJE 应收金额，XFJM 优惠减免）
    /// </summary>
    public class OnDutyFL
    {
        public string UserName { get; set; }
        public string CardType { get; set; }
        public int CarNum { get; set; }
        public decimal YSJE { get; set; }
        public decimal SSJE { get; set; }
        public decimal XFJM { get; set; }
    }
}
