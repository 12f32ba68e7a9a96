/*
 * Manages the release remarks of the current parking lot in a grid. LoadData refills the bound
 * ObservableCollection from PassRemarkServices. Add and delete both call it afterwards, so the
 * grid shows the stored state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Framework.Controls;
using Common.Entities;
using Common.Services;
using ParkSetting.Common;
using Common.Entities.BaseData;
using System.Collections.ObjectModel;
using Common.Utilities.Helpers;
using Common.Utilities;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// 放行备注设置窗口
    /// </summary>
    public partial class PassRemarkWin : BaseWindow
    {
        ObservableCollection<BasePassRemark> _BasePassRemarkes = new ObservableCollection<BasePassRemark>();

        public PassRemarkWin()
        {
            InitializeComponent();

            // Binding once to the collection lets LoadData update the grid by clearing and
            // refilling it, without setting ItemsSource again.
            dgParkings.ItemsSource = _BasePassRemarkes;

            LoadData();
        }

        private void LoadData()
        {
            _BasePassRemarkes.Clear();
            var passRemarkes = PassRemarkServices.QueryByParkingId(ShareData.Parkinfo.PKID);

            foreach (var passRemark in passRemarkes)
            {
                // The enum description is copied into StrPassType for display in the grid.
                passRemark.StrPassType = passRemark.PassType.GetDescription();
                _BasePassRemarkes.Add(passRemark);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // An empty text box adds nothing and shows no message.
            if (txtPlatenumber.Text.IsEmpty())
            {
                return;
            }

            try
            {
                // Combo box index 0 maps to PassRemarkType value 1, and the text box supplies the
                // remark text.
                BasePassRemark item = new BasePassRemark()
                {
                    PKID = ShareData.Parkinfo.PKID,
                    Remark = txtPlatenumber.Text,
                    PassType = (PassRemarkType)(cbType.SelectedIndex + 1)
                };

                PassRemarkServices.Add(item);

                LoadData();
            }
            catch(Exception ex)
            {
                MessageHelper.Show("设置放行备注失败:" + ex.Message);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            // The button sits in a grid row, so its DataContext is that row's BasePassRemark;
            // anything else ends the handler.
            BasePassRemark passRemark = button.DataContext as BasePassRemark;
            if(passRemark == null)
            {
                return;
            }

            PassRemarkServices.Delete(passRemark.RecordID);

            LoadData();
        }
    }
}
