/*
 * A dialog that creates or edits a seller's discount rule (ParkDerate). The constructor fills the
 * type combo box from the DerateType enum and, when an existing rule is passed, preloads its name
 * and type. btnSave_Click validates the inputs, copies them onto that rule or a new one through
 * UpdateModel, and saves through the derate service. On success DialogResult becomes true, which
 * closes the window, and _model then holds the saved rule; a failed save shows a message and
 * leaves the window open.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Framework.Utils.Helpers;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// DerateEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class DerateEditWin : Framework.Controls.BaseWindow
    {

        Common.Entities.ParkDerate _model = null;

        Common.Entities.ParkSeller _seller = null;

        /// <summary>
        /// Backing list for the type combo box. It is an ObservableCollection, so items added after
        /// ItemsSource is set still appear.
        /// </summary>
        ObservableCollection<Common.Utilities.EnumContext> _EnumContextlist = new ObservableCollection<Common.Utilities.EnumContext>();

        /// <summary>
        /// 设置优免规则
        /// </summary>
        /// <param name="seller"></param>
        /// <param name="model"></param>
        public DerateEditWin(Common.Entities.ParkSeller seller, Common.Entities.ParkDerate model = null)
        {
            InitializeComponent();

            _seller = seller;
            txtSellerName.Text = seller.SellerName;


            cbDerateType.ItemsSource = _EnumContextlist;

            foreach (var item in Common.Utilities.Helpers.EnumHelper.GetEnumContextList(typeof(Common.Entities.DerateType)))
            {
                _EnumContextlist.Add(item);
            }
            // Defaults the selection to the entry with value 0; an existing rule below overrides
            // it.
            cbDerateType.SelectedItem = _EnumContextlist.Find(c => c.EnumValue == 0);

            _model = model;

            if (_model != null)
            {

                txtDerateName.Text = _model.Name;
                cbDerateType.SelectedItem = _EnumContextlist.Find(c => c.EnumValue == (int)_model.DerateType);

            }
        }




        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            if (txtDerateName.Text.IsEmpty())
            {
                Framework.Utils.Helpers.MessageHelper.Show("请输入名称", Framework.Utils.Enums.MessageType.Info);
                return;
            }
            if (cbDerateType.SelectedItem == null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请选择优免规则", Framework.Utils.Enums.MessageType.Info);
                return;
            }

            // Edit path: the existing rule is changed in place before Update runs, so after a
            // failed update the caller's object already carries the unsaved values.
            if (_model != null)
            {
                UpdateModel(_model);
                if (!Common.Services.Park.ParkDerateServices.Update(_model))
                {

                    Framework.Utils.Helpers.MessageHelper.Show("修改打折规则失败", Framework.Utils.Enums.MessageType.Info);
                    return;
                }
                else
                {
                    // After a successful edit, UpdateCarBit is called for the current park's PKID;
                    // the add path below does not make this call.
                    Common.Services.ParkingServices.UpdateCarBit(ParkSetting.Common.ShareData.Parkinfo.PKID);
                    this.DialogResult = true;
                }

            }
            else
            {
                Common.Entities.ParkDerate derate = new Common.Entities.ParkDerate();
                UpdateModel(derate);
                if (!Common.Services.Park.ParkDerateServices.Add(derate))
                {

                    Framework.Utils.Helpers.MessageHelper.Show("添加打折规则失败", Framework.Utils.Enums.MessageType.Info);
                    return;
                }
                else
                {
                    _model = derate;
                    this.DialogResult = true;
                }

            }

        }



        private void UpdateModel(Common.Entities.ParkDerate model)
        {
            model.SellerID = _seller.SellerID;
            model.Name = txtDerateName.Text;

            // The selected item is cast back to EnumContext and its integer value is converted to
            // DerateType; btnSave_Click has already made sure an item is selected.
            model.DerateType = (Common.Entities.DerateType)(cbDerateType.SelectedItem as Common.Utilities.EnumContext).EnumValue;


        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
