/*
 * Lets the user pick one or more parking spaces from a paged, filtered list and hands the picks
 * back to the caller. The constructor sets the selection mode and the label, binds the list box to
 * ParkCarBitList and loads the first page. The search button reloads with the current filters. On
 * confirm, the selected items are copied into _CurrParkCarBitList and DialogResult is set to true,
 * so the caller reads that list after ShowDialog returns.
 */
using Common.Entities;
using Common.Services.Park;
using Common.Utilities;
using Framework.Controls;
using Framework.Utils.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// CarBitSelectWin.xaml 的交互逻辑
    /// </summary>
    public partial class CarBitSelectWin : BaseWindow
    {
        /// <summary>
        /// Filled only by btnSave_Click. It starts empty, so a caller that reads it after a
        /// cancelled dialog gets no items.
        /// </summary>
        public List<ParkCarBit> _CurrParkCarBitList = new List<ParkCarBit>();

        private ObservableCollection<ParkCarBit> ParkCarBitList = new ObservableCollection<ParkCarBit>();

        private bool SelectAll = false;

        /// <summary>
        /// isSignSelect switches the list box to single selection. selectAll is stored and later
        /// inverted into the query's CanUserCarbit flag.
        /// </summary>
        public CarBitSelectWin(bool isSignSelect = false, bool selectAll = false)
        {
            InitializeComponent();
            if (isSignSelect)
            {
                this.lbIPs.SelectionMode = SelectionMode.Single;
            }
            this.lbIPs.ItemsSource = ParkCarBitList;
            SelectAll = selectAll;
            if (SelectAll)
            {
                this.lbInparkInfo.Text = "车位列表";
            }
            

            this.LoadData();
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null exactly when nothing is selected, in both single and multi
            // mode, so this one check guards both.
            if (this.lbIPs.SelectedItem == null)
            {
                MessageHelper.Show("未选中任何车位", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            foreach (var item in this.lbIPs.SelectedItems)
            {
                _CurrParkCarBitList.Add(item as ParkCarBit);
            }
            this.DialogResult = true;
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadData()
        {
            // Cleared before refilling so the rows of an earlier page or search do not stay in the
            // bound list.
            ParkCarBitList.Clear();

            int totalCount = 0;

            // Only the current page of rows comes back, while totalCount comes back by reference
            // and feeds the pager's record count.
            var parkCarBitList = ParkGrantServices.QueryCarBitPage(this.GetQueryCondition(), this.myDataPager.PageSize, this.myDataPager.CurrentPage, ref totalCount);
            this.myDataPager.RecordCount = totalCount;
            foreach (var item in parkCarBitList)
            {
                ParkCarBitList.Add(item);
            }
        }

        private Common.Entities.Condition.ParkCarbitCondition GetQueryCondition()
        {
            Common.Entities.Condition.ParkCarbitCondition parkCarbitCondition = new Common.Entities.Condition.ParkCarbitCondition();
            parkCarbitCondition.CarBitNo = this.txtPklot.Text;
            // Combo indexes are shifted down by one: the first item gives -1, the second gives 0,
            // and so on.
            parkCarbitCondition.BitLocation = this.cbCarbitLocation.SelectedIndex - 1;
            parkCarbitCondition.CarBitType = this.cbCarBitType.SelectedIndex - 1;
            parkCarbitCondition.CanUserCarbit = !SelectAll;
            return parkCarbitCondition;
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }
    }
}
