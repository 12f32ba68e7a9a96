/*
 * Payment methods numbered 0 to 9; members 0 to 7 carry a Description attribute, while 折扣 (8) and
 * 远程扣费 (9) have none, so code that reads the attribute gets nothing for them.
 */
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 订单支付方式
    /// </summary>
    public enum OrderPayWay
    {
        [Description("无")]
        NO = 0,
        [Description("现金支付")]
        PayCash = 1,
        [Description("支付宝")]
        PayAlipay = 2,
        [Description("微信")]
        PayWechat = 3,
        [Description("银行卡")]
        PayBank = 4,
        [Description("银联")]
        PayUnion = 5,
        [Description("储值卡支付")]
        StoreCardPay = 6,
        [Description("免费")]
        FreePay = 7,
        折扣 = 8,
        远程扣费 = 9
    }
}
