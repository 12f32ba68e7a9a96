/*
 * Department record that also carries a tree: MasterID holds the parent's key as text, while
 * Parent and Depts hold object links to other departments.
 */
using System.Collections.ObjectModel;

namespace Common.Entities
{
    /// <summary>
    /// 部门（同步键 DeptID）；MasterID 为上级部门，Parent/Depts 为界面构建的部门树
    /// </summary>
    public class BaseDept : SyncEntity
    {
        public string DeptID { get; set; }
        public string DeptName { get; set; }
        public string DeptNo { get; set; }
        public string MasterID { get; set; }
        public string CPID { get; set; }
        public string Remark { get; set; }
        public int SurplusQuantity { get; set; }
        public int DataStatus { get; set; }
        public BaseDept Parent { get; set; }
        /// <summary>
        /// Starts as an empty collection on each new BaseDept, so children can be added without a
        /// null check.
        /// </summary>
        public ObservableCollection<BaseDept> Depts { get; set; } = new ObservableCollection<BaseDept>();
    }
}
