/*
 * Edits the plate list of the WhitePlateTask third-party dock setting. On open, it merges the
 * comma-separated plates from Param1 to Param5 into one observable list bound to the list box. Add
 * and delete buttons change only that list. Closing rebuilds the setting: it splits the list into
 * groups of up to 100, removes the existing setting and saves a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common.Services;
using ParkSetting.Common;
using Common.Entities.Enum;
using Common.Entities;
using Framework.Utils.Helpers;
using System.Collections.ObjectModel;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// WhitePlateWin.xaml 的交互逻辑
    /// </summary>
    public partial class WhitePlateWin : Window
    {
        /// <summary>
        /// Holds the setting loaded at open, or null when none exists, in which case the list
        /// starts empty.
        /// </summary>
        private ThirdpartyDockSetting Setting = null;
        /// <summary>
        /// Bound as the list box source, so adding or removing plates updates the view directly.
        /// </summary>
        private ObservableCollection<string> WhitePlates = new ObservableCollection<string>();

        public WhitePlateWin()
        {
            InitializeComponent();

            lbPlate.ItemsSource = WhitePlates;
            Setting = ParkingServices.QueryThirdpartyDockSettingByDockType(ThirdpartyDockType.WhitePlateTask);
            if (Setting != null)
            {
                // The empty check skips blank entries, such as the single empty item produced by
                // splitting an empty Param or a trailing comma.
                foreach (var plate in Setting.Param1.Split(','))
                {
                    if (plate.IsEmpty())
                    {
                        continue;
                    }
                    WhitePlates.Add(plate);
                }
                foreach (var plate in Setting.Param2.Split(','))
                {
                    if (plate.IsEmpty())
                    {
                        continue;
                    }
                    WhitePlates.Add(plate);
                }
                foreach (var plate in Setting.Param3.Split(','))
                {
                    if (plate.IsEmpty())
                    {
                        continue;
                    }
                    WhitePlates.Add(plate);
                }
                foreach (var plate in Setting.Param4.Split(','))
                {
                    if (plate.IsEmpty())
                    {
                        continue;
                    }
                    WhitePlates.Add(plate);
                }
                foreach (var plate in Setting.Param5.Split(','))
                {
                    if (plate.IsEmpty())
                    {
                        continue;
                    }
                    WhitePlates.Add(plate);
                }
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            string plate = txtPlateNumber.Text;
            // Duplicate detection uses exact string equality, so plates that differ only in case
            // or spacing are treated as different.
            if (WhitePlates.Contains(plate))
            {
                MessageHelper.Show("车牌已经存在", Framework.Utils.Enums.MessageType.Warning);
            }
            else
            {
                WhitePlates.Add(plate);
            }
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            List<string> plateList1 = new List<string>();
            List<string> plateList2 = new List<string>();
            List<string> plateList3 = new List<string>();
            List<string> plateList4 = new List<string>();
            List<string> plateList5 = new List<string>();
            // Fills Param1 first, then each next field, 100 plates per field, for up to 500 in
            // total. With 250 plates, Param1 and Param2 get 100 each, Param3 gets 50, and Param4
            // and Param5 are joined from empty lists.
            for (int i = 0; i < WhitePlates.Count; i++)
            {
                if (plateList1.Count < 100)
                {
                    plateList1.Add(WhitePlates[i]);
                }
                else if (plateList2.Count < 100)
                {
                    plateList2.Add(WhitePlates[i]);
                }
                else if (plateList3.Count < 100)
                {
                    plateList3.Add(WhitePlates[i]);
                }
                else if (plateList4.Count < 100)
                {
                    plateList4.Add(WhitePlates[i]);
                }
                else if (plateList5.Count < 100)
                {
                    plateList5.Add(WhitePlates[i]);
                }
            }

            // The setting is queried again here rather than reusing Setting, and any existing
            // record is deleted by RecordID before the new one is added.
            var task = ParkingServices.QueryThirdpartyDockSettingByDockType(ThirdpartyDockType.WhitePlateTask);
            if (task != null)
            {
                //移除之前的所有
                ParkingServices.RemoveThirdpartyDockSetting(task.RecordID);
            }

            try
            {
                ThirdpartyDockSetting model = new ThirdpartyDockSetting();
                model.PKID = ShareData.Parkinfo.PKID;
                model.Remark = "";
                model.URL = "";
                model.Port = 0;
                model.Param1 = plateList1.Join(",");
                model.Param2 = plateList2.Join(",");
                model.Param3 = plateList3.Join(",");
                model.Param4 = plateList4.Join(",");
                model.Param5 = plateList5.Join(",");
                // DockName and DockType both come from the same enum value, so a later
                // QueryThirdpartyDockSettingByDockType call finds this record.
                model.DockName = ThirdpartyDockType.WhitePlateTask.ToString();
                model.DockType = ThirdpartyDockType.WhitePlateTask;
                if (ParkingServices.AddThirdpartyDockSetting(model) == false)
                {
                    MessageHelper.Show("添加失败", Framework.Utils.Enums.MessageType.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageHelper.Show("添加失败:" + ex.Message, Framework.Utils.Enums.MessageType.Warning);
            }

            this.DialogResult = true;
        }

        private void btndelete_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // The delete button sits in the list item template, so its DataContext is the plate
            // string for that row.
            string plate = button.DataContext as string;
            if (plate.IsEmpty())
            {
                return;
            }
            WhitePlates.Remove(plate);

        }
    }
}
