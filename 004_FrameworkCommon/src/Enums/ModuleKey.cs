/*
 * Top-level modules passed to IPlugin.GetMainControl. UnSetting is -1 and is that method's
 * default; the other modules run from 0 to 4.
 */
using System.ComponentModel;

namespace Framework.Common.Enums
{
    public enum ModuleKey
    {
        [Description("未指定")]
        UnSetting = -1,
        [Description("公司管理")]
        CompanyManage = 0,
        [Description("物业管理")]
        PropertyManage = 1,
        [Description("车场管理")]
        ParkingManage = 2,
        [Description("商家管理")]
        SellerManage = 3,
        [Description("中心缴费")]
        CenterCharge = 4,
    }
}
