/*
 * A user control that shows a title and one fee amount, exposing them as properties so callers can
 * set a heading and read or write the amount without touching the XAML elements. Both properties
 * do nothing, or return null or 0, while their element is null.
 */
using Framework.Utils.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// AddFeeControl.xaml 的交互逻辑
    /// </summary>
    public partial class AddFeeControl : UserControl
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string TitleText
        {
            get
            {
                if (tbtitle != null)
                    return tbtitle.Text;
                return null;
            }
            set
            {
                if (tbtitle != null)
                    tbtitle.Text = value;
            }
        }


        /// <summary>
        /// 追缴金额
        /// </summary>
        public decimal AddFee
        {
            get {
                // The text is turned into a number by the ToDecimal extension from
                // Framework.Utils.Helpers, so what a blank or non-numeric entry yields depends on
                // that helper.
                if (txtFee != null)
                    return txtFee.Text.ToDecimal();
                return 0;
            }
            set {
                if (txtFee != null)
                    txtFee.Text = value.ToString();
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public AddFeeControl()
        {
            InitializeComponent();
        }
    }
}
