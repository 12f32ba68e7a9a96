/*
 * A dialog window that lists visitor accounts for one department and lets the user add, modify,
 * delete or refresh them. LoadData refills the bound collection from
 * VisitorAccountServices.QueryTopVisitorAccount for the department's DeptID. Add and modify open
 * VisitorAccountEditWin modally and reload only when it is accepted. Delete asks for confirmation,
 * reports a false result or an exception, and reloads only on success.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Common.Entities;
using Common.Services;
using Common.Services.Park;
using Framework.Utils.Helpers;
using ParkSetting.Common;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// VisitorAccountListWin.xaml 的交互逻辑
    /// </summary>
    public partial class VisitorAccountListWin : Framework.Controls.BaseWindow
    {
        /// <summary>
        /// Must not be null: LoadData and the add and modify handlers all read its DeptID, starting
        /// in the constructor.
        /// </summary>
        public BaseDept _BaseDept = null;
        ObservableCollection<VisitorAccount> _VisitorAccounts = new ObservableCollection<VisitorAccount>();
        public VisitorAccountListWin(BaseDept baseDept)
        {
            InitializeComponent();
            _BaseDept = baseDept;
            dgParkings.ItemsSource = _VisitorAccounts;
            LoadData();
        }

        void LoadData()
        {
            // The collection is bound to the grid once, so it is cleared and refilled and never
            // replaced.
            _VisitorAccounts.Clear();
            var ptypes = VisitorAccountServices.QueryTopVisitorAccount(_BaseDept.DeptID);



            foreach (var item in ptypes)
            {
                _VisitorAccounts.Add(item);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Passing a null account puts the editor in create mode for this department.
            VisitorAccountEditWin edit = new VisitorAccountEditWin(_BaseDept.DeptID, null);
            edit.Owner = ShareData.MainWindow;
            if (edit.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            VisitorAccount account = dgParkings.SelectedItem as VisitorAccount;
            if (account == null)
            {
                MessageHelper.Show("请选择要删除的帐户信息", Framework.Utils.Enums.MessageType.Error);
                return;
            }



            VisitorAccountEditWin edit = new VisitorAccountEditWin(_BaseDept.DeptID, account);
            edit.Owner = ShareData.MainWindow;
            if (edit.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            VisitorAccount account = dgParkings.SelectedItem as VisitorAccount;
            if (account == null)
            {
                MessageHelper.Show("请选择要删除的帐户信息", Framework.Utils.Enums.MessageType.Error);
                return;
            }

            // Nothing happens unless the user answers Yes.
            if (
                MessageHelper.MessageYesNo(this, "确定删除选中的帐户信息吗？",
                    "系统提示")
                == MessageBoxResult.Yes)
            {

                try
                {
                    // A false result and a thrown exception both end in the same error message.
                    // Only the exception is also logged, and the grid is reloaded only after a
                    // successful delete.
                    var result = VisitorAccountServices.Delete(account.RecordID);
                    if (!result)
                    {
                        MessageHelper.Show("删除帐户失败", Framework.Utils.Enums.MessageType.Error);
                    }
                    else
                    {
                        LoadData();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionsServices.AddExceptions(ex, "删除部门来发录入帐户失败");
                    MessageHelper.Show("删除帐户失败", Framework.Utils.Enums.MessageType.Error);
                }
            }


        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void DgParkings_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a row runs the modify path, including its selection check.
            btnModify_Click(null, null);
        }
    }
}
