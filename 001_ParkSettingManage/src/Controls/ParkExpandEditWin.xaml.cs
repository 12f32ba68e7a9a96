/*
 * Edits the extra descriptive record of the park currently selected in ShareData and writes it
 * back through ParkingServices. The constructor loads the record for that park's PKID and fills
 * the form when one exists. Save starts a new record when none was found, copies all fields back,
 * stamps the current PKID and calls AddOrUpDateParkExpand before closing with a true result.
 * Cancel closes with false and stores nothing.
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
    /// ParkExpandEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class ParkExpandEditWin : BaseWindow
    {
        public BaseParkinfoExpand _model = null;
        public ParkExpandEditWin()
        {
            InitializeComponent();
            _model = ParkingServices.QueryBaseParkinfoExpand(ShareData.Parkinfo.PKID);

            if (_model != null)
            {
                txtAreacode.Text = _model.AreaCode;
                txtBmapX.Text = _model.BmapX;
                txtBmapY.Text = _model.BmapY;
                txtChargeTotalNum.Text = _model.ChargeTotalNum.ToString();
                txtFeeScale.Text = _model.FeeScale;
                txtGmapX.Text = _model.GmapX;
                txtGmapY.Text = _model.GmapY;
                txtIntrinsicTotalNum.Text = _model.IntrinsicTotalNum.ToString();
                txtOpenBerthNum.Text = _model.OpenBerthNum.ToString();
                txtOpenTime.Text = _model.OpenTime;
 
                txtRegionCode.Text = _model.RegionCode;
                txtTempTotalNum.Text = _model.TempTotalNum.ToString();
                txtTotalBerthNum.Text = _model.TotalBerthNum.ToString();
                txtVisitorTotalNum.Text = _model.VisitorTotalNum.ToString();
                // The four combo boxes map stored 1-based codes to 0-based list positions: a
                // ParkingType of 2 selects index 1, and a stored 0 gives -1, which leaves the box
                // unselected.
                cbParkingLocate.SelectedIndex = _model.ParkingLocate - 1;
                cbParkingPattern.SelectedIndex = _model.ParkingPattern - 1;
                cbParkingType.SelectedIndex = _model.ParkingType - 1;
                cbPriceType.SelectedIndex = _model.PriceType - 1;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (_model == null)
            {
                _model = new BaseParkinfoExpand();
            }

            // Only eight text boxes count here. The Gmap coordinates, the charge, temp, total and
            // visitor counts, and all combo boxes can be filled and still be rejected if these
            // eight are blank.
            if (txtAreacode.Text.IsEmpty()
                && txtBmapX.Text.IsEmpty()
                && txtBmapY.Text.IsEmpty()
                && txtFeeScale.Text.IsEmpty()
                && txtIntrinsicTotalNum.Text.IsEmpty()

                && txtOpenBerthNum.Text.IsEmpty()                
                && txtOpenTime.Text.IsEmpty()                
                && txtRegionCode.Text.IsEmpty())
            {
                MessageHelper.Show("请输入相应的值", MessageType.Custom1, 5);
                return;
            }

            _model.AreaCode = txtAreacode.Text;
            _model.BmapX = txtBmapX.Text;
            _model.BmapY = txtBmapY.Text;
            _model.ChargeTotalNum = txtChargeTotalNum.Text.ToInt();
            _model.FeeScale = txtFeeScale.Text;
            _model.GmapX = txtGmapX.Text;
            _model.GmapY = txtGmapY.Text;
            _model.IntrinsicTotalNum = txtIntrinsicTotalNum.Text.ToInt();
            _model.OpenBerthNum = txtOpenBerthNum.Text.ToInt();
            _model.OpenTime = txtOpenTime.Text;
            _model.RegionCode = txtRegionCode.Text;
            _model.TempTotalNum = txtTempTotalNum.Text.ToInt();
            _model.TotalBerthNum = txtTotalBerthNum.Text.ToInt();
            _model.VisitorTotalNum = txtVisitorTotalNum.Text.ToInt();
            // Reverse of the load mapping: index 0 stores 1, and an unselected box (-1) stores 0.
            _model.ParkingLocate = cbParkingLocate.SelectedIndex + 1;
            _model.ParkingPattern = cbParkingPattern.SelectedIndex + 1;
            _model.ParkingType = cbParkingType.SelectedIndex + 1;
            _model.PriceType = cbPriceType.SelectedIndex + 1;
            // Set on every save so that a newly created record is tied to the current park before
            // it is written.
            _model.PKID = ShareData.Parkinfo.PKID;

            ParkingServices.AddOrUpDateParkExpand(_model);

            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
