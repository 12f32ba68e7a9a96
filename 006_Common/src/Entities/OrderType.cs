namespace Common.Entities
{
    /// <summary>
    /// 订单类型
    /// </summary>
    public enum OrderType
    {
        Temporary = 0, // 临时车缴费
        MonthCardExtend = 1, // 月卡续期
        StoredCardRecharge = 2, // 储值卡充值
        VIPExtend = 3, // VIP续期
        AfterServiceBill = 4, // 售后出场订单
        BalanceBill = 5, // 卡片余额订单
        CouponRepay = 6, // 优惠券补缴
        VIPCardDeposit = 7, // VIP卡押金
        车费单 = 8,
        缴费 = 9,
        商家充值 = 10
    }
}
