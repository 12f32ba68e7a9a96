/*
 * Fills the home dashboard with today's figures for the current car park: the entrance and exit
 * counts, the total of paid orders, and that total ranked by payment way. LoadData reads
 * ShareData.Parkinfo and ShareData.LoginUser, so it needs a finished login before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services.Park;
using Common.Utilities.Helpers;
using ParkSetting.Common;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// 主页：今日进出车次、已付订单收入及按支付方式的收入排行
    /// </summary>
    public partial class ReportMainControl : UserControl
    {
        public ReportMainControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads today's figures again (MainControl calls it on every visit). Amounts are shown
        /// times the login user's fee-display scale, as on the statistics pages.
        /// </summary>
        public void LoadData()
        {
            // The window runs from midnight today to midnight tomorrow, local time.
            DateTime start = DateTime.Now.Date;
            DateTime end = start.AddDays(1);
            string pkid = ShareData.Parkinfo.PKID;
            decimal scale = ShareData.LoginUser.DisPlayFeeScale;
            txtInCount.Text = ParkIORecordServices.EntranceCountByParkingID(pkid, start, end).ToString();
            txtOutCount.Text = ParkIORecordServices.ExitCountByParkingID(pkid, start, end).ToString();
            // Only orders with status PayCompleted count toward the total and the ranking.
            List<ParkOrder> orders = ParkOrderServices.GetOrdersByParkingID(pkid, start, end).Where(o => o.Status == (int)OrderStatus.PayCompleted).ToList();
            // Example: paid orders of 10 and 5.5 with a scale of 1 give "15.50".
            txtAmount.Text = (orders.Sum(o => o.PayAmount) * scale).ToString("0.00");
            // Each pay way becomes one row, labelled with its enum description and ordered from
            // the highest scaled amount down.
            dgPayAmountRank.ItemsSource = orders.GroupBy(o => o.PayWay)
                .Select(g => new PayAmountRank { PayTypeName = g.Key.GetDescription(), Amount = g.Sum(o => o.PayAmount) * scale })
                .OrderByDescending(r => r.Amount).ToList();
        }
    }
}
