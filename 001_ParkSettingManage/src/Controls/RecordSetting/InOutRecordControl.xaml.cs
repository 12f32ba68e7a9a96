/*
 * Provides a WPF screen for browsing a car park's entry and exit records, with filters on gate,
 * car type, car model, plate, employee, operator, plate colour, days parked and release type. The
 * constructor and Window_Loaded fill the filter lists from ShareData. A background thread loads
 * employee plates for the searchable plate box. BindData copies the current filter choices into
 * fields on the UI thread, and DoBindData then queries and enriches records on a worker thread,
 * passing each result back through the Dispatcher. Selecting a row loads its orders, images and
 * owner details. The export buttons re-run the last query's filters to fetch every matching record
 * for Excel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Framework.Controls;
using Common.Entities;
using Common.Entities.Parking;
using Common.Utilities;
using Common.Services;
using ParkSettingManage.Controls.RecordSetting;
using ParkSetting.Common;
using Common.Services.Park;
using Common.Utilities.Helpers;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSettingManage.Windows;
using Common.Core;
namespace ParkSettingManage.Controls.RecordSetting
{
    public partial class InOutRecordControl : UserControl
    {
        /// <summary>
        /// Snapshot of the query filters, written by BindData on the UI thread and read later by
        /// DoBindData on its worker thread and by the export handlers, so the worker never has to
        /// touch controls.
        /// </summary>
        private DateTime dateStart;
        private DateTime dateEnd;
        private int recordType;
        private int pageSize;
        private int currentPage;
        private string platenumber;
        /// <summary>
        /// Binds every combo box and list to its backing ObservableCollection first, so later Add
        /// calls show up in the UI without any rebinding.
        /// </summary>
        public InOutRecordControl()
        {
            InitializeComponent();
            cmbingate.ItemsSource = _InGates;
            cmbOutgate.ItemsSource = _OutGates;
            cmbcardtype.ItemsSource = _CardTypes;
            cmbcartype.ItemsSource = _CarModels;
            dgincar.ItemsSource = _IORecords;
            lborders.ItemsSource = _PKOrders;
            cmbPlateColor.ItemsSource = _PlateColors;
            cbOperator.ItemsSource = _SysUsers;

            // The grid shows 50 records per page; BindData reads this value into pageSize on each
            // query.
            myDataPager.PageSize = 50;
            // A leading "all" operator with an empty RecordID is inserted before the real users,
            // so SelectedIndex 0 means "no operator filter" and sends an empty id to the query.
            _SysUsers.Add(new SysUser
            {
                RecordID = "",
                UserName = LanguagerManager.GetLngValue("ln_ctr_all", "全部")
            });
            foreach (KeyValuePair<string, SysUser> pk in ShareData.SysUsers)
            {
                _SysUsers.Add(pk.Value);
            }
            // Adds one entry per PlateColor value, as built by EnumHelper; the selection below
            // then looks for the entry whose EnumValue is -1.
            foreach (EnumContext enumContext in Common.Utilities.Helpers.EnumHelper.GetEnumContextList(typeof(PlateColor)))
            {
                _PlateColors.Add(enumContext);
            }

            // Preselects the entry with EnumValue -1, which BindData passes as plateColor. If no
            // such entry exists, SelectedItem becomes null.
            cmbPlateColor.SelectedItem = _PlateColors.Find(c => c.EnumValue == -1);

            myDataPager.OnPageChanged += new System.EventHandler(myDataPager_OnPageChanged);
            // Day filter items: index 0 is "all", then indexes 1 to 32 are 0 to 31 days. BindData
            // subtracts 1 from the index, so "all" becomes -1 and index 3 becomes 2 days.
            cmbtimecout.Items.Add(LanguagerManager.GetLngValue("ln_ctr_all", "全部"));
            for (int i = 0;i <= 31;i++)
            {
                cmbtimecout.Items.Add(i.ToString() + "天");
            }
            cmbtimecout.SelectedIndex = 0;

            // The plate search box stays empty and unfiltered until LoadEmployee has finished and
            // assigns both the source and the Filter delegate.
            cbPlateNo.ItemsSource = null;
            cbPlateNo.ItemFilter = null;
            
            InitLang();
            _EmployeePlates.Clear();
            // Employee plates are fetched on a background thread so the constructor returns
            // without waiting on the service call; IsBackground keeps the thread from holding the
            // process open.
            Thread th = new Thread(LoadEmployee);
            th.IsBackground = true;
            th.Start();
        }

        private void InitLang()
        {
            // Each label and column header is looked up by language key, and the current text is
            // passed as the fallback, so a missing key leaves the XAML text in place.
            lbCarmodelType.Text = LanguagerManager.GetLngValue("ln_ctr_carmodelname", lbCarmodelType.Text);
            lbcartypetype.Text = LanguagerManager.GetLngValue("ln_ctr_cartypename", lbcartypetype.Text);
            lbempname.Text = LanguagerManager.GetLngValue("ln_ctr_EmployeeName", lbempname.Text);
            lbendtiem.Text = LanguagerManager.GetLngValue("ln_ctr_endtime", lbendtiem.Text);
            lbEnterGate.Text = LanguagerManager.GetLngValue("ln_ctr_entergate", lbEnterGate.Text);
            lbopername.Text = LanguagerManager.GetLngValue("ln_login_user", lbopername.Text);
            lbOutGate.Text = LanguagerManager.GetLngValue("ln_ctr_exitgate", lbOutGate.Text);
            lbplateColor.Text = LanguagerManager.GetLngValue("ln_ctr_Licensecolor", lbplateColor.Text);
            lbPlatenumber.Text = LanguagerManager.GetLngValue("ln_ctr_Platenumber", lbPlatenumber.Text);
            lbrelealetype.Text = LanguagerManager.GetLngValue("ln_ctr_releasetype", lbrelealetype.Text);
            lbStartTime.Text = LanguagerManager.GetLngValue("ln_ctr_strattime", lbStartTime.Text);
            lbtimecout.Text = LanguagerManager.GetLngValue("ln_ctr_overtime", lbtimecout.Text);
            chkInRecord.Content = LanguagerManager.GetLngValue("ln_ctr_Onsiterecord", chkInRecord.Content.ToString());
            dccarcolor.Header = LanguagerManager.GetLngValue("ln_ctr_Licensecolor", dccarcolor.Header.ToString());
            dccarmodel.Header = LanguagerManager.GetLngValue("ln_ctr_carmodelname", dccarmodel.Header.ToString());
            dccartype.Header = LanguagerManager.GetLngValue("ln_ctr_cartypename", dccartype.Header.ToString());
            dcentertime.Header = LanguagerManager.GetLngValue("ln_ctr_strattime", dcentertime.Header.ToString());
            dcingate.Header = LanguagerManager.GetLngValue("ln_ctr_entergate", dcingate.Header.ToString());
            dcplatenumber.Header = LanguagerManager.GetLngValue("ln_ctr_Platenumber", dcplatenumber.Header.ToString());
            dcremark.Header = LanguagerManager.GetLngValue("ln_ctr_remark", dcremark.Header.ToString());

            dataColumDicount.Header = LanguagerManager.GetLngValue("ln_ctr_discountamount", dataColumDicount.Header.ToString());
            dataColumFee.Header = LanguagerManager.GetLngValue("ln_ctr_money1", dataColumFee.Header.ToString());
            dataColumLongTime.Header = LanguagerManager.GetLngValue("ln_ctr_Parkingtime", dataColumLongTime.Header.ToString());
            dataColumOutGateName.Header = LanguagerManager.GetLngValue("ln_ctr_exitgate", dataColumOutGateName.Header.ToString());
            dataColumOutOperatorName.Header = LanguagerManager.GetLngValue("ln_login_user", dataColumOutOperatorName.Header.ToString());
            dataColumOutTime.Header = LanguagerManager.GetLngValue("ln_ctr_endtime", dataColumOutTime.Header.ToString());
            dataColumPayAmount.Header = LanguagerManager.GetLngValue("ln_ctr_paidinamount", dataColumPayAmount.Header.ToString());
            // A non-zero LangType widens every filter label to 80 and hides the
            // export-by-department, import, remove, user-info, picture, time-detail, colour and
            // release-type controls, plus two operator columns and the add button. The order list
            // is also narrowed to 320.
            if ((int)LanguagerManager.LangType != 0)
            {
                lbStartTime.Width = lbtimecout.Width = lbrelealetype.Width = lbPlatenumber.Width = lbplateColor.Width = lbOutGate.Width = lbopername.Width = lbEnterGate.Width = lbendtiem.Width = lbempname.Width = lbcartypetype.Width = lbCarmodelType.Width = 80;
                btnExportConDept.Visibility = Visibility.Collapsed;
                btnImport.Visibility = Visibility.Collapsed;
                btnRemoveInCar.Visibility = Visibility.Collapsed;
                spuserinfo.Visibility = Visibility.Collapsed;
                sppic.Visibility = Visibility.Collapsed;
                btnTimeDetails.Visibility = Visibility.Collapsed;
                spColor.Visibility = Visibility.Collapsed;
                spReleaseType.Visibility = Visibility.Collapsed;
                dclogname.Visibility = Visibility.Collapsed;
                dcinoperator.Visibility = Visibility.Collapsed;
                btnAddinPark.Visibility = Visibility.Collapsed;

                lborders.Width = 320;
            }
        }
        /// <summary>
        /// Selected filter objects captured by BindData. They start as null, and the export
        /// handlers use that to tell whether any query has run yet.
        /// </summary>
        private ParkCarType carType = null;
        private ParkCarModel carModel = null;
        private ParkGate currinGate = null;
        private ParkGate currOutGate = null;
        private string employeename = "";
        /// <summary>
        /// Days-parked filter, taken from cmbtimecout's index minus one; -1 stands for the "all"
        /// entry.
        /// </summary>
        private int stayday = 0;
        private SysUser sysUser = null;
        /// <summary>
        /// EnumValue of the chosen plate colour, starting at -1 to match the entry preselected in
        /// the constructor.
        /// </summary>
        private int plateColor = -1;
        private int ReleaseType = -1;

        //初始化数据
        private void Window_Loaded(object sender,RoutedEventArgs e)
        {
            // Rebuilds the model, type and gate lists on each load. Each list is cleared and then
            // given an "all" entry with an empty id, so the SelectedIndex = 0 calls below pick "no
            // filter".
            _InGates.Clear();
            _OutGates.Clear();
            _CarModels.Clear();
            _CardTypes.Clear();
            _CarModels.Add(new ParkCarModel()
            {
                CarModelName = LanguagerManager.GetLngValue("ln_ctr_all", "全部"),
                CarModelID = ""
            });
            _CardTypes.Add(new ParkCarType()
            {
                CarTypeName = LanguagerManager.GetLngValue("ln_ctr_all", "全部"),
                CarTypeID = ""
            });
            _InGates.Add(new ParkGate()
            {
                GateName = LanguagerManager.GetLngValue("ln_ctr_all", "全部"),
                GateID = ""
            });
            _OutGates.Add(new ParkGate()
            {
                GateName = LanguagerManager.GetLngValue("ln_ctr_all", "全部"),
                GateID = ""
            });
            foreach (ParkCarModel carmodel in ShareData.CarModels.Values)
            {
                _CarModels.Add(carmodel);
            }
            foreach (ParkCarType cardtype in ShareData.CarTypes.Values)
            {
                _CardTypes.Add(cardtype);
            }
            // A gate is listed only if its box exists, the box's area exists, and that area has an
            // empty MasterID. Gates failing any of these checks are skipped.
            foreach (KeyValuePair<string,ParkGate> item in ShareData.Gates)
            {
                ParkBox box = ShareData.Boxs.Values.Find(f => f.BoxID == item.Value.BoxID);
                if (box == null)
                {
                    continue;
                }
                ParkArea area = ShareData.Areas.Values.Find(a => a.AreaID == box.AreaID);
                if (area == null)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(area.MasterID))
                {
                    continue;
                }
                // Gates with IoState.In go to the entry list, and every other state goes to the
                // exit list.
                if (item.Value.IoState == IoState.In)
                {
                    _InGates.Add(item.Value);
                }
                else
                {
                    _OutGates.Add(item.Value);
                }
            }
            cmbcardtype.SelectedIndex = 0;
            cmbcartype.SelectedIndex = 0;
            cmbingate.SelectedIndex = 0;
            cmbOutgate.SelectedIndex = 0;
            cbOperator.SelectedIndex = 0;
            // The default range runs from midnight today to midnight tomorrow, which covers the
            // whole current day.
            datestart.Value = DateTime.Now.Date;
            dateend.Value = DateTime.Now.Date.AddDays(1);
        }
        //加载员工车牌
        private void LoadEmployee()
        {
            // Runs on the background thread started in the constructor. Any errors from the
            // service call land in errormsg, which is not checked here.
            string errormsg = "";
            var all = EmployeePlateServices.GetAllSysPlateNumbers(ref errormsg);
            foreach (var item in all)
            {
                // Each plate is added through BeginInvoke because _EmployeePlates is bound to a UI
                // control and must be changed on the Dispatcher thread. The queued adds run in
                // order, ahead of the assignment below.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    _EmployeePlates.Add(item);

                }));
            }
            // Waits five seconds on the background thread before queuing the step that attaches
            // the loaded list and the Filter delegate to cbPlateNo.
            System.Threading.Thread.Sleep(5000);
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                cbPlateNo.ItemsSource = _EmployeePlates;
                cbPlateNo.ItemFilter = Filter;
                //非严格区分大小写

            }));
        }
        #region 绑定数据逻辑



        //车牌过滤规则
        private bool Filter(string text,object obj)
        {
            // Empty or whitespace-only input matches every item, so the full list shows when the
            // box is cleared.
            if(text.Trim().IsEmpty())
            {
                return true;
            }

            EmployeePlate item = (EmployeePlate)obj;

            // An item matches when its employee name or plate starts or ends with the text,
            // ignoring case under the current culture, or when the ToPinYin form of the name or
            // plate contains the ToPinYin form of the text. For example, typing "88" matches a
            // plate ending in "88".
            if(item.EmployeeName.StartsWith(text,StringComparison.CurrentCultureIgnoreCase) ||
                item.EmployeeName.EndsWith(text,StringComparison.CurrentCultureIgnoreCase) ||
                item.EmployeeName.ToPinYin().Contains(text.ToPinYin()) ||
                item.PlateNo.StartsWith(text,StringComparison.CurrentCultureIgnoreCase) ||
                item.PlateNo.EndsWith(text,StringComparison.CurrentCultureIgnoreCase) ||
                item.PlateNo.ToPinYin().Contains(text.ToPinYin()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moving to another page re-runs the query with the same filters and the new CurrentPage.
        /// </summary>
        void myDataPager_OnPageChanged(object sender,System.EventArgs e)
        {
            BindData();
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // Clears the grid, then captures every control value into fields while still on the UI
            // thread. DoBindData runs on a worker thread and reads only these fields.
            _IORecords.Clear();
            sysUser = cbOperator.SelectedItem as SysUser;
            carModel = cmbcartype.SelectedItem as ParkCarModel;
            carType = cmbcardtype.SelectedItem as ParkCarType;
            currinGate = cmbingate.SelectedItem as ParkGate;
            currOutGate = cmbOutgate.SelectedItem as ParkGate;
            // The text of the searchable plate box is used as an employee name. DoBindData turns
            // it into a list of that employee's plate numbers.
            employeename = cbPlateNo.Text;
            stayday = cmbtimecout.SelectedIndex - 1;
            // Release type follows the same rule as the day filter: index 0 becomes -1 and later
            // indexes shift down by one.
            ReleaseType = cmbRelealeType.SelectedIndex - 1;

            // Without both dates the query is skipped. The grid stays empty, because it was
            // already cleared above.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            // recordType 1 queries entry/exit records, and 0 (the checkbox ticked) queries cars
            // still on site. DoBindData and the exports use it to decide whether the exit gate
            // filter applies.
            recordType = 1;

            if (chkInRecord.IsChecked.Value)
            {
                recordType = 0;
            }
            // Reads EnumValue from the chosen colour entry. A null selection throws here, before
            // the worker thread starts.
            plateColor = (cmbPlateColor.SelectedItem as Common.Utilities.EnumContext).EnumValue;
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            platenumber = txtlp.Text;
            logingwait.Visibility = Visibility.Visible;
            // Shows the loading overlay before the worker starts. DoBindData hides it again
            // through the Dispatcher after queuing every row.
            Thread th = new Thread(DoBindData);
            th.IsBackground = true;
            th.Start();
        }
        //获得查询到的数据
        private void DoBindData()
        {
            // Worker-thread half of the query; it reads the fields set by BindData and passes
            // every UI change back through the Dispatcher.
            int pageCount = 0;
            string errormsg = "";
            string currInGateId = "";
            string currOutGateId = "";
            // On-site queries (recordType 0) send only the entry gate id and leave the exit gate
            // id empty. Other queries send both ids; an empty id comes from an "all" entry.
            if (recordType == 0)
            {
                currInGateId = currinGate.GateID;
            }
            else
            {
                currInGateId = currinGate.GateID;
                currOutGateId = currOutGate.GateID;
            }
            // An employee name is expanded into that employee's plate numbers, which are passed to
            // the record query as an extra plate list. An empty name sends an empty list.
            List<string> employnames = new List<string>();
            if (!string.IsNullOrEmpty(employeename))
            {
                List<EmployeePlate> emplist = EmployeePlateServices.QueryByEmployeeName(employeename);
                foreach (EmployeePlate item in emplist)
                {
                    employnames.Add(item.PlateNo);
                }
            }
            // Fetches one page of records for the current park. pageCount is a ref output, and it
            // becomes the pager's RecordCount below.
            List<ParkIORecord> list = ParkIORecordServices.GetIORecordBySelectTypeWhitPageTab(ShareData.Parkinfo.PKID, pageSize, currentPage,
                new List<string>() { carType.CarTypeID }, carModel.CarModelID, platenumber, employnames, currInGateId, currOutGateId, dateStart, dateEnd, ref pageCount,ref errormsg,
                recordType, stayday,ReleaseType, false, plateColor, sysUser.RecordID);
            // Sets the pager total on the UI thread, since the pager is a control.
            this.Dispatcher.BeginInvoke(new Action(() => { myDataPager.RecordCount = pageCount; }));
            foreach (ParkIORecord item in list)
            {
                try
                {
                    ParkCarModel cm = _CarModels.Find(o => o.CarModelID == item.CarModelID);
                    if (cm != null)
                    {
                        item.CarModelName = cm.CarModelName;
                    }
                    ParkCarType ct = _CardTypes.Find(o => o.CarTypeID == item.CarTypeID);

                    // The type name from the local list is used only when the record has none of
                    // its own.
                    if (string.IsNullOrEmpty(item.CarTypeName) && ct != null)
                    {
                        item.CarTypeName = ct.CarTypeName;
                    }
                    ParkGate gate = null;
                    // The entry gate name is resolved from ShareData.Gates only when the record
                    // has an entry gate id; otherwise InGateName is left as it was.
                    if (!string.IsNullOrEmpty(item.EntranceGateID))
                    {
                        if (ShareData.Gates.ContainsKey(item.EntranceGateID))
                        {
                            gate = ShareData.Gates[item.EntranceGateID];
                        }
                        if (gate != null)
                        {
                            item.InGateName = gate.GateName;
                        }
                    }

                    var user = ShareData.SysUsers.Values.Find(u => u.RecordID == item.EntranceOperatorID);
                    if (user != null)
                    {
                        item.InOperatorName = user.UserName;
                    }

                    // Exit gate, duration, fees and exit operator are filled in only for records
                    // that have exited.
                    if (item.IsExit)
                    {
                        gate = null;
                        if (ShareData.Gates.ContainsKey(item.ExitGateID))
                        {
                            gate = ShareData.Gates[item.ExitGateID];
                        }
                        if (gate != null)
                        {
                            item.OutGateName = gate.GateName;
                        }
                        // Duration is exit minus entry time. For example, 1 day 2 h 3 min 4 s
                        // formats as "01天02小时03分钟04秒", and 2 h 3 min 4 s formats as "02小时03分钟04秒".
                        TimeSpan t = item.ExitTime - item.EntranceTime;
                        item.LongTime = t.Days > 0 ? t.ToString(@"dd\天hh\小\时mm\分\钟ss\秒") : t.ToString(@"hh\小\时mm\分\钟ss\秒");
                        // A record with no entry gate id gets a fixed zero duration in place of
                        // the computed one.
                        if (string.IsNullOrEmpty(item.EntranceGateID))
                        {
                            item.LongTime = "00小时00分00秒";
                        }
                        // Money, DiscountAmount and PayAmount are accumulated on top of whatever
                        // values the record already carries. For example, orders of 10 and 5 add
                        // 15 to Money.
                        List<ParkOrder> orders = ParkOrderServices.GetOrderByIORecordID(item.RecordID, ref errormsg);
                        foreach (var order in orders)
                        {
                            item.Money += order.Amount;
                            item.DiscountAmount += order.DiscountAmount;
                            item.PayAmount += order.PayAmount;
                        }
                        // Totals are multiplied by the logged-in user's DisPlayFeeScale for
                        // display. For example, a total of 15 with a scale of 0.5 shows as 7.5.
                        item.Money = ShareData.LoginUser.DisPlayFeeScale * item.Money;
                        item.PayAmount = ShareData.LoginUser.DisPlayFeeScale * item.PayAmount;
                        item.DiscountAmount = ShareData.LoginUser.DisPlayFeeScale * item.DiscountAmount;

                        user = ShareData.SysUsers.Values.Find(u => u.RecordID == item.ExitOperatorID);
                        if (user != null)
                        {
                            item.OutOperatorName = user.UserName;
                        }

                    }
                }
                catch
                {
                }
                // Each record is queued to the bound grid collection through the Dispatcher,
                // whether or not its enrichment above completed.
                this.Dispatcher.BeginInvoke(new Action(() => { _IORecords.Add(item); }));
            }
            // Queued after every row add, so the overlay hides only after the Dispatcher has run
            // all of them.
            this.Dispatcher.BeginInvoke(new Action(() => { logingwait.Visibility = Visibility.Hidden; }));
        }
        #endregion

        #region 绑定的数据
        /// <summary>
        /// Backing collections bound in the constructor. Each one must be changed only on the UI
        /// thread, which is why the worker and loader threads go through the Dispatcher.
        /// </summary>
        private ObservableCollection<ParkCarType> _CardTypes = new ObservableCollection<ParkCarType>();
        private ObservableCollection<ParkCarModel> _CarModels = new ObservableCollection<ParkCarModel>();
        private ObservableCollection<ParkGate> _InGates = new ObservableCollection<ParkGate>();
        private ObservableCollection<ParkGate> _OutGates = new ObservableCollection<ParkGate>();
        private ObservableCollection<ParkIORecord> _IORecords = new ObservableCollection<ParkIORecord>();
        private ObservableCollection<ParkOrder> _PKOrders = new ObservableCollection<ParkOrder>();
        private ObservableCollection<EnumContext> _PlateColors = new ObservableCollection<EnumContext>();
        private ObservableCollection<EmployeePlate> _EmployeePlates = new ObservableCollection<EmployeePlate>();
        private ObservableCollection<SysUser> _SysUsers = new ObservableCollection<SysUser>();
        #endregion

        /// <summary>
        /// The query button; the checkbox handlers also call it with null arguments to re-query.
        /// </summary>
        private void button1_Click(object sender,RoutedEventArgs e)
        {
            BindData();
        }

        #region 切换事件
        private void dgincar_SelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            // Clears the order list first, so it stays empty when the selection is cleared.
            _PKOrders.Clear();
            ParkIORecord item = dgincar.SelectedItem as ParkIORecord;
            if (item == null)
            {
                return;
            }
            string errormsg = "";
            // Orders are fetched again here, so the values from the service are scaled once for
            // this list, separately from the grid totals built in DoBindData.
            List<ParkOrder> orders = ParkOrderServices.GetOrderByIORecordID(item.RecordID, ref errormsg);
            //找费用详细账单
            if (orders != null)
            {
                foreach (ParkOrder o in orders)
                {
                    // Every amount on the order, unpaid included, is multiplied by DisPlayFeeScale
                    // in the same way as the grid totals.
                    o.Amount = ShareData.LoginUser.DisPlayFeeScale * o.Amount;
                    o.PayAmount = ShareData.LoginUser.DisPlayFeeScale * o.PayAmount;
                    o.DiscountAmount = ShareData.LoginUser.DisPlayFeeScale * o.DiscountAmount;
                    o.UnPayAmount = ShareData.LoginUser.DisPlayFeeScale * o.UnPayAmount;
                    // Under a non-zero LangType every order shows the localized cash label;
                    // otherwise the pay-way enum's description is used.
                    if ((int)LanguagerManager.LangType != 0)
                    {
                        o.PayWayName = LanguagerManager.GetLngValue("ln_ctr_cash", "现金");
                    }else
                    {
                        o.PayWayName = Common.Utilities.Helpers.EnumHelper.GetDescription(o.PayWay);
                    }
                    _PKOrders.Add(o);
                }

            }
            // The four image controls take the selected record as DataContext; their click
            // handlers read the record back from it.
            imgInGate.DataContext = item;
            imgOutGate.DataContext = item;
            imgInGateCap.DataContext = item;
            imgOutGateCap.DataContext = item;
            // Fills the owner and grant panel for the selected record.
            InitCardInfo(item);
        }



        /// <summary>
        /// 显示车辆信息
        /// </summary>
        /// <param name="iorecord"></param>
        private void InitCardInfo(ParkIORecord iorecord)
        {
            // Resets every detail field so nothing from the previously selected record remains if
            // the lookups below find nothing.
            txtAddress.Text = "";
            txtFinance.Text = "";
            txtParkingLot.Text = "";
            txtPhone.Text = "";
            txtPhone.Text = "";
            txtPlateNumber.Text = "";
            txtUserName.Text = "";
            txtUserName.Text = "";

            txtRedAddress.Text = "";
            txtRedIdno.Text = "";
            txtRedname.Text = "";
            txtRedNation.Text = "";
            txtTemperature.Text = "";
            txtNucleicAcid.Text = "";
            // Fills the certificate and health fields from the record's extension data, if there
            // is any.
            InitExpand(iorecord);

            string carnumber = iorecord.PlateNumber;
            string errormsg = "";
            txtPlateNumber.Text = iorecord.PlateNumber;
            // The path runs plate number to employee plate, then to grant, then to car type. Each
            // step stops if the previous lookup returned null.
            EmployeePlate emp = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(carnumber,ref errormsg);

            ParkGrant Cardgrant = null;
            if (emp != null)
            {
                ParkGrant temgrant = ParkGrantServices.GetCardgrant(emp.PlateID,ref errormsg);
                if (temgrant != null)
                {
                    Cardgrant = temgrant;
                }
            }
            // With no grant, only the plate number and any extension fields stay filled in.
            if (Cardgrant != null)
            {
                ParkCarType cardtype = _CardTypes.Find(c => c.CarTypeID == Cardgrant.CarTypeID);
                if (cardtype != null)
                {
                    // Month cards show the grant end date as the finance value.
                    if (cardtype.BaseTypeID == BaseCarType.Month)
                    {
                        spFinance.Visibility = Visibility.Visible;
                        tbFinance.Text = "有效期:";
                        txtFinance.Text = Cardgrant.EndDate.ToString("yyyy年MM月dd日");
                        // An end date 7 days away or less, or already past, turns the text red.
                        // For example, an end date 5 days from now is shown in red.
                        if ((Cardgrant.EndDate - DateTime.Now).TotalDays <= 7)
                        {
                            txtFinance.Foreground = new SolidColorBrush(Colors.Red);
                        }
                    }
                    else if (cardtype.BaseTypeID == BaseCarType.Value)
                    {
                        // Value cards show the employee's balance with two decimals.
                        spFinance.Visibility = Visibility.Visible;
                        tbFinance.Text = "卡片余额:";
                        txtFinance.Text = emp.Balance.ToString("N2");
                        // A balance of 50 or less is shown in red; for example, 50.00 is red and
                        // 50.01 is not.
                        if (emp.Balance <= 50)
                        {
                            txtFinance.Foreground = new SolidColorBrush(Colors.Red);
                        }
                    }
                    else
                    {
                        // Any other base type hides the finance panel.
                        spFinance.Visibility = Visibility.Collapsed;
                    }
                }
                // The plate is queried again by the grant's PlateID, and the owner's name, address
                // and phone come from that plate's EmployeeID.
                EmployeePlate carno = EmployeePlateServices.Query(Cardgrant.PlateID);
                if (carno != null)
                {
                    Cardgrant.OwnerPlateNumber = carno;
                    txtPlateNumber.Text = Cardgrant.OwnerPlateNumber.PlateNo;
                    BaseEmployee emp1 = BaseEmployeeServices.QueryByEmployeeId(Cardgrant.OwnerPlateNumber.EmployeeID);
                    if (emp1 != null)
                    {
                        txtUserName.Text = emp1.EmployeeName;
                        txtAddress.Text = emp1.FamilyAddr;
                        txtPhone.Text = emp1.MobilePhone;
                    }
                }
                // The grant's parking lot is shown whenever a grant was found, even when the car
                // type lookup failed.
                txtParkingLot.Text = Cardgrant.PKLot;

            }
        }


        private void InitExpand(ParkIORecord iorecord)
        {

            // Only the first extension record is used; a null or empty result leaves the fields as
            // InitCardInfo cleared them.
            List<ParkIORecordExend> pkso = ParkIORecordExendServices.GetRecordByIORecordID(iorecord.RecordID);
            if (pkso == null || pkso.Count <= 0)
                return;

            txtRedAddress.Text = pkso[0].EntranceAddress;
            txtRedIdno.Text = pkso[0].EntranceCertificateNo;
            txtRedNation.Text = pkso[0].EntranceNation;
            txtRedname.Text = pkso[0].EntranceCertName;
            txtTemperature.Text = pkso[0].Temperature.ToString();
            // Starts from white, so the colour left by a previous record doesn't carry over.
            txtNucleicAcid.Foreground = System.Windows.Media.Brushes.White;
            // NucleicAcidTime of 0 or less shows "--". The values 24, 48 and 72 show as hours in
            // blue, purple and lawn green. Any other positive value shows the fixed text in white.
            if (pkso[0].NucleicAcidTime<=0)
            {
                txtNucleicAcid.Text = "--";
            }else if (pkso[0].NucleicAcidTime==24)
            {
                txtNucleicAcid.Foreground = System.Windows.Media.Brushes.Blue;
                txtNucleicAcid.Text = "24小时";
            }else if(pkso[0].NucleicAcidTime==48){
                txtNucleicAcid.Foreground = System.Windows.Media.Brushes.Purple;
                txtNucleicAcid.Text = "48小时";
            }else if(pkso[0].NucleicAcidTime==72){
                txtNucleicAcid.Foreground = System.Windows.Media.Brushes.LawnGreen;
                txtNucleicAcid.Text = "72小时";
            }else{
                txtNucleicAcid.Text = "阴性";
            }
        }
        #endregion

        /// <summary>
        /// Opens the entry image in a modal viewer owned by the main window, titled with a
        /// timestamp built from the entry time.
        /// </summary>
        private void imgInGate_MouseLeftButtonUp(object sender,MouseButtonEventArgs e)
        {
            ParkIORecord item = imgInGate.DataContext as ParkIORecord;
            if (item == null)
            {
                return;
            }


            ImageViewWin win = new ImageViewWin(item.EntranceImage,item.EntranceTime.ToString("yyyy_MM_dd_hh_MM_ss"));
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        /// <summary>
        /// Opens the exit image in the same viewer, titled with a timestamp built from the exit
        /// time.
        /// </summary>
        private void imgOutGate_MouseLeftButtonUp(object sender,MouseButtonEventArgs e)
        {
            ParkIORecord item = imgOutGate.DataContext as ParkIORecord;
            if (item == null)
            {
                return;
            }


            ImageViewWin win = new ImageViewWin(item.ExitImage,item.ExitTime.ToString("yyyy_MM_dd_hh_MM_ss"));
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        /// <summary>
        /// Opens the entry certificate image of the record held in imgInGate's DataContext.
        /// </summary>
        private void imgInGateCap_MouseLeftButtonUp(object sender,MouseButtonEventArgs e)
        {
            ParkIORecord item = imgInGate.DataContext as ParkIORecord;
            if (item == null)
            {
                return;
            }


            ImageViewWin win = new ImageViewWin(item.EntranceCertificateImage,item.EntranceTime.ToString("yyyy_MM_dd_hh_MM_ss"));
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        /// <summary>
        /// Opens the exit certificate image, reading the record from imgInGate's DataContext.
        /// </summary>
        private void imgOutGateCap_MouseLeftButtonUp(object sender,MouseButtonEventArgs e)
        {
            ParkIORecord item = imgInGate.DataContext as ParkIORecord;
            if (item == null)
            {
                return;
            }


            ImageViewWin win = new ImageViewWin(item.ExitcertificateImage,item.EntranceTime.ToString("yyyy_MM_dd_hh_MM_ss"));
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void miCopyPlateNumber_Click(object sender,RoutedEventArgs e)
        {
            ParkIORecord item = dgincar.SelectedItem as ParkIORecord;
            if (item == null)
            {
                return;
            }
            // Copies the selected row's plate number to the system clipboard.
            Clipboard.SetDataObject(item.PlateNumber);
        }

        #region 绑定事件
        /// <summary>
        /// On-site mode hides every exit-related column and the exit image, shows the remove
        /// button, and disables the exit gate filter. It then re-queries, and BindData sets
        /// recordType to 0.
        /// </summary>
        private void chkInRecord_Checked(object sender,RoutedEventArgs e)
        {
            dataColumOutTime.Visibility = Visibility.Collapsed;
            dataColumLongTime.Visibility = Visibility.Collapsed;
            dataColumOutGateName.Visibility = Visibility.Collapsed;
            dataColumOutOperatorName.Visibility = Visibility.Collapsed;
            bordOutImage.Visibility = Visibility.Collapsed;
            dataColumFee.Visibility = Visibility.Collapsed;
            dataColumPayAmount.Visibility = Visibility.Collapsed;
            dataColumDicount.Visibility = Visibility.Collapsed;
            btnRemoveInCar.Visibility = Visibility.Visible;
            spOutGage.IsEnabled = false;
            button1_Click(null,null);
        }

        /// <summary>
        /// Leaving on-site mode restores the exit columns and the exit gate filter, then re-queries
        /// with recordType 1.
        /// </summary>
        private void chkInRecord_Unchecked(object sender,RoutedEventArgs e)
        {
            dataColumOutTime.Visibility = Visibility.Visible;
            dataColumLongTime.Visibility = Visibility.Visible;
            dataColumOutGateName.Visibility = Visibility.Visible;
            bordOutImage.Visibility = Visibility.Visible;
            dataColumOutOperatorName.Visibility = Visibility.Visible;
            dataColumFee.Visibility = Visibility.Visible;
            dataColumPayAmount.Visibility = Visibility.Visible;
            dataColumDicount.Visibility = Visibility.Visible;
            spOutGage.IsEnabled = true;
            button1_Click(null,null);
        }

        /// <summary>
        /// The row context menu opens only in on-site mode and only when a row is selected;
        /// otherwise the event is marked handled, which suppresses it.
        /// </summary>
        private void dgincar_ContextMenuOpening(object sender,ContextMenuEventArgs e)
        {
            if (!chkInRecord.IsChecked.Value)
            {
                e.Handled = true;
            }
            if (dgincar.SelectedItem == null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// A right click first selects the row under the pointer, so the context menu acts on that
        /// row and not on the earlier selection.
        /// </summary>
        private void dgincar_MouseRightButtonDown(object sender,MouseButtonEventArgs e)
        {
            object o = GetElementFromPoint(sender as ItemsControl,e.GetPosition(sender as ItemsControl));
            if (o != null)
            {
                dgincar.SelectedItem = o;
            }
        }
        private object GetElementFromPoint(ItemsControl itemsControl,System.Windows.Point point)
        {
            // Hit-tests at the point and then walks up the visual tree from the element that was
            // hit. It stops at the items control itself, where null means the click was outside
            // any row.
            UIElement element = itemsControl.InputHitTest(point) as UIElement;

            while (element != null)
            {
                if (element == itemsControl)
                    return null;

                // ItemFromContainer returns UnsetValue for elements that are not item containers.
                // The first ancestor that maps to an item is the clicked row's data object.
                object item = itemsControl.ItemContainerGenerator.ItemFromContainer(element);
                if (!item.Equals(DependencyProperty.UnsetValue))
                    return item;

                // The walk continues only through UIElement parents; a parent of another kind, or
                // no parent at all, ends the search with null.
                if (VisualTreeHelper.GetParent(element) is UIElement)
                    element = (UIElement)VisualTreeHelper.GetParent(element);
                else
                    element = null;
            }

            return null;
        }

        private void btnTimeDetails_Click(object sender,RoutedEventArgs e)
        {

            ParkIORecord iorecord = dgincar.SelectedItem as ParkIORecord;
            if (iorecord == null)
            {
                MessageHelper.Show("请选择要查看的记录",MessageType.Info);
                return;
            }

            // For a car still on site, ExitTime is set to now on the grid record itself, so the
            // detail window measures up to the present.
            if (!iorecord.IsExit)
            {
                iorecord.ExitTime = DateTime.Now;
            }
            TimeDetailWin win = new TimeDetailWin(iorecord);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void btnImport_Click(object sender,RoutedEventArgs e)
        {
            // Opens the import window modally; the grid is not refreshed afterwards.
            ImportInrecordWin win = new ImportInrecordWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void btnRemoveInCar_Click(object sender,RoutedEventArgs e)
        {
            // Only an account whose name upper-cases to "ADMIN" may remove records; the check
            // ignores case, so "admin" also passes.
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                MessageHelper.Show("只有管理员可进行此操作。",MessageType.Warning);
                return;

            }

            if (dgincar.SelectedItem == null)
            {
                MessageHelper.Show("请选择要操作的记录",MessageType.Info);
                return;
            }
            if (MessageHelper.MessageYesNo(this,"确定要删除选中的在场记录么？") != MessageBoxResult.Yes)
                return;
            // The selected items are copied into a list before any deletion, so the loop below
            // does not depend on SelectedItems while records are being removed.
            List<ParkIORecord> items = new List<ParkIORecord>();
            foreach (object item in dgincar.SelectedItems)
            {
                ParkIORecord iorecord = item as ParkIORecord;
                items.Add(iorecord);
            }
            string errormsg = "";
            // For each record: delete it, log a warning, then set the status of each of its orders
            // to -1. Errors from the order calls go to errormsg and are not checked.
            foreach (ParkIORecord iorecord in items)
            {
                ParkIORecordServices.DelParkIORecord(iorecord.RecordID);
                LogerHelper.Loger.Warn("管理员删除进出记录:" + iorecord.PlateNumber + ",记录ID:" + iorecord.RecordID);
                List<ParkOrder> porders = ParkOrderServices.GetOrderByIORecordID(iorecord.RecordID,ref errormsg);
                if (porders.Count > 0)
                {
                    foreach (ParkOrder porder in porders)
                    {
                        LogerHelper.Loger.Warn("管理员删除订单记录:" + iorecord.PlateNumber + ",OrderNo:" + iorecord.OrderNo);
                        ParkOrderServices.ModifyOrderStatus(porder.RecordID, -1,ref errormsg);
                    }
                }
            }
            MessageHelper.Show("删除成功",MessageType.Info);
            // Re-runs the query with the current filters so the removed rows leave the grid.
            BindData();
        }

        #endregion

        /// <summary>
        /// Picking an employee plate clears the plate text box, so the query filters by that
        /// employee's plates and not by the typed plate.
        /// </summary>
        private void cbPlateNo_SelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            if (cbPlateNo.SelectedItem == null)
            {
                return;
            }
            EmployeePlate item = cbPlateNo.SelectedItem as EmployeePlate;
            if (item != null)
            {
                txtlp.Text = "";
            }
        }

        private void btnExportModifyPlate_Click(object sender,RoutedEventArgs e)
        {
            // Exports only what the grid currently holds, that is, the loaded page. The same info
            // message type is used for success and failure.
            if (Common.Utilities.ExcelHelper.ExportDataGridSaveAs(true,dgincar))
            {
                MessageHelper.Show("导出成功",MessageType.Info);
            }
            else
            {
                MessageHelper.Show("导出失败",MessageType.Info);
            }
        }

        /// <summary>
        /// Exports every record that matches the last query's filters, with employee, certificate
        /// and gate details, to Excel.
        /// </summary>
        private void btnExportAllModifyPlate_Click(object sender,RoutedEventArgs e)
        {
            // The filter objects stay null until BindData has run once, so the export requires a
            // prior query.
            if (currinGate == null || currOutGate == null || carType == null || carModel == null)
            {
                MessageHelper.Show("请先查询",MessageType.Info);
                return;
            }
            int pageCount = 0;
            string errormsg = "";
            string currInGateId = "";
            string currOutGateId = "";
            // Applies the same rule for gate ids as DoBindData: on-site queries send no exit gate.
            if (recordType == 0)
            {
                currInGateId = currinGate.GateID;
            }
            else
            {
                currInGateId = currinGate.GateID;
                currOutGateId = currOutGate.GateID;
            }
            List<string> employnames = new List<string>();
            if (!string.IsNullOrEmpty(employeename))
            {
                List<EmployeePlate> emplist = EmployeePlateServices.QueryByEmployeeName(employeename);
                foreach (EmployeePlate item in emplist)
                {
                    employnames.Add(item.PlateNo);
                }
            }
            // Uses the pager's RecordCount as the page size and asks for page 1, so all matching
            // records come back in one call. Plate colour -1 and an empty operator id are passed
            // here in place of the selected ones.
            List<ParkIORecord> list = ParkIORecordServices.GetIORecordBySelectTypeWhitPageTab(ShareData.Parkinfo.PKID,myDataPager.RecordCount,1,
                new List<string>() { carType.CarTypeID }, carModel.CarModelID, platenumber, employnames, currInGateId, currOutGateId, dateStart, dateEnd, ref pageCount,ref errormsg,
                recordType, stayday, ReleaseType,false, -1, "");
            foreach (ParkIORecord item in list)
            {
                try
                {
                    // Enrichment runs for each record in turn on the UI thread. An exception in
                    // one record's block leaves its later fields unset, and the loop moves on to
                    // the next record.
                    item.CarModelName = _CarModels.Find(o => o.CarModelID == item.CarModelID).CarModelName;
                    ParkCarType ct = _CardTypes.Find(o => o.CarTypeID == item.CarTypeID);
                    if (string.IsNullOrEmpty(item.CarTypeName) && ct != null)
                    {
                        item.CarTypeName = ct.CarTypeName;
                    }
                    // Employee name and phone are looked up only for car types whose base type is
                    // not Visitor.
                    if (ct != null && ct.BaseTypeID != BaseCarType.Visitor)
                    {
                        EmployeePlate emp = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(item.PlateNumber,ref errormsg);
                        if (emp != null)
                        {

                            BaseEmployee baseEmp = BaseEmployeeServices.QueryByEmployeeId(emp.EmployeeID);
                            if (baseEmp != null)
                            {
                                item.EmployeeName = baseEmp.EmployeeName;
                                item.MobilePhone = baseEmp.MobilePhone;
                            }
                        }
                    }
                    var user = ShareData.SysUsers.Values.Find(u => u.RecordID == item.EntranceOperatorID);
                    if (user != null)
                    {
                        item.InOperatorName = user.UserName;
                    }
                    // Certificate name, number and address come from the first extension record,
                    // if one exists.
                    List<ParkIORecordExend> pkso = ParkIORecordExendServices.GetRecordByIORecordID(item.RecordID);
                    if (pkso != null && pkso.Count > 0)
                    {
                        item.IDCardAddress = pkso[0].EntranceAddress;
                        item.IDCardNo = pkso[0].EntranceCertificateNo;
                        item.IDCardName = pkso[0].EntranceCertName;
                    }
                    ParkGate gate = null;
                    // Fee totals here are the raw order sums; unlike the grid, they are not
                    // multiplied by DisPlayFeeScale.
                    if (ShareData.Gates.ContainsKey(item.EntranceGateID))
                    {
                        gate = ShareData.Gates[item.EntranceGateID];
                    }
                    if (gate != null)
                    {
                        item.InGateName = gate.GateName;
                    }
                    if (item.IsExit)
                    {
                        gate = null;
                        if (ShareData.Gates.ContainsKey(item.ExitGateID))
                        {
                            gate = ShareData.Gates[item.ExitGateID];
                        }
                        if (gate != null)
                        {
                            item.OutGateName = gate.GateName;
                        }
                        TimeSpan t = item.ExitTime - item.EntranceTime;
                        item.LongTime = t.Days > 0 ? t.ToString(@"dd\天hh\小\时mm\分\钟ss\秒") : t.ToString(@"hh\小\时mm\分\钟ss\秒");
                        List<ParkOrder> orders = ParkOrderServices.GetOrderByIORecordID(item.RecordID, ref errormsg);
                        foreach (var order in orders)
                        {
                            item.Money += order.Amount;
                            item.DiscountAmount += order.DiscountAmount;
                            item.PayAmount += order.PayAmount;
                        }

                        user = ShareData.SysUsers.Values.Find(u => u.RecordID == item.ExitOperatorID);
                        if (user != null)
                        {
                            item.OutOperatorName = user.UserName;
                        }

                    }

                }
                catch
                {
                }
            }

            // Maps each property name to its Excel column header. Insertion order sets the column
            // order passed to ExportToExcel.
            Dictionary<string,string> columns = new Dictionary<string,string>();
            columns.Add("EmployeeName","姓名");
            columns.Add("MobilePhone","电话");
            columns.Add("PlateNumber","车牌号码");
            columns.Add("CarModelName","车型名称");
            columns.Add("CarTypeName","车类名称");
            columns.Add("EntranceTime","入场时间");
            columns.Add("InGateName","入场通道");
            columns.Add("ExitTime","出场时间");
            columns.Add("OutGateName","出场通道");
            columns.Add("LongTime","停车时长");
            columns.Add("Money","应收");
            columns.Add("PayAmount","实收");
            columns.Add("DiscountAmount","折扣");
            columns.Add("IDCardName","身份证姓名");
            columns.Add("IDCardNo","身份证号");
            columns.Add("IDCardAddress","身份证地址");
            columns.Add("InOperatorName","进场值班人");
            columns.Add("OutOperatorName","出场值班人");
            ExcelHelperEx.ExportToExcel<ParkIORecord>(list,columns.ToList(),"进出记录",null);
        }

        /// <summary>
        /// Builds the same full export with a department column added. The department comes from
        /// the car's park grant, looked up for every record whose plate belongs to an employee.
        /// </summary>
        private void btnExportConDept_Click(object sender,RoutedEventArgs e)
        {
            if (currinGate == null || currOutGate == null || carType == null || carModel == null)
            {
                MessageHelper.Show("请先查询",MessageType.Info);
                return;
            }
            int pageCount = 0;
            string errormsg = "";
            string currInGateId = "";
            string currOutGateId = "";
            if (recordType == 0)
            {
                currInGateId = currinGate.GateID;
            }
            else
            {
                currInGateId = currinGate.GateID;
                currOutGateId = currOutGate.GateID;
            }
            List<string> employnames = new List<string>();
            if (!string.IsNullOrEmpty(employeename))
            {
                List<EmployeePlate> emplist = EmployeePlateServices.QueryByEmployeeName(employeename);
                foreach (EmployeePlate item in emplist)
                {
                    employnames.Add(item.PlateNo);
                }
            }
            List<ParkIORecord> list = ParkIORecordServices.GetIORecordBySelectTypeWhitPageTab(ShareData.Parkinfo.PKID, myDataPager.RecordCount, 1,
                new List<string>() { carType.CarTypeID }, carModel.CarModelID, platenumber, employnames, currInGateId, currOutGateId, dateStart, dateEnd, ref pageCount, ref errormsg,
                recordType, stayday,ReleaseType, false, -1, "");
            foreach (ParkIORecord item in list)
            {
                try
                {
                    item.CarModelName = _CarModels.Find(o => o.CarModelID == item.CarModelID).CarModelName;
                    var ct = _CardTypes.Find(o => o.CarTypeID == item.CarTypeID);
                    if (string.IsNullOrEmpty(item.CarTypeName) && ct != null)
                    {
                        item.CarTypeName = ct.CarTypeName;
                    }
                    // Unlike the plain export, employee details are looked up for every car type,
                    // Visitor included.
                    EmployeePlate emp = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(item.PlateNumber,ref errormsg);
                    if (emp != null)
                    {
                        BaseEmployee baseEmp = BaseEmployeeServices.QueryByEmployeeId(emp.EmployeeID);
                        if (baseEmp != null)
                        {
                            item.EmployeeName = baseEmp.EmployeeName;
                            item.MobilePhone = baseEmp.MobilePhone;
                            // The department is resolved only when a base employee exists and the
                            // grant for this park and plate has a non-empty DeptID.
                            ParkGrant pkgrant = ParkGrantServices.QueryByParkingAndPlateNumber(ShareData.Parkinfo.PKID, item.PlateNumber);
                            if (pkgrant != null && !string.IsNullOrEmpty(pkgrant.DeptID))
                            {
                                BaseDept dep = BaseDeptServices.QueryDeptByDeptID(pkgrant.DeptID);
                                if (dep != null)
                                {
                                    item.DeptName = dep.DeptName;
                                }
                            }
                        }
                    }

                    ParkGate gate = null;
                    if (ShareData.Gates.ContainsKey(item.EntranceGateID))
                    {
                        gate = ShareData.Gates[item.EntranceGateID];
                    }
                    if (gate != null)
                    {
                        item.InGateName = gate.GateName;
                    }
                    var user = ShareData.SysUsers.Values.Find(u => u.RecordID == item.EntranceOperatorID);
                    if (user != null)
                    {
                        item.InOperatorName = user.UserName;
                    }
                    if (item.IsExit)
                    {
                        gate = null;
                        if (ShareData.Gates.ContainsKey(item.ExitGateID))
                        {
                            gate = ShareData.Gates[item.ExitGateID];
                        }
                        if (gate != null)
                        {
                            item.OutGateName = gate.GateName;
                        }
                        TimeSpan t = item.ExitTime - item.EntranceTime;
                        item.LongTime = t.Days > 0 ? t.ToString(@"dd\天hh\小\时mm\分\钟ss\秒") : t.ToString(@"hh\小\时mm\分\钟ss\秒");
                        // As in DoBindData, a record with no entry gate id gets a fixed zero
                        // duration.
                        if (string.IsNullOrEmpty(item.EntranceGateID))
                        {
                            item.LongTime = "00小时00分00秒";
                        }
                        List<ParkOrder> orders = ParkOrderServices.GetOrderByIORecordID(item.RecordID, ref errormsg);
                        foreach (var order in orders)
                        {
                            item.Money += order.Amount;
                            item.DiscountAmount += order.DiscountAmount;
                            item.PayAmount += order.PayAmount;
                        }

                        user = ShareData.SysUsers.Values.Find(u => u.RecordID == item.ExitOperatorID);
                        if (user != null)
                        {
                            item.OutOperatorName = user.UserName;
                        }

                    }
                }
                catch
                {
                }
            }

            // The same columns as the plain export, with the department placed after the plate
            // number and the certificate columns moved to the end.
            Dictionary<string,string> columns = new Dictionary<string,string>();
            columns.Add("EmployeeName","姓名");
            columns.Add("MobilePhone","电话");
            columns.Add("PlateNumber","车牌号码");
            columns.Add("DeptName","部门");
            columns.Add("CarModelName","车型名称");
            columns.Add("CarTypeName","车类名称");
            columns.Add("EntranceTime","入场时间");
            columns.Add("InGateName","入场通道");
            columns.Add("ExitTime","出场时间");
            columns.Add("OutGateName","出场通道");
            columns.Add("LongTime","停车时长");
            columns.Add("Money","应收");
            columns.Add("PayAmount","实收");
            columns.Add("DiscountAmount","折扣");
            columns.Add("InOperatorName","进场值班人");
            columns.Add("OutOperatorName","出场值班人");
            columns.Add("IDCardName","身份证姓名");
            columns.Add("IDCardNo","身份证号");
            columns.Add("IDCardAddress","身份证地址");
            ExcelHelperEx.ExportToExcel<ParkIORecord>(list,columns.ToList(),"进出记录",null);
        }
        //添加在场车辆
        private void btnAddinPark_Click(object sender,RoutedEventArgs e)
        {
            // Opens the add-on-site-car window modally; the grid is not re-queried when it closes.
            AddInParkPlateWin win = new AddInParkPlateWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }
    }


}
