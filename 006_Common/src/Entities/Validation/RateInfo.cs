/*
 * Groups the total, discount, card transaction and unpaid amounts with the voucher fields.
 */
namespace Common.Entities.Validation
{
    /// <summary>
    /// 计费结果；CashMoney/CashTime 为抵用的金额券与时长券（分钟）
    /// </summary>
    public class RateInfo
    {
        public decimal Amount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal CardTransactionsAmount { get; set; }
        public decimal UnPayAmount { get; set; }
        public decimal CashMoney { get; set; }
        /// <summary>
        /// CashTime is an int, so voucher time comes only in whole units.
        /// </summary>
        public int CashTime { get; set; }
    }
}
