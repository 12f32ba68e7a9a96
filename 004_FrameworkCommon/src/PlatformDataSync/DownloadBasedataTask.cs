/*
 * Downloads the base data for one proxy number from a platform HTTP API and stores it locally, on
 * a background thread, while reporting progress through an event. Start records the platform
 * address and proxy number in shared fields, sets the running flag and launches DoTask, which runs
 * either the parking sequence or the door-access sequence. Each step calls DownloadModel or
 * DownloadModelBypage for one entity type: it posts a biz_content form to an endpoint built from
 * the type name, parses the JSON reply into a List of that type, sets HaveUpdate to 0 and hands
 * the list to UpdateStatus. UpdateStatus passes the list to the matching UpdateModelStateService
 * method. A sequence always runs to the end, because each step catches its own exceptions, and the
 * last step clears the running flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using Common.Core;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Door;
using Common.Entities.Parking;
using Common.Entities.WX;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Common.Model;
using System.Net;
namespace Framework.Common.PlatformDataSync
{
    /// <summary>
    /// Stateful downloader; IP, ProxyNo, _IsChannel and IsRuning are written by Start on the
    /// caller's thread and read by the worker thread, so one instance serves one download at a
    /// time.
    /// </summary>
    public class DownloadBasedataTask
    {
        /// <summary>
        /// Holds the shared instance handed out by GetInstance; every caller of GetInstance reads
        /// and writes the same fields and the same running flag.
        /// </summary>
        private static DownloadBasedataTask _Task;
        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call,
        /// so progress subscribers and Start callers must all go through this method to see the
        /// same download.
        /// </summary>
        public static DownloadBasedataTask GetInstance()
        {
            if (_Task == null)
            {
                _Task = new DownloadBasedataTask();
            }
            return _Task;
        }

        /// <summary>
        /// The first argument is the error text left by the previous download step, or empty if
        /// that step had no exception. The second is the label of the step now starting, and the
        /// third is a percentage from 0 to 100.
        /// </summary>
        public delegate void OnDownloadProcessChangedEvent(string errorMsg, string msg, double process);
        public event OnDownloadProcessChangedEvent OnDownloadProcessChanged;

        /// <summary>
        /// Starts a download unless one is already running. ip is used verbatim as the URL prefix,
        /// so it must carry the scheme and port the platform needs. ischannel picks the door-access
        /// sequence instead of the parking sequence.
        /// </summary>
        public void Start(string ip, string proxyno, bool ischannel = false)
        {
            // A second Start while a run is active returns at once, and its ip, proxyno and
            // ischannel are discarded rather than queued.
            if (IsRuning)
            {
                return;
            }
            else
            {
                // The fields are set before the thread starts so that DoTask and the download
                // methods read this call's values. IsRuning is set here, on the caller's thread,
                // so a Start that follows immediately is already refused.
                _IsChannel = ischannel;
                ProxyNo = proxyno;
                IP = ip;
                IsRuning = true;
                // The whole sequence runs on this one thread, so progress events are raised on it
                // and not on the caller's thread.
                System.Threading.Thread _thread = new System.Threading.Thread(new ThreadStart(DoTask));
                // As a background thread it does not keep the process alive; if the application
                // exits mid-run, the download stops wherever it is.
                _thread.IsBackground = true;
                _thread.Start();
            }
        }
        /// <summary>
        /// Chooses one of the two sequences from the flag captured by Start; each sequence clears
        /// IsRuning when it finishes.
        /// </summary>
        private void DoTask()
        {
            if (_IsChannel)
            {
                DownLoadChanneldata();
            }
            else
            {
                DownLoadParkingdata();
            }
        }
        /// <summary>
        /// Parking sequence: it downloads the types one after another in a fixed order and raises a
        /// progress event before each, rising from 3 to 99 and then 100. Employees, plates, grants,
        /// plate expansions, scope authorizations and the user mappings use the paged endpoint;
        /// every other type uses the single-request endpoint.
        /// </summary>
        private void DownLoadParkingdata()
        {
            // The first event carries an empty error because no step has run yet.
            ProcessChanged("", "开始下载设备数据", 3);
            string ErrorMsg = "";
            //设备信息
            DownloadModel<ParkDevice>(out ErrorMsg);
            // Each ProcessChanged passes ErrorMsg from the step just completed. For example, an
            // exception while fetching ParkDevice is reported together with the "company" progress
            // text at 5%, not at 3%.
            ProcessChanged(ErrorMsg, "开始下载公司数据", 5);
            //公司
            DownloadModel<BaseCompany>(out ErrorMsg);

            //小区
            ProcessChanged(ErrorMsg, "开始下载小区数据", 7);
            DownloadModel<BaseVillage>(out ErrorMsg);

            //停车场
            ProcessChanged(ErrorMsg, "开始下载车场信息", 9);
            DownloadModel<BaseParkinfo>(out ErrorMsg);

            //部门 
            ProcessChanged(ErrorMsg, "开始下载部门信息", 11);
            DownloadModel<BaseDept>(out ErrorMsg);

            //用户信息
            ProcessChanged(ErrorMsg, "开始下载用户信息", 13);
            // Paged download, fetched 400 records per request until the platform returns no more.
            DownloadModelBypage<BaseEmployee>(out ErrorMsg);

            //停车场备注
            ProcessChanged(ErrorMsg, "开始下载车场备注", 15);
            DownloadModel<BasePassRemark>(out ErrorMsg);

            //车辆信息
            ProcessChanged(ErrorMsg, "开始下载车牌信息", 18);
            DownloadModelBypage<EmployeePlate>(out ErrorMsg);

            //进出记录
            ProcessChanged(ErrorMsg, "开始下载进出记录信息", 22);
            DownloadModel<ParkIORecord>(out ErrorMsg);

            ////区域  
            ProcessChanged(ErrorMsg, "开始下载区域", 25);
            DownloadModel<ParkArea>(out ErrorMsg);

            ProcessChanged(ErrorMsg, "开始下载黑名单", 28);
            DownloadModel<ParkBlacklist>(out ErrorMsg);

            ////岗亭信息
            ProcessChanged(ErrorMsg, "开始下载岗亭信息", 32);
            DownloadModel<ParkBox>(out ErrorMsg);
            //暂留配置
            ProcessChanged(ErrorMsg, "开始下载CardSuspendPlan", 37);
            DownloadModel<ParkCardSuspendPlan>(out ErrorMsg);
            //停车类型
            ProcessChanged(ErrorMsg, "开始下载车型", 41);
            DownloadModel<ParkCarModel>(out ErrorMsg);
            //车辆类型
            ProcessChanged(ErrorMsg, "开始下载车类", 45);
            DownloadModel<ParkCarType>(out ErrorMsg);

            //收费规则
            ProcessChanged(ErrorMsg, "开始下载收费规则", 50);
            DownloadModel<ParkFeeRule>(out ErrorMsg);

            //收费规则配置
            ProcessChanged(ErrorMsg, "开始下载收费规则配置", 52);
            DownloadModel<ParkFeeRuleDetail>(out ErrorMsg);

            //车型收费规则配置
            ProcessChanged(ErrorMsg, "开始下载车型收费规则", 55);
            DownloadModel<ParkCarTypeFeeRuleEX>(out ErrorMsg);

            //区域收费规则配置
            ProcessChanged(ErrorMsg, "开始下载区域收费规则配置", 59);
            DownloadModel<ParkAreaFeeRuleEX>(out ErrorMsg);

            //区域时段收费规则配置
            ProcessChanged(ErrorMsg, "开始下载区域时段收费规则配置", 62);
            DownloadModel<ParkFeeRuleEXTimePeriod>(out ErrorMsg);

            //区域子时段收费规则配置
            ProcessChanged(ErrorMsg, "开始下载区域子时段收费规则配置", 65);
            DownloadModel<ParkFeeRuleEXSubTimePeriod>(out ErrorMsg);

            ////节假日配置
            ProcessChanged(ErrorMsg, "开始下载节假日配置", 67);
            DownloadModel<ParkHolidayDate>(out ErrorMsg);

            ////车场通道
            ProcessChanged(ErrorMsg, "开始下载收费通道", 69);
            DownloadModel<ParkGate>(out ErrorMsg);


            //停车授权信息
            ProcessChanged(ErrorMsg, "开始下载授权信息", 72);
            // Paged like the employee step; a failure on one page leaves the earlier pages already
            // stored.
            DownloadModelBypage<ParkGrant>(out ErrorMsg);

            //车牌授权关联模型
            ProcessChanged(ErrorMsg, "开始下载授权扩展信息", 74);
            DownloadModelBypage<ParkPlateExpand>(out ErrorMsg);

            //商户
            ProcessChanged(ErrorMsg, "开始下载商户信息", 76);
            DownloadModel<ParkSeller>(out ErrorMsg);

            //打折规则
            ProcessChanged(ErrorMsg, "开始下载打折规则", 78);
            DownloadModel<ParkDerate>(out ErrorMsg);

            //角色操作模块授权表
            ProcessChanged(ErrorMsg, "开始下载SysRoleAuthorize", 80);
            DownloadModel<SysRoleAuthorize>(out ErrorMsg);
            //角色表
            ProcessChanged(ErrorMsg, "开始下载SysRoles", 83);
            DownloadModel<SysRoles>(out ErrorMsg);
            //sys_scope
            ProcessChanged(ErrorMsg, "开始下载SysScope", 87);
            DownloadModel<SysScope>(out ErrorMsg);

            //打折信息表
            ProcessChanged(ErrorMsg, "开始下载ParkDerateQRcode", 88);
            DownloadModel<ParkDerateQRcode>(out ErrorMsg);
            //授权表
            ProcessChanged(ErrorMsg, "开始下载SysScopeAuthorize", 90);
            // This sequence pages SysScopeAuthorize, while the door-access sequence fetches it in
            // one request from listByProxyNo.
            DownloadModelBypage<SysScopeAuthorize>(out ErrorMsg);
            //用户表
            ProcessChanged(ErrorMsg, "开始下载SysUser", 93);
            DownloadModel<SysUser>(out ErrorMsg);

            //预留车位
            ProcessChanged(ErrorMsg, "开始下载ParkReserveBit", 96);
            DownloadModel<ParkReserveBit>(out ErrorMsg);

            ProcessChanged(ErrorMsg, "开始下载SysUserRolesMapping", 98);
            DownloadModelBypage<SysUserRolesMapping>(out ErrorMsg);
            ProcessChanged(ErrorMsg, "开始下载SysUserScopeMapping", 99);
            DownloadModelBypage<SysUserScopeMapping>(out ErrorMsg);

            // The 100% event carries the error from the SysUserScopeMapping step, so that error
            // only appears on this final event.
            ProcessChanged(ErrorMsg, "下载完成", 100);
            // Cleared after the last event, so a handler that calls Start while handling the 100%
            // event is still refused.
            IsRuning = false;
        }

        /// <summary>
        /// Door-access sequence: companies, villages, door areas, gates, devices and their
        /// parameters, time periods, week and custom period settings, departments, employees and
        /// their photos and follows, visitors and their photos, then the system scope, user and
        /// mapping tables. Every step here uses the single-request endpoint; none are paged.
        /// </summary>
        private void DownLoadChanneldata()
        {
            // Starts empty so that the first progress event at 5% reports no error.
            string ErrorMsg = "";


            //公司
            ProcessChanged(ErrorMsg, "开始下载公司数据", 5);
            DownloadModel<BaseCompany>(out ErrorMsg);

            //小区
            ProcessChanged(ErrorMsg, "开始下载小区数据", 10);
            DownloadModel<BaseVillage>(out ErrorMsg);


            ProcessChanged(ErrorMsg, "开始下载区域信息", 13);
            DownloadModel<DoorArea>(out ErrorMsg);

            ProcessChanged(ErrorMsg, "开始下载通道信息", 16);
            DownloadModel<DoorGate>(out ErrorMsg);
            //设备信息
            ProcessChanged(ErrorMsg, "开始下载设备信息", 21);
            DownloadModel<DoorDevice>(out ErrorMsg);

            //设备参数
            ProcessChanged(ErrorMsg, "开始下载设备参数", 24);
            DownloadModel<DoorDeviceParam>(out ErrorMsg);

            //时间段信息
            ProcessChanged(ErrorMsg, "开始下载时间段信息", 28);
            DownloadModel<DoorTimePeriod>(out ErrorMsg);

            //星期设置
            ProcessChanged(ErrorMsg, "开始下载星期设置", 31);
            DownloadModel<DmWeekLmt3>(out ErrorMsg);

            ProcessChanged(ErrorMsg, "开始下载自定义时段设置", 35);
            DownloadModel<DmPeriod>(out ErrorMsg);

            ProcessChanged(ErrorMsg, "开始下载人员组", 38);
            // BaseDept is also fetched in the parking sequence, and both sequences store it
            // through the same UpdateBaseDept call.
            DownloadModel<BaseDept>(out ErrorMsg);
            //用户信息
            ProcessChanged(ErrorMsg, "开始下载用户", 42);
            DownloadModel<DoorEmployee>(out ErrorMsg);


            //用户照片
            ProcessChanged(ErrorMsg, "开始下载用户照片", 48);
            DownloadModel<DoorEmployeePhoto>(out ErrorMsg);


            ProcessChanged(ErrorMsg, "开始下载关注用户", 51);
            DownloadModel<DoorEmployeeFollow>(out ErrorMsg);
            //访客信息
            ProcessChanged(ErrorMsg, "开始下载访客", 56);
            DownloadModel<VisitorInfo>(out ErrorMsg);
            //访客图片
            ProcessChanged(ErrorMsg, "开始下载访客图片", 61);
            DownloadModel<VisitorInfoPhoto>(out ErrorMsg);

            ProcessChanged(ErrorMsg, "开始下载SysScopeAuthorize", 80);
            // Unlike the parking sequence, SysScopeAuthorize and the two user mappings below are
            // fetched whole from listByProxyNo rather than page by page.
            DownloadModel<SysScopeAuthorize>(out ErrorMsg);
            //用户表
            ProcessChanged(ErrorMsg, "开始下载SysUser", 84);
            DownloadModel<SysUser>(out ErrorMsg);

            //预留车位
            ProcessChanged(ErrorMsg, "开始下载ParkReserveBit", 89);
            DownloadModel<ParkReserveBit>(out ErrorMsg);

            ProcessChanged(ErrorMsg, "开始下载SysUserRolesMapping", 93);
            DownloadModel<SysUserRolesMapping>(out ErrorMsg);
            ProcessChanged(ErrorMsg, "开始下载SysUserScopeMapping", 96);
            DownloadModel<SysUserScopeMapping>(out ErrorMsg);

            ProcessChanged(ErrorMsg, "下载完成", 100);
            // Reached even if every step failed, because each download method catches its own
            // exceptions.
            IsRuning = false;
        }

        /// <summary>
        ///  进度改变，后台显示
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <param name="msg"></param>
        /// <param name="process"></param>
        private void ProcessChanged(string errorMsg, string msg, double process)
        {
            // With no subscriber the progress is dropped without error; subscribers run on the
            // download thread and must marshal any UI updates themselves.
            if (OnDownloadProcessChanged != null)
            {
                OnDownloadProcessChanged(errorMsg, msg, process);
            }
        }
        /// <summary>
        /// Every download failure, whether a non-1000 subCode or an exception, is written to this
        /// logger; only exceptions also reach the progress event.
        /// </summary>
        private Logger logger = LogManager.GetLogger("下载平台基础数据");
        /// <summary>
        /// Platform address prefix set by Start; DownloadModel and DownloadModelBypage put it in
        /// front of "/api" plus the type name.
        /// </summary>
        private string IP = "";
        /// <summary>
        /// Proxy number copied into every request body to select this proxy's records.
        /// </summary>
        private string ProxyNo = "";
        /// <summary>
        /// True from Start until the end of the chosen sequence; it is the only guard against
        /// overlapping runs.
        /// </summary>
        private bool IsRuning = false;
        /// <summary>
        /// Set by Start; true runs DownLoadChanneldata, false runs DownLoadParkingdata.
        /// </summary>
        private bool _IsChannel = false;
        /// <summary>
        /// postdata
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string PostData(string url, string data)
        {
            // A new WebClient is built for each request, so no headers or state carry over from
            // one request to the next.
            WebClient wb = new WebClient();
            wb.Encoding = System.Text.Encoding.UTF8;
            // Declares a form body; callers pass "biz_content=" followed by the JSON, and that
            // string is sent as given.
            wb.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
            byte[] I = System.Text.Encoding.UTF8.GetBytes(data);
            // UploadData blocks until the response arrives. A non-success HTTP status or a network
            // failure throws, and the calling download method catches it.
            byte[] R = wb.UploadData(url, "POST", I);
            string strResult = System.Text.Encoding.UTF8.GetString(R);
            return strResult;
        }
        /// <summary>
        /// DownLoadData
        /// </summary>
        /// <param name="errorMsg"></param>
        private void DownloadModel<T>(out string errorMsg)
        {
            // Stays empty when the platform answers with a non-1000 subCode; only exceptions set
            // it.
            errorMsg = "";
            try
            {

                // The request carries only the proxy number, so each call fetches every record of
                // type T for that proxy at once.
                PlatformGetData data = new PlatformGetData();
                data.proxyNo = ProxyNo;
                string postdata = "biz_content=" + JsonHelper.GetJsonString(data);
                // The endpoint is built from the CLR type name: for T = ParkBox the URL becomes IP
                // + "/apiParkBox/listByProxyNo". Renaming an entity class therefore changes the
                // endpoint it calls.
                string url = string.Format("{0}/api{1}/listByProxyNo", IP, typeof(T).Name);
                string json = PostData(url, postdata);
                PlatformResultModel result = JsonHelper.GetJson<PlatformResultModel>(json);
                // "1000" is the only subCode accepted; any other value logs subMsg and skips this
                // type without storing anything.
                if (result.subCode != "1000")
                {
                    logger.Error(" 下载失败" + typeof(T).Name + ":" + result.subMsg + "\r\n");
                    return;
                }
                // datas is turned back into a JSON string and parsed as a List of T. If datas is
                // null, ToString throws and the catch reports it, whereas the paged version treats
                // null as the end of the data.
                List<T> obj = JsonHelper.GetJson<List<T>>(result.datas.ToString());
                Type pType = typeof(T);
                // The HaveUpdate property is looked up by reflection; types without it are stored
                // unchanged, and types that have it get 0 on every downloaded item before storage.
                var HaveUpdatePro = pType.GetProperty("HaveUpdate");
                foreach (var item in obj)
                {
                    if (HaveUpdatePro != null)
                    {
                        HaveUpdatePro.SetValue(item, 0, null);
                    }
                }
                // The whole list is stored in one UpdateStatus call, even when it is empty.
                UpdateStatus(obj);

            }
            catch (Exception ex)
            {
                // The message combines the type name and the exception text, and the next progress
                // event of the running sequence reports it.
                errorMsg = typeof(T).Name + "异常:" + ex.Message;
                logger.Error(typeof(T).Name + "下载信息异常" + ex.Message + "\r\n");
            }
        }

        /// <summary>
        /// Same request and storage path as DownloadModel, but it walks listPageByProxyNo one page
        /// at a time and stores each page as soon as it arrives.
        /// </summary>
        private void DownloadModelBypage<T>(out string errorMsg)
        {
            errorMsg = "";
            try
            {
                bool isgood = false;
                // Pages are numbered from 1.
                int page = 1;
                while (!isgood)
                {
                    PlatformGetPageData data = new PlatformGetPageData();
                    data.proxyNo = ProxyNo;
                    data.page = page;
                    // With 400 records per page, 950 records are fetched as pages 1 (400), 2 (400)
                    // and 3 (150); a fourth request is then still made. A short page does not end
                    // the loop; it ends only when a reply has null datas or an empty list.
                    data.limit = 400;
                    string postdata = "biz_content=" + JsonHelper.GetJsonString(data);
                    // Built from the type name like the single-request URL, for example IP +
                    // "/apiParkGrant/listPageByProxyNo".
                    string url = string.Format("{0}/api{1}/listPageByProxyNo", IP, typeof(T).Name);
                    string json = PostData(url, postdata);
                    PlatformResultModel result = JsonHelper.GetJson<PlatformResultModel>(json);
                    // A non-1000 subCode on any page ends the whole download of T. Pages already
                    // stored stay stored, and errorMsg stays empty.
                    if (result.subCode != "1000")
                    {
                        logger.Error(" 下载失败" + typeof(T).Name + ":" + result.subMsg + "\r\n");
                        return;
                    }
                    // A null datas is the normal end of the data here, not an error.
                    if(result.datas==null)
                    {
                        isgood = true;
                        break;
                    }
                    List<T> obj = JsonHelper.GetJson<List<T>>(result.datas.ToString());
                    // An empty or null list also ends the loop; only a non-empty page moves on to
                    // the next page number.
                    if(obj!=null && obj.Count>0)
                    {
                        Type pType = typeof(T);
                        var HaveUpdatePro = pType.GetProperty("HaveUpdate");
                        foreach (var item in obj)
                        {
                            if (HaveUpdatePro != null)
                            {
                                HaveUpdatePro.SetValue(item, 0, null);
                            }
                        }
                        UpdateStatus(obj);
                        // The page number advances only after the current page has been stored, so
                        // an exception in UpdateStatus stops the loop without skipping or
                        // repeating a page.
                        page++;
                    }
                    else
                    {
                        // Both break statements leave the while at once; isgood is set as well, so
                        // the loop condition agrees with the exit.
                        isgood = true;
                        break;
                    }
                    
                }


            }
            catch (Exception ex)
            {
                // Reported like DownloadModel; pages stored before the exception are kept.
                errorMsg = typeof(T).Name + "异常:" + ex.Message;
                logger.Error(typeof(T).Name + "下载信息异常" + ex.Message + "\r\n");
            }
        }

        /// <summary>
        /// 更新最后跟新时间
        /// </summary>
        /// <param name="listmodel"></param>
        private void UpdateStatus<T>(List<T> listmodel)
        {
            // One service object serves this call. Each branch matches typeof(T) exactly, so a
            // subclass of a listed type matches no branch, and a type with no branch is dropped
            // without storage or logging. The long branches copy items through (object) because a
            // generic T cannot be cast straight to a concrete type; the one-line branches at the
            // end do the same copy with Cast and ToList.
            UpdateModelStateService service = new UpdateModelStateService();
            // The list is dispatched on the exact runtime type of T; every type that the parking
            // and door-access paths download has a branch here.
            if (typeof(T) == typeof(ParkDevice))
            {
                // A new list of the concrete type is built here because the service methods take
                // typed lists, not List of T; every item is copied in its original order.
                List<ParkDevice> list = new List<ParkDevice>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkDevice)(object)item);
                }
                service.UpdateParkDevice(list);
            }
            else if (typeof(T) == typeof(BaseCompany))
            {
                List<BaseCompany> list = new List<BaseCompany>();
                foreach (var item in listmodel)
                {
                    list.Add((BaseCompany)(object)item);
                }
                service.UpdateBaseCompany(list);
            }
            else if (typeof(T) == typeof(BaseEmployee))
            {
                List<BaseEmployee> list = new List<BaseEmployee>();
                foreach (var item in listmodel)
                {
                    list.Add((BaseEmployee)(object)item);
                }
                service.UpdateBaseEmployee(list);
            }
            else if (typeof(T) == typeof(BaseParkinfo))
            {
                List<BaseParkinfo> list = new List<BaseParkinfo>();
                foreach (var item in listmodel)
                {
                    list.Add((BaseParkinfo)(object)item);
                }
                service.UpdateBaseParkinfo(list);
            }
            else if (typeof(T) == typeof(BasePassRemark))
            {
                List<BasePassRemark> list = new List<BasePassRemark>();
                foreach (var item in listmodel)
                {
                    list.Add((BasePassRemark)(object)item);
                }
                service.UpdateBasePassRemark(list);
            }
            else if (typeof(T) == typeof(BaseVillage))
            {
                List<BaseVillage> list = new List<BaseVillage>();
                foreach (var item in listmodel)
                {
                    list.Add((BaseVillage)(object)item);
                }
                service.UpdateBaseVillage(list);
            }
            else if (typeof(T) == typeof(EmployeePlate))
            {
                List<EmployeePlate> list = new List<EmployeePlate>();
                foreach (var item in listmodel)
                {
                    list.Add((EmployeePlate)(object)item);
                }
                service.UpdateEmployeePlate(list);
            }
            else if (typeof(T) == typeof(ParkArea))
            {
                List<ParkArea> list = new List<ParkArea>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkArea)(object)item);
                }
                service.UpdateParkArea(list);
            }
            else if (typeof(T) == typeof(ParkBlacklist))
            {
                List<ParkBlacklist> list = new List<ParkBlacklist>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkBlacklist)(object)item);
                }
                service.UpdateParkBlacklist(list);
            }
            else if (typeof(T) == typeof(ParkBox))
            {
                List<ParkBox> list = new List<ParkBox>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkBox)(object)item);
                }
                service.UpdateParkBox(list);
            }
            else if (typeof(T) == typeof(ParkCardSuspendPlan))
            {
                List<ParkCardSuspendPlan> list = new List<ParkCardSuspendPlan>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkCardSuspendPlan)(object)item);
                }
                service.UpdateParkCardSuspendPlan(list);
            }
            else if (typeof(T) == typeof(ParkCarModel))
            {
                List<ParkCarModel> list = new List<ParkCarModel>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkCarModel)(object)item);
                }
                service.UpdateParkCarModel(list);
            }
            else if (typeof(T) == typeof(ParkCarType))
            {
                List<ParkCarType> list = new List<ParkCarType>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkCarType)(object)item);
                }
                service.UpdateParkCarType(list);
            }
            else if (typeof(T) == typeof(ParkDeviceParam))
            {
                List<ParkDeviceParam> list = new List<ParkDeviceParam>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkDeviceParam)(object)item);
                }
                service.UpdateParkDeviceParam(list);
            }
            else if (typeof(T) == typeof(ParkFeeRule))
            {
                List<ParkFeeRule> list = new List<ParkFeeRule>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkFeeRule)(object)item);
                }
                service.UpdateParkFeeRule(list);
            }
            else if (typeof(T) == typeof(ParkFeeRuleDetail))
            {
                List<ParkFeeRuleDetail> list = new List<ParkFeeRuleDetail>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkFeeRuleDetail)(object)item);
                }
                service.UpdateParkFeeRuleDetail(list);
            }
            else if (typeof(T) == typeof(ParkGate))
            {
                List<ParkGate> list = new List<ParkGate>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkGate)(object)item);
                }
                service.UpdateParkGate(list);
            }
            else if (typeof(T) == typeof(ParkGrant))
            {
                List<ParkGrant> list = new List<ParkGrant>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkGrant)(object)item);
                }
                service.UpdateParkGrant(list);
            }
            else if (typeof(T) == typeof(ParkSeller))
            {
                List<ParkSeller> list = new List<ParkSeller>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkSeller)(object)item);
                }
                service.UpdateParkSeller(list);
            }
            else if (typeof(T) == typeof(SysRoleAuthorize))
            {
                List<SysRoleAuthorize> list = new List<SysRoleAuthorize>();
                foreach (var item in listmodel)
                {
                    list.Add((SysRoleAuthorize)(object)item);
                }
                service.UpdateSysRoleAuthorize(list);
            }
            else if (typeof(T) == typeof(SysRoles))
            {
                List<SysRoles> list = new List<SysRoles>();
                foreach (var item in listmodel)
                {
                    list.Add((SysRoles)(object)item);
                }
                service.UpdateSysRoles(list);
            }
            else if (typeof(T) == typeof(SysScope))
            {
                List<SysScope> list = new List<SysScope>();
                foreach (var item in listmodel)
                {
                    list.Add((SysScope)(object)item);
                }
                service.UpdateSysScope(list);
            }
            else if (typeof(T) == typeof(SysScopeAuthorize))
            {
                List<SysScopeAuthorize> list = new List<SysScopeAuthorize>();
                foreach (var item in listmodel)
                {
                    list.Add((SysScopeAuthorize)(object)item);
                }
                service.UpdateSysScopeAuthorize(list);
            }
            else if (typeof(T) == typeof(SysUser))
            {
                List<SysUser> list = new List<SysUser>();
                foreach (var item in listmodel)
                {
                    list.Add((SysUser)(object)item);
                }
                service.UpdateSysUser(list);
            }
            else if (typeof(T) == typeof(SysUserRolesMapping))
            {
                List<SysUserRolesMapping> list = new List<SysUserRolesMapping>();
                foreach (var item in listmodel)
                {
                    list.Add((SysUserRolesMapping)(object)item);
                }
                service.UpdateSysUserRolesMapping(list);
            }
            else if (typeof(T) == typeof(SysUserScopeMapping))
            {
                List<SysUserScopeMapping> list = new List<SysUserScopeMapping>();
                foreach (var item in listmodel)
                {
                    list.Add((SysUserScopeMapping)(object)item);
                }
                service.UpdateSysUserScopeMapping(list);
            }
            else if (typeof(T) == typeof(ParkCarTypeFeeRuleEX))
            {
                List<ParkCarTypeFeeRuleEX> list = new List<ParkCarTypeFeeRuleEX>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkCarTypeFeeRuleEX)(object)item);
                }
                service.UpdateParkCarTypeFeeRuleEX(list);
            }
            else if (typeof(T) == typeof(ParkAreaFeeRuleEX))
            {
                List<ParkAreaFeeRuleEX> list = new List<ParkAreaFeeRuleEX>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkAreaFeeRuleEX)(object)item);
                }
                service.UpdateParkAreaFeeRuleEX(list);
            }
            else if (typeof(T) == typeof(ParkFeeRuleEXTimePeriod))
            {
                List<ParkFeeRuleEXTimePeriod> list = new List<ParkFeeRuleEXTimePeriod>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkFeeRuleEXTimePeriod)(object)item);
                }
                service.UpdateParkFeeRuleEXTimePeriod(list);
            }
            else if (typeof(T) == typeof(ParkFeeRuleEXSubTimePeriod))
            {
                List<ParkFeeRuleEXSubTimePeriod> list = new List<ParkFeeRuleEXSubTimePeriod>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkFeeRuleEXSubTimePeriod)(object)item);
                }
                service.UpdateParkFeeRuleEXSubTimePeriod(list);
            }
            else if (typeof(T) == typeof(ParkHolidayDate))
            {
                List<ParkHolidayDate> list = new List<ParkHolidayDate>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkHolidayDate)(object)item);
                }
                service.UpdateParkHolidayDate(list);
            }
            else if (typeof(T) == typeof(ParkDerateQRcode))
            {
                List<ParkDerateQRcode> list = new List<ParkDerateQRcode>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkDerateQRcode)(object)item);
                }
                service.UpdateParkDerateQRcode(list);
            }
            else if (typeof(T) == typeof(ParkDerate))
            {
                List<ParkDerate> list = new List<ParkDerate>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkDerate)(object)item);
                }
                service.UpdateParkDerate(list);
            }
            else if (typeof(T) == typeof(ParkReserveBit))
            {
                List<ParkReserveBit> list = new List<ParkReserveBit>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkReserveBit)(object)item);
                }
                service.UpdateParkReserveBit(list);
            }
            else if (typeof(T) == typeof(ParkIORecord))
            {
                List<ParkIORecord> list = new List<ParkIORecord>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkIORecord)(object)item);
                }
                service.UpdateParkIORecord(list);
            }
            else if (typeof(T) == typeof(ParkorderExpand))
            {
                List<ParkorderExpand> list = new List<ParkorderExpand>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkorderExpand)(object)item);
                }
                service.UpdateParkorderExpand(list);
            }
            else if (typeof(T) == typeof(ParkPlateExpand))
            {
                List<ParkPlateExpand> list = new List<ParkPlateExpand>();
                foreach (var item in listmodel)
                {
                    list.Add((ParkPlateExpand)(object)item);
                }
                service.UpdateParkPlateExpand(list);
            }
            else if (typeof(T) == typeof(BaseDept)) service.UpdateBaseDept(listmodel.Cast<BaseDept>().ToList());
            else if (typeof(T) == typeof(DoorArea)) service.UpdateDoorArea(listmodel.Cast<DoorArea>().ToList());
            else if (typeof(T) == typeof(DoorGate)) service.UpdateDoorGate(listmodel.Cast<DoorGate>().ToList());
            else if (typeof(T) == typeof(DoorDevice)) service.UpdateDoorDevice(listmodel.Cast<DoorDevice>().ToList());
            else if (typeof(T) == typeof(DoorDeviceParam)) service.UpdateDoorDeviceParam(listmodel.Cast<DoorDeviceParam>().ToList());
            else if (typeof(T) == typeof(DoorTimePeriod)) service.UpdateDoorTimePeriod(listmodel.Cast<DoorTimePeriod>().ToList());
            else if (typeof(T) == typeof(DmWeekLmt3)) service.UpdateDmWeekLmt3(listmodel.Cast<DmWeekLmt3>().ToList());
            else if (typeof(T) == typeof(DmPeriod)) service.UpdateDmPeriod(listmodel.Cast<DmPeriod>().ToList());
            else if (typeof(T) == typeof(DoorEmployee)) service.UpdateDoorEmployee(listmodel.Cast<DoorEmployee>().ToList());
            else if (typeof(T) == typeof(DoorEmployeePhoto)) service.UpdateDoorEmployeePhoto(listmodel.Cast<DoorEmployeePhoto>().ToList());
            else if (typeof(T) == typeof(DoorEmployeeFollow)) service.UpdateDoorEmployeeFollow(listmodel.Cast<DoorEmployeeFollow>().ToList());
            else if (typeof(T) == typeof(VisitorInfo)) service.UpdateVisitorInfo(listmodel.Cast<VisitorInfo>().ToList());
            else if (typeof(T) == typeof(VisitorInfoPhoto)) service.UpdateDoorVisitorInfoPhoto(listmodel.Cast<VisitorInfoPhoto>().ToList());

        }
    }
}
