/*
 * Lets the user list, search, add, edit, delete and import parking blacklist entries, and browse
 * deleted entries in a history grid. Two observable collections are bound to the grids once in the
 * constructor. LoadData and LoadHisData then clear and refill them in place, so the grids update
 * without rebinding. Each edit action checks a permission code for the logged-in user and opens a
 * modal window owned by the main window. The active list is reloaded only when that window returns
 * true. Texts are localized on start, and for non-CN languages the history tab and status column
 * are hidden.
 */
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// BlackListManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class BlackListManageControl : UserControl
    {
        /// <summary>
        /// Active blacklist rows shown in dgParkings. The same instance is kept for the control's
        /// lifetime, so the grid binding set in the constructor stays valid.
        /// </summary>
        ObservableCollection<Common.Entities.Parking.ParkBlacklist> _ParkBlacklists = new ObservableCollection<Common.Entities.Parking.ParkBlacklist>();
        /// <summary>
        /// Deleted entries shown in dgHisParkings. Only LoadHisData fills it, so it stays empty
        /// until a history search is run.
        /// </summary>
        ObservableCollection<Common.Entities.Parking.ParkBlacklist> _HisParkBlacklists = new ObservableCollection<Common.Entities.Parking.ParkBlacklist>();
        public BlackListManageControl()
        {
            InitializeComponent();
            dgParkings.ItemsSource = _ParkBlacklists;
            dgHisParkings.ItemsSource = _HisParkBlacklists;
            // The first load filters by whatever text the XAML puts in txtPlatenumber.
            LoadData();
            InitLan();
        }

        /// <summary>
        /// Each GetLngValue call gets a language key plus the control's current designer text, and
        /// its result replaces that text. Headers go through ToString, so every localized column
        /// header must be set in XAML.
        /// </summary>
        private void InitLan()
        {
            lbBlackList.Text = Common.Core.LanguagerManager.GetLngValue("ln_view_blacklistmag", lbBlackList.Text);
            lbPlatenumber.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Platenumber", lbPlatenumber.Text);
            dcEndtime.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_endtime", dcEndtime.Header.ToString());
            dcPlatenumber.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Platenumber", dcPlatenumber.Header.ToString());
            dcReason.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_reason", dcReason.Header.ToString());
            if (Common.Core.LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                tihistory.Visibility = Visibility.Collapsed;
                dcStatus.Visibility = Visibility.Collapsed;
            }
        }

        private void LoadData()
        {
            _ParkBlacklists.Clear();
            // The plate box text is passed to the service as a like-style filter. Refresh and
            // search both come through here, so refresh keeps the current filter.
            var parkblacklists = Common.Services.Park.ParkBlacklistServices.QueryByLike(txtPlatenumber.Text);
            foreach (var item in parkblacklists)
            {
                // StrStatus is filled from the Status enum's description so the grid can show
                // readable text instead of the raw value.
                item.StrStatus = Common.Utilities.Helpers.EnumHelper.GetDescription(item.Status);
                _ParkBlacklists.Add(item);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK01020501"))
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error, 5);
                return;
            }
            BlackListCarWin win = new BlackListCarWin(null);
            win.Owner = ParkSetting.Common.ShareData.MainWindow;
            // The list is reloaded only when the dialog reports success; cancelling leaves the
            // grid as it was.
            if (win.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK01020503"))
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error, 5);
                return;
            }
            if (dgParkings.SelectedItem == null)
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要删除的项目"), MessageType.Error, 5);
                return;
            }
            if (MessageHelper.MessageYesNo(ParkSetting.Common.ShareData.MainWindow, Common.Core.LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定要删除选中的项么？")) != MessageBoxResult.Yes)
            {
                return;
            }
            // Every selected row is deleted by RecordID after a single confirmation. The grid is
            // reloaded only after the loop, because clearing the bound collection earlier would
            // change SelectedItems mid-iteration.
            foreach (var item in dgParkings.SelectedItems)
            {
                var parkparameter = item as Common.Entities.Parking.ParkBlacklist;
                Common.Services.Park.ParkBlacklistServices.Delete(parkparameter.RecordID);
            }
            LoadData();
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK01020502"))
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error, 5);
                return;
            }
            // The selected row is the object held in the bound collection, and it is handed to the
            // edit window as is.
            var blacklist = dgParkings.SelectedItem as Common.Entities.Parking.ParkBlacklist;
            if (blacklist == null)
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要修改的项目"), MessageType.Error, 5);
                return;
            }
            BlackListCarWin win = new BlackListCarWin(blacklist);
            win.Owner = ParkSetting.Common.ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void DgParkings_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click goes through the modify handler, so the same permission and selection
            // checks apply. That handler never reads its sender or arguments, so nulls are passed.
            btnModify_Click(null, null);
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            BlackListImportWin win = new BlackListImportWin();
            win.Owner = ParkSetting.Common.ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnDownImport_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.FileName = "黑名单导入模板.xls";
            if (dialog.ShowDialog().Value)
            {
                // The template is read from the template folder under the application base
                // directory, and its bytes are copied unchanged to the path picked in the save
                // dialog.
                byte[] content = File.ReadAllBytes(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "//导入模板//黑名单导入模板.xls");
                System.IO.File.WriteAllBytes(dialog.FileName, content);
                MessageBox.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_operationsuccess", "下载模板成功!"));
            }
        }

        private void btnHisSearch_Click(object sender, RoutedEventArgs e)
        {
            LoadHisData();
        }

        private void LoadHisData()
        {
            _HisParkBlacklists.Clear();
            // Uses the separate history plate box, independent of the main filter, to query
            // deleted entries.
            var parkblacklists = Common.Services.Park.ParkBlacklistServices.QueryDeleteByLike(txtHisPlatenumber.Text);
            foreach (var item in parkblacklists)
            {
                item.StrStatus = Common.Utilities.Helpers.EnumHelper.GetDescription(item.Status);
                _HisParkBlacklists.Add(item);
            }
        }
    }
}
