/*
 * Hierarchical permission codes for the management screens, each with a Chinese label in its
 * Description attribute. The number encodes the path: a module is one digit from 1 to 7, a screen
 * appends two digits, and an action appends two more. For example, ParkingManage_GateManage_Add is
 * 103 times 100 plus 1, which gives 10301. The numbers do not match ModuleKey, where ParkingManage
 * is 2 and not 1, so converting between the two enums needs a mapping rather than a cast.
 */
using System.ComponentModel;

namespace Framework.Common.Enums
{
    public enum PurviewKey
    {
        /// <summary>
        /// Module 1; every parking code below starts with 1, as 1xx or 1xxxx.
        /// </summary>
        [Description("车场管理")]
        ParkingManage = 1,
        /// <summary>
        /// Has the same label as the module above, so the Description text alone does not show
        /// which of the two codes is meant.
        /// </summary>
        [Description("车场管理")]
        ParkingManage_ParkManage = 101,
        [Description("添加车场")]
        ParkingManage_ParkManage_Add = 10101,
        [Description("修改车场")]
        ParkingManage_ParkManage_Modify = 10102,
        [Description("删除车场")]
        ParkingManage_ParkManage_Remove = 10103,
        /// <summary>
        /// Area actions are numbered 10104 to 10106 under screen 101; no screen code 102 is
        /// declared.
        /// </summary>
        [Description("添加区域")]
        ParkingManage_AreaManage_Add = 10104,
        [Description("修改区域")]
        ParkingManage_AreaManage_Modify = 10105,
        [Description("删除区域")]
        ParkingManage_AreaManage_Remove = 10106,
        [Description("通道管理")]
        ParkingManage_GateManage = 103,
        [Description("添加通道")]
        ParkingManage_GateManage_Add = 10301,
        [Description("修改通道")]
        ParkingManage_GateManage_Modify = 10302,
        [Description("删除通道")]
        ParkingManage_GateManage_Remove = 10303,
        /// <summary>
        /// Card types and vehicle types share screen 104, and the vehicle type actions continue at
        /// 10404 to 10406.
        /// </summary>
        [Description("卡片类型")]
        ParkingManage_CardType = 104,
        [Description("添加卡片类型")]
        ParkingManage_CardType_Add = 10401,
        [Description("修改卡片类型")]
        ParkingManage_CardType_Modify = 10402,
        [Description("删除卡片类型")]
        ParkingManage_CardType_Remove = 10403,
        [Description("添加车辆类型")]
        ParkingManage_CardType_AddCarType = 10404,
        [Description("修改车辆类型")]
        ParkingManage_CardType_ModifyCarType = 10405,
        [Description("删除车辆类型")]
        ParkingManage_CardType_RemoveCarType = 10406,
        [Description("收费设置")]
        ParkingManage_FeeManage = 105,
        [Description("添加")]
        ParkingManage_FeeManage_Add = 10501,
        [Description("修改")]
        ParkingManage_FeeManage_Modify = 10502,
        [Description("删除")]
        ParkingManage_FeeManage_Remove = 10503,
        [Description("卡片管理")]
        ParkingManage_CardManage = 106,
        [Description("卡片续费")]
        ParkingManage_CardManag_Add = 10601,
        [Description("修改卡片")]
        ParkingManage_CardManag_Modify = 10602,
        [Description("删除卡片")]
        ParkingManage_CardManag_Remove = 10603,
        /// <summary>
        /// Report codes stop at the screen level, 201 to 211, with no action codes beneath them.
        /// </summary>
        [Description("报表管理")]
        ReportManage = 2,
        [Description("进出卡记录")]
        ReportManage_InOutRecord = 201,
        [Description("月卡续费")]
        ReportManage_MonthCharge = 202,
        [Description("储值卡充值")]
        ReportManage_ValueCharge = 203,
        [Description("VIP卡续期")]
        ReportManage_VIPCharge = 204,
        [Description("月卡记录")]
        ReportManage_MonthInOutRecord = 205,
        [Description("VIP卡记录")]
        ReportManage_VIPInOutRecord = 206,
        [Description("储值卡记录")]
        ReportManage_ValueInOutRecord = 207,
        /// <summary>
        /// Declared before 208, but Enum.GetValues returns members sorted by value, so 208 comes
        /// first there.
        /// </summary>
        [Description("在场记录")]
        ReportManage_InParkingRecord = 209,
        [Description("临时卡收费")]
        ReportManage_TempChargeRecord = 208,
        [Description("操作日志")]
        ReportManage_OperateRecord = 210,
        [Description("当班统计")]
        ReportManage_ChangeShiftRecord = 211,
        /// <summary>
        /// System management has three screens, 301 to 303, and no actions.
        /// </summary>
        [Description("系统管理")]
        SystemManage = 3,
        [Description("角色管理")]
        SystemManage_RoleManage = 301,
        [Description("用户管理")]
        SystemManage_UserManage = 302,
        [Description("日志管理")]
        SystemManage_LogManage = 303,
        /// <summary>
        /// Company module codes sit at the screen level, 401 to 406, and cover both companies and
        /// villages.
        /// </summary>
        [Description("公司管理")]
        CompanyManage = 4,
        [Description("公司添加")]
        CompanyManage_AddCompany = 401,
        [Description("公司修改")]
        CompanyManage_ModifyCompany = 402,
        [Description("公司删除")]
        CompanyManage_RemoveCompany = 403,
        [Description("小区添加")]
        CompanyManage_AddVillage = 404,
        [Description("小区修改")]
        CompanyManage_ModifyVillage = 405,
        [Description("小区删除")]
        CompanyManage_RemoveVillage = 406,
        /// <summary>
        /// Uses all three levels: screens 501 to 504, each with actions numbered from 5xx01 upward.
        /// </summary>
        [Description("物业管理")]
        PropertyManage = 5,
        [Description("区域管理")]
        PropertyManage_AreaManage = 501,
        [Description("添加区域")]
        PropertyManage_AreaManage_Add = 50101,
        [Description("修改区域")]
        PropertyManage_AreaManage_Modify = 50102,
        [Description("删除区域")]
        PropertyManage_AreaManage_Remove = 50103,
        [Description("业主管理")]
        PropertyManage_OwnerManage = 502,
        [Description("添加业主")]
        PropertyManage_OwnerManage_Add = 50201,
        [Description("修改业主")]
        PropertyManage_OwnerManage_Modify = 50202,
        [Description("删除业主")]
        PropertyManage_OwnerManage_Remove = 50203,
        [Description("卡片管理")]
        PropertyManage_CardManage = 503,
        [Description("添加卡片")]
        PropertyManage_CardManage_Add = 50301,
        [Description("修改卡片")]
        PropertyManage_CardManage_Modify = 50302,
        [Description("删除卡片")]
        PropertyManage_CardManage_Remove = 50303,
        [Description("卡片充值")]
        PropertyManage_CardManage_CardCharge = 50304,
        [Description("卡片授权")]
        PropertyManage_GaveManage = 504,
        [Description("用户发卡")]
        PropertyManage_GaveManage_OwnerInitCard = 50401,
        [Description("车场授权")]
        PropertyManage_GaveManage_ParkingGave = 50402,
        [Description("卡片注销")]
        PropertyManage_GaveManage_CardLogout = 50403,
        /// <summary>
        /// Seller codes are screen-level only, 601 to 607.
        /// </summary>
        [Description("商家管理")]
        SellerManage = 6,
        [Description("添加商家")]
        SellerManage_Addseller = 601,
        [Description("修改商家")]
        SellerManage_Modifyseller = 602,
        [Description("删除商家")]
        SellerManage_Removeseller = 603,
        [Description("添加优免")]
        SellerManage_AddDerate = 604,
        [Description("修改优免")]
        SellerManage_ModifyDerate = 605,
        [Description("删除优免")]
        SellerManage_RemoveDerate = 606,
        [Description("添加优免卷")]
        SellerManage_AddDerateTicket = 607,
        /// <summary>
        /// Module 7 declares no screen or action codes.
        /// </summary>
        [Description("中央缴费")]
        CenterCharge = 7,
    }
}
