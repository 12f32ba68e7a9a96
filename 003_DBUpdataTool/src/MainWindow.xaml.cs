/*
 * Main window that keeps versioned SQL upgrade scripts in an XML file beside the executable and
 * shows them in two lists. LoadData reads every SqlContent element with its SqlItem children into
 * _SqlContentes, newest version first. Choosing a version copies its statements into _CurrSqlItems
 * for the second list. Adding opens SqlEditWin, appends the result to the in-memory XDocument,
 * saves the file and puts the entry at the top of the list; removing deletes the matching element,
 * saves and reloads everything. _XDocument is the one copy of the file that both add and remove
 * edit and save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace DBUpdataTool
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window {
        /// <summary>
        /// Starts as a bare file name; the constructor turns it into a full path under the
        /// application base directory.
        /// </summary>
        public static string xmlName = "UpdataDBSql.xml";

        private ObservableCollection<SqlContent> _SqlContentes = new ObservableCollection<DBUpdataTool.SqlContent>();

        private ObservableCollection<SqlItem> _CurrSqlItems = new ObservableCollection<DBUpdataTool.SqlItem>();

        /// <summary>
        /// Left null when loading an existing file throws on first load, which btnAdd_Click checks
        /// before using it.
        /// </summary>
        private XDocument _XDocument = null;

        public MainWindow() {
            InitializeComponent();
            // Path.Combine returns its second argument when that is already rooted, so the path
            // stays the same if another MainWindow is constructed.
            xmlName = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, xmlName);
            this.lbContent.ItemsSource = _SqlContentes;
            this.lbBat.ItemsSource = _CurrSqlItems;
            LoadData();

        }

        private void LoadData() {
            _SqlContentes.Clear();
            try {
                List<SqlContent> sqlContents = new List<SqlContent>();
                // A missing file is created with an empty configuration root so the Load below
                // finds a file to read.
                if (!System.IO.File.Exists(xmlName)) {
                    _XDocument = new XDocument();
                    _XDocument.Add(new XElement("configuration"));
                    _XDocument.Save(xmlName);
                }
                _XDocument = XDocument.Load(xmlName);
                XElement xe = null;
                // This branch gives an empty in-memory document without saving it, and the list
                // stays empty.
                if (_XDocument == null || _XDocument.Root == null) {
                    _XDocument = new XDocument();
                    _XDocument.Add(new XElement("configuration"));
                    return;
                }
                xe = _XDocument.Root;
                foreach (XElement item in xe.Elements("SqlContent")) {
                    SqlContent sqlContent = new SqlContent();
                    // A SqlContent element missing any of these attributes makes .Value throw.
                    // That ends the whole load in the catch below, and the entries read so far are
                    // discarded.
                    sqlContent.Name = item.Attribute("Name").Value;
                    sqlContent.Remark = item.Attribute("Remark").Value;
                    sqlContent.Date = item.Attribute("Date").Value;
                    sqlContent.UserName = item.Attribute("UserName").Value;
                    int version = 0;
                    // A Version that is not a number becomes 0 instead of failing the load; Index
                    // below is treated the same way.
                    int.TryParse(item.Attribute("Version").Value, out version);
                    sqlContent.Version = version;
                    foreach (XElement itemSql in item.Elements("SqlItem")) {
                        SqlItem sqlItem = new SqlItem();
                        int Index = 0;
                        int.TryParse(itemSql.Attribute("Index").Value, out Index);
                        sqlItem.Index = Index;
                        sqlItem.Content = itemSql.Attribute("Content").Value;
                        sqlContent.SqlItems.Add(sqlItem);
                    }
                    sqlContents.Add(sqlContent);
                }
                // Entries are listed by Version, highest first, whatever their order in the file.
                // SqlItem order inside an entry is kept as in the file, not sorted by Index.
                foreach (SqlContent s in sqlContents.OrderByDescending(o => o.Version)) {
                    _SqlContentes.Add(s);
                }
            }
            catch (Exception ex) {
                MessageBox.Show("加载数据错误：" + ex.StackTrace);
            }
        }

        private XElement LoadSqlContentToXElement(SqlContent content) {
            XElement xe = new XElement("SqlContent", new XAttribute("Version",content.Version.ToString()),
                new XAttribute("Name",content.Name),
                new XAttribute("Remark",content.Remark),
                new XAttribute("UserName",content.UserName),
                new XAttribute("Date",content.Date));
            foreach (SqlItem si in content.SqlItems) {
                // Writes each statement's Index and text as attributes, the same shape LoadData
                // reads back.
                XElement xes = new XElement("SqlItem", new XAttribute("Index", si.Index.ToString()), new XAttribute("Content", si.Content.ToString()));
                xe.Add(xes);
            }
            return xe;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e) {
            // A file that did not load is left as it is rather than replaced by a new document.
            if (_XDocument == null) return;
            SqlEditWin siw = new SqlEditWin(this._SqlContentes);
            siw.Owner = this;
            if (siw.ShowDialog().Value) {
                XElement xe = LoadSqlContentToXElement(siw._SqlContent);
                _XDocument.Root.Add(xe);
                _XDocument.Save(xmlName);
                // The new entry goes to the top without re-sorting, so it sits above the others
                // even if its version is lower; the next LoadData restores version order.
                this._SqlContentes.Insert(0, siw._SqlContent);
            }
        }


        private void lbContent_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // A cleared selection, as when LoadData empties the list, leaves the statements of the
            // previous choice on show.
            if (this.lbContent.SelectedItem == null) {
                return;
            }
            else {
                _CurrSqlItems.Clear();
                SqlContent sc = this.lbContent.SelectedItem as SqlContent;
                foreach (SqlItem s in sc.SqlItems) {
                    _CurrSqlItems.Add(s);
                }
            }
        }

        private void miCopy_Click(object sender, RoutedEventArgs e) {
            if(this.lbBat.SelectedItem == null) {
                return;
            }
            SqlItem item = this.lbBat.SelectedItem as SqlItem;
            if(item!=null) {
                Clipboard.SetDataObject(item.Content);
            }
        }

        private void miRemove_Click(object sender, RoutedEventArgs e) {
            if (this.lbContent.SelectedItem == null) {
                return;
            }
            SqlContent item = this.lbContent.SelectedItem as SqlContent;
            if (item == null) {
                return;
            }
            else {
                // Only the first SqlContent element with this version is removed before the file
                // is saved. Reloading then rebuilds both the list and its order from the saved
                // file.
                if(MessageBox.Show("确定要删除版本号为[" + item.Version.ToString() + "]的脚本么？","提示",MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                    foreach (XElement Root in _XDocument.Root.Elements("SqlContent")) {
                        int version = int.Parse(Root.Attribute("Version").Value);
                        if (version == item.Version) {
                            Root.Remove();
                            _XDocument.Save(xmlName);
                            break;
                        }
                    }
                    LoadData();
                }
            }
        }
    }

    public class SqlContent : System.ComponentModel.INotifyPropertyChanged {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property when anything is subscribed; every setter
        /// below except SqlItems calls it so bound list items refresh.
        /// </summary>
        protected void Notify(string propName) {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
            }
        }

        private int _version = 0;
        public int Version {
            get { return _version; }
            set { _version = value; Notify("Version"); }
        }

        private string _name = null;
        public string Name {
            get { return _name; }
            set { _name = value; Notify("Name"); }
        }

        private string _Remark = null;
        public string Remark {
            get { return _Remark; }
            set { _Remark = value; Notify("Remark"); }
        }

        private string _UserName = null;
        public string UserName {
            get { return _UserName; }
            set { _UserName = value; Notify("UserName"); }
        }

        private string _Date = null;
        public string Date {
            get { return _Date; }
            set { _Date = value; Notify("Date"); }
        }

        private ObservableCollection<SqlItem> _sqlItems = new ObservableCollection<DBUpdataTool.SqlItem>();
        public ObservableCollection<SqlItem> SqlItems {
            get { return _sqlItems; }
            set { _sqlItems = value; }
        }
    }

    public class SqlItem : System.ComponentModel.INotifyPropertyChanged {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propName) {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
            }
        }

        private int _Index = 0;
        /// <summary>
        /// Position of the statement in its script, starting at 0; SqlEditWin assigns it from list
        /// order when the script is saved.
        /// </summary>
        public int Index {
            get { return _Index; }
            set { _Index = value; Notify("Index"); }
        }

        private string _Content;
        public string Content {
            get { return _Content; }
            set { _Content = value; Notify("Content"); }
        }
    }
}
