/*
 * Dialog for adding a visitor or editing an existing one. Passing a VisitorInfo opens it in edit
 * mode: the constructor fills the form from it, and saving writes the form back onto that same
 * object before calling ParkVisitorServices.Edit. Passing null creates a new record on save, with
 * one ParkVisitor link for the current park. Update is the single place that copies form fields
 * onto a model, and DialogResult true tells the opener that something was stored.
 */
using Common.Entities;
using Common.Entities.Condition;
using Common.Entities.Parking;
using Common.Entities.WX;
using Common.Services;
using Common.Services.Park;
using Common.Utilities;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// VisitorInfoEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class VisitorInfoEditWin : BaseWindow
    {
        /// <summary>
        /// Null means add mode; any other value is the record being edited, which btnSave_Click
        /// changes in place.
        /// </summary>
        public VisitorInfo _model = null;
        ObservableCollection<ParkCarModel> _ParkCarModels = new ObservableCollection<ParkCarModel>();
        public VisitorInfoEditWin(VisitorInfo model = null)
        {
            InitializeComponent();
            _model = model;
            // The default end is four hours from now, so opening at 09:00 gives 13:00; edit mode
            // replaces it below.
            this.dateend.Value = DateTime.Now.AddHours(4);
            this.cbCarModel.ItemsSource = _ParkCarModels;
            foreach (var item in ShareData.CarModels.Values)
            {
                _ParkCarModels.Add(item);
            }
            // With no car models loaded, nothing is selected, and Update then stores an empty
            // CarModelID.
            if (_ParkCarModels.Count > 0)
            {
                this.cbCarModel.SelectedIndex = 0;
            }
            if (_model != null)
            {
                this.txtTodept.Text = model.ToDeptName;
                this.txtToEmpname.Text = model.ToEmpName;
                this.txtToEmpEmail.Text = model.Email;
                this.txtVisitorDept.Text = model.FromDeptName;
                this.txtVisitorNo.Text = model.VisitorNo;
                this.txtVisitorName.Text = model.VisitorName;
                this.txtPlateNo.Text = model.PlateNumber;
                this.cbCarModel.SelectedItem = ShareData.CarModels.Values.Find(c => c.CarModelID == model.CarModelID);
                this.txtInoutTime.Text = model.VisitorCount.ToString();
                this.txtCreitNo.Text = model.CertifNo;
                this.txtTelPhone.Text = model.VisitorMobilePhone;
                this.txtRemark.Text = model.Remark;
                this.datestart.Value = model.BeginDate;
                this.dateend.Value = model.EndDate;
            }

            // A car model set on the login user overrides both the default and the edited record's
            // choice and locks the box, so every visitor this user saves gets that model.
            if (!ShareData.LoginUser.EditVisitorCarModelID.IsEmpty())
            {
                this.cbCarModel.SelectedItem = ShareData.CarModels.Values.Find(c => c.CarModelID == ShareData.LoginUser.EditVisitorCarModelID);
                this.cbCarModel.IsEnabled = false;
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Plate number, visitor number, name and both dates are required and checked in that
            // order; the first missing one is reported and nothing is saved.
            if (this.txtPlateNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入车牌号码");
                return;
            }
            if (this.txtVisitorNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入访客编号");
                return;
            }
            if (this.txtVisitorName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入访客姓名");
                return;
            }
            if (!this.datestart.Value.HasValue || !this.dateend.Value.HasValue)
            {
                MessageHelper.Show("请选择开始和结束日期");
                return;
            }

            if (_model != null)
            {
                // The form values are written onto the caller's object before Edit is called.
                this.Update(this._model);
                if (!ParkVisitorServices.Edit(this._model))
                {
                    MessageHelper.Show("修改访客失败");
                    return;
                }
            }
            else
            {
                VisitorInfo visit = new VisitorInfo();
                visit.RecordID = GuidGenerator.GetGuidString();
                // State 1 is the value that VisitorManageControl shows in white; its delete sets
                // 2.
                visit.VisitorState = 1;

                // The park link reuses the new visitor's RecordID as VisitorID and takes PKID and
                // VID from the current park, with its own separate RecordID and a visit count of
                // zero.
                ParkVisitor item = new ParkVisitor();
                item.AlreadyVisitorCount = 0;
                item.VisitorID = visit.RecordID;
                item.PKID = ShareData.Parkinfo.PKID;
                item.VID = ShareData.Parkinfo.VID;
                item.RecordID = GuidGenerator.GetGuidString();

                visit.ParkVisitors = new List<ParkVisitor>() { item };

                this.Update(visit);
                if (!ParkVisitorServices.Add(visit))
                {
                    MessageHelper.Show("添加访客失败");
                    return;
                }
            }
            // Setting DialogResult closes the window and makes ShowDialog return true, which the
            // opener uses to reload its list.
            this.DialogResult = true;
        }

        /// <summary>
        /// Copies every form field onto the model; btnSave_Click has checked both date pickers.
        /// </summary>
        private void Update(VisitorInfo model)
        {
            model.FromDeptName = this.txtVisitorDept.Text;
            model.ToDeptName = this.txtTodept.Text;
            model.ToEmpName = this.txtToEmpname.Text;
            model.Email = this.txtToEmpEmail.Text;
            model.VID = ShareData.Parkinfo.VID;
            model.VisitorNo = this.txtVisitorNo.Text;
            model.VisitorName = this.txtVisitorName.Text;
            model.FromDeptName = this.txtVisitorDept.Text;
            model.PlateNumber = this.txtPlateNo.Text;
            if (this.cbCarModel.SelectedItem != null)
            {
                model.CarModelID = (this.cbCarModel.SelectedItem as ParkCarModel).CarModelID;
            }
            else
            {
                // No selection is stored as an empty string, not null.
                model.CarModelID = "";
            }
            model.VisitorCount = this.txtInoutTime.Text.ToInt();
            model.CertifNo = this.txtCreitNo.Text;
            model.VisitorMobilePhone = this.txtTelPhone.Text;
            model.Remark = this.txtRemark.Text;
            model.BeginDate = this.datestart.Value.Value;
            model.EndDate = this.dateend.Value.Value;

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnToday_Click(object sender, RoutedEventArgs e)
        {
            // Ends the visit at the next midnight: clicked at 15:30 on any day, the end becomes
            // 00:00 of the following day.
            this.dateend.Value = DateTime.Now.Date.AddDays(1);
        }
    }
}
