/*
 * A dialog that creates or edits a seller. For a new seller the number field is prefilled with a
 * generated GUID string; for an existing one the fields are loaded from the passed model. Save
 * requires a name, a number and a password, then copies the form onto the model through
 * UpdateModel. It calls either ModifySeller, whose out message is appended to the failure text, or
 * Add. On success _model holds the saved seller and DialogResult true closes the window.
 */
using System.Windows;
using Framework.Utils.Helpers;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// SellerEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class SellerEditWin : Framework.Controls.BaseWindow
    {




        /// <summary>
        /// Readable by the caller after the dialog closes; after a successful add it refers to the
        /// newly created seller.
        /// </summary>
        public Common.Entities.ParkSeller _model = null;
        /// <summary>
        /// 商家图形界面设置
        /// </summary>
        /// <param name="model"></param>
        public SellerEditWin(Common.Entities.ParkSeller model = null)
        {
            InitializeComponent();

            _model = model;

            // Generated first and then overwritten when an existing seller is loaded, so only new
            // sellers get a fresh number.
            txtSellerNo.Text = Common.Utilities.GuidGenerator.GetGuidString();

            if (_model != null)
            {

                txtAddr.Text = _model.Addr;
                txtName.Text = _model.SellerName;
                txtSellerNo.Text = _model.SellerNo;

                txtCblance.Text = _model.Creditline.ToString();
                txtPwd.Password = _model.PWD;
                chkIsSystem.IsChecked = _model.IsSystemSeller;
            }
        }




        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            if (txtName.Text.IsEmpty())
            {
                Framework.Utils.Helpers.MessageHelper.Show("请输入名称", Framework.Utils.Enums.MessageType.Info);
                return;
            }
            if (txtSellerNo.Text.IsEmpty())
            {
                Framework.Utils.Helpers.MessageHelper.Show("请输入编号", Framework.Utils.Enums.MessageType.Info);
                return;
            }

            if (txtPwd.Password.IsEmpty())
            {
                Framework.Utils.Helpers.MessageHelper.Show("请输入商家密码", Framework.Utils.Enums.MessageType.Info);
                return;
            }


            if (_model != null)
            {
                // The existing model is changed before ModifySeller runs, so after a failed modify
                // the caller's object still carries the edited values.
                UpdateModel(_model);
                string msg = "";
                if (!Common.Services.Park.ParkSellerServices.ModifySeller(_model, out msg))
                {

                    Framework.Utils.Helpers.MessageHelper.Show("修改商家失败:" + msg, Framework.Utils.Enums.MessageType.Info);
                    return;
                }
                else
                {
                    this.DialogResult = true;
                }

            }
            else
            {
                Common.Entities.ParkSeller seller = new Common.Entities.ParkSeller();
                UpdateModel(seller);
                if (!Common.Services.Park.ParkSellerServices.Add(seller))
                {

                    Framework.Utils.Helpers.MessageHelper.Show("添加商家失败", Framework.Utils.Enums.MessageType.Info);
                    return;
                }
                else
                {
                    _model = seller;
                    this.DialogResult = true;
                }

            }



        }



        private void UpdateModel(Common.Entities.ParkSeller model)
        {
            // Park and VID are taken from the shared park info, which must already be loaded or
            // this line throws.
            model.VID = ParkSetting.Common.ShareData.Parkinfo.VID;
            model.PKID = ParkSetting.Common.ShareData.Parkinfo.PKID;
            model.Addr = txtAddr.Text;
            model.SellerName = txtName.Text;
            model.SellerNo = txtSellerNo.Text;

            model.Creditline = txtCblance.Text.ToInt();
            model.PWD = txtPwd.Password;
            model.IsSystemSeller = chkIsSystem.IsChecked.Value;

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
