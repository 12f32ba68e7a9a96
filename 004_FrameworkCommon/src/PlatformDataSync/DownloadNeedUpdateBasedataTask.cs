/*
 * Pulls changed records of many parking, door-access and user tables from a platform web API,
 * stores them locally through UpdateModelStateService, then posts the stored record ids back to
 * the platform. GetInstance hands out one shared object. Start saves the server address, proxy
 * number, version and mode, then runs DoTask on a background thread. DoTask polls
 * IsVillageCanUpload hourly until the reply is "1000", then runs the parking or the door sequence
 * every 30 minutes. Each sequence calls DownloadModel<T> once per type in a fixed order and
 * reports progress through OnDownloadProcessChanged.
 */
#region
using System;
using Framework.Utils.Helpers;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Threading;
using Common.Entities;
using Common.Entities.Parking;
using System.Reflection;
using Framework.Common.Model;
using Common.Utilities.Helpers;
using Common.Core;
#endregion

namespace Framework.Common.PlatformDataSync
{
    /// <summary>
    /// Connection settings and the worker thread live in instance fields. All download work goes
    /// through the generic DownloadModel&lt;T&gt;, which the periodic loop, DownloadAllData and
    /// DownloadCurrTableData call.
    /// </summary>
    public class DownloadNeedUpdateBasedataTask
    {

        /// <summary>
        /// Shared instance returned by GetInstance. It is created on the first call, and the class
        /// never clears it.
        /// </summary>
        static DownloadNeedUpdateBasedataTask _Task;

        /// <summary>
        /// Returns the same object on every call after the first. Start, the progress event and the
        /// manual download methods therefore all act on one set of fields: IP, ProxyNo, mode and
        /// thread.
        /// </summary>
        public static DownloadNeedUpdateBasedataTask GetInstance()
        {
            if (_Task == null)
            {
                _Task = new DownloadNeedUpdateBasedataTask();
            }
            return _Task;
        }

        /// <summary>
        /// Progress callback signature. errorMsg carries the result of the step just finished; it
        /// is empty when that step succeeded or failed without an exception. msg labels the step
        /// about to start, and process is a percentage from 0 to 100.
        /// </summary>
        public delegate void OnDownloadProcessChangedEvent(string errorMsg, string msg, double process);
        /// <summary>
        /// Raised synchronously from whichever background thread is downloading, never from the
        /// thread that called Start. A subscriber that updates a UI has to marshal the call itself.
        /// </summary>
        public event OnDownloadProcessChangedEvent OnDownloadProcessChanged;
        /// <summary>
        /// Shared by every method here. Download failures, the raw replies for three tables and
        /// photo fetch errors all go to this logger.
        /// </summary>
        Logger logger = LogManager.GetLogger("下载平台需要更新数据");
        /// <summary>
        /// Base address placed directly before "/api..." in every request. An IP of {host} yields
        /// {host}/apiParkBox/listLatestByProxyNo, so the value carries the scheme and port and no
        /// trailing slash.
        /// </summary>
        string IP = "";
        /// <summary>
        /// Sent as proxyNo in the biz_content body of the examine check and of every list request.
        /// It stays empty until Start runs.
        /// </summary>
        string ProxyNo = "";
        /// <summary>
        /// Read only by IsVillageCanUpload, which sends it as the version string. Start always
        /// overwrites this default.
        /// </summary>
        int UpdateVersion = 40;
        /// <summary>
        /// Set by Start and never cleared. Once Start has run, any later Start call aborts the
        /// previous worker thread first.
        /// </summary>
        bool IsRuning = false;
        /// <summary>
        /// Pause between full download passes, in seconds: 30 * 60 = 1800. DoTask multiplies it by
        /// 1000 to get 1,800,000 ms.
        /// </summary>
        int _TaskInterval = 30 * 60;
        /// <summary>
        /// Worker thread running DoTask, replaced on each Start call. The threads started by
        /// DownloadAllData and DownloadCurrTableData are not kept here.
        /// </summary>
        Thread _Thread = null;

        /// <summary>
        /// Chooses the sequence DoTask repeats. True runs DoDownloadAllChannelData (company,
        /// village, door and user tables); false runs DoDownloadAllParkingData.
        /// </summary>
        bool _IsChannel = false;
        /// <summary>
        /// 启动线程
        /// </summary>
        public void Start(string ip, string proxyno, int updateVersion, bool ischannel = false)
        {
            // Start configures the instance and launches the polling loop. In the restart case, a
            // second Start replaces the running loop instead of adding another. Both conditions
            // are tested because IsRuning stays true for the life of the object once set.
            if (IsRuning && _Thread != null)
            {
                try
                {
                    // Any exception thrown while aborting the old thread is swallowed, so the
                    // restart continues.
                    _Thread.Abort();
                }
                catch
                {

                }
            }
            // All settings are written before the new thread starts, so DoTask and DownloadModel
            // see the values passed to this call. The manual download methods read the same
            // fields; before any Start call, IP and ProxyNo are empty.
            _IsChannel = ischannel;
            UpdateVersion = updateVersion;
            ProxyNo = proxyno;
            IP = ip;
            IsRuning = true;
            _Thread = new Thread(DoTask);
            // Marked as a background thread, so the endless DoTask loop does not keep the process
            // alive at shutdown.
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        /// <summary>
        /// Body of the worker thread. A gate first waits until the platform allows this proxy, then
        /// an endless pass-and-sleep loop runs. The gate runs once per Start; after it passes, the
        /// check is not repeated.
        /// </summary>
        private void DoTask()
        {
            // IsVillageCanUpload returns false for any reply other than "1000" and for any
            // exception. Network failures therefore also keep the thread in this waiting loop.
            while (!IsVillageCanUpload())
            {
                // Progress 0, with the status text passed as errorMsg, tells listeners the sync is
                // waiting.
                ProcessChanged("暂未开通平台管理功能", "", 0);
                // 3,600,000 ms is one hour between checks. After the platform enables the feature,
                // the first pass may start up to an hour later.
                System.Threading.Thread.Sleep(3600000);
            }
            // No exit condition. The loop ends only when a later Start aborts the thread or the
            // process ends.
            while (true)
            {
                // _IsChannel is read on every pass, but only Start writes it, so the mode is fixed
                // for the life of this thread.
                if (_IsChannel)
                {
                    DoDownloadAllChannelData();
                }
                else
                {
                    DoDownloadAllParkingData();
                }


                // 1000 * 1800 = 1,800,000 ms. The sleep starts after a pass finishes, so passes
                // begin every 30 minutes plus the time the previous pass took.
                System.Threading.Thread.Sleep(1000 * _TaskInterval);
            }
        }

        /// <summary>
        /// 主动请求下载所有数据
        /// </summary>
        public void DownloadAllData()
        {
            // DownloadAllData runs one parking pass on a new background thread and returns at
            // once. It uses the parking sequence even when Start chose door mode, and it skips
            // IsVillageCanUpload. It takes no lock, so it can overlap the periodic pass or a
            // single-table download.
            Thread thread = new Thread(DoDownloadAllParkingData);
            thread.IsBackground = true;
            // The thread is not stored anywhere, so a caller cannot wait for it or stop it.
            thread.Start();
        }

        /// <summary>
        /// 主动请求下载指定表数据
        /// </summary>
        public void DownloadCurrTableData(string tableName)
        {

            // DownloadCurrTableData starts one background download for a single table named by the
            // platform. The name is matched against the cases in DoDownloadCurrTableData.
            Thread thread = new Thread(DoDownloadCurrTableData);
            thread.IsBackground = true;
            // Thread.Start(object) hands the name to the ParameterizedThreadStart target as an
            // object.
            thread.Start(tableName);
        }

        /// <summary>
        /// Serializes single-table downloads against each other. The periodic loop and
        /// DownloadAllData do not take this lock, so they can still run alongside.
        /// </summary>
        object LocktableObj = new object();
        /// <summary>
        /// Maps a table name to its entity type and downloads that table. errorMsg is filled but
        /// not passed to ProcessChanged here, so this path reports only through the logger.
        /// </summary>
        private void DoDownloadCurrTableData(object tablename)
        {
            lock (LocktableObj)
            {
                string errorMsg = "";
                // tablename must not be null. ToString() on null throws here, before the switch
                // and outside any try block.
                string tableN = tablename.ToString();
                logger.Info("通知下载" + tableN + "变更信息");
                // The match is exact and case-sensitive. A name with no case only produces the log
                // line above and downloads nothing.
                switch (tablename as string)
                {
                    // Cases without a second argument rely on DownloadModel using typeof(T).Name
                    // as the URL segment. The case label and the class name must therefore stay
                    // equal.
                    case "ParkDevice":
                        DownloadModel<global::Common.Entities.Parking.ParkDevice>(out errorMsg);
                        break;
                    case "BaseCompany":
                        DownloadModel<BaseCompany>(out errorMsg);
                        break;
                    case "BaseParkinfo":
                        DownloadModel<BaseParkinfo>(out errorMsg);
                        break;
                    case "BaseEmployee":
                        DownloadModel<BaseEmployee>(out errorMsg);
                        break;
                    case "BasePassRemark":
                        // The global:: spelling binds to that namespace's type. DownloadModel's
                        // branch test uses the same spelling and compares exact Type objects, so
                        // both places must name the same class.
                        DownloadModel<global::Common.Entities.BaseData.BasePassRemark>(out errorMsg);
                        break;
                    case "EmployeePlate":
                        DownloadModel<EmployeePlate>(out errorMsg);
                        break;
                    case "ParkArea":
                        DownloadModel<ParkArea>(out errorMsg);
                        break;
                    case "ParkBlacklist":
                        DownloadModel<ParkBlacklist>(out errorMsg);
                        break;
                    case "ParkBox":
                        DownloadModel<ParkBox>(out errorMsg);
                        break;
                    case "ParkCardSuspendPlan":
                        DownloadModel<ParkCardSuspendPlan>(out errorMsg);
                        break;
                    case "ParkCarModel":
                        DownloadModel<ParkCarModel>(out errorMsg);
                        break;
                    case "ParkCarType":
                        DownloadModel<ParkCarType>(out errorMsg);
                        break;
                    case "ParkFeeRule":
                        DownloadModel<ParkFeeRule>(out errorMsg);
                        break;
                    case "ParkFeeRuleDetail":
                        DownloadModel<ParkFeeRuleDetail>(out errorMsg);
                        break;
                    case "ParkCarTypeFeeRuleEX":
                        DownloadModel<ParkCarTypeFeeRuleEX>(out errorMsg);
                        break;
                    case "ParkAreaFeeRuleEX":
                        DownloadModel<ParkAreaFeeRuleEX>(out errorMsg);
                        break;
                    case "ParkFeeRuleEXTimePeriod":
                        DownloadModel<ParkFeeRuleEXTimePeriod>(out errorMsg);
                        break;
                    case "ParkFeeRuleEXSubTimePeriod":
                        DownloadModel<ParkFeeRuleEXSubTimePeriod>(out errorMsg);
                        break;
                    case "ParkHolidayDate":
                        DownloadModel<ParkHolidayDate>(out errorMsg);
                        break;
                    case "ParkGate":
                        DownloadModel<ParkGate>(out errorMsg);
                        break;
                    case "ParkGrant":
                        DownloadModel<ParkGrant>(out errorMsg);
                        break;
                    case "ParkSeller":
                        DownloadModel<ParkSeller>(out errorMsg);
                        break;
                    case "ParkCarDerate":
                        DownloadModel<ParkCarDerate>(out errorMsg);
                        break;
                    case "SysRoleAuthorize":
                        DownloadModel<SysRoleAuthorize>(out errorMsg);
                        break;
                    case "SysRoles":
                        DownloadModel<SysRoles>(out errorMsg);
                        break;
                    case "SysScope":
                        DownloadModel<SysScope>(out errorMsg);
                        break;
                    case "ParkDerate":
                        DownloadModel<ParkDerate>(out errorMsg);
                        break;
                    case "ParkDerateQRcode":
                        DownloadModel<ParkDerateQRcode>(out errorMsg);
                        break;

                    case "SysScopeAuthorize":
                        DownloadModel<SysScopeAuthorize>(out errorMsg);
                        break;
                    case "SysUser":
                        DownloadModel<SysUser>(out errorMsg);
                        break;
                    case "SysUserRolesMapping":
                        DownloadModel<SysUserRolesMapping>(out errorMsg);
                        break;
                    case "SysUserScopeMapping":
                        DownloadModel<SysUserScopeMapping>(out errorMsg);
                        break;
                    case "VisitorInfo":
                        DownloadModel<global::Common.Entities.WX.VisitorInfo>(out errorMsg);
                        break;
                    case "ParkVisitor":
                        DownloadModel<ParkVisitor>(out errorMsg);
                        break;
                    case "ParkReserveBit":
                        DownloadModel<ParkReserveBit>(out errorMsg);
                        break;
                    #region 下载门禁相关表
                    case "DoorGate":
                        DownloadModel<global::Common.Entities.Door.DoorGate>(out errorMsg);
                        break;
                    case "DoorArea":
                        DownloadModel<DoorArea>(out errorMsg);
                        break;
                    case "DoorDevice":
                        DownloadModel<DoorDevice>(out errorMsg);
                        break;
                    case "DoorDevGrant":
                        DownloadModel<DoorDevGrant>(out errorMsg);
                        break;
                    case "DoorEmployee":
                        DownloadModel<DoorEmployee>(out errorMsg);
                        break;

                    case "DoorEmployeeFollow":
                        DownloadModel<global::Common.Entities.Door.DoorEmployeeFollow>(out errorMsg);
                        break;
                    case "DoorEmployeePhoto":
                        DownloadModel<DoorEmployeePhoto>(out errorMsg);
                        break;
                    case "DoorTimePeriod":
                        DownloadModel<DoorTimePeriod>(out errorMsg);
                        break;
                    case "DmDevParam":
                        DownloadModel<DmDevParam>(out errorMsg);
                        break;
                    case "DmPeriod":
                        DownloadModel<DmPeriod>(out errorMsg);
                        break;
                    case "DmTempLmt3":
                        DownloadModel<DmTempLmt3>(out errorMsg);
                        break;
                    case "DmWeekLmt3":
                        DownloadModel<DmWeekLmt3>(out errorMsg);
                        break;
                    case "BaseDept":
                        DownloadModel<BaseDept>(out errorMsg);
                        break;
                    // The platform name differs from the class name here, so it is passed
                    // explicitly. The list request goes to {IP}/apird_iorecord/listLatestByProxyNo
                    // and the acknowledgement to {IP}/apird_iorecord/updateStatusByIds.
                    case "rd_iorecord":
                        DownloadModel<ParkIORecord>(out errorMsg, "rd_iorecord");
                        break;
                    case "rd_parkorder":
                        DownloadModel<ParkOrder>(out errorMsg, "rd_parkorder");
                        break;
                    // The explicit name equals the class name, so this call behaves the same as
                    // one using the default.
                    case "ParkorderExpand":
                        DownloadModel<ParkorderExpand>(out errorMsg, "ParkorderExpand");
                        break;
                    case "ParkShare":
                        DownloadModel<ParkShare>(out errorMsg, "ParkShare");
                        break;
                        #endregion
                }
            }
        }

        /// <summary>
        /// Full parking pass. Each ProcessChanged call pairs the errorMsg of the download just run
        /// with the label of the next one, and percentages rise from 3 to 100. DownloadModel
        /// catches its own exceptions, so a failing table does not stop the later ones.
        /// </summary>
        private void DoDownloadAllParkingData()
        {
            logger.Info("通知下载所有变更信息");
            // The first event has no previous step, so it passes an empty error.
            ProcessChanged("", "开始下载设备数据", 3);
            string errorMsg = "";
            DownloadModel<global::Common.Entities.Parking.ParkDevice>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载公司数据", 6);
            DownloadModel<BaseCompany>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载车场信息", 9);
            DownloadModel<BaseParkinfo>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载用户信息", 12);
            DownloadModel<BaseEmployee>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载车场备注", 15);
            DownloadModel<global::Common.Entities.BaseData.BasePassRemark>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载车牌信息", 18);
            DownloadModel<EmployeePlate>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载区域", 22);
            DownloadModel<ParkArea>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载黑名单", 27);
            DownloadModel<ParkBlacklist>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载岗亭信息", 32);
            DownloadModel<ParkBox>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载CardSuspendPlan", 37);
            DownloadModel<ParkCardSuspendPlan>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载车型", 40);
            DownloadModel<ParkCarModel>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载车类", 43);
            DownloadModel<ParkCarType>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载订单扩展表", 45);
            DownloadModel<global::Common.Entities.Parking.ParkorderExpand>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载收费规则", 47);
            DownloadModel<ParkFeeRule>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载收费规则配置", 50);
            DownloadModel<ParkFeeRuleDetail>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载车型收费规则", 53);
            DownloadModel<ParkCarTypeFeeRuleEX>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载区域收费规则配置", 55);
            DownloadModel<ParkAreaFeeRuleEX>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载区域时段收费规则配置", 58);
            DownloadModel<ParkFeeRuleEXTimePeriod>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载区域子时段收费规则配置", 61);
            DownloadModel<ParkFeeRuleEXSubTimePeriod>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载节假日配置", 63);
            DownloadModel<ParkHolidayDate>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载收费通道", 66);
            DownloadModel<ParkGate>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载授权信息", 69);
            DownloadModel<ParkGrant>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载授权扩展信息", 72);
            // ParkPlateExpand has a branch in DownloadModel but no case in
            // DoDownloadCurrTableData. It is therefore fetched only through full parking passes.
            DownloadModel<ParkPlateExpand>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载共享停车信息", 73);
            DownloadModel<ParkShare>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载商户信息", 74);
            DownloadModel<ParkSeller>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载优免卷信息", 76);
            DownloadModel<ParkCarDerate>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysRoleAuthorize", 79);
            DownloadModel<SysRoleAuthorize>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysRoles", 82);
            DownloadModel<SysRoles>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysScope", 85);
            DownloadModel<SysScope>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载优免规则", 87);
            DownloadModel<ParkDerate>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载ParkDerateQRcode", 88);
            DownloadModel<ParkDerateQRcode>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载SysScopeAuthorize", 90);
            DownloadModel<SysScopeAuthorize>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysUser", 93);
            DownloadModel<SysUser>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysUserRolesMapping", 95);
            DownloadModel<SysUserRolesMapping>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysUserScopeMapping", 96);
            DownloadModel<SysUserScopeMapping>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载VisitorInfo", 97);
            DownloadModel<global::Common.Entities.WX.VisitorInfo>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载ParkReserveBit", 98);
            DownloadModel<ParkReserveBit>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载ParkVisitor", 99);
            DownloadModel<ParkVisitor>(out errorMsg);

            // The final 100 event carries the errorMsg of the ParkVisitor download. A listener has
            // to check errorMsg even on completion.
            ProcessChanged(errorMsg, "下载完成", 100);

        }

        /// <summary>
        /// Door-access pass, used when Start was given ischannel = true. It fetches BaseVillage,
        /// the door, device, photo and visitor tables and the Sys tables, but no parking tables
        /// such as ParkGrant. The event carrying 100 is raised before SysRoleAuthorize is fetched,
        /// and no later event reports that step's errorMsg.
        /// </summary>
        private void DoDownloadAllChannelData()
        {
            string errorMsg = "";
            logger.Info("通知下载所有变更信息");
            ProcessChanged(errorMsg, "开始下载公司数据", 3);
            DownloadModel<BaseCompany>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载小区数据", 6);
            // BaseVillage is fetched only in this pass; DoDownloadCurrTableData has no case for
            // it.
            DownloadModel<BaseVillage>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载部门", 8);
            DownloadModel<BaseDept>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载门禁通道", 12);
            DownloadModel<global::Common.Entities.Door.DoorGate>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载门禁区域", 17);
            DownloadModel<DoorArea>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载设备", 21);
            DownloadModel<DoorDevice>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载设备授权", 26);
            DownloadModel<DoorDevGrant>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载业主", 30);
            DownloadModel<DoorEmployee>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载关注用户", 33);
            DownloadModel<global::Common.Entities.Door.DoorEmployeeFollow>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载业主", 35);
            // Each photo record triggers an extra HTTP fetch of its image inside DownloadModel
            // before the batch is written.
            DownloadModel<DoorEmployeePhoto>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载VisitorInfo", 37);
            DownloadModel<global::Common.Entities.WX.VisitorInfo>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载VisitorInfoPhoto", 39);
            // Same per-record image fetch as for the employee photos. VisitorInfoPhoto has no case
            // in the single-table switch either.
            DownloadModel<global::Common.Entities.WX.VisitorInfoPhoto>(out errorMsg);
           

            ProcessChanged(errorMsg, "开始下载VisitorDevGrant", 40);
            // VisitorDevGrant, and DoorEvent below, have branches in DownloadModel but no case in
            // DoDownloadCurrTableData. They are reachable only from this pass.
            DownloadModel<VisitorDevGrant>(out errorMsg);

            

            ProcessChanged(errorMsg, "开始下载事件", 41);
            DownloadModel<DoorEvent>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载时段", 44);
            DownloadModel<DoorTimePeriod>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载设备", 48);
            DownloadModel<DmDevParam>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载时段", 50);
            DownloadModel<DmPeriod>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载自定义时段", 57);
            DownloadModel<DmTempLmt3>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载星期时段", 61);
            DownloadModel<DmWeekLmt3>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysRoles数据", 66);
            DownloadModel<SysRoles>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysUser数据", 71);
            DownloadModel<SysUser>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysUserRolesMapping数据", 76);
            DownloadModel<SysUserRolesMapping>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载SysScope数据", 85);
            DownloadModel<SysScope>(out errorMsg);

            ProcessChanged(errorMsg, "开始下载SysUserScopeMapping数据", 93);
            DownloadModel<SysUserScopeMapping>(out errorMsg);
            ProcessChanged(errorMsg, "开始下载SysRoleAuthorize数据", 100);
            DownloadModel<SysRoleAuthorize>(out errorMsg);
        }

        /// <summary>
        /// 检查是否可以上传
        /// </summary>
        public bool IsVillageCanUpload()
        {
            // IsVillageCanUpload asks the platform whether this proxy is cleared for sync. It
            // returns true only when the reply's subCode is "1000". Any other code, including a
            // second "500", and any exception from the request or the JSON parse yields false.
            try
            {
                PlatformGetData PlatformVillage = new PlatformGetData();
                PlatformVillage.proxyNo = this.ProxyNo;
                PlatformVillage.version = this.UpdateVersion.ToString();

                // The body is a single form field, biz_content, holding the JSON of
                // PlatformGetData with proxyNo and version. The JSON is appended as is, without
                // URL encoding.
                string data = "biz_content=" + JsonHelper.GetJsonString(PlatformVillage);

                // An IP of {host} gives {host}/apiBaseVillage/whetherToExamine.
                string url = string.Format("{0}/apiBaseVillage/whetherToExamine", this.IP);

                string strRestotal = PostData(url, data);
                // The reply is parsed as PlatformResultModel, and only its subCode is examined.
                PlatformResultModel VillageRestotal = JsonHelper.GetJson<PlatformResultModel>(strRestotal);
                // A "500" reply gets exactly one retry after a one-second pause. The second reply
                // is used whatever it says.
                if (VillageRestotal.subCode == "500")
                {
                    System.Threading.Thread.Sleep(1000);
                    strRestotal = PostData(url, data);
                    VillageRestotal = JsonHelper.GetJson<PlatformResultModel>(strRestotal);
                }

                if (VillageRestotal.subCode == "1000")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the method falls through to return false, so DoTask
                // keeps waiting.
                logger.Error("下载信息异常" + ex.Message + "\r\n");
            }
            return false;
        }

        /// <summary>
        /// Invokes subscribers synchronously on the downloading thread, so a slow handler delays
        /// the next download. With no subscriber the call does nothing.
        /// </summary>
        private void ProcessChanged(string errorMsg, string msg, double process)
        {
            if (OnDownloadProcessChanged != null)
            {
                OnDownloadProcessChanged(errorMsg, msg, process);
            }
        }
        /// <summary>
        /// Sends data as a UTF-8 form POST and returns the reply decoded as UTF-8, using a new
        /// WebClient per call. WebClient throws WebException on transport errors and on non-success
        /// HTTP status. That exception propagates to the try block of IsVillageCanUpload or
        /// DownloadModel.
        /// </summary>
        public string PostData(string url, string data)
        {
            WebClient wc = new WebClient();
            wc.Encoding = System.Text.Encoding.UTF8;//这一句挺重要的，要不会用问号表示中文。
            // The form content type matches the biz_content=... body that every caller builds.
            wc.Headers.Add(System.Net.HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
            byte[] postData = System.Text.Encoding.UTF8.GetBytes(data);
            // UploadData blocks the calling worker thread until the whole response has arrived.
            byte[] responseData = wc.UploadData(url, "POST", postData);
            string res = System.Text.Encoding.UTF8.GetString(responseData);
            return res;
        }

        /// <summary>
        /// Downloads one table and applies it. Steps: resolve the URL segment, POST
        /// listLatestByProxyNo, require subCode "1000", parse datas into List&lt;T&gt;, set
        /// HaveUpdate to 0, pass the list to the matching UpdateModelStateService method while
        /// collecting each record's key, then POST those keys to updateStatusByIds. errorMsg is set
        /// only when an exception is caught; a non-"1000" reply is logged and leaves it empty.
        /// </summary>
        private void DownloadModel<T>(out string errorMsg, string tablename = "")
        {
            // The default "" means the class name is used. For example, DownloadModel<ParkBox>
            // posts to {IP}/apiParkBox/listLatestByProxyNo.
            if (tablename.IsEmpty())
            {
                tablename = typeof(T).Name;
            }
            errorMsg = "";
            try
            {
                // List requests carry only proxyNo; version is not set here, unlike in
                // IsVillageCanUpload.
                PlatformGetData PlatformPark = new PlatformGetData();
                PlatformPark.proxyNo = this.ProxyNo;

                string data = "biz_content=" + JsonHelper.GetJsonString(PlatformPark);

                string url = string.Format("{0}/api{1}/listLatestByProxyNo", this.IP, tablename);

                string strRestotal = PostData(url, data);
                // For these three tables, the whole raw reply is written to the info log before it
                // is parsed.
                if (tablename == "ParkGrant" || tablename == "BaseEmployee" || tablename == "EmployeePlate")
                {
                    logger.Info(" 下载月租数据" + tablename + ",内容:" + strRestotal + "\r\n");
                }
                PlatformResultModel PlatformRestotal = JsonHelper.GetJson<PlatformResultModel>(strRestotal);
                // Any code other than "1000" ends the method before anything is parsed, stored or
                // acknowledged.
                if (PlatformRestotal.subCode != "1000")
                {
                    logger.Error(" 下载失败" + tablename + ":" + PlatformRestotal.subMsg + "\r\n");
                    return;
                }

                // datas is turned into text and parsed as a JSON array of T. A parse failure lands
                // in the catch below and sets errorMsg.
                List<T> PlatformBaseSite = JsonHelper.GetJson<List<T>>(PlatformRestotal.datas.ToString());
                // An empty list skips both the local write and the updateStatusByIds call.
                if (PlatformBaseSite.Count > 0)
                {

                    UpdateModelStateService sc = new UpdateModelStateService();
                    Type t = typeof(T);
                    // HaveUpdate is looked up once by reflection, and types without it are left
                    // unchanged. When present, it receives a boxed int 0. Its type therefore has
                    // to accept an int, or SetValue throws and the whole table falls into the
                    // catch.
                    PropertyInfo pInfo = t.GetProperty("HaveUpdate");
                    foreach (T bean in PlatformBaseSite)
                    {
                        if (pInfo != null)
                        {
                            pInfo.SetValue(bean, 0, null);
                        }
                    }
                    // Keys of every record passed to the local update. These are exactly the ids
                    // sent back to the platform afterwards.
                    List<string> ids = new List<string>();
                    // Exact Type comparisons pick one branch per table. Each branch casts through
                    // object to the concrete type, records that type's key property and hands the
                    // whole list to one UpdateModelStateService call. A T with no branch stores
                    // nothing but still posts an empty id list to updateStatusByIds.
                    if (typeof(T) == typeof(global::Common.Entities.Parking.ParkDevice))
                    {
                        List<global::Common.Entities.Parking.ParkDevice> tims = new List<global::Common.Entities.Parking.ParkDevice>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            global::Common.Entities.Parking.ParkDevice item = (global::Common.Entities.Parking.ParkDevice)(object)bean;
                            ids.Add(item.DeviceID);
                            tims.Add(item);
                        }
                        // The local write receives the whole batch in one call. If it throws, the
                        // catch below runs and no ids are acknowledged for this table.
                        sc.UpdateParkDevice(tims);
                    }
                    else if (typeof(T) == typeof(BaseCompany))
                    {
                        List<BaseCompany> tims = new List<BaseCompany>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            BaseCompany item = (BaseCompany)(object)bean;
                            // Key property names differ by type: CPID here, and PKID, EmployeeID,
                            // GID, RecordID or RecordId in other branches. Adding a table means
                            // choosing which property supplies the ids sent back.
                            ids.Add(item.CPID);
                            tims.Add(item);
                        }
                        sc.UpdateBaseCompany(tims);
                    }
                    else if (typeof(T) == typeof(BaseEmployee))
                    {
                        List<BaseEmployee> tims = new List<BaseEmployee>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            BaseEmployee item = (BaseEmployee)(object)bean;
                            ids.Add(item.EmployeeID);
                            tims.Add(item);
                        }
                        sc.UpdateBaseEmployee(tims);
                    }
                    else if (typeof(T) == typeof(BaseParkinfo))
                    {
                        List<BaseParkinfo> tims = new List<BaseParkinfo>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            BaseParkinfo item = (BaseParkinfo)(object)bean;
                            ids.Add(item.PKID);
                            tims.Add(item);
                        }
                        sc.UpdateBaseParkinfo(tims);
                    }
                    else if (typeof(T) == typeof(global::Common.Entities.BaseData.BasePassRemark))
                    {
                        List<global::Common.Entities.BaseData.BasePassRemark> tims = new List<global::Common.Entities.BaseData.BasePassRemark>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            global::Common.Entities.BaseData.BasePassRemark item = (global::Common.Entities.BaseData.BasePassRemark)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateBasePassRemark(tims);
                    }
                    else if (typeof(T) == typeof(BaseVillage))
                    {
                        List<BaseVillage> tims = new List<BaseVillage>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            BaseVillage item = (BaseVillage)(object)bean;
                            ids.Add(item.VID);
                            tims.Add(item);
                        }
                        sc.UpdateBaseVillage(tims);
                    }

                    else if (typeof(T) == typeof(EmployeePlate))
                    {
                        List<EmployeePlate> tims = new List<EmployeePlate>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            EmployeePlate item = (EmployeePlate)(object)bean;
                            ids.Add(item.PlateID);
                            tims.Add(item);
                        }
                        sc.UpdateEmployeePlate(tims);
                    }
                    else if (typeof(T) == typeof(ParkArea))
                    {
                        List<ParkArea> tims = new List<ParkArea>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkArea item = (ParkArea)(object)bean;
                            ids.Add(item.AreaID);
                            tims.Add(item);
                        }
                        sc.UpdateParkArea(tims);
                    }
                    else if (typeof(T) == typeof(ParkBlacklist))
                    {
                        List<ParkBlacklist> tims = new List<ParkBlacklist>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkBlacklist item = (ParkBlacklist)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateParkBlacklist(tims);
                    }
                    else if (typeof(T) == typeof(ParkBox))
                    {
                        List<ParkBox> tims = new List<ParkBox>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkBox item = (ParkBox)(object)bean;
                            ids.Add(item.BoxID);
                            tims.Add(item);
                        }
                        sc.UpdateParkBox(tims);
                    }
                    else if (typeof(T) == typeof(ParkCardSuspendPlan))
                    {
                        List<ParkCardSuspendPlan> tims = new List<ParkCardSuspendPlan>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkCardSuspendPlan item = (ParkCardSuspendPlan)(object)bean;
                            ids.Add(item.RecordId);
                            tims.Add(item);
                        }
                        sc.UpdateParkCardSuspendPlan(tims);
                    }
                    else if (typeof(T) == typeof(ParkCarModel))
                    {
                        List<ParkCarModel> tims = new List<ParkCarModel>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkCarModel item = (ParkCarModel)(object)bean;
                            ids.Add(item.CarModelID);
                            tims.Add(item);
                        }
                        sc.UpdateParkCarModel(tims);
                    }
                    else if (typeof(T) == typeof(ParkCarType))
                    {
                        List<ParkCarType> tims = new List<ParkCarType>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkCarType item = (ParkCarType)(object)bean;
                            ids.Add(item.CarTypeID);
                            tims.Add(item);
                        }
                        sc.UpdateParkCarType(tims);
                    }
                    else if (typeof(T) == typeof(ParkDeviceParam))
                    {
                        List<ParkDeviceParam> tims = new List<ParkDeviceParam>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkDeviceParam item = (ParkDeviceParam)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateParkDeviceParam(tims);
                    }
                    else if (typeof(T) == typeof(ParkFeeRule))
                    {
                        List<ParkFeeRule> tims = new List<ParkFeeRule>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkFeeRule item = (ParkFeeRule)(object)bean;
                            ids.Add(item.FeeRuleID);
                            tims.Add(item);
                        }
                        sc.UpdateParkFeeRule(tims);
                    }
                    else if (typeof(T) == typeof(ParkFeeRuleDetail))
                    {
                        List<ParkFeeRuleDetail> tims = new List<ParkFeeRuleDetail>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkFeeRuleDetail item = (ParkFeeRuleDetail)(object)bean;
                            ids.Add(item.RuleDetailID);
                            tims.Add(item);
                        }
                        sc.UpdateParkFeeRuleDetail(tims);
                    }
                    else if (typeof(T) == typeof(ParkGate))
                    {
                        List<ParkGate> tims = new List<ParkGate>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkGate item = (ParkGate)(object)bean;
                            ids.Add(item.GateID);
                            tims.Add(item);
                        }
                        sc.UpdateParkGate(tims);
                    }
                    else if (typeof(T) == typeof(ParkGrant))
                    {
                        List<ParkGrant> tims = new List<ParkGrant>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkGrant item = (ParkGrant)(object)bean;
                            ids.Add(item.GID);
                            tims.Add(item);
                        }
                        sc.UpdateParkGrant(tims);
                    }
                    else if (typeof(T) == typeof(ParkSeller))
                    {
                        List<ParkSeller> tims = new List<ParkSeller>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkSeller item = (ParkSeller)(object)bean;
                            ids.Add(item.SellerID);
                            tims.Add(item);
                        }
                        sc.UpdateParkSeller(tims);
                    }
                    else if (typeof(T) == typeof(SysRoleAuthorize))
                    {
                        List<SysRoleAuthorize> tims = new List<SysRoleAuthorize>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            SysRoleAuthorize item = (SysRoleAuthorize)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateSysRoleAuthorize(tims);
                    }
                    else if (typeof(T) == typeof(SysRoles))
                    {
                        List<SysRoles> tims = new List<SysRoles>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            SysRoles item = (SysRoles)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateSysRoles(tims);
                    }
                    else if (typeof(T) == typeof(SysScope))
                    {
                        List<SysScope> tims = new List<SysScope>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            SysScope item = (SysScope)(object)bean;
                            ids.Add(item.ASID);
                            tims.Add(item);
                        }
                        sc.UpdateSysScope(tims);
                    }
                    else if (typeof(T) == typeof(SysScopeAuthorize))
                    {
                        List<SysScopeAuthorize> tims = new List<SysScopeAuthorize>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            SysScopeAuthorize item = (SysScopeAuthorize)(object)bean;
                            ids.Add(item.ASDID);
                            tims.Add(item);
                        }
                        sc.UpdateSysScopeAuthorize(tims);
                    }
                    else if (typeof(T) == typeof(SysUser))
                    {
                        List<SysUser> tims = new List<SysUser>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            SysUser item = (SysUser)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateSysUser(tims);
                    }
                    else if (typeof(T) == typeof(SysUserRolesMapping))
                    {
                        List<SysUserRolesMapping> tims = new List<SysUserRolesMapping>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            SysUserRolesMapping item = (SysUserRolesMapping)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateSysUserRolesMapping(tims);
                    }
                    else if (typeof(T) == typeof(SysUserScopeMapping))
                    {
                        List<SysUserScopeMapping> tims = new List<SysUserScopeMapping>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            SysUserScopeMapping item = (SysUserScopeMapping)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateSysUserScopeMapping(tims);
                    }
                    else if (typeof(T) == typeof(ParkHolidayDate))
                    {
                        List<ParkHolidayDate> tims = new List<ParkHolidayDate>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkHolidayDate item = (ParkHolidayDate)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateParkHolidayDate(tims);
                    }
                    else if (typeof(T) == typeof(ParkCarTypeFeeRuleEX))
                    {
                        List<ParkCarTypeFeeRuleEX> tims = new List<ParkCarTypeFeeRuleEX>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkCarTypeFeeRuleEX item = (ParkCarTypeFeeRuleEX)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateParkCarTypeFeeRuleEX(tims);
                    }
                    else if (typeof(T) == typeof(ParkAreaFeeRuleEX))
                    {
                        List<ParkAreaFeeRuleEX> tims = new List<ParkAreaFeeRuleEX>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkAreaFeeRuleEX item = (ParkAreaFeeRuleEX)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateParkAreaFeeRuleEX(tims);
                    }
                    else if (typeof(T) == typeof(ParkFeeRuleEXTimePeriod))
                    {
                        List<ParkFeeRuleEXTimePeriod> tims = new List<ParkFeeRuleEXTimePeriod>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkFeeRuleEXTimePeriod item = (ParkFeeRuleEXTimePeriod)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateParkFeeRuleEXTimePeriod(tims);
                    }
                    else if (typeof(T) == typeof(ParkFeeRuleEXSubTimePeriod))
                    {
                        List<ParkFeeRuleEXSubTimePeriod> tims = new List<ParkFeeRuleEXSubTimePeriod>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkFeeRuleEXSubTimePeriod item = (ParkFeeRuleEXSubTimePeriod)(object)bean;
                            ids.Add(item.RecordID);
                            tims.Add(item);
                        }
                        sc.UpdateParkFeeRuleEXSubTimePeriod(tims);
                    }
                    else if (typeof(T) == typeof(ParkDerateQRcode))
                    {
                        List<ParkDerateQRcode> items = new List<ParkDerateQRcode>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkDerateQRcode item = (ParkDerateQRcode)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateParkDerateQRcode(items);
                    }


                    else if (typeof(T) == typeof(ParkDerate))
                    {
                        List<ParkDerate> items = new List<ParkDerate>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkDerate item = (ParkDerate)(object)bean;
                            ids.Add(item.DerateID);
                            items.Add(item);
                        }
                        sc.UpdateParkDerate(items);
                    }
                    else if (typeof(T) == typeof(ParkCarDerate))
                    {
                        List<ParkCarDerate> items = new List<ParkCarDerate>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkCarDerate item = (ParkCarDerate)(object)bean;
                            ids.Add(item.CarDerateID);
                            items.Add(item);
                        }
                        sc.UpdateParkCarDerate(items);
                    }
                    else if (typeof(T) == typeof(global::Common.Entities.WX.VisitorInfo))
                    {
                        List<global::Common.Entities.WX.VisitorInfo> items = new List<global::Common.Entities.WX.VisitorInfo>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            global::Common.Entities.WX.VisitorInfo item = (global::Common.Entities.WX.VisitorInfo)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateVisitorInfo(items);
                    }
                    else if (typeof(T) == typeof(ParkVisitor))
                    {
                        List<ParkVisitor> items = new List<ParkVisitor>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkVisitor item = (ParkVisitor)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateParkVisitor(items);
                    }
                    else if (typeof(T) == typeof(ParkReserveBit))
                    {
                        List<ParkReserveBit> items = new List<ParkReserveBit>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkReserveBit item = (ParkReserveBit)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateParkReserveBit(items);
                    }
                    #region 下载门禁通用信息
                    else if (typeof(T) == typeof(BaseDept))
                    {
                        List<BaseDept> items = new List<BaseDept>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            BaseDept item = (BaseDept)(object)bean;
                            ids.Add(item.DeptID);
                            items.Add(item);
                        }
                        sc.UpdateBaseDept(items);
                    }
                    else if (typeof(T) == typeof(global::Common.Entities.Door.DoorGate))
                    {
                        List<global::Common.Entities.Door.DoorGate> items = new List<global::Common.Entities.Door.DoorGate>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            global::Common.Entities.Door.DoorGate item = (global::Common.Entities.Door.DoorGate)(object)bean;
                            ids.Add(item.RecordId);
                            items.Add(item);
                        }
                        sc.UpdateDoorGate(items);
                    }
                    else if (typeof(T) == typeof(DoorArea))
                    {
                        List<DoorArea> items = new List<DoorArea>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            DoorArea item = (DoorArea)(object)bean;
                            ids.Add(item.AreaID);
                            items.Add(item);
                        }
                        sc.UpdateDoorArea(items);
                    }
                    else if (typeof(T) == typeof(DoorDevice))
                    {
                        List<DoorDevice> items = new List<DoorDevice>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            DoorDevice item = (DoorDevice)(object)bean;
                            ids.Add(item.DeviceID);
                            items.Add(item);
                        }
                        sc.UpdateDoorDevice(items);
                    }
                    else if (typeof(T) == typeof(DoorDevGrant))
                    {
                        List<DoorDevGrant> items = new List<DoorDevGrant>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            DoorDevGrant item = (DoorDevGrant)(object)bean;
                            ids.Add(item.GrantID);
                            items.Add(item);
                        }
                        sc.UpdateDoorDevGrant(items);
                    }
                    else if (typeof(T) == typeof(VisitorDevGrant))
                    {
                        List<VisitorDevGrant> items = new List<VisitorDevGrant>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            VisitorDevGrant item = (VisitorDevGrant)(object)bean;
                            ids.Add(item.GrantID);
                            items.Add(item);
                        }
                        sc.UpdateVisitorDevGrant(items);
                    }
                    else if (typeof(T) == typeof(DoorEvent))
                    {
                        List<DoorEvent> items = new List<DoorEvent>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            DoorEvent item = (DoorEvent)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateDoorEvent(items);
                    }
                    else if (typeof(T) == typeof(DoorEmployee))
                    {
                        List<DoorEmployee> items = new List<DoorEmployee>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            DoorEmployee item = (DoorEmployee)(object)bean;
                            ids.Add(item.EmpID);
                            items.Add(item);
                        }
                        sc.UpdateDoorEmployee(items);
                    }
                    else if (typeof(T) == typeof(global::Common.Entities.Door.DoorEmployeeFollow))
                    {
                        List<global::Common.Entities.Door.DoorEmployeeFollow> items = new List<global::Common.Entities.Door.DoorEmployeeFollow>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            global::Common.Entities.Door.DoorEmployeeFollow item = (global::Common.Entities.Door.DoorEmployeeFollow)(object)bean;
                            ids.Add(item.RecordId);
                            items.Add(item);
                        }
                        sc.UpdateDoorEmployeeFollow(items);
                    }
                    else if (typeof(T) == typeof(DoorEmployeePhoto))
                    {
                        List<DoorEmployeePhoto> items = new List<DoorEmployeePhoto>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            // Photo records need the image itself. The file at PhotoFilePath is
                            // fetched and stored base64-encoded in PhotoData before the batch is
                            // written.
                            DoorEmployeePhoto item = (DoorEmployeePhoto)(object)bean;
                            //下载图片信息
                            try
                            {
                                // The image fetch happens once per record, one after another,
                                // inside the table's download.
                                var imgbytes = HttpHelper.GetByteByRemoteURL(item.PhotoFilePath);
                                item.PhotoData = Convert.ToBase64String(imgbytes);
                            }
                            catch (Exception ex)
                            {
                                // On a failed fetch, the record is logged with its EmpID and
                                // skipped. It is neither written locally nor included in ids, so
                                // the platform gets no acknowledgement for it.
                                logger.Error("获取人员图片失败：" + item.EmpID, ex);
                                continue;
                            }

                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        // The batch may be smaller than the download, or empty, when image fetches
                        // failed. It is still passed to the update call.
                        sc.UpdateDoorEmployeePhoto(items);
                    }
                    else if (typeof(T) == typeof(global::Common.Entities.WX.VisitorInfoPhoto))
                    {
                        List<global::Common.Entities.WX.VisitorInfoPhoto> items = new List<global::Common.Entities.WX.VisitorInfoPhoto>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            global::Common.Entities.WX.VisitorInfoPhoto item = (global::Common.Entities.WX.VisitorInfoPhoto)(object)bean;
                            //下载图片信息
                            try
                            {
                                var imgbytes = HttpHelper.GetByteByRemoteURL(item.PhotoFilePath);
                                item.PhotoData = Convert.ToBase64String(imgbytes);
                            }
                            catch (Exception ex)
                            {
                                logger.Error("获取访客人员图片失败：" + item.VisitorID, ex);
                                // Same skip rule as for employee photos, logged by VisitorID
                                // instead.
                                continue;
                            }

                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        // Visitor photos are written through UpdateDoorVisitorInfoPhoto, not
                        // through a method named after the class.
                        sc.UpdateDoorVisitorInfoPhoto(items);
                    }
                    else if (typeof(T) == typeof(DoorTimePeriod))
                    {
                        List<DoorTimePeriod> items = new List<DoorTimePeriod>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            DoorTimePeriod item = (DoorTimePeriod)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateDoorTimePeriod(items);
                    }
                    else if (typeof(T) == typeof(DmDevParam))
                    {
                        List<DmDevParam> items = new List<DmDevParam>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            DmDevParam item = (DmDevParam)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateDmDevParam(items);
                    }
                    else if (typeof(T) == typeof(DmPeriod))
                    {
                        List<DmPeriod> items = new List<DmPeriod>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            DmPeriod item = (DmPeriod)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateDmPeriod(items);
                    }
                    else if (typeof(T) == typeof(DmTempLmt3))
                    {
                        List<DmTempLmt3> items = new List<DmTempLmt3>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            DmTempLmt3 item = (DmTempLmt3)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateDmTempLmt3(items);
                    }
                    else if (typeof(T) == typeof(DmWeekLmt3))
                    {
                        List<DmWeekLmt3> items = new List<DmWeekLmt3>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            DmWeekLmt3 item = (DmWeekLmt3)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateDmWeekLmt3(items);
                    }
                    #endregion

                    else if (typeof(T) == typeof(ParkOrder))
                    {
                        // Orders and IO records reach this point through DoDownloadCurrTableData,
                        // with explicit rd_parkorder or rd_iorecord names. Their ids come from
                        // RecordID.
                        List<ParkOrder> items = new List<ParkOrder>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkOrder item = (ParkOrder)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateParkOrder(items);
                    }
                    else if (typeof(T) == typeof(ParkIORecord))
                    {
                        List<ParkIORecord> items = new List<ParkIORecord>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkIORecord item = (ParkIORecord)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateParkIORecord(items);
                    }
                    else if (typeof(T) == typeof(ParkorderExpand))
                    {
                        List<ParkorderExpand> items = new List<ParkorderExpand>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkorderExpand item = (ParkorderExpand)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateParkorderExpand(items);
                    }
                    else if (typeof(T) == typeof(ParkPlateExpand))
                    {
                        List<ParkPlateExpand> items = new List<ParkPlateExpand>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkPlateExpand item = (ParkPlateExpand)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateParkPlateExpand(items);
                    }


                    else if (typeof(T) == typeof(ParkShare))
                    {
                        List<ParkShare> items = new List<ParkShare>();
                        foreach (T bean in PlatformBaseSite)
                        {
                            ParkShare item = (ParkShare)(object)bean;
                            ids.Add(item.RecordID);
                            items.Add(item);
                        }
                        sc.UpdateParkShare(items);
                    }
                    // The acknowledgement step runs only after the local update call has returned.
                    // The collected ids are sent as a JSON array in biz_content, for example
                    // ["a","b"], to the same URL segment used for the list request.
                    data = "biz_content=" + JsonHelper.GetJsonString(ids);
                    url = string.Format("{0}/api{1}/updateStatusByIds", this.IP, tablename);
                    strRestotal = PostData(url, data);
                    PlatformRestotal = JsonHelper.GetJson<PlatformResultModel>(strRestotal);
                    // A non-"1000" acknowledgement is only logged. The records are already stored
                    // locally, and errorMsg stays empty.
                    if (PlatformRestotal.subCode != "1000")
                    {
                        logger.Error("下载成功,更新平台状态" + tablename + ":" + PlatformRestotal.subMsg + "\r\n");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the HTTP calls, JSON parsing, reflection or the local update
                // ends up here. errorMsg gets the class name and message, so the next
                // ProcessChanged call in a full pass can report it.
                errorMsg = typeof(T).Name + "异常:" + ex.Message;
                logger.Error(typeof(T).Name + "下载信息异常" + ex.Message + "\r\n");
            }
        }
    }
}
