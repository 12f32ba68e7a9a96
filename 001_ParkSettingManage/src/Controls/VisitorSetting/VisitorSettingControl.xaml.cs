/*
 * Hosts the visitor pages; the constructor only builds the XAML layout and holds no logic.
 */
using System.Windows.Controls;

namespace ParkSettingManage.Controls.VisitorSetting
{
    /// <summary>
    /// 访客信息管理：访客管理与访客进出记录两个页签
    /// </summary>
    public partial class VisitorSettingControl : UserControl
    {
        public VisitorSettingControl()
        {
            InitializeComponent();
        }
    }
}
