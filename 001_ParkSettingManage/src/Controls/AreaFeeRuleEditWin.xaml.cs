/*
 * Edits one area fee rule that belongs to a car-type fee rule. The constructor fills the area list
 * from shared data and the cross-period rule list from an enum. For an existing rule it also
 * copies that rule's fields and time periods into the form. dgSpan and dgMintimespan are bound to
 * two observable collections. Selecting a period refills the sub-period collection from that
 * period's own list, so sub-period edits have to touch both. On save the rule is added or updated
 * through the services, then the period list with its sub-periods is written, and DialogResult
 * becomes true only when both succeed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Common.Core;
using Common.Entities;
using Common.Services;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Controls;
using Framework.Utils.Helpers;
using Microsoft.Win32;
using ParkSetting.Common;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// AreaFeeRuleEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class AreaFeeRuleEditWin : BaseWindow
    {
        #region 属性变量
        /// <summary>
        /// The rule being edited; null means the window adds a new rule, and after a successful add
        /// it is replaced by the new record.
        /// </summary>
        private ParkAreaFeeRuleEX _model = null;
        /// <summary>
        /// The parent rule's RecordID scopes the duplicate-area check and is written to
        /// CarTypeFeeRuleID, so it must be non-null before saving.
        /// </summary>
        private ParkCarTypeFeeRuleEX _parent = null;
        /// <summary>
        /// The working period list shown in dgSpan; save writes this list to storage, not the
        /// model's own period list.
        /// </summary>
        private ObservableCollection<ParkFeeRuleEXTimePeriod> _ParkFeeRuleEXTimePeriods = new ObservableCollection<ParkFeeRuleEXTimePeriod>();
        /// <summary>
        /// Holds only the sub-periods of the period currently selected in dgSpan; it is rebuilt on
        /// every selection change.
        /// </summary>
        private ObservableCollection<ParkFeeRuleEXSubTimePeriod> _ParkFeeRuleEXSubTimePeriods = new ObservableCollection<ParkFeeRuleEXSubTimePeriod>();
        private ObservableCollection<EnumContext> _CrossRules = new ObservableCollection<EnumContext>();
        private ObservableCollection<ParkArea> _ParkAreas = new ObservableCollection<ParkArea>(); 

        #endregion
        public AreaFeeRuleEditWin(ParkCarTypeFeeRuleEX parent, ParkAreaFeeRuleEX model = null)
        {
            InitializeComponent();
            _parent = parent;
            _model = model;
            //区域
            this.cbArea.ItemsSource = _ParkAreas;
            foreach (var v in ShareData.Areas.Values)
            {
                _ParkAreas.Add(v);
            }
           
            //跨时段规则
            var temp = EnumHelper.GetEnumContextList(typeof (CalculateParkingFeeRule));
            foreach (var v in temp)
            {
                _CrossRules.Add(v);
            }
            cbCrossChargeType.ItemsSource = _CrossRules;
            // Selecting the first enum entry by default keeps UpdateModel's cast of
            // cbCrossChargeType.SelectedItem from seeing null on a new rule.
            cbCrossChargeType.SelectedIndex = 0;
            dgSpan.ItemsSource = _ParkFeeRuleEXTimePeriods;
            dgMintimespan.ItemsSource = _ParkFeeRuleEXSubTimePeriods;
            if (_model != null)
            {
                LoadTimeData(_model);
                 this.cbArea.SelectedItem = _ParkAreas.Find(a => a.AreaID == _model.PKAreaID);
                 this.cbCrossChargeType.SelectedItem = _CrossRules.Find(c => c.EnumValue == (int)_model.CrossPhaseRegionalRule);
                 this.txtFreeTime.Text = _model.FreeTime.ToString();
                 this.txtMaxFee.Text = _model.MaxFee.ToString();
                 // UpdateModel maps index 0 back to YesOrNo.N and any other index to Y.
                 this.cbCrossBbushi.SelectedIndex = (int)_model.CrossTimePeriodFillTime;
                 // FeeType 1 shows the script panel and hides the period panel, and any other
                 // value does the reverse; CbRuleType_SelectionChanged follows the same rule.
                 this.cbRuleType.SelectedIndex = _model.FeeType;
                 this.txtRuleText.Text = _model.FeeRuleText;

                 if (_model.FeeType ==1)
                 {
                     spDefaultRuleType.Visibility=Visibility.Collapsed;
                     spUseDefineFeerule.Visibility=Visibility.Visible;
                 }
                 else
                 {
                     spDefaultRuleType.Visibility = Visibility.Visible;
                     spUseDefineFeerule.Visibility = Visibility.Collapsed;
                 }
            }

            InitLang();
        }

        private void InitLang()
        {
            this.Title = LanguagerManager.GetLngValue(@"ln_ctr_areafeerule", this.Title);
            lbarea.Text = LanguagerManager.GetLngValue(@"ln_ctr_area", lbarea.Text);
            lbarea.Text = LanguagerManager.GetLngValue(@"ln_ctr_area", lbarea.Text);
            lbarea.Text = LanguagerManager.GetLngValue(@"ln_ctr_area", lbarea.Text);
            lbarea.Text = LanguagerManager.GetLngValue(@"ln_ctr_area", lbarea.Text);
            lbarea.Text = LanguagerManager.GetLngValue(@"ln_ctr_area", lbarea.Text);
            lbarea.Text = LanguagerManager.GetLngValue(@"ln_ctr_area", lbarea.Text);
            lbarea.Text = LanguagerManager.GetLngValue(@"ln_ctr_area", lbarea.Text);
            lbarea.Text = LanguagerManager.GetLngValue(@"ln_ctr_area", lbarea.Text);
            lbarea.Text = LanguagerManager.GetLngValue(@"ln_ctr_area", lbarea.Text);
            lbarea.Text = LanguagerManager.GetLngValue(@"ln_ctr_area", lbarea.Text);
            lbarea.Text = LanguagerManager.GetLngValue(@"ln_ctr_area", lbarea.Text);
            lbarea.Text = LanguagerManager.GetLngValue(@"ln_ctr_area", lbarea.Text);
        }

        /// <summary>
        /// 加载时段数据
        /// </summary>
        /// <param name="model"></param>
        void LoadTimeData(ParkAreaFeeRuleEX model)
        {
            // Adds the model's stored period objects themselves, so later grid edits change those
            // same objects.
            foreach (var v in model.TimeReriods)
            {
                _ParkFeeRuleEXTimePeriods.Add(v);
            }
        }

        /// <summary>
        /// 移除该区域所有时段
        /// </summary>
        /// <param name="model"></param>
        void RemoveAllTimespan(ParkAreaFeeRuleEX model)
        {
            // Works from storage, not the in-memory list, so periods removed in the grid are
            // deleted as well; each period's stored sub-periods are deleted along with it.
            var temp = ParkFeeRuleEXTimePeriodServices.QueryParkFeeRuleEXTimePeriodByParkAreaFeeRuleID(model.RecordID);
            foreach (var v in temp)
            {
                ParkFeeRuleEXTimePeriodServices.Delete(v.RecordID);
                var temp1 = ParkFeeRuleEXSubTimePeriodServices.QueryParkFeeRuleEXSubTimePeriodByAreaTimePeriodID(v.RecordID);
                foreach (var vv in temp1)
                {
                    ParkFeeRuleEXSubTimePeriodServices.Delete(vv.RecordID);
                }
            }
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An area is required because both the duplicate check and UpdateModel cast
            // SelectedItem to ParkArea.
            if (cbArea.SelectedItem == null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请选择区域");
                return;
            }
            //如果使用固定规则则判断是否有时段记录
            if (cbRuleType.SelectedIndex != 1)
            {
                if (_ParkFeeRuleEXTimePeriods == null || _ParkFeeRuleEXTimePeriods.Count <= 0)
                {
                    Framework.Utils.Helpers.MessageHelper.Show("请添加时段收费规则");
                    return;
                }
            }


            //检测是否对于该区域已经有规则了
            if (_model != null)
            {
                // One match that is this rule itself means the area is unchanged and passes.
                // Example: editing rule R on area A returns [R] and is allowed; switching to area
                // B, which already has rule S, returns [S], and since S differs from R the save is
                // rejected.
                var temp = ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByPKAreaID(_parent.RecordID,
                    (cbArea.SelectedItem as ParkArea).AreaID);
                if (temp != null && temp.Count > 0)
                {
                    if (temp.Count > 1)
                    {
                        Framework.Utils.Helpers.MessageHelper.Show("该区域已经存在收费规则");
                        return;
                    }
                    if (temp[0].RecordID != this._model.RecordID)
                    {
                        Framework.Utils.Helpers.MessageHelper.Show("该区域已经存在收费规则");
                        return;
                    }
                }
                //保存区域规则记录
                UpdateModel(_model);
                // Stored periods are removed only once the rule itself is saved, then written
                // again from the list.
                if (ParkAreaFeeRuleEXServices.Update(_model))
                {
                    this.RemoveAllTimespan(_model);
                    // If writing periods fails, the window stays open with the rule already
                    // updated and its old stored periods already removed; saving again repeats the
                    // whole sequence.
                    if (!this.AddTimePeriod(_model.RecordID)) return;
                    DialogResult = true;
                }
                else
                {
                    Framework.Utils.Helpers.MessageHelper.Show("修改收费规则失败");
                }
            }
            else
            {
                // New rule: any existing rule for this area under the same parent blocks the add.
                var temp = ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByPKAreaID(_parent.RecordID,
                    (cbArea.SelectedItem as ParkArea).AreaID);
                if (temp != null && temp.Count > 0)
                {
                    Framework.Utils.Helpers.MessageHelper.Show("该区域已经存在收费规则");
                    return;
                }
                //添加
                ParkAreaFeeRuleEX model = new ParkAreaFeeRuleEX();
                // The key is generated here because AddTimePeriod links every period to it.
                model.RecordID = GuidGenerator.GetGuidString();
                UpdateModel(model);
                if (ParkAreaFeeRuleEXServices.Add(model))
                {
                    if (!this.AddTimePeriod(model.RecordID)) return;
                    // _model is set only after the periods were written without an exception.
                    this._model = model;
                    DialogResult = true;
                }
                else
                {
                    Framework.Utils.Helpers.MessageHelper.Show("添加收费规则失败");
                } 
            }
        }
        /// <summary>
        /// 保存时段记录
        /// </summary>
        /// <param name="areatimeid"></param>
        /// <returns></returns>
        bool AddTimePeriod(string areatimeid)
        {
            // Only an exception counts as failure; the loop stops at that point and any periods
            // already written stay in storage.
            try
            {
                foreach (var v in _ParkFeeRuleEXTimePeriods)
                {
                    // Relinking each period to the given rule key lets the same objects be written
                    // for a new rule or rewritten under an existing one.
                    v.ParkAreaFeeRuleID = areatimeid;
                    ParkFeeRuleEXTimePeriodServices.Add(v);

                    if (v.SubTimeReriods == null)
                        continue;
                    foreach (var vv in v.SubTimeReriods)
                    {
                        // Sub-periods are linked to the period's RecordID as it already stands on
                        // the object; this method never assigns that ID.
                        vv.AreaTimePeriodID = v.RecordID;
                        //保存子时段
                        ParkFeeRuleEXSubTimePeriodServices.Add(vv);
                    }
                }
            }
            catch (Exception ex)
            {
                Framework.Utils.Helpers.MessageHelper.Show("添加时段失败:" + ex.Message);
                return false;
            }
            return true;
        }
        void UpdateModel(ParkAreaFeeRuleEX model)
        {
            // Copies the form into the model; text fields are converted with the ToDecimal and
            // ToInt extensions.
            model.CarTypeFeeRuleID = _parent.RecordID;
            model.PKAreaID = (cbArea.SelectedItem as ParkArea).AreaID;
            model.MaxFee = txtMaxFee.Text.ToDecimal();
            model.FreeTime = txtFreeTime.Text.ToInt();
            model.CrossTimePeriodFillTime = cbCrossBbushi.SelectedIndex == 0 ? YesOrNo.N : YesOrNo.Y;
            model.CrossPhaseRegionalRule = (CalculateParkingFeeRule)(cbCrossChargeType.SelectedItem as EnumContext).EnumValue;
            // The combo index is stored directly, so 1 means the script rule and any other index
            // means fixed periods.
            model.FeeType = cbRuleType.SelectedIndex;
            model.FeeRuleText = txtRuleText.Text;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }


        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is opened without a model; on OK its _Model holds the newly built period.
            TimePeriodEditWin win = new TimePeriodEditWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                // The period is only added to the list; nothing reaches storage until btnSave.
                _ParkFeeRuleEXTimePeriods.Add(win._Model);
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var model = dgSpan.SelectedItem as ParkFeeRuleEXTimePeriod;
            if (model == null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请选择要删除的项");
                return;
            }

            // Removed from the list only; for an existing rule, save's RemoveAllTimespan deletes
            // the stored copy.
            _ParkFeeRuleEXTimePeriods.Remove(model);
        }

        private void BtnAddMin_Click(object sender, RoutedEventArgs e)
        {
            var model = dgSpan.SelectedItem as ParkFeeRuleEXTimePeriod;
            if (model == null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请先选择时段");
                return;
            }

            SubTimePeriodEditWin win = new SubTimePeriodEditWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                if (model.SubTimeReriods == null)
                {
                    model.SubTimeReriods = new List<ParkFeeRuleEXSubTimePeriod>();
                }
                // The sub-period goes into the period's own list, which save writes, and into the
                // visible collection, which drives the grid.
                model.SubTimeReriods.Add(win.model);
                _ParkFeeRuleEXSubTimePeriods.Add(win.model);
            }
        }

        private void BtnDeleteMin_Click(object sender, RoutedEventArgs e)
        {
            var model = dgSpan.SelectedItem as ParkFeeRuleEXTimePeriod;
            if (model == null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请先选择时段");
                return;
            }
            var model1 = dgMintimespan.SelectedItem as ParkFeeRuleEXSubTimePeriod;
            if (model1 == null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请选择要删除的项");
                return;
            }

            // SubTimeReriods is non-null here because DgSpan_SelectionChanged creates it for every
            // selected period; both lists must drop the item for the grid and the save to agree.
            model.SubTimeReriods.Remove(model1);
            _ParkFeeRuleEXSubTimePeriods.Remove(model1);
        }

        private void DgSpan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing first means deselecting all periods leaves the sub-period grid empty.
            _ParkFeeRuleEXSubTimePeriods.Clear();
            var model = dgSpan.SelectedItem as ParkFeeRuleEXTimePeriod;
            if (model == null) return;
            if (model.SubTimeReriods == null)
            {
                model.SubTimeReriods = new List<ParkFeeRuleEXSubTimePeriod>();
            }
            foreach (var v in model.SubTimeReriods)
            {
                _ParkFeeRuleEXSubTimePeriods.Add(v);
            }
        }

        private void CbRuleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler can fire while InitializeComponent is still building the window, before
            // the panels exist.
            if (spDefaultRuleType == null)
                return;
            if (cbRuleType.SelectedIndex == 1)
            {
                spDefaultRuleType.Visibility = Visibility.Collapsed;
                spUseDefineFeerule.Visibility = Visibility.Visible;
            }
            else
            {
                spDefaultRuleType.Visibility = Visibility.Visible;
                spUseDefineFeerule.Visibility = Visibility.Collapsed;

            }


        }

        private void BtnChoosePath_Click(object sender, RoutedEventArgs e)
        {
            #region 选择规则文件

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "算费脚本(*.cs)|*.cs;";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.FilterIndex = 1;

            // txtRuleText first shows the chosen path; the file's content then replaces it, and
            // the path stays only if reading fails.
            if (!openFileDialog.ShowDialog().Value) return;
            txtRuleText.Text = openFileDialog.FileName;
            try
            {
                var input = openFileDialog.OpenFile();
                // The whole file is read into a buffer sized from the stream length and decoded as
                // UTF-8; this script text, not the path, is what UpdateModel stores in
                // FeeRuleText.
                byte[] data = new byte[input.Length];
                input.Read(data, 0, data.Length);
                this.txtRuleText.Text = System.Text.Encoding.UTF8.GetString(data);
                input.Close();
            }
            catch
            {
                Framework.Utils.Helpers.MessageHelper.Show("读取规则文件失败");
            }
            #endregion
        }

        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            var model = dgSpan.SelectedItem as ParkFeeRuleEXTimePeriod;
            if (model == null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请选择要删除的项");
                return;
            }
            // The selected period is edited in place: the dialog writes into this same object only
            // on save, so cancelling leaves it unchanged.
            var wind=new TimePeriodEditWin(model);
            wind.Owner = ShareData.MainWindow;
            wind.ShowDialog();
        }
    }
}
