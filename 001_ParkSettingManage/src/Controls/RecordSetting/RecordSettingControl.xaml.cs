/*
 * Hosts the record-query menu: each menu button's Checked handler first asks
 * SysRoleAuthorizeServices whether the logged-in user (ShareData.LoginUser.RecordID) holds that
 * entry's permission code. If so, the handler puts the matching record view into gdContent as its
 * only child. Each view is created on its first successful selection and cached in a field, so
 * coming back to an entry shows the same instance with whatever state it had. On denial an error
 * message is shown and gdContent is left as it was, so the previous view stays on screen. The
 * constructor selects the pass-record entry and then localizes the button labels.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ParkSettingManage;
using Framework.Controls;
using Common.Services;
using Common.DataAccess;
using Common.Core;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;
using Common.Utilities;
using ParkSetting.Common;
using ParkSettingManage.Controls.DerateSetting;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// RecordSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class RecordSettingControl : UserControl
    {
        #region 声明变量

        //实时记录界面
        RecordViewControl _RecordViewControl = null;
        //事件记录
        EventRecordControl _EventRecordControl = null;
        //月租收费记录
        MonthChargeRecordControl _MonthChargeRecordControl = null;
        //次数收费记录
        ValueChargeRecordControl _ValueChargeRecordControl = null;
        //临时收费记录
        TempCarChargeRecordControl _TempCarChargeRecordControl = null;
        //次数支付记录
       ValueCarPayRecordControl _ValueCarPayRecordControl = null;
        //商家减免记录
        DerateRecordControl _DerateRecordControl = null;
        #endregion

        public RecordSettingControl()
        {
            this.InitializeComponent();

            // Marks the pass-record entry as checked before InitLan runs, so it is the entry
            // selected when the control first appears.
            this.btnInoutRecord.IsChecked = true;

            InitLan();
        }
        /// <summary>
        /// 初始化设置语言
        /// </summary>
        private void InitLan()
        {
            // Each label is looked up by its language key, with the label's current XAML text
            // passed as the second argument; Text is always overwritten with whatever GetLngValue
            // returns.
            this.btnInoutRecord.Text = LanguagerManager.GetLngValue("ln_view_passrecord", this.btnInoutRecord.Text);

            this.btnTempCharge.Text = LanguagerManager.GetLngValue("ln_view_TempCharge", this.btnTempCharge.Text);
            this.btnValuePayRecord.Text = LanguagerManager.GetLngValue("ln_view_valueRecord", this.btnValuePayRecord.Text);
            this.btnMonthChargeRecord.Text = LanguagerManager.GetLngValue("ln_view_monthCharge", this.btnMonthChargeRecord.Text);
            this.btnValueChargeRecord.Text = LanguagerManager.GetLngValue("ln_view_valuecharge", this.btnValueChargeRecord.Text);
            this.btnSellerDerate.Text = LanguagerManager.GetLngValue("ln_view_sellerderate", this.btnSellerDerate.Text);
            this.btnEventRecord.Text = LanguagerManager.GetLngValue("ln_view_eventrecord", this.btnEventRecord.Text);
            // The event-record entry is offered only when the language type is CN.
            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            { 
                // Hidden, not Collapsed, so the button keeps its layout space and the other menu
                // buttons do not shift.
                this.btnEventRecord.Visibility = Visibility.Hidden; 
            }
        }
     
        #region 菜单切换
       
        /// <summary>
        /// 进出记录事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnInoutRecord_Checked(object sender, RoutedEventArgs e)
        {
            // The check uses the logged-in user's RecordID, so ShareData.LoginUser has to be set
            // before any menu entry is selected.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010403"))
            {

                // On denial nothing below runs: no view is created and gdContent keeps its current
                // child.
                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
                return;
            }
            // Created only once; every later successful selection reuses this instance.
            if (_RecordViewControl == null)
            {
                _RecordViewControl = new RecordViewControl();
            }

            // Clearing first detaches the previous view, including this same cached view when its
            // entry is selected again. A WPF element can have only one parent, and adding it while
            // it is still attached would throw.
            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_RecordViewControl);
        }

        /// <summary>
        /// 事件记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEventRecord_Checked(object sender, RoutedEventArgs e)
        {
            // The button for this entry is hidden outside the CN language type; the check, lazy
            // creation and swap follow the pass-record entry.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010405"))
            {

                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
                return;
            }
            if (_EventRecordControl == null)
            {
                _EventRecordControl = new EventRecordControl();
            }

            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_EventRecordControl);
        }
        /// <summary>
        /// 月租收费记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMonthChargeRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010409"))
            {

                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
                return;
            }
            // Same lazy creation as above: the month-charge view is built on first use and kept
            // for the life of this control.
            if (_MonthChargeRecordControl == null)
            {
                _MonthChargeRecordControl = new MonthChargeRecordControl();
            }

            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_MonthChargeRecordControl);
        }

        /// <summary>
        /// 次数收费记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnValueChargeRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010413"))
            {

                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
                return;
            }
            // The value-charge view is cached like the others, so any query it holds stays when
            // the user switches away and back.
            if (_ValueChargeRecordControl == null)
            {
                _ValueChargeRecordControl = new ValueChargeRecordControl();
            }

            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_ValueChargeRecordControl);
        }


        /// <summary>
        /// 临时收费记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTempCharge_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010410"))
            {

                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
                return;
            }
            // The temporary-charge view is created on first successful selection only.
            if (_TempCarChargeRecordControl == null)
            {
                _TempCarChargeRecordControl = new TempCarChargeRecordControl();
            }

            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_TempCarChargeRecordControl);
        }

        /// <summary>
        /// 次数支付记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnValuePayRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010412"))
            {

                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
                return;
            }
            // The value-pay view is likewise created once and reused.
            if (_ValueCarPayRecordControl == null)
            {
                _ValueCarPayRecordControl = new ValueCarPayRecordControl();
            }

            this.gdContent.Children.Clear();
            this.gdContent.Children.Add(_ValueCarPayRecordControl);
        }

        /// <summary>
        /// 商家减免记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSellerDerate_Checked(object sender, RoutedEventArgs e)
        {
            // Same permission code as the discount records in the merchant menu.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010303"))
            {

                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
                return;
            }
            // Created after the permission check passes, so a user without the code never causes
            // this view to be built.
            if (_DerateRecordControl == null)
            {
                _DerateRecordControl = new DerateRecordControl();
            }

            this.gdContent.Children.Clear();
            // After this line gdContent holds exactly one child, the view of the entry just
            // selected.
            this.gdContent.Children.Add(_DerateRecordControl);
        }

        #endregion


   
     
    }


  
}
