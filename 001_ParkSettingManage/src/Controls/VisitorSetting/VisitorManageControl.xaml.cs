/*
 * Visitor management grid with search, add, edit and delete. LoadData queries one page
 * synchronously on the UI thread with the current filters and refills the bound collection. Add
 * and edit open VisitorInfoEditWin and reload only when it returns true. Each action first checks
 * its own authorization code for the logged-in user, and rows are colored by VisitorState.
 */
using Common.Entities;
using Common.Entities.WX;
using Common.Services.Park;
using Common.Utilities;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Common.Entities.Condition;
using Common.Services;

namespace ParkSettingManage.Controls.VisitorSetting
{
    /// <summary>
    /// VisitorManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class VisitorManageControl : UserControl
    {
        ObservableCollection<VisitorInfo> _VisitorInfos = new ObservableCollection<VisitorInfo>();
        public VisitorManageControl()
        {
            InitializeComponent();
            this.datestart.Value = DateTime.Now.Date;
            this.dateend.Value = DateTime.Now.Date.AddDays(1);
            this.Loaded += VisitorManageControl_Loaded;
            this.dgModes.ItemsSource = this._VisitorInfos;
        }
        void VisitorManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }

        private void LoadData()
        {
            this._VisitorInfos.Clear();
            try
            {
                // The status combo's selected index is sent directly as the VisitorState filter.
                // Any failure here, including an empty date picker whose Value.Value throws, lands
                // in the catch below with the grid already cleared.
                VisitorInfoCondition condition = new Common.Entities.Condition.VisitorInfoCondition()
                {
                    VisitorMobilePhone = this.txtTelPhone.Text.Trim(),
                    PlateNumber = this.txtPlateNo.Text.Trim(),
                    VisitorName = this.txtVisitorName.Text.Trim(),
                    StartTime = this.datestart.Value.Value,
                    EndTime = this.dateend.Value.Value,
                    VisitorState = this.cbStatus.SelectedIndex,
                };

                int pagecount = 0;
                List<Common.Entities.WX.VisitorInfo> models = ParkVisitorServices.QueryPage(condition, this.myDataPager.PageSize, this.myDataPager.CurrentPage, out pagecount);
                // The out value from the service goes to the pager as its record count.
                this.myDataPager.RecordCount = pagecount;
                foreach (var item in models)
                {
                    this._VisitorInfos.Add(item);
                }

            }
            catch (Exception e)
            {
                MessageHelper.Show("加载访客信息失败:" + e.StackTrace);
                ShareData.Loger.Error(e);
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // Each button has its own authorization code: VR01010101 for edit, VR01010102 for add
            // and VR01010103 for delete. A refused check shows a message and does nothing else.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "VR01010101"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }

            VisitorInfo model = this.dgModes.SelectedItem as VisitorInfo;
            if (model == null)
            {
                MessageHelper.Show("请选择要修改的访客");
                return;
            }
            // The edit window writes onto this same grid item; a cancelled dialog leaves the item
            // unchanged, and a saved one triggers a reload.
            VisitorInfoEditWin win = new VisitorInfoEditWin(model);
            win.Owner = ShareData.MainWindow;
            // ShowDialog returns true only when the window has set DialogResult true after a
            // successful save.
            if (win.ShowDialog().Value)
            {
                this.LoadData();
            }
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "VR01010102"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }
            VisitorInfoEditWin win = new VisitorInfoEditWin(null);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                this.LoadData();
            }
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "VR01010103"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }

            VisitorInfo model = this.dgModes.SelectedItem as VisitorInfo;
            if (model == null)
            {
                MessageHelper.Show("请选择要删除的访客信息");
                return;
            }
            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定要删除选中的项么？") != MessageBoxResult.Yes)
            {
                return;
            }
            // Deletion only sets state 2 and saves the record through Edit; the record stays, and
            // it shows in OrangeRed whenever the filters still include it.
            model.VisitorState = 2;
            ParkVisitorServices.Edit(model);
            this.LoadData();
        }

        private void DgModes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The handler ignores its arguments, so null is passed; a double-click gets the same
            // permission and selection checks as the button.
            this.btnModify_Click(null, null);
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }

        private void DgModes_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            VisitorInfo model = e.Row.DataContext as VisitorInfo;
            if (model == null)
            { return; }
            // State 1, which new visitors get, shows in white; state 2 from deletion and any other
            // value show in OrangeRed.
            switch (model.VisitorState)
            {
                case 1:
                    e.Row.Foreground = System.Windows.Media.Brushes.White;
                    break;
                default:
                    e.Row.Foreground = System.Windows.Media.Brushes.OrangeRed;
                    break;
            }
        }
    }
}
