/*
 * Dialog that builds one new versioned script from statements typed one at a time. The caller's
 * entry list is used only to propose the next version and to reject a duplicate. On OK the dialog
 * fills _SqlContent and closes with true, and the caller reads _SqlContent afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace DBUpdataTool
{
    /// <summary>
    /// SqlEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class SqlEditWin : Window {
        public SqlContent _SqlContent = null;

        public ObservableCollection<SqlItem> _SqlItems = new ObservableCollection<SqlItem>();

        private ObservableCollection<SqlContent> _SqlContentes = new ObservableCollection<DBUpdataTool.SqlContent>();
        public SqlEditWin(ObservableCollection<SqlContent> sqlContentes) {
            InitializeComponent();
            this.lbBat.ItemsSource = _SqlItems;
            _SqlContentes = sqlContentes;
            // Proposes one above the highest existing version, with a floor of 2: versions 3 and 7
            // give 8, and an empty list gives 2 because v starts at 1.
            int v = 1;
            foreach (SqlContent s in _SqlContentes) {
                if (s.Version > v) {
                    v = s.Version;
                }
            }
            this.txtVersion.Text = (v + 1).ToString();
        }

        private void bbtnCancel_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = false;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            if (string.IsNullOrEmpty(this.txtVersion.Text)) {
                MessageBox.Show("请输入版本号。");
            }
            else if (string.IsNullOrEmpty(this.txtName.Text)) {
                MessageBox.Show("请输入脚本名称。");
            }
            else if (string.IsNullOrEmpty(this.txtUserName.Text)) {
                MessageBox.Show("请输入作者名称。");
            }
            else if (this._SqlItems.Count<=0){
                MessageBox.Show("请添加脚本。");
            }
            else {
                int version = 0;
                // Version text that is not a number becomes 0 and is then checked for duplicates
                // like any other value.
                int.TryParse(this.txtVersion.Text,out version);
                foreach (SqlContent s in _SqlContentes) {
                    if (s.Version==version) {
                        MessageBox.Show("版本号已经存在。");
                        return;
                    }
                }
                _SqlContent = new SqlContent();
                _SqlContent.Name = this.txtName.Text;
                _SqlContent.Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _SqlContent.UserName = this.txtUserName.Text;
                _SqlContent.Version = version;
                _SqlContent.Remark = this.txtRemark.Text;
                // The same SqlItem objects from the dialog's list are added to the result and
                // numbered 0, 1, 2 in the order shown.
                int index = 0;
                foreach (SqlItem item in this._SqlItems) {
                    item.Index = index;
                    this._SqlContent.SqlItems.Add(item);
                    index ++;
                }
                this.DialogResult = true;
            }
        }

        private void miRemove_Click(object sender, RoutedEventArgs e) {
            if(this.lbBat.SelectedItem == null) {
                return;
            }
            SqlItem item = this.lbBat.SelectedItem as SqlItem;
            if(item!=null) {
                // Removing a statement here changes the order and so the indexes given on OK.
                this._SqlItems.Remove(item);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e) {
            // The whole editor content is selected so Selection.Text reads all of it. Setting that
            // to empty afterwards clears the box for the next statement.
            this.txtbat.SelectAll();
            if (string.IsNullOrEmpty(this.txtbat.Selection.Text)) {
                MessageBox.Show("请输入脚本内容。");
            }
            else {
                SqlItem si = new SqlItem();
                si.Content = this.txtbat.Selection.Text;
                this._SqlItems.Add(si);
                this.txtbat.Selection.Text = "";
            }
        }
    }
}
