using Common.Core;
using Common.Entities;
using Common.Services;
using Common.Utilities.Helpers;
using Framework.Utils;
using System.Collections.Generic;
using System.Windows;

namespace ParkSetting.Common
{
    /// <summary>
    /// 程序的共享数据：登录用户、当前车场、基础数据缓存（按 ID）、主窗体、日志和备份/清理设置
    /// </summary>
    public static class ShareData
    {
        /// <summary>
        /// 主窗体（对话框的所有者）。字段用 object 保存，这样无 WPF 的环境（Mono 下的测试）也能加载本类
        /// </summary>
        private static object _mainWindow;

        public static Window MainWindow
        {
            get { return (Window)_mainWindow; }
            set { _mainWindow = value; }
        }

        /// <summary>
        /// 当前车场
        /// </summary>
        public static BaseParkinfo Parkinfo { get; set; }

        /// <summary>
        /// 登录用户（操作日志记在此用户名下）
        /// </summary>
        public static SysUser LoginUser { get { return OperateLogServices.LoginUser; } set { OperateLogServices.LoginUser = value; } }

        /// <summary>
        /// 通道，键为 GateID
        /// </summary>
        public static Dictionary<string, ParkGate> Gates { get; set; } = new Dictionary<string, ParkGate>();

        /// <summary>
        /// 岗亭，键为 BoxID
        /// </summary>
        public static Dictionary<string, ParkBox> Boxs { get; set; } = new Dictionary<string, ParkBox>();

        /// <summary>
        /// 车类，键为 CarTypeID
        /// </summary>
        public static Dictionary<string, ParkCarType> CarTypes { get; set; } = new Dictionary<string, ParkCarType>();

        /// <summary>
        /// 车型，键为 CarModelID
        /// </summary>
        public static Dictionary<string, ParkCarModel> CarModels { get; set; } = new Dictionary<string, ParkCarModel>();

        /// <summary>
        /// 区域，键为 AreaID
        /// </summary>
        public static Dictionary<string, ParkArea> Areas { get; set; } = new Dictionary<string, ParkArea>();

        /// <summary>
        /// 用户，键为 RecordID
        /// </summary>
        public static Dictionary<string, SysUser> SysUsers { get; set; } = new Dictionary<string, SysUser>();

        /// <summary>
        /// 程序日志（与 LogerHelper.Loger 同一日志）
        /// </summary>
        public static Logger Loger
        {
            get { return LogerHelper.Loger; }
        }

        #region 数据库备份与清理设置（启动时从本机设置读出，保存时两处一起写）
        public static bool IsAutoBackUpMysqlData = IsolatedStorageHelper.IsAutoBackUpMysqlData;
        public static string BackUpMysqlDataPath = IsolatedStorageHelper.BackUpMysqlDataPath;
        public static int MySqlBackupType = IsolatedStorageHelper.MySqlBackupType;
        public static string LastBackUpDataBaseTime = IsolatedStorageHelper.LastBackUpDataBaseTime;
        public static bool IsAutoClearDbData = IsolatedStorageHelper.IsAutoClearDbData;
        public static int AutoClearDbDataSaveMonth = IsolatedStorageHelper.AutoClearDbDataSaveMonth;
        public static string LastClearDbDataTime = IsolatedStorageHelper.LastClearDbDataTime;
        #endregion

        /// <summary>
        /// 定制版（不支持在线升级，登录后直接进基础信息页）
        /// </summary>
        public static bool CDMZ = false;

        /// <summary>
        /// 主界面标题显示的软件名称
        /// </summary>
        public static string SoftCompany = "智慧停车场管理系统";

        /// <summary>
        /// 授权码（DES）的密钥。程序不带密钥：未设置时所有授权码都解不开，一律视为无效
        /// </summary>
        public static string Endkey;
    }
}
