/*
 * A plate-number input made of a prefix button and a text box. InitData picks the prefix list by
 * language: Chinese mode uses region characters, other modes use A–Z, and both lists end with an
 * empty entry. It then fills the popup's wrap panel with one 33×33 button per entry. Choosing a
 * button sets the prefix. In Chinese mode, typing or pasting text that begins with a listed prefix
 * moves that character into the button. The Text property joins the prefix and the box text; when
 * read, it saves the prefix to isolated storage as the default that InitData loads next time.
 */
using Common.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Framework.Utils.Helpers;
using Framework.Utils;

namespace ParkSettingManage
{
    /// <summary>
    /// PlatenumberSearch.xaml 的交互逻辑
    /// </summary>
    public partial class PlatenumberSearch : UserControl
    {
        public string Text
        {
            get
            {
                // Reading Text has a side effect: the current prefix is stored so the next
                // instance starts with it.
                IsolatedStorageHelper.WriteString("DefaultProvinces", "DefaultProvince",
                    btnCheck.Content.ToString());
                return btnCheck.Content?.ToString() + txtContent.Text;
            }
            set
            {
                // An empty value leaves both parts unchanged. Otherwise a listed first character
                // is split off: "京A12345" gives prefix "京" and text "A12345". An unlisted first
                // character clears the prefix and keeps the whole string.
                if (value.Length < 1)
                    return;
                string province = value.Substring(0, 1);

                if (plateNumber.Find(p => p == province) != null)
                {
                    btnCheck.Content = province;
                    txtContent.Text = value.Substring(1, value.Length - 1);
                }
                else
                {
                    btnCheck.Content = "";
                    txtContent.Text = value;
                }
            }
        }

        string[] plateNumber =
        {  "京", "沪","津","渝","黑","吉","辽","蒙","冀","新","甘","青",
                    "陕","宁","豫","鲁","晋","皖","鄂","湘","苏","川","黔","滇","桂","藏","浙", "赣", "粤","闽","贵","云","台","琼",
                    "港", "澳", "空", "军", "使", "电", "WJ", "" };

        public PlatenumberSearch()
        {
            InitializeComponent();
            this.GotFocus += PlatenumberSearch_GotFocus;
            InitData();
        }

        void PlatenumberSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            txtContent.Focus();
        }

        void InitData()
        {
            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                btnCheck.Content = IsolatedStorageHelper.ReadString("DefaultProvinces",
                    "DefaultProvince", "");
                // The list is replaced before the buttons are built below, so in this mode the
                // popup shows letters.
                plateNumber =new string[] { "A", "B","C","D","E","F","G","H","I","J","K","L"
                ,"M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z", "" };
            }
            else
            {
                btnCheck.Content = IsolatedStorageHelper.ReadString("DefaultProvinces",
                    "DefaultProvince", "京");
            }
            wpplatenumber.Children.Clear();
            foreach (var item in plateNumber)
            {
                Button btn = new Button();
                btn.Content = item;
                btn.Height = btn.Width = 33;
                btn.FontSize = 12;
                btn.Margin = new Thickness(2);
                btn.Click += btn_Click;
                wpplatenumber.Children.Add(btn);
            }
        }

        void btn_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                btnCheck.Content = btn.Content;
            }
            // Toggles rather than closes, so a click made from the open popup closes it.
            popup.IsOpen = !popup.IsOpen;


        }

        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            popup.IsOpen = !popup.IsOpen;
        }

        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            bdContent.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3385FF"));
        }

        private void bdContent_MouseLeave(object sender, MouseEventArgs e)
        {
            bdContent.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC1CBCB"));
        }

        private void txtContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Prefix extraction runs only in Chinese-language mode; other modes leave typed text
            // as it is.
            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
            }
            else
            {
                if (txtContent.Text.IsEmpty())
                    return;

                try
                {
                    var p = txtContent.Text.Substring(0, 1);

                    if (plateNumber.Find(o => o == p) != null)
                    {
                        btnCheck.Content = p;
                        // Setting Text raises this handler again, which then checks the new first
                        // character. Pasting "沪B1" ends with prefix "沪" and text "B1", because "B"
                        // is not in the list.
                        txtContent.Text = txtContent.Text.Substring(1, txtContent.Text.Length - 1);
                    }
                }
                catch
                {
                }
            }

        }
    }

}
