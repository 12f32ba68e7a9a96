/*
 * Shows the current parking lot's areas as a tree and lets the user add, edit, refresh and delete
 * them. LoadData fetches the flat area list for ShareData.Parkinfo.PKID and rebuilds the tree into
 * _Models, which is bound as the tree list view's ItemsSource. The add, edit and delete handlers
 * each check a permission code first, then open AreaEditWin or call ParkAreaServices. After a
 * success they update the shared ShareData.Areas cache and reload the tree. InitLan replaces the
 * column header resources with localized text.
 */
using Common.Core;
using Common.Entities;
using Common.Services;
using Framework.Utils;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParkSettingManage.Controls.BaseInfoSetting
{
    /// <summary>
    /// 区域管理
    /// </summary>
    public partial class AreaManageControl : UserControl
    {
        /// <summary>
        /// Holds only root areas; child areas are reached through each node's Areas list. The same
        /// instance stays bound, so Clear and Add refresh the view without reassigning ItemsSource.
        /// </summary>
        private ObservableCollection<ParkArea> _Models = new ObservableCollection<ParkArea>();

        public AreaManageControl()
        {
            InitializeComponent();
            this.treeListView.ItemsSource = _Models;
            this.Loaded += AreaManageControl_Loaded;
            // Runs after InitializeComponent because it reads the header resources that the XAML
            // defines.
            InitLan();
        }

        private void InitLan()
        {
            // The resource's current XAML text is passed as the fallback, so an untranslated key
            // keeps the original label.
            this.Resources["sAreano"] = LanguagerManager.GetLngValue("ln_ctr_areano", this.Resources["sAreano"].ToString());
            this.Resources["sAreaname"] = LanguagerManager.GetLngValue("ln_ctr_areaname", this.Resources["sAreaname"].ToString());
            this.Resources["sCarbitnum"] = LanguagerManager.GetLngValue("ln_ctr_carbitnum", this.Resources["sCarbitnum"].ToString());
            this.Resources["sCalfee"] = LanguagerManager.GetLngValue("ln_ctr_calfee", this.Resources["sCalfee"].ToString());
            this.Resources["sRemark"] = LanguagerManager.GetLngValue("ln_ctr_remark", this.Resources["sRemark"].ToString());
        }

        private void AreaManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree, and this guard
            // skips the reload once rows exist. An empty lot still reloads each time, and the
            // refresh button forces a reload.
            if (_Models.Count > 0) return;
            LoadData();
        }

        private void LoadData()
        {
            _Models.Clear();
            var allarea = ParkAreaServices.GetParkAreaByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in allarea)
            {
                // Example: A has no MasterID, B has MasterID A, and C's master is not in the list.
                // The result is roots A and C, with B under A.
                if (StringExtensions.IsEmpty(item.MasterID))
                {
                    _Models.Add(item);
                }
                else
                {
                    // Searches the whole fetched list, so a parent listed after its child is still
                    // found. Because it is the same object that later goes into _Models, the child
                    // stays attached.
                    var p = allarea.Find(a => a.AreaID == item.MasterID);
                    if (p != null)
                    {
                        item.ParentArea = p;
                        p.Areas.Add(item);
                    }
                    else
                    {
                        // An area whose master is missing from this lot's list is shown as a root
                        // rather than dropped.
                        _Models.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // The permission check comes before the selection check, so a user without the right
            // never reaches the edit dialog.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010402"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有修改区域信息的权限"), MessageType.Warning, WarningDialog.Warning);
                return;
            }


            var model = this.treeListView.SelectedItem as ParkArea;
            if (model == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要修改的项"), MessageType.Warning, WarningDialog.Warning);
                return;
            }

            // A null parent with an existing model opens the dialog for editing; btnAdd_Click
            // passes the reverse.
            AreaEditWin win = new AreaEditWin(null, model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                // Only an entry already cached is replaced with the dialog's model; a missing key
                // is not added here.
                if (ShareData.Areas.ContainsKey(model.AreaID)) { ShareData.Areas[model.AreaID] = win._model; }
                LoadData();
            }
        }
        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010401"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有增加区域信息的权限"), MessageType.Warning, WarningDialog.Warning);
                return;
            }

            // The selected node becomes the new area's parent, or null when nothing is selected.
            var parent = this.treeListView.SelectedItem as ParkArea;
            AreaEditWin win = new AreaEditWin(parent, null);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                // The new area is cached under its AreaID only after the dialog returns true.
                ShareData.Areas.Add(win._model.AreaID, win._model);
                LoadData();
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010403"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有删除区域信息的权限"), MessageType.Warning, WarningDialog.Warning);
                return;
            }
            

            var model = this.treeListView.SelectedItem as ParkArea;
            if (model == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要删除的项"), MessageType.Warning, WarningDialog.Warning);
                return;
            }
            // Deletion is refused while child areas exist, and then while boxes belong to the
            // area. Both checks run before the confirmation prompt.
            var submodel = ParkAreaServices.GetParkAreaByMasterId(model.AreaID);
            if (submodel != null && submodel.Count > 0)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_deletethechildfirst", "请先删除下级区域"), MessageType.Warning, WarningDialog.Warning);
                return;
            }

            var submodelp = Common.Services.ParkBoxServices.QueryByParkAreaId(model.AreaID);
            if (submodelp != null && submodelp.Count > 0)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_deletethechildfirst", "请先删除区域下的岗亭"), MessageType.Warning, WarningDialog.Warning);
                return;
            }

            if (MessageHelper.MessageYesNo(ShareData.MainWindow, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定要删除选中的项么？")) != MessageBoxResult.Yes) return;
            // The cache entry is removed and the tree reloaded only after the service reports the
            // delete succeeded.
            if (!ParkAreaServices.Delete(model.AreaID))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "删除失败"), MessageType.Warning, WarningDialog.Warning);
                return;
            }

            if (ShareData.Areas.ContainsKey(model.AreaID)) { ShareData.Areas.Remove(model.AreaID); }
            LoadData();


        }

        private void TreeListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the edit path, including its permission and selection checks;
            // that handler ignores its sender and args, so nulls are passed.
            btnModify_Click(null, null);
        }
    }
}
