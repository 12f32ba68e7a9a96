/*
 * Code-behind that only loads the control's XAML layout and adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// HotstandbyControl.xaml 的交互逻辑
    /// </summary>
    public partial class HotstandbyControl : UserControl
    {
        public HotstandbyControl()
        {
            InitializeComponent();
        }
    }
}
