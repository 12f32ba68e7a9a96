/*
 * Shows departments as a tree and edits them through DeptEditWin and the department services.
 * LoadData fetches every department as a flat list and links each one to its parent by MasterID,
 * putting the departments without a parent into the bound root collection. Add, delete and modify
 * change the in-memory tree directly instead of reloading it, and Refresh rebuilds it from a fresh
 * query. A separate button opens the visitor account window for the selected department.
 */
using Common.Core;
using Common.Entities;
using Common.Services;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// DeptPageControl.xaml 的交互逻辑
    /// </summary>
    public partial class DeptPageControl : UserControl
    {
        /// <summary>
        /// Holds only the root departments; each child is reached through its parent's Depts
        /// collection.
        /// </summary>
        private ObservableCollection<BaseDept> _BaseDepts = new ObservableCollection<BaseDept>();

        public DeptPageControl()
        {
            InitializeComponent();
            departmentTree.ItemsSource = _BaseDepts;
            LoadData();
        }

        void LoadData()
        {
            // Clearing first keeps a refresh from appending a second copy of the roots.
            _BaseDepts.Clear();
            List<BaseDept> list = BaseDeptServices.QueryDeptAll();
            foreach (var item in list)
            {
                // An empty MasterID marks a root. For example, A with no master and B with
                // MasterID equal to A's DeptID give one root A, with B in A.Depts and B.Parent set
                // to A.
                if (item.MasterID.IsEmpty())
                {
                    _BaseDepts.Add(item);
                }
                else
                {
                    // The parent is searched for in the whole flat list, so a child may come
                    // before its parent in the query result.
                    BaseDept bd = list.Find(a => a.DeptID == item.MasterID);
                    item.Parent = bd;
                    bd.Depts.Add(item);
                }
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            BaseDept bd = null;
            if (departmentTree.SelectedItem != null)
            {
                bd = departmentTree.SelectedItem as BaseDept;
            }

            // The selected department becomes the parent; with nothing selected the new department
            // is a root.
            DeptEditWin win = new DeptEditWin(null, bd);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                if (bd == null)
                {
                    _BaseDepts.Add(win._Area);
                }
                else
                {
                    // DeptEditWin has already added the child to bd.Depts, so only Parent is set
                    // here; delete needs it to know which list to remove from.
                    win._Area.Parent = bd;
                }
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            BaseDept bd = null;
            if (departmentTree.SelectedItem != null)
            {
                bd = departmentTree.SelectedItem as BaseDept;
            }
            else
            {
                MessageHelper.Show("请选择要修改的部门信息", MessageType.Error);
                return;
            }

            // No parent is passed, so the department keeps its place and is edited in place.
            DeptEditWin win = new DeptEditWin(bd, null);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (departmentTree.SelectedItem == null)
            {
                MessageHelper.Show("请选择要删除的部门信息", MessageType.Error);
                return;
            }

            // Confirmation comes before the employee check, so the user confirms even when the
            // delete is then refused.
            if (MessageHelper.MessageOKCancel(ShareData.MainWindow, "确定要删除选中的部门么") != MessageBoxResult.OK)
            {
                return;
            }

            BaseDept bd = departmentTree.SelectedItem as BaseDept;

            // A department that still has employees is not deleted.
            if (DoorEmployeeServices.QueryEmployeeByDeptID(bd.DeptID).Count > 0)
            {
                MessageHelper.Show("请先删除部门下的用户", MessageType.Error);
                return;
            }

            if (!BaseDeptServices.Delete(bd.DeptID))
            {
                MessageHelper.Show("删除失败", MessageType.Error);
            }
            else
            {
                // Parent, set by LoadData or the add handler, decides whether the node leaves the
                // roots or its parent's child list.
                if (bd.Parent == null)
                {
                    _BaseDepts.Remove(bd);
                }
                else
                {
                    bd.Parent.Depts.Remove(bd);
                }
            }
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Re-queries all departments and rebuilds the tree, dropping any unsaved in-memory
            // links.
            LoadData();
        }
        /// <summary>
        /// 访客信息编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddVisitor_Click(object sender, RoutedEventArgs e)
        {
            // With no department selected the button does nothing and shows no message, unlike
            // modify and delete.
            BaseDept bd = departmentTree.SelectedItem as BaseDept;
            if (bd == null)
            {
                return;
            }
            //访客编辑窗
            CarManageSetting.VisitorAccountListWin win = new CarManageSetting.VisitorAccountListWin(bd);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }
    }
}
