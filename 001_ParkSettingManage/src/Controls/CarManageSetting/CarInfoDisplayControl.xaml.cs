/*
 * Lists the vehicle grants (plate authorizations) of the current parking lot in a paged grid. The
 * list can be filtered by department, car type, car model, status, free-text fields, an end date
 * and a chosen parking bit. Dialogs started from the list add, edit, delete, renew, top up, stop
 * or re-enable a grant. Each Loaded event refills the combo-box lookup lists, and LoadData uses
 * those lists to turn type and model IDs into names, so LoadBaseData must run before any query.
 * GetQueryCondition turns the filter controls and _currParkCarBit into one condition object,
 * shared by the paged grid, the full export and both ledger exports. Selecting a row fills an
 * entry-status side panel and decides which action buttons are shown, while a background thread
 * fetches an online renewal address and shows it as a QR code.
 */
using Common.Core;
using Common.Entities;
using Common.Entities.Condition;
using Common.Entities.Parking;
using Common.Services;
using Common.Services.Park;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using Microsoft.Win32;
using ParkSetting.Common;
using ParkSettingManage.Controls.BaseInfoSetting;
using ParkSettingManage.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// CarInfoDisplayControl.xaml 的交互逻辑
    /// </summary>
    public partial class CarInfoDisplayControl : UserControl
    {
        /// <summary>
        /// Rows shown in the grid for the current page only. LoadData clears and refills this list
        /// on every query, and btnExport_Click writes exactly these rows, so the page export never
        /// holds more than one page.
        /// </summary>
        private ObservableCollection<ParkGrantView> _ParkGrantViews = new ObservableCollection<ParkGrantView>();
        /// <summary>
        /// Car types of this lot, used by the type filter combo and for name and base-type lookup
        /// in LoadData, DgModels_LoadingRow and the exports. Index 0 is an "all" placeholder that
        /// has only a name.
        /// </summary>
        private ObservableCollection<ParkCarType> _ParkCarTypes = new ObservableCollection<ParkCarType>();
        private ObservableCollection<ParkCarModel> _ParkCarModels = new ObservableCollection<ParkCarModel>();
        private ObservableCollection<BaseDept> _BaseDepts = new ObservableCollection<BaseDept>();
        /// <summary>
        /// Status filter labels. GetQueryCondition sends the selected index rather than the text,
        /// so the order in which LoadBaseData adds these labels is part of the query.
        /// </summary>
        private ObservableCollection<string> _Statulists = new ObservableCollection<string>();
        /// <summary>
        /// Makes only the first Loaded event query the grid. Later Loaded events still refill the
        /// lookup lists and restart the QR fetch, but they keep the rows already shown.
        /// </summary>
        private bool IsLoadData = false;
        /// <summary>
        /// Parking bit chosen through btnChooseCarbit_Click. While it is set, every query from
        /// GetQueryCondition is narrowed to its RecordID, until btnDeleteCarbit_Click sets it back
        /// to null.
        /// </summary>
        private ParkCarBit _currParkCarBit = null;

        /// <summary>
        /// Binds each combo box and the grid to its collection once. From then on, Clear and Add on
        /// those collections update the controls without rebinding. The end-date picker starts at
        /// the current time but only filters once it is checked, and loading waits for the Loaded
        /// event.
        /// </summary>
        public CarInfoDisplayControl()
        {
            this.InitializeComponent();
            cbStatus.ItemsSource = _Statulists;
            cbCarModel.ItemsSource = _ParkCarModels;
            cbCarType.ItemsSource = _ParkCarTypes;
            cbdepts.ItemsSource = _BaseDepts;
            dgModels.ItemsSource = _ParkGrantViews;
            dtEndTime.Value = DateTime.Now;
            this.Loaded += CarInfoManageControl_Loaded;
            // A page change re-runs LoadData, which reads the pager's new CurrentPage and
            // PageSize.
            myDataPager.OnPageChanged += MyDataPager_OnPageChanged;
            this.InitLan();
        }

        /// <summary>
        /// Replaces label texts and grid column headers with the current language's strings,
        /// passing the XAML text as the default value. For any language other than CN it also hides
        /// the state, department, grant-time and fee columns, the department filter, the right-hand
        /// panel, the ledger export button and the extended search area.
        /// </summary>
        private void InitLan()
        {
            this.lbaddress.Text = LanguagerManager.GetLngValue("ln_ctr_address", lbaddress.Text);
            this.lbcarmodelname.Text = LanguagerManager.GetLngValue("ln_ctr_carmodelname", lbcarmodelname.Text);
            this.lbcartypename.Text = LanguagerManager.GetLngValue("ln_ctr_cartypename", lbcartypename.Text);
            this.lbpklot.Text = LanguagerManager.GetLngValue("ln_ctr_Carbitname", lbpklot.Text);
            this.lbplatenumber.Text = LanguagerManager.GetLngValue("ln_ctr_Platenumber", lbplatenumber.Text);
            this.lbstatus.Text = LanguagerManager.GetLngValue("ln_ctr_Status", lbstatus.Text);
            this.lbusername.Text = LanguagerManager.GetLngValue("ln_ctr_username", lbusername.Text);

            this.dcBalance.Header = LanguagerManager.GetLngValue("ln_ctr_Balance", dcBalance.Header.ToString());
            this.dcBegindate.Header = LanguagerManager.GetLngValue("ln_ctr_strattime", dcBegindate.Header.ToString());
            this.dcEndDate.Header = LanguagerManager.GetLngValue("ln_ctr_endtime", dcEndDate.Header.ToString());
            this.dcCarModelName.Header = LanguagerManager.GetLngValue("ln_ctr_carmodelname", dcCarModelName.Header.ToString());
            this.dcCartypename.Header = LanguagerManager.GetLngValue("ln_ctr_cartypename", dcCartypename.Header.ToString());
            this.dcEmployeeName.Header = LanguagerManager.GetLngValue("ln_ctr_EmployeeName", dcEmployeeName.Header.ToString());
            this.dcFamilyAddr.Header = LanguagerManager.GetLngValue("ln_ctr_FamilyAddr", dcFamilyAddr.Header.ToString());
            this.dcMobilePhone.Header = LanguagerManager.GetLngValue("ln_ctr_MobilePhone", dcMobilePhone.Header.ToString());
            this.dcPklot.Header = LanguagerManager.GetLngValue("ln_ctr_carbitnum", dcPklot.Header.ToString());
            this.dcPlatenumber.Header = LanguagerManager.GetLngValue("ln_ctr_Platenumber", dcPlatenumber.Header.ToString());
            this.dcRemark.Header = LanguagerManager.GetLngValue("ln_ctr_remark", dcRemark.Header.ToString());
            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                this.dcState.Visibility = Visibility.Collapsed;
                this.dcDeptName.Visibility = Visibility.Collapsed;
                this.dcGrantTime.Visibility = Visibility.Collapsed;
                this.spdept.Visibility = Visibility.Collapsed;
                this.clChargefee.Visibility = Visibility.Collapsed;
                this.gdRightContent.Visibility = Visibility.Collapsed;
                this.btnExportRegBook.Visibility = Visibility.Collapsed;
                this.spCarSearchEx.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Order matters here: LoadBaseData fills the type and model lists that LoadData uses to
        /// resolve names, so it runs before the first query. SetPayImage starts its own thread and
        /// returns at once, so the network calls for the QR code do not hold up the grid.
        /// </summary>
        private void CarInfoManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.SetPayImage();
            //绑定车辆类型
            this.LoadBaseData();
            if (!IsLoadData)
            {
                IsLoadData = true;
                this.LoadData();
            }
        }
        /// <summary>
        /// 加载基础数据
        /// </summary>
        private void LoadBaseData()
        {
            // All four lookup lists are cleared before refilling, so repeated Loaded events do not
            // duplicate entries in the combo boxes.
            _ParkCarTypes.Clear();
            _ParkCarModels.Clear();
            _BaseDepts.Clear();
            _Statulists.Clear();
            // The placeholders are added first so that index 0 means "all". They are built with
            // only a name, so their ID properties keep their default values, and those defaults
            // are what GetQueryCondition sends when "all" is selected.
            this._ParkCarTypes.Add(new ParkCarType() { CarTypeName = LanguagerManager.GetLngValue("ln_ctr_all", "全部") });
            this._ParkCarModels.Add(new ParkCarModel() { CarModelName = LanguagerManager.GetLngValue("ln_ctr_all", "全部") });
            this._BaseDepts.Add(new BaseDept() { DeptName = LanguagerManager.GetLngValue("ln_ctr_all", "全部") });
            _Statulists.Add(LanguagerManager.GetLngValue("ln_ctr_all", "全部"));
            // These positions become condition.State: 0 all, 1 normal, 2 deactivated, 3 expired, 4
            // not expired. Inserting or reordering labels changes what each status choice asks the
            // service for.
            _Statulists.Add(LanguagerManager.GetLngValue("ln_ctr_normal", "授权状态正常"));
            _Statulists.Add(LanguagerManager.GetLngValue("ln_ctr_deactivate", "授权状态停用"));
            _Statulists.Add(LanguagerManager.GetLngValue("ln_ctr_expire", "过期车辆"));
            _Statulists.Add(LanguagerManager.GetLngValue("ln_ctr_effective", "未过期车辆"));
            // Types and models are queried for the current parking lot only, while departments
            // come from QueryDeptAll with no lot filter.
            List<ParkCarType> CartypeList = ParkCarTypeServices.QueryParkCarTypeByParkingId(ShareData.Parkinfo.PKID);
            foreach (var Cartype in CartypeList)
            {
                this._ParkCarTypes.Add(Cartype);
            }
            List<ParkCarModel> CarModelList = ParkCarModelServices.QueryByParkingId(ShareData.Parkinfo.PKID);
            foreach (var Carmodel in CarModelList)
            {
                this._ParkCarModels.Add(Carmodel);
            }
            //绑定部门
            List<BaseDept> baseDepts = BaseDeptServices.QueryDeptAll();
            foreach (var dept in baseDepts)
            {
                this._BaseDepts.Add(dept);
            }
            // Selecting index 0 picks the "all" placeholders. GetQueryCondition reads DeptID
            // straight from the selected department, so a department must be selected before any
            // query runs.
            cbdepts.SelectedIndex = 0;
            cbCarModel.SelectedIndex = 0;
            cbCarType.SelectedIndex = 0;
            cbStatus.SelectedIndex = 0;
        }
        private void MyDataPager_OnPageChanged(object sender, EventArgs e)
        {
            this.LoadData();
        }
        /// <summary>
        /// 加载车辆信息
        /// </summary>
        private void LoadData()
        {
            // The grid is cleared first so it shows only the requested page. A single QueryPage
            // call then returns that page together with the total match count.
            this._ParkGrantViews.Clear();
            //绑定
            int totalcount = 0;
            // The pager supplies page size and page number. totalcount comes back by ref and
            // drives the pager's page count.
            var data = ParkGrantServices.QueryPage(GetQueryCondition(), myDataPager.PageSize, myDataPager.CurrentPage, ref totalcount);
            myDataPager.RecordCount = totalcount;
            foreach (var item in data)
            {
                // Names are resolved from the cached lists filled in LoadBaseData instead of extra
                // service calls. When an ID is not in a list, the row keeps whatever name the
                // service returned.
                var model = this._ParkCarModels.Find(c => c.CarModelID == item.CarModelID);
                if (model != null)
                {
                    item.CarModelName = model.CarModelName;
                }
                var type = this._ParkCarTypes.Find(c => c.CarTypeID == item.CarTypeID);
                if (type != null)
                {
                    item.CarTypeName = type.CarTypeName;
                    // The base type is copied onto the row so that InitPlateNoEnterState can
                    // decide its gate-display rule without reloading the car type.
                    item.BaseCarType = type.BaseTypeID;
                }
                // Dates are formatted to day precision for display, and the state enum is shown
                // through its description text.
                item.StrState = item.State.GetDescription();
                item.StrBeginDate = item.BeginDate.ToString("yyyy-MM-dd");
                item.StrEndDate = item.EndDate.ToString("yyyy-MM-dd");
                item.StrGrantTime = item.GrantTime.ToString("yyyy-MM-dd");
                // Rows bound to a parking bit get one extra service call each to fetch the bit
                // number. Rows without a bit, or whose bit is not found, leave CarBitNo as
                // returned.
                if(!item.CarbitID.IsEmpty())
                {
                    var carbit = ParkGrantServices.GetParkCarBitByRecordID(item.CarbitID);
                    if(carbit!=null)
                    {
                        item.CarBitNo = carbit.CarBitNo;
                    }
                }

                // Grant time is masked with dashes for any grant whose state is not Normal, so the
                // grid shows a grant time only for active grants.
                if (item.State != ParkGrantState.Normal)
                {
                    item.StrGrantTime = "----------";
                }

                // Only monthly types show validity dates, and every other known type gets dashes.
                // If the type was not found in the cached list, the real dates stay visible.
                if (type != null && type.BaseTypeID != BaseCarType.Month)
                {
                    item.StrBeginDate = "----------";
                    item.StrEndDate = "----------";
                }
                this._ParkGrantViews.Add(item);
            }
        }
        /// <summary>
        /// Search re-queries with the current filters but keeps the pager's current page rather
        /// than returning to the first one.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }
        /// <summary>
        /// Builds the shared query condition from the filter controls, trimming every text field.
        /// regbooktype stays -1 for the grid and the full export, while the two ledger exports pass
        /// 0 and 1 to pick their record kind.
        /// </summary>
        private ParkGrantCondition GetQueryCondition(int regbooktype = -1)
        {
            BaseDept dept = this.cbdepts.SelectedItem as BaseDept;
            ParkGrantCondition condition = new ParkGrantCondition();
            condition.ParkingId = ShareData.Parkinfo.PKID;
            condition.DeptID = dept.DeptID;
            condition.EmployeeNameOrMoblie = this.txtUserName.Text.Trim();
            condition.PlateNumber =this.txtPlateNumber.Text.Trim();
            // When the "all" placeholder is selected, its default ID is what goes into the
            // condition.
            if (this.cbCarType.SelectedItem != null)
            {
                condition.CarTypeId = (this.cbCarType.SelectedItem as ParkCarType).CarTypeID;
            }
            if (this.cbCarModel.SelectedItem != null)
            {
                condition.CarModelId = (this.cbCarModel.SelectedItem as ParkCarModel).CarModelID;
            }
            condition.HomeAddress = this.txtAddress.Text.Trim();
            // The status combo's index, not its text, becomes State; LoadBaseData fixes the
            // meaning of each index.
            condition.State = this.cbStatus.SelectedIndex;
            condition.ParkingLot = this.txtPklot.Text.Trim();
            condition.RegbookType = regbooktype;
            // When the picker is checked, only its date part is sent, so a value of 15:30 on some
            // day becomes midnight of that day. An unchecked picker sends null.
            if (this.dtEndTime.Checked)
            {
                condition.LimitStart = this.dtEndTime.Value.Value.Date;
            }
            else
            {
                condition.LimitStart = null;
            }
            // The parking-bit filter is added only while a bit is chosen. Otherwise CarBitID keeps
            // the condition object's default.
            if(this._currParkCarBit!=null)
            {
                condition.CarBitID = this._currParkCarBit.RecordID;
            }
            return condition;
        }
        #region 车辆信息编辑
        /// <summary>
        /// 修改车辆信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // Each action here starts by checking its own permission code for the logged-in user,
            // and stops with a message if the check fails.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020402"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error);
                return;
            }
            ParkGrantView selectview = this.dgModels.SelectedItem as ParkGrantView;
            if (selectview == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请先选中要操作的项"), MessageType.Error);
                return;
            }
            // The grid row is a view object, so the full grant is fetched again by GID and the
            // edit window gets the stored record.
            ParkGrant grant = ParkGrantServices.QueryByGrantId(selectview.GID);
            CarInfoEditWin window = new CarInfoEditWin(grant);
            window.Owner = ShareData.MainWindow;
            // The grid reloads only when the dialog returns true. A false result leaves the shown
            // rows untouched.
            var ds = window.ShowDialog().Value;
            if (ds)
            {
                this.LoadData();
            }
        }
        /// <summary>
        /// 增加车辆信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020401"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error);
                return;
            }
            // Opens the same window used for editing, but with no grant, for adding a new one.
            CarInfoEditWin window = new CarInfoEditWin(null);
            window.Owner = ShareData.MainWindow;
            var ds = window.ShowDialog().Value;
            if (ds)
            {
                this.LoadData();
            }
        }
        /// <summary>
        /// 删除车辆信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020404"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error);
                return;
            }
            // Delete works on every selected row, unlike the renew, top-up, stop and enable
            // actions, which accept a single row.
            if (this.dgModels.SelectedItems == null || this.dgModels.SelectedItems.Count <= 0)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请先选中要操作的项"), MessageType.Error);
                return;
            }
            // A multi-row selection gets its own confirmation text, and nothing is deleted unless
            // the answer is Yes.
            if (this.dgModels.SelectedItems.Count > 1)
            {
                if (MessageHelper.MessageYesNo(ShareData.MainWindow, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "你选中了多条车辆信息，确定要删除吗？")) != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            else
            {
                if (MessageHelper.MessageYesNo(ShareData.MainWindow, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定删除选中的车辆信息吗？")) != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            try
            {
                string msg = "";
                // Each selected grant is cancelled on its own. A false result adds the plate to
                // msg and the loop moves on, so one failed row does not stop the rest, and only
                // successful cancellations are written to the operation log.
                foreach (var item in this.dgModels.SelectedItems)
                {
                    var grant = item as ParkGrantView;

                    var result = ParkGrantServices.CancelParkGrant(grant.GID);

                    if (!result)
                    {
                        msg += "" + grant.PlateNo + "删除失败;";
                        continue;
                    }
                    else
                    {
                        OperateLogServices.AddOperateLog("车辆管理", "删除车辆", OperateType.Delete, $"车辆:{grant.PlateNo},车辆类型:{grant.CarTypeName}");
                    }
                }
                // When any row failed, the collected failure list is shown and the grid is not
                // reloaded. The reload happens only when every row succeeded.
                if (!msg.IsEmpty())
                {
                    MessageHelper.Show(msg, MessageType.Error);
                }
                else
                {
                    MessageHelper.Show("删除车辆信息成功", MessageType.Error);
                    this.LoadData();
                }
            }
            catch (Exception ex)
            {
                // An exception from any row ends the loop. Grants cancelled before it stay
                // cancelled, the grid is not reloaded, and the exception is recorded through
                // ExceptionsServices.
                ExceptionsServices.AddExceptions(ex, "删除车辆信息失败");
                MessageHelper.Show("删除车辆信息失败", MessageType.Error);
            }
        }
        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }
        #endregion

        #region 续期
        /// <summary>
        /// Renews one monthly grant. The car type is fetched from the service rather than the
        /// cached list, and its Amount is passed to the renewal window.
        /// </summary>
        private void btnCharge_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020403"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error);
                return;
            }
            // The multi-select check comes before SelectedItem is read, because SelectedItem alone
            // would pick only one of several selected rows.
            if (this.dgModels.SelectedItems != null && this.dgModels.SelectedItems.Count > 1)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "一次只能操作一个车辆"), MessageType.Error);
                return;
            }
            ParkGrantView selectview = this.dgModels.SelectedItem as ParkGrantView;
            if (selectview == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要续期的车辆信息"), MessageType.Error);
                return;
            }
            ParkCarType carType = ParkCarTypeServices.QueryParkCarTypeByRecordId(selectview.CarTypeID);
            if (carType == null)
            {
                MessageHelper.Show("找不到该车辆的基础类型", MessageType.Error);
                return;
            }
            // Non-monthly types are rejected here, even though the button is already hidden for
            // them by DgModels_SelectionChanged.
            if (carType.BaseTypeID != BaseCarType.Month)
            {
                MessageHelper.Show("该车辆不需要续期", MessageType.Error);
                return;
            }
            MonthChargeWin window = new MonthChargeWin(selectview, carType.Amount);
            window.Owner = ShareData.MainWindow;
            var ds = window.ShowDialog().Value;
            if (ds)
            {
                this.LoadData();
            }
        }
        /// <summary>
        /// Keeps the action buttons in step with the selection. A multi-row selection, an empty
        /// selection or an unknown type hides all five. A monthly type shows renew plus either stop
        /// (Normal state) or enable (any other state), and a stored-value type shows only top-up.
        /// </summary>
        private void DgModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.dgModels.SelectedItems != null && this.dgModels.SelectedItems.Count > 1)
            {
                this.btnCharge.Visibility = this.btnValueCharge.Visibility = this.btnStop.Visibility = this.btnPause.Visibility = this.btnPlay.Visibility = Visibility.Collapsed;
                return;
            }
            ParkGrantView selectview = this.dgModels.SelectedItem as ParkGrantView;
            if(selectview==null)
            {
                this.btnCharge.Visibility = this.btnValueCharge.Visibility = this.btnStop.Visibility = this.btnPause.Visibility = this.btnPlay.Visibility = Visibility.Collapsed;
                return;
            }
            // The entry panel refreshes before the type lookup, so it updates even when the
            // buttons are hidden afterwards.
            this.InitPlateNoEnterState(selectview);
            ParkCarType carType = ParkCarTypeServices.QueryParkCarTypeByRecordId(selectview.CarTypeID);
            if (carType == null)
            {
                this.btnCharge.Visibility = this.btnValueCharge.Visibility = this.btnStop.Visibility = this.btnPause.Visibility = this.btnPlay.Visibility = Visibility.Collapsed;
                return;
            }
            if (carType.BaseTypeID == BaseCarType.Month)
            {
                this.btnCharge.Visibility = Visibility.Visible;
                this.btnValueCharge.Visibility = Visibility.Collapsed;
                if (selectview.State == ParkGrantState.Normal)
                {
                    this.btnPlay.Visibility = Visibility.Collapsed;
                    this.btnStop.Visibility = Visibility.Visible;
                }
                else
                {
                    this.btnStop.Visibility = Visibility.Collapsed;
                    this.btnPause.Visibility = Visibility.Collapsed;
                    this.btnPlay.Visibility = Visibility.Visible;
                }
            }
            else if (carType.BaseTypeID == BaseCarType.Value)
            {
                this.btnValueCharge.Visibility = Visibility.Visible;
                this.btnCharge.Visibility = Visibility.Collapsed;
                this.btnStop.Visibility = this.btnPause.Visibility = this.btnPlay.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.btnCharge.Visibility = this.btnValueCharge.Visibility = this.btnStop.Visibility = this.btnPause.Visibility = this.btnPlay.Visibility = Visibility.Collapsed;
                return;
            }
        }
        /// <summary>
        /// Fills the side panel for one grant in stages: default texts first, then gate rights,
        /// then the open entry record, then an open second entry inside it. Each lookup that finds
        /// nothing returns early, leaving the later fields at their defaults.
        /// </summary>
        private void InitPlateNoEnterState(ParkGrantView grant)
        {
            var plateNo = grant.PlateNo;
            this.txtisExit.Text = "未入场";
            this.txtEnterTime.Text = "未入场";
            this.txtEnterGate.Text = "未入场";
            //二次入场设置
            this.txtNestisExit.Text = "未入场";
            this.txtNestEnterTime.Text = "未入场";
            this.txtNestEnterGate.Text = "未入场";
            this.txtGateNames.Text = "未设置";
            // Without a plate number neither the gate rights nor the entry records can be looked
            // up, so the defaults stay.
            if (plateNo.IsEmpty())
            {
                return;
            }
            // Only monthly and stored-value grants carry gate rights, and an empty GateID means
            // every gate is allowed.
            if (grant.BaseCarType == BaseCarType.Month || grant.BaseCarType == BaseCarType.Value)
            {
                if (grant.GateID.IsEmpty())
                {
                    this.txtGateNames.Text = "全部通道";
                }
                else
                {
                    List<string> gatenames = new List<string>();
                    foreach (var val in ShareData.Gates.Values)
                    {
                        // GateID is one string matched with Contains against each known gate, so
                        // several gates can be listed in it. Names appear in the order of
                        // ShareData.Gates, not in the order they appear in the string.
                        if (grant.GateID.Contains(val.GateID))
                        {
                            gatenames.Add(val.GateName);
                        }
                    }
                    this.txtGateNames.Text = gatenames.Join(",");
                }
            }
            else
            {
                this.txtGateNames.Text = "该车类不需要设置通道权限";
            }
            string errmsg = "";
            // Looks for an entry in the current lot that has no exit yet for this plate. Only a
            // null result is tested, so whatever errmsg holds, null means the car is shown as not
            // entered.
            var iorecrod = ParkIORecordServices.GetNoExitIORecordByPlateNumber(ShareData.Parkinfo.PKID, plateNo, out errmsg);
            if (iorecrod == null)
            {
                return;
            }
            this.txtisExit.Text = "已经入场";
            this.txtEnterTime.Text = iorecrod.EntranceTime.ToString("yyyy-MM-dd HH:mm:ss");
            // An entry gate that is no longer in ShareData.Gates shows as an empty name instead of
            // the default text.
            var enterGate = ShareData.Gates.Values.ToList().Find(g => g.GateID == iorecrod.EntranceGateID);
            if (enterGate == null)
            {
                this.txtEnterGate.Text = "";
            }
            else
            {
                this.txtEnterGate.Text = enterGate.GateName;
            }

            // Second entry: the timeseries records of the open IO record are fetched, and the
            // first one still marked not exited is shown.
            var nestList = ParkTimeseriesServices.GetAllTimeseriesesByIORecordID(ShareData.Parkinfo.PKID, iorecrod.RecordID, ref errmsg);
            if (nestList == null)
            {
                return;
            }
            var nest = nestList.Find(c => c.IsExit == false);
            if (nest == null)
            {
                return;
            }
            this.txtNestisExit.Text = "已经入场";
            this.txtNestEnterTime.Text = nest.EnterTime.ToString("yyyy-MM-dd HH:mm:ss");
            var nestenterGate = ShareData.Gates.Values.ToList().Find(g => g.GateID == nest.EnterGateID);
            if (nestenterGate == null)
            {
                this.txtNestEnterGate.Text = "";
            }
            else
            {
                this.txtNestEnterGate.Text = nestenterGate.GateName;
            }
        }
        /// <summary>
        /// Top-up mirrors renewal but accepts only stored-value types. It checks the same
        /// permission code as btnCharge_Click, and the window gets the grid row without a price.
        /// </summary>
        private void btnValueCharge_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020403"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error);
                return;
            }
            if (this.dgModels.SelectedItems != null && this.dgModels.SelectedItems.Count > 1)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "一次只能操作一个车辆"), MessageType.Error);
                return;
            }
            ParkGrantView selectview = this.dgModels.SelectedItem as ParkGrantView;
            if (selectview == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要充值的车辆信息"), MessageType.Error);
                return;
            }
            ParkCarType carType = ParkCarTypeServices.QueryParkCarTypeByRecordId(selectview.CarTypeID);
            if (carType == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "找不到该车辆的基础类型"), MessageType.Error);
                return;
            }
            if (carType.BaseTypeID != BaseCarType.Value)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "该车辆不支持充值"), MessageType.Error);
                return;
            }
            ValueCarChargeWin window = new ValueCarChargeWin(selectview);
            window.Owner = ShareData.MainWindow;
            var ds = window.ShowDialog().Value;
            if (ds)
            {
                this.LoadData();
            }
        }

        #endregion

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports only the current page's rows already in _ParkGrantViews, with their display
            // strings. Keys are row property names and values are the column headings.
            Dictionary<string, string> dicHead = new Dictionary<string, string>();
            dicHead.Add("PlateNo", "车牌号");
            dicHead.Add("EmployeeName", "车主姓名");
            dicHead.Add("MobilePhone", "车主电话");
            dicHead.Add("CarTypeName", "车类类型");
            dicHead.Add("CarModelName", "车型类型");
            dicHead.Add("StrState", "状态");
            dicHead.Add("StrBeginDate", "有效开始日期");
            dicHead.Add("StrEndDate", "有效结束日期");
            dicHead.Add("PKLot", "车位组");
            dicHead.Add("PKLotNum", "车位数量");
            dicHead.Add("Balance", "余额");
            dicHead.Add("CertifNo", "证件号码");
            dicHead.Add("FamilyAddr", "家庭地址");
            var tittle = dicHead.ToList();
            // The file name is today's date followed by the sheet title.
            ExcelHelperEx.ExportToExcel(this._ParkGrantViews.ToList(), tittle, $"{DateTime.Now.ToString("yyyy-MM-dd")}车辆信息" );            
        }
        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // Import runs in its own window, and the grid reloads only when that window returns
            // true.
            CarImportWin window = new CarImportWin();
            window.Owner = ShareData.MainWindow;
            var ds = window.ShowDialog().Value;
            if (ds)
            {
                this.LoadData();
            }
        }
        private void btnPause_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Stops one monthly grant by GID after a Yes confirmation, then reloads the grid on
        /// success. A false result or an exception both leave the grid as it is, and the exception
        /// is also recorded.
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020407"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error);
                return;
            }
            if (this.dgModels.SelectedItems != null && this.dgModels.SelectedItems.Count > 1)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "一次只能操作一个车辆"), MessageType.Error);
                return;
            }
            ParkGrantView selectview = this.dgModels.SelectedItem as ParkGrantView;
            if (selectview == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要恢复的车辆信息"), MessageType.Error);
                return;
            }
            ParkCarType carType = ParkCarTypeServices.QueryParkCarTypeByRecordId(selectview.CarTypeID);
            if (carType == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "找不到该车辆的基础类型"), MessageType.Error);
                return;
            }
            if (carType.BaseTypeID != BaseCarType.Month)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "该车辆不支持停用"), MessageType.Error);
                return;
            }
            var dify = MessageHelper.MessageYesNo(ShareData.MainWindow, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定停用选中的车辆信息吗？"));
            if (dify != MessageBoxResult.Yes)
                return;
            try
            {
                bool rs = ParkGrantServices.CarStopUse(selectview.GID);
                if (!rs)
                {
                    MessageBox.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "停用车辆信息失败"));
                }
                else
                {
                    MessageBox.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "停用车辆信息成功"));
                    this.LoadData();
                }
            }
            catch (Exception ex)
            {
                ExceptionsServices.AddExceptions(ex, LanguagerManager.GetLngValue("ln_ctr_operationfailed", "停用车辆信息失败"));
                MessageBox.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "停用车辆信息失败"), "系统提示");
            }
        }
        /// <summary>
        /// Re-enabling mirrors Stop with its own permission code, but it asks for no confirmation
        /// and has no try block, so an exception from the service propagates out of this handler.
        /// </summary>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020408"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error);
                return;
            }
            if (this.dgModels.SelectedItems != null && this.dgModels.SelectedItems.Count > 1)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "一次只能操作一个车辆"), MessageType.Error);
                return;
            }
            ParkGrantView selectview = this.dgModels.SelectedItem as ParkGrantView;
            if (selectview == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要恢复的车辆信息"), MessageType.Error);
                return;
            }
            ParkCarType carType = ParkCarTypeServices.QueryParkCarTypeByRecordId(selectview.CarTypeID);
            if (carType == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "找不到该车辆的基础类型"), MessageType.Error);
                return;
            }
            if (carType.BaseTypeID != BaseCarType.Month)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "该车辆不需要启用"), MessageType.Error);
                return;
            }
            bool result = ParkGrantServices.CarAgainEnabledUse(selectview.GID);
            if (!result)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "恢复车辆信息失败"), MessageType.Error);
                return;
            }
            else
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationsuccess", "恢复车辆信息成功"), MessageType.Error);
                this.LoadData();
            }
        }
        /// <summary>
        /// 下载导入模板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownImport_Click(object sender, RoutedEventArgs e)
        {
            // Copies the template file in the application's base folder to the path the user
            // picks. If that template file is absent, ReadAllBytes throws.
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.FileName = "车辆导入模板.xls";
            if (fileDialog.ShowDialog().Value)
            {
                var bytes = System.IO.File.ReadAllBytes(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "//导入模板//车辆导入模板.xls");
                System.IO.File.WriteAllBytes(fileDialog.FileName, bytes);
                MessageBox.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "下载模板成功!"));
            }
        }
        /// <summary>
        /// 批量续期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnListCharge_Click(object sender, RoutedEventArgs e)
        {
            // Bulk renewal: only one selected row is required, and car types are not checked here.
            // The confirmation warns that bulk renewal posts nothing to the accounts.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020409"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error);
                return;
            }
            if (this.dgModels.SelectedItem == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要操作的车辆"), MessageType.Error);
                return;
            }
            Dictionary<string, string> grant_cars = new Dictionary<string, string>();
            if (MessageHelper.MessageYesNo(ShareData.MainWindow, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "批量续期将不会入账，此操作可能造成财务对账问题，请慎重操作。确认批量续期吗？"), "系统提示") != MessageBoxResult.Yes)
                return;
            // Collects GID to CarbitID for every selected row. Keying by GID means a grant that
            // appears twice is passed to MonthListChargeWin once.
            foreach (var changeitem in this.dgModels.SelectedItems)
            {
                ParkGrantView changeview = changeitem as ParkGrantView;
                if (!grant_cars.ContainsKey(changeview.GID))
                {
                    grant_cars.Add(changeview.GID, changeview.CarbitID);
                }
            }
            MonthListChargeWin win = new MonthListChargeWin(grant_cars);
            var ds_charge = win.ShowDialog().Value;
            if (ds_charge)
            {
                this.LoadData();
            }
        }
        private void DgModels_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-click goes through the Modify handler, so it gets the same permission and
            // selection checks as the button.
            btnModify_Click(null, null);
        }

        /// <summary>
        /// Colours each row as the grid creates it. Non-normal grants are gray. Monthly grants are
        /// orange once EndDate has passed, yellow when fewer than 30 days remain and white
        /// otherwise, and every other type is white. For example, an EndDate 10 days ahead gives
        /// TotalDays 10, which is below 30, so the row is yellow.
        /// </summary>
        private void DgModels_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            ParkGrantView report = e.Row.DataContext as ParkGrantView;
            if (report == null)
                return;
            if (report.State != ParkGrantState.Normal)
            {
                e.Row.Foreground = System.Windows.Media.Brushes.Gray;
                return;
            }
            // The type comes from the cached list, so a type missing from it falls through to
            // white.
            var type = this._ParkCarTypes.Find(c => c.CarTypeID == report.CarTypeID);
            if (type != null && type.BaseTypeID == BaseCarType.Month)
            {
                if (report.EndDate < DateTime.Now)
                {
                    e.Row.Foreground = System.Windows.Media.Brushes.Orange;
                }
                else if ((report.EndDate - DateTime.Now).TotalDays < 30)
                {
                    e.Row.Foreground = System.Windows.Media.Brushes.Yellow;
                }
                else
                {
                    e.Row.Foreground = System.Windows.Media.Brushes.White;
                }
            }
            else
            {
                e.Row.Foreground = System.Windows.Media.Brushes.White;
            }

        }

        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            // Unlike btnExport_Click, this re-runs the query as one page of int.MaxValue rows to
            // export every match, and adds department and remark columns. Names and date masking
            // follow LoadData, but grant time and bit number are not filled.
            ObservableCollection<ParkGrantView> _lstview = new ObservableCollection<ParkGrantView>();
            int totalcount = 0;
            // One page as large as any count, so every row matching the current filter comes back.
            var data = ParkGrantServices.QueryPage(GetQueryCondition(), int.MaxValue, 1, ref totalcount);
            foreach (var item in data)
            {
                var model = this._ParkCarModels.Find(c => c.CarModelID == item.CarModelID);
                if (model != null)
                {
                    item.CarModelName = model.CarModelName;
                }
                var type = this._ParkCarTypes.Find(c => c.CarTypeID == item.CarTypeID);
                if (type != null)
                {
                    item.CarTypeName = type.CarTypeName;
                }
                item.StrState = item.State.GetDescription();
                item.StrBeginDate = item.BeginDate.ToString("yyyy-MM-dd");
                item.StrEndDate = item.EndDate.ToString("yyyy-MM-dd");
                if (type != null && type.BaseTypeID != BaseCarType.Month)
                {
                    item.StrBeginDate = "----------";
                    item.StrEndDate = "----------";
                }
                _lstview.Add(item);
            }

            Dictionary<string, string> dicHead = new Dictionary<string, string>();
            dicHead.Add("PlateNo", "车牌号");
            dicHead.Add("EmployeeName", "车主姓名");
            dicHead.Add("MobilePhone", "车主电话");
            dicHead.Add("DeptName", "部门");
            dicHead.Add("CarTypeName", "车类类型");
            dicHead.Add("CarModelName", "车型类型");
            dicHead.Add("StrState", "状态");
            dicHead.Add("StrBeginDate", "有效开始日期");
            dicHead.Add("StrEndDate", "有效结束日期");
            dicHead.Add("PKLot", "车位组");
            dicHead.Add("PKLotNum", "车位数量");
            dicHead.Add("Balance", "余额");
            dicHead.Add("FamilyAddr", "家庭地址");
            dicHead.Add("CertifNo", "证件号码");
            dicHead.Add("Remark", "备注");
            var tittle = dicHead.ToList();
            ExcelHelperEx.ExportToExcel(_lstview.ToList(), tittle, $"{DateTime.Now.ToString("yyyy-MM-dd")}车辆信息");            
        }
        /// <summary>
        /// 车辆通道信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModifyGate_Click(object sender, RoutedEventArgs e)
        {
            // Opens the gate-editing window; the grid is not reloaded afterwards.
            CarModifyGateWin win = new CarModifyGateWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }
        #region 二维码扫描
        private void SetPayImage()
        {
            // The QR fetch runs on a background thread so its HTTP calls, the first with a 30000
            // timeout, do not block the UI. Marking the thread as background lets the process exit
            // while it is still running.
            Thread thread = new Thread(DoSetPayImage);
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// Any error ends the method silently and leaves the QR panel as it was. The bitmap
        /// conversion and the animation are posted through the Dispatcher, because imgPayUrl and
        /// spOnlineMonthPay belong to the UI thread.
        /// </summary>
        private void DoSetPayImage()
        {
            string errorMsg = "";
            string qrUrl = this.GetSetPayUrl(out errorMsg);
            if (!errorMsg.IsEmpty())
            {
                return;
            }
            //获取二维码图片
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var image = GenerateQRCodeServices.GenerateQRCode(qrUrl, 344);
                imgPayUrl.Source = this.BitmapToBitmapImage(image as Bitmap);
                // Reveals the pay panel by animating its height from 0 to 360 over half a second.
                var p1 = new DoubleAnimation();
                p1.From = 0.0;
                p1.To = 360.0;
                p1.Duration = TimeSpan.FromSeconds(0.5);
                spOnlineMonthPay.BeginAnimation(Border.HeightProperty, p1);
            }));
        }
        /// <summary>
        /// Makes two network calls: a GET of the platform dictionary that returns the base address
        /// in datas, then a POST asking whether this lot supports online pay. With base address D
        /// and lot ID P, success returns D/qrl/scan_renewal_pid=P. Every other path returns an
        /// empty string with errorMsg set, and an exception's message is stored in errorMsg.
        /// </summary>
        private string GetSetPayUrl(out string errorMsg)
        {
            try
            {
                errorMsg = "";
                var resultCode = HttpHelper.Get(ShareData.Parkinfo.PlatformIP + "/apiBaseVillage/getdic?key=1", 30000);
                GetUrlInfo tb = JsonHelper.GetJson<GetUrlInfo>(resultCode);
                if (tb == null)
                {
                    errorMsg = "获取支付配置地址失败";
                    return "";
                }
                var result = HttpHelper.Post(tb.datas + "/SystemApi/CheckSupportOnlinePay?pid=" + ShareData.Parkinfo.PKID);
                var json = JsonHelper.GetJson<PayStatus>(result);
                if(!json.result)
                {
                    errorMsg = "此车场不支持在线支付";
                    return "";
                }
                // The code check runs after the support request, so the POST to datas is made even
                // when the code is not "1000".
                if (tb.code != "1000")
                {
                    errorMsg = "获取支付配置地址失败:" + tb.code;
                    return "";
                }
                else
                {
                    return string.Format("{0}/qrl/scan_renewal_pid={1}", tb.datas, ShareData.Parkinfo.PKID);
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
            }
            return "";
        }
        /// <summary>
        /// Converts a GDI+ bitmap to a WPF image by saving it as PNG in memory. OnLoad caching
        /// reads the whole stream during EndInit, so the stream can be disposed on return, and
        /// Freeze makes the image usable from other threads.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = ms;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }


        private void btnCharge_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void BtnCharge_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void HidePayImage()
        {
            // Collapses the pay panel by animating its width from 390 to 0 over half a second,
            // posted to the UI thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var p1 = new DoubleAnimation();
                p1.From = 390.0;
                p1.To = 0;
                p1.Duration = TimeSpan.FromSeconds(0.5);
                spOnlineMonthPay.BeginAnimation(Border.WidthProperty, p1);
            }));
        }
        /// <summary>
        /// Saves the QR image currently shown, always through a JPEG encoder whatever extension is
        /// chosen. The cast needs imgPayUrl.Source to be a BitmapImage, which holds only after
        /// DoSetPayImage has set it.
        /// </summary>
        private void btnDownloadQRCode_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "jpg文件(*.jpg)|*.jpg|png文件(*.png)|*.png";
            fileDialog.FileName = "月卡续费二维码";
            if (fileDialog.ShowDialog().Value)
            {
                var encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create((System.Windows.Media.Imaging.BitmapImage)imgPayUrl.Source));
                System.IO.FileStream fs = new FileStream(fileDialog.FileName, FileMode.Create);
                encoder.Save(fs);
                fs.Close();
            }
        }
        #endregion

        /// <summary>
        /// Handles the per-row button inside the grid: the row comes from the button's DataContext,
        /// not from the grid selection. The custom-validity window opens only for monthly types
        /// whose ChangeAmount is true, and a type that cannot be found returns with no message.
        /// </summary>
        private void btnChargeFee_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020403"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error);
                return;
            }
            Button button = sender as Button;
            ParkGrantView view = button.DataContext as ParkGrantView;
            if (view == null)
            {
                return;
            }
            ParkCarType cartype = ParkCarTypeServices.QueryParkCarTypeByRecordId(view.CarTypeID);
            if (cartype == null)
            {
                return;
            }
            if (cartype.BaseTypeID != BaseCarType.Month)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "非月租车，无法自定义有效期。"), MessageType.Error);
                return;
            }
            if (!cartype.ChangeAmount)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "该车类不允许自定义有效期"), MessageType.Error);
                return;
            }
            MonthCustomizeLimitWin win = new MonthCustomizeLimitWin(view);
            win.Owner = ShareData.MainWindow;
            bool? flag = win.ShowDialog().Value;
            bool flag2 = flag.Value;
            if (flag2)
            {
                LoadData();
            }
        }
        /// <summary>
        /// 汽车运输台账信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportRegBook_Click(object sender, RoutedEventArgs e)
        {
            // Vehicle-transport ledger: regbooktype 0 selects its rows, and every match is
            // exported. Each row makes one plate-expansion query. Rows without an expansion record
            // are still exported, with only plate number and type filled.
            ObservableCollection<ParkGrantView> _lstview = new ObservableCollection<ParkGrantView>();
            int totalcount = 0;
            var data = ParkGrantServices.QueryPage(GetQueryCondition(0), int.MaxValue, 1, ref totalcount);
            foreach (var item in data)
            {
                var type = this._ParkCarTypes.Find(c => c.CarTypeID == item.CarTypeID);
                if (type != null)
                {
                    item.CarTypeName = type.CarTypeName;
                }
                ParkPlateExpand plateexpand = EmployeePlateServices.QueryPlateExpand(item.PlateID);
                if (plateexpand != null)
                {
                    // Plate colour comes from the grant row itself, but it is set only when an
                    // expansion record exists.
                    item.StrColor = item.Color.GetDescription();
                    item.StrRegTime = plateexpand.RegTime.ToString("yyyy-MM-dd");
                    item.VehicleiIDnumber = plateexpand.VehicleiIDnumber;
                    item.Enginenumber = plateexpand.Enginenumber;
                    item.EmissionStage = plateexpand.EmissionStage;
                    item.CarlineName = plateexpand.CarlineName;
                    // Fuel codes 0 to 13 map to fixed labels; any other value leaves StrFuelType
                    // unset. The machinery export repeats this mapping, so a change must be made
                    // in both places.
                    switch (plateexpand.FuelType.ToInt())
                    {
                        case 0:
                            item.StrFuelType = "汽油";
                            break;
                        case 1:
                            item.StrFuelType = "柴油";
                            break;
                        case 2:
                            item.StrFuelType = "电";
                            break;
                        case 3:
                            item.StrFuelType = "混合油";
                            break;
                        case 4:
                            item.StrFuelType = "天然气";
                            break;
                        case 5:
                            item.StrFuelType = "液化石油气";
                            break;
                        case 6:
                            item.StrFuelType = "甲醇";
                            break;
                        case 7:
                            item.StrFuelType = "乙醇";
                            break;
                        case 8:
                            item.StrFuelType = "太阳能";
                            break;
                        case 9:
                            item.StrFuelType = "混合动力";
                            break;
                        case 10:
                            item.StrFuelType = "氢";
                            break;
                        case 11:
                            item.StrFuelType = "生物燃料";
                            break;
                        case 12:
                            item.StrFuelType = "无";
                            break;
                        case 13:
                            item.StrFuelType = "其它";
                            break;
                        default:
                            break;
                    }
                }
                _lstview.Add(item);
            }

            Dictionary<string, string> dicHead = new Dictionary<string, string>();
            dicHead.Add("PlateNo", "车牌号");
            dicHead.Add("StrColor", "车牌颜色");
            dicHead.Add("CarTypeName", "车辆类型");
            dicHead.Add("StrRegTime", "注册日期");
            dicHead.Add("VehicleiIDnumber", "车辆识别代号（VIN）");
            dicHead.Add("Enginenumber", "发动机号码");
            dicHead.Add("StrFuelType", "燃油类型");
            dicHead.Add("EmissionStage", "排放阶段");
            dicHead.Add("CarlineName", "车队名称");
            var tittle = dicHead.ToList();
            ExcelHelperEx.ExportToExcel(_lstview.ToList(), tittle, $"{DateTime.Now.ToString("yyyy-MM-dd")}汽车运输台账信息表");
        }
        /// <summary>
        /// 非道路机械台账信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportDeciceRegBook_Click(object sender, RoutedEventArgs e)
        {
            // Non-road machinery ledger: regbooktype 1 selects its rows. Besides the transport
            // fields it fills machine details and four image paths, and the export is told which
            // properties hold picture paths.
            ObservableCollection<ParkGrantView> _lstview = new ObservableCollection<ParkGrantView>();
            int totalcount = 0;
            var data = ParkGrantServices.QueryPage(GetQueryCondition(1), int.MaxValue, 1, ref totalcount);
            foreach (var item in data)
            {
                var type = this._ParkCarTypes.Find(c => c.CarTypeID == item.CarTypeID);
                if (type != null)
                {
                    item.CarTypeName = type.CarTypeName;
                }
                ParkPlateExpand plateexpand = EmployeePlateServices.QueryPlateExpand(item.PlateID);
                if (plateexpand != null)
                {
                    item.StrColor = item.Color.GetDescription();
                    item.StrRegTime = plateexpand.RegTime.ToString("yyyy-MM-dd");
                    item.VehicleiIDnumber = plateexpand.VehicleiIDnumber;
                    item.Enginenumber = plateexpand.Enginenumber;
                    item.EmissionStage = plateexpand.EmissionStage;
                    item.CarlineName = plateexpand.CarlineName;

                    item.AssignmentContent = plateexpand.AssignmentContent;
                    item.MechanicalprotectionCode = plateexpand.MechanicalprotectionCode;
                    item.MechanicalType = plateexpand.MechanicalType;
                    // Production date is shown as year and month only, after ToDateTime converts
                    // the stored value.
                    item.StrProduceDate = plateexpand.ProduceDate.ToDateTime().ToString("yyyy-MM");
                    item.ECOCode = plateexpand.ECOCode;
                    item.GreenRegNo = plateexpand.GreenRegNo;
                    // Each stored path is joined to the lot's image folder. If a stored path is
                    // already rooted, Path.Combine returns that stored path alone.
                    item.PlatePath = Path.Combine(ShareData.Parkinfo.ImagePath, plateexpand.PlatePath);
                    item.ECOCodePath = Path.Combine(ShareData.Parkinfo.ImagePath, plateexpand.ECOCodePath);
                    item.DeviceImagePath = Path.Combine(ShareData.Parkinfo.ImagePath, plateexpand.DeviceImagePath);
                    item.EnginePath = Path.Combine(ShareData.Parkinfo.ImagePath, plateexpand.EnginePath);

                    switch (plateexpand.FuelType.ToInt())
                    {
                        case 0:
                            item.StrFuelType = "汽油";
                            break;
                        case 1:
                            item.StrFuelType = "柴油";
                            break;
                        case 2:
                            item.StrFuelType = "电";
                            break;
                        case 3:
                            item.StrFuelType = "混合油";
                            break;
                        case 4:
                            item.StrFuelType = "天然气";
                            break;
                        case 5:
                            item.StrFuelType = "液化石油气";
                            break;
                        case 6:
                            item.StrFuelType = "甲醇";
                            break;
                        case 7:
                            item.StrFuelType = "乙醇";
                            break;
                        case 8:
                            item.StrFuelType = "太阳能";
                            break;
                        case 9:
                            item.StrFuelType = "混合动力";
                            break;
                        case 10:
                            item.StrFuelType = "氢";
                            break;
                        case 11:
                            item.StrFuelType = "生物燃料";
                            break;
                        case 12:
                            item.StrFuelType = "无";
                            break;
                        case 13:
                            item.StrFuelType = "其它";
                            break;
                        default:
                            break;
                    }
                }
                _lstview.Add(item);
            }

            Dictionary<string, string> dicHead = new Dictionary<string, string>();
            dicHead.Add("PlateNo", "车牌号码");
            dicHead.Add("CarTypeName", "车辆类型");
            dicHead.Add("GreenRegNo", "环保登记编码");
            dicHead.Add("StrProduceDate", "生产日期");
            dicHead.Add("EmissionStage", "排放阶段");
            dicHead.Add("StrFuelType", "燃油类型");
            dicHead.Add("MechanicalType", "机械种类");
            dicHead.Add("MechanicalprotectionCode", "机械环保代码");
            dicHead.Add("ECOCode", "环保信息公开编码");
            dicHead.Add("Enginenumber", "发动机号码");
            dicHead.Add("AssignmentContent", "作业内容");
            dicHead.Add("PlatePath", "车牌号");
            dicHead.Add("ECOCodePath", "环保信息采集卡");
            dicHead.Add("DeviceImagePath", "设备照片");
            dicHead.Add("EnginePath", "机械环保标签铭牌/发动机铭牌");
            var tittle = dicHead.ToList();


            // These four names must match property keys in dicHead so the export can tell picture
            // columns from text columns.
            List<string> picPro = new List<string>();
            picPro.Add("PlatePath");
            picPro.Add("ECOCodePath");
            picPro.Add("DeviceImagePath");
            picPro.Add("EnginePath");
            ExcelHelperEx.ExportToExcelImage(_lstview.ToList(), tittle, $"{DateTime.Now.ToString("yyyy-MM-dd")}非道路机械台账信息表", null, picPro);
        }

        private void btnChooseCarbit_Click(object sender, RoutedEventArgs e)
        {
            // Only the first bit returned by the selection window is kept as the filter.
            CarBitSelectWin win = new CarBitSelectWin(true,true);
            win.Owner = ShareData.MainWindow;
            if(win.ShowDialog().Value)
            {
                // The chosen bit narrows the next query only. The grid is not reloaded until a
                // search, refresh or page change.
                this._currParkCarBit = win._CurrParkCarBitList[0];
                this.txtPkcarbit.Text = this._currParkCarBit.CarBitNo;
            }
        }

        private void btnDeleteCarbit_Click(object sender, RoutedEventArgs e)
        {
            // Clearing removes the bit filter from later queries; the rows already shown stay
            // until the next reload.
            this._currParkCarBit = null;
            this.txtPkcarbit.Text = "";
        }
    }
}
