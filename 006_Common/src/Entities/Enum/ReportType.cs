namespace Common.Entities.Enum
{
    /// <summary>
    /// 统计报表类型
    /// </summary>
    public enum ReportType
    {
        TempPay = 1, // 临停缴费
        ExtensionRecord = 2, // 续期记录
        Seller = 3, // 商家充值
        CarDerates = 4, // 优免记录
        储值车缴费统计报表 = 5,
        导出Excel = 6,
        月转临停未收费默认更换充值记录对账 = 9
    }
}
