/*
 * Lists client-side operator log entries one page at a time, filtered by date range, operator and
 * keyword. BindData validates the dates on the UI thread, copies the filters into fields and
 * starts a worker thread. DoBindData queries OperateLogServices with the condition built by
 * GetOperateLogCondition and posts the results back through the Dispatcher. queryThread records
 * the newest worker, and every posted callback checks it, so results from a superseded query are
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common.Entities;
using ParkSetting.Common;
using Common.Utilities.Helpers;
using Common.Services;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Controls.LogSetting
{
    /// <summary>
    /// OperatorLogControl.xaml 的交互逻辑
    /// </summary>
    public partial class OperatorLogControl : UserControl
    {
        /// <summary>
        /// _SysUsers is both the source for the operator filter and the lookup table that turns an
        /// account into a display name.
        /// </summary>
        ObservableCollection<SysUser> _SysUsers = new ObservableCollection<SysUser>();
        ObservableCollection<OperateLog> _OperateLogs = new ObservableCollection<OperateLog>();
        DateTime dateStart;
        DateTime dateEnd;
        int pageSize;
        int currentPage;
        SysUser operatorUser;
        String platenumber = "";
        /// <summary>
        /// The most recently started worker; each Dispatcher callback compares against it by
        /// reference.
        /// </summary>
        Thread queryThread;
        public OperatorLogControl()
        {
            InitializeComponent();
            this.myDataPager.OnPageChanged += new EventHandler(myDataPager_OnPageChanged);
            datestart.Value = DateTime.Now.Date.AddDays(-7);
            dateend.Value = DateTime.Now.Date.AddDays(1);
            dgincar.ItemsSource = _OperateLogs;
            cbuser.ItemsSource = _SysUsers;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _SysUsers.Clear();
            // Placeholder with an empty RecordID, which GetOperateLogCondition treats as no
            // operator filter.
            _SysUsers.Add(new SysUser() { UserName = "全部", RecordID = "" });
            foreach (SysUser item in ShareData.SysUsers.Values)
            {
                _SysUsers.Add(item);
            }
            cbuser.SelectedIndex = 0;

        }

        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();
        }

        private void BindData()
        {
            // Both date pickers must hold a value; otherwise the query does not run.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                MessageHelper.Show("请选择开始时间和结束时间");
                return;
            }
            // Cleared before the new worker starts; any rows still queued from an older worker are
            // dropped by the queryThread check.
            _OperateLogs.Clear();
            this.dateStart = datestart.Value.Value;
            this.dateEnd = dateend.Value.Value;
            this.pageSize = this.myDataPager.PageSize;
            this.currentPage = myDataPager.CurrentPage;
            this.operatorUser = (cbuser.SelectedItem as SysUser);
            this.platenumber = txtPlateNumber.Text;
            logingwait.Visibility = Visibility.Visible;

            Thread th = new Thread(DoBindData);
            th.IsBackground = true;
            // Set before Start, so the worker's callbacks already compare against this thread.
            queryThread = th;
            th.Start();
        }
        private void DoBindData()
        {
            // Captured once, so callbacks posted later compare against the worker that produced
            // them.
            Thread current = Thread.CurrentThread;
            try
            {
                int pagecount = 0;
                // pagecount is filled by the service and then handed to the pager's RecordCount.
                List<OperateLog> operateLogs = OperateLogServices.QueryPage(GetOperateLogCondition(), pageSize, currentPage, out pagecount);
                 Dispatcher.BeginInvoke(new Action
               (
                   delegate
                   {
                       // Suppose query A is running when the user clicks again: BindData sets
                       // queryThread to worker B, so every callback A posts after that returns
                       // here, and only B fills the grid.
                       if (queryThread != current) return;
                       myDataPager.RecordCount = pagecount;
                   }
               ));
                 foreach (OperateLog item in operateLogs)
                 {
                     Dispatcher.BeginInvoke(new Action
                     (
                         delegate
                         {
                             if (queryThread != current) return;
                             // Resolves the display name by matching the log's Operator to a
                             // user's UserAccount; when no user matches, OperatorName keeps the
                             // value it came with.
                             SysUser user = _SysUsers.Find(c => c.UserAccount == item.Operator);
                             if (user != null)
                                 item.OperatorName = user.UserName;
                             _OperateLogs.Add(item);
                         }
                     ));
                 }
                Dispatcher.BeginInvoke(new Action
                 (
                     delegate
                     {
                         if (queryThread != current) return;
                         logingwait.Visibility = Visibility.Collapsed;
                     }
                 ));
            }
            catch (Exception ex)
            {
                MessageHelper.Show("查询日志异常:" + ex.Message);
                LogerHelper.Loger.Error(ex);
                // The loading indicator is hidden on failure as well, but only if this worker is
                // still the newest.
                Dispatcher.BeginInvoke(new Action
                     (
                         delegate
                         {
                             if (queryThread != current) return;
                             logingwait.Visibility = Visibility.Collapsed;
                         }
                     ));
            }
        }

        private OperateLogCondition GetOperateLogCondition()
        {
            OperateLogCondition condition = new OperateLogCondition();
            // Only client-side entries are queried.
            condition.LogFrom = Common.Entities.LogFrom.ClientSide;
            // The placeholder's empty RecordID skips this, so UserAccount stays unset and all
            // operators match.
            if (operatorUser != null && !StringExtensions.IsEmpty(operatorUser.RecordID))
                condition.UserAccount = operatorUser.UserAccount;
            condition.StartTime = dateStart;
            condition.EndTime = dateEnd;
            // The plate number box text is passed as the keyword without trimming.
            condition.KeyWord = platenumber;
            return condition;
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }
    }

}
