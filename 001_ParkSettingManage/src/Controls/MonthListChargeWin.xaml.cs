/*
 * Sets one new end date on a batch of parking grants. The caller passes a dictionary that maps
 * each grant GID to a carbit string. On save, the user must pick a date and confirm. The code then
 * builds a ParkGrant per GID and adds every month-type grant in the current park that the query
 * returns for a non-empty carbit. All of them are sent in one UpdateEndTime call, and success is
 * logged before the dialog closes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Framework.Controls;
using System.Windows.Forms;
using ParkSetting.Common;
using Common.DataAccess;
using Common.Entities;
using Common.Services.Park;
using Common.Services;
using Common.Core;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// 批量到期
    /// </summary>
    public partial class MonthListChargeWin : BaseWindow
    {
        /// <summary>
        /// Key is a grant GID, value is its carbit, which may be empty. The constructor replaces
        /// this with the caller's dictionary.
        /// </summary>
        private Dictionary<string, string> _GIDs = new Dictionary<string, string>();
        public MonthListChargeWin(Dictionary<string, string> GIDs)
        {
            InitializeComponent();
            // Shows the number of entries passed in, not counting grants the carbit lookup adds
            // later.
            txtPlatenumber.Text = $"共[{GIDs.Count}]辆车待续期";
            _GIDs = GIDs;
            Title = LanguagerManager.GetLngValue("ln_ctr_Batchrenewal", Title);
            lbNewUserData.Text = LanguagerManager.GetLngValue("ln_ctr_newendtime", lbNewUserData.Text);
            txtMsg.Text = LanguagerManager.GetLngValue("ln_ctr_BatchrenewalRemark", txtMsg.Text);
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!dtNewdateEnd.Value.HasValue)
            {
                MessageHelper.Show("请选择开始和结束日期", MessageType.Error);
                return;
            }
            // Nothing is written unless the user answers Yes.
            if (MessageHelper.MessageYesNo(ShareData.MainWindow, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "批量续期不入账,确认批量续期吗？")) != System.Windows.MessageBoxResult.Yes)
            {
                return;
            }
            List<ParkGrant> grateList = new List<ParkGrant>();
            foreach (var gid in _GIDs.Keys)
            {
                ParkGrant model = new ParkGrant();
                model.GID = gid;
                // The date control was checked above to hold a date.
                model.EndDate = dtNewdateEnd.Value.Value;
                string carbit = _GIDs[gid];
                // Only a non-empty carbit triggers the lookup. The query gets the park, the
                // carbit, the month car type and the current GID, and each grant it returns is
                // given the same new end date.
                if (!carbit.IsEmpty())
                {
                    var list = ParkGrantServices.QueryByParkingAndCarbitAndCarType(ShareData.Parkinfo.PKID, carbit, BaseCarType.Month,model.GID);
                    foreach (var item in list)
                    {
                        ParkGrant grate = new ParkGrant();
                        grate.GID = item.GID;
                        grate.EndDate = dtNewdateEnd.Value.Value;
                        grateList.Add(grate);
                    }
                }
                // The list is not de-duplicated, so a grant can be added more than once when
                // several selected entries share a carbit.
                grateList.Add(model);
            }
            // A single call carries every collected grant. One false result reports failure for
            // the whole batch, and the window stays open.
            var result = ParkGrantServices.UpdateEndTime(grateList);
            if (!result)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "续期失败"), MessageType.Error);
            }
            else
            {
                // The log entry records only the new end date in yyyy-MM-dd form, because a batch
                // renewal has no order behind it.
                OperateLogServices.AddOperateLog("车辆管理", "批量续期", OperateType.Update, string.Format("批量操作,没有订单信息,有效期:{0}", dtNewdateEnd.Value.Value.ToString("yyyy-MM-dd")));
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationsuccess", "批量续期成功"), MessageType.Error);

                DialogResult = true;
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

    }
}
