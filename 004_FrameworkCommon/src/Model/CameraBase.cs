/*
 * Defines an abstract parking camera: derived device classes implement connection, triggering,
 * video, capture, gate control and offline plate lists, while this base keeps connection settings
 * and turns device callbacks into events. Recognized plates arrive through the CurrPlateNumber
 * setter and OnCarTrigger, and a second input signal arrives through OnCameraInput2Trigerr. These
 * share the current plate, the coil plate and the coil time to decide when
 * CameraDynamic_EventHandle fires. OnCarTrigger first checks a static plate-prefix list and, on a
 * match, opens the gate itself instead of raising OnCarTrigger_EventHandler. NoplateProcess reads
 * the same current plate from a background thread to decide on a delayed ForceTrigger.
 */
using System;
using Framework.Utils.Helpers;
using System.Collections.Generic;
using Common.Entities;
using Common.Entities.Validation;
using Common.Utilities.Helpers;
using Framework.Common.Interface;
using System.Runtime.InteropServices;
using System.Threading;

namespace Framework.Common.Model
{
    /// <summary>
    /// 相机基类. 
    /// 相机支持远程控制、视频浏览、图片抓拍
    /// 
    /// </summary>
    public abstract class CameraBase
    {
        private bool _isCertificateCamera = false;
        /// <summary>
        /// 是否是入证相机 UDP
        /// </summary>
        public bool IsCertificateCamera
        {
            get { return _isCertificateCamera; }
            set { _isCertificateCamera = value; }
        }

        private bool _isAutotriggetNoPlate = false;
        /// <summary>
        /// Switch for NoplateProcess: while false, that method returns at once and no delayed
        /// software trigger is scheduled.
        /// </summary>
        public bool IsAutotriggetNoPlate
        {
            get { return _isAutotriggetNoPlate; }
            set { _isAutotriggetNoPlate = value; }
        }

        /// <summary>
        /// Selects the branch in OnCameraInput2Trigerr: 0 only logs, 1 raises the debounced
        /// remote-control event, 2 and 3 run the coil plate check, and any other value does
        /// nothing.
        /// </summary>
        private int _cameraINPUT2Type = 0;
        /// <summary>
        /// 相机INPUT2干节点类型 0:无 1:遥控器 2:红外 
        /// </summary>
        public int CameraINPUT2Type
        {
            get { return _cameraINPUT2Type; }
            set { _cameraINPUT2Type = value; }
        }

        /// <summary>
        /// Plain flag: assigning it does not raise OnConnectStateChanged_EventHandle, which derived
        /// classes raise through OnCameraStateChanged.
        /// </summary>
        private bool _isConnected = false;
        /// <summary>
        /// 当前是否连接
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            set { _isConnected = value; }
        }

        /// <summary>
        /// Also passed as the ip argument of CameraDynamic_EventHandle from the CurrPlateNumber
        /// setter, and written to the no-plate log line.
        /// </summary>
        private string ip;
        /// <summary>
        /// 相机IP地址
        /// </summary>
        public string IP
        {
            get { return ip; }
            set { ip = value; }
        }

        private int port;
        /// <summary>
        /// 相机端口
        /// </summary>
        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        private string userName;
        /// <summary>
        /// 登录相机用户名
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private string passWord;
        /// <summary>
        /// 登录相机密码
        /// </summary>
        public string PassWord
        {
            get { return passWord; }
            set { passWord = value; }
        }

        private string gateid;
        /// <summary>
        /// 相机所属车道ID
        /// </summary>
        public string Gateid
        {
            get { return gateid; }
            set { gateid = value; }
        }

        #region 临时识别结果

        /// <summary>
        /// Latest recognized plate and its time. It starts as an empty plate stamped with the
        /// construction time, so the coil check and NoplateProcess treat the camera as having no
        /// plate until the setter runs.
        /// </summary>
        private Tuple<string, DateTime> _currPlateNumber = new Tuple<string, DateTime>("", DateTime.Now);

        /// <summary>
        /// 实时生成的车牌
        /// </summary>
        public Tuple<string, DateTime> CurrPlateNumber
        {
            get { return _currPlateNumber; }
            set 
            {
                // Save the outgoing plate first: the comparison and the event below use the
                // previous plate, not the value being assigned.
                LastidentifyPlatenumber = _currPlateNumber.Item1;
                
                // Type 1 is raised when a coil plate is set and the previous plate differs from
                // it. Example: coil plate B, previous A and new C gives (ip, A, 1); with previous
                // B no event is raised.
                if (!CurrSensecoilPlatenumber.IsEmpty() && LastidentifyPlatenumber != CurrSensecoilPlatenumber)
                {
                    if (CameraDynamic_EventHandle != null)
                    {
                        CameraDynamic_EventHandle(ip, LastidentifyPlatenumber,1);
                    }
                }
                // Assigned last, so handlers invoked above still read the old value through
                // CurrPlateNumber.
                _currPlateNumber = value;
            }
        }

        /// <summary>
        /// Written only by the CurrPlateNumber setter.
        /// </summary>
        private string _lastidentifyPlatenumber = "";
        /// <summary>
        /// 上次识别的车牌
        /// </summary>
        private string LastidentifyPlatenumber
        {
            get { return _lastidentifyPlatenumber; }
            set { _lastidentifyPlatenumber = value; }
        }

        /// <summary>
        /// Filled by the CurrSensecoilPlatenumber setter with the coil plate it replaces.
        /// </summary>
        private string _lastSensecoilPlatenumber = "";
        /// <summary>
        /// 上次线圈感应的车牌
        /// </summary>
        private string LastSensecoilPlatenumber
        {
            get { return _lastSensecoilPlatenumber; }
            set { _lastSensecoilPlatenumber = value; }
        }

        /// <summary>
        /// Time of the last type 2 or 3 input trigger, reset on every such trigger.
        /// </summary>
        private DateTime _sensecoilTime = DateTime.MinValue;

        /// <summary>
        /// 当时的线圈触发时间
        /// </summary>
        private DateTime SensecoilTime
        {
            get { return _sensecoilTime; }
            set { _sensecoilTime = value; }
        }



        /// <summary>
        /// Current plate captured at the last coil trigger; while it is empty, neither the type 0
        /// nor the type 1 dynamic event can fire.
        /// </summary>
        private string _currSensecoilPlatenumber = "";
        /// <summary>
        /// 当前线圈感应的车牌
        /// </summary>
        private string CurrSensecoilPlatenumber
        {
            get { return _currSensecoilPlatenumber; }
            set {
                // The replaced coil plate moves to LastSensecoilPlatenumber before the new one is
                // stored.
                LastSensecoilPlatenumber =CurrSensecoilPlatenumber;
                _currSensecoilPlatenumber = value; }
        }

        #endregion

        /// <summary>
        /// Time of the last accepted remote-control trigger; MinValue lets the first trigger pass
        /// the 3-second debounce.
        /// </summary>
        private DateTime dataTimeYKQ = DateTime.MinValue;

        /// <summary>
        /// 相机触发开闸信号回调
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="isControlGate">是否控制打开道闸</param>
        public void OnCameraInput2Trigerr(string ip,bool isControlGate = true)
        {
            // With type 0 the signal is only logged and no event is raised.
            if( CameraINPUT2Type == 0){
                LogerHelper.Loger.Info("发起遥控器开闸命令，但未生效:" + ",IP" + ip);
            }
            else if (CameraINPUT2Type == 1)
            {
                // Debounce: a trigger under 3 seconds after the last accepted one is dropped
                // without moving the window. Example: accepted at 0 s, dropped at 2 s, accepted at
                // 3.5 s.
                if ((DateTime.Now - dataTimeYKQ).TotalSeconds < 3)
                {
                    return;
                }
                dataTimeYKQ = DateTime.Now;
                // Raised with the caller's isControlGate value; without subscribers the trigger
                // still counts for the debounce.
                if (OnYKQOpenGateChange_EventHandle != null)
                {
                    OnYKQOpenGateChange_EventHandle(ip, isControlGate);
                }
            }
            else if (CameraINPUT2Type == 2 || CameraINPUT2Type == 3)
            {
                //同一车牌在10秒内再次触发线圈时上报
                if (!CurrSensecoilPlatenumber.IsEmpty() && CurrSensecoilPlatenumber == CurrPlateNumber.Item1 &&
                    (DateTime.Now - SensecoilTime).TotalSeconds <= 10)
                {
                    // Reached when one plate is current at two coil triggers at most 10 seconds
                    // apart. Triggers at 0 s and 8 s with plate X current raise (ip, X, 0), while
                    // a second trigger at 11 s raises nothing.
                    if (CameraDynamic_EventHandle != null)
                    {
                        CameraDynamic_EventHandle(ip, CurrPlateNumber.Item1, 0);
                    }
                }
                //设置当前线圈的检测车牌
                CurrSensecoilPlatenumber = CurrPlateNumber.Item1;
                // Every type 2 or 3 trigger refreshes the coil plate and time, whether or not an
                // event was raised, so the 10-second window runs from the previous trigger.
                SensecoilTime = DateTime.Now;
            }
        }


        /// <summary>
        /// 相机类型
        /// </summary>
        public string DevClass
        {
            get;
            set;
        }

        /// <summary>
        /// rtsp路径
        /// </summary>
        public string RtspURL { get; set; }

        #region 事件委托定义

        /// <summary>
        /// 车辆来临后的触发通知
        /// </summary>
        public event CameraBase.CameraEvent_CarTriggerEventHandler OnCarTrigger_EventHandler;

        /// <summary>
        /// 遥控器开闸事件通知
        /// </summary>
        public event CameraBase.YKQOpenGateChangedEvent OnYKQOpenGateChange_EventHandle;

        /// <summary>
        /// 清除动态信息通知
        /// </summary>
        public event CameraBase.ReleaseDynamicEvent ReleaseDynamic_EventHandle;

        /// <summary>
        /// 识别统一委托
        /// </summary>
        public event CameraBase.CameraDynamicEvent CameraDynamic_EventHandle;

        /// <summary>
        /// 稽核警报事件通知
        /// </summary>
        public event CameraBase.CameraEvent_CarbitAlarmEventHandler OnCarbitAlarm_EventHandler;

        /// <summary>
        /// 连接状态改变事件通知
        /// </summary>
        public event CameraBase.ConnectStateChangedEvent OnConnectStateChanged_EventHandle;

        /// <summary>
        /// 抓拍图片完成时触发
        /// </summary>
        public event CameraBase.CapturePictureEvent OnCapturePicture_EventHandle;
        #endregion


        #region 委托方法
       /// <summary>
       /// Type 1 comes from the CurrPlateNumber setter and type 0 from the coil check in
       /// OnCameraInput2Trigerr.
       /// </summary>
       public delegate void CameraDynamicEvent(string ip, string platenumber,int type);

       /// <summary>
        /// 车辆来临后的触发通知
        /// </summary>
        /// <param name="dataObject">触发车辆信息实体</param>
        public delegate void CameraEvent_CarTriggerEventHandler(PlateResult dataObject);

        /// <summary>
        /// 遥控器开闸委托
        /// </summary>
        /// <param name="ip">相机ip</param>
        /// <param name="isOpenGate">是否控制打开道闸</param>
        public delegate void YKQOpenGateChangedEvent(string ip,bool isOpenGate);

        /// <summary>
        /// 清除动态信息委托事件
        /// </summary>
        /// <param name="ip">相机IP</param>
        public delegate void ReleaseDynamicEvent(string ip);

        /// <summary>
        /// 稽核警报委托
        /// </summary>
        /// <param name="ip">相机IP</param>
        /// <param name="dataObject">稽核信息实体</param>
        public delegate void CameraEvent_CarbitAlarmEventHandler(string ip, CarbitInfo dataObject);


        /// <summary>
        /// 连接状态改变委托事件
        /// </summary>
        /// <param name="ip">相机IP</param>
        /// <param name="connectState">连接状态 true:连接 false:断开</param>
        public delegate void ConnectStateChangedEvent(string ip, bool connectState);


        /// <summary>
        /// 抓拍图片完成委托事件
        /// </summary>
        /// <param name="PictureName"></param>
        public delegate void CapturePictureEvent(string PictureName);

        #endregion

        /// <summary>
        /// 设置485波特率
        /// </summary>
        public virtual void ResetBaudRate()
        {

        }

        /// <summary>
        /// 相机准备接受一个新的车的触发时，清除信息
        /// </summary>
        /// <param name="ip">相机IP</param>
        public void OnReleaseDynamic(string ip)
        {
            // Raised only when a handler is subscribed; otherwise the call has no effect.
            if (ReleaseDynamic_EventHandle != null)
            {
                ReleaseDynamic_EventHandle(ip);
            }
        }

        /// <summary>
        /// 月租车处理 是否为月租白名单。月租不再区分入口和出口，相机检测到是月租车则自动开闸，并LED提示对应信息；不在白名单中则走正常流程
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="deviceno"></param>
        /// <returns>true:是白名单  false：非白名单</returns>
        public virtual bool WhiteListOpenGate(string ip,string deviceno)
        {
            // Returning false makes OnCarTrigger open the gate and show LED text itself for a
            // listed plate; an override returning true skips that.
            return false;
        }

        /// <summary>
        /// 车辆来临后的触发通知
        /// </summary>
        /// <param name="plateInfoObject"></param>
        /// <returns></returns>
        public void OnCarTrigger(PlateResult plateInfoObject)
        {
            //如果是月租车则触发开闸
            bool isWhiteCar = false;
            // Prefix match against the static list, which all camera instances share: an entry
            // matches any plate that begins with it. LicenseNum must be non-null while the list
            // has entries, or StartsWith throws.
            foreach (var item in _AutoOpenGatePlatenumber)
            {
                if (plateInfoObject.LicenseNum.StartsWith(item))
                {
                    //月租车开闸
                    isWhiteCar = true;
                    if (!WhiteListOpenGate(plateInfoObject.Ip, plateInfoObject.DeviceNo))
                    {
                        // Channel 1, lane 1, command 1, which RemoteControlRoadGate documents as
                        // open.
                        RemoteControlRoadGate(1, 1, 1);
                        // LED text is shown only by cameras that also implement IController.
                        if (this is IController)
                        {
                            (this as IController).ShowLed("月租车", 1, 15, 0, -1, -1, 3);
                            (this as IController).ShowLed(plateInfoObject.LicenseNum, 2, 15, 0, -1, -1, 3);
                        }
                    }
                    // Stop at the first matching entry, so the gate is opened once per call.
                    break;

                }
            }
            if (isWhiteCar)
            {
                // Listed plates never reach OnCarTrigger_EventHandler, whichever value
                // WhiteListOpenGate returned.
                return;
            }

            // Unlisted plates go to subscribers unchanged; with no subscriber the result is
            // dropped.
            if (this.OnCarTrigger_EventHandler != null)
            {
                this.OnCarTrigger_EventHandler(plateInfoObject);
            }
            return;
        }

        


        /// <summary>
        /// 相机连接状态改变通知
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="connectState"></param>
        protected void OnCameraStateChanged(string ip, bool connectState)
        {
            // Protected, so only this class and derived cameras report connection changes;
            // IsConnected is not updated here.
            if (this.OnConnectStateChanged_EventHandle != null)
            {
                this.OnConnectStateChanged_EventHandle(ip, connectState);
            }
        }

        /// <summary>
        /// 稽核警报事件
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="carbitInfo"></param>
        protected void OnCarbitAlarm(string ip, CarbitInfo carbitInfo)
        {
            // Forwards the audit alarm to subscribers, if there are any.
            if (this.OnCarbitAlarm_EventHandler != null)
            {
                this.OnCarbitAlarm_EventHandler(ip, carbitInfo);
            }
        }

       


        #region 临泊车免密码车辆入场

        /// <summary>
        /// 开闸白名单 自动打开闸道的车牌
        /// </summary>
        public static List<string> _AutoOpenGatePlatenumber = new List<string>()
        {
  "京A1X001"
 ,"京A1X002"
 ,"京A1X003"
 ,"京A1X004"
 ,"京A1X005"
 ,"京A1X006"
 ,"京A1X007"
 ,"京A1X008"
 ,"京A1X009"
 ,"京A1X010"
 ,"京A1X011"
 ,"京A1X012"
 ,"京A1X013"
 ,"京A1X014"
 ,"京A1X015"
 ,"京A1X016"
 ,"京A1X017"
 ,"京A1X018"
 ,"京A1X019"
 ,"京A1X020"
 ,"京A1X021"
 ,"京A1X022"
 ,"京A1X023"
 ,"京A1X024"
 ,"京A1X025"
 ,"京A1X026"
 ,"京A1X027"
 ,"京A1X028"
 ,"京A1X029"
 ,"京A1X030"
 ,"京A1X031"
 ,"京A1X029"
 ,"京A1X032"
 ,"京A1X033"
 ,"京A1X034"
 ,"京A1X035"
 ,"京A1X036"
 ,"京A1X037"
 ,"京A1X038"
 ,"京A1X039"
 ,"京A1X040"
 ,"京A1X041"
 ,"京A1X042"
 ,"京A1X043"
 ,"京A1X044"
 ,"京A1X045"
 ,"京A1X046"
 ,"京A1X047"
 ,"京A1X048"
 ,"京A1X049"
 ,"京A1X050"
 ,"京A1X051"
 ,"京A1X052"
 ,"京A1X053"
 ,"京A1X054"
 ,"京A1X055"

        };

        #endregion

        

        /// <summary>
        /// 远程控制道闸
        /// </summary>
        /// <param name="channel">相机通道</param>
        /// <param name="laneno">控制道闸道口</param>
        /// <param name="command">1：开闸 0：关闸</param>
        public abstract void RemoteControlRoadGate(uint channel, byte laneno, byte command);

        /// <summary>
        /// 取物理序列号
        /// </summary>
        public virtual string GetPhysicsNo()
        {
            // Empty string unless a derived camera supplies a serial number.
            return "";
        }
        /// <summary>
        /// 初始化相机SDK环境
        /// </summary>
        /// <returns></returns>
        public abstract bool Initialize();

        /// <summary>
        /// 建立与相机视频图像连接(不登录相机，仅用于视频图像连接)
        /// </summary>
        /// <returns></returns>
        public abstract bool Connect();

        /// <summary>
        /// 断开相机视频图像连接(不登出相机，仅用于断开视频图像连接)
        /// </summary>
        /// <returns></returns>
        public abstract void DisConnect();

        /// <summary>
        /// 检测设备状态(人工触发相机环境检测,暂定为Ping IP)
        /// </summary>
        /// <returns></returns>
        public abstract bool CheckStatus();

        /// <summary>
        /// 强制相机进行触发
        /// </summary>
        public abstract bool ForceTrigger();

        /// <summary>
        /// 相机远程视频浏览
        /// </summary>
        /// <param name="hPlayWnd">视频窗口句柄</param>
        /// <returns></returns>
        public abstract bool RealplayVideo(IntPtr hPlayWnd);

        /// <summary>
        /// 停止相机远程视频浏览
        /// </summary>
        public abstract void StopRealPlay();

        /// <summary>
        /// 当前是否在浏览视频
        /// </summary>
        /// <returns></returns>
        public abstract bool IsRealPlaying();

        /// <summary>
        /// 主动抓图
        /// </summary>
        /// <param name="imgpath"></param>
        /// <returns></returns>
        public abstract bool CapturePicture(string imgpath);

        /// <summary>
        /// 设置相机日期时间
        /// </summary>
        /// <returns></returns>
        public abstract bool SetVideoTime();


        /// <summary>
        /// 相机离线同步黑名单,白名单（可能有限制,没有时间 ）
        ///  下发重要车辆黑白名单参数；
        ///  参数： 车牌号、重要车辆有效期（截止时间）
        /// </summary>
        /// <param name="plateNumber"></param>
        /// <param name="limitbegin"></param>
        /// <param name="limitEnd"></param>
        /// <returns></returns>
        public abstract bool SetOfflinePlateNumber(string plateNumber, DateTime limitbegin, DateTime limitEnd);


        /// <summary>
        /// 相机离线同步黑名单,白名单（可能有限制,没有时间 ）
        /// </summary>
        /// <param name="platenumberInfo"></param>
        /// <returns></returns>
        public abstract bool SetOfflinePlateNumber(Dictionary<string, DateTime> platenumberInfo);

        /// <summary>
        /// 相机离线同步黑白名单的清除
        /// </summary>
        /// <returns></returns>
        public abstract bool ClearOfflinePlateNumber();


        #region 入证功能（暂时留用）
        /// <summary>
        /// 比对两幅图是否是同一个人（入证使用）
        /// </summary>
        /// <param name="source">图片1</param>
        /// <param name="target">图片2</param>
        /// <returns>两张图片的匹配度</returns>
        public abstract float CompareFeat(byte[] source, byte[] target);

        #endregion


        /// <summary>
        /// Default for cameras without export support: errmsrg gets a fixed message and the result
        /// is false, the same as in ExportOutParkingVehicleInfo.
        /// </summary>
        public virtual bool ExportInParkingVehicleInfo(string path, out string errmsrg)
        {
            errmsrg = "该相机暂不支持此方法";
            return false;
        }

        public virtual bool ExportOutParkingVehicleInfo(string path, out string errmsrg)
        {
            errmsrg = "该相机暂不支持此方法";
            return false;
        }


        /// <summary>
        /// Returns at once when the feature is off or a non-empty plate is at most 1 second old.
        /// Otherwise a new background thread repeats the check after 3 seconds, and each qualifying
        /// call starts its own thread.
        /// </summary>
        public void NoplateProcess()
        {
            if (!IsAutotriggetNoPlate)
            { 
                return;
            }

            //1秒内有识别到车牌，则直接退出
            if (!CurrPlateNumber.Item1.IsEmpty() && (DateTime.Now - CurrPlateNumber.Item2).TotalSeconds <= 1)
            {
                return;
            }
            Thread thread = new Thread(new ThreadStart(DoNoplateProcess));
            // Background thread, so a pending check does not keep the process running at shutdown.
            thread.IsBackground = true;
            thread.Start();
        }

        private void DoNoplateProcess()
        {
            // The wait lets a late recognition update CurrPlateNumber before the check below.
            Thread.Sleep(3000);
            DateTime dateTimeNow = DateTime.Now;

            // Triggers unless a non-empty plate under 3 seconds old exists. Example: called at 0
            // s, a plate recognized at 1 s is 2 s old at 3 s, so there is no trigger; a plate from
            // -5 s is 8 s old, so ForceTrigger runs.
            if (CurrPlateNumber.Item1.IsEmpty() || (dateTimeNow - CurrPlateNumber.Item2).TotalSeconds >= 3)
            {

                //软件触发 
                this.ForceTrigger();
                // Logged after each software trigger, together with the camera IP.
                LogerHelper.Loger.Info("软件智能触发无牌车:" + ip);

            }
        }


        /// <summary>
        /// 启动录像
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public virtual bool StartRecord(string path)
        {
            // The recording, sub-stream, encryption and PTZ members below return false or do
            // nothing unless a derived camera overrides them.
            return false;
        }

        /// <summary>
        /// 开启10秒录像
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public virtual bool Start10SecondRecord(string path)
        {
            return false;
        }

        /// <summary>
        /// 相机远程子码流视频浏览
        /// </summary>
        /// <param name="hPlayWnd">视频窗口句柄</param>
        /// <returns></returns>
        public virtual bool RealplayMinVideo(IntPtr hPlayWnd)
        {
            return false;
        }

        /// <summary>
        /// 相机停止远程子码流视频浏览
        /// </summary>
        /// <returns></returns>
        public virtual void StopRealPlayMinVideo()
        {

        }
        /// <summary>
        /// 停止录像
        /// </summary>
        /// <returns></returns>
        public virtual bool StopRecord()
        {
            return false;
        }

        /// <summary>
        /// 启用加密
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public virtual bool EnableEnc(string password)
        {
            return false;
        }


        /// <summary>
        /// 云台控制
        /// </summary>
        /// <param name="command">控制命令 0：云台上 1：云台下 2：云台左 3：云台右 4：镜头拉近 5：镜头推远</param>
        /// <param name="dwStop">1：开始该操作 0：停止该操作</param>
        /// <param name="dwSpeed">0：缩小放大 1：速度</param>
        /// <returns></returns>
        public virtual bool PTZControlWithSpeed(uint command, uint dwStop, uint dwSpeed)
        {
            return false;
        }


        #region 内部工具

        /// <summary> 
        /// IntPtr->Byte[]
        /// </summary> 
        public byte[] ImageIntPtrToByte(IntPtr pBuffer, int len)
        {
            try
            {
                // A new managed array of len bytes; len 0 gives an empty array.
                byte[] dataBuffer = new byte[len];
                // Reads len bytes starting at pBuffer, so that many bytes must be readable there.
                Marshal.Copy(pBuffer, dataBuffer, 0, len);
                return dataBuffer;
            }
            catch (Exception)
            {

            }
            // Any failure, such as a negative len, returns null rather than throwing, so callers
            // must check for null.
            return null;
        }

        #endregion

        #region 抓拍图片功能


        public bool IsRstpPlay = false;
        


        #endregion

     }
}
