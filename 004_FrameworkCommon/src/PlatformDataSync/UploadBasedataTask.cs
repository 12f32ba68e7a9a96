/*
 * Copies local records to a remote platform over HTTP, in batches and on a background thread.
 * Start or ReStart launches DoTask. DoTask first waits until CanUpLoad reports that the platform
 * accepts this site, then runs the access-control sequence or the parking sequence every
 * _TaskInterval seconds. Each step calls the generic UploadModel, which asks PlatformDataPlugin
 * for pending rows of one type and posts them as URL-encoded JSON to IP + "/api" + type name +
 * "/upload". When the reply has subCode "1000", it marks those rows' IDs as uploaded. The other
 * two UploadModel overloads post lists or JSON strings supplied by the caller through the same
 * endpoint pattern, and progress reaches subscribers through OnUploadProcessChanged.
 */
using System;
using Framework.Utils.Helpers;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Common.Entities.Parking;
using Common.Utilities.Helpers;
using System.Net;
using System.Reflection;
using Common.Entities;
using Common.Entities.WX;
using Common.Entities.Door;
using Common.Entities.BaseData;
using Framework.Common.Model;
using Common.Core;

namespace Framework.Common.PlatformDataSync
{
    /// <summary>
    /// Used as a single shared instance through GetInstance. Its fields are written by the caller's
    /// thread in Start, ReStart and Stop, and read by the worker thread in DoTask.
    /// </summary>
    public class UploadBasedataTask
    {
        private Logger logger = LogManager.GetLogger("上传线下数据");
        /// <summary>
        /// Passed to GetNeedUpdateModles as the batch size. The generic UploadModel also reports it
        /// as num after any non-empty successful batch, whatever the batch's real size.
        /// </summary>
        private int PageNum = 50;
        /// <summary>
        /// Checked at the top of every UploadModel overload. When it is true, each upload returns
        /// with errorMsg set and sends nothing, but the DoTask loop keeps running and keeps raising
        /// progress events.
        /// </summary>
        public bool StopUpload = false;
        /// <summary>
        /// Base URL of the platform. Start sets it together with ProxyNo and UpdateVersion, and
        /// ReStart reuses whatever Start last stored.
        /// </summary>
        private string IP = "";
        private string ProxyNo = "";
        /// <summary>
        /// Sent as the version field of the whetherToExamine check in IsVillageCanUpload.
        /// </summary>
        private int UpdateVersion = 40;
        /// <summary>
        /// Loop condition of DoTask. Start and ReStart set it to true, and Stop sets it to false.
        /// </summary>
        private bool IsRuning = false;
        /// <summary>
        /// Seconds to wait between full upload passes. With the default of 5, DoTask sleeps 5000
        /// ms.
        /// </summary>
        private int _TaskInterval = 5;
        private Thread _Thread = null;
        /// <summary>
        /// Chooses the pass that DoTask runs: true runs DoUploadChannelData, false runs
        /// DoUploadParkingData.
        /// </summary>
        private bool _IsChannel = false;
        /// <summary>
        /// Caches whether the platform check has already run. CanUpLoad makes the HTTP check only
        /// while this is false.
        /// </summary>
        private bool isCheckUpload = false;
        /// <summary>
        /// Set to true once the platform check succeeds. CanUpLoad returns it on every later call
        /// while isCheckUpload stays true.
        /// </summary>
        private bool isCanUpload = false;
        private static UploadBasedataTask _Task;

        /// <summary>
        /// Creates the instance on the first call and returns that same object on later calls.
        /// </summary>
        public static UploadBasedataTask GetInstance()
        {
            if (_Task == null)
            {
                _Task = new UploadBasedataTask();
            }
            return _Task;
        }

        /// <summary>
        /// errorMsg carries the error from the previous upload step, msg labels the step about to
        /// start, and process is a percentage from 0 to 100.
        /// </summary>
        public delegate void OnUploadProcessChangedEvent(string errorMsg,string msg, double process);
        public event OnUploadProcessChangedEvent OnUploadProcessChanged;
        
        /// <summary>
        /// Aborts any running worker before storing the new settings, so only the thread started
        /// here runs DoTask. The thread is a background thread, so it does not keep the process
        /// alive at exit.
        /// </summary>
        public void Start(string ip, string proxyno, int updateVersion, bool isChannel = false)
        {

            if (IsRuning && _Thread != null)
            {
                try
                {
                     _Thread.Abort();
                }
                catch { }
               
            }
            _IsChannel = isChannel;
            IP = ip;
            ProxyNo = proxyno;
            UpdateVersion = updateVersion;
            IsRuning = true;
            _Thread = new Thread(DoTask);
            _Thread.IsBackground = true;
            _Thread.Start();
        }
        /// <summary>
        /// Clears the cached platform check so the new worker asks the platform again. IP, ProxyNo,
        /// UpdateVersion and the channel mode keep the values Start last stored.
        /// </summary>
        public void ReStart()
        {
            isCheckUpload = false;
            if (IsRuning && _Thread != null)
            {
                try
                {
                    _Thread.Abort();
                }
                catch { }

            }
            IsRuning = true;
            _Thread = new Thread(DoTask);
            _Thread.IsBackground = true;
            _Thread.Start();
        }
        /// <summary>
        /// Aborts the worker if one is running and clears IsRuning, so the DoTask loop condition is
        /// false.
        /// </summary>
        public void Stop()
        {
            if (IsRuning && _Thread != null)
            {
                try
                {
                    _Thread.Abort();
                }
                catch { }

            }
            IsRuning = false;
        }

        /// <summary>
        /// Worker body. It blocks in the first loop until the platform allows uploads, then repeats
        /// full passes until IsRuning is cleared.
        /// </summary>
        private void DoTask()
        {
           
            while (!CanUpLoad(IP))
            {
                // While the platform refuses, subscribers receive this message as errorMsg with 0
                // progress.
                ProcessChanged("暂未开通平台管理功能","", 0);
                // 3600 × 1000 gives 3,600,000 ms, so the check is repeated once an hour.
                Thread.Sleep(Convert.ToInt32(3600)*1000);//一小时查一次
                //重新加载工程的时候重新检测一下
                isCheckUpload = false;
            }
            while (IsRuning)
            {
                if (_IsChannel)
                {
                    DoUploadChannelData();
                }
                else
                {
                    DoUploadParkingData();
                }
                Thread.Sleep(1000 * _TaskInterval);
            }
        }
        #region 门禁数据

        /// <summary>
        /// Runs one pass of access-control data, one type at a time in a fixed order. Each
        /// ProcessChanged call passes the errorMsg left by the upload before it, so a failure is
        /// reported under the label of the next step. num is ignored.
        /// </summary>
        private void DoUploadChannelData()
        {

            string errorMsg = "";
            int num = 0;
            ///小区业主第第一
            ProcessChanged(errorMsg, "开始上传小区", 0);
            // Each call sends at most one batch of this type, so a large backlog drains over
            // several passes, one batch per pass.
            UploadModel<BaseVillage>(out errorMsg, out num);

            //公司部门
            ProcessChanged(errorMsg, "开始上传公司", 5);
            UploadModel<BaseCompany>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传部门", 8);
            UploadModel<BaseDept>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传门禁通道", 12);
            UploadModel<DoorGate>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传门禁区域", 17);
            UploadModel<DoorArea>(out errorMsg, out num);



            //业主
            ProcessChanged(errorMsg, "开始上传设备", 21);
            UploadModel<DoorDevice>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传设备", 26);
            UploadModel<DoorDevGrant>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传业主", 30);
            UploadModel<DoorEmployee>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传业主", 33);
            UploadModel<DoorEmployeeFollow>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传业主", 37);
            UploadModel<DoorEmployeePhoto>(out errorMsg, out num);


            ProcessChanged(errorMsg, "开始上传事件", 41);
            UploadModel<DoorEvent>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传时段", 44);
            UploadModel<DoorTimePeriod>(out errorMsg, out num);

            //DM
            ProcessChanged(errorMsg, "开始上传设备", 48);
            UploadModel<DmDevParam>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传时段", 50);
            UploadModel<DmPeriod>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传自定义时段", 57);
            UploadModel<DmTempLmt3>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传星期时段", 61);
            UploadModel<DmWeekLmt3>(out errorMsg, out num);



            //权限
            ProcessChanged(errorMsg, "开始上传SysRoles数据", 66);
            UploadModel<SysRoles>(out errorMsg, out num);


            ProcessChanged(errorMsg, "开始上传SysUser数据", 71);
            UploadModel<SysUser>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传SysUserRolesMapping数据", 76);
            UploadModel<SysUserRolesMapping>(out errorMsg, out num);


            ProcessChanged(errorMsg, "开始上传SysScope数据", 85);
            UploadModel<SysScope>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传SysUserScopeMapping数据", 93);
            UploadModel<SysUserScopeMapping>(out errorMsg, out num);

            // The 100 report is raised before this final upload. No later event passes on this
            // upload's errorMsg.
            ProcessChanged(errorMsg, "开始上传SysRoleAuthorize数据", 100);
            UploadModel<SysRoleAuthorize>(out errorMsg, out num);
        }
        #endregion
        #region 停车数据
        /// <summary>
        /// Runs one pass of parking data in the same style as DoUploadChannelData. The closing 100
        /// report carries the errorMsg of the WX_LockCar upload.
        /// </summary>
        private void DoUploadParkingData()
        {
            string errorMsg = "";
            int num = 0;
            ProcessChanged(errorMsg, "开始上传小区数据", 0);
            UploadModel<BaseVillage>(out errorMsg, out num);


            ProcessChanged(errorMsg, "开始上传公司数据", 2);
            UploadModel<BaseCompany>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传进出记录数据", 4);
            UploadModel<ParkIORecord>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传进出记录扩展数据", 6);
            UploadModel<ParkIORecordExend>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传部门数据", 8);
            UploadModel<BaseDept>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传事件记录数据", 10);
            UploadModel<ParkEvent>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传内圈数据", 12);
            UploadModel<ParkTimeseries>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传订单数据", 14);
            UploadModel<ParkOrder>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传订单扩展数据", 16);
            UploadModel<ParkorderExpand>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传交班数据", 18);
            UploadModel<ParkChangeshiftrecord>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传设备状态数据", 20);
            UploadModel<ParkDeviceDetection>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传商户数据", 22);
            UploadModel<ParkSeller>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传优免卷数据", 24);
            UploadModel<ParkCarDerate>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传车场数据", 26);
            UploadModel<BaseParkinfo>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传车场备注数据", 28);
            UploadModel<BasePassRemark>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传区域数据", 31);
            UploadModel<ParkArea>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传岗亭数据", 35);
            UploadModel<ParkBox>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传通道数据", 37);
            UploadModel<ParkGate>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传设备数据", 40);
            UploadModel<ParkDevice>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传车类数据", 42);
            UploadModel<ParkCarType>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传车型数据", 44);
            UploadModel<ParkCarModel>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传收费规则数据", 46);
            UploadModel<ParkFeeRule>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传收费规则详细数据", 48);
            UploadModel<ParkFeeRuleDetail>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传授权表数据", 50);
            UploadModel<ParkGrant>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传授权扩展数据", 51);
            UploadModel<ParkPlateExpand>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传记录台账数据", 53);
            UploadModel<ParkIORecordManagebook>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传ParkCardSuspendPlan数据", 55);
            UploadModel<ParkCardSuspendPlan>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传用户数据", 57);
            UploadModel<BaseEmployee>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传车牌数据", 60);
            UploadModel<EmployeePlate>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传打折规则数据", 63);
            UploadModel<ParkDerate>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传ParkDerateIntervar数据", 65);
            UploadModel<ParkDerateIntervar>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传黑名单数据", 67);
            UploadModel<ParkBlacklist>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传SysRoles数据", 69);
            UploadModel<SysRoles>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传SysUser数据", 71);
            UploadModel<SysUser>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传SysUserRolesMapping数据", 73);
            UploadModel<SysUserRolesMapping>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传SysScope数据", 75);
            UploadModel<SysScope>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传SysUserScopeMapping数据", 77);
            UploadModel<SysUserScopeMapping>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传SysRoleAuthorize数据", 79);
            UploadModel<SysRoleAuthorize>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传ParkReserveBit数据", 81);
            // ParkReserveBit is uploaded here and again near the end of the pass, so it can send
            // two batches per pass.
            UploadModel<ParkReserveBit>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传ParkCarBitGroup数据", 82);
            UploadModel<ParkCarBitGroup>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传OnlineNoticeFailOrder数据", 83);
            UploadModel<OnlineNoticeFailOrder>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkBoxDetection数据", 84);
            UploadModel<ParkBoxDetection>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传ParkHolidayDate数据", 85);
            UploadModel<ParkHolidayDate>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传ParkShare数据", 87);
            UploadModel<ParkShare>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传ParkCarTypeFeeRuleEX数据", 91);
            UploadModel<ParkCarTypeFeeRuleEX>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkAreaFeeRuleEX数据", 92);
            UploadModel<ParkAreaFeeRuleEX>(out errorMsg, out num);
            ProcessChanged(errorMsg, "开始上传ParkFeeRuleEXTimePeriod数据", 93);
            UploadModel<ParkFeeRuleEXTimePeriod>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传ParkOutetcInfo数据", 94);
            UploadModel<ParkOutetcInfo>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传ParkFeeRuleEXSubTimePeriod数据", 95);
            UploadModel<ParkFeeRuleEXSubTimePeriod>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传VisitorInfo数据", 96);
            UploadModel<VisitorInfo>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传ParkVisitor数据", 97);
            UploadModel<ParkVisitor>(out errorMsg, out num);


            ProcessChanged(errorMsg, "开始上传ParkReserveBit数据", 98);
            UploadModel<ParkReserveBit>(out errorMsg, out num);

            ProcessChanged(errorMsg, "开始上传WX_LockCar数据", 99);
            UploadModel<WX_LockCar>(out errorMsg, out num);

            

            ProcessChanged(errorMsg, "本次上传完成", 100);
        }

        #endregion

        /// <summary>
        /// Asks the platform whether this proxy is allowed to upload. A subCode of "500" gets one
        /// retry after one second, and only "1000" counts as approval. Any exception, including the
        /// one PostData rethrows on an HTTP error, is caught and turns into false.
        /// </summary>
        public bool IsVillageCanUpload(string ip)
        {

            try
            {
                PlatformGetData request = new PlatformGetData();              
                request.proxyNo = ProxyNo;             
                request.version = UpdateVersion.ToString();
                // The check request is sent as biz_content JSON, not URL-encoded, unlike the
                // upload requests.
                string strcontent = "biz_content=" + JsonHelper.GetJsonString(request);
                string strip = string.Format("{0}/apiBaseVillage/whetherToExamine", ip);
                string result = PostData(strip, strcontent);
                logger.Info("IsVillageCanUpload信息结果:" + result);
                PlatformResultModel presult = JsonHelper.GetJson<PlatformResultModel>(result);
                // If the reply parses to null, reading subCode throws, and the catch below turns
                // that into false.
                if (presult.subCode=="500")
                {
                    Thread.Sleep(1000);
                    result = PostData(strip, strcontent);
                    presult = JsonHelper.GetJson<PlatformResultModel>(result);
                }
                if (presult.subCode == "1000")
                {

                    return true;
                }
                return false;
            }
            catch (Exception ex)//没有这个接口返回的是404 ，新的平台需要开通相关接口后才能演示，如果没这个接口，系统只能在本地使用
            {
                logger.Error("IsVillageCanUpload信息异常" + ex.Message + "\r\n");
            }
            return false;
        }

        /// <summary>
        /// Does nothing when no handler is attached, so uploads run the same way without any
        /// subscriber.
        /// </summary>
        private void ProcessChanged(string errorMsg,string msg, double process)
        {
            if (OnUploadProcessChanged != null)
            {
                OnUploadProcessChanged(errorMsg, msg, process);
            }
        }


        /// <summary>
        /// Sends a form-encoded POST and decodes the reply as UTF-8. On failure it logs the posted
        /// body and rethrows, so the caller's catch decides what the failure means.
        /// </summary>
        public string PostData(string url, string data)
        {
            try
            {
                WebClient client = new WebClient();
                client.Encoding = System.Text.Encoding.UTF8;
                client.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
                byte[] postdata = System.Text.Encoding.UTF8.GetBytes(data);
                byte[] responseData = client.UploadData(url, "POST", postdata);
                string resault = System.Text.Encoding.UTF8.GetString(responseData);
                return resault;
            }
            catch (Exception ex)
            {
                logger.Error("PostData异常:" + ex.Message + "提交内容" + data);
                throw ex;
            }

        }

        /// <summary>
        /// Gate used by DoTask and by every upload. The first call makes the HTTP check, and later
        /// calls return the cached isCanUpload until isCheckUpload is cleared.
        /// </summary>
        private bool CanUpLoad(string ip)
        {
            string errorMsg = "";
            int num = 0;
            if (!isCheckUpload)
            {//没有检查的话，查一次，如果有查出来果没有开通管理中心，更新机器数据，下次不会再进来了
                // Set before the check because the forced uploads below call UploadModel, which
                // calls CanUpLoad again. With the flag already true, those nested calls return the
                // cached value instead of recursing.
                isCheckUpload = true;
                if (!IsVillageCanUpload(ip))
                {
                    //更新一下机器数据                   
                    UploadModel<BaseVillage>(out errorMsg, out num,true);
                    UploadModel<BaseCompany>(out errorMsg, out num, true);
                    UploadModel<BaseParkinfo>(out errorMsg, out num,true);
                    ProcessChanged("暂未开通平台管理功能", "", 0);
                    return false;
                }
                else
                {
                    isCanUpload = true;
                }
            }
            return isCanUpload;
        }
        /// <summary>
        /// Uploads one batch of type T. It returns early when StopUpload is set, or when the gate
        /// is closed and forceupload is false. It then posts the batch and marks the uploaded IDs.
        /// errorMsg is set only by StopUpload or by an exception, so a reply with a subCode other
        /// than "1000" leaves errorMsg empty and num at 0.
        /// </summary>
        public void UploadModel<T>(out string errorMsg, out int num,bool forceupload=false) where T : new()
        {
            num = 0;
            errorMsg = "";
            if (StopUpload)
            {
                errorMsg = "上传已经暂停";
                return;
            }
            if (!CanUpLoad(IP) && !forceupload) return;
            try
            {
                List<T> Models = PlatformDataPlugin.GetInstance().GetNeedUpdateModles<T>(PageNum);//向平台上传数据会比较耗时         
                // With no pending rows, nothing is posted and num stays 0.
                if (Models.Count > 0)
                {
                    string strcontent = "biz_content=" + HttpHelper.UrlEncode(JsonHelper.GetJsonStringFormartTime(Models), false);
                    // For example, T = ParkGate produces IP + "/apiParkGate/upload".
                    string strip = string.Format("{0}/api{1}/upload", IP, typeof(T).Name);
                    string result = PostData(strip, strcontent);
                    PlatformResultModel presult = JsonHelper.GetJson<PlatformResultModel>(result);
                    if (presult.subCode != "1000")
                    {
                        logger.Error("上传失败" + typeof(T).Name + ":" + presult.subMsg + "\r\n");
                        return;
                    }
                    List<string> nids = new List<string>();

                    foreach (var item in Models)
                    {
                        Type itemtype = typeof(T);
                        // Reads each row's ID by reflection. If T has no ID property, nids stays
                        // empty and nothing is marked, even though the post succeeded.
                        PropertyInfo IDInfo = itemtype.GetProperty("ID");
                        if (IDInfo != null)
                        {
                            // A null ID makes ToString throw. The catch logs it, and no row of
                            // this batch is marked, even after a successful post.
                            string id = IDInfo.GetValue(item, null).ToString();
                            nids.Add(id);
                        }
                    }
                    if (nids.Count > 0)
                    {
                        PlatformDataPlugin.GetInstance().UpdateModlesStatus<T>(nids);
                    }
                    // Reports PageNum rather than Models.Count. A batch of 12 rows still reports
                    // num = 50.
                    num = PageNum;
                }
            }
            catch (Exception ex)
            {
                logger.Error("上传数据异常" + typeof(T).Name + ":" + ex.Message + "\r\n");
                errorMsg = typeof(T).Name + "," + ex.Message;
            }
        }

        /// <summary>
        /// Posts a caller-supplied list in one request, without paging. Unlike the generic batch
        /// overload, it also needs ProxyNo to be set and has no forceupload option. It runs the
        /// gate check before testing IP for emptiness.
        /// </summary>
        public void UploadModel<T>(List<T> models, out string errorMsg) where T : new()
        {
            errorMsg = "";
            if (StopUpload)
            {
                errorMsg = "上传已经暂停";
                return;
            }
            if (ProxyNo.IsEmpty())
            {
                errorMsg = "代理未配置";
                return;
            }
            // A closed gate returns here with an empty errorMsg, so the caller cannot tell it
            // apart from success.
            if (!CanUpLoad(IP)) return;
            if (IP.IsEmpty())
            {
                errorMsg = "服务地址未配置";
                return;
            }
            try
            {
                string strip = string.Format("{0}/api{1}/upload", IP, typeof(T).Name);
                // The times in the payload are formatted by GetJsonStringFormartTime before
                // URL-encoding, the same way as in the batch overload.
                string strcontent = "biz_content=" + HttpHelper.UrlEncode(JsonHelper.GetJsonStringFormartTime(models), false);


                string result = PostData(strip, strcontent);
                PlatformResultModel presult = JsonHelper.GetJson<PlatformResultModel>(result);
                if (presult.subCode != "1000")
                {
                    logger.Error("上传失败" + typeof(T).Name + ":" + presult.subMsg + "\r\n");
                    return;
                }
                List<string> nids = new List<string>();

                // Marks IDs the same way as the batch overload, so the same rules about a missing
                // or null ID property apply.
                foreach (var item in models)
                {
                    Type itemtype = typeof(T);
                    PropertyInfo IDInfo = itemtype.GetProperty("ID");
                    if (IDInfo != null)
                    {
                        string id = IDInfo.GetValue(item, null).ToString();
                        nids.Add(id);
                    }
                }
                if (nids.Count > 0)
                {
                    PlatformDataPlugin.GetInstance().UpdateModlesStatus<T>(nids);
                }
            }
            catch (Exception ex)
            {
                logger.Error("上传数据异常" + typeof(T).Name + ":" + ex.Message + "\r\n");
                errorMsg = typeof(T).Name + ",异常" + ex.Message;
            }


        }

        /// <summary>
        /// Posts a payload that is already serialized to the endpoint named by typeName, using the
        /// ip argument instead of the IP field for both the gate and the URL. id is a
        /// comma-separated key list: "3,7,9" marks three rows.
        /// </summary>
        public void UploadModel(string ip,string strmodel,string typeName,string id, out string errorMsg)
        {
            errorMsg = "";
            if (StopUpload)
            {
                errorMsg = "上传已经暂停";
                return;
            }         
            // The ip passed in matters only on the first check. After that, CanUpLoad returns the
            // cached result whatever ip is given.
            if (!CanUpLoad(ip)) return;
            if (ip.IsEmpty())
            {
                errorMsg = "服务地址未配置";
                return;
            }
            try
            {               
                // strmodel is URL-encoded as given. The caller must pass the JSON the endpoint
                // expects.
                string strcontent = "biz_content=" + HttpHelper.UrlEncode(strmodel, false);
                string strip = string.Format("{0}/api{1}/upload", ip, typeName);
                
                string result = PostData(strip, strcontent);
                PlatformResultModel presult = JsonHelper.GetJson<PlatformResultModel>(result);
                if (presult.subCode != "1000")
                {
                    logger.Error("上传失败" + typeName + ":" + presult.subMsg + "\r\n");
                    return;
                }
                List<string> nids = new List<string>();                
                // Split always returns at least one element, so an empty id still produces one
                // empty key, which is passed to UpdateModlesStatus.
                string[]ids = id.Split(',');
                foreach (var item in ids)
                {                    
                    nids.Add(item);
                }
                if (nids.Count > 0)
                {                   
                    // This overload of UpdateModlesStatus picks the table by the typeName string,
                    // not by a generic type argument.
                    PlatformDataPlugin.GetInstance().UpdateModlesStatus(typeName, nids);
                }
            }
            catch (Exception ex)
            {
                logger.Error("上传数据异常" + typeName + ":" + ex.Message + "\r\n");
                errorMsg = typeName + ",异常" + ex.Message;
            }
        }
    }
}
