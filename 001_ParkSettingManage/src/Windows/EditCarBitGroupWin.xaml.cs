/*
 * Creates or edits a parking-space group and can link individual parking spaces to it. The
 * constructor fills the form from an existing group and loads its linked spaces into
 * _ParkCarBitList, which backs the list box. The add and remove buttons change that list, and
 * LoadCarbitNum keeps txtNum in step with it. On confirm, the input is validated, UpdateModel
 * writes the form into a new or the existing group, and the group is saved. Each listed space then
 * has its GroupID set or cleared; when linked, its card grants also take the group's name and
 * count.
 */
using Common.Entities;
using Common.Services.Park;
using Common.Utilities;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// EditCarBitGroupWin.xaml 的交互逻辑
    /// </summary>
    public partial class EditCarBitGroupWin : BaseWindow
    {
        /// <summary>
        /// Null means a new group is being created. Otherwise it is the group being edited, and it
        /// is changed in place.
        /// </summary>
        Common.Entities.ParkCarBitGroup _Model = null;

        /// <summary>
        /// Spaces shown in lbCarbits. Both the count rules and the save loops read from this list.
        /// </summary>
        ObservableCollection<ParkCarBit> _ParkCarBitList = new ObservableCollection<ParkCarBit>();

        public EditCarBitGroupWin(Common.Entities.ParkCarBitGroup model = null)
        {
            InitializeComponent();
            
            _Model = model;

            lbCarbits.ItemsSource = _ParkCarBitList;
            if (_Model != null)
            {
                this.txtName.Text = _Model.CarBitName;
                this.txtNum.Text = _Model.CarBitNum.ToString();

                var parkCarBitList = ParkGrantServices.QueryCarBitByGroupID(_Model.RecordID);
                if (parkCarBitList != null && parkCarBitList.Count > 0)
                {
                    foreach (var parkCarBit in parkCarBitList)
                    {
                        _ParkCarBitList.Add(parkCarBit);
                    }
                    // Only groups that already have linked spaces start in related mode. In that
                    // mode UpdateModel takes CarBitNum from the list instead of from txtNum.
                    this.chkRelatedCarbit.IsChecked = true;
                }

            }
            
        }

        /// <summary>
        /// 完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes with a positive result without saving anything.
            this.DialogResult = true;
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnok_Click(object sender, RoutedEventArgs e)
        {
            var carBitName = txtName.Text.Trim();
            //名称
            if (carBitName.IsEmpty())
            {
                MessageHelper.Show("请输入车位组号码", Framework.Utils.Enums.MessageType.Warning);
                return;  
            }
            //关联车位小于10个
            if (_ParkCarBitList.Count > 10)
            {
                // Up to 10 linked spaces are accepted; an 11th is rejected here.
                MessageHelper.Show("最多关联10个车位", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            //关联车辆数不能为0
            if (txtNum.Text.ToInt() <= 0)
            {
                // Reached when the number is zero or negative. In related mode txtNum is read-only
                // and filled by LoadCarbitNum, so an empty list gives 0 and lands here.
                MessageHelper.Show("请关联车位或者输入车位数量", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            //如果重名了，不添加
            var exitCarBitGroup = ParkGrantServices.GetParkCarBitGroup(ShareData.Parkinfo.PKID, carBitName);
            // A group with the same name in this park blocks a new group outright. It blocks an
            // edit unless it is the very record being edited (same RecordID), so keeping a group's
            // own name is allowed.
            if (exitCarBitGroup != null)
            {
                if (_Model == null)
                {
                    MessageHelper.Show("添加车位组失败，请检查车位是否存在", Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
                else
                {
                    if (_Model.RecordID != exitCarBitGroup.RecordID)
                    {
                        MessageHelper.Show("添加车位组失败，请检查车位是否存在", Framework.Utils.Enums.MessageType.Warning);
                        return;
                    }
                }
            }

            // Receives the message from each service call below by reference.
            var txt = "";
            if (_Model == null)
            {
                var carBitGroup = new ParkCarBitGroup();
                // The id is set before saving so that the linked spaces below can point their
                // GroupID at it.
                carBitGroup.RecordID = GuidGenerator.GetGuidString();
                this.UpdateModel(carBitGroup);
                if(!ParkGrantServices.AddBitGroup(carBitGroup))
                {
                    MessageHelper.Show("添加车位组失败，请检查车位是否存在", Framework.Utils.Enums.MessageType.Warning);
                    return;
                }

                //处理车位组关联的车场
                if (this.chkRelatedCarbit.IsChecked.Value)
                {   
                    // Each linked space is saved with the new group's id. Then every card grant
                    // tied to that space in this park is rewritten to carry the group's CarBitName
                    // as PKLot and its CarBitNum as PKLotNum.
                    foreach (var parkCarbit in _ParkCarBitList)
                    {
                        parkCarbit.GroupID = carBitGroup.RecordID;
                        ParkGrantServices.UpdateParkCarBit(parkCarbit, ref txt);

                        //车位车牌权限更新   
                        var cards = ParkGrantServices.GetCardgrantsByCarbit(ShareData.Parkinfo.PKID, parkCarbit.RecordID, ref txt);
                        if (cards != null && cards.Count > 0)
                        {
                            //更新车牌关联
                            foreach (var card in cards)
                            {
                                card.PKLotNum = carBitGroup.CarBitNum;
                                card.PKLot = carBitGroup.CarBitName;
                                ParkGrantServices.Update(card);
                            }
                        }
                    }
                }
                else
                {
                    // With linking off, any spaces still in the list are detached by clearing
                    // GroupID. The list was kept, only hidden, while the box was unchecked.
                    foreach (var parkCarbit in _ParkCarBitList)
                    {
                        parkCarbit.GroupID = "";
                        ParkGrantServices.UpdateParkCarBit(parkCarbit, ref txt);
                    }
                }
            }
            else
            {
                // The edit changes _Model in place, so the caller's object holds the new values
                // even if the save below fails.
                this.UpdateModel(_Model);
                if (!ParkGrantServices.UpdateCarBitGroup(_Model))
                {
                    MessageHelper.Show("编辑车位组失败", Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
     
                //处理车位组关联的车场
                if (this.chkRelatedCarbit.IsChecked.Value)
                {
                    // Same linking pass as for a new group, using the edited group's id, name and
                    // count.
                    foreach (var parkCarbit in _ParkCarBitList)
                    {
                        parkCarbit.GroupID = _Model.RecordID;
                        ParkGrantServices.UpdateParkCarBit(parkCarbit, ref txt);

                        //车位车牌权限更新   
                        var cards = ParkGrantServices.GetCardgrantsByCarbit(ShareData.Parkinfo.PKID, parkCarbit.RecordID, ref txt);
                        if (cards != null && cards.Count > 0)
                        {
                            //更新车牌关联
                            foreach (var card in cards)
                            {
                                card.PKLotNum = _Model.CarBitNum;
                                card.PKLot = _Model.CarBitName;
                                ParkGrantServices.Update(card);
                            }
                        }
                    }
                }
                else
                {
                    foreach (var parkCarbit in _ParkCarBitList)
                    {
                        parkCarbit.GroupID = "";
                        ParkGrantServices.UpdateParkCarBit(parkCarbit, ref txt);
                    }
                }
            }
            this.DialogResult = true;
        }
        /// <summary>
        /// 更新模型
        /// </summary>
        /// <param name="parkCarBit"></param>
        private void UpdateModel(Common.Entities.ParkCarBitGroup parkCarBit)
        {
            // Weighted count: a fixed space counts 2 and any other type counts 1, so two fixed
            // spaces and one other space give 5.
            int FixNum = 0;

            foreach (var item in _ParkCarBitList)
            {
                if (item.CarBitType == CarBitType.FixedCarbit)
                {
                    FixNum += 2;
                }
                else
                {
                    FixNum += 1;
                }
            }
            parkCarBit.CarBitName = this.txtName.Text;//车位组名称
            parkCarBit.PKID = ShareData.Parkinfo.PKID;//停车场ID
            // The weighted count is stored only in related mode; otherwise the number typed into
            // txtNum is stored.
            if (chkRelatedCarbit.IsChecked.Value)
            {
                parkCarBit.CarBitNum = FixNum; //车位数量
            }
            else
            {
                parkCarBit.CarBitNum = this.txtNum.Text.ToInt();//车位数量
            }
           

        }
        /// <summary>
        /// 添加相关车位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Opens the picker in multi-select mode with selectAll false. The dialog result is not
            // read, so on cancel the returned list is simply empty and nothing is added.
            var carbitSelectWin = new CarBitSelectWin(false, false);
            carbitSelectWin.Owner = ShareData.MainWindow;
            carbitSelectWin.ShowDialog();
            if (carbitSelectWin._CurrParkCarBitList != null)
            { 
                foreach (var item in carbitSelectWin._CurrParkCarBitList)
                {
                    // Duplicates are detected by CarBitNo rather than by object identity.
                    if (_ParkCarBitList.Find(c => c.CarBitNo == item.CarBitNo) == null)
                    {
                        _ParkCarBitList.Add(item);
                    }
                }

                // Refreshes the shown count after the list changes.
                LoadCarbitNum();
            }
            
        }
        /// <summary>
        /// 移除相关车位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (lbCarbits.SelectedItem == null)
            {
                return;
            }
            var result = MessageBox.Show("确定要移除选中的关联车位么？", "提示", MessageBoxButton.YesNo);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // The selected items are copied first, because removing them from the bound collection
            // changes lbCarbits.SelectedItems, which cannot be enumerated while it changes.
            var parkCarBitList = new List<ParkCarBit>();
            foreach (var item in lbCarbits.SelectedItems)
            {
                parkCarBitList.Add(item as ParkCarBit);
            }
            string msg = "";
            foreach (var parkCarbit in parkCarBitList)
            {
                parkCarbit.GroupID = "";
                _ParkCarBitList.Remove(parkCarbit);
                // The detach is saved right away, so it holds even if the window is later closed
                // without confirming.
                ParkGrantServices.UpdateParkCarBit(parkCarbit, ref msg);
            }
            

            LoadCarbitNum();
        }
        /// <summary>
        /// 加载车位数量
        /// </summary>
        private void LoadCarbitNum()
        {
            // Uses the same weights as UpdateModel (fixed 2, other 1), so the displayed count
            // matches what would be saved in related mode.
            int FixNum = 0;

            foreach (var item in _ParkCarBitList)
            {
                if (item.CarBitType == CarBitType.FixedCarbit)
                {
                    FixNum += 2;
                }
                else
                {
                    FixNum += 1;
                }
            }

            txtNum.Text = FixNum.ToString();
        }

        private void chkRelatedCarbit_Checked(object sender, RoutedEventArgs e)
        {
            this.gbRelatedCarbit.Visibility = Visibility.Visible;
            // Read-only because in this mode the count is derived from the list.
            txtNum.IsReadOnly = true;

            LoadCarbitNum();
        }

        private void chkRelatedCarbit_Unchecked(object sender, RoutedEventArgs e)
        {
            this.gbRelatedCarbit.Visibility = Visibility.Collapsed;
            txtNum.IsReadOnly = false;
            // Resets to 1 so the count check in btnok_Click passes unless the user changes it.
            txtNum.Text = "1";
        }
    }
}
