/*
 * Imports spreadsheet rows as entrance records for cars already parked, showing progress and
 * per-row results in the window. The constructor fills the car-model and entrance-gate pickers
 * from shared data. The save handler checks the inputs, copies them into fields, locks the window
 * and starts a background thread. That thread reads the workbook, validates each row, creates one
 * record per valid row, and sends all control updates back through the Dispatcher. Rows that fail
 * validation are reported and skipped, and the window is unlocked when the thread finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Services.Park;
using Common.Utilities;
using Framework.Utils;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;

namespace ParkSettingManage.Controls
{
    public partial class ImportInrecordWin : Framework.Controls.BaseWindow
    {
        ObservableCollection<ParkCarModel> _CarModels = new ObservableCollection<ParkCarModel>();
        ObservableCollection<ParkGate> _ParkGates = new ObservableCollection<ParkGate>();

        /// <summary>
        /// Copies of the user's choices, set on the UI thread before the worker starts, so that
        /// DoTask reads plain strings and never touches the controls.
        /// </summary>
        string FilePath = "";
        string CarModelID = "";
        string CaTypeID = "";
        string Gateid = "";
        public ImportInrecordWin()
        {
            InitializeComponent();
            cbCarModel.ItemsSource = _CarModels;
            cbGates.ItemsSource = _ParkGates;
            foreach (var md in ShareData.CarModels.Values)
            {
                _CarModels.Add(md);
            }

            // Only gates whose IoState is In are offered, because every imported record uses the
            // chosen gate as its entrance gate.
            foreach (var md in ShareData.Gates.Values)
            {
                if (md.IoState != IoState.In) continue;
                _ParkGates.Add(md);
            }
            cbCarModel.SelectedIndex = 0;
            cbGates.SelectedIndex = 0;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The window stays disabled while the import runs, so the fields cannot be changed
            // mid-run; each early return below must re-enable it.
            this.IsEnabled = false;
            txtProgress.Text = "";
            ParkCarModel model = cbCarModel.SelectedItem as ParkCarModel;
            if (model == null)
            {
                this.IsEnabled = true;
                MessageHelper.Show("请选择车型.",MessageType.Info);
                return;
            }
            ParkGate gate = cbGates.SelectedItem as ParkGate;
            if (gate == null)
            {
                this.IsEnabled = true;
                MessageHelper.Show("请选择通道.", MessageType.Info);
                return;
            }
            if (string.IsNullOrEmpty(txtPath.Text))
            {
                this.IsEnabled = true;
                MessageHelper.Show("请选择导入文件.", MessageType.Info);
                return;
            }
            if (!System.IO.File.Exists(txtPath.Text))
            {
                this.IsEnabled = true;
                MessageHelper.Show("上传文件不存在.", MessageType.Info);
                return;
            }
            FilePath = txtPath.Text;
            CarModelID = model.CarModelID;
            // The car type is the first one whose BaseTypeID is Temporary. If there is none,
            // CaTypeID keeps its earlier value, which is empty on the first run.
            var ct = ShareData.CarTypes.Values.Find(c => c.BaseTypeID == BaseCarType.Temporary);
            if(ct!= null)
            {
                CaTypeID = ct.CarTypeID;
            }

            Gateid = gate.GateID;
            // A background thread keeps the window responsive and does not keep the process alive
            // on exit.
            System.Threading.Thread task = new System.Threading.Thread(DoTask);
            task.IsBackground = true;
            task.Start();
        }
        
        /// <summary>
        /// Runs on the worker thread. Every change to a control is queued with BeginInvoke, because
        /// WPF controls may only be touched on their own thread.
        /// </summary>
        private void DoTask()
        {
            try
            {
                List<string> headers = new List<string>();
                headers.Add("入场时间");
                // The area is looked up once for the selected gate. When it is null, records are
                // saved without an AreaID.
                var area = ParkAreaServices.GetParkAreaByParkGateRecordId(Gateid);
                var _sourceData = ExcelHelperEx.ImportFromExcelFirst(FilePath, 0, headers);
                // Starting at 1 and incrementing before each row makes the first data row report
                // as row 2.
                int rowIndex = 1;
                int totalrow = _sourceData.Rows.Count;
                foreach (DataRow dr in _sourceData.Rows)
                {
                    rowIndex++;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        progressBar.Value = rowIndex / (totalrow*1.0)*100;
                    }));


                    try
                    {
                        // The lambdas below run later on the UI thread. The per-iteration copy
                        // keeps each message tied to this row, while rowIndex keeps changing.
                        int proindex = rowIndex;
                        string errorMsg = "";
                        var md = new ParkIORecord();
                        string platenumber = GetRowData(dr, "车牌号码");
                        
                        if (string.IsNullOrEmpty(platenumber))
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                txtProgress.AppendText("第" + proindex.ToString() + "行,车牌号码不存在,请检查数据.\r\n");
                            }));
                            continue;
                        }

                        // A plate that already has a record with no exit in this parking lot is
                        // skipped, so a car cannot be entered twice.
                        var rm = ParkIORecordServices.GetNoExitIORecordByPlateNumber(ShareData.Parkinfo.PKID, platenumber, out errorMsg);
                        if (rm != null)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                txtProgress.AppendText("第" + proindex.ToString() + "行,车牌已经在场,请检查数据.\r\n");
                            }));
                            continue;
                        }

                        string rowdata = GetRowData(dr, "入场时间");
                        md.EntranceTime = rowdata.ToDateTime();

                        // A result of DateTime.MinValue from the conversion is treated as a
                        // missing or malformed entrance time.
                        if (md.EntranceTime == DateTime.MinValue)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                txtProgress.AppendText("第" + proindex.ToString() + "行,入场时间不存在或格式错误,请检查数据.\r\n");
                            }));
                            continue;
                        }

                        md.PlateNumber = platenumber;
                        if (area !=null)
                        {
                            md.AreaID = area.AreaID;
                        }

                        md.CarTypeID = CaTypeID;
                        md.CarModelID = CarModelID;
                        md.EntranceGateID = Gateid;

                        md.ParkingID = ShareData.Parkinfo.PKID;
                        md.Remark = "批量导入入场记录";
                        // On failure AddIORecord returns null and fills errorMsg through the ref
                        // parameter, which is then shown in the log.
                        md = ParkIORecordServices.AddIORecord(md, ref errorMsg);

                        if (md == null)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                txtProgress.AppendText("第" + proindex.ToString() + "行,增加入场信息失败:["+ errorMsg + "],请检查数据.\r\n");
                            }));

                            continue;
                        }


                        

                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            txtProgress.AppendText("第" + proindex.ToString() + "行,[" + platenumber + "]导入完成.\r\n");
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

                // The bar is set to 100 once the loop ends, whatever value the per-row updates
                // last left.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    progressBar.Value = 100.0;
                }));


            }
            catch (Exception ex)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtProgress.AppendText("导入车辆信息失败:" + ex.Message + ".\r\n");
                }));
                ExceptionsServices.AddExceptions(ex, string.Format("导入车辆信息失败"));

            }
            // Runs after either path, so the window is always unlocked when the thread ends.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsEnabled = true;
            }));
        }

        /// <summary>
        /// Any cell that converts to a DateTime comes back as "yyyy-MM-dd HH:mm:ss", and any other
        /// value is returned as its string form. An exception, such as a column name missing from
        /// the table, gives an empty string, which the callers treat as missing data.
        /// </summary>
        private string GetRowData(DataRow dr, string name)
        {
            try
            {
                var dt = dr[name].GetDateTimeDefaultNull();
                if (dt != null)
                {
                    return (dt.Value).ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    return dr[name].ToString();
                }
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void BtnChoosePath_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Filter = "Excel文件(*.xls,*.xlsx)|*.xls;*.xlsx;";
            ofd.RestoreDirectory = true;
            ofd.FilterIndex = 1;
            bool? dialogResult = ofd.ShowDialog();
            // A cancelled or closed dialog returns false or null, and the earlier path is left
            // unchanged.
            if (dialogResult != true)
            {
                return;
            }
            txtPath.Text = ofd.FileName;
        }
    }
}
