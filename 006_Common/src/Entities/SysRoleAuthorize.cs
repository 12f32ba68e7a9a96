/*
 * Holds one module permission of a role, plus Parent and Children links for the UI tree. Only
 * IsChecked raises PropertyChanged; every other property, Parent and Children included, changes
 * silently.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 角色的模块权限（同步键 RecordID）；ParentID 为上级模块，Parent/Children 为界面构建的权限树。
    /// 勾选状态由代码联动修改父子节点，所以 IsChecked 发出变更通知。
    /// </summary>
    public class SysRoleAuthorize : SyncEntity, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string RecordID { get; set; }
        public string RoleID { get; set; }
        public string ModuleID { get; set; }
        public string ModuleName { get; set; }
        public string ParentID { get; set; }
        public bool IsSystemDefault { get; set; }
        public int DataStatus { get; set; }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Returning early on an unchanged value keeps a parent–child cascade from raising
                // redundant events. It also stops handlers that set each other from looping.
                if (_IsChecked == value) return;
                _IsChecked = value;
                // The event is raised after the field is written, so handlers read the new value.
                // The ?. operator skips the call when nothing is subscribed.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
            }
        }

        public SysRoleAuthorize Parent { get; set; }
        /// <summary>
        /// Children starts as an empty list rather than null. Parent stays null until assigned.
        /// </summary>
        public List<SysRoleAuthorize> Children { get; set; } = new List<SysRoleAuthorize>();
    }
}
