/*
 * Checks a remote XML manifest for a newer build, then downloads and launches an installer. Start
 * and ForceStart each run their check on a background thread. StartChecked compares the server
 * version with UpdateVersion and the persisted ignored version, then hands the parsed details to
 * the main window. ForceStartChecked skips those comparisons and goes straight to StartUpdate.
 * StartUpdate downloads on another thread into a resumable ".downloading" file, reporting progress
 * through ShowDownloadPercent, and DownloadFileOk renames the finished file to ".exe" and starts
 * it. The IsDownLoading and WaitUpdateVersion fields carry state between these threads and later
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Net;
using System.Xml.Linq;

using Framework.Utils.Helpers;
using ParkSetting.Common;
using Common.Core;
using Common.Utilities.Helpers;
using Framework.Utils;
using ParkSettingManage.Models;
using Common.Entities;
using Common.DataAccess;

namespace ParkSettingManage.Task
{
    public class CheckAPPUpdateTask
    {
        private static CheckAPPUpdateTask _Task;
        /// <summary>
        /// Creates the instance lazily on first call and returns the same one afterwards, so
        /// callers using it share the download flag and the ignored version.
        /// </summary>
        public static CheckAPPUpdateTask GetInstance()
        {
            if (_Task == null)
            {
                _Task = new CheckAPPUpdateTask();
            }
            return _Task;
        }
        private Logger _Loger = LogManager.GetLogger("检查更新");
        public Logger Loger
        {
            get { return _Loger; }
        }
        /// <summary>
        /// Start sets this before launching the thread, and StartChecked reads it to decide whether
        /// to tell the user that no update is needed.
        /// </summary>
        private bool IsSilentChecked = true;
        /// <summary>
        /// Local build number. An update is offered only when the server's Version attribute is
        /// strictly greater, for example 22 against 21.
        /// </summary>
        public int UpdateVersion = 21;
        /// <summary>
        /// Stays -1 until a check parses the server version. SetIgnoreAppUpdateVersion persists
        /// whatever value it holds at that moment.
        /// </summary>
        private int WaitUpdateVersion = -1;
        private int IgnoreAppUpdateVersion = 0;
        private string DownLoadUrl = "";
        /// <summary>
        /// Size of each read from the response stream, which also sets how often progress is
        /// reported.
        /// </summary>
        private int ByteSize = 1024;//1K下载
        /// <summary>
        /// True while DoStartUpdate runs. Both check paths then only show a warning and return, so
        /// a second download is not started on top of the first.
        /// </summary>
        private bool IsDownLoading = false;
        public CheckAPPUpdateTask()
        {
            IgnoreAppUpdateVersion = IsolatedStorageHelper.IgnoreAppUpdateVersion;
        }
        public void Start(bool isSilentChecked = true)
        {
            // When the CDMZ flag is set, the user gets a warning and no thread is started.
            if (ShareData.CDMZ)
            {
                MessageHelper.Show("该版本不支持更新", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            // Stored before the thread starts so that StartChecked sees the value for this
            // request.
            IsSilentChecked = isSilentChecked;
            Thread threadStart = new Thread(new ThreadStart(StartChecked));
            // A background thread does not keep the process alive if the application exits while
            // the request is pending.
            threadStart.IsBackground = true;
            threadStart.Start();
        }

        /// <summary>
        /// Manual update: skips the version and ignore comparisons and downloads whatever
        /// DownloadUrl the manifest lists.
        /// </summary>
        public void ForceStart()
        {
            if (ShareData.CDMZ)
            {
                MessageHelper.Show("该版本不支持更新", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            Thread threadStart = new Thread(new ThreadStart(ForceStartChecked));
            threadStart.IsBackground = true;
            threadStart.Start();
        }
        private void ForceStartChecked()
        {
            if (IsDownLoading)
            {
                // This method runs on a worker thread, so UI calls are marshalled to the main
                // window's dispatcher.
                ShareData.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
               {
                   MessageHelper.Show("正在下载更新...", Framework.Utils.Enums.MessageType.Warning);
               }));
                return;
            }
            try
            {
                string xmlStr = HttpHelper.Get("https://update-bucket.example/ParkingManageUpdate.xml", 30000, "");
                Loger.Info("获取更新文件:" + xmlStr);

                XDocument xdoc = XDocument.Parse(xmlStr);
                // If GetDownElement finds no element, the Attribute call below throws, and the
                // catch logs it.
                XElement root = GetDownElement(xdoc);
                string url = root.Attribute("DownloadUrl").Value.ToString();
                StartUpdate(url);
            }
            catch (Exception ex)
            {
                Loger.Error("检查更新异常:", ex);
            }
        }
        /// <summary>
        /// Chooses between two sibling elements under the manifest root, depending on whether the
        /// park's platform address contains a particular host. Element returns null when the chosen
        /// name is missing.
        /// </summary>
        private XElement GetDownElement(XDocument xdoc)
        {
            XElement root = null;
            if (!ShareData.Parkinfo.PlatformIP.Contains("interface.partner-platform.example"))
            {
                root = xdoc.Root.Element("ParkingSetting");
            }
            else
            {
                root = xdoc.Root.Element("ParkingSettingak");
            }
            return root;
        }
        private void StartChecked()
        {
            if (IsDownLoading)
            {
                ShareData.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageHelper.Show("正在下载更新...", Framework.Utils.Enums.MessageType.Warning);
                }));
                return;
            }
            try
            {
                string xmlStr = HttpHelper.Get("https://update-bucket.example/ParkingManageUpdate.xml", 30000, "");
                Loger.Info("获取更新文件:" + xmlStr);

                AppUpdateInfo info = new AppUpdateInfo();
                XDocument xdoc = XDocument.Parse(xmlStr);
                XElement root = GetDownElement(xdoc);
                // Kept in a field so that SetIgnoreAppUpdateVersion can later record the version
                // the user declined.
                WaitUpdateVersion = root.Attribute("Version").Value.ToString().ToInt();
                if (WaitUpdateVersion <= UpdateVersion) //服务器上的版本与自身版本对比
                {
                    if (!IsSilentChecked)//如果不是启动时的静默检查
                    {
                        ShareData.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageHelper.Show("当前已是最新版本，无需更新", Framework.Utils.Enums.MessageType.Warning);
                        }));
                    }
                    return;
                }

                // With server 22, local 21 and an ignored version of 22, the check ends here and,
                // when silent, shows nothing.
                if(IgnoreAppUpdateVersion == WaitUpdateVersion)
                {
                    if (!IsSilentChecked)//如果不是启动时的静默检查
                    {
                        ShareData.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageHelper.Show("当前已是最新版本，无需更新", Framework.Utils.Enums.MessageType.Warning);
                        }));
                    }
                    return;
                }
                // A missing attribute throws here and is logged by the catch instead of reaching
                // the window.
                info.Version = root.Attribute("AppVersion").Value.ToString();
                info.ForceUpdate = root.Attribute("ForceUpdate").Value.ToString().ToBoolean();
                info.Updatetime = root.Attribute("UpdateTime").Value.ToString();
                info.DownloadUrl = root.Attribute("DownloadUrl").Value.ToString();
                foreach (XElement item in root.Elements("UpdateDetail"))
                {
                    info.UpdateDetails.Add(item.Attribute("Content").Value.ToString());
                }
                // The main window displays the details, and the user's choice there decides
                // whether StartUpdate or SetIgnoreAppUpdateVersion follows.
                ShareData.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    (ShareData.MainWindow as MainWindow).ShowUpdateInfo(info);
                }));
            }
            catch(Exception ex)
            {
                Loger.Error("检查更新异常:", ex);
            }
        }

        /// <summary>
        /// 开始安装
        /// </summary>
        /// <param name="url"></param>
        public void StartUpdate(string url)
        {
            // ThreadStart takes no arguments, so the URL reaches DoStartUpdate through this field.
            this.DownLoadUrl = url;
            Thread threadStart = new Thread(new ThreadStart(DoStartUpdate));
            threadStart.IsBackground = true;
            threadStart.Start();
        }
        private void DoStartUpdate()
        {
            IsDownLoading = true;

            // Base path with no extension. The partial file adds ".downloading" and the launched
            // installer adds ".exe".
            string localfile = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "tempAppupdate");
            DownloadFile(DownLoadUrl, localfile);

            IsDownLoading = false;
        }

        public event Action<int> ShowDownloadPercent;

        const string Suffix = ".downloading";

        /// <summary>
        /// Returns 0 on success, 1 for an empty URL or path, 2 when the server length is 0, 3 when
        /// the transfer fails and 4 for other failures.
        /// </summary>
        private int DownloadFile(string url, string localfile)
        {
            int res = 0;
            string localfileReal = localfile;
            string localfileWithSuffix = localfileReal + Suffix;
            try
            {
                long lStartPos = 0;
                FileStream fs = null;

                if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(localfileReal))
                    return 1;

                // The length is used to validate a partial file and as the denominator for
                // progress.
                long httpLength = GetHttpLength(url);

                if (httpLength == 0)
                    return 2;

                if (File.Exists(localfileReal))
                    return 0;

                // Resumes an earlier partial file. A partial longer than the server file is
                // discarded and recreated, one of equal length is finished straight away, and a
                // shorter one is appended to from its end.
                if (File.Exists(localfileWithSuffix))
                {
                    fs = File.OpenWrite(localfileWithSuffix);
                    lStartPos = fs.Length;
                    if (lStartPos > httpLength)
                    {
                        fs.Close();
                        File.Delete(localfileWithSuffix);
                        fs = new FileStream(localfileWithSuffix, FileMode.Create);
                    }
                    else if (lStartPos == httpLength)
                    {
                        fs.Close();
                        DownloadFileOk(localfileReal, localfileWithSuffix);
                        return 0;
                    }
                    else
                    {
                        fs.Seek(lStartPos, SeekOrigin.Begin);
                    }
                }
                else
                    fs = new FileStream(localfileWithSuffix, FileMode.Create);

                HttpWebRequest httpReq = null;
                HttpWebResponse httpRes = null;
                try
                {
                    httpReq = (HttpWebRequest)WebRequest.Create(url);

                    // The range request asks the server to send bytes only from the resume offset.
                    // With 4096 of 10240 bytes already on disk, progress starts at 40%.
                    if (lStartPos > 0)
                        httpReq.AddRange((int)lStartPos);

                    httpRes = (HttpWebResponse)httpReq.GetResponse();

                    using (Stream ns = httpRes.GetResponseStream())
                    {
                        Byte[] buffer = new Byte[ByteSize];

                        long curFileLength = lStartPos;

                        int iRead = 0;

                        while ((iRead = ns.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fs.Write(buffer, 0, iRead);
                            curFileLength += iRead;
                            // Raised on the download thread, so handlers must marshal to the UI
                            // themselves. For example, 1,024,000 of 2,048,000 bytes gives (1024000
                            // * 100) / 2048000 = 50.
                            if (ShowDownloadPercent != null)
                                ShowDownloadPercent((int)(curFileLength * 100 / httpLength));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Loger.Info("获取远程文件失败！exception：\n" + ex.ToString());
                    res = 3;
                }
                finally
                {
                    // The file is closed before DownloadFileOk so that the rename can succeed. The
                    // rename happens only when no transfer error set res.
                    if (fs != null) fs.Close();
                    if (httpRes != null) httpRes.Close();
                    if (httpReq != null) httpReq.Abort();
                    if (res == 0)
                        DownloadFileOk(localfileReal, localfileWithSuffix);
                }
            }
            catch (Exception ex)
            {
                Loger.Info("获取远程文件失败！exception：\n" + ex.ToString());
                res = 4;
            }
            return res;
        }

        /// <summary>
        /// Replaces any earlier installer with the completed partial file and starts it with the
        /// application folder as its working directory. Failures are only logged.
        /// </summary>
        private void DownloadFileOk(string localfileReal, string localfileWithSuffix)
        {
            try
            {
                string localfile = localfileReal + ".exe";
                if (File.Exists(localfile))
                {
                    File.Delete(localfile);
                }
                FileInfo fi = new FileInfo(localfileWithSuffix);
                fi.MoveTo(localfile);

                string workingDirectory = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                info.FileName = localfile;
                info.WorkingDirectory = workingDirectory;
                Process.Start(info);
            }
            catch (Exception ex)
            {
                Loger.Error(ex.ToString());
            }
            finally
            {
                // Reports 100 in finally, even when the rename or launch fails, so listeners
                // always see the end of the download.
                if (ShowDownloadPercent != null)
                    ShowDownloadPercent(100);
            }
        }

        /// <summary>
        /// Issues a full request and reads ContentLength only when the status is OK. Errors and
        /// other statuses leave the result at 0, which makes DownloadFile return 2.
        /// </summary>
        private long GetHttpLength(string url)
        {
            long length = 0;
            HttpWebRequest httpReq = null;
            HttpWebResponse httpRes = null;
            try
            {
                httpReq = (HttpWebRequest)WebRequest.Create(url);
                httpRes = (HttpWebResponse)httpReq.GetResponse();
                if (httpRes.StatusCode == HttpStatusCode.OK)
                    length = httpRes.ContentLength;
            }
            catch (Exception ex)
            {
                Loger.Info("获取远程文件大小失败！exception：\n" + ex.ToString());
            }
            finally
            {
                if (httpRes != null) httpRes.Close();
                if (httpReq != null) httpReq.Abort();
            }
            return length;
        }

        /// <summary>
        /// Call this after a check has set WaitUpdateVersion; before any check it stores -1. The
        /// value persists across runs through IsolatedStorageHelper.
        /// </summary>
        public void SetIgnoreAppUpdateVersion()
        {
            IgnoreAppUpdateVersion = WaitUpdateVersion;
            IsolatedStorageHelper.IgnoreAppUpdateVersion = IgnoreAppUpdateVersion;
        }

    }
}
