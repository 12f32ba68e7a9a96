/*
 * Runs a dialog that creates or edits one parking area of the current parking lot, whose PKID
 * comes from ShareData.Parkinfo. The constructor fills the parent-area combo box through LoadData.
 * When editing, it then copies the area's fields into the form; when a parent is given instead, it
 * proposes a child name and a new number. On save, UpdateModel copies the form back into the area,
 * which ParkAreaServices then updates or adds. After either succeeds, the lot's car bits are
 * refreshed and the dialog closes with DialogResult true.
 */
namespace ParkSettingManage.Controls
{
    using Common.Core;
    using Common.Entities;
    using Common.Services;
    using Framework.Controls;
    using Framework.Utils.Enums;
    using Framework.Utils.Helpers;
    using ParkSetting.Common;
    using System.Collections.ObjectModel;
    using System.Windows;

    public partial class AreaEditWin : BaseWindow
    {
        /// <summary>
        /// Holds the area being edited. After a successful add it holds the new area, so the caller
        /// can read it once the dialog returns.
        /// </summary>
        public ParkArea _model = null;
        private ParkArea _Parent = null;
        /// <summary>
        /// Bound to cbArea as its ItemsSource. LoadData refills it, and its first item is always a
        /// placeholder with an empty AreaID that stands for "no parent".
        /// </summary>
        private ObservableCollection<ParkArea> _ParkAreas = new ObservableCollection<ParkArea>();

        public AreaEditWin(ParkArea parent = null, ParkArea model = null)
        {
            this.InitializeComponent();
            this._model = model;
            this._Parent = parent;
            this.cbArea.ItemsSource = this._ParkAreas;
            // Must run after _model is assigned, because LoadData uses it to drop the edited area
            // from the parent list. It must also run before any SelectedItem is set below.
            this.LoadData();
            if (this._model != null)
            {
                this.txtRemark.Text = this._model.Remark;
                this.txtAreaName.Text = this._model.AreaName;
                this.txtAreaNo.Text = this._model.AreaNo;
                this.txtCarbitNum.Text = this._model.CarbitNum.ToString();
                this.chkNeedToll.IsChecked = this._model.NeedToll == YesOrNo.Y ? true : false;
                // If MasterID matches no listed item, such as an empty MasterID or a parent that
                // is not top-level, the placeholder that LoadData selected stays selected.
                ParkArea item = this._ParkAreas.Find(c => c.AreaID == this._model.MasterID);
                if (item != null)
                {
                    this.cbArea.SelectedItem = item;
                }
            }
            else if (parent != null)
            {
                this.cbArea.SelectedItem = this._ParkAreas.Find(c => c.AreaID == parent.AreaID);
                this.txtAreaName.Text = parent.AreaName + LanguagerManager.GetLngValue("ln_ctr_subordinate", "的下级区域");

                int iAreaMaxId = ParkAreaServices.GetAreaMaxId();
                // Example: a maximum id of 41 gives "0042". The number is proposed only for a new
                // area created under a parent; with neither model nor parent, the field is not
                // filled here.
                this.txtAreaNo.Text = (iAreaMaxId + 1).ToString().PadLeft(4, '0');
            }
            this.InitLan();
        }

        //初始换多语言
        private void InitLan()
        {
            this.Title = LanguagerManager.GetLngValue("ln_ctr_areamanage", this.Title);
            this.lbAreaName.Text = LanguagerManager.GetLngValue("ln_ctr_areaname", this.lbAreaName.Text);
            this.lbAreaNo.Text = LanguagerManager.GetLngValue("ln_ctr_areano", this.lbAreaNo.Text);
            this.lbCarbitNum.Text = LanguagerManager.GetLngValue("ln_ctr_carbitnum", this.lbCarbitNum.Text);
            this.lbMastArea.Text = LanguagerManager.GetLngValue("ln_ctr_superiorregion", this.lbMastArea.Text);
            this.lbRemark.Text = LanguagerManager.GetLngValue("ln_ctr_remark", this.lbRemark.Text);
            this.chkNeedToll.Content = LanguagerManager.GetLngValue("ln_ctr_calfee", this.chkNeedToll.Content.ToString());
        }

        private void LoadData()
        {
            this._ParkAreas.Clear();
            this._ParkAreas.Add(new ParkArea { AreaID = "", AreaName = "无(Null)" });
            var areaList = ParkAreaServices.GetParkAreaByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in areaList)
            {
                // Skips the edited area itself and every area that already has a MasterID, so only
                // top-level areas are offered as parents.
                if ((this._model != null && this._model.AreaID == item.AreaID) || !item.MasterID.IsEmpty()) continue;
                this._ParkAreas.Add(item);
            }
            this.cbArea.SelectedIndex = 0;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtAreaName.Text.IsEmpty())
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_entername", "请输入名称"), MessageType.Hint, 5);
            }
            else if (this.txtAreaNo.Text.IsEmpty())
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_enterno", "请输入编号"), MessageType.Hint, 5);
            }
            else if (this._model != null)
            {
                this.UpdateModel(this._model);
                // Rejects an area set as its own parent. UpdateModel has already written the form
                // into _model at this point, so those in-memory changes remain even though nothing
                // is saved.
                if (this._model.MasterID == this._model.AreaID)
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_FMRPRCBI", "修改区域失败:上级区域不能是自己"), MessageType.Hint, 5);
                    return;
                }
                if (!ParkAreaServices.Update(this._model))
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "修改区域失败"), MessageType.Hint, 5);
                    return;
                }
                // Runs with the lot's PKID only after ParkAreaServices reports success, on both
                // the update path and the add path.
                ParkingServices.UpdateCarBit(ShareData.Parkinfo.PKID);
                base.DialogResult = true;
            }
            else
            {
                ParkArea model = new ParkArea();
                UpdateModel(model);
                if (!ParkAreaServices.Add(model))
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "添加区域失败"), MessageType.Hint, 5);
                    return;
                }
                ParkingServices.UpdateCarBit(ShareData.Parkinfo.PKID);
                this._model = model;
                base.DialogResult = true;
            }
        }

        private void UpdateModel(ParkArea model)
        {
            model.PKID = ShareData.Parkinfo.PKID;
            model.Remark = this.txtRemark.Text;
            model.AreaName = this.txtAreaName.Text;
            model.AreaNo = this.txtAreaNo.Text;
            model.CarbitNum = this.txtCarbitNum.Text.ToInt();
            model.NeedToll = this.chkNeedToll.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;
            // If the placeholder is selected, MasterID becomes an empty string, which clears the
            // parent. With no selection, MasterID keeps its previous value.
            if (cbArea.SelectedItem != null)
            {
                model.MasterID = (this.cbArea.SelectedItem as ParkArea).AreaID;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            base.DialogResult = false;
        }
    }
}
