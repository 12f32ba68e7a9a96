/*
 * Backs a WPF control with two paged lists: parking spaces in dgModels and parking-space groups in
 * lblotGroup. Each list has its own loader. The loader clears its observable collection, asks
 * ParkGrantServices for one page plus the total count, fills in display-only fields and re-adds
 * the rows. Pager events, the search buttons and the refresh button all call these loaders. The
 * add, modify and delete handlers first check the logged-in user's permission code, then open a
 * modal window or delete through the service, and finally reload so the lists match stored data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Entities;
using Common.Entities.Condition;
using Common.Services;
using Common.Services.Park;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using ParkSettingManage.Windows;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    ///     CarbitManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class CarbitManageControl : UserControl
    {
        /// <summary>
        /// Set once as the grid's ItemsSource in the constructor, so the loaders change it in place
        /// with Clear and Add and never replace it; the group collection below is bound to
        /// lblotGroup in the same way.
        /// </summary>
        private ObservableCollection<ParkCarBit> ParkCarBitList = new ObservableCollection<ParkCarBit>();
        private ObservableCollection<ParkCarBitGroup> ParkCarBitGroupList = new ObservableCollection<ParkCarBitGroup>();

        public CarbitManageControl()
        {
            this.InitializeComponent();
            this.dgModels.ItemsSource = this.ParkCarBitList;
            // The pager handlers are attached before the first load, so each later page change
            // queries again with the pager's current page and page size.
            this.myDataPager.OnPageChanged += this.MyDataPager_OnPageChanged;
            this.myDataPagerGroup.OnPageChanged += this.MyDataPagerGroup_OnPageChanged;
            this.lblotGroup.ItemsSource = this.ParkCarBitGroupList;
            // Both lists load as soon as the control is constructed, and each loader makes its own
            // service calls.
            this.LoadData();
            this.LoadGroupData();

        }

        private void MyDataPagerGroup_OnPageChanged(object sender, EventArgs e)
        {
            this.LoadGroupData();
        }

        /// <summary>
        /// Reloads the current group page, filtered by the text in txtlotgroup. It then sets
        /// StrCarbitList on each group to its space numbers joined by commas: a group holding
        /// spaces A1 and A2 shows "A1,A2", and a group with no spaces shows an empty string.
        /// </summary>
        private void LoadGroupData()
        {
            this.ParkCarBitGroupList.Clear();
            int recordCount = 0;
            // The service sets recordCount through ref to the total number of matching rows across
            // all pages, and the pager needs that total to work out the page count.
            List<ParkCarBitGroup> parkgrants = ParkGrantServices.QueryCarBitGroupPage(this.txtlotgroup.Text, this.myDataPagerGroup.PageSize, this.myDataPagerGroup.CurrentPage, ref recordCount);
            this.myDataPagerGroup.RecordCount = recordCount;
            foreach (var item in parkgrants)
            {
                // This is one extra service call for each group on the page, so a page of 20
                // groups costs 21 queries.
                var carbitlist = ParkGrantServices.QueryCarBitByGroupID(item.RecordID);
                item.StrCarbitList=string.Join(",", carbitlist.Select(c => c.CarBitNo));
                this.ParkCarBitGroupList.Add(item);
            }
        }

        private void MyDataPager_OnPageChanged(object sender, EventArgs e)
        {
            this.LoadData();
        }

        /// <summary>
        /// Reloads the current page of spaces using the filter from GetQueryCondition and the
        /// pager's page size and current page, then resolves each space's group name for display.
        /// </summary>
        private void LoadData()
        {

            this.ParkCarBitList.Clear();
            int recordCount = 0;
            List<ParkCarBit> parkgrants =ParkGrantServices.QueryCarBitPage(this.GetQueryCondition(), this.myDataPager.PageSize, this.myDataPager.CurrentPage, ref recordCount);
            this.myDataPager.RecordCount = recordCount;
            foreach (var item in parkgrants)
            {
                // Spaces with no group ID skip the lookup. If the ID no longer resolves to a
                // group, CarbitGroupName keeps whatever the page query returned.
                if (!item.GroupID.IsEmpty())
                {
                    ParkCarBitGroup car = Common.Services.Park.ParkGrantServices.GetParkCarBitGroupByRecordID(item.GroupID);
                    if (car != null)
                        item.CarbitGroupName = car.CarBitName;
                }
                this.ParkCarBitList.Add(item);
            }
        }

        /// <summary>
        /// Builds the space filter from the search inputs. Both combo-box indexes are shifted down
        /// by one: the first entry sends -1, the second sends 0, and a box with nothing selected
        /// (SelectedIndex -1) sends -2.
        /// </summary>
        private ParkCarbitCondition GetQueryCondition()
        {
            var query = new ParkCarbitCondition
            {
                CarBitNo = this.txtPklot.Text,
                BitLocation = this.cbCarbitLocation.SelectedIndex - 1,
                CarBitType = this.cbCarBitType.SelectedIndex - 1,
            };
            return query;
        }
        /// <summary>
        /// 批量增加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddbatch_Click(object sender, RoutedEventArgs e)
        {
            // The permission check runs before any window opens, and when it fails nothing else
            // happens.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020601"))
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), Framework.Utils.Enums.MessageType.Error);
                return;
            }
            var win = new BatchAddCarbitWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
            // The list reloads after the modal window closes whether or not anything was saved,
            // because the ShowDialog result is not checked.
            this.LoadData();
        }
        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020601"))
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), Framework.Utils.Enums.MessageType.Error);
                return;
            }
            EditCarBitWin win = new EditCarBitWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
            this.LoadData();
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020602"))
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), Framework.Utils.Enums.MessageType.Error);
                return;
            }
            // Modify uses only the focused SelectedItem. With nothing selected, or with an item
            // that is not a ParkCarBit, the handler returns without a message.
            var curobj = this.dgModels.SelectedItem as ParkCarBit;
            if (curobj == null) return;
            var win = new EditCarBitWin(curobj);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
            this.LoadData();
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020603"))
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), Framework.Utils.Enums.MessageType.Error);
                return;
            }
            // Delete acts on every selected row, not just SelectedItem as modify does.
            if (this.dgModels.SelectedItems == null || this.dgModels.SelectedItems.Count <= 0)
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请先选中要操作的项"), Framework.Utils.Enums.MessageType.Error);
                return;
            }
            //确认
            if (this.dgModels.SelectedItems.Count > 1)
            {
                // Both prompts use the same language key with different fallback texts, and which
                // one appears depends on whether more than one row is selected.
                if (MessageHelper.MessageYesNo(ShareData.MainWindow, Common.Core.LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "你选中了多条车位信息，确定要删除吗？")) !=
                     MessageBoxResult.Yes)
                {
                    return;
                }
            }
            else
            {
                if (MessageHelper.MessageYesNo(ShareData.MainWindow, Common.Core.LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定删除选中的车位信息吗？")) !=
                 MessageBoxResult.Yes)
                {
                    return;
                }
            }
            try
            {
                // Collects the failure text for each item; if it is still empty after the loop,
                // every selected space was deleted.
                string errorstr = "";//是否有错误的相关信息
                foreach (var item in this.dgModels.SelectedItems)
                {
                    var parkCarBit = item as ParkCarBit;
                    string viewname = "";
                    // A space that still has card grants in the current park is skipped rather
                    // than deleted. The service fills viewname through ref, but it is not used
                    // here.
                    var grantList = ParkGrantServices.GetCardgrantsByCarbit(ShareData.Parkinfo.PKID, parkCarBit.RecordID, ref viewname);
                    if (grantList!=null&&grantList.Count>0)
                    {
                        errorstr += parkCarBit.CarBitNo + "已经关联车位无法删除;";
                        continue;
                    }
                    // A failed delete is recorded and the loop moves on, so one failure does not
                    // stop the other selected spaces.
                    if (!ParkGrantServices.DeleteParkCarBit(parkCarBit.RecordID))
                    {                       
                        errorstr += parkCarBit.CarBitNo + "删除失败;";
                        continue;
                    }
                    // Only spaces that were actually deleted get an operation-log entry.
                    OperateLogServices.AddOperateLog("车位管理", "删除车位", OperateType.Delete, $"车位号码:{parkCarBit.CarBitNo}");
                }
                // Non-empty errorstr means at least one space was skipped or failed; the rest of
                // the selection was deleted.
                if (!errorstr.IsEmpty())
                {
                    MessageHelper.Show(errorstr + "其它车位删除成功", Framework.Utils.Enums.MessageType.Error);
                }
                else
                {
                    MessageHelper.Show("删除车位信息成功", Framework.Utils.Enums.MessageType.Error);
                    // The reload comes after the loop, because clearing the bound collection
                    // inside it would change SelectedItems while it is being enumerated.
                    this.LoadData();
                }

            }
            catch (Exception ex)
            {
                // An exception ends the loop, and spaces deleted before it stay deleted.
                ExceptionsServices.AddExceptions(ex, "删除车位信息失败");
                MessageHelper.Show("删除车位信息失败", Framework.Utils.Enums.MessageType.Error);
            }
        }
        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Queries again with the filter text, combo selections and page currently shown, the
            // same as a search.
            this.LoadData();
        }

        private void DgModels_LoadingRow(object sender, DataGridRowEventArgs e)
        {

        }

        private void DgModels_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }

        private void DgModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }

        private void btnChargeFee_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnSearchGroup_Click(object sender, RoutedEventArgs e)
        {
            // Uses the group name text and the group pager's current page; the space filters are
            // not involved.
            this.LoadGroupData();
        }

        /// <summary>
        /// Adding and editing groups use the same permission codes as the space actions.
        /// </summary>
        private void btnAddGroup_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020601"))
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), Framework.Utils.Enums.MessageType.Error);
                return;
            }
            EditCarBitGroupWin win = new EditCarBitGroupWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
            this.LoadGroupData();
        }

        private void btnModifyGroup_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020602"))
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), Framework.Utils.Enums.MessageType.Error);
                return;
            }
            // Returns without a message when no group is selected. Otherwise the selected group
            // goes to the edit window, and the group page reloads after the window closes.
            if (this.lblotGroup.SelectedItem == null) return;
            var curobj = this.lblotGroup.SelectedItem as ParkCarBitGroup;
            var win = new EditCarBitGroupWin(curobj);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
            this.LoadGroupData();

        }

        private void btnDeleteGroup_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020603"))
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), Framework.Utils.Enums.MessageType.Error);
                return;
            }
            if (this.lblotGroup.SelectedItems == null || this.lblotGroup.SelectedItems.Count <= 0)
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请先选中要操作的项"), Framework.Utils.Enums.MessageType.Error);
                return;
            }
            //确认
            if (this.lblotGroup.SelectedItems.Count > 1)
            {
                if (MessageHelper.MessageYesNo(ShareData.MainWindow, Common.Core.LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "你选中了多条车位组信息，确定要删除吗？")) !=
                     MessageBoxResult.Yes)
                {
                    return;
                }
            }
            else
            {
                if (MessageHelper.MessageYesNo(ShareData.MainWindow, Common.Core.LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定删除选中的车位组信息吗？")) !=
                 MessageBoxResult.Yes)
                {
                    return;
                }
            }
            try
            {
                string errorstr = "";//是否有错误的相关信息
                // Groups are deleted one by one without the grant check used for spaces. Each
                // failure is recorded by group name and the loop continues.
                foreach (var item in this.lblotGroup.SelectedItems)
                {
                    var parkCarBit = item as ParkCarBitGroup;
                    if (!ParkGrantServices.DeleteCarBitGruop(parkCarBit.RecordID))
                    {
                        errorstr += $"{parkCarBit.CarBitName}删除失败;";
                        continue;
                    }
                    OperateLogServices.AddOperateLog("车位组管理", "删除车位组", OperateType.Delete, $"车位组:{parkCarBit.CarBitName}");
                }
                if (!errorstr.IsEmpty())
                {
                    MessageHelper.Show(errorstr + "其它车位组删除成功", Framework.Utils.Enums.MessageType.Error);
                }
                else
                {
                    MessageHelper.Show("删除车位组信息成功", Framework.Utils.Enums.MessageType.Error);
                    // A fully successful delete also reloads the space list, which refreshes the
                    // group names shown on spaces.
                    this.LoadData();
                }

            }
            catch (Exception ex)
            {
                ExceptionsServices.AddExceptions(ex, "删除车位组信息失败");
                MessageHelper.Show("删除车位组信息失败", Framework.Utils.Enums.MessageType.Error);
            }
            // Runs once the delete attempt ends, whether it succeeded, partly failed or threw.
            this.LoadGroupData();
        }
    }
}
