/*
 * Offers three ways to initialise data as buttons. Each click records a numeric type and raises
 * OnChooseInitType with it. Two button captions are localised at construction, passing the XAML
 * text as the second argument, and the platform button is hidden unless the language is CN.
 */
using System.Windows;
using System.Windows.Controls;

using Common.Core;
using Common.Core.Enums;

namespace ParkSettingManage.Windows.InitData
{
    /// <summary>
    /// InitTypeControl.xaml 的交互逻辑
    /// </summary>
    public partial class InitTypeControl : UserControl
    {
        public InitTypeControl()
        {
            InitializeComponent();
            btnLocalCreate.Content = LanguagerManager.GetLngValue("ln_ctr_Createlocally", btnLocalCreate.Content.ToString());
            btnBackUpCreate.Content = LanguagerManager.GetLngValue("ln_ctr_Restorefrombackup", btnBackUpCreate.Content.ToString());

            // Outside CN only types 0 and 2 can be chosen, because the button that sends 1 is
            // collapsed.
            if (LanguagerManager.LangType != LanguageType.CN)
            {
                btnPlatmCreate.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The local, platform and backup button handlers set 0, 1 and 2. The field keeps the last
        /// choice for callers that read it after the event.
        /// </summary>
        public int InitType = 0;

        public event OnInitTypeEventHandler OnChooseInitType;
        public delegate void OnInitTypeEventHandler(int type);

        private void btnLocalCreate_Click(object sender, RoutedEventArgs e)
        {
            InitType = 0;
            if (this.OnChooseInitType != null)
            {
                this.OnChooseInitType.Invoke(InitType);
            }
        }

        private void btnPlatmCreate_Click(object sender, RoutedEventArgs e)
        {
            InitType = 1;
            if (this.OnChooseInitType != null)
            {
                this.OnChooseInitType.Invoke(InitType);
            }
        }

        private void btnBackUpCreate_Click(object sender, RoutedEventArgs e)
        {
            InitType = 2;
            if (this.OnChooseInitType != null)
            {
                this.OnChooseInitType.Invoke(InitType);
            }
        }
    }
}
