/*
 * Modal dialog that adds or edits a family-car rule made of an owner plate, a start and end date,
 * a count and a remark. The constructor binds the plate combo to an observable list, attaches a
 * text filter, and calls LoadData. LoadData fills the list from SearchOwernPlateNo for the current
 * park, then either sets default dates or copies the edited rule's values into the controls. Save
 * validates the inputs, builds a new record or a copy of the edited one, writes it through Add or
 * Update, and closes with DialogResult true only on success.
 */
using Common.Entities;
using Common.Services;
using Common.Services.Park;
using Common.Utilities;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// FamilycarInOutNumEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class FamilycarInOutNumEditWin : BaseWindow
    {

        /// <summary>
        /// Null means add mode; otherwise this is the rule being edited.
        /// </summary>
        private FamilyCarInOutNum _FamilyCarInOutNum = null;
        /// <summary>
        /// Source of the plate combo; LoadData fills it in the constructor.
        /// </summary>
        private ObservableCollection<EmployeePlate> _EmployeePlates = new ObservableCollection<EmployeePlate>();

        public FamilycarInOutNumEditWin(FamilyCarInOutNum familyCarInOutNum = null)
        {
            InitializeComponent();
            _FamilyCarInOutNum = familyCarInOutNum;
            cbPlateNo.ItemsSource = _EmployeePlates;
            // The combo calls this filter with the typed text and each candidate item.
            cbPlateNo.ItemFilter = Filter;
            LoadData();
        }

        /// <summary>
        /// Blank text shows every plate. Otherwise a plate matches by case-insensitive prefix or
        /// suffix, or when its ToPinYin form contains the text's ToPinYin form. For example, "a1"
        /// matches "A1234" by prefix and "34" matches it by suffix, but a middle fragment such as
        /// "23" can match only through the ToPinYin check.
        /// </summary>
        private bool Filter(string text, object obj)
        {
            if(text.Trim().IsEmpty())
            {
                return true;
            }
            // The cast holds because the items source is _EmployeePlates, which holds only
            // EmployeePlate objects.
            EmployeePlate plate = ((EmployeePlate)obj);
            if (plate.PlateNo.StartsWith(text, StringComparison.CurrentCultureIgnoreCase) ||
                    plate.PlateNo.EndsWith(text, StringComparison.CurrentCultureIgnoreCase) ||
                    plate.PlateNo.ToPinYin().Contains(text.ToPinYin()))
            {
                return true;
            }
            return false;
        }


        private void LoadData()
        {
            List<EmployeePlate> list= FamilyCarInOutNumServices.SearchOwernPlateNo(ShareData.Parkinfo.PKID);
            foreach (var item in list)
            {
                _EmployeePlates.Add(item);
            }

            if(_FamilyCarInOutNum == null)
            {
                // A new rule defaults to a one-year span that starts now. Because DateTime.Now is
                // used, the time of day is kept in both dates.
                dateStart.Value = DateTime.Now;
                datesEnd.Value = DateTime.Now.AddYears(1);
            }
            else
            {
                // The plate is found by GID in the loaded list, whose items are the same objects
                // as in the combo's source; if no GID matches, List.Find returns null and Save
                // will ask for a plate.
                cbPlateNo.SelectedItem = list.Find(c => c.GID == _FamilyCarInOutNum.GID);

                dateStart.Value = _FamilyCarInOutNum.StartDate;
                datesEnd.Value = _FamilyCarInOutNum.EndDate;
                // The count is shown as text and read back with ToInt on save.
                txtCanEnterday.Text = _FamilyCarInOutNum.InOutNum.ToString();
                txtRemark.Text = _FamilyCarInOutNum.Remark;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            EmployeePlate plate =cbPlateNo.SelectedItem as EmployeePlate;
            if (plate == null)
            {
                MessageHelper.Show("请选择车牌");
                return;
            }

            // Only a negative count is refused; for example, "-1" is rejected and "0" is accepted.
            if (txtCanEnterday.Text.ToInt() < 0)
            {
                MessageHelper.Show("请填写正确的可进天数");
                return;
            }

            if (!dateStart.Value.HasValue || !datesEnd.Value.HasValue)
            {
                MessageHelper.Show("请选择开始和结束日期");
                return;
            }

            if (_FamilyCarInOutNum == null)
            {
                FamilyCarInOutNum familyCarInOutNum = new FamilyCarInOutNum();
                // In both branches the park id is taken from ShareData, not from the edited
                // record.
                familyCarInOutNum.PKID = ShareData.Parkinfo.PKID;
                familyCarInOutNum.GID = plate.GID;
                // Both date pickers were checked above to hold a date.
                familyCarInOutNum.StartDate =dateStart.Value.Value;
                familyCarInOutNum.EndDate = datesEnd.Value.Value;
                familyCarInOutNum.InOutNum = txtCanEnterday.Text.ToInt();
                familyCarInOutNum.Remark = txtRemark.Text;
                bool result= FamilyCarInOutNumServices.Add(familyCarInOutNum);
                // On failure a message is shown and the dialog stays open.
                if (!result)
                {
                    MessageHelper.Show("添加亲情规则信息失败");
                    return;
                }
                this.DialogResult = true;
            }
            else
            {
                FamilyCarInOutNum familyCarInOutNum = new FamilyCarInOutNum();
                // The edited rule is passed to CloneUtil.Clone with a fresh object, and the form
                // values are assigned to the fresh object, so the row object in the caller's grid
                // is not changed by them.
                CloneUtil.Clone(familyCarInOutNum, _FamilyCarInOutNum);
                familyCarInOutNum.PKID = ShareData.Parkinfo.PKID;
                familyCarInOutNum.GID = plate.GID;
                familyCarInOutNum.StartDate = dateStart.Value.Value;
                familyCarInOutNum.EndDate = datesEnd.Value.Value;
                familyCarInOutNum.InOutNum = txtCanEnterday.Text.ToInt();
                familyCarInOutNum.Remark = txtRemark.Text;
                bool result = FamilyCarInOutNumServices.Update(familyCarInOutNum);
                if (!result)
                {
                    MessageHelper.Show("修改亲情规则信息失败");
                    return;
                }
                this.DialogResult = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing with false makes the caller skip its reload.
            this.DialogResult =false;
        }
    }
}
