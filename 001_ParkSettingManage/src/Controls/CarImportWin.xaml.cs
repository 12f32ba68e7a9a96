/*
 * A WPF dialog that batch-imports car owners, their plates and parking grants from an Excel sheet
 * into the current park. The constructor fills the car model, car type and gate lists from
 * ShareData and loads all departments for later name lookups. The save handler validates the
 * selections and file path, copies them into plain fields and starts DoTask on a background
 * thread. DoTask builds an employee, then a plate, then a grant for each row, saves all three with
 * ParkGrantServices.Add, and posts progress back through the Dispatcher. The gate list is shown
 * only for temporary car types, and only then are checked gates written into grants.
 */
using Common.Core;
using Common.Entities;
using Common.Services;
using Common.Services.Park;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// CarImportWin.xaml 的交互逻辑
    /// </summary>
    public partial class CarImportWin : BaseWindow
    {
        public CarImportWin()
        {
            InitializeComponent();
            // The lists are bound while still empty; because they are ObservableCollections, the
            // items added below appear in the controls without rebinding.
            cbCarModel.ItemsSource = this._CarModels;
            cbCarType.ItemsSource = this._CarTypes;
            lbGates.ItemsSource = this._ParkGates;

            // Departments are loaded once here so that DoTask can match the 部门 column by name
            // without querying the service for every row.
            _BaseDepts = BaseDeptServices.QueryDeptAll();

            foreach (ParkCarModel carModel in ShareData.CarModels.Values)
            {
                this._CarModels.Add(carModel);
            }

            foreach (ParkCarType carType in ShareData.CarTypes.Values)
            {
                this._CarTypes.Add(carType);
            }

            foreach (ParkGate gate in ShareData.Gates.Values)
            {
                this._ParkGates.Add(gate);
            }

            // Selecting the first car type raises CbCarType_SelectionChanged, which sets the gate
            // panel's initial visibility before the user changes anything.
            cbCarModel.SelectedIndex = 0;
            cbCarType.SelectedIndex = 0;

            // Each caption is looked up by its language key, with the XAML text passed alongside
            // the key.
            this.Title = LanguagerManager.GetLngValue("ln_ctr_BatchreImport", this.Title);
            lbCarType.Text = LanguagerManager.GetLngValue("ln_ctr_cartypename", lbCarType.Text);
            lbCarModel.Text = LanguagerManager.GetLngValue("ln_ctr_carmodelname", lbCarModel.Text);
            btnSave.Content = LanguagerManager.GetLngValue("ln_login_ok", btnSave.Content.ToString());
            btnCancel.Content = LanguagerManager.GetLngValue("ln_ctr_Close", btnCancel.Content.ToString());
        }

        private ObservableCollection<ParkCarType> _CarTypes = new ObservableCollection<ParkCarType>();
        private ObservableCollection<ParkCarModel> _CarModels = new ObservableCollection<ParkCarModel>();
        /// <summary>
        /// Gates shown in lbGates; their IsChecked flags decide which gate IDs DoTask puts into
        /// each grant.
        /// </summary>
        private ObservableCollection<ParkGate> _ParkGates = new ObservableCollection<ParkGate>();
        /// <summary>
        /// Holds every department returned at construction; GetBatchImportParkGrantModel searches
        /// it by exact DeptName.
        /// </summary>
        private List<BaseDept> _BaseDepts = new List<BaseDept>();

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The window stays disabled for the whole import; every early return below re-enables
            // it, and DoTask re-enables it through the Dispatcher when it finishes.
            this.IsEnabled = false;
            txtProgress.Text = "";
            var item = cbCarModel.SelectedItem as ParkCarModel;
            if (item == null)
            {
                this.IsEnabled = true;
                MessageHelper.Show("请选择车型.", MessageType.Error);
                return;
            }
            var cari = cbCarType.SelectedItem as ParkCarType;
            if (cari == null)
            {
                this.IsEnabled = true;
                MessageHelper.Show("请选择车类.", MessageType.Error);
                return;
            }
            if (StringExtensions.IsEmpty(txtPath.Text))
            {
                this.IsEnabled = true;
                MessageHelper.Show("请选择导入文件.", MessageType.Error);
                return;
            }
            if (!File.Exists(txtPath.Text))
            {
                this.IsEnabled = true;
                MessageHelper.Show("上传文件不存在.", MessageType.Error);
                return;
            }
            // The background thread must not read controls, so the chosen file, IDs and gate-panel
            // state are copied into fields first.
            this.FilePath = txtPath.Text;
            this.CarModelID = item.CarModelID;
            this.CarTypeID = cari.CarTypeID;
            this.GateVisible = spGate.Visibility == Visibility.Visible;

            // A background thread does not keep the process alive if the window's application
            // exits mid-import.
            Thread t = new Thread(new ThreadStart(DoTask));
            t.IsBackground = true;
            t.Start();
        }


        /// <summary>
        /// Written on the UI thread just before the import thread starts and only read by DoTask
        /// afterwards.
        /// </summary>
        string FilePath = "";
        string CarModelID = "";
        string CarTypeID = "";
        bool GateVisible = false;

        /// <summary>
        /// Runs on a background thread, so it reads only the file path, IDs and gate flag copied in
        /// btnSave_Click and reaches controls only through Dispatcher.BeginInvoke. Each row is
        /// handled on its own: a failure is logged for that row and the loop moves on to the next
        /// one.
        /// </summary>
        private void DoTask()
        {
            try
            {
                List<string> columns = new List<string>();
                columns.Add("有效开始日期");
                columns.Add("有效结束日期");
                // The two validity-date column names are passed to the Excel reader along with the
                // file path and sheet index 0.
                DataTable dataTable = ExcelHelperEx.ImportFromExcelFirst(FilePath, 0, columns);
                // Incremented before each row is used, so the first data row is reported as row 2,
                // the second as 3, and so on.
                int rowIndex = 1;

                int totalrow = dataTable.Rows.Count;
                //使用Dispatcher.Invoke可以在子线程里更新UI,在UI线程能正确地处理消息循环。  
                foreach (DataRow dr in dataTable.Rows)
                {
                    rowIndex += 1;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Multiplying by 1.0 makes the division floating-point; with 4 rows, a
                        // rowIndex of 2 gives 2 / 4.0 * 100 = 50.
                        progressBar.Value = rowIndex / (totalrow * 1.0) * 100;
                    }));
                    try
                    {
                        // The current row number is copied into a local so that each queued
                        // message prints the row it belongs to, not a later value of rowIndex.
                        int proindex = rowIndex;
                        string errorMsg = "";

                        // Employee, plate and grant are built in this order because the plate
                        // takes the employee's ID and the grant takes the plate's ID and number;
                        // the first null result logs that stage's errorMsg and skips the row.
                        BaseEmployee employee = GetBatchImportBaseEmployeeModel(dr, ShareData.Parkinfo.VID, out errorMsg);
                        if (employee == null)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.txtProgress.AppendText("第" + proindex + "行,增加车主信息失败:[" + errorMsg + "],请检查数据.\r\n");
                            }));
                            continue;
                        }
                        EmployeePlate plate = GetBatchImportEmployeePlateModel(employee, dr, out errorMsg);
                        if (plate == null)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.txtProgress.AppendText("第" + proindex + "行,增加车牌信息失败:[" + errorMsg + "],请检查数据.\r\n");
                            }));
                            continue;
                        }

                        ParkGrant grant = GetBatchImportParkGrantModel(ShareData.Parkinfo, plate, dr, out errorMsg);
                        if (grant == null)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.txtProgress.AppendText("第" + proindex + "行,增加授权车辆失败:[" + errorMsg + "],请检查数据.\r\n");
                            }));
                            continue;
                        }

                        // All three objects are saved in one call only after every one of them has
                        // been built, so a row that fails an earlier stage saves nothing.
                        bool retv = ParkGrantServices.Add(employee, plate, grant);
                        if (!retv)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.txtProgress.AppendText("第" + proindex + "行,保存授权车辆失败,请检查数据.\r\n");
                            }));

                            continue;
                        }
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.txtProgress.AppendText("第" + proindex + "行,[" + plate.PlateNo + "]导入完成.\r\n");
                        }));
                    }
                    catch (Exception ex)
                    {
                        // Exceptions thrown while building a row, such as a missing required
                        // column or a non-numeric lot count, land here, and the loop continues
                        // with the next row.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.txtProgress.AppendText("添加数据异常" + ex.Message + ".\r\n");
                        }));
                    }
                }

                // Once the loop ends, the bar is set to 100 regardless of how many rows failed.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    progressBar.Value = 100;
                }));
            }
            catch (Exception ex)
            {
                // Failures outside the row loop, such as an unreadable file, are shown in the
                // progress box and also recorded through ExceptionsServices.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.txtProgress.AppendText("导入车辆信息失败:" + ex.Message + ".\r\n");
                }));
                ExceptionsServices.AddExceptions(ex, "导入车辆信息失败");
            }
            // This sits after the try/catch, so the window is re-enabled on both success and
            // failure.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsEnabled = true;
            }));
        }

        /// <summary>
        /// 获取授权车辆信息
        /// </summary>
        /// <param name="parking"></param>
        /// <param name="plate"></param>
        /// <param name="dr"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private ParkGrant GetBatchImportParkGrantModel(BaseParkinfo parking, EmployeePlate plate, DataRow dr, out string errorMsg)
        {
            // Lot group, lot count, department and dates come from the row, while car type, car
            // model and gates come from the dialog's choices and are the same for every row.
            errorMsg = "";

            ParkGrant pkgrant = new ParkGrant();
            pkgrant.PKID = parking.PKID;
            pkgrant.PlateID = plate.PlateID;
            pkgrant.PlateNo = plate.PlateNo;

            if (!StringExtensions.IsEmpty(GetRowData(dr, "车位组")))
            {
                pkgrant.PKLot = GetRowData(dr, "车位组").Trim();
            }
            if (!StringExtensions.IsEmpty(GetRowData(dr, "车位数量")))
            {
                // Int32.Parse throws on text such as "two", and that exception is caught by
                // DoTask's per-row handler.
                pkgrant.PKLotNum = Int32.Parse(GetRowData(dr, "车位数量").Trim());
            }
            string deptname = string.Empty;
            if (!StringExtensions.IsEmpty(GetRowData(dr, "部门")))
            {
                deptname = GetRowData(dr, "部门").ToString();
            }
            string deptid = "";
            if (!string.IsNullOrEmpty(deptname))
            {
                try
                {
                    // Matching is exact on DeptName; a name that is not found leaves the grant's
                    // DeptID empty.
                    BaseDept _CurrenetDept = this._BaseDepts.Find(b => b.DeptName == deptname);
                    if (_CurrenetDept != null)
                    {
                        deptid = _CurrenetDept.DeptID;
                    }
                }
                catch { }
            }
            pkgrant.CarTypeID = this.CarTypeID;
            //部门Id
            pkgrant.DeptID = deptid;
            //选择的车型id
            pkgrant.CarModelID = this.CarModelID;
            //区域Id
            pkgrant.AreaIDS = string.Empty;

            string gateid = "";

            if (this.GateVisible)
            {
                // Only when the gate panel was visible at save time are the checked gates' IDs
                // joined with commas, e.g. two checked gates give "id1,id2"; otherwise GateID is
                // an empty string.
                gateid = this._ParkGates.FindCollection(g => g.IsChecked).Join(",", g => g.GateID);
            }
            pkgrant.GateID = gateid;

            if (!StringExtensions.IsEmpty(GetRowData(dr, "有效开始日期")))
            {
                // GetRowData has already turned date cells into "yyyy-MM-dd HH:mm:ss" text, which
                // is then converted back to a DateTime here.
                pkgrant.BeginDate = GetRowData(dr, "有效开始日期").ToString().ToDateTime();
            }
            if (!StringExtensions.IsEmpty(GetRowData(dr, "有效结束日期")))
            {
                pkgrant.EndDate = GetRowData(dr, "有效结束日期").ToString().ToDateTime();
            }

            return pkgrant;
        }

        /// <summary>
        /// 获取车辆信息
        /// </summary>
        /// <param name="employee"></param>
        /// <param name="dr"></param>
        /// <param name="outerrorMsg"></param>
        /// <returns></returns>
        private EmployeePlate GetBatchImportEmployeePlateModel(BaseEmployee employee, DataRow dr, out string outerrorMsg)
        {
            outerrorMsg = "";
            // The plate number is checked twice: once as read, and again after ToPlateNo and Trim,
            // since the cleaned value can come out empty.
            if (StringExtensions.IsEmpty(GetRowData(dr, "车牌号")))
            {
                outerrorMsg = "获取车牌号失败";
                return null;
            }
            EmployeePlate plate = new EmployeePlate();
            plate.PlateNo = (GetRowData(dr, "车牌号")).ToPlateNo().Trim();

            if (StringExtensions.IsEmpty(plate.PlateNo))
            {
                outerrorMsg = "获取车牌号失败";
                return null;
            }
            string error = string.Empty;
            // A non-empty error from the lookup fails the row, even when a plate might otherwise
            // have been returned.
            EmployeePlate _plate = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(plate.PlateNo, ref error);
            if (!string.IsNullOrWhiteSpace(error))
            {
                outerrorMsg = "获取车牌号失败";
                return null;
            }
            // An existing plate is reused with its own PlateID, balance and color and is
            // reassigned to the new employee; the row's 余额 and 车牌颜色 columns are then ignored.
            if (_plate != null)
            {
                _plate.EmployeeID = employee.EmployeeID;
                return _plate;
            }
            if (!StringExtensions.IsEmpty(GetRowData(dr, "余额")))
            {
                plate.Balance = StringExtensions.ToDecimal(GetRowData(dr, "余额"));
            }
            if (!StringExtensions.IsEmpty(GetRowData(dr, "车牌颜色")))
            {
                plate.Color = GetImportEmployeePlateColor(GetRowData(dr, "车牌颜色"));
            }
            // Only a plate that did not already exist gets a fresh GUID as its PlateID.
            plate.PlateID = Common.Utilities.GuidGenerator.GetGuidString();
            plate.EmployeeID = employee.EmployeeID;
            return plate;
        }
        /// <summary>
        /// 获取提交的车牌颜色
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        private PlateColor GetImportEmployeePlateColor(string color)
        {
            // Matches the trimmed cell text against each PlateColor value's Description, so the
            // sheet must use the same wording as those descriptions.
            List<EnumContext> list = EnumHelper.GetEnumContextList(typeof(PlateColor));
            foreach (EnumContext c in list)
            {
                if (c.Description == color.Trim())
                {
                    return (PlateColor)c.EnumValue;
                }
            }
            // Text that matches no description falls back to Blue rather than failing the row.
            return PlateColor.Blue;
        }

        private string GetRowData(DataRow dr, string name)
        {
            // Any cell that converts to a date is returned as "yyyy-MM-dd HH:mm:ss"; other cells
            // come back as plain text, and any exception, such as a column missing from the sheet,
            // yields "", so optional columns can be absent.
            try
            {
                DateTime? dr_starttime = dr[name].GetDateTimeDefaultNull();
                if (dr_starttime != null)
                {
                    return dr_starttime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    return dr[name].ToString();
                }

            }
            catch { return ""; }

        }
        /// <summary>
        /// 获取车主信息
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="villageId"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        private BaseEmployee GetBatchImportBaseEmployeeModel(DataRow dr, string villageId, out string error)
        {
            error = "";
            // The name and phone columns are read directly rather than through GetRowData, so a
            // sheet without either column throws, and DoTask logs that row as an exception.
            if (StringExtensions.IsEmpty(dr["车主姓名"].ToString()))
            {
                error = "车主姓名格式不正确";
                return null;
            }
            if (StringExtensions.IsEmpty(dr["车主电话"].ToString()))
            {
                error = "车主电话格式不正确";
                return null;
            }

            string mobilenumber = dr["车主电话"].ToString().Trim();
            string employeename = dr["车主姓名"].ToString().Trim();

            string address = string.Empty;
            if (!StringExtensions.IsEmpty(GetRowData(dr, "家庭地址")))
            {
                address = GetRowData(dr, "家庭地址");
            }
            string remark = string.Empty;
            if (!StringExtensions.IsEmpty(GetRowData(dr, "备注")))
            {
                remark = GetRowData(dr, "备注");
            }
            string idcard = string.Empty;
            if (!StringExtensions.IsEmpty(GetRowData(dr, "证件号码")))
            {
                idcard = GetRowData(dr, "证件号码");
            }

            // When both ID columns are filled, 身份证号 overrides 证件号码.
            if (!StringExtensions.IsEmpty(GetRowData(dr, "身份证号")))
            {
                idcard = GetRowData(dr, "身份证号");
            }

            string dept_name = string.Empty;
            if (!StringExtensions.IsEmpty(GetRowData(dr, "部门")))
            {
                dept_name = GetRowData(dr, "部门");
            }

            string strDeptID = "";
            BaseEmployee result = new BaseEmployee();
            result.EmployeeName = employeename;
            result.RegTime = DateTime.Now;
            result.MobilePhone = mobilenumber;
            result.VID = villageId;
            result.EmployeeType = EmployeeType.Car;
            result.EmployeeID = GuidGenerator.GetGuidString();
            result.FamilyAddr = address;
            result.CertifNo = idcard;
            result.Remark = remark;
            // The employee's department is always left empty here; the department found from the
            // row is set only on the grant.
            result.DeptID = strDeptID;
            return result;
        }

        #region UI事件



        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window when it was opened with ShowDialog.
            this.DialogResult = false;
        }

        private void BtnChoosePath_Click(object sender, RoutedEventArgs e)
        {
            //存储打开选择文件的路径
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Excel文件(*.xls,*.xlsx)|*.xls;*.xlsx;";
            dlg.RestoreDirectory = true;
            dlg.FilterIndex = 1;
            // ShowDialog returns a nullable bool, and cancelling the dialog leaves the existing
            // path unchanged.
            if (!(bool)dlg.ShowDialog())
            {
                return;
            }
            txtPath.Text = dlg.FileName;
        }

        private void CbCarType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var item = cbCarType.SelectedItem as ParkCarType;

            // The gate panel is shown only for car types whose base type is Temporary, and its
            // visibility is what btnSave_Click copies into GateVisible.
            if (item.BaseTypeID == BaseCarType.Temporary)
            {
                spGate.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                spGate.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion
    }
}
