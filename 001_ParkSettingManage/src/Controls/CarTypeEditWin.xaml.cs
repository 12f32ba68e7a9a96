/*
 * Backs a WPF dialog that creates or edits a ParkCarType record. The constructor fills the lookup
 * lists and defaults, copies an existing car type into the controls when one is passed, and then
 * localizes the labels. btnSave_Click validates the input, calls UpdateModel to copy every control
 * back into a ParkCarType, and saves it through ParkCarTypeServices. On success it closes the
 * dialog with DialogResult true. Selection and check handlers show or hide the panels tied to the
 * chosen base type or option, and picking a seller refills the derate list.
 */
using Common.Entities;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSettingManage.Controls.CarManageSetting;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{

    /// <summary>
    /// CarTypeEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class CarTypeEditWin : BaseWindow
    {
        /// <summary>
        /// Null means the dialog adds a new car type and non-null means it edits this one. After a
        /// successful add it holds the new object, so the caller can read the saved record once the
        /// dialog returns true.
        /// </summary>
        public ParkCarType _model = null;

        /// <summary>
        /// Bound to cbSeller and filled once in the constructor from every seller the service
        /// returns.
        /// </summary>
        ObservableCollection<ParkSeller> Sellers = new ObservableCollection<ParkSeller>();
        /// <summary>
        /// Bound to cbDerate and refilled by cbSeller_SelectionChanged whenever the seller changes.
        /// </summary>
        ObservableCollection<ParkDerate> Derates = new ObservableCollection<ParkDerate>();

        /// <summary>
        /// The item order sets the index that is cast to BaseCarType, so InitUI must add items in
        /// the enum's numeric order.
        /// </summary>
        List<string> BaseCartypeList = new List<string>();
        /// <summary>
        /// Shared by three combo boxes, whose selected index is cast to OverdueToTemp,
        /// NoGatePurview or LotOccupy.
        /// </summary>
        List<string> TurnPassList = new List<string>();

        /// <summary>
        /// Passing no car type opens the dialog in add mode. Passing one fills the controls from
        /// it, and the save step then writes back into that same instance.
        /// </summary>
        public CarTypeEditWin(ParkCarType cartype = null)
        {
            InitializeComponent();
            _model = cartype;

            // Defaults give a confirmation window from today at 00:00 to yesterday at 23:59:59.
            // Because only HH:mm is saved, the defaults become "00:00" and "23:59".
            dtConfirmStart.Value = DateTime.Now.Date;
            dtConfirmEnd.Value = DateTime.Now.Date.AddSeconds(-1);

            // The list is copied into the observable Sellers collection below, so cbSeller shows
            // every seller before any existing SellerID is matched against it.
            List<ParkSeller> sellers = Common.Services.Park.ParkSellerServices.QueryAll();
            cbSeller.ItemsSource = Sellers;
            cbDerate.ItemsSource = Derates;
            // The car model choices are the shared CarModels dictionary values, so the overdue car
            // model lookup further down can select an entry by its dictionary key.
            cbCarModel.ItemsSource = ParkSetting.Common.ShareData.CarModels.Values;
            foreach (ParkSeller s in sellers)
            {
                Sellers.Add(s);
            }
            // InitUI must run before the model is loaded, because it fills the combo lists that
            // the index assignments below depend on.
            InitUI();
            // 窗体为修改
            if (_model != null)
            {
                // Edit mode copies each stored field into its control, and UpdateModel reverses
                // each mapping on save.
                chkRegbookType.IsChecked = _model.RegbookType;

                txtInOutTime.Text = _model.InOutTime.ToString();
                txtCarTypeName.Text = _model.CarTypeName;
                // Setting this index fires cbBaseCarType_SelectionChanged, which resets
                // chkAutoDerate to false. That is why UseSameSellerCharge is loaded later, at
                // chkAutoDerate, and not before this line.
                cbBaseCarType.SelectedIndex = (int)_model.BaseTypeID;
                txtMonthAmount.Text = _model.Amount.ToString();
                cbExpireTurn.SelectedIndex = (int)_model.OverdueToTemp;
                cbNoGatePurview.SelectedIndex = (int)_model.NoGatePurview;
                cbPklotTurn.SelectedIndex = (int)_model.LotOccupy;
                // MaxMonth is stored from 1 upward while the combo index starts at 0. For example,
                // MaxMonth 3 selects index 2, and UpdateModel adds 1 back to save 3.
                cbOnlineChange.SelectedIndex = _model.MaxMonth - 1;
                txtExpirePass.Text = _model.MonthCardExpiredEnterDay.ToString();
                txtConStop.Text = _model.TurnTempTimes.ToString();
                txtConStopTurnBlackList.Text = _model.TurnBlacklistTimes.ToString();
                // YesOrNo fields map Y to checked and anything else to unchecked, and UpdateModel
                // maps checked back to Y and unchecked to N.
                chkCarbitFullEnter.IsChecked = _model.AllowLose == YesOrNo.Y ? true : false;
                chkConfirmIn.IsChecked = _model.AffirmIn == YesOrNo.Y ? true : false;
                chkConfirmOut.IsChecked = _model.AffirmOut == YesOrNo.Y ? true : false;
                chkhulueShouhanzi.IsChecked = _model.IsIgnoreHZ;
                chkInoutEditCarbit.IsChecked = _model.InOutEditCar == YesOrNo.Y ? true : false;
                chkIsPaiqian.IsChecked = _model.IsDispatch;
                chkMohushibie.IsChecked = _model.CarNoLike == YesOrNo.Y ? true : false;
                chkRepeatIn.IsChecked = _model.RepeatIn == YesOrNo.Y ? true : false;
                chkRepeatOut.IsChecked = _model.RepeatOut == YesOrNo.Y ? true : false;
                // AffirmBegin and AffirmEnd are stored as time strings and placed on today's date
                // only so the pickers can display them. For example, "08:30" becomes today at
                // 08:30.
                dtConfirmStart.Value = DateTime.Now.Date.Add(_model.AffirmBegin.ToTimeSpan());
                dtConfirmEnd.Value = DateTime.Now.Date.Add(_model.AffirmEnd.ToTimeSpan());
                chkValueCardNobalanceTurnTemp.IsChecked = _model.ValueCardNobalanceTurnTemp;
                cbNormalCarbitMode.SelectedIndex = _model.NormalCarbitMode;
                chkModifyChargeMoney.IsChecked = _model.ChangeAmount;

                chkIsReserveBit.IsChecked = _model.IsReserveBit;
                chkInoutPrintInfo.IsChecked = _model.InoutPrintInfo;
                chkTurnTempPostsettlement.IsChecked = _model.TurnTempPostsettlement;
                chkIsBillingmonthlycard.IsChecked = _model.IsBillingmonthlycard;
                // Checking this box fires chkAutoDerate_Checked, which makes the seller panel
                // visible.
                chkAutoDerate.IsChecked = _model.UseSameSellerCharge;

                chkOnlyEtcCanEnter.IsChecked = _model.OnlyEtcCanEnter;
                chkEnterRegManageBook.IsChecked = _model.EnterRegManageBook;
                chkCanDerate.IsChecked = _model.CanDerate;
                chkoutPrintAddRemark.IsChecked = _model.PrintAddRemark;
                chkOpenguide.IsChecked = _model.OpenGuide;
                chkNoplateAutoOut.IsChecked = _model.NoplateAutoOut;
                chkIsNeedCapturePaper.IsChecked = _model.IsNeedCapturePaper;
                chkDifAreaNoAllowout.IsChecked = _model.DifAreaNoAllowout;

                chkMonthNeedFeeBantoNest.IsChecked = _model.MonthNeedFeeBantoNest;
                chkMonthNoRecordBantoNest.IsChecked = _model.MonthNoRecordBantoNest;
                chkNestAreaReCheckCarLot.IsChecked = _model.NestAreaReCheckCarLot;
                txtNoIORecordCharge.Text = _model.NoIORecordCharge.ToString();
                // The seconds value is loaded even when it is 0. The warning checkbox is set
                // separately below, only when the value is above zero.
                txtSecondTimes.Text = _model.OutEnterSeconds.ToString();
                chkUseLastPassCarmodel.IsChecked = _model.UseLastPassCarmodel;

                // An overdue car model ID is restored only if it still exists in the shared
                // CarModels. Otherwise the box stays unchecked, and the next save writes an empty
                // ID.
                if (!_model.OverdueTurnCarModel.IsEmpty() && ParkSetting.Common.ShareData.CarModels.ContainsKey(_model.OverdueTurnCarModel))
                {
                    chkOverdueTurnCarModel.IsChecked = true;
                    cbCarModel.SelectedItem = ParkSetting.Common.ShareData.CarModels[_model.OverdueTurnCarModel];
                }
                else
                {
                    chkOverdueTurnCarModel.IsChecked = false;
                }
                // Zero or less means the option is off. On save, unchecking writes 0 back, so the
                // day count field is ignored.
                if (_model.UseNearTimeEnterRecord > 0)
                {
                    chkUseNearTimeEnterRecord.IsChecked = true;
                    txtNearDay.Text = _model.UseNearTimeEnterRecord.ToString();
                }
                else
                {
                    chkUseNearTimeEnterRecord.IsChecked = false;
                }
                // CarbitCalTime follows the same rule: a positive value turns the option on and
                // shows the number of days.
                if (_model.CarbitCalTime > 0)
                {
                    chkCarbitCalTime.IsChecked = true;
                    txtCarbitcalDay.Text = _model.CarbitCalTime.ToString();
                }
                else
                {
                    chkCarbitCalTime.IsChecked = false;
                }
                if (_model.OutEnterSeconds > 0)
                {
                    chkOutEnterWarn.IsChecked = true;
                }

                // Selecting the stored seller fires cbSeller_SelectionChanged, which loads that
                // seller's derates and selects the one matching the model's DerateID.
                if (_model.UseSameSellerCharge)
                {
                    cbSeller.SelectedItem = ICollectionExtension.Find<ParkSeller>(Sellers, (c) => { return c.SellerID == _model.SellerID; });
                }

                // AffirmSpanTime holds ranges such as "08:00-12:00;14:00-18:00". Each part that
                // splits on '-' into exactly two pieces becomes one ConFirmTimespanControl row.
                // Other parts are skipped, and no row limit is applied here.
                if (!_model.AffirmSpanTime.IsEmpty())
                {
                    List<Tuple<TimeSpan, TimeSpan>> ss = new List<Tuple<TimeSpan, TimeSpan>>();
                    foreach (string ts in _model.AffirmSpanTime.Split(';'))
                    {
                        string[] time = ts.Split('-');
                        if (time.Length == 2)
                        {
                            ConFirmTimespanControl cts = new ConFirmTimespanControl();
                            cts.StartSpan = DateTime.Now.Date.Add(time[0].ToTimeSpan());
                            cts.EndSpan = DateTime.Now.Date.Add(time[1].ToTimeSpan());
                            spTimespan.Children.Add(cts);
                        }
                    }
                }
            }

            // Localization runs last, so its visibility changes are applied after the base type
            // selection handler has already run during loading.
            InitLan();
        }
        /// <summary>
        /// Binds the base type and pass rule combo boxes to their lists, fills them with localized
        /// names, and selects the first entry of each.
        /// </summary>
        private void InitUI()
        {
            cbBaseCarType.ItemsSource = BaseCartypeList;
            cbExpireTurn.ItemsSource = TurnPassList;
            cbNoGatePurview.ItemsSource = TurnPassList;
            cbPklotTurn.ItemsSource = TurnPassList;
            // Indexes 0 to 3 are VIP, stored-value, monthly card and temporary car.
            // cbBaseCarType_SelectionChanged relies on the same indexes.
            BaseCartypeList.Add(Common.Core.LanguagerManager.GetLngValue("ln_ctr_vipcar", "贵宾车"));
            BaseCartypeList.Add(Common.Core.LanguagerManager.GetLngValue("ln_ctr_valuecar", "储值车"));
            BaseCartypeList.Add(Common.Core.LanguagerManager.GetLngValue("ln_ctr_monthcar", "月卡车"));
            BaseCartypeList.Add(Common.Core.LanguagerManager.GetLngValue("ln_ctr_tempcar", "临时车"));
            // Index 0 means the car passes as a temporary car and index 1 means entry and exit are
            // blocked, for all three combo boxes using this list.
            TurnPassList.Add(Common.Core.LanguagerManager.GetLngValue("ln_ctr_turntemppass", "转临停进出"));
            TurnPassList.Add(Common.Core.LanguagerManager.GetLngValue("ln_ctr_NoEntryorExit", "禁止进出"));
            // Setting index 0 here fires cbBaseCarType_SelectionChanged, so the VIP layout is
            // shown until a loaded model selects another base type.
            cbBaseCarType.SelectedIndex = 0;
            cbExpireTurn.SelectedIndex = 0;
            cbNoGatePurview.SelectedIndex = 0;
            cbPklotTurn.SelectedIndex = 0;
        }

        /// <summary>
        /// Replaces label texts with the translation for each key, passing the text already on the
        /// control as the fallback.
        /// </summary>
        private void InitLan()
        {
            this.lbbasecartype.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_basecartype", lbbasecartype.Text);
            this.lbcartypename.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_cartypename", lbcartypename.Text);
            this.lbExpirepass.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Expirationandextension", lbExpirepass.Text);
            this.lbGreaterthan0Canuse.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Effectiveafter0", lbGreaterthan0Canuse.Text);
            this.lbInoutTime.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_TimeintervalbetweenAccess", lbInoutTime.Text);
            this.lbmonthamount.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Renewalamount", lbmonthamount.Text);
            this.lbNogatePurview.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Nogatepermission", lbNogatePurview.Text);
            this.lbNorecordCharge.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_NoIORecordCharge", lbNorecordCharge.Text);
            this.lbOverTime.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_beoverdue", lbOverTime.Text);
            this.lbpklotturn.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Parkingspaceoccupation", lbpklotturn.Text);
            this.lbSecond.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Second", lbSecond.Text);
            this.chkCarbitFullEnter.Content = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Fullpositioncanbeentered", chkCarbitFullEnter.Content.ToString());
            this.chkConfirmIn.Content = Common.Core.LanguagerManager.GetLngValue("ln_ctr_affirmin", chkConfirmIn.Content.ToString());
            this.chkConfirmOut.Content = Common.Core.LanguagerManager.GetLngValue("ln_ctr_affirmout", chkConfirmOut.Content.ToString());
            this.chkIsBillingmonthlycard.Content = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Billingmonthlycard", chkIsBillingmonthlycard.Content.ToString());
            this.chkModifyChargeMoney.Content = Common.Core.LanguagerManager.GetLngValue("ln_ctr_ModifyChargeMoney", chkModifyChargeMoney.Content.ToString());
            this.chkMohushibie.Content = Common.Core.LanguagerManager.GetLngValue("ln_ctr_fuzzyrecognition", chkMohushibie.Content.ToString());
            this.chkNoplateAutoOut.Content = Common.Core.LanguagerManager.GetLngValue("ln_ctr_NoplateAutoOut", chkNoplateAutoOut.Content.ToString());
            this.chkOverdueTurnCarModel.Content = Common.Core.LanguagerManager.GetLngValue("ln_ctr_OverdueTurnCarModel", chkOverdueTurnCarModel.Content.ToString());
            this.chkRepeatIn.Content = Common.Core.LanguagerManager.GetLngValue("ln_ctr_RepeatIn", chkRepeatIn.Content.ToString());
            this.chkRepeatOut.Content = Common.Core.LanguagerManager.GetLngValue("ln_ctr_RepeatOut", chkRepeatOut.Content.ToString());
            this.chkValueCardNobalanceTurnTemp.Content = Common.Core.LanguagerManager.GetLngValue("ln_ctr_ValueCardNobalanceTurnTemp", chkValueCardNobalanceTurnTemp.Content.ToString());
            this.gbConfirmTime.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Confirmationtimeofvehicleentryandexit", gbConfirmTime.Header.ToString());
            this.chkInoutEditCarbit.Content = Common.Core.LanguagerManager.GetLngValue("ln_ctr_inouteditcar", chkInoutEditCarbit.Content.ToString());

            // For any language other than CN, a set of options and panels is collapsed.
            // cbBaseCarType_SelectionChanged can later set some of these same controls visible
            // again, such as spMonthOverdueTurnCarModel, chkUseLastPassCarmodel and
            // chkNestAreaReCheckCarLot.
            if (Common.Core.LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                this.lbCarbitRemark.Visibility = Visibility.Collapsed;
                this.chkMonthNeedFeeBantoNest.Visibility = Visibility.Collapsed;
                this.chkUseLastPassCarmodel.Visibility = Visibility.Collapsed;
                this.chkMonthNoRecordBantoNest.Visibility = Visibility.Collapsed;
                this.chkNestAreaReCheckCarLot.Visibility = Visibility.Collapsed;
                this.spMonthOverdueTurnCarModel.Visibility = Visibility.Collapsed;
                this.spOutEnterWarn.Visibility = Visibility.Collapsed;
                this.spAutoDeratesp.Visibility = Visibility.Collapsed;
                this.chkIsNeedCapturePaper.Visibility = Visibility.Collapsed;
                this.chkCanDerate.Visibility = Visibility.Collapsed;
                this.chkDifAreaNoAllowout.Visibility = Visibility.Collapsed;
                this.chkEnterRegManageBook.Visibility = Visibility.Collapsed;
                this.chkOnlyEtcCanEnter.Visibility = Visibility.Collapsed;
                this.chkOpenguide.Visibility = Visibility.Collapsed;
                this.chkoutPrintAddRemark.Visibility = Visibility.Collapsed;
                this.chkInoutPrintInfo.Visibility = Visibility.Collapsed;
                this.chkIsReserveBit.Visibility = Visibility.Collapsed;
                this.chkhulueShouhanzi.Visibility = Visibility.Collapsed;
                this.spCarbitMode.Visibility = Visibility.Collapsed;
                this.chkTurnTempPostsettlement.Visibility = Visibility.Collapsed;
                this.spOnlinechange.Visibility = Visibility.Collapsed;
                this.splangUseNearTimeEnterRecord.Visibility = Visibility.Collapsed;
                this.spCarbitCalTime.Visibility = Visibility.Collapsed;
                this.spTurnBlackList.Visibility = Visibility.Collapsed;
                this.chkRegbookType.Visibility = Visibility.Collapsed;
            }

        }
        /// <summary>
        /// Validation stops at the first failed check and shows an error for five seconds. The
        /// dialog stays open until a save succeeds.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtCarTypeName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入名称", MessageType.Error, 5);
                return;
            }

            // The renewal amount must not exceed 50000. For example, "60000" is rejected and
            // "50000" passes.
            if (txtMonthAmount.Text.ToDecimal() > 50000)
            {
                MessageHelper.Show("续费月租金有误", MessageType.Error, 5);
                return;
            }
            // Auto derate needs both a seller and a derate rule, because UpdateModel reads both
            // selections without further checks.
            if (chkAutoDerate.IsChecked.Value && (cbSeller.SelectedItem == null || cbDerate.SelectedItem == null))
            {
                MessageHelper.Show("请选择商家或者减免规则，减免规则使用按时全免", MessageType.Error, 5);
                return;
            }

            // In edit mode, UpdateModel writes into the caller's object before Update runs, so
            // that object holds the edited values even if the update returns false.
            if (_model != null)
            {
                UpdateModel(_model);
                if (!Common.Services.ParkCarTypeServices.Update(_model))
                {
                    MessageHelper.Show("修改车类失败", MessageType.Error, 5);
                    return;
                }
                this.DialogResult = true;
            }
            else
            {
                // In add mode, a fresh object is filled and stored in _model only after Add
                // succeeds.
                ParkCarType t = new ParkCarType();
                UpdateModel(t);
                if (!Common.Services.ParkCarTypeServices.Add(t))
                {
                    MessageHelper.Show("添加车类失败", MessageType.Error, 5);
                    return;
                }
                _model = t;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Copies every control into the given model, along with the current park's PKID. The
        /// IsChecked.Value reads require each checkbox to hold true or false rather than null.
        /// </summary>
        private void UpdateModel(ParkCarType model)
        {
            model.RegbookType = chkRegbookType.IsChecked.Value;
            model.InOutTime = txtInOutTime.Text.ToInt();
            model.PKID = ParkSetting.Common.ShareData.Parkinfo.PKID;
            model.CarTypeName = txtCarTypeName.Text;
            // The base type and the three pass rule enums are taken straight from the combo
            // indexes built in InitUI.
            model.BaseTypeID = (BaseCarType)cbBaseCarType.SelectedIndex;
            model.Amount = txtMonthAmount.Text.ToDecimal();
            model.OverdueToTemp = (OverdueToTemp)cbExpireTurn.SelectedIndex;
            model.NoGatePurview = (NoGatePurview)cbNoGatePurview.SelectedIndex;
            model.LotOccupy = (LotOccupy)cbPklotTurn.SelectedIndex;
            model.MaxMonth = cbOnlineChange.SelectedIndex + 1;
            model.MonthCardExpiredEnterDay = txtExpirePass.Text.ToInt();
            model.TurnTempTimes = txtConStop.Text.ToInt();
            model.TurnBlacklistTimes = txtConStopTurnBlackList.Text.ToInt();
            model.AllowLose = chkCarbitFullEnter.IsChecked == true ? YesOrNo.Y : YesOrNo.N;
            model.AffirmIn = chkConfirmIn.IsChecked == true ? YesOrNo.Y : YesOrNo.N;
            model.AffirmOut = chkConfirmOut.IsChecked == true ? YesOrNo.Y : YesOrNo.N;
            model.IsIgnoreHZ = chkhulueShouhanzi.IsChecked.Value;
            model.InOutEditCar = chkInoutEditCarbit.IsChecked == true ? YesOrNo.Y : YesOrNo.N;
            model.IsDispatch = chkIsPaiqian.IsChecked.Value;
            model.CarNoLike = chkMohushibie.IsChecked == true ? YesOrNo.Y : YesOrNo.N;
            model.RepeatIn = chkRepeatIn.IsChecked == true ? YesOrNo.Y : YesOrNo.N;
            model.RepeatOut = chkRepeatOut.IsChecked == true ? YesOrNo.Y : YesOrNo.N;
            // Only hours and minutes are kept. The default end of 23:59:59 is saved as "23:59".
            model.AffirmBegin = (dtConfirmStart.Value.Value).ToString("HH:mm");
            model.AffirmEnd = (dtConfirmEnd.Value.Value).ToString("HH:mm");
            model.ValueCardNobalanceTurnTemp = chkValueCardNobalanceTurnTemp.IsChecked.Value;
            model.NormalCarbitMode = cbNormalCarbitMode.SelectedIndex;
            model.ChangeAmount = chkModifyChargeMoney.IsChecked.Value;

            model.IsReserveBit = chkIsReserveBit.IsChecked.Value;
            model.InoutPrintInfo = chkInoutPrintInfo.IsChecked.Value;
            model.TurnTempPostsettlement = chkTurnTempPostsettlement.IsChecked.Value;
            model.IsBillingmonthlycard = chkIsBillingmonthlycard.IsChecked.Value;
            model.UseSameSellerCharge = chkAutoDerate.IsChecked.Value;

            model.OnlyEtcCanEnter = chkOnlyEtcCanEnter.IsChecked.Value;
            model.EnterRegManageBook = chkEnterRegManageBook.IsChecked.Value;
            model.CanDerate = chkCanDerate.IsChecked.Value;
            model.NoIORecordCharge = txtNoIORecordCharge.Text.ToDecimal();
            model.PrintAddRemark = chkoutPrintAddRemark.IsChecked.Value;
            model.NoplateAutoOut = chkNoplateAutoOut.IsChecked.Value;
            model.DifAreaNoAllowout = chkDifAreaNoAllowout.IsChecked.Value;
            model.MonthNeedFeeBantoNest = chkMonthNeedFeeBantoNest.IsChecked.Value;
            model.MonthNoRecordBantoNest = chkMonthNoRecordBantoNest.IsChecked.Value;
            model.NestAreaReCheckCarLot = chkNestAreaReCheckCarLot.IsChecked.Value;
            model.OpenGuide = chkOpenguide.IsChecked.Value;
            model.IsNeedCapturePaper = chkIsNeedCapturePaper.IsChecked.Value;
            model.UseLastPassCarmodel = chkUseLastPassCarmodel.IsChecked.Value;
            // Like the other optional numbers below, OutEnterSeconds is stored only while its
            // checkbox is on, and 0 is written otherwise.
            if (chkOutEnterWarn.IsChecked.Value)
            {
                model.OutEnterSeconds = txtSecondTimes.Text.ToInt();
            }
            else
            {
                model.OutEnterSeconds = 0;
            }
            // btnSave_Click has already required both selections when this option is on. When it
            // is off, both IDs are cleared to empty strings.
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

            // Without a checked box and a selected car model, the overdue car model ID is cleared.
            if (chkOverdueTurnCarModel.IsChecked.Value && cbCarModel.SelectedItem != null)
            {
                model.OverdueTurnCarModel = (cbCarModel.SelectedItem as ParkCarModel).CarModelID;
            }
            else
            {
                model.OverdueTurnCarModel = "";
            }

            if (chkUseNearTimeEnterRecord.IsChecked.Value)
            {
                model.UseNearTimeEnterRecord = txtNearDay.Text.ToInt();
            }
            else
            {
                model.UseNearTimeEnterRecord = 0;
            }

            if (chkCarbitCalTime.IsChecked.Value)
            {
                model.CarbitCalTime = txtCarbitcalDay.Text.ToInt();
            }
            else
            {
                model.CarbitCalTime = 0;
            }

            // Rows are joined as "HH:mm-HH:mm" pairs separated by ';'. For example, two rows give
            // "08:00-12:00;14:00-18:00". If no child is a ConFirmTimespanControl, the list stays
            // empty and the existing AffirmSpanTime is left unchanged.
            if (spTimespan.Children.Count > 0)
            {
                List<string> ss = new List<string>();
                foreach (object o in spTimespan.Children)
                {
                    ConFirmTimespanControl ts = o as ConFirmTimespanControl;
                    if (ts != null)
                    {
                        ss.Add(ts.StartSpan.ToString("HH:mm") + "-" + ts.EndSpan.ToString("HH:mm"));
                    }
                }
                if (ss.Count > 0)
                {
                    model.AffirmSpanTime = ss.Join(";");
                }
            }
            else
            {
                model.AffirmSpanTime = "";
            }
        }

        /// <summary>
        /// Setting DialogResult false closes the dialog without saving or changing the model.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Hides every base-type-specific control, then shows only those for the selected index.
        /// Index 0 (VIP) shows none of them.
        /// </summary>
        private void cbBaseCarType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbBaseCarType.SelectedItem == null)
                return;
            // Returns early if the panel field is not yet assigned, which covers the event firing
            // while the window is still being built.
            if (spCarType == null)
                return;

            int index = cbBaseCarType.SelectedIndex;
            //全部隐藏

            chkDifAreaNoAllowout.Visibility = Visibility.Collapsed;
            chkNoplateAutoOut.Visibility = Visibility.Collapsed;
            chkValueCardNobalanceTurnTemp.Visibility = Visibility.Collapsed;
            spAutoDerate.Visibility = Visibility.Collapsed;
            chkModifyChargeMoney.Visibility = Visibility.Collapsed;
            spCarType.Visibility = Visibility.Collapsed;
            // Any base type change turns auto derate off, which also hides the seller panel
            // through the Unchecked handler. The user must re-enable it after switching types.
            chkAutoDerate.IsChecked = false;
            spNoIORecordCharge.Visibility = Visibility.Collapsed;
            spMonthOverdueTurnCarModel.Visibility = Visibility.Collapsed;
            chkUseLastPassCarmodel.Visibility = Visibility.Collapsed;
            chkNestAreaReCheckCarLot.Visibility = Visibility.Collapsed;
            sptempUseNearTimeEnterRecord.Visibility = Visibility.Collapsed;

            if (index == 2) //月卡
            {
                spCarType.Visibility = Visibility.Visible;
                chkModifyChargeMoney.Visibility = Visibility.Visible;
                spAutoDerate.Visibility = Visibility.Visible;
                spMonthOverdueTurnCarModel.Visibility = Visibility.Visible;
                chkNestAreaReCheckCarLot.Visibility = Visibility.Visible;
                sptempUseNearTimeEnterRecord.Visibility = Visibility.Visible;
            }
            else if (index == 1)
            {
                chkValueCardNobalanceTurnTemp.Visibility = Visibility.Visible;
                spAutoDerate.Visibility = Visibility.Visible;
            }
            else if (index == 3)
            {
                spNoIORecordCharge.Visibility = Visibility.Visible;
                chkNoplateAutoOut.Visibility = Visibility.Visible;
                chkDifAreaNoAllowout.Visibility = Visibility.Visible;
                sptempUseNearTimeEnterRecord.Visibility = Visibility.Visible;
                chkUseLastPassCarmodel.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// Derates is cleared first so that derates from the previous seller never stay selectable.
        /// An empty selection leaves the list empty.
        /// </summary>
        private void cbSeller_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Derates.Clear();
            if (cbSeller == null || cbSeller.SelectedItem == null)
            {
                return;
            }

            string SellerID = (cbSeller.SelectedItem as ParkSeller).SellerID;
            List<ParkDerate> ds = Common.Services.Park.ParkDerateServices.QueryBySellerID(SellerID);
            foreach (ParkDerate d in ds)
            {
                // Only the two full-fee derate types are offered. This matches the save error
                // message, which asks for a full-waiver rule.
                if (d.DerateType == DerateType.FullFeeAuthorization || d.DerateType == DerateType.FullFeeOnTime)
                    Derates.Add(d);
            }

            // A new car type defaults to the first derate. An edited one selects the derate
            // matching its saved DerateID.
            if (Derates.Count > 0)
            {
                if (_model == null)
                    cbDerate.SelectedIndex = 0;
                else
                {
                    cbDerate.SelectedItem = ICollectionExtension.Find<ParkDerate>(Derates, (c) => { return c.DerateID == _model.DerateID; });
                }
            }
        }

        /// <summary>
        /// The seller and derate panel is visible only while auto derate is checked.
        /// </summary>
        private void chkAutoDerate_Checked(object sender, RoutedEventArgs e)
        {
            spSeller.Visibility = Visibility.Visible;
        }

        private void chkAutoDerate_Unchecked(object sender, RoutedEventArgs e)
        {
            spSeller.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the seconds field only while the in-out warning is enabled, matching UpdateModel,
        /// which saves 0 when it is off.
        /// </summary>
        private void chkOutEnterWarn_Checked(object sender, RoutedEventArgs e)
        {
            spkOutEnterWarn.Visibility = Visibility.Visible;
        }

        private void chkOutEnterWarn_Unchecked(object sender, RoutedEventArgs e)
        {
            spkOutEnterWarn.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the car model picker only while the overdue car model switch is on.
        /// </summary>
        private void chkOverdueTurnCarModel_Checked(object sender, RoutedEventArgs e)
        {
            spkOverdueTurnCarModel.Visibility = Visibility.Visible;
        }

        private void chkOverdueTurnCarModel_Unchecked(object sender, RoutedEventArgs e)
        {
            spkOverdueTurnCarModel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Adds at most five confirmation rows. Each new row starts with the control's own default
        /// times.
        /// </summary>
        private void btnAddTimespan_Click(object sender, RoutedEventArgs e)
        {
            if (spTimespan.Children.Count >= 5)
                return;
            ConFirmTimespanControl cts = new ConFirmTimespanControl();
            spTimespan.Children.Add(cts);
        }

        /// <summary>
        /// The day count field for recent entry records appears only while its checkbox is on.
        /// </summary>
        private void chkUseNearTimeEnterRecord_Checked(object sender, RoutedEventArgs e)
        {
            spUseNearTimeEnterRecord.Visibility = Visibility.Visible;
        }

        private void chkUseNearTimeEnterRecord_Unchecked(object sender, RoutedEventArgs e)
        {
            spUseNearTimeEnterRecord.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The day count field for the parking space calculation appears only while its checkbox is
        /// on.
        /// </summary>
        private void chkCarbitCalTime_Checked(object sender, RoutedEventArgs e)
        {
            spUseCarbitCalTime.Visibility = Visibility.Visible;
        }

        private void chkCarbitCalTime_Unchecked(object sender, RoutedEventArgs e)
        {
            spUseCarbitCalTime.Visibility = Visibility.Collapsed;
        }

    }
}
