/*
 * Keeps the list of roles for the current park's company and lets an operator pick which modules
 * each role may use, shown as a check-box tree. LoadData fills the role list from the service and
 * builds the module tree from SystemModule.xml in the application folder. It also keeps every
 * module node in a dictionary keyed by ModuleID, so that saved authorizations can be matched back
 * to tree nodes. Picking a role clears the tree and checks that role's saved modules. Clicking a
 * box passes its state down to all children, and when checking also up to all ancestors. Saving
 * collects the checked nodes under the first root and writes them for the selected role.
 */
using Common.Core;
using Common.Core.Enums;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.UserSetting
{
    /// <summary>
    /// Interaction logic for RoleManageControl.xaml
    /// </summary>
    public partial class RoleManageControl : UserControl
    {
        /// <summary>
        /// Roles bound to lbRoles. LoadData clears and refills this collection in place, so the
        /// binding set up in the constructor stays valid.
        /// </summary>
        ObservableCollection<SysRoles> _SysRoles = new ObservableCollection<SysRoles>();
        /// <summary>
        /// Only the root module nodes (empty ParentID). Child nodes are reached through each node's
        /// Children collection, not through this list.
        /// </summary>
        ObservableCollection<SysRoleAuthorize> _SysRoleAuthorizeTree = new ObservableCollection<SysRoleAuthorize>();
        /// <summary>
        /// Every module node that survived the language filter, keyed by ModuleID. LoadData uses it
        /// to link children to parents, and the role handlers use it to find the node for a stored
        /// authorization.
        /// </summary>
        Dictionary<string, SysRoleAuthorize> _DicSysRoleAuthorize = new Dictionary<string, SysRoleAuthorize>();

        public RoleManageControl()
        {
            InitializeComponent();
            // The item sources are bound before LoadData runs, so the lists fill through the
            // observable collections' change notifications.
            lbRoles.ItemsSource = _SysRoles;
            trPurview.ItemsSource = _SysRoleAuthorizeTree;
            LoadData();
            InitLan();
        }
        private void InitLan()
        {
        }
        private void LoadData()
        {
            // LoadData is run again after each add, edit, delete and refresh. It clears all three
            // collections first so no stale role or node survives, and it builds new node objects
            // each time, so any checks on the old tree are lost.
            _SysRoleAuthorizeTree.Clear();
            _SysRoles.Clear();
            _DicSysRoleAuthorize.Clear();
            // The roles are filtered by the company id of the shared park's village.
            List<SysRoles> list = Common.Services.SysRolesServies.QuerySysRolesByCompanyId(ShareData.Parkinfo.Village.CPID);
            foreach (SysRoles item in list)
            {
                _SysRoles.Add(item);
            }

            // The XML file must sit in the application base folder. Each child of its root must
            // carry the ModuleID, ModuleName, ParentID and SystemDefault attributes, because
            // reading .Value on a missing attribute throws.
            string _modelxmlpath = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "SystemModule.xml");
            System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(_modelxmlpath);
            foreach (System.Xml.Linq.XElement ele in doc.Root.Elements())
            {
                string ModuleID = ele.Attribute("ModuleID").Value;
                string ModuleName = ele.Attribute("ModuleName").Value;
                string ParentID = ele.Attribute("ParentID").Value;
                string SystemDefault = ele.Attribute("SystemDefault").Value;

                SysRoleAuthorize authorize = new SysRoleAuthorize();
                authorize.ModuleID = ModuleID;
                // The display name comes from InitModelName, which swaps in a language-file text
                // for known IDs.
                authorize.ModuleName = InitModelName(ModuleID, ModuleName);
                authorize.ParentID = ParentID;
                authorize.IsChecked = false;
                // Only the exact lower-case string "true" marks a module as a system default;
                // "True" or "1" do not.
                authorize.IsSystemDefault = SystemDefault == "true";
                #region 暂时屏蔽功能

                // For any language other than CN, modules whose ID starts with one of the listed
                // prefixes, or equals one of the listed IDs, are skipped entirely. These modules
                // never enter the dictionary or the tree.
                if (LanguagerManager.LangType != LanguageType.CN)
                {
                    if (
                          !(ModuleID.StartsWith("PK0107")) &&
                          !(ModuleID.StartsWith("PK0103")) &&
                          !(ModuleID.StartsWith("VR0101")) &&
                          !(ModuleID == "PK01010304") &&
                          !(ModuleID == "PK010404") &&
                          !(ModuleID == "PK010405") &&
                          !(ModuleID == "PK010411") 
                    )
                    {
                    }
                    else
                    {
                        continue;
                    }
                }
                #endregion

                // A ModuleID that appears twice in the XML makes Dictionary.Add throw, which ends
                // LoadData.
                _DicSysRoleAuthorize.Add(authorize.ModuleID, authorize);
            }
            // The tree is linked in a second pass, after all nodes exist, so a child listed in the
            // XML before its parent is still attached. A node whose ParentID is not in the
            // dictionary (for example, because its parent was filtered out) is left out of the
            // tree. It stays in the dictionary, though.
            foreach (SysRoleAuthorize item in _DicSysRoleAuthorize.Values)
            {
                if (item.ParentID.IsEmpty())
                {
                    _SysRoleAuthorizeTree.Add(item);
                    continue;
                }
                else
                {
                    if (_DicSysRoleAuthorize.ContainsKey(item.ParentID))
                    {
                        SysRoleAuthorize parentModel = _DicSysRoleAuthorize[item.ParentID];
                        if (parentModel != null)
                        {
                            item.Parent = parentModel;
                            parentModel.Children.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a ModuleID to a language key and looks up its text. The XML name is passed as the
        /// second argument, and an ID with no case here keeps the XML name unchanged.
        /// </summary>
        private string InitModelName(string ModuleID, string defaultmodelname)
        {
            switch (ModuleID)
            {
                case "PK01":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_login_title", defaultmodelname);
                    break;
                case "PK0101":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_main_baseinfomag", defaultmodelname);
                    break;
                case "PK010103":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_view_parkinfo", defaultmodelname);
                    break;
                case "PK010104":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_view_areainfo", defaultmodelname);
                    break;
                case "PK010105":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_boxmanage", defaultmodelname);
                    break;
                case "PK010106":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_gatemanage", defaultmodelname);
                    break;
                case "PK010107":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_devicesmanage", defaultmodelname);
                    break;
                case "PK0102":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_main_carinfomag", defaultmodelname);
                    break;
                case "PK010201":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_view_cartypemag", defaultmodelname);
                    break;
                case "PK010202":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_view_carmodelmag", defaultmodelname);
                    break;
                case "PK010203":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_view_feerulemag", defaultmodelname);
                    break;
                case "PK010204":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_view_carinfomag", defaultmodelname);
                    break;
                case "PK010205":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_view_blacklistmag", defaultmodelname);
                    break;
                case "PK0103":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_Account", defaultmodelname);
                    break;
                case "PK0104":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_main_reportinfomag", defaultmodelname);
                    break;
                case "PK0105":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_main_staticinfomag", defaultmodelname);
                    break;
                case "PK0106":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_main_userrightinfomag", defaultmodelname);
                    break;
                case "PK010601":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_Rolemanage", defaultmodelname);
                    break;
                case "PK010603":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_Usermanage", defaultmodelname);
                    break;
                case "PK010409":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_monthcharge", defaultmodelname);
                    break;
                case "PK010410":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_Temporaryvehiclecharge", defaultmodelname);
                    break;

                case "PK010412":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_storedvaluefee", defaultmodelname);
                    break;
                case "PK010413":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_storedvaluecharge", defaultmodelname);
                    break;
                case "PK010501":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_view_daydetails", defaultmodelname);
                    break;
                case "PK010502":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_view_monthdetails", defaultmodelname);
                    break;
                case "PK010505":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_view_ondutyrecord", defaultmodelname);
                    break;

                case "PK01060104":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_Roleempower", defaultmodelname);
                    break;
                // Several action-level IDs share one generic label. These IDs use the "add" text,
                // the next group uses "edit", and the group after that uses "remove".
                case "PK01010401":
                case "PK01010501":
                case "PK01010601":
                case "PK01010701":
                case "PK01020101":
                case "PK01020201":
                case "PK01020301":
                case "PK01020401":
                case "PK01020501":
                case "PK01030101":
                case "PK01060101":
                case "PK01060301":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_add", defaultmodelname);
                    break;
                case "PK01010302":
                case "PK01010402":
                case "PK01010502":
                case "PK01010602":
                case "PK01010702":
                case "PK01020102":
                case "PK01020202":
                case "PK01020302":
                case "PK01020402":
                case "PK01020502":
                case "PK01030102":
                case "PK01060102":
                case "PK01060302":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_edit", defaultmodelname);
                    break;
                case "PK01010403":
                case "PK01010503":
                case "PK01010603":
                case "PK01010703":
                case "PK01020103":
                case "PK01020203":
                case "PK01020303":
                case "PK01020503":
                case "PK01030103":
                case "PK01060103":
                case "PK01060303":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_remove", defaultmodelname);
                    break;

                case "PK010403":
                    defaultmodelname = LanguagerManager.GetLngValue("ln_ctr_Presencerecord", defaultmodelname);
                    break;


            }
            return defaultmodelname;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Adding a role requires right PK01060101 for every account. No admin exception is
            // made here, unlike in modify and save.
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID,
            "PK01060101"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }

            // A null argument opens the edit window for a new role. The role list is reloaded only
            // when the dialog returns true.
            RoleEditWin win = new RoleEditWin(null);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // The account named ADMIN, compared case-insensitively through ToUpper, skips the
            // right check for PK01060102.
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID,
            "PK01060102"))
                {
                    MessageHelper.Show("你无权进行此操作");
                    return;
                }
            }
            if (lbRoles.SelectedItem == null)
            {
                MessageHelper.Show("请选择要修改的项");
                return;
            }

            SysRoles model = lbRoles.SelectedItem as SysRoles;
            // The selected role object is handed to the edit window, and the list is reloaded
            // after a true result.
            RoleEditWin win = new RoleEditWin(model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Deleting checks right PK01060103, then requires a selected role, then asks the user
            // for confirmation, in that order.
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID,
           "PK01060103"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }

            if (lbRoles.SelectedItem == null)
            {
                MessageHelper.Show("请选择要修改的项");
                return;
            }
            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定删除选中的角色吗？") != MessageBoxResult.Yes)
            {
                return;
            }
            SysRoles model = lbRoles.SelectedItem as SysRoles;
            // The role is deleted by its RecordID, and the list is reloaded so the role disappears
            // from lbRoles.
            Common.Services.SysRolesServies.DeleteRoleByRecordId(model.RecordID);
            LoadData();
        }

        private void LbRoles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection becomes null when LoadData clears _SysRoles, so a reload passes
            // through here without touching the tree.
            if (lbRoles.SelectedItem == null)
            {
                return;
            }
            // Unchecks the first root and every node under it. Unchecking never climbs to parents,
            // so only that subtree is reset.
            DoSetChecked(_SysRoleAuthorizeTree[0], false);
            SysRoles model = lbRoles.SelectedItem as SysRoles;
            List<SysRoleAuthorize> list = Common.Services.SysRoleAuthorizeServices.QuerySysRoleAuthorizeByRoleId(model.RecordID);
            foreach (SysRoleAuthorize item in list)
            {
                // A stored authorization whose module is not in the dictionary (filtered by
                // language or absent from the XML) is ignored.
                if (!_DicSysRoleAuthorize.ContainsKey(item.ModuleID))
                {
                    continue;
                }
                SysRoleAuthorize obj = _DicSysRoleAuthorize[item.ModuleID];
                if (obj != null)
                {
                    // Each stored module is checked directly, without cascading to its children or
                    // parents, so the tree shows exactly what was saved.
                    obj.IsChecked = true;
                }
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }
        /// <summary>
        /// Sets a node and all of its descendants to one state. When checking, all ancestors are
        /// checked first. For a chain A→B→C, checking C checks B and A. Unchecking B clears B and C
        /// but leaves A checked.
        /// </summary>
        private void DoSetChecked(SysRoleAuthorize auth, bool ischecked)
        {

            if (ischecked)
            {
                //父模块的状态与子模块一致，子模块为激活状态，父模块也应该处于激活状态，
                SetParentCheck(auth);
            }
            auth.IsChecked = ischecked;
            if (auth == null || auth.Children.Count <= 0)
            { return; }
            foreach (SysRoleAuthorize item in auth.Children)
            {
                DoSetChecked(item, ischecked);
            }

        }

        /// <summary>
        /// Walks up the Parent links and checks each ancestor until it reaches a node without a
        /// parent.
        /// </summary>
        private void SetParentCheck(SysRoleAuthorize auth)
        {
            if (auth.Parent != null)
            {
                auth.Parent.IsChecked = true;
                SetParentCheck(auth.Parent);
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            if (checkbox == null)
            {
                return;
            }
            // The check box's DataContext is the tree node it belongs to. IsChecked already holds
            // the new state when Click fires, so that state is cascaded.
            SysRoleAuthorize auth = checkbox.DataContext as SysRoleAuthorize;
            DoSetChecked(auth, checkbox.IsChecked.Value);
        }

        /// <summary>
        /// Runs for each item panel in the tree. Only root nodes (empty ParentID) are expanded, and
        /// ContainerFromItem on trPurview is used, which finds the containers of those top-level
        /// items.
        /// </summary>
        private void StackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            StackPanel stackpanel = sender as StackPanel;
            SysRoleAuthorize auth = stackpanel.DataContext as SysRoleAuthorize;
            if (!auth.ParentID.IsEmpty())
            {
                return;
            }
            TreeViewItem treeitem = trPurview.ItemContainerGenerator.ContainerFromItem(auth) as TreeViewItem;
            treeitem.IsExpanded = true;
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving needs right PK01060104 unless the account is ADMIN, and a selected role is
            // checked only after that.
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID,
           "PK01060104"))
                {
                    MessageHelper.Show("你无权进行此操作");
                    return;
                }
            }
            SysRoles model = lbRoles.SelectedItem as SysRoles;
            if (model == null)
            {
                MessageBox.Show("请选择要授权的角色信息","系统提示");
                return;
            }
            try
            {
                List<SysRoleAuthorize> list = new List<SysRoleAuthorize>();
                // Collects the checked nodes under the first root in depth-first order. A node is
                // added before its children.
                list = GetSelectModel(_SysRoleAuthorizeTree[0]);
                if (list.Count == 0)
                {
                    // An empty selection is saved only after the user confirms it.
                    if (MessageHelper.MessageYesNo(ShareData.MainWindow, "未选择任何权限确定保存吗", "系统提示") != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
                foreach (SysRoleAuthorize item in list)
                {
                    // The collected tree nodes themselves are changed here. Each one gets a new
                    // GUID RecordID, the role's id, and IsSystemDefault set to true.
                    item.RecordID = GuidGenerator.GetGuidString();
                    item.RoleID = model.RecordID;
                    item.IsSystemDefault = true;
                }
                bool ok = false;
                // With nothing selected, all authorizations for the role are removed through Del.
                // Otherwise the list is passed to Add.
                if (list.Count == 0)
                {
                    ok = Common.Services.SysRoleAuthorizeServices.Del(model.RecordID);
                }
                else
                {
                    ok = Common.Services.SysRoleAuthorizeServices.Add(list);
                }
                if (!ok)
                {
                    MessageHelper.Show("保存角色模块失败");
                    return;
                }
                MessageHelper.Show("保存角色模块成功");
            }
            catch (Exception ex)
            {
                // Any exception in the save is recorded through the exceptions service and also
                // shown to the user.
                Common.Services.ExceptionsServices.AddExceptions(ex, "保存角色模块授权失败");
                MessageHelper.Show("保存角色模块授权失败");
            }
        }

        /// <summary>
        /// Returns an empty list for an unchecked node without looking at its children, so a
        /// checked node under an unchecked parent is never collected. For a checked chain A→B→C
        /// where only B is unchecked, the result is [A].
        /// </summary>
        private List<SysRoleAuthorize> GetSelectModel(SysRoleAuthorize auth)
        {
            List<SysRoleAuthorize> list = new List<SysRoleAuthorize>();
            if (!auth.IsChecked)
            {
                return list;
            }
            list.Add(auth);
            foreach (SysRoleAuthorize item in auth.Children)
            {
                List<SysRoleAuthorize> ch = GetSelectModel(item);
                if (ch != null && ch.Count > 0)
                {
                    list.AddRange(ch);
                }
            }
            return list;
        }

        private void LbRoles_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double-click reuses the modify handler, which ignores its sender and event
            // arguments, so the same permission and selection checks apply.
            btnModify_Click(null, null);
        }
    }
}
