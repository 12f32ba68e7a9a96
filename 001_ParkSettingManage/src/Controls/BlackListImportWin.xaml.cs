/*
 * Imports blacklist vehicles for the current parking lot from an Excel file. The save button
 * checks the chosen path, copies the combo box choice and the path into fields, disables the
 * window and starts a background thread running DoTask. DoTask reads the sheet into a table and
 * turns each row into a ParkBlacklist through GetParkBlacklist and GetRowData. It then adds or
 * updates that record, sending progress and per-row messages back to the UI through the
 * Dispatcher. The window is enabled again only at the end of DoTask.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Framework.Controls;
using Common.Entities;
using Common.Entities.Enum;
using Common.Entities.Parking;
using Common.Services;
using Common.Services.Park;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// 导入黑名单车辆信息
    /// </summary>
    public partial class BlackListImportWin : BaseWindow
    {
        public BlackListImportWin()
        {
            InitializeComponent();
        }

        List<BaseDept> _BaseDepts = new List<BaseDept>();

        /// <summary>
        /// Blacklist status taken from the combo box. It is set on the UI thread before the worker
        /// starts and read by GetParkBlacklist for every row.
        /// </summary>
        private int State = 0;

        private string FilePath = "";

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Disabled so a second import cannot start while the worker runs. Each early return
            // below re-enables it, and DoTask re-enables it when it finishes.
            this.IsEnabled = false;

            txtProgress.Text = "";
            if (txtPath.Text.IsEmpty())
            {
                this.IsEnabled = true;
                MessageHelper.Show("请选择导入文件.");
                return;
            }

            if (!System.IO.File.Exists(txtPath.Text))
            {
                this.IsEnabled = true;
                MessageHelper.Show("上传文件不存在.");
                return;
            }

            // WPF controls can only be read on their own thread, so the status and path are copied
            // into fields for the worker. Selected index 0 becomes status value 1.
            State = cbInoutType.SelectedIndex + 1;
            FilePath = txtPath.Text;

            Thread thread = new Thread(new ThreadStart(DoTask));
            // A background thread keeps the window responsive and does not keep the process alive
            // on exit.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 执行导入操作
        /// </summary>
        private void DoTask()
        {
            try
            {
                List<string> MusterFields = new List<string>();
                MusterFields.Add("有效期");

                // The helper gets the path and a list holding the 有效期 column name. An exception
                // here is caught by the outer handler, which reports and logs it and ends the
                // import.
                DataTable dtlist = ExcelHelperEx.ImportFromExcelFirst(FilePath, 0, MusterFields);

                // Starting at 1 and incrementing before each row makes the first data row report
                // as 第2行.
                int rowIndex = 1;
                int totalrow = dtlist.Rows.Count;
                foreach (DataRow drow in dtlist.Rows)
                {
                    rowIndex++;

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        progressBar.Value = rowIndex / (totalrow * 1.0) * 100;
                    }));

                    // Errors inside one row are caught here, so the loop goes on with the next
                    // row.
                    try
                    {
                        // The row number is copied because the queued UI actions run later, when
                        // rowIndex may have moved on.
                        var proindex = rowIndex;
                        var errorMsg = "";
                        ParkBlacklist plate = GetParkBlacklist(drow, out errorMsg);
                        if (plate == null)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                txtProgress.AppendText("第" + proindex + "行,增加黑名单信息失败:[" + errorMsg + "],请检查数据.\r\n");
                            }));
                            continue;
                        }

                        bool result = false;
                        // GetParkBlacklist returns the stored record when the plate already exists
                        // in this lot, so a non-empty RecordID leads to Update instead of Add.
                        if (plate.RecordID.IsEmpty())
                            result = ParkBlacklistServices.Add(plate);
                        else
                            result = ParkBlacklistServices.Update(plate);

                        if (!result)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                txtProgress.AppendText("第" + proindex + "行,保存黑名单车辆失败,请检查数据.\r\n");
                            }));
                            continue;
                        }
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            txtProgress.AppendText("第" + proindex + "行,[" + plate.PlateNumber + "]导入完成.\r\n");
                        }));
                    }
                    catch (Exception ex)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             txtProgress.AppendText("添加数据异常" + ex.Message + ".\r\n");
                         }));
                    }

                }

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    progressBar.Value = 100;
                }));

            }
            catch (Exception ex)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtProgress.AppendText("导入车辆信息失败:" + ex.Message + ".\r\n");
                }));
                ExceptionsServices.AddExceptions(ex, "导入车辆信息失败");
            }
            // Runs after both a finished import and a caught failure, so the window is usable
            // again.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsEnabled = true;
            }));
        }

        /// <summary>
        /// 获取车辆信息
        /// </summary>
        /// <returns></returns>
        private ParkBlacklist GetParkBlacklist(DataRow dr, out string outerrorMsg)
        {
            // Builds the entity for one row. It returns null with a reason when the plate cell is
            // empty or its column cannot be read.
            outerrorMsg = "";
            if (GetRowData(dr, "车牌号").IsEmpty())
            {
                outerrorMsg = "获取车牌号失败";
                return null;
            }
            ParkBlacklist item = null;
            // The plate is converted with ToPlateNo before the lookup, so the query and the saved
            // record use the same value.
            string platenumber = GetRowData(dr, "车牌号").ToPlateNo();
            var park = ParkBlacklistServices.Query(ShareData.Parkinfo.PKID, platenumber);
            if (park == null)
            {
                item = new ParkBlacklist();
                item.PKID = ShareData.Parkinfo.PKID;
            }
            else
            {
                item = park;
            }

            // An empty 有效期 cell leaves EndTime as it is, so an existing record keeps its old
            // expiry. Remark and status below are overwritten on every import, an empty remark
            // cell included.
            if (!GetRowData(dr, "有效期").IsEmpty())
            {
                item.EndTime = GetRowData(dr, "有效期").ToString().ToDateTime();
            }
            item.PlateNumber = platenumber;
            item.Remark = GetRowData(dr, "备注");
            item.Status = (BlackListStatus)State;

            return item;
        }

        /// <summary>
        /// Returns a cell as text. A value the helper reads as a date comes back as yyyy-MM-dd
        /// HH:mm:ss, and anything else comes back through ToString. Any exception, such as a column
        /// missing from the sheet, gives an empty string.
        /// </summary>
        private string GetRowData(DataRow dr, string name)
        {
            try
            {
                DateTime? date = dr[name].GetDateTimeDefaultNull();
                if (date != null)
                {
                    return date.Value.ToString("yyyy-MM-dd HH:mm:ss");
                }
                return dr[name].ToString();
            }
            catch
            {
                return "";
            }
        }


        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// 文件路径选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnChoosePath_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "Excel文件(*.xls,*.xlsx)|*.xls;*.xlsx;";
            dialog.RestoreDirectory = true;
            dialog.FilterIndex = 1;
            // ShowDialog returns false when the user cancels, which leaves the current path
            // unchanged.
            if (!dialog.ShowDialog().Value)
                return;

            txtPath.Text = dialog.FileName;
        }
    }
}
