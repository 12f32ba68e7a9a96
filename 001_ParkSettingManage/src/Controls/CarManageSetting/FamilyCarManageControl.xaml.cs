/*
 * Shows the current park's family-car rules in a master grid and, for the selected rule, the
 * family cars tied to it in a detail grid. Each grid is bound once in the constructor to an
 * observable collection, and reloads clear and refill that collection so the binding is kept. The
 * master list loads on the first Loaded event and again after search, refresh, a successful edit
 * dialog or a delete, filtered by plate, name and phone text. Selecting a rule loads its cars by
 * the rule's RecordID, and a rule can only be deleted once it has no cars.
 */
using Common.Entities;
using Common.Services;
using Common.Services.Park;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// FamilyCarManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class FamilyCarManageControl : UserControl
    {

        /// <summary>
        /// Holds the cars of the selected rule; BindFamilyCar refills it and a car delete removes
        /// from it directly.
        /// </summary>
        private ObservableCollection<FamilyCar> _FamilyCars = new ObservableCollection<FamilyCar>();
        /// <summary>
        /// Holds the master rows; GetFamilyCarInOutNum clears and refills it with the current
        /// filter results.
        /// </summary>
        private ObservableCollection<FamilyCarInOutNum> _FamilyCarInOutNums = new ObservableCollection<FamilyCarInOutNum>();
        /// <summary>
        /// Loaded can fire again when the control is re-attached to the visual tree; this flag
        /// limits the automatic load to the first time.
        /// </summary>
        private bool isLoaded = false;

        public FamilyCarManageControl()
        {
            InitializeComponent();
            Loaded += FamilyCarManageControl_Loaded;
            // The grids bind to the field instances, so the collections must be changed in place,
            // never replaced.
            dgModels.ItemsSource = _FamilyCarInOutNums;
            dgFamilycar.ItemsSource = _FamilyCars;
        }

        private void FamilyCarManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (isLoaded)
                return;
            isLoaded = true;
            GetFamilyCarInOutNum();
        }

        public void GetFamilyCarInOutNum()
        {
            // The list is cleared before the query, so if the service throws, the grid is left
            // empty.
            _FamilyCarInOutNums.Clear();
            try
            {
                // The park id comes from ShareData and the three filters are trimmed, so text that
                // is only spaces is passed as an empty string.
                List<FamilyCarInOutNum> list = FamilyCarInOutNumServices.GetFamilyCarInOutNumByParkingId(ShareData.Parkinfo.PKID, txtPlateNumber.Text.Trim(), txtUserName.Text.Trim(), txtPhone.Text.Trim());
                foreach (var item in list)
                {
                    _FamilyCarInOutNums.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; no message is shown to the user.
                ExceptionsServices.AddExceptions(ex, "获取亲情车次数信息失败");
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            FamilycarInOutNumEditWin win = new FamilycarInOutNumEditWin();
            // The list is reloaded only when the dialog reports success; cancelling leaves the
            // grid untouched.
            if(win.ShowDialog().Value)
            {
                GetFamilyCarInOutNum();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            FamilyCarInOutNum familyCarInOutNum = dgModels.SelectedItem as FamilyCarInOutNum;
            // With no selected rule the handler returns silently, unlike delete, which shows a
            // prompt.
            if (familyCarInOutNum == null)
                return;
            FamilycarInOutNumEditWin win = new FamilycarInOutNumEditWin(familyCarInOutNum);
            if (win.ShowDialog().Value)
            {
                GetFamilyCarInOutNum();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            FamilyCarInOutNum familyCarInOutNum = dgModels.SelectedItem as FamilyCarInOutNum;
            if (familyCarInOutNum == null)
            {
                MessageBox.Show("请选择要删除的信息", "系统提示");
                return;
            }
            if (MessageHelper.MessageYesNo(this, "确定删除选中信息吗？", "系统提示") != MessageBoxResult.Yes)
                return;
            try
            {
                // A rule's RecordID is the FCIONID of its cars; if any car still refers to it, the
                // delete stops and the user must remove those cars first.
                List<FamilyCar> familyCars = FamilyCarServices.GetFamilyCarByFCIONID(familyCarInOutNum.RecordID);
                if(familyCars.Count()>0)
                {
                    MessageBox.Show("请先删除亲情车信息", "系统提示");
                    return;
                }
                bool result= FamilyCarInOutNumServices.Delete(familyCarInOutNum.RecordID);
                // A false result is turned into MyException so its message is shown; any other
                // exception is logged and then reported as a failed delete.
                if (!result)
                    throw new MyException("删除失败");
                MessageHelper.Show("删除成功");
                GetFamilyCarInOutNum();
            }
            catch(MyException ex)
            {
                MessageBox.Show(ex.Message, "系统提示");
            }
            catch (Exception ex)
            {
                ExceptionsServices.AddExceptions(ex, "删除失败");
                MessageHelper.Show("删除失败");
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            GetFamilyCarInOutNum();
        }


        private void btnAddFamilycar_Click(object sender, RoutedEventArgs e)
        {
            FamilyCarInOutNum familyCarInOutNum = dgModels.SelectedItem as FamilyCarInOutNum;
            if (familyCarInOutNum == null)
               return;
            
            // A new car is created under the selected rule, and after success only the detail grid
            // is reloaded.
            FamilycarEditWin win = new FamilycarEditWin(familyCarInOutNum);
            if (win.ShowDialog().Value)
            {
                BindFamilyCar(familyCarInOutNum.RecordID);
            }
        }

        private void btnModifyFamilycar_Click(object sender, RoutedEventArgs e)
        {
            FamilyCarInOutNum familyCarInOutNum = dgModels.SelectedItem as FamilyCarInOutNum;
            if (familyCarInOutNum == null)
                return;
            // Editing needs both a selected rule and a selected car, because the dialog ties the
            // car to that rule.
            FamilyCar familyCar = dgFamilycar.SelectedItem as FamilyCar;
            if (familyCar == null)
            {
                return;
            }
            FamilycarEditWin win = new FamilycarEditWin(familyCarInOutNum, familyCar);
            if (win.ShowDialog().Value)
            {
                BindFamilyCar(familyCarInOutNum.RecordID);
            }
        }

        private void btnDeleteFamilycar_Click(object sender, RoutedEventArgs e)
        {
            // Deleting a car needs only the car selection and does not check which rule is
            // selected.
            FamilyCar familyCar = dgFamilycar.SelectedItem as FamilyCar;
            if (familyCar == null)
            {
                MessageBox.Show("请选择要删除的亲情车信息", "系统提示");
                return;
            }
            if (MessageHelper.MessageYesNo(this, "确定删除选中信息吗？", "系统提示") != MessageBoxResult.Yes)
                return;
            try
            {
                bool result =FamilyCarServices.Delete(familyCar.RecordID);
                if (!result)
                    throw new MyException("删除失败");
                // After a successful delete the row is removed from the bound collection instead
                // of reloading from the service.
                _FamilyCars.Remove(familyCar);
                MessageBox.Show("删除亲情车信息成功", "系统提示");
            }
            catch (MyException ex)
            {
                MessageBox.Show(ex.Message, "系统提示");
            }
            catch (Exception ex)
            {
                ExceptionsServices.AddExceptions(ex, "删除亲情车信息失败");
                MessageBox.Show("删除亲情车信息失败", "系统提示");
            }
        }

        private void btnRefreshFamilycar_Click(object sender, RoutedEventArgs e)
        {
            FamilyCarInOutNum familyCarInOutNum = dgModels.SelectedItem as FamilyCarInOutNum;
            if (familyCarInOutNum == null)
                return;
            BindFamilyCar(familyCarInOutNum.RecordID);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            GetFamilyCarInOutNum();
        }

        private void dgModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FamilyCarInOutNum familyCarInOutNum = dgModels.SelectedItem as FamilyCarInOutNum;
            // A null selection, for example while the master list is being cleared, returns early
            // and leaves the detail grid as it is.
            if (familyCarInOutNum == null)
                return;
            BindFamilyCar(familyCarInOutNum.RecordID);
        }

        /// <summary>
        /// This method has no try/catch of its own, so service exceptions reach whichever handler
        /// called it.
        /// </summary>
        private void BindFamilyCar(string FCIONID)
        {
            _FamilyCars.Clear();
            List<FamilyCar> list = FamilyCarServices.GetFamilyCarByFCIONID(FCIONID);
            foreach (var item in list)
            {
                _FamilyCars.Add(item);
            }
        }
    }
}
