/*
 * Edits the TrafficVolume of one ParkIORecordManagebook record passed in by the caller. The
 * constructor shows the current value with two decimals. OK parses the box with ToDecimal and
 * appends a note with the logged-in account to Remark. It then saves through
 * ParkIORecordExendServices, closing with DialogResult true only on success. The model is changed
 * in place before saving, so after a failed save the caller's object already holds the new values.
 */
using Common.CarInOutValidation;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Services.Park;
using Common.Utilities;
using Framework.Controls;
using Framework.Utils;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using MySql.Data.MySqlClient;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// ModifyRegBookWin.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyRegBookWin : BaseWindow
    {
        private ParkIORecordManagebook parkIORecordManagebook= null;//需要修改的记录

        public ModifyRegBookWin(ParkIORecordManagebook model)
        {
            InitializeComponent();
            parkIORecordManagebook = model;

            txtTrafficVolume.Text = model.TrafficVolume.ToString("f2");
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnok_Click(object sender, RoutedEventArgs e)
        {
            if (parkIORecordManagebook == null)
            {
                MessageHelper.Show("参数错误", MessageType.Error);
                return;
            }
         

            if (txtTrafficVolume.Text.IsEmpty())
            {
                MessageHelper.Show("请输入车牌号码", MessageType.Error);
                return;
            }
            parkIORecordManagebook.TrafficVolume = txtTrafficVolume.Text.ToDecimal();
            // Appended rather than replaced, so each saved edit adds another note to the existing
            // remark.
            parkIORecordManagebook.Remark += "修改运输量,用户:" + ShareData.LoginUser.UserAccount;

            string errMsg = "";
            if (ParkIORecordExendServices.ModifyIORecordManagebook(parkIORecordManagebook, ref errMsg) == false)
            {
                MessageHelper.Show("修改异常：" + errMsg, MessageType.Error);
                return;
            }

            this.DialogResult = true;
        }
    }
}
