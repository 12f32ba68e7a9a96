/*
 * Imports plate numbers from an Excel file and stores them as one pending white-plate task
 * setting. btnSave_Click checks the chosen path, disables the window and starts DoTask on a
 * background thread. DoTask reads the rows and collects unique plates into WhitePlates, up to 500.
 * It reports each row's outcome through Dispatcher.BeginInvoke, because the controls belong to the
 * UI thread. It then splits the plates into up to five lists of 100, removes any existing
 * WhitePlateTask setting, adds a new one with the lists joined into Param1 to Param5, and finally
 * re-enables the window.
 */
using Framework.Controls;
using Framework.Utils.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Common;
using Common.Entities;
using System.IO;
using Common.Services;
using Common.Utilities;
using Framework.Utils;
using Common.Entities.Enum;
using ParkSetting.Common;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// ImportWhitePlateWin.xaml 的交互逻辑
    /// </summary>
    public partial class ImportWhitePlateWin : BaseWindow
    {
        /// <summary>
        /// Plates gathered so far; the duplicate check and the 500 limit both read it. It is not
        /// cleared anywhere in this class, so a second import in the same window starts from the
        /// earlier plates.
        /// </summary>
        ObservableCollection<string> WhitePlates = new ObservableCollection<string>();

        /// <summary>
        /// 临时文件地址
        /// </summary>
        string FilePath = "";
        /// <summary>
        /// 车型
        /// </summary>
        string CarModelID = "";
        /// <summary>
        /// 车类型
        /// </summary>
        string CarTypeID = "";

        public ImportWhitePlateWin()
        {
            InitializeComponent();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The window stays disabled until DoTask re-enables it. Each early return below undoes
            // this itself.
            this.IsEnabled = false;
            txtProgress.Text = "";
            if (txtPath.Text.IsEmpty())
            {
                this.IsEnabled = true;
                MessageHelper.Show("请选择导入文件.", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            if (!File.Exists(txtPath.Text))
            {
                this.IsEnabled = true;
                MessageHelper.Show("上传文件不存在.", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            // Copied into a field before the thread starts, so DoTask does not read txtPath from
            // the background thread.
            FilePath = txtPath.Text;
      

            Thread t = new Thread(DoTask);
            // A background thread does not keep the process alive if the application closes during
            // an import.
            t.IsBackground = true;
            t.Start();
        }

        private void DoTask()
        {
            try
            {
                var dt = ExcelHelperEx.ImportFromExcelFirst(FilePath);

                // Starts at 1 and is incremented before use, so the first data row is reported as
                // row 2, matching a sheet whose first row holds the headers.
                int rowIndex = 1;
                int totalrow = dt.Rows.Count;
                foreach (DataRow dr in dt.Rows)
                {
                    rowIndex++;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Percent of rows handled. Multiplying by 1.0 forces floating-point
                        // division, since the integer division 2 / 10 would give 0.
                        this.progressBar.Value = rowIndex / (totalrow * 1.0) * 100;
                    }));
                    try
                    {
                        // Copied on each iteration so that each queued message shows its own row
                        // number. The queued callbacks run later, when rowIndex may have moved on.
                        var proindex = rowIndex;
                        string errorMsg = "";
                        // A missing column or a failed read makes GetRowData return an empty
                        // string, so such rows are reported as failures here.
                        var platenumber = GetRowData(dr, "车牌号码");
                        if (platenumber.IsEmpty())
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.txtProgress.AppendText("第" + proindex + "行,增加信息失败:[" + errorMsg + "],请检查数据.\r\n");
                            }));
                                continue;
                        }

                        // Plates are compared as exact strings, so differences in case or spacing
                        // count as different plates.
                        if (WhitePlates.Contains(platenumber))
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.txtProgress.AppendText("第" + proindex + "行,车牌已经存在.\r\n");
                            }));
                            continue;
                        }
                        // Once 500 plates are held, every further new plate is reported and
                        // skipped. 500 is exactly what five lists of 100 can hold.
                        if (WhitePlates.Count >= 500)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.txtProgress.AppendText("第" + proindex + "行,[" + platenumber + "]导入失败:车牌数量超过500.\r\n");
                            }));
                            continue;
                        }
                        WhitePlates.Add(platenumber);

                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.txtProgress.AppendText("第" + proindex + "行,[" + platenumber + "]导入完成.\r\n");

                        }));
                    }
                    catch (Exception ex)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.txtProgress.AppendText("添加数据异常" + ex.Message + ".\r\n");
                        }));
                    }
                }
                // Sets the bar to 100 once all rows are done.
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.progressBar.Value = 100;
                    }));

                //拆分数据，每组最多100个
                var list1 = new List<string>();
                var list2 = new List<string>();
                var list3 = new List<string>();
                var list4 = new List<string>();
                var list5 = new List<string>();
                // Fills the lists in order: 230 plates give lists of 100, 100 and 30, leaving
                // list4 and list5 empty.
                for (int i = 0; i < WhitePlates.Count; i++)
                {
                    if (list1.Count < 100)
                    {
                        list1.Add(WhitePlates[i]);
                    }
                    else if (list2.Count < 100)
                    {
                        list2.Add(WhitePlates[i]);
                    }
                    else if (list3.Count < 100)
                    {
                        list3.Add(WhitePlates[i]);
                    }
                    else if (list4.Count < 100)
                    {
                        list4.Add(WhitePlates[i]);
                    }
                    else if (list5.Count < 100)
                    {
                        list5.Add(WhitePlates[i]);
                    }
                }


                //这里直接插入指定数据作为后续任务处理
                var setmodel = ParkingServices.QueryThirdpartyDockSettingByDockType(ThirdpartyDockType.WhitePlateTask);
                // Only one WhitePlateTask setting is kept. The old one is removed before the new
                // one is added, so a failed add leaves none.
                if (setmodel != null)
                {
                    ParkingServices.RemoveThirdpartyDockSetting(setmodel.RecordID);
                }
                try
                {
                    ThirdpartyDockSetting entity = new ThirdpartyDockSetting();
                    entity.PKID = ShareData.Parkinfo.PKID;
                    entity.Remark = "";
                    entity.URL = "";
                    entity.Port = 0;
                    entity.Param1 = list1.Join(",");
                    entity.Param2 = list2.Join(",");
                    entity.Param3 = list3.Join(",");
                    entity.Param4 = list4.Join(",");
                    entity.Param5 = list5.Join(",");
                    entity.DockName = "WhitePlateTask";
                    entity.DockType = ThirdpartyDockType.WhitePlateTask;
                    if (!ParkingServices.AddThirdpartyDockSetting(entity))
                    {
                        MessageHelper.Show("添加失败", Framework.Utils.Enums.MessageType.Warning);
                    }
                }
                catch (Exception ex)
                {
                    MessageHelper.Show("添加失败:" + ex.Message, Framework.Utils.Enums.MessageType.Warning);
                }

            }
            catch (Exception ex)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.txtProgress.AppendText("导入车辆信息失败:" + ex.Message + ".\r\n");
                }));

                ExceptionsServices.AddExceptions(ex, "导入车辆信息失败");
            }
            // Runs after both the success and the failure paths, so the window is re-enabled
            // either way.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsEnabled = true;
            }));

        }

        private string GetRowData(DataRow dr, string name)
        {
            try
            {
                // A cell that reads as a date is returned in a fixed yyyy-MM-dd HH:mm:ss form;
                // anything else is returned as its plain string.
                DateTime? date = dr[name].GetDateTimeDefaultNull();
                if (date != null)
                {
                    return date.Value.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    return dr[name].ToString();
                }
            }
            catch { }
            // Any exception, such as the column name not existing in the table, ends up here and
            // yields an empty string.
            return "";
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void BtnChoosePath_Click(object sender, RoutedEventArgs e)
        {

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Excel文件(*.xls,*.xlsx)|*.xls;*.xlsx;";//设置要选择的文件的类型
            dlg.RestoreDirectory = true;// 保存已经打开过的文件目录
            dlg.FilterIndex = 1;//设置当前的过滤器
            // ShowDialog returns a nullable bool. Cancelling gives false and leaves the current
            // path unchanged.
            if (!(bool)dlg.ShowDialog()) return;
            txtPath.Text = dlg.FileName;
        }
    }
}
