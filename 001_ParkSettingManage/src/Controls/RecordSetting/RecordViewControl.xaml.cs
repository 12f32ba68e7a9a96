/*
 * A tabbed host for parking record views: each radio button swaps a single child of gdContent. The
 * matching record control is created on first selection and then cached, so returning to a tab
 * reuses the same instance with its filters and loaded results. The nested-area view is the
 * exception, created together with the host. The constructor wires every Checked handler before
 * checking the first button, so the initial view loads through the same path.
 */
namespace ParkSettingManage.Controls.RecordSetting
{
    using Common.Core;
    using System.Windows;
    using System.Windows.Controls;
   
    public partial class RecordViewControl : UserControl
    {
        /// <summary>
        /// 停车趟数记录
        /// </summary>
        private InOutRecordControl _InOutRecordControl = null;
        /// <summary>
        /// 嵌套账户进出记录
        /// </summary>
        private NestAreaInOutRecordControl _NestAreaInOutRecordControl = new NestAreaInOutRecordControl();
        /// <summary>
        /// 无嵌套账户入场记录
        /// </summary>
        private NoNestAreaInRecordControl _NoNestAreaInRecordControl = null;
        /// <summary>
        /// 登记车小票记录
        /// </summary>
        private IORecordManageBookControl _IORecordManageBookControl = null;
        /// <summary>
        /// 转场记录
        /// </summary>
        private TransportRecordControl _TransportRecordControl = null;
        /// <summary>
        /// 核酸验证记录
        /// </summary>
        private NucleiacidRecordControl _NucleiacidRecordControl = null;
        /// <summary>
        /// 换座位记录
        /// </summary>
        private ChageseizeSeatRecordControl _ChageseizeSeatRecordControl = null;
        /// <summary>
        /// 累计时间
        /// </summary>
        private TotalStopTimeRecordControl _TotalStopTimeRecordControl = null;
        public RecordViewControl()
        {
            this.InitializeComponent();

            // Handlers are attached before IsChecked is set below. Otherwise checking
            // rbInOutRecord would raise no handler and the content area would start empty.
            this.rbInOutRecord.Checked += RbInOutRecord_Checked;
            this.rbNestInOutRecord.Checked += RbNestInOutRecord_Checked;
            this.rbNoNestInRecord.Checked += RbNoNestInRecord_Checked;
            this.rbRegManageBook.Checked += RbRegManageBook_Checked;
            this.rbTurnToRecord.Checked += RbTurnToRecord_Checked;
            this.rbNucleiacidRecord.Checked += RbNucleiacidRecord_Checked;
            this.rbChageseizeSeatRecord.Checked += RbChageseizeSeatRecord_Checked;
            this.rbSumStopTime.Checked += RbSumStopTime_Checked;

            this.rbInOutRecord.IsChecked = true;
            InitLan();
        }

        private void InitLan()
        {
            // Looks up a localized label by key, passing the XAML-defined text along as well.
            rbInOutRecord.Content = LanguagerManager.GetLngValue("ln_view_passrecord", this.rbInOutRecord.Content.ToString());
            // In any language other than Chinese, only the pass-record tab is left. Hidden rather
            // than Collapsed keeps the other buttons' layout space.
            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                this.rbNestInOutRecord.Visibility = Visibility.Hidden;
                this.rbNoNestInRecord.Visibility = Visibility.Hidden;
                this.rbRegManageBook.Visibility = Visibility.Hidden;
                this.rbTurnToRecord.Visibility = Visibility.Hidden;
                this.rbNucleiacidRecord.Visibility = Visibility.Hidden;
                this.rbChageseizeSeatRecord.Visibility = Visibility.Hidden;
                this.rbSumStopTime.Visibility = Visibility.Hidden;
            }
        }

        void RbSumStopTime_Checked(object sender, RoutedEventArgs e)
        {

            // The area is cleared before adding: a WPF element can have only one logical parent,
            // and clearing detaches the previous view so it can be added again later. Every tab
            // handler follows this clear, create-if-null, add pattern.
            gdContent.Children.Clear();
            if (_TotalStopTimeRecordControl == null)
            {
                _TotalStopTimeRecordControl = new TotalStopTimeRecordControl();
            }
            gdContent.Children.Add(_TotalStopTimeRecordControl);
        }

        void RbChageseizeSeatRecord_Checked(object sender, RoutedEventArgs e)
        {
            gdContent.Children.Clear();
            if (_ChageseizeSeatRecordControl == null)
            {
                _ChageseizeSeatRecordControl = new ChageseizeSeatRecordControl();
            }
            gdContent.Children.Add(_ChageseizeSeatRecordControl);
        }

        void RbNucleiacidRecord_Checked(object sender, RoutedEventArgs e)
        {
            gdContent.Children.Clear();
            if (_NucleiacidRecordControl == null)
            {
                // The NucleiacidRecordControl constructor reads the shared gate, box and area
                // tables. So its gate list reflects those tables at first use of this tab.
                _NucleiacidRecordControl = new NucleiacidRecordControl();
            }
            gdContent.Children.Add(_NucleiacidRecordControl);
        }

        void RbTurnToRecord_Checked(object sender, RoutedEventArgs e)
        {
            gdContent.Children.Clear();
            if (_TransportRecordControl == null)
            {
                _TransportRecordControl = new TransportRecordControl();
            }
            gdContent.Children.Add(_TransportRecordControl);
        }

        void RbRegManageBook_Checked(object sender, RoutedEventArgs e)
        {
            gdContent.Children.Clear();
            if (_IORecordManageBookControl == null)
            {
                _IORecordManageBookControl = new IORecordManageBookControl();
            }
            gdContent.Children.Add(_IORecordManageBookControl);
        }

        void RbNoNestInRecord_Checked(object sender, RoutedEventArgs e)
        {
            gdContent.Children.Clear();
            if (_NoNestAreaInRecordControl == null)
            {
                _NoNestAreaInRecordControl = new NoNestAreaInRecordControl();
            }
            gdContent.Children.Add(_NoNestAreaInRecordControl);
        }

        void RbInOutRecord_Checked(object sender, RoutedEventArgs e)
        {
            gdContent.Children.Clear();
            if (_InOutRecordControl == null)
            {
                _InOutRecordControl = new InOutRecordControl();
            }
            gdContent.Children.Add(_InOutRecordControl);
        }

        void RbNestInOutRecord_Checked(object sender, RoutedEventArgs e)
        {
            gdContent.Children.Clear();
            // Normally already set by its field initializer; the null check keeps it in step with
            // the other tabs.
            if (_NestAreaInOutRecordControl == null)
            {
                _NestAreaInOutRecordControl = new NestAreaInOutRecordControl();
            }
            gdContent.Children.Add(_NestAreaInOutRecordControl);
        }
    }
}
