using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Framework.Controls;
using ParkSetting.Common;
using System.IO;
using Framework.Utils.Enums;
using Common.Services.Park;
using Framework.Utils.Helpers;
using Common.Utilities;
using Transitionals.Controls;
using Common.Entities;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// IORecordImageWin.xaml 的交互逻辑
    /// </summary>
    public partial class InOutRecordImageWin : BaseWindow
    {
        /// <summary>
        /// Shows a vehicle's entry photo on the left and its exit photo on the right. Each path is
        /// relative to the park's image folder, and an empty path leaves its side blank.
        /// </summary>
        public InOutRecordImageWin(string enterImagePath,string exitimagepath)
        {
            this.InitializeComponent();
            // When there is no exit path, the exit image is hidden so only the entry photo shows.
            // An empty entry path only skips loading, so that slot stays empty.
            if (exitimagepath.IsEmpty())
            {
                this.imgExitImage.Visibility = Visibility.Hidden;
            }
            if (!enterImagePath.IsEmpty())
            {
                LoadEnterImage(enterImagePath);
            }
            if (!exitimagepath.IsEmpty())
            {
                LoadExitImage(exitimagepath);
            }
            
        }
        private void LoadEnterImage(string path)
        {
            // A leading backslash would make Path.Combine treat the path as rooted and drop the
            // image folder. The Substring removes only that backslash, so "\a\b.jpg" becomes
            // "a\b.jpg".
            if (path.StartsWith("\\"))
            {
                path = path.Substring(1, path.Length - 1);
            }
            string picpath = System.IO.Path.Combine(ShareData.Parkinfo.ImagePath, path.Replace("\\", "\\"));
            // A missing file is skipped without error, and the image keeps whatever source it had
            // before.
            if (File.Exists(picpath))
            {
                imgEnterImage.Source = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(picpath,0);

            }
        }
        /// <summary>
        /// 加载出口图片
        /// </summary>
        /// <param name="path"></param>
        private void LoadExitImage(string path)
        {
            // Same trimming as for the entry image: only the leading backslash is removed.
            if (path.StartsWith("\\"))
            {
                path = path.Substring(1, path.Length - 1);
            }
            string picpath = System.IO.Path.Combine(ShareData.Parkinfo.ImagePath, path.Replace("\\", "\\"));
            if (File.Exists(picpath))
            {
                imgExitImage.Source = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(picpath, 0);

            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
