/*
 * Panel for initialising data from a platform. It prefills the platform address and starts the
 * shared DownloadBasedataTask with the address and proxy code the user enters. It then follows the
 * task's progress events until they reach 100, asks for confirmation if any error was reported,
 * and raises OnInitCompeleted.
 */
using Framework.Common.PlatformDataSync;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using Common.Services;

namespace ParkSettingManage.Windows.InitData
{
    /// <summary>
    /// InitDataPlatFromControl.xaml 的交互逻辑
    /// </summary>
    public partial class InitDataPlatFromControl : UserControl
    {
        public InitDataPlatFromControl()
        {
            InitializeComponent();
            txtIP.Text = CompanyServices.PlatformIP;
            // The progress event may arrive from a non-UI thread, which is why the handler goes
            // through the Dispatcher.
            DownloadBasedataTask.GetInstance().OnDownloadProcessChanged += FrmInitPlatfrom_OnDownloadProcessChanged;
        }

        private bool isError = false;
        private string LastErrorMsg = "";
        private void FrmInitPlatfrom_OnDownloadProcessChanged(string errorMsg, string msg, double process)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Once any report carries an error, isError stays set, so the confirmation at
                // completion covers earlier errors as well as the last one.
                if (errorMsg.IsEmpty())
                {
                    txtProcess.Text = msg + "," + process.ToString() + "%";
                }
                else
                {
                    isError = true;
                    txtProcess.Text = "下载数据异常:" + errorMsg + "," + msg + "," + process.ToString() + "%";
                    LastErrorMsg = errorMsg;
                }
                progressBar.Value = process.ToInt();
                // Completion is detected only by a progress value of exactly 100.
                if (process == 100)
                {
                    if (isError)
                    {
                        // If the user cancels the error prompt, OnInitCompeleted is not raised and
                        // the panel stays in place.
                        if (MessageHelper.MessageOKCancel(ShareData.MainWindow, "下载过程出现异常:" + this.LastErrorMsg + "是否继续", "下载完成，但是有错误") != MessageBoxResult.OK)
                        {
                            return;
                        }
                    }

                    if (this.OnInitCompeleted != null)
                    {
                        this.OnInitCompeleted.Invoke(null, null);
                    }

                }
            }));
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtIP.Text.IsEmpty())
            {
                MessageHelper.Show("请填写平台服务地址", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            if (txtProxyNo.Text.IsEmpty())
            {
                MessageHelper.Show("请填写代理编码", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            // Both fields are checked for emptiness first, so the task never starts with a blank
            // address or proxy code.
            DownloadBasedataTask.GetInstance().Start(txtIP.Text, txtProxyNo.Text, false);
        }


        public event EventHandler OnInitCompeleted;

    }
}
