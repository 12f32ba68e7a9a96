/*
 * Provides a modal editor for a gate's extra contact and location details, held in a
 * ParkGateExpand. The constructor copies an optional existing record into the text boxes. Saving
 * copies every box back into that same object, or into a new one when none was passed, and closes
 * with a true result. Nothing is stored here: the caller reads the public _model after a true
 * result.
 */
using Common.Entities;
using Common.Entities.Parking;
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
    /// GateExpandEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class GateExpandEditWin : BaseWindow
    {
        /// <summary>
        /// Shared with the caller as both the input record and the result, so edits land on the
        /// caller's own instance, but only once save passes validation; cancelling leaves it
        /// untouched.
        /// </summary>
        public ParkGateExpand _model = null;
        public GateExpandEditWin(ParkGateExpand model = null)
        {
            InitializeComponent();
            _model = model;
            if (_model != null)
            {
                txtadminCompany.Text = _model.AdminCompany;
                txtadminContact.Text = _model.AdminContact;
                txtadminMobile.Text = _model.AdminMobile;
                txtAreacode.Text = _model.AreaCode;
                txtconnect.Text = _model.Contact;
                txtlat.Text = _model.Latitude;
                txtlong.Text = _model.Longitude;
                txtmobile.Text = _model.Mobile;

            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (_model == null)
            {
                _model = new ParkGateExpand();
            }

            // The area code box is not part of this test, so an area code alone is rejected, while
            // any one of the other seven boxes being filled lets the save through.
            if (txtadminCompany.Text.IsEmpty()
                && txtadminContact.Text.IsEmpty()
                && txtadminMobile.Text.IsEmpty()
                && txtconnect.Text.IsEmpty()
                && txtlat.Text.IsEmpty()
                && txtlong.Text.IsEmpty()
                && txtmobile.Text.IsEmpty()
                )
            {
                MessageHelper.Show("至少需要输入一项", MessageType.Custom1, 5);
                return;
            }
            _model.AdminCompany = txtadminCompany.Text;
            _model.AdminContact = txtadminContact.Text;
            _model.AdminMobile = txtadminMobile.Text;
            _model.AreaCode = txtAreacode.Text;
            _model.Contact = txtconnect.Text;
            _model.Latitude = txtlat.Text;
            _model.Longitude = txtlong.Text;
            _model.Mobile = txtmobile.Text;
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
