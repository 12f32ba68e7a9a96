/*
 * Edits a parking car-model record in a dialog window. The constructor copies an existing
 * ParkCarModel into the controls, or leaves the XAML defaults when none is given. UpdateModel
 * reverses that mapping when btnSave_Click runs, and the service then updates or adds the record.
 * Visibility handlers show only the panels that matter for the current plate-limit mode and
 * day-limit type. The extra-fee rows are built by AddFeeControl, which shares the FeeIndex counter
 * with the loader and btnRemove_Click. After DialogResult is set to true, callers read the saved
 * record from _model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common.Core;
using Common.Entities;
using Common.Services;
using Framework.Utils.Helpers;
using ParkSetting.Common;

namespace ParkSettingManage.Controls
{
    using Common.Entities.Enum;
    using ParkSettingManage.Controls.CarManageSetting;

    /// <summary>
    /// CarModelEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class CarModelEditWin :Framework.Controls.BaseWindow
    {
    

        /// <summary>
        /// 当前编辑的车型
        /// </summary>
        public ParkCarModel _model = null;

        /// <summary>
        /// Holds the number of extra-fee rows currently in wpfeerule. It also supplies the day
        /// number in each row's title, so it must be reset to 0 whenever the rows are cleared.
        /// </summary>
        private int FeeIndex = 0;


        public CarModelEditWin(ParkCarModel model = null)
        {
            InitializeComponent();
            _model = model;
           
            // The same list is used later to find the turn-to car model by CarModelID, so the
            // selected item is one of these instances.
            cbCarModel.ItemsSource = ShareData.CarModels.Values;
            dtDayStart.SelectValueChanged += DtDayStart_SelectValueChanged;
            dtDayEnd.SelectValueChanged += DtDayEnd_SelectValueChanged;
            if (_model != null)
            {
                txtCarModelName.Text = _model.CarModelName;
                cbAutoColor.SelectedIndex = _model.PlateColor.ToInt();
                txtMaxFee.Text = _model.MaxUseMoney.ToString();
                txtDayMaxFee.Text = _model.DayMaxMoney.ToString();
                txtNightMaxFee.Text = _model.NightMaxMoney.ToString();
                // The day-time handlers are attached above, so setting the day times may also
                // rewrite the night times. The stored night values are assigned afterwards, which
                // makes them win over the mirrored values.
                dtDayStart.Value = _model.DayStartTime; 
                dtDayEnd.Value = _model.DayEndTime; 
                dtNightStart.Value = _model.NightStartTime; 
                dtNightEnd.Value = _model.NightEndTime; 
                chkIsdefault.IsChecked = _model.IsDefault == YesOrNo.Y;
                chkHasOrderNoFee.IsChecked = _model.HasOrderNoFee;
                cbSelectTime.SelectedIndex = _model.NaturalTime;

                // CarLimitEnter uses "@D" for index 2 and "@F" for index 3; any other non-empty
                // text is a plate prefix shown at index 1. When it is empty, the combo stays at
                // its XAML default. UpdateModel writes the same encoding back, so the values
                // round-trip.
                if (!_model.CarLimitEnter.IsEmpty())
                {

                    if (_model.CarLimitEnter == "@D")
                    {
                        cbautoCarModel.SelectedIndex = 2;
                       
                    }
                    else if (_model.CarLimitEnter == "@F")
                    {
                        cbautoCarModel.SelectedIndex = 3;
                        
                    }
                    else
                    {
                        cbautoCarModel.SelectedIndex = 1;
                        txtPlateNumber.Text = _model.CarLimitEnter;
                    }
                }



                this.chkFeeTimeSumAmount.IsChecked = _model.FeeTimeSumAmount;

                this.cbFeeTimeSumAmountType.SelectedIndex = _model.FeeTimeSumAmountType;
                this.chkJustOneFreeTime.IsChecked = _model.JustOneFreeTime;
                // The combo's item order must match the DayLimitType enum values, because the
                // index and the enum are cast directly into each other here and in UpdateModel.
                this.cbDayLimitType.SelectedIndex = (int)_model.DayLimitType;
                txtCarBitNum.Text = _model.CarbitNum.ToString(); 
                #region 显示跨越自然日加收

                // NaturalDayAddFee is a semicolon-separated list of amounts with one entry per
                // row. For example, "5.00;8.00" produces a first-day row worth 5.00 and a
                // second-day row worth 8.00.
                if (!_model.NaturalDayAddFee.IsEmpty())
                {
                    FeeIndex = 0;
                    foreach (string feeruleItem in _model.NaturalDayAddFee.Split(';'))
                    {
                        AddFeeControl(feeruleItem.ToDecimal());
                    }
                }

                #endregion


                #region 出场车辆换车型计算


                if (!_model.EnterNestAreaTurnCarModelId.IsEmpty())
                {
                    // If no model in ShareData has the stored id, SelectedItem becomes null while
                    // the checkbox stays checked, and saving then writes an empty id.
                    cbCarModel.SelectedItem = ShareData.CarModels.Values.Find(c => c.CarModelID == _model.EnterNestAreaTurnCarModelId);
                    spEnterNestAreaAddMaxMoney.Visibility = Visibility.Visible;
                    this.chkEnterNestAreaAddMaxMoney.IsChecked = true;
                }
                else
                {
                    spEnterNestAreaAddMaxMoney.Visibility = Visibility.Collapsed;
                    this.chkEnterNestAreaAddMaxMoney.IsChecked = false;
                }

                
                #endregion
            }
            InitLan();
        }

    
        /// <summary>
        /// Each label's current XAML text is passed as the second argument to the lookup for its
        /// language key. For languages other than CN, several panels are hidden, but their controls
        /// still hold values that UpdateModel saves.
        /// </summary>
        void InitLan()
        {
            this.lbcarmodel.Text = LanguagerManager.GetLngValue("ln_ctr_carmodelname", this.lbcarmodel.Text);
            this.chkIsdefault.Content = LanguagerManager.GetLngValue("ln_ctr_isdefault", this.chkIsdefault.Content.ToString());
            this.lbCarbitnum.Text = LanguagerManager.GetLngValue("ln_ctr_carbitnum", this.lbCarbitnum.Text);
            this.lblimitcarbit.Text = LanguagerManager.GetLngValue("ln_ctr_Effectiveafter0", this.lblimitcarbit.Text);

            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                cbautoCarModel.Visibility = Visibility.Collapsed;
                spPlateColor.Visibility = Visibility.Collapsed;
                spStartPlate.Visibility = Visibility.Collapsed;
                spMaxFee.Visibility = Visibility.Collapsed;
                chkCrossNaturlDayAddfee.Visibility = Visibility.Collapsed;
                spCrossNaturlDayAddfee.Visibility = Visibility.Collapsed;
                chkFeeTimeSumAmount.Visibility = Visibility.Collapsed;
                lbMaxfee.Visibility=Visibility.Collapsed;
                 this.chkHasOrderNoFee.Visibility = Visibility.Collapsed;
            }

        }

        #region 选择框值修改事件
        /// <summary>
        /// Keeps the night period starting where the day period ends. For example, a day of
        /// 08:00–20:00 gives a night starting at 20:00.
        /// </summary>
        private void DtDayEnd_SelectValueChanged(object sender, RoutedEventArgs e)
        {
            this.dtNightStart.Value = dtDayEnd.Value;
        }

        /// <summary>
        /// Makes the night period end where the day period starts, so the two periods together
        /// cover the whole 24 hours.
        /// </summary>
        private void DtDayStart_SelectValueChanged(object sender, RoutedEventArgs e)
        {
            this.dtNightEnd.Value = dtDayStart.Value;
        }
    
        #endregion

        #region 保存
        /// <summary>
        /// A name is the only required field. In edit mode the existing _model is updated in place.
        /// In add mode the new record is stored in _model only after Add succeeds, so a failed add
        /// leaves _model null.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtCarModelName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入名称", Framework.Utils.Enums.MessageType.Error, 5);
                return;
            }
            if (_model != null)
            {
                UpdateModel(_model);
                if (!ParkCarModelServices.Update(_model))
                {
                    MessageHelper.Show("修改车型失败", Framework.Utils.Enums.MessageType.Error, 5);
                    return;
                }
                this.DialogResult = true;
            }
            else
            {
                ParkCarModel model = new ParkCarModel();
                UpdateModel(model);
                if (!ParkCarModelServices.Add(model))
                {
                    MessageHelper.Show("添加车型失败", Framework.Utils.Enums.MessageType.Error, 5);
                    return;

                }
                this._model = model;
                this.DialogResult = true;
            }
        }
        /// <summary>
        /// Copies every control into the given model. The date and checkbox casts expect non-null
        /// Value and IsChecked on those controls.
        /// </summary>
        private void UpdateModel(ParkCarModel model)
        {
            model.DayLimitType = (DayLimitType)cbDayLimitType.SelectedIndex;
            // The park id is always taken from the current park, not from the record being edited.
            model.PKID = ShareData.Parkinfo.PKID;
            model.CarModelName = txtCarModelName.Text;
            model.MaxUseMoney = txtMaxFee.Text.ToDecimal();
            model.DayMaxMoney = txtDayMaxFee.Text.ToDecimal();
            model.NightMaxMoney = txtNightMaxFee.Text.ToDecimal();
            model.DayStartTime = (DateTime)dtDayStart.Value;
            model.DayEndTime = (DateTime)dtDayEnd.Value;
            model.NightStartTime = (DateTime)dtNightStart.Value;
            model.NightEndTime = (DateTime)dtNightEnd.Value;
            model.IsDefault =  chkIsdefault.IsChecked == true ? YesOrNo.Y : YesOrNo.N;
            model.NaturalTime = cbSelectTime.SelectedIndex;
            model.HasOrderNoFee = (bool)chkHasOrderNoFee.IsChecked;


            // The plate color is kept only in mode 0, where the combo index is stored as a string.
            // The other modes store "0" and put their restriction in CarLimitEnter instead.
            if (cbautoCarModel.SelectedIndex==0)
            {
                model.PlateColor = cbAutoColor.SelectedIndex.ToString();
                model.CarLimitEnter = "";
            }
            else if (cbautoCarModel.SelectedIndex == 1)
            {
                model.PlateColor = "0";
                model.CarLimitEnter = txtPlateNumber.Text;
            }
            else if (cbautoCarModel.SelectedIndex == 2)
            {
                model.PlateColor = "0";
                model.CarLimitEnter = "@D";
            }
            else if (cbautoCarModel.SelectedIndex == 3)
            {
                model.PlateColor = "0";
                model.CarLimitEnter = "@F";
            }
             

            // With 包公包私, the overall maximum fee is forced to 0 whatever was typed into txtMaxFee.
            if (model.DayLimitType== Common.Entities.Enum.DayLimitType.包公包私)
            {
                model.MaxUseMoney = 0;
            }


            model.FeeTimeSumAmount =(bool) this.chkFeeTimeSumAmount.IsChecked;

            model.FeeTimeSumAmountType = this.cbFeeTimeSumAmountType.SelectedIndex;
            model.JustOneFreeTime = (bool)this.chkJustOneFreeTime.IsChecked;
            model.CarbitNum = txtCarBitNum.Text.ToInt();
            #region 跨自然日加收
            // The rows are saved in the order they appear in wpfeerule, each formatted with two
            // decimals. For example, rows of 5 and 7.5 become "5.00;7.50". No rows gives an empty
            // string.
            if (wpfeerule.Children.Count<=0)
            {
                model.NaturalDayAddFee = "";
            }
            else
            {
                model.NaturalDayAddFee = "";
                List<string> feeitems = new List<string>();
                foreach (var feefrule in wpfeerule.Children)
                {//费用规则
                    feeitems.Add((feefrule as AddFeeControl).AddFee.ToString("f2"));
                }
                model.NaturalDayAddFee = feeitems.Join(";"); ;
            }
            #endregion
            #region  出场车辆换车型计算
            // The turn-to car model is saved only when the checkbox is ticked and a model is
            // selected; otherwise the id is cleared.
            if ((bool)chkEnterNestAreaAddMaxMoney.IsChecked && cbCarModel.SelectedItem != null)
            {
                model.EnterNestAreaTurnCarModelId = (cbCarModel.SelectedItem as ParkCarModel).CarModelID;

            }
            else
            {
                model.EnterNestAreaTurnCarModelId = "";
            }
            #endregion
        }
        #endregion

        #region 其他

        #region 取消
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion




        /// <summary>
        /// cbSelectTime is also shown or hidden by cbDayLimitType_SelectionChanged. Whichever of
        /// these handlers runs last decides its visibility.
        /// </summary>
        private void chkNaturlday_Checked(object sender, RoutedEventArgs e)
        {
            cbSelectTime.Visibility = Visibility.Visible;
        }

        private void chkNaturlday_Unchecked(object sender, RoutedEventArgs e)
        {
            cbSelectTime.Visibility = Visibility.Collapsed;
        }




        private void ChkAutoStartPlate_Checked(object sender, RoutedEventArgs e)
        {
            spStartPlate.Visibility = Visibility.Visible;
            spPlateColor.Visibility = Visibility.Collapsed;
        }

        private void ChkAutoStartPlate_Unchecked(object sender, RoutedEventArgs e)
        {
            spStartPlate.Visibility = Visibility.Collapsed;
            spPlateColor.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// This null check, like the others in the selection handlers, covers events raised while
        /// InitializeComponent is still building the window, before the named element has been
        /// created.
        /// </summary>
        private void ChkFeeTimeSumAmount_Checked(object sender,RoutedEventArgs e)
        {
            if(this.spFeeTimeSumAmountType==null)return;
            this.spFeeTimeSumAmountType.Visibility= Visibility.Visible;
        }
        private void ChkFeeTimeSumAmount_Unchecked(object sender,RoutedEventArgs e)
        {
            if(this.spFeeTimeSumAmountType==null)return;
            this.spFeeTimeSumAmountType.Visibility= Visibility.Collapsed;
        }


     

        /// <summary>
        /// 最大计费 and 昼夜最大值 show the day-limit grid only, and 跨天加收 also shows the time selector. 包公包私
        /// swaps in the night group and hides the grid.
        /// </summary>
        private void cbDayLimitType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var index = cbDayLimitType.SelectedIndex;
            if(this.gbDayLimtNight==null)
            {
                return;
            }
            if(this.gdDayLimt==null)
            {
                return;
            }
            if (index == (int)Common.Entities.Enum.DayLimitType.最大计费)
            {
                gbDayLimtNight.Visibility=Visibility.Collapsed;
                gdDayLimt.Visibility = Visibility.Visible;
                cbSelectTime.Visibility = Visibility.Collapsed;
            }
            else if (index == (int)Common.Entities.Enum.DayLimitType.昼夜最大值)
            {
                gbDayLimtNight.Visibility = Visibility.Collapsed;
                gdDayLimt.Visibility = Visibility.Visible;
                cbSelectTime.Visibility = Visibility.Collapsed;
            }
            else if (index == (int)Common.Entities.Enum.DayLimitType.包公包私)
            {
                gbDayLimtNight.Visibility= Visibility.Visible;
                gdDayLimt.Visibility = Visibility.Collapsed;
                cbSelectTime.Visibility = Visibility.Collapsed;
            }
            else if (index == (int)Common.Entities.Enum.DayLimitType.跨天加收)
            {
                gbDayLimtNight.Visibility = Visibility.Collapsed;
                gdDayLimt.Visibility = Visibility.Visible;
                cbSelectTime.Visibility = Visibility.Visible;
            }

        }

     

        #endregion

        /// <summary>
        /// Index 0 shows the plate-color panel and index 1 shows the plate-prefix panel. Indexes 2
        /// and 3 hide both panels, because those modes need no extra input.
        /// </summary>
        private void cbautoCarModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (spStartPlate == null || spPlateColor == null)
            {
                return;
            }
            if (cbautoCarModel.SelectedIndex==0)
            {
                this.spStartPlate.Visibility = Visibility.Collapsed;
                this.spPlateColor.Visibility = Visibility.Visible;
            }
            else if (cbautoCarModel.SelectedIndex == 1)
            {
                this.spStartPlate.Visibility = Visibility.Visible;
                this.spPlateColor.Visibility = Visibility.Collapsed;
            }else
                if (cbautoCarModel.SelectedIndex == 2)
            {
                this.spStartPlate.Visibility = Visibility.Collapsed;
                this.spPlateColor.Visibility = Visibility.Collapsed;
            }else
                if (cbautoCarModel.SelectedIndex == 3)
            {
                this.spStartPlate.Visibility = Visibility.Collapsed;
                this.spPlateColor.Visibility = Visibility.Collapsed;
            }

        }
        //加收规则
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddFeeControl();
        }

        /// <summary>
        /// The counter is incremented before the row is built, so rows are numbered from 1. A
        /// negative feevalue leaves the control's own default amount. Rows loaded from the record
        /// and rows added with the button share the same numbering.
        /// </summary>
        private void AddFeeControl(decimal feevalue=0)
        {
            FeeIndex++;
            ParkSettingManage.Controls.CarManageSetting.AddFeeControl abf = new ParkSettingManage.Controls.CarManageSetting.AddFeeControl();

            abf.Tag = FeeIndex;
            if (feevalue >= 0)
            {
                abf.AddFee = feevalue;
            }
            abf.TitleText = "过第" + FeeIndex + "个自然天后每天加收";
            wpfeerule.Children.Add(abf);
        }

        /// <summary>
        /// Removes every row at once and resets the counter, so the next added row is titled as day
        /// 1 again.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            FeeIndex = 0;
            wpfeerule.Children.Clear();
        }

       

        /// <summary>
        /// This only shows or hides the model selector; the selection takes effect when the record
        /// is saved.
        /// </summary>
        private void chkEnterNestAreaAddMaxMoney_Checked(object sender, RoutedEventArgs e)
        {
            spEnterNestAreaAddMaxMoney.Visibility = Visibility.Visible;
        }
        private void chkEnterNestAreaAddMaxMoney_Unchecked(object sender, RoutedEventArgs e)
        {
            spEnterNestAreaAddMaxMoney.Visibility = Visibility.Collapsed;
        }
    }
}
