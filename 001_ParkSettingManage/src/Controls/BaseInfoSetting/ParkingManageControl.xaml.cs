/*
 * Shows and edits the current car park held in ShareData.Parkinfo. On load, the park's ID, name,
 * village name and image path are copied into the text boxes. Save writes the name and image path
 * back into that same shared object and then calls ParkingServices.Update. A successful update is
 * followed by an operation-log entry and a success message. A failed update or an exception shows
 * an error instead. The three remaining buttons each open a modal child window owned by
 * ShareData.MainWindow.
 */
using Common.Core;
using Common.Entities;
using Common.Services;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.BaseInfoSetting
{
    /// <summary>
    /// 停车场信息：当前车场的名称和图片路径，以及扩展参数、第三方对接、放行备注的入口
    /// </summary>
    public partial class ParkingManageControl : UserControl
    {
        public ParkingManageControl()
        {
            InitializeComponent();
            // The fields are filled in Loaded, not in the constructor, so they are read from
            // ShareData.Parkinfo whenever the control enters the visual tree, which can happen
            // more than once.
            this.Loaded += ParkingManageControl_Loaded;
            InitLan();
        }

        private void InitLan()
        {
            lbPKName.Text = LanguagerManager.GetLngValue("ln_ctr_parkname", lbPKName.Text);
            btnSave.Content = LanguagerManager.GetLngValue("ln_ctr_save", btnSave.Content.ToString());
        }

        private void ParkingManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            BaseParkinfo park = ShareData.Parkinfo;
            txtPKID.Text = park.PKID;
            txtPKName.Text = park.PKName;
            // A park with no village shows an empty box instead of failing on the null.
            txtVillage.Text = park.Village == null ? "" : park.Village.VName;
            txtImagePath.Text = park.ImagePath;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // IsEmpty is IsNullOrWhiteSpace, so a name of only spaces is rejected here as well as
            // an empty one.
            if (txtPKName.Text.IsEmpty())
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_entername", "请输入名称"), MessageType.Hint, 5);
                return;
            }
            try
            {
                // This is the shared object itself, not a copy, so the assignments below change
                // ShareData.Parkinfo before Update runs.
                BaseParkinfo park = ShareData.Parkinfo;
                park.PKName = txtPKName.Text;
                park.ImagePath = txtImagePath.Text;
                if (!ParkingServices.Update(park, true))
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "保存失败"), MessageType.Error, 5);
                    return;
                }
                // Logged only after Update returned true; the log text records the saved name and
                // image path.
                OperateLogServices.AddOperateLog("基础信息管理", "停车场信息", OperateType.Update, string.Format("车场名称:{0},图片路径:{1}", park.PKName, park.ImagePath));
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_savesuccess", "保存成功"), MessageType.Success, 5);
            }
            catch (Exception ex)
            {
                ExceptionsServices.AddExceptions(ex, "保存停车场信息失败");
                MessageHelper.Show("保存停车场信息失败:" + ex.Message, MessageType.Error, 5);
            }
        }

        private void btnExpand_Click(object sender, RoutedEventArgs e)
        {
            var win = new ParkExpandEditWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void btnThirdparty_Click(object sender, RoutedEventArgs e)
        {
            var win = new ThirdpartyDockSettingWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void btnPassRemark_Click(object sender, RoutedEventArgs e)
        {
            var win = new PassRemarkWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }
    }
}
