namespace Common.Entities
{
    /// <summary>
    /// 订单状态（ParkOrder.Status 存其整数值）
    /// </summary>
    public enum OrderStatus
    {
        PayCompleted = 1 // 已支付
    }
}
