/*
 * Edits or creates one extended fee rule that ties a car model and a car type of the current
 * parking lot to free time, a maximum fee and cross-region and cross-day billing options. The
 * constructor fills the combo boxes through LoadData first. Only then, when an existing rule is
 * passed, does it overwrite the default selections with that rule's values. On save, UpdateModel
 * copies the controls back into a rule object, the service is asked whether another rule already
 * uses the same model and type pair, and the rule is then updated or added. The car model link
 * opens a separate editor and writes its result into the shared car model cache.
 */
using Common.Entities;
using Common.Services;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Common;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// FeeRuleExEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class FeeRuleExEditWin : BaseWindow
    {
        /// <summary>
        /// Rule being edited; null means the window creates a new rule. After a successful add it
        /// points at the newly added record.
        /// </summary>
        private ParkCarTypeFeeRuleEX _model = null;

        /// <summary>
        /// Backing lists bound as ItemsSource of the combo boxes in LoadData; selections are later
        /// matched against these same instances.
        /// </summary>
        private ObservableCollection<ParkCarModel> _CarModels = new ObservableCollection<ParkCarModel>();
        private ObservableCollection<ParkCarType> _CarTypes = new ObservableCollection<ParkCarType>();
        private ObservableCollection<EnumContext> _CrossRegionalRules = new ObservableCollection<EnumContext>();
        private ObservableCollection<EnumContext> _CrossUnitDayRules = new ObservableCollection<EnumContext>();
        private ObservableCollection<EnumContext> _CrossUnitDayPatterns = new ObservableCollection<EnumContext>();

        public FeeRuleExEditWin(ParkCarTypeFeeRuleEX model = null)
        {
            InitializeComponent();

            _model = model;
            // LoadData must run before the selections below, because it binds the lists and sets
            // default selections that these lines then replace.
            LoadData();
            if (_model != null)
            {
                txtRuleName.Text = _model.FeeRuleDes;
                txtFreeTime.Text = _model.FreeTime.ToString();
                txtMaxFee.Text = _model.MaxFee.ToString();
                // When no loaded entry matches the stored ID the selection ends up empty, which
                // btnSave rejects for car model and car type.
                cbCarModel.SelectedItem = _CarModels.Find(c => c.CarModelID == _model.CarModelId);
                cbCarType.SelectedItem = _CarTypes.Find(c => c.CarTypeID == _model.CarTypeId);
                cbCrossAreeChType.SelectedItem = _CrossRegionalRules.Find(c => c.EnumValue == (int)_model.CrossRegionalRule);
                cbCrossUtilDayChType.SelectedItem = _CrossUnitDayRules.Find(c => c.EnumValue == (int)_model.CrossUnitDayRule);
                cbCrossDayModel.SelectedItem = _CrossUnitDayPatterns.Find(c => c.EnumValue == (int)_model.CrossUnitDayPattern);
                // The fill-time option is stored by position: UpdateModel maps index 0 to
                // YesOrNo.N and any other index to YesOrNo.Y, so the enum's numeric values and the
                // combo's item order must agree.
                cbCrossUtilDayBushi.SelectedIndex = (int)_model.CrossUnitDayFillTime;
            }
        }

        private void LoadData()
        {
            // Car models come from the service for the current parking lot held in ShareData.
            var carModels = ParkCarModelServices.QueryByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in carModels)
            {
                _CarModels.Add(item);
            }

            var carTypes = ParkCarTypeServices.QueryParkCarTypeByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in carTypes)
            {
                // Only temporary and value types, plus monthly types flagged IsBillingmonthlycard,
                // are offered for a fee rule; other types are skipped.
                if(item.BaseTypeID == BaseCarType.Temporary || item.BaseTypeID == BaseCarType.Value || (item.BaseTypeID == BaseCarType.Month && item.IsBillingmonthlycard))
                {
                    _CarTypes.Add(item);
                }
            }

            var crossRegionalRules = Common.Utilities.Helpers.EnumHelper.GetEnumContextList(typeof(CalculateParkingFeeRule));
            foreach (var item in crossRegionalRules)
            {
                _CrossRegionalRules.Add(item);
            }

            // The cross-day rule list is built from the same CalculateParkingFeeRule enum as the
            // cross-region list but kept in its own collection, so each combo has its own item
            // set.
            var crossUnitDayRules = Common.Utilities.Helpers.EnumHelper.GetEnumContextList(typeof(CalculateParkingFeeRule));

            foreach (var item in crossUnitDayRules)
            {
                _CrossUnitDayRules.Add(item);
            }

            var crossUnitDayPatterns = Common.Utilities.Helpers.EnumHelper.GetEnumContextList(typeof(FeeType));

            foreach (var item in crossUnitDayPatterns)
            {
                _CrossUnitDayPatterns.Add(item);
            }


            cbCarModel.ItemsSource = _CarModels;
            cbCarType.ItemsSource = _CarTypes;
            cbCrossAreeChType.ItemsSource = _CrossRegionalRules;
            cbCrossUtilDayChType.ItemsSource = _CrossUnitDayRules;
            cbCrossDayModel.ItemsSource = _CrossUnitDayPatterns;

            // Defaults: the first car model, and for car type the first temporary type if one
            // exists, otherwise the first filtered type.
            cbCarModel.SelectedIndex = 0;
            var carCount = _CarTypes.Find(c => c.BaseTypeID == BaseCarType.Temporary);
            if (carCount == null)
            {
                cbCarType.SelectedIndex = 0;
            }
            else
            {
                cbCarType.SelectedItem = carCount;
            }
            
            // The three rule combos start with a selection, which UpdateModel relies on when it
            // dereferences their SelectedItem.
            cbCrossAreeChType.SelectedIndex = 0;
            cbCrossUtilDayChType.SelectedIndex = 0;
            cbCrossDayModel.SelectedIndex = 0;
        }



        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Only name, car model and car type are validated here; the numeric text boxes are
            // converted as they are in UpdateModel.
            if (txtRuleName.Text.IsEmpty())
            {
                Framework.Utils.Helpers.MessageHelper.Show("请输入名称", Framework.Utils.Enums.MessageType.Error, 5);
                return;
            }

            if (cbCarModel.SelectedItem == null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请选择车型", Framework.Utils.Enums.MessageType.Error, 5);
                return;
            }

            if (cbCarType.SelectedItem == null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请选择车类", Framework.Utils.Enums.MessageType.Error, 5);
                return;
            }

            if (_model != null)
            {
                // UpdateModel writes into _model itself, so when the duplicate check or the update
                // below returns early, the in-memory rule already holds the edited values.
                UpdateModel(_model);

                var ruleList = ParkCarTypeFeeRuleEXServices.QueryParkCarTypeFeeRuleEXByCarModelid(_model.CarModelId);
                if (ruleList != null)
                {
                    // Rules are queried by car model and filtered by car type, so the pair must be
                    // unique; the rule's own RecordID is excluded, otherwise saving an unchanged
                    // rule would match itself.
                    var rule = ruleList.Find(c => c.CarTypeId == _model.CarTypeId && c.RecordID != _model.RecordID);
                    if (rule != null)
                    {
                        Framework.Utils.Helpers.MessageHelper.Show("已经存在该车型车类的收费规则", Framework.Utils.Enums.MessageType.Error, 5);
                        return;
                    }
                }


                var success = ParkCarTypeFeeRuleEXServices.Update(_model);
                if (!success)
                {
                    Framework.Utils.Helpers.MessageHelper.Show("修改收费规则失败", Framework.Utils.Enums.MessageType.Error, 5);
                    return;
                }

                // Setting DialogResult closes the dialog and makes ShowDialog return true to the
                // opener.
                DialogResult = true;
                return;
            }

            ParkCarTypeFeeRuleEX model = new ParkCarTypeFeeRuleEX();
            UpdateModel(model);

            var ruleList1 = ParkCarTypeFeeRuleEXServices.QueryParkCarTypeFeeRuleEXByCarModelid(model.CarModelId);
            if(ruleList1 != null)
            {
                // A new rule has no record yet, so any existing rule for the same model and type
                // blocks the add.
                var rule = ruleList1.Find(c => c.CarTypeId == model.CarTypeId);
                if(rule != null)
                {
                    Framework.Utils.Helpers.MessageHelper.Show("已经存在该车型车类的收费规则", Framework.Utils.Enums.MessageType.Error, 5);
                    return;
                }
            }

            var response = ParkCarTypeFeeRuleEXServices.Add(model);
            if (!response)
            {
                Framework.Utils.Helpers.MessageHelper.Show("添加收费规则失败", Framework.Utils.Enums.MessageType.Error, 5);
                return;
            }

            _model = model;
            DialogResult = true;
        }

        /// <summary>
        /// Copies all control values into the given rule, including the current parking ID; the car
        /// model and car type combos must have a selection, because the as-casts are dereferenced
        /// directly.
        /// </summary>
        private void UpdateModel(ParkCarTypeFeeRuleEX model)
        {
            model.ParkingID = ShareData.Parkinfo.PKID;
            model.FeeRuleDes = txtRuleName.Text;
            model.FreeTime = txtFreeTime.Text.ToInt();
            model.MaxFee = txtMaxFee.Text.ToDecimal();
            model.CarModelId = (cbCarModel.SelectedItem as ParkCarModel).CarModelID;
            model.CarTypeId = (cbCarType.SelectedItem as ParkCarType).CarTypeID;
            model.CrossRegionalRule = (CalculateParkingFeeRule)(cbCrossAreeChType.SelectedItem as EnumContext).EnumValue;
            model.CrossUnitDayRule = (CalculateParkingFeeRule)(cbCrossUtilDayChType.SelectedItem as EnumContext).EnumValue;
            model.CrossUnitDayPattern = (FeeType)(cbCrossDayModel.SelectedItem as EnumContext).EnumValue;
            // Example: index 0 stores N, index 1 stores Y.
            model.CrossUnitDayFillTime = cbCrossUtilDayBushi.SelectedIndex == 0 ? YesOrNo.N : YesOrNo.Y;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Opens the car model editor for the selected model after checking the user's
        /// authorization for the given permission code.
        /// </summary>
        private void linkDmsite_Click(object sender, RoutedEventArgs e)
        {
            ParkCarModel model = cbCarModel.SelectedItem as ParkCarModel;

            if (model == null)
            {
                return;
            }

            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020202"))
            {
                Framework.Utils.Helpers.MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Error, 5);
                return;
            }
            CarModelEditWin win = new CarModelEditWin(model);
            win.Owner = ShareData.MainWindow;
            // On a confirmed edit, the shared cache entry is replaced only if the model ID is
            // already a key; the local combo list keeps the old object.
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
