/*
 * Shows one available application update in a popup and lets the user skip it or install it now.
 * The constructor copies the version, time and detail lines from the passed info into the text
 * blocks. Both buttons hand off to CheckAPPUpdateTask.GetInstance() and then close the popup that
 * hosts the control.
 */
using ParkSetting.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Linq;
using Common.Utilities;
using ParkSettingManage.Models;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// UpdateInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateInfoControl : UserControl
    {
        /// <summary>
        /// Kept so that the update button can pass on the download address; only the constructor
        /// sets it.
        /// </summary>
        private AppUpdateInfo _AppUpdateInfo = null;
        public UpdateInfoControl(AppUpdateInfo info)
        {
            InitializeComponent();
            this._AppUpdateInfo = info;
            this.txtVersion.Text = info.Version;

            this.txtTime.Text = info.Updatetime;
            string updateContent = info.UpdateDetails.Join(Environment.NewLine);
            this.txtUpdateDetails.Text = updateContent;
        }

        /// <summary>
        /// 本次忽略更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnNoUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The control must sit directly inside a Popup, because both buttons close it through
            // Parent.
            ParkSettingManage.Task.CheckAPPUpdateTask.GetInstance().SetIgnoreAppUpdateVersion();
            //关闭窗口
            (this.Parent as Popup).IsOpen = false;
        }
        /// <summary>
        /// 立即更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (this._AppUpdateInfo != null)
            {
                Task.CheckAPPUpdateTask.GetInstance().StartUpdate(this._AppUpdateInfo.DownloadUrl);
            }
            //关闭窗口
            (this.Parent as Popup).IsOpen = false;
        }
    }
}
