/*
 * Lets the user pick a capture device that belongs to a known gate, log into it through the
 * CHCNetSDK native API, and play back its recorded video for a chosen time range inside a host
 * window, with pause, speed, sound and stop controls. The constructor initializes the SDK once and
 * fills the device list, and search rebuilds that list with a filter. Playback first calls
 * LoginDevice, which stops any running playback and logs out the previous session, then starts
 * playback by time, after which a one-second timer polls the position into the progress bar. All
 * handlers share m_lUserID and m_lPlayHandle, where -1 means no session or no playback.
 */
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ParkSettingManage.Controls.VideoPlayBack
{
    /// <summary>
    /// VideoPlaybackControl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlaybackControl : UserControl
    {
      
        /// <summary>
        /// Bound as the list box source in the constructor; LoadData clears and refills this same
        /// instance so the binding sees each change.
        /// </summary>
        ObservableCollection<ParkDevice> DevicesList = new ObservableCollection<ParkDevice>();
        /// <summary>
        /// Set by list selection and null until the user picks a device, which btnPlayBack_Click
        /// checks before logging in.
        /// </summary>
        ParkDevice _CurrDevices = null;
        /// <summary>
        /// Filled by NET_DVR_Login_V30 through its ref argument on each login.
        /// </summary>
        public CHCNetSDK.NET_DVR_DEVICEINFO_V30 DeviceInfo = new CHCNetSDK.NET_DVR_DEVICEINFO_V30();
        bool m_bInitSDK = false;
        /// <summary>
        /// Pause toggle: decides whether btnPause_Click sends PLAYPAUSE or PLAYRESTART. It is
        /// cleared by the stop button but not by StopPlayBack.
        /// </summary>
        bool m_bPause = false;
        bool m_bReverse = false;
        /// <summary>
        /// Tracks whether audio was switched on through btnOpenSound_Click, choosing the start or
        /// stop audio command on the next click.
        /// </summary>
        bool m_bSound = false;
        /// <summary>
        /// SDK login session id, with -1 meaning logged out; each LoginDevice call replaces it.
        /// </summary>
        int m_lUserID = -1;
        /// <summary>
        /// Handle from NET_DVR_PlayBackByTime_V40, with -1 meaning no playback; every successful
        /// stop path sets it back to -1.
        /// </summary>
        int m_lPlayHandle = -1;
        /// <summary>
        /// Ticks once a second while playback runs. It starts after PLAYSTART succeeds and stops on
        /// end of playback, on a network fault or on stop.
        /// </summary>
        private DispatcherTimer _DispatcherTimer = new DispatcherTimer();
        public VideoPlaybackControl()
        {
            InitializeComponent();
            this.lbDevices.ItemsSource = DevicesList;
            // The default range covers today, e.g. at 14:30 on the 5th it runs from the 5th 00:00
            // to the 6th 00:00.
            this.dateStart.Value = DateTime.Now.Date;
            this.datesEnd.Value = DateTime.Now.Date.AddDays(1);
            _DispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            _DispatcherTimer.Tick += _DispatcherTimer_Tick;
            // If init fails, only a warning is shown and the device list stays empty.
            m_bInitSDK = CHCNetSDK.NET_DVR_Init();
            if (m_bInitSDK == false)
            {
                MessageHelper.Show("SDK初始化失败!",MessageType.Warning);
            }
            else
            {
                // File logging is turned on before devices are loaded, so only after a successful
                // init.
                CHCNetSDK.NET_DVR_SetLogToFile(3, "d:\\SdkLog\\", true);
                LoadData(); 
            }
        }
        /// <summary>
        /// 播放进度
        /// </summary>
        private void _DispatcherTimer_Tick(object sender, EventArgs e)
        {
           
            // The range is set on every tick so the polled position maps directly onto the bar as
            // a percentage.
            this.progressbar.Maximum = 100.0;
            this.progressbar.Minimum = 0.0;
            uint iOutValue = new uint();
            int nPos = 0;
            // A 4-byte unmanaged buffer receives the position as an Int32. It is freed at the end
            // of the tick, and also on the early return when stopping fails.
            IntPtr ptrpos = Marshal.AllocHGlobal(4);
            CHCNetSDK.NET_DVR_PlayBackControl_V40((int)m_lPlayHandle, CHCNetSDK.NET_DVR_PLAYGETPOS, IntPtr.Zero, 0, ptrpos, ref iOutValue);
            nPos = (int)Marshal.PtrToStructure(ptrpos, typeof(System.Int32));
            // Only values strictly between 0 and 100 move the bar; 0 leaves it as is, while 100
            // and 200 are handled below.
            if (nPos > this.progressbar.Minimum && nPos < this.progressbar.Maximum)
            {
                this.progressbar.Value = nPos;
            }
            // A position of 100 is treated as the end: the bar is filled, playback is stopped, the
            // handle is cleared and polling ends. Example: ticks reading 37, 62 and 100 move the
            // bar to 37, then 62, then 100, and then stop.
            if (nPos == 100)
            {
                this.progressbar.Value = nPos;
                if (!CHCNetSDK.NET_DVR_StopPlayBack((int)m_lPlayHandle))
                {
                    uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    String str = "NET_DVR_StopPlayBack failed, error code= " + iLastErr;
                    MessageHelper.Show(str,MessageType.Warning);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrpos);
                    return;
                }
                m_lPlayHandle = -1;
                _DispatcherTimer.Stop();
            }
            // A position of 200 is reported as a network fault. Only the timer stops; the handle
            // stays set, so the stop button can still end playback.
            if (nPos == 200)
            {
                MessageBox.Show("The playback is abnormal for the abnormal network!");
                _DispatcherTimer.Stop();
            }
            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrpos);
        }
        /// <summary>
        /// Rebuilds the device list from all park devices. It keeps only devices whose gate is in
        /// ShareData.Gates and whose type is DSS入车抓拍, and copies the gate name onto each kept
        /// device. With a non-empty key, a device is kept when the key is a substring of its IP
        /// address, its gate name or the gate name's pinyin.
        /// </summary>
        private void LoadData(string key = "")
        {
            DevicesList.Clear();
            List<ParkDevice> list = ParkDeviceServices.QueryParkDeviceAll();
            foreach (ParkDevice d in list)
            {
                // Devices with an unknown gate are skipped here, so the indexer lookup below
                // cannot miss.
                if (ShareData.Gates.ContainsKey(d.GateID) == false)
                    continue;
                if (d.DeviceType != DeviceType.DSS入车抓拍)
                    continue;
                ParkGate gate = ShareData.Gates[d.GateID];
                d.GateName = gate.GateName;
                if (key.IsEmpty())
                    DevicesList.Add(d);
                else
                { 
                    if (d.IpAddr.Contains(key) || gate.GateName.Contains(key) || gate.GateName.ToPinYin().Contains(key))
                    {
                        DevicesList.Add(d);
                    }
                }
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The search text is passed as typed; empty text brings back the full filtered list.
            LoadData(this.txtSearch.Text);
        }

        private void lbDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Becomes null when the selection is cleared.
            _CurrDevices = this.lbDevices.SelectedItem as ParkDevice;
        }

        /// <summary>
        /// Steps run in order: log in, build the time query, get a playback handle by time, send
        /// PLAYSTART, then start the progress timer. Any failure shows the SDK error code and stops
        /// the sequence.
        /// </summary>
        private void btnPlayBack_Click(object sender, RoutedEventArgs e)
        {
            if (this._CurrDevices == null)
            {
                MessageHelper.Show("请先选择设备！", MessageType.Warning);
                return;
            }
            if (!this.dateStart.Value.HasValue || !this.datesEnd.Value.HasValue)
            {
                // A missing date returns without any message.
                return;
            }
            // LoginDevice also stops the current playback and logs out the previous session, so
            // switching devices reuses the single session slot.
            bool isLogin = LoginDevice();
            if (isLogin == false)
                return;
            CHCNetSDK.NET_DVR_VOD_PARA struVODPara = new CHCNetSDK.NET_DVR_VOD_PARA();
            // dwSize is set to the marshalled size of the struct itself.
            struVODPara.dwSize = (uint)Marshal.SizeOf(struVODPara);
            struVODPara.struIDInfo.dwChannel = 0;//预留参数
            // Video is rendered into the native window handle of videoContent.
            struVODPara.hWnd = this.videoContent.Handle;


            // Start and end are sent field by field in local time; both pickers were checked above.
            struVODPara.struBeginTime.dwYear = this.dateStart.Value.Value.Year;
            struVODPara.struBeginTime.dwMonth = this.dateStart.Value.Value.Month;
            struVODPara.struBeginTime.dwDay = this.dateStart.Value.Value.Day;
            struVODPara.struBeginTime.dwHour = this.dateStart.Value.Value.Hour;
            struVODPara.struBeginTime.dwMinute = this.dateStart.Value.Value.Minute;
            struVODPara.struBeginTime.dwSecond = this.dateStart.Value.Value.Second;
            struVODPara.struEndTime.dwYear = this.datesEnd.Value.Value.Year;
            struVODPara.struEndTime.dwMonth = this.datesEnd.Value.Value.Month;
            struVODPara.struEndTime.dwDay = this.datesEnd.Value.Value.Day;
            struVODPara.struEndTime.dwHour = this.datesEnd.Value.Value.Hour;
            struVODPara.struEndTime.dwMinute = this.datesEnd.Value.Value.Minute;
            struVODPara.struEndTime.dwSecond = this.datesEnd.Value.Value.Second;
            // A negative result means failure; the error code is read right after the failing
            // call.
            m_lPlayHandle = CHCNetSDK.NET_DVR_PlayBackByTime_V40((int)m_lUserID, ref struVODPara);
            if (m_lPlayHandle < 0)
            {
                uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                String str = "NET_DVR_PlayBackByTime_V40 failed, error code= " + iLastErr;
                MessageHelper.Show(str, MessageType.Warning);
                return;
            }
            uint pOutValue = 0;
            // The handle is obtained first, then PLAYSTART is sent on it. If that fails, the
            // handle stays set and the timer is not started.
            if (!CHCNetSDK.NET_DVR_PlayBackControl_V40(m_lPlayHandle, CHCNetSDK.NET_DVR_PLAYSTART, IntPtr.Zero, 0, IntPtr.Zero, ref pOutValue))
            {
                uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                String str = "NET_DVR_PLAYSTART failed, error code= " + iLastErr;
                MessageHelper.Show(str, MessageType.Warning);
                return;
            }
            // Polling begins only after both SDK calls have succeeded.
            _DispatcherTimer.Start();
            
        }
        /// <summary>
        /// Returns true only when a new login succeeds. If logging out the old session fails, it
        /// returns false and m_lUserID keeps the old id. On success, m_lUserID and DeviceInfo hold
        /// the new session.
        /// </summary>
        private bool LoginDevice()
        {
            // Playback is stopped before the session it belongs to is logged out.
            if (m_lPlayHandle >= 0)
            {
                StopPlayBack();
            }

            if (m_lUserID >= 0)
            {
                if (!CHCNetSDK.NET_DVR_Logout(m_lUserID))
                {
                    uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    string str = "NET_DVR_Logout failed, error code= " + iLastErr;
                    MessageBox.Show(str);
                    return false;
                }
                m_lUserID = -1;
            }
            // Credentials come straight from the selected device; the caller has already checked
            // that _CurrDevices is not null.
            string strIP = this._CurrDevices.IpAddr;
            Int32 nPort = this._CurrDevices.IpPort;
            string strUser = this._CurrDevices.UserName;
            string strPsd = this._CurrDevices.UserPwd;
            m_lUserID = CHCNetSDK.NET_DVR_Login_V30(strIP, nPort, strUser, strPsd, ref DeviceInfo);
            if (m_lUserID < 0)
            {
                uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                String str = "NET_DVR_Login_V30 failed, error code= " + iLastErr;
                MessageHelper.Show(str,MessageType.Warning);
                return false;
            }
            else
            {
                MessageHelper.Show("Login Success!",MessageType.Warning);
                return true;
            }
        }

        /// <summary>
        /// Used by LoginDevice. On success it resets the bar, the timer, the pause caption and the
        /// handle, but unlike btnStopPlayBack_Click it does not clear m_bPause or m_bReverse. On
        /// failure the handle stays set.
        /// </summary>
        private void StopPlayBack()
        {
            if (m_lPlayHandle < 0)
            {
                return;
            }
            if (!CHCNetSDK.NET_DVR_StopPlayBack(m_lPlayHandle))
            {
                uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                String str = "NET_DVR_StopPlayBack failed, error code= " + iLastErr;
                MessageHelper.Show(str,MessageType.Warning);
                return;
            }
            else
            {
                //播放停止
                this.progressbar.Value = 0;
                _DispatcherTimer.Stop();
                this.btnPause.Content = "暂停";

                m_lPlayHandle = -1;
            }
        }

        /// <summary>
        /// Same steps as StopPlayBack, plus clearing the pause and reverse flags so the next pause
        /// click sends PLAYPAUSE. The login session is kept for the next playback.
        /// </summary>
        private void btnStopPlayBack_Click(object sender, RoutedEventArgs e)
        {
            if (m_lPlayHandle < 0)
            {
                return;
            }

            if (!CHCNetSDK.NET_DVR_StopPlayBack(m_lPlayHandle))
            {
                uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                String str = "NET_DVR_StopPlayBack failed, error code= " + iLastErr;
                MessageBox.Show(str);
                return;
            }
            else
            {
                //播放停止
                this.progressbar.Value = 0;
                _DispatcherTimer.Stop();
                m_bReverse = false;
                m_bPause = false;
                this.btnPause.Content = "暂停";

                m_lPlayHandle = -1;
            }
        }

        /// <summary>
        /// The flag and the caption (播放 or 暂停) change only when the SDK call succeeds. The command
        /// goes to m_lPlayHandle as it is, with no check for -1.
        /// </summary>
        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            uint pOutValue = new uint();
            if (!m_bPause)
            {
                if (!CHCNetSDK.NET_DVR_PlayBackControl_V40(m_lPlayHandle, CHCNetSDK.NET_DVR_PLAYPAUSE, IntPtr.Zero, 0, IntPtr.Zero, ref pOutValue))
                {
                    uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    string str = "NET_DVR_PLAYPAUSE failed, error code= " + iLastErr;
                    MessageHelper.Show(str, MessageType.Warning);
                    return;
                }
                else
                {
                    m_bPause = true;
                    this.btnPause.Content = "播放";
                }
            }
            else
            {
                if (!CHCNetSDK.NET_DVR_PlayBackControl_V40(m_lPlayHandle, CHCNetSDK.NET_DVR_PLAYRESTART, IntPtr.Zero, 0, IntPtr.Zero, ref pOutValue))
                {
                    uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    string str = "NET_DVR_PLAYRESTART failed, error code= " + iLastErr;
                    MessageHelper.Show(str, MessageType.Warning);
                    return;
                }
                else
                {
                    m_bPause = false;
                    this.btnPause.Content = "暂停";
                }

            }
        }

        /// <summary>
        /// Slow, fast and normal each send one speed command to the current handle and keep no
        /// local state; only a failure gives feedback.
        /// </summary>
        private void btnSlow_Click(object sender, RoutedEventArgs e)
        {
            uint pOutValue = new uint();
            if (!CHCNetSDK.NET_DVR_PlayBackControl_V40(m_lPlayHandle, CHCNetSDK.NET_DVR_PLAYSLOW, IntPtr.Zero, 0, IntPtr.Zero, ref pOutValue))
            {
                uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                string str = "NET_DVR_PLAYSLOW failed, error code= " + iLastErr;
                MessageHelper.Show(str, MessageType.Warning);
                return;
            }

        }

        /// <summary>
        /// Same pattern as slow, with the PLAYFAST command.
        /// </summary>
        private void btnFast_Click(object sender, RoutedEventArgs e)
        {
            uint pOutValue = new uint();
            if (!CHCNetSDK.NET_DVR_PlayBackControl_V40(m_lPlayHandle, CHCNetSDK.NET_DVR_PLAYFAST, IntPtr.Zero, 0, IntPtr.Zero, ref pOutValue))
            {
                uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                string str = "NET_DVR_PLAYFAST failed, error code= " + iLastErr;
                MessageHelper.Show(str, MessageType.Warning);
                return;
            }
        }

        /// <summary>
        /// PLAYNORMAL returns playback to normal speed after slow or fast.
        /// </summary>
        private void btnNormal_Click(object sender, RoutedEventArgs e)
        {
            uint pOutValue = new uint();
            if (!CHCNetSDK.NET_DVR_PlayBackControl_V40(m_lPlayHandle, CHCNetSDK.NET_DVR_PLAYNORMAL, IntPtr.Zero, 0, IntPtr.Zero, ref pOutValue))
            {
                uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                string str = "NET_DVR_PLAYNORMAL failed, error code= " + iLastErr;
                MessageHelper.Show(str, MessageType.Warning);
                return;
            }
        }

        /// <summary>
        /// Sends PLAYSTARTAUDIO or PLAYSTOPAUDIO depending on m_bSound. The flag and the button
        /// caption flip only when the call succeeds.
        /// </summary>
        private void btnOpenSound_Click(object sender, RoutedEventArgs e)
        {
            uint pOutValue = new uint();
            if (!m_bSound)
            {
                if (!CHCNetSDK.NET_DVR_PlayBackControl_V40(m_lPlayHandle, CHCNetSDK.NET_DVR_PLAYSTARTAUDIO, IntPtr.Zero, 0, IntPtr.Zero, ref pOutValue))
                {
                    uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    string str = "NET_DVR_PLAYSTARTAUDIO failed, error code= " + iLastErr;
                    MessageBox.Show(str);
                    return;
                }
                else
                {
                    m_bSound = true;
                    this.btnOpenSound.Content = "关闭声音";
                }
            }
            else
            {
                if (!CHCNetSDK.NET_DVR_PlayBackControl_V40(m_lPlayHandle, CHCNetSDK.NET_DVR_PLAYSTOPAUDIO, IntPtr.Zero, 0, IntPtr.Zero, ref pOutValue))
                {
                    uint iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    string str = "NET_DVR_PLAYSTOPAUDIO failed, error code= " + iLastErr;
                    MessageBox.Show(str);
                    return;
                }
                else
                {
                    m_bSound = false;
                    this.btnOpenSound.Content = "打开声音";
                }
            }
        }
    }
}
