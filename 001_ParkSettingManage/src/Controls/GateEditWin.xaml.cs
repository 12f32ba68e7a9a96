/*
 * A WPF dialog that creates or edits a parking gate belonging to a given box. The constructor
 * fills the form from an existing gate, or proposes a gate number and default name for a new one,
 * and then localizes the labels. On save, UpdateModel copies the controls into a gate, which is
 * then updated or added through ParkGateServices. Any extended settings held in _GateExpand are
 * then stored under that gate's ID. The advanced button edits _GateExpand in a child dialog, and
 * the result is persisted only when this dialog is saved.
 */
using Common.Core;
using Common.Core.Enums;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    public partial class GateEditWin : BaseWindow
    {
        /// <summary>
        /// Null means create mode until an add succeeds. It is public so the caller can read the
        /// saved gate once DialogResult is true.
        /// </summary>
        public ParkGate _model = null;
        /// <summary>
        /// Extended gate settings. In edit mode they are loaded from the query; otherwise they stay
        /// null until the advanced dialog returns one. They are written only when non-null.
        /// </summary>
        ParkGateExpand _GateExpand = null;
        ParkBox _box = null;
        public GateEditWin(ParkBox box, ParkGate model = null)
        {
            InitializeComponent();
            _model = model;
            _box = box;
            txtBoxName.Text = _box.BoxName;
            if (_model != null)
            {
                txtRemark.Text = model.Remark;
                txtGateName.Text = model.GateName;
                txtGateNo.Text = model.GateNo;
                txtGuideDeviceNo.Text = model.GuideDeviceNo;
                txttalkName.Text = model.TalkbackName;
                // The combo index is the enum value minus one. UpdateModel maps index 0 back to In
                // and any other index to Out.
                cbIoState.SelectedIndex = (int)model.IoState - 1;
                // Setting SelectedIndex above fires CbIoState_SelectionChanged, which can replace
                // a name beginning with the box name, so the stored name is assigned again here.
                txtGateName.Text = model.GateName;
                chkTempInout.IsChecked = model.IsTempInOut == YesOrNo.Y;
                chkAuthID.IsChecked = model.IsNeedCapturePaper;
                chkAutoConfirm.IsChecked = model.IsEnterConfirm == YesOrNo.Y;
                chkBlueNoallow.IsChecked = model.BlueIsInOut;
                chkmohushib.IsChecked = model.OpenPlateBlurryMatch == YesOrNo.Y;
                chkYellowNoallow.IsChecked = model.YelowIsInOut;
                chkAutoConfirmrelease.IsChecked = model.AutoConfirmrelease;

                txtGateRecordID.Text = model.GateID;
                // The text box always receives the stored value, for example "0". The checkbox is
                // ticked only when the value is positive, matching UpdateModel, which writes 0
                // when it is unticked.
                txttimeSpan.Text = model.LastExitSpanAutoOut.ToString();
                if (model.LastExitSpanAutoOut > 0)
                {
                    chkLastExitSpanAutoOut.IsChecked = true;
                }
                // Entry gates hide the exit-span and auto-release options. A later switch to exit
                // re-shows only the release checkbox.
                if (model.IoState == IoState.In)
                {
                    spLastExitSpanAutoOut.Visibility = Visibility.Collapsed;
                    chkAutoConfirmrelease.Visibility = Visibility.Collapsed;
                }

                txtTurnBackCarAutoCloseGate.Text = model.TurnBackCarAutoCloseGate.ToString();
                if (model.TurnBackCarAutoCloseGate > 0)
                {
                    chkTurnBackCarAutoCloseGate.IsChecked = true;
                }

                // Only the first extended record returned for this gate is used.
                var list = ParkGateServices.QueryGateExpandsByGateID(model.GateID);
                if (list != null && list.Count > 0)
                {
                    _GateExpand = list[0];
                }
            }
            else
            {
               // The proposed number is the largest ID plus one, padded to four digits, so 37
               // gives "0038". The default name uses a fixed entry suffix rather than the
               // localized one.
               int gateno= ParkGateServices.GetGateMaxId();
               txtGateNo.Text = (gateno + 1).ToString().PadLeft(4,'0');
                txtGateName.Text = _box.BoxName + "进通道";
            }
            // This runs after the fields are filled. Each lookup falls back to the control's
            // current text.
            InitLan();
        }

        private void InitLan()
        {
            Title = LanguagerManager.GetLngValue("ln_ctr_gatemanage", Title);
            lbGateName.Text = LanguagerManager.GetLngValue("ln_ctr_gatename", lbGateName.Text);
            lbGateNo.Text = LanguagerManager.GetLngValue("ln_ctr_gateno", lbGateNo.Text);
            lbBoxname.Text = LanguagerManager.GetLngValue("ln_ctr_boxname",lbBoxname.Text);
            lbIostate.Text = LanguagerManager.GetLngValue("ln_ctr_iostate",lbIostate.Text);
            lbRecordNo.Text = LanguagerManager.GetLngValue("ln_ctr_recordno",lbRecordNo.Text);
            lbRemark.Text = LanguagerManager.GetLngValue("ln_ctr_remark",lbRemark.Text);
            btnmore.Content= LanguagerManager.GetLngValue("ln_ctr_gaoji",btnmore.Content.ToString());
            chkTempInout.Content= LanguagerManager.GetLngValue("ln_ctr_tempinout",chkTempInout.Content.ToString());
            // For non-Chinese languages these options are hidden. UpdateModel still reads them, so
            // they keep whatever values were loaded.
            if (LanguagerManager.LangType!=LanguageType.CN)
            {
                chkAuthID.Visibility = Visibility.Collapsed;
                chkAutoConfirm.Visibility = Visibility.Collapsed;
                chkBlueNoallow.Visibility = Visibility.Collapsed;
                chkLastExitSpanAutoOut.Visibility = Visibility.Collapsed;
                chkmohushib.Visibility = Visibility.Collapsed;
                chkTurnBackCarAutoCloseGate.Visibility = Visibility.Collapsed;
                chkYellowNoallow.Visibility = Visibility.Collapsed;
                spTalkIP.Visibility = Visibility.Collapsed;
            }
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Only emptiness of the name and number is checked.
            if (txtGateName.Text.IsEmpty())
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_entername", "请输入名称"));
                return;
            }
            if (txtGateNo.Text.IsEmpty())
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_enterno", "请输入编号"));
                return;
            }

            if (_model != null)
            {
                UpdateModel(_model);
                if (!ParkGateServices.Update(_model))
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "修改通道失败"));
                    return;
                }

                // The extended record is re-saved with the current gate ID, and its return value
                // is not examined.
                if (_GateExpand!=null)
                {
                    _GateExpand.GateID = _model.GateID;
                    ParkGateServices.AddGateExpand(_GateExpand);
                }

                this.DialogResult = true;
            }
            else
            {
                ParkGate model = new ParkGate();
                UpdateModel(model);
                if (!ParkGateServices.Add(model))
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "添加通道失败"));
                    return;
                }

                // Keeps the newly added gate for the caller. The GateID used below is whatever Add
                // left on the model.
                _model = model;
                if (_GateExpand != null)
                {
                    _GateExpand.GateID = _model.GateID;
                    ParkGateServices.AddGateExpand(_GateExpand);
                }

                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Copies every form control onto the given gate, both for a new gate and for an existing
        /// one.
        /// </summary>
        private void UpdateModel(ParkGate model)
        {
            model.Remark = txtRemark.Text;
            model.GateName = txtGateName.Text;
            model.GateNo = txtGateNo.Text;
            model.GuideDeviceNo = txtGuideDeviceNo.Text;
            model.TalkbackName = txttalkName.Text;
            model.IoState = cbIoState.SelectedIndex == 0 ? IoState.In : IoState.Out;
            model.IsTempInOut = chkTempInout.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;
            model.IsNeedCapturePaper = chkAuthID.IsChecked.Value;
            model.IsEnterConfirm = chkAutoConfirm.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;
            model.BlueIsInOut = chkBlueNoallow.IsChecked.Value;
            model.OpenPlateBlurryMatch =chkmohushib.IsChecked.Value?YesOrNo.Y:YesOrNo.N;
            model.YelowIsInOut = chkYellowNoallow.IsChecked.Value;
            model.BoxID = this._box.BoxID;
            model.AutoConfirmrelease = chkAutoConfirmrelease.IsChecked.Value;

            // When ticked, the text is converted with ToInt, so "30" gives 30. When unticked, 0 is
            // stored whatever the text holds.
            if (!chkLastExitSpanAutoOut.IsChecked.Value)
            {
                model.LastExitSpanAutoOut = 0;
            }
            else
            {
                model.LastExitSpanAutoOut = txttimeSpan.Text.ToInt();
            }

            if (!chkTurnBackCarAutoCloseGate.IsChecked.Value)
            {
                model.TurnBackCarAutoCloseGate = 0;
            }
            else
            {
                model.TurnBackCarAutoCloseGate = txtTurnBackCarAutoCloseGate.Text.ToInt();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// This can fire while InitializeComponent is running, before _box or the named controls
        /// exist, so the guards return early.
        /// </summary>
        private void CbIoState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_box == null)
            {
                return;
            }

            if (this.txtGateName == null || this.txtBoxName == null)
            {
                return;
            }

            // The release checkbox is shown only for exit gates.
            chkAutoConfirmrelease.Visibility = cbIoState.SelectedIndex == 0 ? Visibility.Collapsed : Visibility.Visible;
            // Auto-renaming happens only when the name is empty or still starts with the box name,
            // so a custom name survives. For example, with box "North" and name "North" plus the
            // entry suffix, choosing exit gives "North" plus the exit suffix.
            if (!(this.txtGateName.Text.StartsWith(txtBoxName.Text) || txtGateName.Text.IsEmpty()))
            {
                return;
            }

            if (cbIoState.SelectedIndex == 0)
            {
                txtGateName.Text = _box.BoxName + LanguagerManager.GetLngValue("ln_ctr_entergate", "进通道");
            }
            else
            {
                txtGateName.Text = _box.BoxName + LanguagerManager.GetLngValue("ln_ctr_exitgate", "出通道");
            }
        }

        /// <summary>
        /// Shows the time-span input only while the auto-out option is ticked.
        /// </summary>
        private void chkLastExitSpanAutoOut_Checked(object sender, RoutedEventArgs e)
        {
            spTimespan.Visibility = Visibility.Visible;
        }

        private void chkLastExitSpanAutoOut_Unchecked(object sender, RoutedEventArgs e)
        {
            spTimespan.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the close-gate input only while its option is ticked.
        /// </summary>
        private void chkTurnBackCarAutoCloseGate_Checked(object sender, RoutedEventArgs e)
        {
            spTurnBackCarAutoCloseGate.Visibility = Visibility.Visible;
        }

        private void chkTurnBackCarAutoCloseGate_Unchecked(object sender, RoutedEventArgs e)
        {
            spTurnBackCarAutoCloseGate.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 高级设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnmore_Click(object sender, RoutedEventArgs e)
        {
            // The editor receives the current extended settings, which may be null. A confirmed
            // result replaces them in memory only; btnSave_Click stores them.
            GateExpandEditWin win = new GateExpandEditWin(_GateExpand);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                _GateExpand = win._model;
            }
        }
    }
}
