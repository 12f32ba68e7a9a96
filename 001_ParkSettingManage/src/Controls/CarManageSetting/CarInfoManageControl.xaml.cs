/*
 * Localizes the car information tab title at construction and, for any language other than CN,
 * collapses the tiDeptinfo, tiTurntemp and tiqinqin tabs. It holds no data or handlers of its own.
 */
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// CarInfoManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class CarInfoManageControl : UserControl
    {

        public CarInfoManageControl()
        {
            InitializeComponent();
            InitLan();
        }

        private void InitLan()
        {
            tiCarinfo.Text = Common.Core.LanguagerManager.GetLngValue("ln_view_carinfomag", tiCarinfo.Text);
            if (Common.Core.LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                tiDeptinfo.Visibility = Visibility.Collapsed;
                tiTurntemp.Visibility = Visibility.Collapsed;
                tiqinqin.Visibility = Visibility.Collapsed;
            }
        }

    }
}
