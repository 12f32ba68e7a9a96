using System.ComponentModel;

namespace ParkSetting.Common.Enums
{
    /// <summary>
    /// 主界面菜单（管理页面），顺序即左侧菜单的顺序；主页不在菜单中
    /// </summary>
    public enum ManageMenuType
    {
        [Description("基础信息管理")]
        BaseInfoMag,
        [Description("车辆信息管理")]
        CarInfoMag,
        [Description("访客信息管理")]
        VistorPolicy,
        [Description("商家优免信息")]
        SellerPolicy,
        [Description("报表信息查询")]
        ReportManage,
        [Description("统计信息查询")]
        StaticInfoMag,
        [Description("用户权限管理")]
        UserRights,
        [Description("日志信息查询")]
        OperationInfoQuery,
        [Description("主页")]
        MainPage
    }
}
