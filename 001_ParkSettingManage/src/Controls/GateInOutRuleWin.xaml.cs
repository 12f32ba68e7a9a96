/*
 * Edits the entry and exit time rules of one parking gate, one car type at a time. Picking a car
 * type in the combo box reloads that type's rules into the controls. There are two rule kinds:
 * weekly rules (rule type 0), shown as seven day rows of start time, end time and allow checkbox,
 * and per-date custom rules (rule type 1), held in a grid-bound collection. Adding or removing
 * custom rules changes only that collection. Saving replaces both kinds for the selected car type
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Framework.Controls;
using System.Collections.ObjectModel;
using Common.Services;
using Common.Entities;
using Framework.Utils.Helpers;


namespace ParkSettingManage.Controls
{
	/// <summary>
	/// GateInOutRuleWin.xaml 的交互逻辑
	/// </summary>
	public partial class GateInOutRuleWin : BaseWindow
	{
		/// <summary>
		/// The gate being edited; its GateID keys every query, delete and insert.
		/// </summary>
		private ParkGate _Model = null;

		/// <summary>
		/// Custom per-date rules for the selected car type, bound to the grid; it is refilled on
		/// reload and sent back in full on save.
		/// </summary>
		private ObservableCollection<ParkGateIOTime> userCustomrule = new ObservableCollection<ParkGateIOTime>();

		private ObservableCollection<ParkCarType> ParkCarTypeList = new ObservableCollection<ParkCarType>();

		public GateInOutRuleWin( ParkGate gate)
		{
			this.InitializeComponent();

			this._Model = gate;
			InitUI();
			// The sources are bound before the car types are added, so the grid and combo box
			// follow later changes to these collections.
			dgRule.ItemsSource = userCustomrule;

			cbCartype.ItemsSource = ParkCarTypeList;
			foreach (var item in ParkSetting.Common.ShareData.CarTypes.Values)
			{
				ParkCarTypeList.Add(item);
			}
			// Selecting the first car type lets the selection-change handler load its rules right
			// away.
			if (ParkCarTypeList.Count>0)
			{
				cbCartype.SelectedIndex = 0;
			}
			
		}

		/// <summary>
		/// Resets the form: every day is allowed, from midnight to 23:59:59 (next midnight minus
		/// one second).
		/// </summary>
		private void InitUI()
		{
			this.chkAllow7.IsChecked = this.chkAllow6.IsChecked = this.chkAllow5.IsChecked = this.chkAllow4.IsChecked
				       = this.chkAllow3.IsChecked = this.chkAllow2.IsChecked = this.chkAllow1.IsChecked = true;
			this.dtDate.SelectedDate = DateTime.Now.Date;
			this.dtStartTime.Value = DateTime.Now.Date;
			this.dtEndtime.Value = DateTime.Now.Date.AddDays(1).AddSeconds(-1);

			this.dtStart1.Value = this.dtStart2.Value = this.dtStart3.Value = this.dtStart4.Value 
				      = this.dtStart5.Value = this.dtStart6.Value = this.dtStart7.Value = DateTime.Now.Date;
			this.dtEnd1.Value = this.dtEnd2.Value = this.dtEnd3.Value = this.dtEnd4.Value 
				      = this.dtEnd5.Value = this.dtEnd6.Value = this.dtEnd7.Value = DateTime.Now.Date.AddDays(1).AddSeconds(-1);
		}

		private void LoadData()
		{
			// The form is reset first so days with no stored weekly row show the defaults, not the
			// previous car type's values.
			InitUI();
			var cartype = cbCartype.SelectedItem as ParkCarType;
			if (cartype==null)
			{
				return;
			}

			userCustomrule.Clear();
			//自定义规则的加载
			var customerrulelist = ParkGateServices.QueryGateIOTimeByRuleType(this._Model.GateID, 1);
			foreach (var item in customerrulelist)
			{
				if (item.CarTypeID!=cartype.CarTypeID)
				{
					continue;
				}
				userCustomrule.Add(item);
			}
			//常规规则的加载
			var normallist = ParkGateServices.QueryGateIOTimeByRuleType(this._Model.GateID, 0);
			foreach (var item in normallist)
			{
				if (item.CarTypeID != cartype.CarTypeID)
				{
					continue;
				}
				// WeekIndex 0 fills the controls numbered 7, and indexes 1 to 6 fill the controls
				// with the same number. A stored time such as 08:00:00 is put onto a fixed date
				// only so that it parses; only the time part is used. InOutState 0 shows as
				// checked (allowed).
				switch (item.WeekIndex)
				{
					case 0:
						dtStart7.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
						dtEnd7.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
						chkAllow7.IsChecked = (item.InOutState == 0 ? true : false);
						break;
					case 1:
						dtStart1.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
						dtEnd1.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
						chkAllow1.IsChecked = (item.InOutState == 0 ? true : false);
						break;
					case 2:
						dtStart2.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
						dtEnd2.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
						chkAllow2.IsChecked = (item.InOutState == 0 ? true : false);
						break;
					case 3:
						dtStart3.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
						dtEnd3.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
						chkAllow3.IsChecked = (item.InOutState == 0 ? true : false);
						break;
					case 4:
						dtStart4.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
						dtEnd4.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
						chkAllow4.IsChecked = (item.InOutState == 0 ? true : false);
						break;
					case 5:
						dtStart5.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
						dtEnd5.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
						chkAllow5.IsChecked = (item.InOutState == 0 ? true : false);
						break;
					case 6:
						dtStart6.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
						dtEnd6.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
						chkAllow6.IsChecked = (item.InOutState == 0 ? true : false);
						break;
				}
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			var cartype = cbCartype.SelectedItem as ParkCarType;
			if (cartype==null)
			{
				MessageHelper.Show("请选择车类", Framework.Utils.Enums.MessageType.Error, 5);
				return;
			}

			// Both rule kinds for this gate and car type are deleted first, then rewritten below,
			// so the save fully replaces them.
			ParkGateServices.DelIOTimeByRuleType(this._Model.GateID, 0,cartype.CarTypeID);
			ParkGateServices.DelIOTimeByRuleType(this._Model.GateID, 1,cartype.CarTypeID);

			var list = new List<ParkGateIOTime>();
			// Builds the seven weekly rows, mapping each index back to its controls in the same
			// way LoadData does: i = 0 reads the controls numbered 7. A checked box is saved as
			// InOutState 0.
			for (int i = 0; i < 7; i++)
			{
				var model = new ParkGateIOTime();
				switch (i)
				{
					case 0:
						model.EndTime = dtEnd7.Value.Value.ToString("HH:mm:ss");
						model.StartTime = dtStart7.Value.Value.ToString("HH:mm:ss");
						model.InOutState = (this.chkAllow7.IsChecked.Value == true ? 0 : 1);
						break;
					case 1:
						model.EndTime = dtEnd1.Value.Value.ToString("HH:mm:ss");
						model.StartTime = dtStart1.Value.Value.ToString("HH:mm:ss");
						model.InOutState = (this.chkAllow1.IsChecked.Value == true ? 0 : 1);
						break;
					case 2:
						model.EndTime = dtEnd2.Value.Value.ToString("HH:mm:ss");
						model.StartTime = dtStart2.Value.Value.ToString("HH:mm:ss");
						model.InOutState = (this.chkAllow2.IsChecked.Value == true ? 0 : 1);
						break;
					case 3:
						model.EndTime = dtEnd3.Value.Value.ToString("HH:mm:ss");
						model.StartTime = dtStart3.Value.Value.ToString("HH:mm:ss");
						model.InOutState = (this.chkAllow3.IsChecked.Value == true ? 0 : 1);
						break;
					case 4:
						model.EndTime = dtEnd4.Value.Value.ToString("HH:mm:ss");
						model.StartTime = dtStart4.Value.Value.ToString("HH:mm:ss");
						model.InOutState = (this.chkAllow4.IsChecked.Value == true ? 0 : 1);
						break;
					case 5:
						model.EndTime = dtEnd5.Value.Value.ToString("HH:mm:ss");
						model.StartTime = dtStart5.Value.Value.ToString("HH:mm:ss");
						model.InOutState = (this.chkAllow5.IsChecked.Value == true ? 0 : 1);
						break;
					case 6:
						model.EndTime = dtEnd6.Value.Value.ToString("HH:mm:ss");
						model.StartTime = dtStart6.Value.Value.ToString("HH:mm:ss");
						model.InOutState = (this.chkAllow6.IsChecked.Value == true ? 0 : 1);
						break;
				}
				model.CarTypeID = cartype.CarTypeID;
				model.GateID = this._Model.GateID;
				model.RuleDate = DateTime.Now;
				model.RuleType = 0;
				model.WeekIndex = i;
				list.Add(model);
			}
			if (list!=null&&list.Count>0)
			{
				var flag = ParkGateServices.AddIOTime(list);
				if (!flag)
				{
					MessageHelper.Show("设置通道规则失败",Framework.Utils.Enums.MessageType.Error, 5);
					return;
				}
			}
			// The grid still holds the custom rows loaded from storage, which were deleted above,
			// so all of them are inserted again along with any new ones.
			if (userCustomrule!=null&&userCustomrule.Count>0)
			{
				var flag = ParkGateServices.AddIOTime(userCustomrule.ToList());
				if (!flag)
				{
					MessageHelper.Show("设置通道规则失败", Framework.Utils.Enums.MessageType.Error, 5);
					return;
				}
			}
			MessageHelper.Show("选中车类保存成功", Framework.Utils.Enums.MessageType.Error, 5);
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult to false closes the window when it was opened as a dialog.
			this.DialogResult = false;
		}

		private void BtnAddRule_Click(object sender, RoutedEventArgs e)
		{
			var cartype = cbCartype.SelectedItem as ParkCarType;
			if (cartype == null)
			{
				MessageHelper.Show("请选择车类", Framework.Utils.Enums.MessageType.Error, 5);
				return;
			}

			// A new rule is refused if a grid rule's RuleDate exactly equals midnight of the
			// picked date, so only one custom rule per date is allowed.
			foreach (var item in userCustomrule)
			{
				if (item.RuleDate==dtDate.SelectedDate.Value.Date)
				{
					MessageHelper.Show("已经存在该日期的规则", Framework.Utils.Enums.MessageType.Error, 5);
					return;
				}
			}
			var model = new ParkGateIOTime();
			model.GateID = this._Model.GateID;
			model.RuleDate = dtDate.SelectedDate.Value;
			model.RuleType = 1;
			model.EndTime = dtEndtime.Value.Value.ToString("HH:mm:ss");
			// As with the weekly rules, checked maps to InOutState 0. WeekIndex is set to 0 but
			// has no day meaning for rule type 1.
			model.InOutState = (this.chkCustomRuleAllow.IsChecked.Value==true ? 0 : 1);
			model.StartTime = dtStartTime.Value.Value.ToString("HH:mm:ss");
			model.WeekIndex = 0;
			model.CarTypeID = cartype.CarTypeID;
			userCustomrule.Add(model);
		}

		/// <summary>
		/// Handles the remove button inside each grid row. Its DataContext is that row's rule,
		/// which is removed from the collection only; storage changes only on save.
		/// </summary>
		private void BtnRemove_Click(object sender, RoutedEventArgs e)
		{
			Button btn = sender as Button;
			if (btn == null)
			{
				return;
			}
			var model = btn.DataContext as ParkGateIOTime;
			if (model==null)
			{
				return;
			}
			userCustomrule.Remove(model);
		}

		private void cbCartype_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Any car-type change discards unsaved edits for the previous type and reloads from
			// storage.
			LoadData();
		}
	}
}
