/*
 * Backs a WPF dialog that adds a vehicle authorization, or edits the ParkGrant passed in, together
 * with its owner, plate, extended vehicle details, images and extra plates on the same lot. The
 * constructor binds observable collections to the pickers and fills them through LoadData. In edit
 * mode it then reads the plate, owner, expansion record and lot plates from the services into the
 * controls. On save, btnSave_Click validates the form and UpdateModel copies the controls into the
 * grant, owner and plate objects, creating owner and plate with new GUIDs when absent.
 * CheckPlateIsexits then guards the plate number, and the services write the grant, the expansion
 * record and the pending lot plates. Image paths are held absolute in the text boxes for display
 * and stored relative to ShareData.Parkinfo.ImagePath, and a null _model is what marks adding
 * rather than editing throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ParkSetting.Common;
using Common.Services;
using Common.Utilities.Helpers;
using Common.Entities;
using Framework.Controls;
using System.IO;
using Framework.Utils.Helpers;
using Common.Services.Park;
using ParkSettingManage.Windows;
using Framework.Utils.Enums;
using Common.Utilities;
using Common.Core;
using Microsoft.Win32;
using System.Collections.ObjectModel;
namespace ParkSettingManage.Controls
{
    /// <summary>
    /// CarInfoEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class CarInfoEditWin : BaseWindow
    {
        /// <summary>
        /// Item sources for the car model, car type, plate colour, gate, lot group and department
        /// pickers. The constructor binds them once and LoadData clears and refills them, so the
        /// controls follow without being rebound.
        /// </summary>
        private ObservableCollection<ParkCarType> _ParkCarTypes = new ObservableCollection<ParkCarType>();
        private ObservableCollection<ParkCarModel> _ParkCarModels = new ObservableCollection<ParkCarModel>();
        private ObservableCollection<EnumContext> _PlateColors = new ObservableCollection<EnumContext>();
        private ObservableCollection<ParkGate> _ParkGates = new ObservableCollection<ParkGate>();
        private ObservableCollection<ParkCarBitGroup> _CarBitGroups = new ObservableCollection<ParkCarBitGroup>();
        private ObservableCollection<BaseDept> _BaseDepts = new ObservableCollection<BaseDept>();

        /// <summary>
        /// Sellers fills cbSeller once in the constructor. Derates is rebuilt by
        /// cbSeller_SelectionChanged with the chosen seller's time-period derates.
        /// </summary>
        ObservableCollection<ParkSeller> Sellers = new ObservableCollection<ParkSeller>();
        ObservableCollection<ParkDerate> Derates = new ObservableCollection<ParkDerate>();
        /// <summary>
        /// Grants of plates sharing the lot named in cbPklot. Loaded ones come from LoadCarbitLot,
        /// while btnAddCarbitCar_Click appends pending ones with only PlateNo set, and
        /// SaveCarbitgrantList saves only entries whose GID is empty.
        /// </summary>
        private ObservableCollection<ParkGrant> CarBitGrantList = new ObservableCollection<ParkGrant>();
        /// <summary>
        /// Grant being edited, or null when adding. btnSave_Click sets it to the newly added grant
        /// on success, and cbSeller_SelectionChanged uses it to choose between the first derate and
        /// the saved one.
        /// </summary>
        private ParkGrant _model = null;
        /// <summary>
        /// Owner record. It stays null when adding until UpdateModel creates it with a new GUID,
        /// and btnSave_Click resets it to null if adding fails so that a retry creates fresh IDs.
        /// </summary>
        private BaseEmployee _BaseEmployee = null;
        /// <summary>
        /// Plate record, handled like the owner: loaded in edit mode, otherwise created by
        /// UpdateModel and cleared again after a failed add. CheckPlateIsexits reads its PlateNo
        /// and PlateID.
        /// </summary>
        private EmployeePlate _EmployeePlate = null;//当前操作的车牌

        /// <summary>
        /// Extended details loaded by LoadExpand. When this is null, UpdateParkPlateExpand inserts
        /// a new record instead of updating this one.
        /// </summary>
        private ParkPlateExpand _ParkPlateExpand = null;
        /// <summary>
        /// Plate number and car type as they were when the window opened, kept only for the text of
        /// the edit log.
        /// </summary>
        private string _oldPlatenumber = "";
        private ParkCarType _oldCarType = null;

        //选择的车位
        private ParkCarBit _currParkCarBit = null;
        /// <summary>
        /// Builds the window for adding when model is null, or for editing model otherwise.
        /// InitializeComponent must run before the item sources are bound. LoadData must fill the
        /// collections before the SelectedIndex and Find lookups below can match anything.
        /// </summary>
        public CarInfoEditWin(ParkGrant model = null)
        {
            InitializeComponent();
            //加载商家信息
            List<ParkSeller> lstSeller = ParkSellerServices.QueryAll();

            // Binding the collections before filling them lets the combo boxes show items that are
            // added later, without a second assignment.
            cbSeller.ItemsSource = Sellers;
            cbDerate.ItemsSource = Derates;
            foreach (var seller in lstSeller)
            {
                Sellers.Add(seller);
            }

            _model = model;
            cbCarmodel.ItemsSource = this._ParkCarModels;
            cbCarType.ItemsSource = this._ParkCarTypes;
            lbGates.ItemsSource = this._ParkGates;
            cbPklot.ItemsSource = this._CarBitGroups;
            cbPlateColor.ItemsSource = this._PlateColors;
            // cbdepts shows the placeholder followed by all departments. In UpdateModel its
            // selection feeds both the grant's DeptID and the owner's DeptID.
            cbdepts.ItemsSource = this._BaseDepts;
            LoadData();
            // Default selections for adding are the first car model, car type and plate colour;
            // edit mode overrides them below.
            cbCarmodel.SelectedIndex = 0;
            cbCarType.SelectedIndex = 0;
            cbPlateColor.SelectedIndex = 0;
            // Default end date is the last second of today: midnight today plus one day minus one
            // second gives 23:59:59.
            dtNewdateEnd.Value = DateTime.Now.Date.AddDays(1).AddSeconds(-1);
            dtRegTime.Value = DateTime.Now.Date;//注册时间
            lbPlatenumber.ItemsSource = CarBitGrantList;
            // Edit mode: the grant's own end date replaces the default, and the month-date panel
            // is hidden.
            if (_model != null)
            {
                dtNewdateEnd.Value = model.EndDate;
                //修改车辆信息隐藏月租时间
                spMonthDate.Visibility = Visibility.Collapsed;
                var plate = EmployeePlateServices.Query(_model.PlateID);
                // If the plate record is missing, the constructor returns here, so the owner
                // fields, gates, lot data, LoadExpand, LoadCarbitLot and InitLan are all skipped.
                if (plate == null)
                {
                    return;
                }
                // The loaded plate becomes _EmployeePlate, so UpdateModel keeps its PlateID.
                // CheckPlateIsexits then treats a match on this ID as the same vehicle, not as a
                // duplicate.
                _oldPlatenumber = plate.PlateNo;
                _EmployeePlate = plate;
                txtPlateNumber.Text = plate.PlateNo;//车牌号
                txtCarColor.Text = plate.CarColor;
                cbPlateColor.SelectedItem = _PlateColors.Find(c => c.EnumValue == (int)plate.Color);
                var emp = BaseEmployeeServices.QueryByEmployeeId(plate.EmployeeID);
                // Car model, car type and owner fields are filled only when the owner record is
                // found; otherwise the defaults chosen above stay.
                if (emp != null)
                {
                    _BaseEmployee = emp;
                    cbCarmodel.SelectedItem = _ParkCarModels.Find(c => c.CarModelID == _model.CarModelID);
                    var cartype = _ParkCarTypes.Find(c => c.CarTypeID == _model.CarTypeID);
                    _oldCarType = cartype;
                    cbCarType.SelectedItem = cartype;
                    txtAddress.Text = emp.FamilyAddr;
                    txtAuthID.Text = emp.CertifNo;
                    txtInOutTooltip.Text = _model.UserDisplay;
                    txtPhone.Text = emp.MobilePhone;
                    txtRemark.Text = emp.Remark;
                    txtUserName.Text = emp.EmployeeName;
                    // The stored face path is relative. Joining it to the park image root gives
                    // the file to show, and UpdateModel strips the root again on save.
                    if (!_BaseEmployee.FaceImagePath.IsEmpty())
                    {
                        txtFaceimagePath.Text = Path.Combine(ShareData.Parkinfo.ImagePath, _BaseEmployee.FaceImagePath);
                        var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(txtFaceimagePath.Text, 0);
                        imageface.Source = image;
                    }
                }
                // The department is matched by ID only when the grant has one; if nothing matches,
                // the placeholder selected by LoadData stays.
                if (!_model.DeptID.IsEmpty())
                {
                    var _dept = _BaseDepts.Find(c => c.DeptID == _model.DeptID);
                    if (_dept != null)
                    {
                        cbdepts.SelectedItem = _dept;
                    }
                }
                // The lot name goes into the editable combo text; a linked car bit further down
                // overwrites it.
                cbPklot.Text = _model.PKLot;
                txtPklotNum.Text = _model.PKLotNum.ToString();//车位数量
                // The seller is reselected only when the grant uses seller charging.
                // cbSeller_SelectionChanged then picks the derate using _model.DerateID.
                chkAutoDerate.IsChecked = _model.UseSameSellerCharge;
                if (_model.UseSameSellerCharge)
                {
                    cbSeller.SelectedItem = Sellers.Find(c => c.SellerID == _model.SellerID);
                }
                // GateID is a comma-separated list such as "g1,g2,". RemoveEmptyEntries drops the
                // empty piece after the trailing comma, and each gate whose ID is listed gets
                // ticked.
                if (!_model.GateID.IsEmpty())
                {
                    chkSetGateAuth.IsChecked = true;
                    string[] gateids = _model.GateID.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var gate in _ParkGates)
                    {
                        if (gateids.Contains(gate.GateID))
                        {
                            gate.IsChecked = true;
                        }
                    }
                }

                //加载车位信息
                if (!_model.CarbitID.IsEmpty())
                {
                    // A linked car bit locks the lot fields: the lot list is unbound and disabled,
                    // then filled with the group's name and size. If the bit has no group, it is
                    // filled with the bit's own number and a count of 1. btnChooseCarbit_Click
                    // repeats these same steps.
                    var carbit = ParkGrantServices.GetParkCarBitByRecordID(_model.CarbitID);
                    if (carbit != null)
                    {
                        _currParkCarBit = carbit;
                        lbbelongCarbit.Text = _currParkCarBit.CarBitNo;
                        cbPklot.ItemsSource = null;
                        cbPklot.SelectedItem = null;
                        cbPklot.IsEnabled = false;
                        cbPklot.Text = "";
                        txtPklotNum.IsEnabled = false;
                        if (!_currParkCarBit.GroupID.IsEmpty())
                        {
                            var g = ParkGrantServices.GetParkCarBitGroupByRecordID(_currParkCarBit.GroupID);
                            if (g != null)
                            {
                                cbPklot.Text = g.CarBitName;
                                txtPklotNum.Text = g.CarBitNum.ToString();//车位数量
                            }
                        }
                        else
                        {
                            cbPklot.Text = _currParkCarBit.CarBitNo;
                            txtPklotNum.Text = "1";//车位数量
                        }
                    }

                }
                // LoadExpand needs _EmployeePlate, which is set above. LoadCarbitLot lists the
                // other plates on the grant's lot.
                LoadExpand();
                LoadCarbitLot(_model.PKLot);
            }
            // Runs last so that the translated texts replace the labels. In add mode, execution
            // reaches this directly.
            InitLan();
        }

        /// <summary>
        /// 初始化语言
        /// </summary>
        private void InitLan()
        {
            // Each control's text is replaced by the value for its language key, with the
            // control's current text passed as the second argument.
            this.Title = LanguagerManager.GetLngValue("ln_main_carinfomag", this.Title);
            lbaddress.Text = LanguagerManager.GetLngValue("ln_ctr_address", lbaddress.Text);
            lbAuthID.Text = LanguagerManager.GetLngValue("ln_ctr_AuthID", lbAuthID.Text);
            lbcarbit.Text = LanguagerManager.GetLngValue("ln_ctr_Carbitname", lbcarbit.Text);
            lbcarbitPlatenumber.Text = LanguagerManager.GetLngValue("ln_ctr_carbitnumplate", lbcarbitPlatenumber.Text);
            lbCarcolor.Text = LanguagerManager.GetLngValue("ln_ctr_Vehiclecolor", lbCarcolor.Text);
            lbcarmodel.Text = LanguagerManager.GetLngValue("ln_ctr_carmodelname", lbcarmodel.Text);
            lbcarType.Text = LanguagerManager.GetLngValue("ln_ctr_cartypename", lbcarType.Text);
            lbledinfo.Text = LanguagerManager.GetLngValue("ln_ctr_CustomLed", lbledinfo.Text);
            lbLimitTime.Text = LanguagerManager.GetLngValue("ln_ctr_Expirationdate", lbLimitTime.Text);
            lbPhone.Text = LanguagerManager.GetLngValue("ln_ctr_MobilePhone", lbPhone.Text);
            lbpklotnum.Text = LanguagerManager.GetLngValue("ln_ctr_carbitnum", lbpklotnum.Text);
            lbPlatecolor.Text = LanguagerManager.GetLngValue("ln_ctr_Licensecolor", lbPlatecolor.Text);
            lbPlatenumber2.Text = LanguagerManager.GetLngValue("ln_ctr_Platenumber", lbPlatenumber2.Text);
            lbRemark.Text = LanguagerManager.GetLngValue("ln_ctr_remark", lbRemark.Text);
            lbusername.Text = LanguagerManager.GetLngValue("ln_ctr_EmployeeName", lbusername.Text);
            chkSetGateAuth.Content = LanguagerManager.GetLngValue("ln_ctr_Setchannelpermissions", chkSetGateAuth.Content.ToString());
            lbplateinfo.Text = LanguagerManager.GetLngValue("ln_main_carinfomag", lbplateinfo.Text);
            lbGatepurview.Text = LanguagerManager.GetLngValue("ln_ctr_Channelpermissions", lbGatepurview.Text);
            //隐藏
            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                // For any language other than Chinese, the extended info tab and the seller
                // derate, description, department, face image and car bit panels are collapsed.
                tiExpandInfo.Visibility = Visibility.Collapsed;
                spAutoDerate.Visibility = Visibility.Collapsed;
                lbdes.Visibility = Visibility.Collapsed;
                this.spDept.Visibility = Visibility.Collapsed;
                spFaceImg.Visibility = Visibility.Collapsed;
                spcarbit.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 加载扩展信息
        /// </summary>
        private void LoadExpand()
        {
            // Does nothing in add mode, where _EmployeePlate is still null. In edit mode it fills
            // the extended info tab from the plate's expansion record, and returns with
            // _ParkPlateExpand still null when there is none.
            if (_EmployeePlate == null)
            {               
            }
            else
            {
                var expand = EmployeePlateServices.QueryPlateExpand(_EmployeePlate.PlateID);
                if (expand == null)
                {
                    return;
                }
                _ParkPlateExpand = expand;
                // Decimals are shown with two places, so 12.5 becomes "12.50".
                txtTrafficVolume.Text = expand.TrafficVolume.ToString("f2");
                txtdeadweight.Text = expand.Deadweight.ToString("f2");
                txtEnginenumber.Text = expand.Enginenumber;
                txtVehicleiIDnumber.Text = expand.VehicleiIDnumber;
                cbEmissionStage.Text = expand.EmissionStage;
                txtDrivingPermit.Text = expand.DrivingPermit;
                dtRegTime.Value = expand.RegTime;
                if (!expand.ImagePath.IsEmpty())
                {
                    txtimagePath.Text = Path.Combine(ShareData.Parkinfo.ImagePath, expand.ImagePath);
                }
                if (!expand.GoodsImagePath.IsEmpty())
                {
                    txtGoodsimagePath.Text = Path.Combine(ShareData.Parkinfo.ImagePath, expand.GoodsImagePath);
                }
                txtGoodsName.Text = expand.GoodsName;
                txtGreenRegNo.Text = expand.GreenRegNo;
                txtCarLineName.Text = expand.CarlineName;
                // FuelType is stored as the selected index in text, so "2" selects the third fuel
                // entry. UpdateParkPlateExpand writes SelectedIndex back the same way.
                cbfuletype.SelectedIndex = expand.FuelType.ToInt();
                chkIsHaveOBD.IsChecked = expand.IsHaveOBD;
                chkIsInside.IsChecked = expand.IsInside;
                txtSendUnit.Text = expand.SendUnit;
                txtTakeUnit.Text = expand.TakeUnit;
                txtTransUnit.Text = expand.TransUnit;

                txtECOCode.Text = expand.ECOCode;
                txtGoodsType.Text = expand.GoodsType;
                txtMechanicalprotectionCode.Text = expand.MechanicalprotectionCode;
                txtMechanicalType.Text = expand.MechanicalType;
                txtAssignmentContent.Text = expand.AssignmentContent;
                txtPlateRemark.Text = expand.PlateRemark;
                // ProduceDate is kept as text in yyyy-MM-dd HH:mm:ss form and is converted back to
                // a DateTime for the picker.
                dtProduceDate.Value = expand.ProduceDate.ToDateTime();

                if (!expand.PlatePath.IsEmpty())
                {
                    txtPlatePath.Text = Path.Combine(ShareData.Parkinfo.ImagePath, expand.PlatePath);
                }
                if (!expand.ECOCodePath.IsEmpty())
                {
                    txtECOCodePath.Text = Path.Combine(ShareData.Parkinfo.ImagePath, expand.ECOCodePath);
                }

                if (!expand.DeviceImagePath.IsEmpty())
                {
                    txtDevicePath.Text = Path.Combine(ShareData.Parkinfo.ImagePath, expand.DeviceImagePath);
                }
                if (!expand.EnginePath.IsEmpty())
                {
                    txtEnginePath.Text = Path.Combine(ShareData.Parkinfo.ImagePath, expand.EnginePath);
                }
                // Images load only after every path text is set. An exception in any load is
                // swallowed, so that preview and the ones after it stay blank, but the window
                // still opens.
                try
                {
                    if (!expand.ImagePath.IsEmpty())
                    {
                        var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(txtimagePath.Text, 0);
                        imageLogo.Source = image;
                    }
                    if (!expand.GoodsImagePath.IsEmpty())
                    {
                        var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(txtGoodsimagePath.Text, 0);
                        imagegoodsLogo.Source = image;
                    }
                    if (!expand.PlatePath.IsEmpty())
                    {
                        var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(txtPlatePath.Text, 0);
                        imagePlatePathLogo.Source = image;
                    }
                    if (!expand.ECOCodePath.IsEmpty())
                    {
                        var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(txtECOCodePath.Text, 0);
                        imageECOCodePathLogo.Source = image;
                    }
                    if (!expand.DeviceImagePath.IsEmpty())
                    {
                        var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(txtDevicePath.Text, 0);
                        imageDevicePathLogo.Source = image;
                    }
                    if (!expand.EnginePath.IsEmpty())
                    {
                        var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(txtEnginePath.Text, 0);
                        imageEnginePathLogo.Source = image;
                    }
                }
                catch
                { }
            }         
        }

        /// <summary>
        /// Replaces CarBitGrantList with the grants that share the named lot in this park; an empty
        /// lot name leaves the list empty. Called by the constructor and by CbPklot_TextChanged.
        /// </summary>
        private void LoadCarbitLot(string lot)
        {
            // Clearing first stops plates from a previous lot from staying in the list when the
            // lot text changes.
            CarBitGrantList.Clear();
            if (lot.IsEmpty()) { return; }
            string strError = "";
            var platecars = ParkGrantServices.GetCardgrantsByLot(ShareData.Parkinfo.PKID, lot, out strError);
            foreach (var item in platecars)
            {
                CarBitGrantList.Add(item);
            }
        }
        /// <summary>
        /// Clears every picker source and refills it for the current park from
        /// ShareData.Parkinfo.PKID, then selects the first department.
        /// </summary>
        private void LoadData()
        {
            _ParkCarModels.Clear();
            _ParkCarTypes.Clear();
            _PlateColors.Clear();
            _ParkGates.Clear();
            _CarBitGroups.Clear();
            _BaseDepts.Clear();
            //添加无
            _BaseDepts.Add(new BaseDept { DeptName = "无" });

            var carmodes = ParkCarModelServices.QueryByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in carmodes)
            {
                _ParkCarModels.Add(item);
            }
            var cartypes = ParkCarTypeServices.QueryParkCarTypeByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in cartypes)
            {
                _ParkCarTypes.Add(item);
            }
            // Plate colours come from the PlateColor enum. Each entry's EnumValue is cast back to
            // PlateColor in UpdateModel and is matched against plate.Color when editing.
            var plateEnum = EnumHelper.GetEnumContextList(typeof(PlateColor));
            foreach (var item in plateEnum)
            {
                _PlateColors.Add(item);
            }
            var gates = ParkGateServices.QueryByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in gates)
            {
                _ParkGates.Add(item);
            }

            //车位组列表
            //为空添加选项
            var carBitgroups = ParkGrantServices.QueryCarBitGroupByParkingId(ShareData.Parkinfo.PKID);
            // A blank group of size 1 is put at the head of the service list. The loop then adds
            // to the combo source only the groups whose CarBitName is non-empty.
            var carBitgroup = new ParkCarBitGroup();
            carBitgroup.CarBitName = "";
            carBitgroup.CarBitNum = 1;
            carBitgroups.Insert(0, carBitgroup);
            foreach (var item in carBitgroups)
            {               
                if (!item.CarBitName.IsEmpty())
                {
                    _CarBitGroups.Add(item);
                }
            }
          
            // Departments are added after the placeholder, so index 0 remains the no-department
            // entry.
            var baseDepts = BaseDeptServices.QueryDeptAll();
            foreach (var item in baseDepts)
            {
                _BaseDepts.Add(item);
            }
            // Index 0 is the placeholder department, added first with its DeptID unset. This gives
            // UpdateModel a department to read before the user picks one.
            cbdepts.SelectedIndex = 0;
        }
        /// <summary>
        /// Checks, in order, the phone, the seller and derate when auto derate is ticked, the plate
        /// number, the car model and the car type, and stops at the first gap with a warning. It
        /// then fills the grant through UpdateModel and checks the plate number. Next it saves the
        /// grant with its owner and plate, logs the operation, and saves the expansion record and
        /// the pending lot plates. Finally it closes with DialogResult true.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtPhone.Text.IsEmpty())
            {
                MessageHelper.Show("请填写电话", MessageType.Warning);
                return;
            }
            // IsChecked is a nullable bool; the cast requires the check box to be ticked or
            // unticked, not indeterminate.
            if ((bool)chkAutoDerate.IsChecked && (cbSeller.SelectedItem == null || cbDerate.SelectedItem == null))
            {
                MessageHelper.Show("请选择商家或者减免规则，减免规则使用按时全免", MessageType.Warning);
                return;
            }
            if (txtPlateNumber.Text.IsEmpty())
            {
                MessageHelper.Show("请输入车牌号码", MessageType.Warning);
                return;
            }
            if (cbCarmodel.SelectedItem == null)
            {
                MessageHelper.Show("请选择车型类型", MessageType.Warning);
                return;
            }
            if (cbCarType.SelectedItem == null)
            {
                MessageHelper.Show("请选择车类类型", MessageType.Warning);
                return;
            }
            // This is only an information box; saving continues after it is closed.
            if (_currParkCarBit != null)
            {
                System.Windows.MessageBox.Show("关联车位后，车辆有效期将根据车位信息同步", "提示");
            }
            if (_model != null)//修改
            {
                // UpdateModel must run before CheckPlateIsexits, which reads the plate number from
                // _EmployeePlate. Because _model is the caller's object, its changes remain even
                // if the save stops below.
                UpdateModel(_model);
                if (CheckPlateIsexits())
                {
                    return;
                }
                // The edit path calls the same ParkGrantServices.Add used for adding, passing the
                // existing owner, plate and grant IDs. A false result keeps the window open.
                if (!ParkGrantServices.Add(_BaseEmployee, _EmployeePlate, _model))
                {
                    MessageHelper.Show("修改授权失败", MessageType.Warning); return;
                }
                else
                {
                    //添加操作日志
                    OperateLogServices.AddOperateLog("车辆管理", "修改车辆", OperateType.Update, string.Format("修改车辆:{0},修改为:{1},有效期:{2}至{3},原车辆类型:{4},修改新类型:{5}", _EmployeePlate.PlateNo, _oldPlatenumber, _model.BeginDate.ToString("yyyy-MM-dd"), _model.EndDate.ToString("yyyy-MM-dd"), _oldCarType == null ? "" : _oldCarType.CarTypeName, (cbCarType.SelectedItem as ParkCarType).CarTypeName));
                    // These run only after the grant save has succeeded. SaveCarbitgrantList only
                    // logs its failures, so the dialog still closes with true.
                    UpdateParkPlateExpand(_EmployeePlate);
                    //保存管理的车位车牌          
                    SaveCarbitgrantList(_model);
                    this.DialogResult = true;
                }
            }
            else
            {//添加车辆
                ParkGrant model = new ParkGrant();
                // When adding, UpdateModel creates _BaseEmployee and _EmployeePlate here, and
                // CheckPlateIsexits depends on them.
                UpdateModel(model);
                if (CheckPlateIsexits())
                {
                    return;
                }
                if (!ParkGrantServices.Add(_BaseEmployee, _EmployeePlate, model))
                {
                    // Clearing the owner and plate makes the next Save click build them again with
                    // new GUIDs.
                    _BaseEmployee = null;
                    _EmployeePlate = null;
                    MessageHelper.Show("添加授权失败", MessageType.Warning);
                    return;
                }
                else
                {
                    // The log records the plate number, the begin and end dates as yyyy-MM-dd, and
                    // the chosen car type name.
                    OperateLogServices.AddOperateLog("车辆管理", "添加车辆", OperateType.新增, string.Format("添加车辆:{0},有效期:{1}至{2},车辆类型:{3}", _EmployeePlate.PlateNo, model.BeginDate.ToString("yyyy-MM-dd"), model.EndDate.ToString("yyyy-MM-dd"), (cbCarType.SelectedItem as ParkCarType).CarTypeName));
                    //添加扩展信息
                    UpdateParkPlateExpand(_EmployeePlate);
                    // From here on, the window holds the saved grant as its current one.
                    _model = model;
                    //保存管理的车位车牌          
                    SaveCarbitgrantList(model);
                    this.DialogResult = true;
                }
            }
        }
        /// <summary>
        /// 将可视化管理的车牌添加进入授权
        /// </summary>
        /// <param name="model"></param>
        private void SaveCarbitgrantList( ParkGrant model)
        {
            // Each pending entry, meaning an empty GID and a non-empty PlateNo, becomes a grant of
            // its own. Its owner, plate and grant objects are built from the main ones through
            // CloneUtil.Clone. Loaded entries already carry a GID and are skipped.
            foreach (var item in CarBitGrantList)
            {
                if (!item.GID.IsEmpty()) { continue; }
                if (item.PlateNo.IsEmpty()) { continue; }
                BaseEmployee _baseEmployee = new BaseEmployee();
                Common.Utilities.CloneUtil.Clone(_baseEmployee, _BaseEmployee);

                EmployeePlate _employeePlate = new EmployeePlate();
                Common.Utilities.CloneUtil.Clone(_employeePlate, _EmployeePlate);

                ParkGrant _parkGrant = new ParkGrant();
                Common.Utilities.CloneUtil.Clone(_parkGrant, model);
                // New GUIDs for all three records keep the copies from overwriting the main owner,
                // plate and grant. The links below then point the new plate at the new owner and
                // the new grant at the new plate.
                _baseEmployee.EmployeeID = Common.Utilities.GuidGenerator.GetGuidString();
                _employeePlate.PlateID = Common.Utilities.GuidGenerator.GetGuidString();
                _parkGrant.GID = Common.Utilities.GuidGenerator.GetGuidString();

                _employeePlate.EmployeeID = _baseEmployee.EmployeeID;
                _parkGrant.PlateID = _employeePlate.PlateID;
                _employeePlate.PlateNo = item.PlateNo;
              
                // The first failed save is logged and ends the loop. Entries before it stay saved,
                // and those after it are not tried.
                if (!ParkGrantServices.Add(_baseEmployee, _employeePlate, _parkGrant))
                {
                    LogerHelper.Loger.Error("添加管理车位车牌失败:" + item.PlateNo);
                    return;
                }
            }
        }
        /// <summary>
        /// 添加或修改扩展信息
        /// </summary>
        /// <param name="plate"></param>
        private void UpdateParkPlateExpand(EmployeePlate plate)
        {
            // Without a plate there is nothing to attach the details to, so nothing is written.
            if (plate == null) { return; }
            // With no loaded record, a new ParkPlateExpand is built from the controls and passed
            // to AddPlateExpand. Otherwise the loaded record is overwritten from the same controls
            // and passed to UpdatePlateExpand.
            if (_ParkPlateExpand == null)
            {
                ParkPlateExpand en = new ParkPlateExpand();
                en.PlateID = plate.PlateID;
                en.TrafficVolume = txtTrafficVolume.Text.ToDecimal();
                en.Deadweight = txtdeadweight.Text.ToDecimal();
                en.Enginenumber = txtEnginenumber.Text;
                en.VehicleiIDnumber = txtVehicleiIDnumber.Text;
                en.EmissionStage = cbEmissionStage.Text;
                en.DrivingPermit = txtDrivingPermit.Text;
                // The casts require the date pickers to hold a value and the check boxes to be
                // ticked or unticked, not null.
                en.RegTime = (DateTime)dtRegTime.Value;
                en.GoodsImagePath = txtGoodsimagePath.Text;
                en.GoodsName = txtGoodsName.Text;
                en.GreenRegNo = txtGreenRegNo.Text;
                en.CarlineName = txtCarLineName.Text;
                // SelectedIndex is stored as text, so having no selection stores "-1".
                en.FuelType = cbfuletype.SelectedIndex.ToString();
                en.IsHaveOBD = (bool)chkIsHaveOBD.IsChecked;
                en.IsInside = (bool)chkIsInside.IsChecked;
                en.ImagePath = txtimagePath.Text;

                en.SendUnit = txtSendUnit.Text;
                en.TakeUnit = txtTakeUnit.Text;
                en.TransUnit = txtTransUnit.Text;

                en.ECOCode = txtECOCode.Text;
                en.GoodsType = txtGoodsType.Text;
                en.MechanicalprotectionCode = txtMechanicalprotectionCode.Text;
                en.MechanicalType = txtMechanicalType.Text;
                en.AssignmentContent = txtAssignmentContent.Text;
                en.PlateRemark = txtPlateRemark.Text;
                // Stored as text in yyyy-MM-dd HH:mm:ss form, which LoadExpand reads back.
                en.ProduceDate = ((DateTime)dtProduceDate.Value).ToString("yyyy-MM-dd HH:mm:ss");

                en.PlatePath = txtPlatePath.Text;
                en.ECOCodePath = txtECOCodePath.Text;
                en.EnginePath = txtEnginePath.Text;
                en.DeviceImagePath = txtDevicePath.Text;

                // Paths in the text boxes are absolute. Removing the park image root and then one
                // leading backslash leaves a relative path: with root C:\Images, C:\Images\x\a.jpg
                // becomes \x\a.jpg and then x\a.jpg. Replace removes the root wherever it occurs
                // in the text.
                if (!en.ImagePath.IsEmpty())
                {
                    string path = en.ImagePath.Replace(ShareData.Parkinfo.ImagePath, "");
                    if (path.StartsWith("\\"))
                    {
                        path = path.Substring(1, path.Length - 1);
                    }
                    en.ImagePath = path;
                }
                if (!en.GoodsImagePath.IsEmpty())
                {
                    string path = en.GoodsImagePath.Replace(ShareData.Parkinfo.ImagePath, "");
                    if (path.StartsWith("\\"))
                    {
                        path = path.Substring(1, path.Length - 1);
                    }
                    en.GoodsImagePath = path;
                }

                if (!en.PlatePath.IsEmpty())
                {
                    string path = en.PlatePath.Replace(ShareData.Parkinfo.ImagePath, "");
                    if (path.StartsWith("\\"))
                    {
                        path = path.Substring(1, path.Length - 1);
                    }
                    en.PlatePath = path;
                }
                if (!en.ECOCodePath.IsEmpty())
                {
                    string path = en.ECOCodePath.Replace(ShareData.Parkinfo.ImagePath, "");
                    if (path.StartsWith("\\"))
                    {
                        path = path.Substring(1, path.Length - 1);
                    }
                    en.ECOCodePath = path;
                }
                if (!en.DeviceImagePath.IsEmpty())
                {
                    string path = en.DeviceImagePath.Replace(ShareData.Parkinfo.ImagePath, "");
                    if (path.StartsWith("\\"))
                    {
                        path = path.Substring(1, path.Length - 1);
                    }
                    en.DeviceImagePath = path;
                }
                // Inserts the new record; the loaded-record branch below calls UpdatePlateExpand
                // instead.
                EmployeePlateServices.AddPlateExpand(en);
            }
            else
            {
                // The loaded record is rebound to the plate passed in, then every field is taken
                // from the controls, so cleared boxes save as empty.
                _ParkPlateExpand.PlateID = plate.PlateID;
                _ParkPlateExpand.TrafficVolume = txtTrafficVolume.Text.ToDecimal();
                _ParkPlateExpand.Deadweight = txtdeadweight.Text.ToDecimal();
                _ParkPlateExpand.Enginenumber = txtEnginenumber.Text;
                _ParkPlateExpand.VehicleiIDnumber = txtVehicleiIDnumber.Text;
                _ParkPlateExpand.EmissionStage = cbEmissionStage.Text;
                _ParkPlateExpand.DrivingPermit = txtDrivingPermit.Text;
                _ParkPlateExpand.RegTime = (DateTime)dtRegTime.Value;
                _ParkPlateExpand.ImagePath = txtimagePath.Text;
                _ParkPlateExpand.GoodsImagePath = txtGoodsimagePath.Text;
                _ParkPlateExpand.GoodsName = txtGoodsName.Text;
                _ParkPlateExpand.GreenRegNo = txtGreenRegNo.Text;
                _ParkPlateExpand.CarlineName = txtCarLineName.Text;
                _ParkPlateExpand.FuelType = cbfuletype.SelectedIndex.ToString();
                _ParkPlateExpand.IsHaveOBD = (bool)chkIsHaveOBD.IsChecked;
                _ParkPlateExpand.IsInside = (bool)chkIsInside.IsChecked;
                _ParkPlateExpand.SendUnit = txtSendUnit.Text;
                _ParkPlateExpand.TakeUnit = txtTakeUnit.Text;
                _ParkPlateExpand.TransUnit = txtTransUnit.Text;

                _ParkPlateExpand.ECOCode = txtECOCode.Text;
                _ParkPlateExpand.GoodsType = txtGoodsType.Text;
                _ParkPlateExpand.MechanicalprotectionCode = txtMechanicalprotectionCode.Text;
                _ParkPlateExpand.MechanicalType = txtMechanicalType.Text;
                _ParkPlateExpand.AssignmentContent = txtAssignmentContent.Text;
                _ParkPlateExpand.PlateRemark = txtPlateRemark.Text;
                _ParkPlateExpand.ProduceDate = ((DateTime)dtProduceDate.Value).ToString("yyyy-MM-dd HH:mm:ss");

                _ParkPlateExpand.PlatePath = txtPlatePath.Text;
                _ParkPlateExpand.ECOCodePath = txtECOCodePath.Text;
                _ParkPlateExpand.EnginePath = txtEnginePath.Text;
                _ParkPlateExpand.DeviceImagePath = txtDevicePath.Text;

                // Applies the same root stripping as the insert branch to the loaded record's
                // paths before UpdatePlateExpand.
                if (!_ParkPlateExpand.GoodsImagePath.IsEmpty())
                {
                    string path = _ParkPlateExpand.GoodsImagePath.Replace(ShareData.Parkinfo.ImagePath, "");
                    if (path.StartsWith("\\"))
                    {
                        path = path.Substring(1, path.Length - 1);
                    }
                    _ParkPlateExpand.GoodsImagePath = path;
                }
                if (!_ParkPlateExpand.ImagePath.IsEmpty())
                {
                    string path = _ParkPlateExpand.ImagePath.Replace(ShareData.Parkinfo.ImagePath, "");
                    if (path.StartsWith("\\"))
                    {
                        path = path.Substring(1, path.Length - 1);
                    }
                    _ParkPlateExpand.ImagePath = path;
                }

                if (!_ParkPlateExpand.PlatePath.IsEmpty())
                {
                    string path = _ParkPlateExpand.PlatePath.Replace(ShareData.Parkinfo.ImagePath, "");
                    if (path.StartsWith("\\"))
                    {
                        path = path.Substring(1, path.Length - 1);
                    }
                    _ParkPlateExpand.PlatePath = path;
                }
                if (!_ParkPlateExpand.ECOCodePath.IsEmpty())
                {
                    string path = _ParkPlateExpand.ECOCodePath.Replace(ShareData.Parkinfo.ImagePath, "");
                    if (path.StartsWith("\\"))
                    {
                        path = path.Substring(1, path.Length - 1);
                    }
                    _ParkPlateExpand.ECOCodePath = path;
                }
                if (!_ParkPlateExpand.DeviceImagePath.IsEmpty())
                {
                    string path = _ParkPlateExpand.DeviceImagePath.Replace(ShareData.Parkinfo.ImagePath, "");
                    if (path.StartsWith("\\"))
                    {
                        path = path.Substring(1, path.Length - 1);
                    }
                    _ParkPlateExpand.DeviceImagePath = path;
                }
                EmployeePlateServices.UpdatePlateExpand(_ParkPlateExpand);
            }
        }
        /// <summary>
        ///  检查车牌是否存在
        /// </summary>
        /// <returns>true存在，false不存在</returns>
        private bool CheckPlateIsexits()
        {
            // Returns true, after a warning, when the plate number in _EmployeePlate belongs to a
            // different plate record that has grants in this park. A different record without
            // grants is deleted and false is returned, which frees the number for this plate. No
            // match, or a match on the same PlateID, returns false.
            string msg = "";
            var _plate = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(_EmployeePlate.PlateNo, ref msg);
            if (_plate != null)
            {
                // Comparing IDs lets an edit keep its own plate number without that number
                // counting as a duplicate.
                if (_EmployeePlate.PlateID != _plate.PlateID)
                {
                    var grants = ParkGrantServices.GetParkGrantByPlateNumberID(ShareData.Parkinfo.PKID, _plate.PlateID, out msg);
                    if (grants != null && grants.Count > 0)
                    {
                        MessageHelper.Show("该车牌已经存在，无法继续添加", MessageType.Warning);
                        return true;
                    }
                    //否则删除，因为该车牌为无效车牌

                    EmployeePlateServices.Delete(_plate.PlateID);
                }
            }
            return false;
        }
        /// <summary>
        /// 更新界面参数到模型
        /// </summary>
        private void UpdateModel(ParkGrant model)
        {
            // Copies the form into model, _BaseEmployee and _EmployeePlate. btnSave_Click's checks
            // on car type, car model, seller and derate keep the casts below from hitting null. A
            // linked car bit stores its RecordID; without one, CarbitID is cleared, which is how
            // btnDeleteCarbit_Click's removal reaches the saved grant.
            if (_currParkCarBit != null)
            {
                model.CarbitID = _currParkCarBit.RecordID;
            }
            else
            {
                model.CarbitID = "";
            }
            BaseDept selectDept = cbdepts.SelectedItem as BaseDept;
            // BeginDate is reset to midnight today on every save, including edits; EndDate comes
            // from the picker.
            model.EndDate = (DateTime)dtNewdateEnd.Value;
            model.BeginDate = DateTime.Now.Date;
            model.PKID = ShareData.Parkinfo.PKID;

            // selectDept must not be null; LoadData selects the placeholder department so there is
            // always one at first.
            model.DeptID = selectDept.DeptID;

            ParkCarType carType = cbCarType.SelectedItem as ParkCarType;
            model.CarTypeID = carType.CarTypeID;
            model.CarModelID = (cbCarmodel.SelectedItem as ParkCarModel).CarModelID;
            model.UserDisplay = txtInOutTooltip.Text;
            //计时车
            if (carType.BaseTypeID == BaseCarType.Temporary)
            {
                // Only temporary, time-billed types keep a lot name and count from the form. Other
                // types get an empty lot and a count of 1.
                model.PKLot = cbPklot.Text;
                model.PKLotNum = txtPklotNum.Text.ToInt();
            }
            else
            {
                model.PKLot = "";
                model.PKLotNum = 1;
            }

            // When adding, the owner is created here with a new GUID, the registration time set to
            // now and the park's VID. When editing, the loaded owner is updated in place.
            if (_BaseEmployee == null)
            {
                _BaseEmployee = new BaseEmployee();
                _BaseEmployee.EmployeeID = GuidGenerator.GetGuidString();
                _BaseEmployee.RegTime = DateTime.Now;
                _BaseEmployee.VID = ShareData.Parkinfo.VID;
            }
            _BaseEmployee.FamilyAddr = txtAddress.Text;
            _BaseEmployee.CertifNo = txtAuthID.Text;
            _BaseEmployee.MobilePhone = txtPhone.Text;
            _BaseEmployee.Remark = txtRemark.Text;
            _BaseEmployee.EmployeeName = txtUserName.Text;
            _BaseEmployee.DeptID = selectDept.DeptID;
            _BaseEmployee.FaceImagePath = txtFaceimagePath.Text;

            // The stored face path is made relative to the park image root, using the same
            // stripping as UpdateParkPlateExpand.
            if (!_BaseEmployee.FaceImagePath.IsEmpty())
            {
                string path = _BaseEmployee.FaceImagePath.Replace(ShareData.Parkinfo.ImagePath, "");
                if (path.StartsWith("\\"))
                {
                    path = path.Substring(1, path.Length - 1);
                }
                _BaseEmployee.FaceImagePath = path;
            }

            // A new plate gets its own GUID and is then linked to the owner through EmployeeID, so
            // this must follow the owner block above.
            if (_EmployeePlate == null)
            {
                _EmployeePlate = new EmployeePlate();
                _EmployeePlate.PlateID = GuidGenerator.GetGuidString();
            }
            _EmployeePlate.EmployeeID = _BaseEmployee.EmployeeID;
            _EmployeePlate.CarColor = txtCarColor.Text;
            _EmployeePlate.PlateNo = txtPlateNumber.Text;
            _EmployeePlate.Color = (PlateColor)(cbPlateColor.SelectedItem as EnumContext).EnumValue;
            // Gates and areas are cleared first, so an unticked box, or a type other than
            // temporary or month, saves no gate limits.
            model.AreaIDS = "";
            model.GateID = "";
            //模型= 临时车，还是月租车
            if ((bool)chkSetGateAuth.IsChecked && (carType.BaseTypeID == BaseCarType.Temporary || carType.BaseTypeID == BaseCarType.Month))
            {
                // Ticked gate IDs are joined with a trailing comma, so g1 and g3 give "g1,g3,".
                // The constructor's split with RemoveEmptyEntries reads this back.
                string gateids = "";
                foreach (var item in _ParkGates)
                {
                    if (item.IsChecked)
                    {
                        gateids += item.GateID + ",";
                    }
                }
                if (gateids == ",")
                {
                    gateids = string.Empty;
                }
                model.GateID = gateids;
                model.AreaIDS = "";
            }
            //优惠规则
            model.UseSameSellerCharge = (bool)chkAutoDerate.IsChecked;

            // With auto derate on, the seller and derate come from the combos, which btnSave_Click
            // has checked are selected. With it off, both IDs are cleared.
            if (model.UseSameSellerCharge)
            {
                model.SellerID = (cbSeller.SelectedItem as ParkSeller).SellerID;
                model.DerateID = (cbDerate.SelectedItem as ParkDerate).DerateID;
            }
            else
            {
                model.SellerID = "";
                model.DerateID = "";
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void chkSetGateAuth_Checked(object sender, RoutedEventArgs e)
        {
            // The gate list is shown only while the box is ticked, and UpdateModel reads the gate
            // ticks only in that state.
            spGatepurview.Visibility = Visibility.Visible;
        }

        private void chkSetGateAuth_Unchecked(object sender, RoutedEventArgs e)
        {
            spGatepurview.Visibility = Visibility.Collapsed;
        }

        private void CbPklot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking a group copies its size into the count box. Text that matches no item leaves
            // SelectedItem null and the count unchanged.
            var selecteditem = cbPklot.SelectedItem as ParkCarBitGroup;
            if (selecteditem != null)
            {
                txtPklotNum.Text = selecteditem.CarBitNum.ToString();
            }
        }

        private void CbCarType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection changes nothing.
            var type = cbCarType.SelectedItem as ParkCarType;
            if (type == null) return;
            // Temporary types show the lot and gate panels. When such a type has ChangeAmount
            // false, the end date is forced to now and the picker is disabled. Month types show
            // only the gate panel, and any other base type hides both panels.
            if (type.BaseTypeID == BaseCarType.Temporary)
            {
                //判断能否改有效期
                if (!type.ChangeAmount)
                {
                    dtNewdateEnd.Value = DateTime.Now;
                    dtNewdateEnd.ToolTip = "禁止修改有效期";
                    dtNewdateEnd.IsEnabled = false;
                }
                else
                {
                    dtNewdateEnd.ToolTip = "";
                    dtNewdateEnd.IsEnabled = true;
                }
                //以时间计费
                this.spPklot.Visibility = Visibility.Visible;//显示车位
                this.spSetGatepruview.Visibility = Visibility.Visible;
            }
            else if (type.BaseTypeID == BaseCarType.Month)
            {//包月车
                this.spPklot.Visibility = Visibility.Collapsed;//隐藏车位
                this.spSetGatepruview.Visibility = Visibility.Visible;
            }
            else
            {
                this.spPklot.Visibility = Visibility.Collapsed;//隐藏车位
                this.spSetGatepruview.Visibility = Visibility.Collapsed;
            }
            // RegbookType decides whether the device information tab is shown.
            if (type.RegbookType)
            {//登记证
                tiDeviceInfo.Visibility = Visibility.Visible;
            }
            else
            {
                tiDeviceInfo.Visibility = Visibility.Collapsed;
            }

        }

        private void CbPklot_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Reloads the lot plate list for the text now in the lot box, so each change of that
            // text queries the service again.
            LoadCarbitLot(cbPklot.Text);
        }

        private void btnChooseExpandImage_Click(object sender, RoutedEventArgs e)
        {
            // Copies the chosen jpg into a named subfolder of the park image root, under a
            // yyyyMMddHHmmss file name. Two picks within the same second therefore overwrite each
            // other, because File.Copy is called with overwrite true. The text box gets the
            // absolute path of the copy, which UpdateParkPlateExpand makes relative on save, while
            // the preview is loaded from the original file.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "jpg图片文件 (*.jpg)|*.jpg";
            if (dialog.ShowDialog() == true)
            {
                if (string.IsNullOrEmpty(dialog.FileName)) return;
                try
                {
                    //复制一份文件到图片目录下          
                    string imgPath = Path.Combine(ShareData.Parkinfo.ImagePath, "行驶证");
                    // The folder is created on first use; Directory.CreateDirectory also creates
                    // any missing parent folders.
                    if (!Directory.Exists(imgPath))
                    {
                        Directory.CreateDirectory(imgPath);
                    }
                    string pathname = Path.Combine(ShareData.Parkinfo.ImagePath, "行驶证", DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                    File.Copy(dialog.FileName, pathname, true);
                    txtimagePath.Text = pathname;
                    //显示大图
                    var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(dialog.FileName, 0);
                    imageLogo.Source = image;
                }
                catch (Exception ex) { LogerHelper.Loger.Error("btnChooseExpandImage_Click", ex); }
            }
        }

        private void chkAutoDerate_Checked(object sender, RoutedEventArgs e)
        {
            spSeller.Visibility = Visibility.Visible;
        }

        private void chkAutoDerate_Unchecked(object sender, RoutedEventArgs e)
        {
            spSeller.Visibility = Visibility.Collapsed;
        }

        private void cbSeller_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Derates is cleared before the null check, so losing the seller selection also
            // empties the derate list.
            Derates.Clear();
            if (cbSeller == null || cbSeller.SelectedItem == null) return;
            //查询该商家对应的优惠
            string SellerId = (cbSeller.SelectedItem as ParkSeller).SellerID;
            // Only derates of the time-period type are offered.
            var pds = ParkDerateServices.QueryBySellerID(SellerId);
            foreach (var item in pds)
            {
                if (item.DerateType == DerateType.时段减免)
                {
                    Derates.Add(item);
                }
            }
            // When adding, the first derate is selected. When editing, the derate saved on the
            // grant is selected, and it stays unselected if it is no longer offered.
            if (Derates.Count > 0)
            {
                if (_model == null)
                {
                    cbDerate.SelectedIndex = 0;
                }
                else
                {
                    cbDerate.SelectedItem = Derates.Find(c => c.DerateID == _model.DerateID);
                }
            }
        }

        private void btnChoosegoodImage_Click(object sender, RoutedEventArgs e)
        {
            // Same copy-and-preview steps as btnChooseExpandImage_Click, into the goods list
            // folder, filling txtGoodsimagePath and imagegoodsLogo.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "jpg图片文件 (*.jpg)|*.jpg";
            if (dialog.ShowDialog() == true)
            {
                if (string.IsNullOrEmpty(dialog.FileName)) return;
                try
                {
                    //复制一份文件到图片目录下        
                    string imgPath = Path.Combine(ShareData.Parkinfo.ImagePath, "随车清单");
                    if (!Directory.Exists(imgPath))
                    {
                        Directory.CreateDirectory(imgPath);
                    }
                    string pathname = Path.Combine(ShareData.Parkinfo.ImagePath, "随车清单", DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                    File.Copy(dialog.FileName, pathname, true);
                    txtGoodsimagePath.Text = pathname;
                    //显示大图
                    var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(dialog.FileName, 0);
                    imagegoodsLogo.Source = image;
                }
                catch (Exception ex) { LogerHelper.Loger.Error("btnChoosegoodImage_Click", ex); }
            }
        }

        private void btnChooseFaceImage_Click(object sender, RoutedEventArgs e)
        {
            // Same copy-and-preview steps into the face photo folder. This path is stripped to a
            // relative one by UpdateModel rather than by UpdateParkPlateExpand.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "jpg图片文件 (*.jpg)|*.jpg";
            if (dialog.ShowDialog() == true)
            {
                if (string.IsNullOrEmpty(dialog.FileName)) return;
                try
                {
                    //复制一份文件到图片目录下        
                    string imgPath = Path.Combine(ShareData.Parkinfo.ImagePath, "人脸照片");
                    if (!Directory.Exists(imgPath))
                    {
                        Directory.CreateDirectory(imgPath);
                    }
                    string pathname = Path.Combine(ShareData.Parkinfo.ImagePath, "人脸照片", DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                    File.Copy(dialog.FileName, pathname, true);
                    txtFaceimagePath.Text = pathname;
                    //显示大图
                    var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(dialog.FileName, 0);
                    imageface.Source = image;
                }
                catch (Exception ex) { LogerHelper.Loger.Error("btnChooseFaceImage_Click", ex); }
            }
        }

        private void btnChoosePlatePath_Click(object sender, RoutedEventArgs e)
        {
            // Same copy-and-preview steps into the plate image folder, filling txtPlatePath and
            // imagePlatePathLogo.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "jpg图片文件 (*.jpg)|*.jpg";
            if (dialog.ShowDialog() == true)
            {
                if (string.IsNullOrEmpty(dialog.FileName)) return;
                try
                {
                    //复制一份文件到图片目录下        
                    string imgPath = Path.Combine(ShareData.Parkinfo.ImagePath, "车牌号码图片");
                    if (!Directory.Exists(imgPath))
                    {
                        Directory.CreateDirectory(imgPath);
                    }
                    string pathname = Path.Combine(ShareData.Parkinfo.ImagePath, "车牌号码图片", DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                    File.Copy(dialog.FileName, pathname, true);
                    txtPlatePath.Text = pathname;
                    //显示大图
                    var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(dialog.FileName, 0);
                    imagePlatePathLogo.Source = image;
                }
                catch (Exception ex) { LogerHelper.Loger.Error("btnChoosePlatePath_Click", ex); }
            }
        }

        private void btnChooseDevicePath_Click(object sender, RoutedEventArgs e)
        {
            // Same copy-and-preview steps into the machinery device folder, filling txtDevicePath
            // and imageDevicePathLogo.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "jpg图片文件 (*.jpg)|*.jpg";
            if (dialog.ShowDialog() == true)
            {
                if (string.IsNullOrEmpty(dialog.FileName)) return;
                try
                {
                    //复制一份文件到图片目录下         
                    string imgPath = Path.Combine(ShareData.Parkinfo.ImagePath, "非道路机械设备图片");
                    if (!Directory.Exists(imgPath))
                    {
                        Directory.CreateDirectory(imgPath);
                    }
                    string pathname = Path.Combine(ShareData.Parkinfo.ImagePath, "非道路机械设备图片", DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                    File.Copy(dialog.FileName, pathname, true);
                    txtDevicePath.Text = pathname;
                    //显示大图
                    var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(dialog.FileName, 0);
                    imageDevicePathLogo.Source = image;
                }
                catch (Exception ex) { LogerHelper.Loger.Error("btnChooseDevicePath_Click", ex); }
            }
        }

        private void btnChooseECOCodePath_Click(object sender, RoutedEventArgs e)
        {
            // Same copy-and-preview steps into the environmental registration folder, filling
            // txtECOCodePath and imageECOCodePathLogo.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "jpg图片文件 (*.jpg)|*.jpg";
            if (dialog.ShowDialog() == true)
            {
                if (string.IsNullOrEmpty(dialog.FileName)) return;
                try
                {
                    //复制一份文件到图片目录下       
                    string imgPath = Path.Combine(ShareData.Parkinfo.ImagePath, "环保登记截图");
                    if (!Directory.Exists(imgPath))
                    {
                        Directory.CreateDirectory(imgPath);
                    }
                    string pathname = Path.Combine(ShareData.Parkinfo.ImagePath, "环保登记截图", DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                    File.Copy(dialog.FileName, pathname, true);
                    txtECOCodePath.Text = pathname;
                    //显示大图
                    var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(dialog.FileName, 0);
                    imageECOCodePathLogo.Source = image;
                }
                catch (Exception ex) { LogerHelper.Loger.Error("btnChooseDevicePath_Click", ex); }
            }
        }

        private void btnChooseEnginePath_Click(object sender, RoutedEventArgs e)
        {
            // Same copy-and-preview steps into the engine nameplate folder, filling txtEnginePath
            // and imageEnginePathLogo.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "jpg图片文件 (*.jpg)|*.jpg";
            if (dialog.ShowDialog() == true)
            {
                if (string.IsNullOrEmpty(dialog.FileName)) return;
                try
                {
                    //复制一份文件到图片目录下         
                    string imgPath = Path.Combine(ShareData.Parkinfo.ImagePath, "发动机铭牌");
                    if (!Directory.Exists(imgPath))
                    {
                        Directory.CreateDirectory(imgPath);
                    }
                    string pathname = Path.Combine(ShareData.Parkinfo.ImagePath, "发动机铭牌", DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                    File.Copy(dialog.FileName, pathname, true);
                    txtEnginePath.Text = pathname;
                    //显示大图
                    var image = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(dialog.FileName, 0);
                    imageEnginePathLogo.Source = image;
                }
                catch (Exception ex) { LogerHelper.Loger.Error("btnChooseDevicePath_Click", ex); }
            }
        }
        /// <summary>
        /// 选择车位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChooseCarbit_Click(object sender, RoutedEventArgs e)
        {
            // When the selection dialog returns true, the first car bit in its list becomes the
            // linked bit. The lot fields are then locked and filled as in the constructor, with
            // the group's name and size, or with the bit's own number and 1 when it has no group.
            var win = new CarBitSelectWin(true, true);
            win.Owner = ShareData.MainWindow;           
            if (win.ShowDialog().Value)
            {
                
                // Index 0 requires the dialog's list to hold at least one entry whenever it
                // returns true.
                _currParkCarBit = win._CurrParkCarBitList[0];              
                lbbelongCarbit.Text = _currParkCarBit.CarBitNo;

                // The lot combo is unbound and disabled, so the lot can change only by choosing
                // another car bit. Setting Text afterwards shows the bit's lot without needing a
                // list item.
                cbPklot.ItemsSource = null;
                cbPklot.SelectedItem = null;
                cbPklot.IsEnabled = false;
                cbPklot.Text = "";
                txtPklotNum.IsEnabled = false;
                if (!_currParkCarBit.GroupID.IsEmpty())
                {
                    var g = ParkGrantServices.GetParkCarBitGroupByRecordID(_currParkCarBit.GroupID);
                    if (g != null)
                    {
                        cbPklot.Text = g.CarBitName;
                        txtPklotNum.Text = g.CarBitNum.ToString();//车位数量
                    }
                }
                else
                {
                    cbPklot.Text = _currParkCarBit.CarBitNo;
                    txtPklotNum.Text = "1";//车位数量
                }
            }
        }

        private void btnDeleteCarbit_Click(object sender, RoutedEventArgs e)
        {
            // The lot fields stay locked and filled after removal; CarbitID is cleared on save.
            _currParkCarBit = null;
            lbbelongCarbit.Text = "";
        }
        /// <summary>
        /// 获取车牌号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddCarbitCar_Click(object sender, RoutedEventArgs e)
        {
            // Asks for a plate number and queues it as a pending lot plate. Nothing is granted
            // until Save, where SaveCarbitgrantList adds it.
            var win = new AddPlateWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                //自己不能添自己
                if (_EmployeePlate != null && _EmployeePlate.PlateNo == win.Platenumber)
                {
                    MessageHelper.Show("不能与当前车牌相同", MessageType.Warning); return;
                }

                string msg = "";
                // Follows the same rule as CheckPlateIsexits: an existing plate with grants in
                // this park blocks the number. A plate without grants is deleted right away,
                // before Save is pressed.
                var item = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(win.Platenumber, ref msg);
                if (item != null)
                {//判断该车牌归属的车主是否有授权
                    var grants = ParkGrantServices.GetParkGrantByPlateNumberID(ShareData.Parkinfo.PKID, item.PlateID, out msg);
                    if (grants != null && grants.Count > 0)
                    {
                        MessageHelper.Show("该车牌已经存在，无法继续添加", MessageType.Warning);
                        return;
                    }
                    //否则删除，因为该车牌为无效车牌                    
                    EmployeePlateServices.Delete(item.PlateID);
                }
                // The pending grant carries only PlateNo. Its empty GID marks it for
                // SaveCarbitgrantList, which builds its other fields from the main grant.
                var model = new ParkGrant();
                model.PlateNo = win.Platenumber;
                CarBitGrantList.Add(model);
            }
        }
    }
}
