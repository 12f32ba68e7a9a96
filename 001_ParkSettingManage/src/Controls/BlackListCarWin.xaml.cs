/*
 * Lets a user add or edit a blacklist entry for a plate in the current park, and can also start a
 * fine deduction and attach a photo. The constructor fills the rule-type list so that each list
 * position maps to a BlackListStatus value, pre-fills the form from an existing entry, and decides
 * whether the fee panel is visible. Save validates the form and copies it into an entity through
 * UpdateModel. It then either updates the existing entry or, for a new one, deletes any entry
 * already on file for that plate before adding. A true DialogResult tells the caller the save
 * succeeded. The fine button only changes form fields, which are kept only if Save is clicked
 * afterwards.
 */
using Common.Core;
using Common.Entities.Enum;
using Common.Entities.Parking;
using Common.Services;
using Common.Services.Park;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using Microsoft.Win32;
using ParkSetting.Common;
using ParkSettingManage.Task;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// BlackListCarWin.xaml 的交互逻辑
    /// </summary>
    public partial class BlackListCarWin : BaseWindow
    {
        /// <summary>
        /// Entry being edited; null means a new entry is being added. After a successful add it
        /// points to the new entity, so the caller can read it back.
        /// </summary>
        ParkBlacklist _Model = null;
        /// <summary>
        /// The order of the labels defines the status mapping: list position i is saved as
        /// BlackListStatus value i + 1.
        /// </summary>
        List<string> RuleTypeList = new List<string>();
        public BlackListCarWin(ParkBlacklist model = null)
        {
            InitializeComponent();
            _Model = model;
            cbType.ItemsSource = RuleTypeList;
            // For example, the second label (index 1) is stored as status 2, and status 2 is shown
            // again at index 1.
            RuleTypeList.Add(LanguagerManager.GetLngValue("ln_ctr_noinnoout", "不可进不可出"));
            RuleTypeList.Add(LanguagerManager.GetLngValue("ln_ctr_caninnoout", "可进不可出"));
            RuleTypeList.Add(LanguagerManager.GetLngValue("ln_ctr_caninandout", "可进可出"));
            RuleTypeList.Add(LanguagerManager.GetLngValue("ln_ctr_canoutnoin", "可出不可进"));
            // Defaults for a new entry are the first rule type and an end date one month from
            // today at midnight.
            cbType.SelectedIndex = 0;
            dtEndTime.Value = DateTime.Now.Date.AddMonths(1);
            if (_Model != null)
            {
                txtPlatenumber.Text = _Model.PlateNumber;
                txtReason.Text = _Model.Remark;
                // Reverses the mapping in UpdateModel, so a stored status of 3 selects index 2.
                cbType.SelectedIndex = (int)_Model.Status - 1;
                dtEndTime.Value = _Model.EndTime;
                // Any failure while building the path or loading the picture is swallowed, so the
                // dialog still opens, just without a preview.
                try
                {
                    // The path box is filled even when the stored ImagePath is empty; the picture
                    // is loaded only when it is not empty. Path.Combine returns the second
                    // argument unchanged when it is already rooted, so the absolute path that
                    // UpdateModel saves is kept as is.
                    txtimagePath.Text = System.IO.Path.Combine(ParkSetting.Common.ShareData.Parkinfo.ImagePath, _Model.ImagePath);
                    if (!_Model.ImagePath.IsEmpty())
                    {
                        BitmapSource img = ImageHelper.LoadBitmapByFileName(txtimagePath.Text);
                        imageLogo.Source = img;
                    }
                }
                catch
                { 
                
                }
            }
            // The fine panel is shown only when a third-party dock setting of type TicketPlay
            // exists.
            var ticketplay = ParkingServices.QueryThirdpartyDockSettingByDockType(ThirdpartyDockType.TicketPlay);
            if (ticketplay != null)
            {
                spChargefee.Visibility = Visibility.Visible;
            }
            // InitLan runs after the visibility step, so a non-zero language type collapses the
            // fee panel even when TicketPlay is configured.
            InitLan();
        }

        private void InitLan()
        {
            // Each label passes its current XAML text along with its language key to GetLngValue.
            this.Title = Common.Core.LanguagerManager.GetLngValue("ln_view_blacklistmag", this.Title);
            this.lbEndtime.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_endtime", lbEndtime.Text.ToString());
            this.lbPlatenumber.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Platenumber", lbPlatenumber.Text.ToString());
            this.lbReason.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_reason", lbReason.Text.ToString());
            this.lbType.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Ruletype", lbType.Text.ToString());
            if ((int)Common.Core.LanguagerManager.LangType != 0)
            {
                spChargefee.Visibility = Visibility.Collapsed;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A plate number and an end time are both required before anything is saved.
            if (this.txtPlatenumber.Text.IsEmpty())
            {
                this.txtPlatenumber.Focus();
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_entervehiclelicense", "请填写车牌号码"));
                return;
            }
            if (this.dtEndTime != null && this.dtEndTime.Value == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_pleasefill", "请填写到期时间"));
                return;
            }
            try
            {
                // Edit path: the same object passed in by the caller is changed in place and then
                // written back.
                if (_Model != null)
                {
                    UpdateModel(_Model);
                    if (!ParkBlacklistServices.Update(_Model))
                    {
                        MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_operationfailed", "设置黑名单失败"));
                        return;
                    }
                    DialogResult = true;
                }
                else
                {
                    string error = "";
                    //查看是否已经存在改记录
                    var model = ParkBlacklistServices.GetBlacklist(ParkSetting.Common.ShareData.Parkinfo.PKID, txtPlatenumber.Text, ref error);
                    // If this park already has a record for the plate, the user must confirm, and
                    // the old record is deleted by its RecordID before the new one is added.
                    if (model != null)
                    {
                        if (MessageHelper.MessageYesNo(this, "已存在改车牌黑名单，继续添加将把原信息移入历史黑名单，并重新增加新黑名单，是否继续？") != MessageBoxResult.Yes)
                        {
                            return;
                        }
                        //添加转移到历史的操作
                        ParkBlacklistServices.Delete(model.RecordID);
                    }
                    var entity = new ParkBlacklist();
                    UpdateModel(entity);
                    if (!ParkBlacklistServices.Add(entity))
                    {
                        MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_operationfailed", "设置黑名单失败"));
                        return;
                    }
                    // _Model now holds the new entity, so the caller sees the saved entry just as
                    // in the edit path.
                    _Model = entity;
                    DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                // The exception is recorded, and its message is appended to the failure text. The
                // dialog stays open so the user can retry.
                ExceptionsServices.AddExceptions(ex, "设置黑名单失败");
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_operationfailed", "设置黑名单失败:") + ex.Message);
            }
        }

        /// <summary>
        /// Shared by add and edit. Writes status as the list index plus one, uses the park ID from
        /// shared park info, and stores the full text of the image path box.
        /// </summary>
        private void UpdateModel(ParkBlacklist model)
        {
            model.PlateNumber = txtPlatenumber.Text;
            model.Remark = txtReason.Text;
            model.Status = (BlackListStatus)(cbType.SelectedIndex + 1);
            model.PKID = ParkSetting.Common.ShareData.Parkinfo.PKID;
            // Save has already rejected a null end time. Only the date part is kept, so a chosen
            // time of 15:30 becomes midnight of that day.
            model.EndTime = dtEndTime.Value.Value.Date;
            model.ImagePath = txtimagePath.Text;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// The amount must be above zero. After confirmation, the plate is resolved to an employee
        /// plate record, then to the employee, whose CertifNo is sent with the amount.
        /// </summary>
        private void btnSendPay_Click(object sender, RoutedEventArgs e)
        {
            if (txtPlatenumber.Text.IsEmpty())
            {
                MessageHelper.Show("请填写车牌号码");
                return;
            }
            if (txtChargeFee.Text.ToDecimal() <= 0)
            {
                MessageHelper.Show("请填写正确的金额");
                return;
            }
            if (MessageHelper.MessageYesNo(this, Common.Core.LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定要发起扣费么？")) != MessageBoxResult.Yes)
            {
                return;
            }

            string error = "";
            //获取车牌号码对应的用户ID
            var pl = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(txtPlatenumber.Text, ref error);
            if (pl == null)
            {
                MessageHelper.Show("发起扣费失败，未找到对应的用户。");
                return;
            }
            var model = Common.Services.BaseEmployeeServices.QueryByEmployeeId(pl.EmployeeID);
            if (model == null)
            {
                MessageHelper.Show("发起扣费失败，未找到对应的用户。");
                return;
            }
            if (!YCHandChargeFeeTask.GetInstance().SendPay(model.CertifNo, txtChargeFee.Text.ToDecimal(), out error))
            {
                MessageHelper.Show("扣费失败:" + error);
            }
            else
            {
                MessageHelper.Show("扣费成功");
                // On success the fine is appended to the reason and the end time is moved 30 days
                // later. These are form changes only, stored only if Save follows.
                this.txtReason.Text = this.txtReason.Text + "罚款:"+  txtChargeFee.Text.ToDecimal().ToString()+"元";
                if (this.dtEndTime != null && this.dtEndTime.Value != null)
                {
                    dtEndTime.Value = dtEndTime.Value.Value.AddDays(30);
                }
            }
        }

        private void btnChooseExpandImage_Click(object sender, RoutedEventArgs e)
        {
            // Only .jpg files are offered. The chosen file is copied into a subfolder of the park
            // image path and named by the current time to the second.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "jpg图片文件 (*.jpg)|*.jpg";
            if (dialog.ShowDialog() == true)
            {
                if (string.IsNullOrEmpty(dialog.FileName))
                {
                    return;
                }
                try
                {
                    var dir = System.IO.Path.Combine(ParkSetting.Common.ShareData.Parkinfo.ImagePath, "黑名单");
                    if (!System.IO.Directory.Exists(dir))
                    {
                        System.IO.Directory.CreateDirectory(dir);
                    }
                    var filepath = System.IO.Path.Combine(ParkSetting.Common.ShareData.Parkinfo.ImagePath, "黑名单", DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");

                    // Overwrite is on, so two picks within the same second replace the earlier
                    // copy. The preview is loaded from the source file, not from the copy.
                    System.IO.File.Copy(dialog.FileName, filepath, true);
                    txtimagePath.Text = filepath;
                    BitmapSource img = ImageHelper.LoadBitmapByFileName(dialog.FileName);
                    imageLogo.Source = img;
                }
                catch (Exception ex)
                {
                    // Copy or load errors are logged, and the path box and preview keep their
                    // previous values.
                    ParkSetting.Common.ShareData.Loger.Error("btnChooseExpandImage_Click", ex);
                }
            }
        }

    }
}
