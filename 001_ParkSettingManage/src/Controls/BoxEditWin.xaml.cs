/*
 * Runs a dialog that creates or edits one booth (ParkBox) belonging to a given parking area. The
 * constructor either copies an existing box into the form or proposes a number and name for a new
 * one. InitLan then translates labels and, for any LangType other than 0, hides the talkback panel
 * and four option boxes. On save, the name and number must be filled, and at most one box may be
 * marked as proxy; UpdateModel then writes the form into the box for ParkBoxServices to update or
 * add. Several checkbox handlers ask for confirmation and revert the tick if the answer is not
 * Yes.
 */
namespace ParkSettingManage.Controls
{
    using Common.Core;
    using Common.Entities;
    using Common.Services;
    using Framework.Controls;
    using Framework.Utils.Enums;
    using Framework.Utils.Helpers;
    using ParkSetting.Common;
    using ParkSettingManage.Windows;
    using System.Windows;

    public partial class BoxEditWin : BaseWindow
    {
        public ParkBox _model = null;
        /// <summary>
        /// Must not be null: the constructor reads its AreaName, and UpdateModel writes its AreaID
        /// into every saved box.
        /// </summary>
        private ParkArea _Area = null;

        public BoxEditWin(ParkArea area, ParkBox model = null)
        {
            this.InitializeComponent();
            this._model = model;
            this._Area = area;
            this.txtAreaNo.Text = this._Area.AreaName;
            if (this._model != null)
            {
                this.txtRemark.Text = this._model.Remark;
                this.txtBoxNo.Text = this._model.BoxNo;
                this.txtBoxName.Text = this._model.BoxName;
                this.txtBoxIP.Text = this._model.ComputerIP;
                this.txttalkip.Text = this._model.TalkbackIP;
                this.txttalkUser.Text = this._model.TalkbackUser;
                this.txttalkPwd.Text = this._model.Talkbackpwd;
                this.txttalkport.Text = this._model.TalkbackPort.ToString();
                this.chkCenterFee.IsChecked = new bool?(model.IsCenterPayment == YesOrNo.Y);
                this.chkProxybox.IsChecked = new bool?(model.IsProxyClient == YesOrNo.Y);

                // The talkback tick starts from IsTalkback, but a non-empty TalkbackIP forces it
                // on below, even when IsTalkback is false.
                this.chkHaveTalk.IsChecked = new bool?(model.IsTalkback);
                //20170320添加公用进出口
                this.chkSameInOutRev.IsChecked = new bool?(model.SameInOutRev);
                this.chkDisablehardwareacceleration.IsChecked = new bool?(model.Disablehardwareacceleration);

                if (!model.TalkbackIP.IsEmpty())
                {
                    this.chkHaveTalk.IsChecked = new bool?(true);
                }
            }
            else
            {
                // Example: a maximum box id of 7 gives "0008". The proposed name is the area name
                // plus a fixed suffix.
                int iBoxMaxId = ParkBoxServices.GetBoxMaxId();
                this.txtBoxNo.Text = (iBoxMaxId + 1).ToString().PadLeft(4, '0');
                this.txtBoxName.Text = this._Area.AreaName + "岗亭";
            }

            this.InitLan();
        }

        //初始换多语言
        private void InitLan()
        {
            this.Title = LanguagerManager.GetLngValue("ln_ctr_boxmanage", this.Title);
            this.lbArae.Text = LanguagerManager.GetLngValue("ln_ctr_areaname", this.lbArae.Text);
            this.lbBoxIP.Text = LanguagerManager.GetLngValue("ln_ctr_boxip", this.lbBoxIP.Text);
            this.lbBoxName.Text = LanguagerManager.GetLngValue("ln_ctr_boxname", this.lbBoxName.Text);
            this.lbBoxNo.Text = LanguagerManager.GetLngValue("ln_ctr_boxno", this.lbBoxNo.Text);
            this.lbRemark.Text = LanguagerManager.GetLngValue("ln_ctr_remark", this.lbRemark.Text);

            // The hidden checkboxes are still read in UpdateModel. An edited box therefore keeps
            // its loaded flags, and a new box saves whatever state those boxes have.
            if (LanguagerManager.LangType != 0)
            {
                this.spTalkdevice.Visibility = Visibility.Collapsed;
                this.chkCenterFee.Visibility = Visibility.Collapsed;
                this.chkProxybox.Visibility = Visibility.Collapsed;
                this.chkSameInOutRev.Visibility = Visibility.Collapsed;
                this.chkDisablehardwareacceleration.Visibility = Visibility.Collapsed;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtBoxName.Text.IsEmpty())
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_entername", "请输入名称"), MessageType.Hint, 5);
            }
            else if (this.txtBoxNo.Text.IsEmpty())
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_enterno", "请输入编号"), MessageType.Hint, 5);
            }
            else
            {
                // Only one proxy box may exist. Example: if box A is the proxy, adding a new proxy
                // box or ticking proxy on box B is rejected, while re-saving box A itself passes.
                if (this.chkProxybox.IsChecked.Value)
                {
                    ParkBox boxProxy = ParkBoxServices.QueryProxyServiceBox();
                    if (boxProxy != null)
                    {
                        if (this._model == null)
                        {
                            MessageHelper.Show("已经存在一个代理服务器。", MessageType.Hint, 5);
                            return;
                        }
                        if (this._model != null && this._model.BoxID != boxProxy.BoxID)
                        {
                            MessageHelper.Show("已经存在一个代理服务器。", MessageType.Hint, 5);
                            return;
                        }

                    }
                }

                // The edit path updates _model in place. The add path builds a fresh box and
                // assigns it to _model only after ParkBoxServices.Add succeeds.
                if (this._model != null)
                {
                    this.UpdateModel(this._model);
                    if (!ParkBoxServices.Update(this._model))
                    {
                        MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "修改岗亭失败"), MessageType.Hint, 5);
                        return;
                    }
                    base.DialogResult = true;
                }
                else
                {
                    ParkBox model = new ParkBox();
                    this.UpdateModel(model);
                    if (!ParkBoxServices.Add(model))
                    {
                        MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "添加岗亭失败"), MessageType.Hint, 5);
                        return;
                    }
                    else
                    {
                        this._model = model;
                        base.DialogResult = true;
                    }
                }
            }
        }

        private void UpdateModel(ParkBox model)
        {
            model.Remark = this.txtRemark.Text;
            model.BoxNo = this.txtBoxNo.Text;
            model.BoxName = this.txtBoxName.Text;
            model.AreaID = this._Area.AreaID;
            model.ComputerIP = this.txtBoxIP.Text;

            // With talkback unticked, the IP, user and password are cleared to empty strings and
            // the port to 0, so values typed earlier are not saved.
            if (!this.chkHaveTalk.IsChecked.Value)
            {
                model.IsTalkback = this.chkHaveTalk.IsChecked.Value;
                model.TalkbackIP = "";
                model.TalkbackUser = "";
                model.Talkbackpwd = "";
                model.TalkbackPort = 0;
            }
            else
            {
                model.IsTalkback = this.chkHaveTalk.IsChecked.Value;
                model.TalkbackIP = this.txttalkip.Text;
                model.TalkbackUser = this.txttalkUser.Text;
                model.Talkbackpwd = this.txttalkPwd.Text;
                model.TalkbackPort = this.txttalkport.Text.ToInt();
            }

            // The centre-payment and proxy ticks are stored as YesOrNo; the shared in/out and
            // hardware-acceleration ticks are stored as plain bools.
            model.IsCenterPayment = this.chkCenterFee.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;
            model.IsProxyClient = this.chkProxybox.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;
            model.SameInOutRev = this.chkSameInOutRev.IsChecked.Value;
            model.Disablehardwareacceleration = this.chkDisablehardwareacceleration.IsChecked.Value;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            base.DialogResult = false;
        }

        private void chkHaveTalk_Checked(object sender, RoutedEventArgs e)
        {
            this.spTalk.Visibility = Visibility.Visible;
        }

        private void chkHaveTalk_Unchecked(object sender, RoutedEventArgs e)
        {
            this.spTalk.Visibility = Visibility.Collapsed;
        }


        private void btnSelectIp_Click(object sender, RoutedEventArgs e)
        {
            // The picker is owned by the main window. Only a true dialog result copies CurrIP into
            // the IP box; cancelling leaves the text unchanged.
            HostIPSelectWin win = new HostIPSelectWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                this.txtBoxIP.Text = win.CurrIP;
            }
        }

        private void ChkProxybox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Any answer other than Yes ticks the proxy box again, so the proxy flag is restored
            // before the next save reads it.
            if (MessageHelper.MessageYesNo(this, "代理服务岗亭，起到同步线下与平台数据、在线支付、消费减免、线上续费等一系列功能，如果取消后，上述所有功能将会立刻失效。确定要取消么？") != MessageBoxResult.Yes)
            {
                this.chkProxybox.IsChecked = new bool?(true);
            }
        }

        private void chkSameInOutRev_Checked(object sender, RoutedEventArgs e)
        {
            if (MessageHelper.MessageYesNo(this, "此设置一般用于进口和出口公用同一个通道和闸机的情况，请确认现场环境。确定要设置么？") != MessageBoxResult.Yes)
            {
                // Any answer other than Yes unticks the box, so UpdateModel saves SameInOutRev as
                // false.
                this.chkSameInOutRev.IsChecked = new bool?(false);
            }
        }

        /// <summary>
        /// Only the change to ticked is confirmed; unticking passes silently. The
        /// hardware-acceleration box is also wired to this handler, but only clicks on
        /// chkSameInOutRev are acted on.
        /// </summary>
        private void chkSameInOutRev_Click(object sender, RoutedEventArgs e)
        {
            // A CheckBox raises Click after it toggles, so IsChecked already holds the new state
            // here; true means the user has just ticked it.
            if (sender != this.chkSameInOutRev || this.chkSameInOutRev.IsChecked.Value == false)
            {
                return;
            }
            else
            {
                if (MessageHelper.MessageYesNo(this, "此设置一般用于进口和出口公用同一个通道和闸机的情况，请确认现场环境。确定要设置么？") != MessageBoxResult.Yes)
                {
                    this.chkSameInOutRev.IsChecked = new bool?(false);
                }
            }
        }
    }
}
