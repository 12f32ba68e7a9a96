/*
 * Shows a dialog that either adds a department or edits one, depending on whether a department is
 * passed in. An optional parent department supplies the superior name shown in the form and the
 * MasterID written on save. Saving requires a name and a number, fills the fields and the CPID
 * from the shared park info, and calls the update or add service. After a successful add, _Area
 * holds the new department so the caller can read it once the dialog closes.
 */
using Common.Entities;
using Common.Services;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// 部门编辑弹出窗体
    /// </summary>
    public partial class DeptEditWin : BaseWindow
    {
        /// <summary>
        /// Public so the caller can read it after ShowDialog returns; null means add mode until a
        /// successful add stores the new department here.
        /// </summary>
        public BaseDept _Area = null;
        /// <summary>
        /// When set, its name fills the superior field and its DeptID becomes the saved
        /// department's MasterID.
        /// </summary>
        BaseDept _ParentArea = null;

        /// <summary>
        /// 部门编辑弹出窗体
        /// </summary>
        public DeptEditWin(BaseDept area = null, BaseDept parentArea = null)
        {
            InitializeComponent();
            _Area = area;
            _ParentArea = parentArea;
            if (parentArea != null)
            {
                this.txtSjName.Text = parentArea.DeptName;
            }

            if (area != null)
            {
                this.txtAreaName.Text = area.DeptName;
                this.txtAreaNo.Text = area.DeptNo;
                this.txtRemark.Text = area.Remark;
                // The visitor count box shows and edits SurplusQuantity.
                this.txtVisitorCount.Text = area.SurplusQuantity.ToString();
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The name is checked before the number, so only the first missing field is reported.
            if (txtAreaName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入部门名称", MessageType.Error);
                return;
            }
            if (txtAreaNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入部门编号", MessageType.Error);
                return;
            }
            if (_Area != null)
            {
                _Area.DeptNo = txtAreaNo.Text;
                _Area.DeptName = txtAreaName.Text;
                _Area.Remark = txtRemark.Text;
                _Area.CPID = ShareData.Parkinfo.Village.CPID;
                _Area.SurplusQuantity = txtVisitorCount.Text.ToInt();
                // In edit mode MasterID changes only when a parent was passed; DeptPageControl's
                // modify button passes none, so the position in the tree is kept.
                if (_ParentArea != null)
                {
                    _Area.MasterID = _ParentArea.DeptID;
                }
                // Edits change the caller's object directly, so a tree bound to it shows the new
                // values as soon as they are set.
                if (!BaseDeptServices.Update(_Area))
                {
                    MessageHelper.Show("修改失败", MessageType.Error);
                    return;
                }
                else
                {
                    this.DialogResult = true;
                    return;
                }

            }
            else
            {
                BaseDept d = new BaseDept();
                d.DeptNo = txtAreaNo.Text;
                d.DeptName = txtAreaName.Text;
                d.Remark = txtRemark.Text;
                d.CPID = ShareData.Parkinfo.Village.CPID;
                d.SurplusQuantity = txtVisitorCount.Text.ToInt();
                if (_ParentArea != null)
                {
                    d.MasterID = _ParentArea.DeptID;
                    // The new department is placed in the parent's Depts before the add service is
                    // called, so a tree bound to that list shows it as a child.
                    _ParentArea.Depts.Add(d);
                }

                if (!BaseDeptServices.Add(d))
                {
                    MessageHelper.Show("添加失败", MessageType.Error);
                    return;
                }
                else
                {
                    // Storing the new department lets DeptPageControl add it as a root or link it
                    // to its parent.
                    _Area = d;
                    this.DialogResult = true;
                    return;
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
