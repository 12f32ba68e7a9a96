/*
 * Hosts three statistics views in gdContent and switches between them when their toggle buttons
 * are checked. Each switch first checks that the logged-in user holds that view's permission code;
 * a denied check shows a warning and leaves the content as it is. A view is created on first use
 * and cached, so returning to it reuses the same instance and whatever state it holds.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Core;
using Common.Services;
using Framework.Controls;
using ParkSetting.Common;

namespace ParkSettingManage.Controls.StatisticsSetting
{
    /// <summary>
    /// StatisticsSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class StatisticsSettingControl : UserControl
    {
        /// <summary>
        /// These cached views stay null until their button is first checked successfully.
        /// </summary>
        DayDetailsRecordControl _DayDetailsRecordControl = null;
        OndutyRecordControl _OndutyRecordControl = null;
        MonthDetailsRecordControl _MonthDetailsRecordControl = null;
        public StatisticsSettingControl()
        {
            InitializeComponent();
            // Marks the on-duty button as the initial selection.
            btnOnDutyRecord.IsChecked = true;
            InitLan();
        }
        void InitLan()
        {
            // Replaces each button's text with the value for its language key, passing the current
            // text along.
            btnOnDutyRecord.Text = LanguagerManager.GetLngValue("ln_view_ondutyrecord", this.btnOnDutyRecord.Text);
            btnDaydetails.Text = LanguagerManager.GetLngValue("ln_view_daydetails", this.btnDaydetails.Text);
            btnMonthdetails.Text = LanguagerManager.GetLngValue("ln_view_monthdetails", this.btnMonthdetails.Text);
        }
        private void BtnOnDutyRecord_Checked(object sender, RoutedEventArgs e)
        {
            // A failed authorization returns before the content is changed, so the earlier view
            // stays visible.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010505"))
            {
                Framework.Utils.Helpers.MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warning, 5);
                return;
            }
            // Clearing detaches any cached view before it is added again, because adding an
            // element that is already in Children would fail.
            gdContent.Children.Clear();
            // The view is created on first use and then kept in the field.
            if (_OndutyRecordControl == null)
            {
                _OndutyRecordControl = new OndutyRecordControl();
            }
            gdContent.Children.Add(_OndutyRecordControl);
        }

        private void BtnDaydetails_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010501"))
            {
                Framework.Utils.Helpers.MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warning, 5);
                return;
            }
            gdContent.Children.Clear();
            if (_DayDetailsRecordControl == null)
            {
                _DayDetailsRecordControl = new DayDetailsRecordControl();
            }
            gdContent.Children.Add(_DayDetailsRecordControl);
        }

        private void BtnMonthdetails_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010502"))
            {
                Framework.Utils.Helpers.MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warning, 5);
                return;
            }
            gdContent.Children.Clear();
            if (_MonthDetailsRecordControl == null)
            {
                _MonthDetailsRecordControl = new MonthDetailsRecordControl();
            }
            gdContent.Children.Add(_MonthDetailsRecordControl);
        }
    }
}
