/*
 * A modal WPF dialog that creates or edits one parking fee rule for a given area, car type and car
 * model, and saves it through ParkFeeRuleServices. The constructor fills the selectors from the
 * ShareData caches, builds the option lists in InitUI, copies an existing ParkFeeRuleView into the
 * controls when one is passed, and then localizes the labels in InitLan. The fee-cycle combo box
 * switches the layout between one period, a day/night pair, or a custom script panel. On save,
 * every control is written back into one ParkFeeRuleView, which is checked for an area clash and
 * then added or updated, and DialogResult reports the outcome to the caller.
 */
namespace ParkSettingManage.Controls
{
    using Common.Core;
    using Common.Entities;
    using Common.Services;
    using Common.Services.Park;
    using Framework.Controls;
    using Framework.Utils.Enums;
    using Framework.Utils.Helpers;
    using global::ParkSetting.Common;
    using global::ParkSettingManage.Controls.CarManageSetting;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    /// <summary>
    /// FeeRuleEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class FeeRuleEditWin : BaseWindow
    {
        /// <summary>
        /// Null means the dialog is creating a new rule; btnSave_Click creates the view only then.
        /// When the caller passes a model, save writes into that same object, so the caller sees
        /// the edits even if a later check makes save return early.
        /// </summary>
        private ParkFeeRuleView _ParkFeeRuleView = null;

        /// <summary>
        /// 算费规则
        /// </summary>
        private List<string> CircleFeeTypeList = new List<string>();

        /// <summary>
        /// 过度策略
        /// </summary>
        private List<string> FeeContainList = new List<string>();

        /// <summary>
        /// 收费规则
        /// </summary>
        private List<string> ChargefeetypeList = new List<string>();

        /// <summary>
        /// Control order matters here: InitUI sets every option combo box to index 0 before the
        /// model's values override those defaults, and InitLan runs last so labels are translated
        /// after the selection handlers have already updated them.
        /// </summary>
        public FeeRuleEditWin(ParkFeeRuleView model = null)
        {
            this.InitializeComponent();
            this.cbCarModel.ItemsSource = ShareData.CarModels.Values;
            // Only value, temporary, and billable monthly-card car types can carry a fee rule;
            // monthly types without IsBillingmonthlycard are left out of the list.
            this.cbCarType.ItemsSource = ShareData.CarTypes.Values.FindCollection(c =>
                c.BaseTypeID == BaseCarType.Value ||
               c.BaseTypeID == BaseCarType.Temporary ||
               (c.BaseTypeID == BaseCarType.Month && c.IsBillingmonthlycard));
            this.cbArea.ItemsSource = ShareData.Areas.Values;
            // Preselects the car model marked as default, for a new rule.
            this.cbCarModel.SelectedItem = ShareData.CarModels.Values.Find(c => c.IsDefault == YesOrNo.Y);
            // The default day period is 08:00–20:00 today, and the night period is its complement,
            // 20:00–08:00.
            this.dtTimeStart.Value = DateTime.Now.Date.AddHours(8);
            this.dtTimeEnd.Value = DateTime.Now.Date.AddHours(20);
            this.dtNightTimeStart.Value = DateTime.Now.Date.AddHours(20);
            this.dtNightTimeEnd.Value = DateTime.Now.Date.AddHours(8);
            this.InitUI();
            if (model != null)
            {
                this._ParkFeeRuleView = model;
                this.txtRuleText.Text = model.RuleText;
                this.txtRuleName.Text = model.RuleName;
                // Each ID is looked up in the cache before use, so an ID whose entry no longer
                // exists leaves the combo box on its default rather than throwing.
                if (ShareData.CarModels.ContainsKey(model.CarModelID))
                {
                    this.cbCarModel.SelectedItem = ShareData.CarModels[model.CarModelID];
                }
                if (ShareData.CarTypes.ContainsKey(model.CarTypeID))
                {
                    this.cbCarType.SelectedItem = ShareData.CarTypes[model.CarTypeID];
                }
                if (ShareData.Areas.ContainsKey(model.AreaID))
                {
                    this.cbArea.SelectedItem = ShareData.Areas[model.AreaID];
                }
                // The FeeType and LoopType enums are offset by one from the list positions. For
                // example, a FeeType with value 3 selects index 2, the day/night item, and save
                // adds the 1 back.
                this.cbCircleFeeType.SelectedIndex = (int)(model.FeeType) - 1;
                this.cbFeeContain.SelectedIndex = (int)(this._ParkFeeRuleView.FirstLoopType) - 1;
                this.txtMaxFee.Text = this._ParkFeeRuleView.FirstLimit.ToString("f2");
                // Unlike FeeType and LoopType, FeeRuleTypes is stored as the raw index: 0 charges
                // by time and 1 charges per visit.
                this.cbChargeFeeType.SelectedIndex = this._ParkFeeRuleView.FirstFeeRuleTypes;
                this.txtFreeTime.Text = this._ParkFeeRuleView.FirstFreeTime.ToString();
                this.txtFirstTime.Text = this._ParkFeeRuleView.FirstFirstTime.ToString();
                this.txtFirstFee.Text = this._ParkFeeRuleView.FirstFirstFee.ToString("f2");
                this.txtSecondTime.Text = this._ParkFeeRuleView.FirstLoop1PerTime.ToString();
                this.txtSecondFee.Text = this._ParkFeeRuleView.FirstLoop1PerFee.ToString("f2");
                this.txtStopFee.Text = this._ParkFeeRuleView.FirstLoop2PerFee.ToString("f2");
                this.txtStopTime.Text = this._ParkFeeRuleView.FirstLoop2Start.ToString();
                this.txtEverTime.Text = this._ParkFeeRuleView.FirstLoop2PerTime.ToString();
                // Times are stored as strings and turned back into DateTime values for the
                // pickers.
                this.dtTimeStart.Value = this._ParkFeeRuleView.FirstStartTime.ToDateTime();
                this.dtTimeEnd.Value = this._ParkFeeRuleView.FirstEndTime.ToDateTime();
                // Supplement is stored as an int flag, where 1 ticks the box and any other value
                // clears it.
                this.chkIsBushi.IsChecked = this._ParkFeeRuleView.FirstSupplement == 1 ? true : false;
                this.cbNightFeeContain.SelectedIndex = (int)(this._ParkFeeRuleView.LastLoopType) - 1;
                this.txtNightMaxFee.Text = this._ParkFeeRuleView.LastLimit.ToString("f2");
                this.cbNightChargeFeeType.SelectedIndex = this._ParkFeeRuleView.LastFeeRuleTypes;
                this.txtNightFreeTime.Text = this._ParkFeeRuleView.LastFreeTime.ToString();
                this.txtNightFirstTime.Text = this._ParkFeeRuleView.LastFirstTime.ToString();
                this.txtNightFirstFee.Text = this._ParkFeeRuleView.LastFirstFee.ToString("f2");
                this.txtNightSecondTime.Text = this._ParkFeeRuleView.LastLoop1PerTime.ToString();
                this.txtNightSecondFee.Text = this._ParkFeeRuleView.LastLoop1PerFee.ToString("f2");
                this.txtNightStopFee.Text = this._ParkFeeRuleView.LastLoop2PerFee.ToString("f2");
                this.txtNightStopTime.Text = this._ParkFeeRuleView.LastLoop2Start.ToString();
                this.txtNightEverTime.Text = this._ParkFeeRuleView.LastLoop2PerTime.ToString();
                this.dtNightTimeStart.Value = this._ParkFeeRuleView.LastStartTime.ToDateTime();
                this.dtNightTimeEnd.Value = this._ParkFeeRuleView.LastEndTime.ToDateTime();
                this.chkNightIsBushi.IsChecked = this._ParkFeeRuleView.LastSupplement == 1 ? true : false;
            }
            this.InitLan();
        }

        /// <summary>
        /// The day and night combo boxes share the same FeeContainList and ChargefeetypeList
        /// instances, so both offer the same choices in the same order. That order is what the
        /// index-to-enum mapping in the constructor and in btnSave_Click depends on.
        /// </summary>
        private void InitUI()
        {
            this.cbCircleFeeType.ItemsSource = this.CircleFeeTypeList;
            this.cbNightFeeContain.ItemsSource = this.FeeContainList;
            this.cbFeeContain.ItemsSource = this.FeeContainList;
            this.cbChargeFeeType.ItemsSource = this.ChargefeetypeList;
            this.cbNightChargeFeeType.ItemsSource = this.ChargefeetypeList;
            // 算费方式
            this.CircleFeeTypeList.Add(LanguagerManager.GetLngValue("ln_ctr_24hours", "24小时"));
            this.CircleFeeTypeList.Add(LanguagerManager.GetLngValue("ln_ctr_12hours", "12小时"));
            this.CircleFeeTypeList.Add(LanguagerManager.GetLngValue("ln_ctr_dayandnight", "白天黑夜"));
            this.CircleFeeTypeList.Add(LanguagerManager.GetLngValue("ln_ctr_naturaday", "自然天"));
            this.CircleFeeTypeList.Add(LanguagerManager.GetLngValue("ln_ctr_Custom", "自定义"));
            // 过度策略
            this.FeeContainList.Add(LanguagerManager.GetLngValue("ln_ctr_efsafs", "不含免费段与首段"));
            this.FeeContainList.Add(LanguagerManager.GetLngValue("ln_ctr_itfsbnitfs", "含首段不含免费段"));
            this.FeeContainList.Add(LanguagerManager.GetLngValue("ln_ctr_ifpafp", "含免费时段与首时段"));
            this.ChargefeetypeList.Add(LanguagerManager.GetLngValue("ln_ctr_bytime", "按时计费"));
            this.ChargefeetypeList.Add(LanguagerManager.GetLngValue("ln_ctr_bytimes", "按次计费"));
            // Setting index 0 on cbCircleFeeType runs CbFeeType_SelectionChanged, which lays out
            // the panels for the 24-hour cycle.
            this.cbCircleFeeType.SelectedIndex = 0;
            this.cbNightFeeContain.SelectedIndex = 0;
            this.cbFeeContain.SelectedIndex = 0;
            this.cbChargeFeeType.SelectedIndex = 0;
            this.cbNightChargeFeeType.SelectedIndex = 0;
        }

        /// <summary>
        /// Each lookup passes the control's current XAML text as the fallback, so a missing
        /// language key leaves the original text in place.
        /// </summary>
        private void InitLan()
        {
            this.Title = LanguagerManager.GetLngValue("ln_ctr_Chargingstandard", Title);

            this.lbArea.Text = LanguagerManager.GetLngValue("ln_ctr_areaname", lbArea.Text);
            this.lbcarmodelname.Text = LanguagerManager.GetLngValue("ln_ctr_carmodelname", lbcarmodelname.Text);
            this.lbCartypename.Text = LanguagerManager.GetLngValue("ln_ctr_cartypename", lbCartypename.Text);
            this.lbChargefeetype.Text = LanguagerManager.GetLngValue("ln_ctr_Chargefeetype", lbChargefeetype.Text);
            this.lbcirclefeetype.Text = LanguagerManager.GetLngValue("ln_ctr_circlefeetype", lbcirclefeetype.Text);
            this.lbCridaymodel.Text = LanguagerManager.GetLngValue("ln_ctr_Cridaymodel", lbCridaymodel.Text);
            this.lbfeecontain.Text = LanguagerManager.GetLngValue("ln_ctr_feecontain", lbfeecontain.Text);
            this.lbFeeruleName.Text = LanguagerManager.GetLngValue("ln_ctr_Rulename", lbFeeruleName.Text);
            this.lbfeetxt.Text = LanguagerManager.GetLngValue("ln_ctr_feetxt", lbfeetxt.Text);
            this.lbFirstfee.Text = LanguagerManager.GetLngValue("ln_ctr_chargefee", lbFirstfee.Text);
            this.lbFirstTime.Text = LanguagerManager.GetLngValue("ln_ctr_FirstTime", lbFirstTime.Text);
            this.lbFreeTime.Text = LanguagerManager.GetLngValue("ln_ctr_FreeTime", lbFreeTime.Text);
            this.lbMaxfee.Text = LanguagerManager.GetLngValue("ln_ctr_Maxfee", lbMaxfee.Text);
            this.lbmintues.Text = LanguagerManager.GetLngValue("ln_ctr_mintues", lbmintues.Text);
            this.lbmintues2.Text = LanguagerManager.GetLngValue("ln_ctr_mintues", lbmintues2.Text);
            this.lbmintues3.Text = LanguagerManager.GetLngValue("ln_ctr_mintues", lbmintues3.Text);
            this.lbmintues4.Text = LanguagerManager.GetLngValue("ln_ctr_mintues", lbmintues4.Text);
            this.lbMintues5.Text = LanguagerManager.GetLngValue("ln_ctr_mintues", lbMintues5.Text);
            this.lbmintues8.Text = LanguagerManager.GetLngValue("ln_ctr_mintues", lbmintues8.Text);
            this.lbmintueslast.Text = LanguagerManager.GetLngValue("ln_ctr_mintues", lbmintueslast.Text);
            this.lbMintunes6.Text = LanguagerManager.GetLngValue("ln_ctr_mintues", lbMintunes6.Text);
            this.lbmintunes7.Text = LanguagerManager.GetLngValue("ln_ctr_mintues", lbmintunes7.Text);
            this.lbmoney.Text = LanguagerManager.GetLngValue("ln_ctr_money", lbmoney.Text);
            this.lbmoney2.Text = LanguagerManager.GetLngValue("ln_ctr_money", lbmoney2.Text);
            this.lbmoney3.Text = LanguagerManager.GetLngValue("ln_ctr_money", lbmoney3.Text);
            this.lbmoney4.Text = LanguagerManager.GetLngValue("ln_ctr_money", lbmoney4.Text);
            this.lbmoney5.Text = LanguagerManager.GetLngValue("ln_ctr_money", lbmoney5.Text);
            this.lbmoney6.Text = LanguagerManager.GetLngValue("ln_ctr_money", lbmoney6.Text);
            this.lbmoney7.Text = LanguagerManager.GetLngValue("ln_ctr_money", lbmoney7.Text);
            this.lbmoney8.Text = LanguagerManager.GetLngValue("ln_ctr_money", lbmoney8.Text);
            this.lbNight.Text = LanguagerManager.GetLngValue("ln_ctr_night", lbNight.Text);
            this.lbnightchargefeetype.Text = LanguagerManager.GetLngValue("ln_ctr_Chargefeetype", lbnightchargefeetype.Text);
            this.lbnightevertime.Text = LanguagerManager.GetLngValue("ln_ctr_evertime", lbnightevertime.Text);
            this.lbnightFeecontain.Text = LanguagerManager.GetLngValue("ln_ctr_feecontain", lbnightFeecontain.Text);
            this.lbNightfirstfee.Text = LanguagerManager.GetLngValue("ln_ctr_chargefee", lbNightfirstfee.Text);
            this.lbNightfirsttime.Text = LanguagerManager.GetLngValue("ln_ctr_FirstTime", lbNightfirsttime.Text);
            this.lbNightfreetime.Text = LanguagerManager.GetLngValue("ln_ctr_FreeTime", lbNightfreetime.Text);
            this.lbNightmaxfee.Text = LanguagerManager.GetLngValue("ln_ctr_Maxfee", lbNightmaxfee.Text);
            this.lbnightsecondfee.Text = LanguagerManager.GetLngValue("ln_ctr_chargefee", lbnightsecondfee.Text);
            this.lbnightstopfee.Text = LanguagerManager.GetLngValue("ln_ctr_chargefee", lbnightstopfee.Text);
            this.lbNightstoptime.Text = LanguagerManager.GetLngValue("ln_ctr_overtime", lbNightstoptime.Text);
            this.lbNightTimeend.Text = LanguagerManager.GetLngValue("ln_ctr_endtime", lbNightTimeend.Text);
            this.lbnightTimestart.Text = LanguagerManager.GetLngValue("ln_ctr_strattime", lbnightTimestart.Text);
            this.lbsecondfee.Text = LanguagerManager.GetLngValue("ln_ctr_chargefee", lbsecondfee.Text);
            this.lbSecondTime.Text = LanguagerManager.GetLngValue("ln_ctr_overFirsttime", lbSecondTime.Text);
            this.lbstopfee.Text = LanguagerManager.GetLngValue("ln_ctr_chargefee", lbstopfee.Text);
            this.lbstoptime.Text = LanguagerManager.GetLngValue("ln_ctr_overtime", lbstoptime.Text);
            this.lbTimeEnd.Text = LanguagerManager.GetLngValue("ln_ctr_endtime", lbTimeEnd.Text);
            this.lbTimestart.Text = LanguagerManager.GetLngValue("ln_ctr_strattime", lbTimestart.Text);
            this.lbovertime.Text = LanguagerManager.GetLngValue("ln_ctr_overFirsttime", lbovertime.Text);
            this.lbDay.Text = LanguagerManager.GetLngValue("ln_ctr_day", lbDay.Text);
            this.lbNight.Text = LanguagerManager.GetLngValue("ln_ctr_night", lbNight.Text);
            // Both the day and the night checkbox take their translated text from the day
            // checkbox's content.
            this.chkNightIsBushi.Content = this.chkIsBushi.Content = LanguagerManager.GetLngValue("ln_ctr_Crosssupplement", this.chkIsBushi.Content.ToString());
            // The help button is hidden for every language other than Chinese, since the help
            // document it opens has a Chinese file name.
            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                btnSettingInfo.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 保存按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in this order and stop at the first failure with an error message.
            // Nothing is written to the view until all four pass.
            if (this.txtRuleName.Text.IsEmpty())
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_entername", "请输入名称"), MessageType.Error);
                return;
            }
            if (this.cbCarModel.SelectedItem == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择车型"), MessageType.Error);
                return;
            }
            if (this.cbCarType.SelectedItem == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择车类"), MessageType.Error);
                return;
            }
            if (this.cbArea.SelectedItem == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择区域"), MessageType.Error);
                return;
            }
            if (this._ParkFeeRuleView == null)
            {
                this._ParkFeeRuleView = new ParkFeeRuleView();
            }
            // These casts rely on the combo boxes being bound to the cached ParkArea, ParkCarModel
            // and ParkCarType collections set up in the constructor.
            var area = this.cbArea.SelectedItem as ParkArea;
            var carModel = this.cbCarModel.SelectedItem as ParkCarModel;
            var carType = this.cbCarType.SelectedItem as ParkCarType;
            this._ParkFeeRuleView.RuleText = this.txtRuleText.Text;
            this._ParkFeeRuleView.AreaID = area.AreaID;
            this._ParkFeeRuleView.RuleName = this.txtRuleName.Text;
            // Adds 1 to turn the zero-based list position back into the enum value, mirroring the
            // constructor.
            this._ParkFeeRuleView.FeeType = (FeeType)(this.cbCircleFeeType.SelectedIndex + 1);
            this._ParkFeeRuleView.CarTypeID = carType.CarTypeID;
            this._ParkFeeRuleView.CarModelID = carModel.CarModelID;
            this._ParkFeeRuleView.ParkingID = ShareData.Parkinfo.PKID;
            this._ParkFeeRuleView.FirstLoopType = (LoopType)(this.cbFeeContain.SelectedIndex + 1);
            this._ParkFeeRuleView.LastLoopType = (LoopType)(this.cbNightFeeContain.SelectedIndex + 1);
            this._ParkFeeRuleView.FirstLimit = this.txtMaxFee.Text.ToDecimal();
            this._ParkFeeRuleView.LastLimit = this.txtNightMaxFee.Text.ToDecimal();
            // Times are saved as 24-hour "HH:mm" strings, for example 20:00 becomes "20:00".
            // Value.Value assumes both pickers hold a value.
            this._ParkFeeRuleView.FirstStartTime = this.dtTimeStart.Value.Value.ToString("HH:mm");
            // The night period is not read from the night pickers. It is saved as the complement
            // of the day period: night start is the day end and night end is the day start, so day
            // 08:00–20:00 gives night 20:00–08:00.
            this._ParkFeeRuleView.LastStartTime = this.dtTimeEnd.Value.Value.ToString("HH:mm");
            this._ParkFeeRuleView.FirstEndTime = this.dtTimeEnd.Value.Value.ToString("HH:mm");
            this._ParkFeeRuleView.LastEndTime = this.dtTimeStart.Value.Value.ToString("HH:mm");
            this._ParkFeeRuleView.FirstSupplement = this.chkIsBushi.IsChecked.Value ? 1 : 0;
            this._ParkFeeRuleView.LastSupplement = this.chkNightIsBushi.IsChecked.Value ? 1 : 0;
            this._ParkFeeRuleView.FirstFreeTime = this.txtFreeTime.Text.ToInt();
            this._ParkFeeRuleView.LastFreeTime = this.txtNightFreeTime.Text.ToInt();
            this._ParkFeeRuleView.FirstFeeRuleTypes = this.cbChargeFeeType.SelectedIndex;
            this._ParkFeeRuleView.LastFeeRuleTypes = this.cbNightChargeFeeType.SelectedIndex;
            this._ParkFeeRuleView.FirstFirstTime = this.txtFirstTime.Text.ToInt();
            this._ParkFeeRuleView.LastFirstTime = this.txtNightFirstTime.Text.ToInt();
            this._ParkFeeRuleView.FirstFirstFee = this.txtFirstFee.Text.ToDecimal();
            this._ParkFeeRuleView.LastFirstFee = this.txtNightFirstFee.Text.ToDecimal();
            this._ParkFeeRuleView.FirstLoop1PerTime = this.txtSecondTime.Text.ToInt();
            this._ParkFeeRuleView.LastLoop1PerTime = this.txtNightSecondTime.Text.ToInt();
            this._ParkFeeRuleView.FirstLoop1PerFee = this.txtSecondFee.Text.ToDecimal();
            this._ParkFeeRuleView.LastLoop1PerFee = this.txtNightSecondFee.Text.ToDecimal();
            this._ParkFeeRuleView.FirstLoop2PerTime = this.txtEverTime.Text.ToInt();
            this._ParkFeeRuleView.LastLoop2PerTime = this.txtNightEverTime.Text.ToInt();
            this._ParkFeeRuleView.FirstLoop2PerFee = this.txtStopFee.Text.ToDecimal();
            this._ParkFeeRuleView.LastLoop2PerFee = this.txtNightStopFee.Text.ToDecimal();
            this._ParkFeeRuleView.FirstLoop2Start = this.txtStopTime.Text.ToInt();
            this._ParkFeeRuleView.LastLoop2Start = this.txtNightStopTime.Text.ToInt();
            // The entity is built after every view field is set, so it reflects all of the values
            // above.
            var feerule = this._ParkFeeRuleView.ToParkFeeRule();
            bool isSuccess = false;
            // A blank FeeRuleID marks a rule that has never been saved, so it is added rather than
            // updated.
            if (string.IsNullOrWhiteSpace(this._ParkFeeRuleView.FeeRuleID))
            {
                // Only one rule may exist per parking lot, car type, car model and area. If any
                // rule for the same lot, type and model already uses the chosen area, the add is
                // refused.
                var areaList = ParkFeeRuleServices.QueryFeeRules(this._ParkFeeRuleView.ParkingID, this._ParkFeeRuleView.CarTypeID, this._ParkFeeRuleView.CarModelID);
                if (areaList != null && areaList.Count > 0 && areaList.Exists(p => p.AreaID == this._ParkFeeRuleView.AreaID))
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_Areafeeruleisexits", "该区域已经存在相同的收费规则了"), MessageType.Error);
                    return;
                }
                isSuccess = ParkFeeRuleServices.Add(feerule);
                if (!isSuccess)
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "添加收费规则失败"), MessageType.Error);
                    return;
                }
                // Setting DialogResult on a modal WPF window closes it and returns true from
                // ShowDialog to the caller.
                this.DialogResult = true;
            }
            else
            {
                var areaList = ParkFeeRuleServices.QueryFeeRules(this._ParkFeeRuleView.ParkingID, this._ParkFeeRuleView.CarTypeID, this._ParkFeeRuleView.CarModelID);
                // When editing, the rule's own record is excluded from the clash check by
                // FeeRuleID. This means saving it unchanged passes, while moving it to an area
                // that another rule already uses is refused.
                if (areaList != null && areaList.Count > 0 && areaList.Exists(p => p.AreaID == this._ParkFeeRuleView.AreaID && p.FeeRuleID != this._ParkFeeRuleView.FeeRuleID))
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_Areafeeruleisexits", "该区域已经存在相同的收费规则了"), MessageType.Error);
                    return;
                }
                isSuccess = ParkFeeRuleServices.Update(feerule);
                if (!isSuccess)
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "修改收费规则失败"), MessageType.Error);
                    return;
                }
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Returning false tells the caller that nothing was saved.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void CbFeeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against the handler running before these named elements are connected, for
            // example while the XAML is still being loaded.
            if (this.lbDay == null || this.spTime == null || this.tbNight == null || this.spUseDefineFeerule == null)
            {
                return;
            }
            // Each change first resets to the tabbed layout with the custom-script panel hidden.
            // The custom branch below reverses that.
            this.tabContent.Visibility = System.Windows.Visibility.Visible;
            this.spUseDefineFeerule.Visibility = System.Windows.Visibility.Collapsed;
            // The first four cycles all show the first tab and only change its heading. The custom
            // cycle (index 4) hides the tabs and shows the script panel instead.
            if (this.cbCircleFeeType.SelectedIndex == 0) // 24小时
            {
                this.tabContent.SelectedIndex = 0;
                this.lbDay.Text = LanguagerManager.GetLngValue("ln_ctr_24hours", "24小时");
            }
            else if (this.cbCircleFeeType.SelectedIndex == 1) // 12小时
            {
                this.tabContent.SelectedIndex = 0;
                this.lbDay.Text = LanguagerManager.GetLngValue("ln_ctr_12hours", "12小时");
            }
            else if (this.cbCircleFeeType.SelectedIndex == 2) // 白天黑夜
            {
                this.tabContent.SelectedIndex = 0;
                this.lbDay.Text = LanguagerManager.GetLngValue("ln_ctr_day", "白天");
            }
            else if (this.cbCircleFeeType.SelectedIndex == 3) // 自然天
            {
                this.tabContent.SelectedIndex = 0;
                this.lbDay.Text = LanguagerManager.GetLngValue("ln_ctr_naturaday", "自然天");
            }
            else if (this.cbCircleFeeType.SelectedIndex == 4) // 自定义
            {
                this.tabContent.Visibility = System.Windows.Visibility.Collapsed;
                this.spUseDefineFeerule.Visibility = System.Windows.Visibility.Visible;
            }
            // The time-range row and the night tab apply only to the day/night cycle (index 2);
            // every other cycle hides them.
            if (this.cbCircleFeeType.SelectedIndex == 2)
            {
                this.spTime.Visibility = System.Windows.Visibility.Visible;
                this.tbNight.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.spTime.Visibility = System.Windows.Visibility.Collapsed;
                this.tbNight.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// When the night tab is opened, its pickers are refilled from the day pickers, so the
        /// night period always shows as the complement of the day period, matching what
        /// btnSave_Click saves.
        /// </summary>
        private void TabContent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.tabContent.SelectedIndex == 1) // 晚上
            {
                this.dtNightTimeStart.Value = this.dtTimeEnd.Value;
                this.dtNightTimeEnd.Value = this.dtTimeStart.Value;
            }
        }

        /// <summary>
        /// 选择配置文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnChoosePath_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog of = new OpenFileDialog();
            // Limits the dialog to C# script files used for custom fee calculation.
            of.Filter = "算费脚本(*.cs)|*.cs;";
            of.RestoreDirectory = true;
            of.FilterIndex = 1;
            // Cancelling the dialog leaves the rule text unchanged.
            if (!of.ShowDialog().Value)
            {
                return;
            }
            // The path is shown first. If reading then fails, the text box keeps the path rather
            // than the script.
            this.txtRuleText.Text = of.FileName;
            try
            {
                // Reads the whole file into a buffer sized to the stream length and decodes it as
                // UTF-8; the decoded script then replaces the path as the rule text.
                var fileStream = of.OpenFile();
                var writeData = new byte[fileStream.Length];
                fileStream.Read(writeData, 0, writeData.Length);
                this.txtRuleText.Text = Encoding.UTF8.GetString(writeData);
                fileStream.Close();
            }
            catch
            {
                MessageHelper.Show("读取规则文件失败", MessageType.Error);
            }
        }

        private void btnSettingInfo_Click(object sender, RoutedEventArgs e)
        {
            string filepath = string.Empty;
            // The help document is expected next to the application, in its base directory.
            filepath = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "收费规则配置说明.docx";
            try
            {
                // Process.Start opens the .docx with whatever program the shell associates with
                // it. Any failure, such as a missing file or no associated program, ends in the
                // same error message.
                System.Diagnostics.Process.Start(filepath);
            }
            catch { MessageHelper.Show("请检查docx格式帮助文件是否存在", MessageType.Error); }
        }

        /// <summary>
        /// Opens the car model editor for the model currently selected in this dialog; with nothing
        /// selected, the click does nothing.
        /// </summary>
        private void linkDmsite_Click(object sender, RoutedEventArgs e)
        {
            ParkCarModel model = cbCarModel.SelectedItem as ParkCarModel;
            if (model == null)
            {
                return;
            }
            // The current login user must hold the checked permission code; otherwise the editor
            // is not opened.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020202"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermission", "你无权进行此操作"), MessageType.Error);
                return;
            }
            // Owning the editor by the main window keeps it in front of the application while it
            // is open.
            CarModelEditWin win = new CarModelEditWin(model);
            win.Owner = ShareData.MainWindow;
            // Only a confirmed edit is written back. The edited model replaces the shared cache
            // entry, and only when that entry still exists under the same CarModelID.
            if (win.ShowDialog().Value)
            {
                if (ShareData.CarModels.ContainsKey(model.CarModelID))
                {
                    ShareData.CarModels[model.CarModelID] = win._model;
                }
            }
        }
    }
}
