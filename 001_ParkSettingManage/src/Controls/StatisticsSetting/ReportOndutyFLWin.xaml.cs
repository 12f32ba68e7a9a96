/*
 * Loads the per-shift fee breakdown for one user, adds a totals row, and prints or previews it
 * with a FastReport template. The constructor binds the grid and the user list and presets a
 * one-day date range. The query button calls Dind, which refills the shared collection and sets
 * the user name and shift times that both print handlers pass to the report. The report header
 * therefore reflects the last query, so Dind should run before printing.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Common.Entities.Statistics;
using ParkSetting.Common;
using Common.Services.Park;
using Common.Services;
using Common.Entities;
using Framework.Controls;
namespace ParkSettingManage.Controls.StatisticsSetting
{
    /// <summary>
    /// ReportOndutyFLWin.xaml 的交互逻辑
    /// </summary>
    public partial class ReportOndutyFLWin : BaseWindow
    {
        /// <summary>
        /// The same instance is the grid's ItemsSource and the report's data, so refilling it
        /// updates both.
        /// </summary>
        ObservableCollection<OnDutyFL> OnDutyFLs = new ObservableCollection<OnDutyFL>();
        /// <summary>
        /// These report header values start as an empty name and the window's creation time, and
        /// keep their previous values when a later query finds no shift.
        /// </summary>
        String UserName = "";
        DateTime StartWorkTime = DateTime.Now;
        DateTime EndWorkTime = DateTime.Now;
        public ReportOndutyFLWin()
        {
            InitializeComponent();
            dgModels.ItemsSource = OnDutyFLs;
            cbuser.ItemsSource = ShareData.SysUsers.Values;
            datestart.Value = DateTime.Now.Date;
            // The end time is set to 23:59:59 today so that the whole current day is in range.
            dateend.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
            // Preselects the first user so a query can run without picking one, provided the user
            // list is not empty.
            cbuser.SelectedIndex = 0;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (OnDutyFLs.Count == 0)
                {
                    return;
                }
                FastReport.Report re = new FastReport.Report();
                // The template is resolved under the application's base directory, and a missing
                // file ends in the catch below.
                re.Load(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"\Port\OnDutyFL.frx");
                // "OnDutyFLPT" is the name the template uses to refer to this collection.
                re.RegisterData(OnDutyFLs, "OnDutyFLPT");
                re.SetParameterValue("UserName", UserName);
                re.SetParameterValue("StartWorkTime", StartWorkTime);
                re.SetParameterValue("EndWorkTime", EndWorkTime);
                // DateT is the print date in Chinese year-month-day form, not a shift date.
                re.SetParameterValue("DateT", DateTime.Now.ToString("yyyy年MM月dd日"));
                re.Print();
                re.Dispose();

            }
            catch (Exception ex)
            {
                // If loading or printing fails, Dispose is skipped and only the message is shown.
                System.Windows.MessageBox.Show(ex.Message, "系统提示");
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            Dind();
        }
        private void Dind()
        {
            // The collection is cleared first, so an early return below leaves it empty and the
            // print buttons do nothing.
            OnDutyFLs.Clear();
            var user = cbuser.SelectedItem as SysUser;
            if (user == null)
            {
                return;
            }
            // A cleared date picker leaves no range to query.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            // Looks up the shifts recorded for the selected user that fall within the chosen
            // range.
            var ls = ParkChangeshiftrecordServices.GetChangeShiftByUserID(user.RecordID, datestart.Value.Value, dateend.Value.Value);

            foreach (var item in ls)
            {
                // Loads the fee rows for that shift's user and time window, and each row is
                // stamped with the shift's user name.
                var dds=ParkChangeshiftrecordServices.GetOnDutyByUserID(item.UserID,item.StartWorkTime,item.EndWorkTime);
                foreach (var dd in dds)
                {
                    dd.UserName = item.UserName;
                    OnDutyFLs.Add(dd);
                }
                UserName = item.UserName;
                StartWorkTime = item.StartWorkTime;
                EndWorkTime = item.EndWorkTime;
                // Only the first shift returned is used, for both the rows and the header values.
                break;
            }

            // Each column of the totals row is the sum of that column over the rows above. For
            // example, YSJE values of 10 and 25 give 35. This row is added even when no shift
            // matched, so the collection then holds one all-zero row.
            OnDutyFL dd1 = new OnDutyFL();
            dd1.YSJE = OnDutyFLs.Sum(a => a.YSJE);
            dd1.SSJE = OnDutyFLs.Sum(a => a.SSJE);
            dd1.XFJM = OnDutyFLs.Sum(a => a.XFJM);
            dd1.CarNum = OnDutyFLs.Sum(a => a.CarNum);
            dd1.CardType = "合计";
            OnDutyFLs.Add(dd1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnPrintView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (OnDutyFLs.Count == 0)
                {
                    return;
                }
                FastReport.Report re = new FastReport.Report();
                re.Load(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"\Port\OnDutyFL.frx");
                re.RegisterData(OnDutyFLs, "OnDutyFLPT");
                re.SetParameterValue("UserName", UserName);
                re.SetParameterValue("StartWorkTime", StartWorkTime);
                re.SetParameterValue("EndWorkTime", EndWorkTime);
                re.SetParameterValue("DateT", DateTime.Now.ToString("yyyy年MM月dd日"));
                // Identical to printing except that Show opens a preview instead of sending the
                // report to the printer.
                re.Show();
                re.Dispose();

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "系统提示");
            }
        }
    }
}
