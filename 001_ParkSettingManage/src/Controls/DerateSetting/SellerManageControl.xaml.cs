/*
 * Manages parking sellers and the derate rules attached to each one. The upper grid lists sellers
 * from ParkSellerServices, optionally narrowed by the name box. Selecting a seller fills the lower
 * grid with that seller's derates. Add, edit, recharge and delete actions open modal windows or
 * call the services, then reload the affected list so the grids match the stored data. A seller
 * can be deleted only once the service returns no derate rules for it.
 */
using Common.Entities;
using Common.Services.Park;
using Common.Utilities.Helpers;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.DerateSetting
{
    /// <summary>
    /// SellerManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class SellerManageControl : UserControl
    {
        private ObservableCollection<ParkSeller> _Models = new ObservableCollection<ParkSeller>();
        private ObservableCollection<ParkDerate> _Derates = new ObservableCollection<ParkDerate>();

        public SellerManageControl()
        {
            InitializeComponent();

            dgModels.ItemsSource = _Models;
            dgDerates.ItemsSource = _Derates;

            // Loaded fires each time the control enters the visual tree. When DerateSettingControl
            // re-adds this cached view on a switch, the seller list is therefore fetched again.
            this.Loaded += BoxManageControl_Loaded;
        }

        private void BoxManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            _Models.Clear();
            // Derates are emptied along with the sellers, since the lower grid belongs to a seller
            // selection that this reload discards.
            _Derates.Clear();

            var list = Common.Services.Park.ParkSellerServices.QueryAll();
            foreach (var item in list)
            {
                // With an empty search box, every seller is listed.
                if (txtSellerName.Text.IsEmpty())
                {
                    _Models.Add(item);
                    continue;
                }

                // A seller matches if its name contains the search text, or if the ToPinYin forms
                // of both contain one another in the same way. Contains here is case-sensitive.
                if (item.SellerName.Contains(txtSellerName.Text) || item.SellerName.ToPinYin().Contains(txtSellerName.Text.ToPinYin()))
                {
                    _Models.Add(item);
                    continue;
                }
            }
        }

        /// <summary>
        /// 加载减免数据
        /// </summary>
        private void LoadDerateData()
        {
            _Derates.Clear();
            // With no seller selected, the derate grid stays empty.
            if (dgModels.SelectedItem == null)
                return;
            var m = dgModels.SelectedItem as ParkSeller;
            var list = Common.Services.Park.ParkDerateServices.QueryBySellerID(m.SellerID);
            foreach (var item in list)
            {
                // StrDerateType is filled from the DerateType enum's description for display in
                // the grid.
                item.StrDerateType = Common.Utilities.Helpers.EnumHelper.GetDescription(item.DerateType);
                _Derates.Add(item);
            }
        }

        private void dgModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each selection change queries the service again rather than reusing earlier results.
            LoadDerateData();
        }

        private void btnSellerCharge_Click(object sender, RoutedEventArgs e)
        {
            if (dgModels.SelectedItem == null)
                return;
            var m = dgModels.SelectedItem as ParkSeller;
            // After the modal recharge window closes, LoadData refetches the sellers and also
            // empties the derate grid.
            var win = new SellerChargeWin(m);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
            LoadData();
        }

        /// <summary>
        /// 新增商户
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // A null seller is passed here. The list is reloaded however the dialog was closed,
            // since the ShowDialog result is not checked.
            SellerEditWin win = new SellerEditWin(null);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
            LoadData();
        }

        /// <summary>
        /// 编辑商户
        /// </summary>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            var m = dgModels.SelectedItem as ParkSeller;
            if (m == null)
            {
                MessageHelper.Show("请选择要修改的项", MessageType.Warning);
                return;
            }
            // Here the same window receives the selected seller instead of null.
            SellerEditWin win = new SellerEditWin(m);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
            LoadData();
        }

        /// <summary>
        /// 删除商户
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var m = dgModels.SelectedItem as ParkSeller;
            if (m == null)
            {
                MessageHelper.Show("请选择要删除的项", MessageType.Warning);
                return;
            }
            // Deletion is refused while the service returns any derate for this seller. A null
            // result counts as none.
            var ds = Common.Services.Park.ParkDerateServices.QueryBySellerID(m.SellerID);
            if(ds!=null&&ds.Count>0)
            {
                MessageHelper.Show("请先删除减免规则", MessageType.Warning);
                return;
            }
            // The confirmation comes after the derate check, so the user is never asked about a
            // delete that would then be refused.
            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定要删除选中的项么？") != MessageBoxResult.Yes)
                return;
            // If Delete returns false, the list is left as it is.
            if (!Common.Services.Park.ParkSellerServices.Delete(m.SellerID))
            {
                MessageHelper.Show("删除失败", MessageType.Warning);
                return;
            }
            LoadData();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// 增加减免
        /// </summary>
        private void btnAddDerate_Click(object sender, RoutedEventArgs e)
        {
            var m = dgModels.SelectedItem as ParkSeller;
            if (m == null)
            {
                MessageHelper.Show("请选择要删除的项", MessageType.Warning);
                return;
            }
            // The window receives the seller and null for the rule. Only the derate list is
            // reloaded afterwards, so the seller selection stays.
            var win = new DerateEditWin(m, null);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
            LoadDerateData();
        }

        /// <summary>
        /// 编辑减免
        /// </summary>
        private void btnModifyDerate_Click(object sender, RoutedEventArgs e)
        {
            var m = dgModels.SelectedItem as ParkSeller;
            if (m == null)
            {
                MessageHelper.Show("请选择要删除的项", MessageType.Warning);
                return;
            }
            // Editing needs both a seller and a derate selected, and the derate is passed as the
            // second argument.
            var m2 = dgDerates.SelectedItem as ParkDerate;
            if(m2==null)
            {
                MessageHelper.Show("请选择要删除的项", MessageType.Warning);
                return;
            }
            var win = new DerateEditWin(m, m2);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
            LoadDerateData();
        }

        /// <summary>
        /// 删除减免
        /// </summary>
        private void btnDeleteDerate_Click(object sender, RoutedEventArgs e)
        {
            var m = dgDerates.SelectedItem as ParkDerate;
            if (m == null)
            {
                MessageHelper.Show("请选择要删除的项", MessageType.Warning);
                return;
            }
            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定要删除选中的项么？") != MessageBoxResult.Yes)
                return;
            // The rule is deleted by its DerateID alone, and no seller needs to be selected.
            if (!Common.Services.Park.ParkDerateServices.Delete(m.DerateID))
            {
                MessageHelper.Show("删除失败", MessageType.Warning);
                return;
            }
            LoadDerateData();
        }

        private void btnRefreshDerate_Click(object sender, RoutedEventArgs e)
        {
            LoadDerateData();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Reruns LoadData, which applies whatever text is currently in txtSellerName.
            LoadData();
        }
    }
}
