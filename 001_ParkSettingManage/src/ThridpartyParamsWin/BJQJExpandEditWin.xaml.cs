/*
 * Shows a modal form for editing a BJQJExpandInfo record that is passed in and handed back as a
 * JSON string. The constructor turns the incoming string into an object with JsonHelper.GetJson
 * and copies its properties into the named text boxes. Saving goes the other way: text is written
 * back onto the same object, and numeric boxes are converted with ToInt or ToFloat. The caller
 * shows the window as a dialog, checks DialogResult, and on true reads the public _BJQJExpandInfo
 * field. The window keeps no other state.
 */
using Common.Utilities.Helpers;
using Framework.Common.Thirdpart;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.ThridpartyParamsWin
{
    /// <summary>
    /// BJQJExpandEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class BJQJExpandEditWin : BaseWindow
    {
        /// <summary>
        /// Holds the record being edited and is the only way the result leaves the window. It stays
        /// null if no string was given or if GetJson returned null. btnSave_Click then creates a
        /// new instance, so after a true DialogResult it is never null.
        /// </summary>
        public BJQJExpandInfo _BJQJExpandInfo = null;
        /// <summary>
        /// The parameter defaults to an empty string, so a plain new BJQJExpandEditWin() opens a
        /// blank form for a new record.
        /// </summary>
        public BJQJExpandEditWin(string expandInfostr = "")
        {
            // This must run before anything below, because the txt controls used next are created
            // from the XAML here and would still be null otherwise.
            InitializeComponent();
            // Only a non-empty string is parsed. For an empty one the field stays null and every
            // text box keeps its XAML default.
            if (!expandInfostr.IsEmpty())
                this._BJQJExpandInfo = JsonHelper.GetJson<BJQJExpandInfo>(expandInfostr);
            // This guard also covers a string that GetJson turned into null. In that case the form
            // opens blank, the same as with no string at all.
            if (this._BJQJExpandInfo != null)
            {
                // Numeric properties are shown with ToString and read back on save with ToInt or
                // ToFloat, so a value such as 12 berths appears as "12" and returns as 12. String
                // properties are copied as they are in both directions.
                this.txtberths.Text = this._BJQJExpandInfo.berths.ToString();
                this.txtchargeFaPicture.Text = this._BJQJExpandInfo.chargeFaPicture;
                this.txtchargeNum.Text = this._BJQJExpandInfo.chargeNum.ToString();
                this.txtchargingStandardLeaseBigCar.Text = this._BJQJExpandInfo.chargingStandardLeaseBigCar.ToString();
                this.txtchargingStandardLeaseSmallCar.Text = this._BJQJExpandInfo.chargingStandardLeaseSmallCar.ToString();
                this.txtchargingStandardTempBigCarDay.Text = this._BJQJExpandInfo.chargingStandardTempBigCarDay.ToString();
                this.txtchargingStandardTempBigCarDayFirstHour.Text = this._BJQJExpandInfo.chargingStandardTempBigCarDayFirstHour.ToString();
                this.txtchargingStandardTempBigCarNight.Text = this._BJQJExpandInfo.chargingStandardTempBigCarNight.ToString();
                this.txtchargingStandardTempSmallCarDay.Text = this._BJQJExpandInfo.chargingStandardTempSmallCarDay.ToString();
                this.txtchargingStandardTempSmallCarDayFirstHour.Text = this._BJQJExpandInfo.chargingStandardTempSmallCarDayFirstHour.ToString();
                this.txtchargingStandardTempSmallCarNight.Text = this._BJQJExpandInfo.chargingStandardTempSmallCarNight.ToString();
                this.txtcompanyAddress.Text = this._BJQJExpandInfo.companyAddress;
                this.txtdayBigCarChrononMins.Text = this._BJQJExpandInfo.dayBigCarChrononMins.ToString();
                this.txtdayBigCarChrononMinsFirstHour.Text = this._BJQJExpandInfo.dayBigCarChrononMinsFirstHour.ToString();
                this.txtdaySmallCarChrononMins.Text = this._BJQJExpandInfo.daySmallCarChrononMins.ToString();
                // Times, dates and coordinates in this block are plain strings on the object. They
                // are shown and saved exactly as typed, with no parsing or format check in this
                // window.
                this.txtdayTimeEnd.Text = this._BJQJExpandInfo.dayTimeEnd;
                this.txtdayTimeStart.Text = this._BJQJExpandInfo.dayTimeStart;
                this.txtfreeNum.Text = this._BJQJExpandInfo.freeNum.ToString();
                this.txtgrossArea.Text = this._BJQJExpandInfo.grossArea;
                this.txtisShared.Text = this._BJQJExpandInfo.isShared;
                this.txtlargeVehicleNum.Text = this._BJQJExpandInfo.largeVehicleNum.ToString();
                this.txtlegalRepresentative.Text = this._BJQJExpandInfo.legalRepresentative;
                this.txtlicence.Text = this._BJQJExpandInfo.licence;
                this.txtlightVehicleNum.Text = this._BJQJExpandInfo.lightVehicleNum.ToString();
                this.txtmobilePhone.Text = this._BJQJExpandInfo.mobilePhone;
                this.txtnightBigCarChrononMins.Text = this._BJQJExpandInfo.nightBigCarChrononMins.ToString();
                this.txtnightSmallCarChrononMins.Text = this._BJQJExpandInfo.nightSmallCarChrononMins.ToString();
                this.txtnightTimeEnd.Text = this._BJQJExpandInfo.nightTimeEnd;
                this.txtnightTimeStart.Text = this._BJQJExpandInfo.nightTimeStart;
                this.txtopenParkPlaceNum.Text = this._BJQJExpandInfo.openParkPlaceNum.ToString();
                this.txtopenTime.Text = this._BJQJExpandInfo.openTime;
                this.txtorganizationName.Text = this._BJQJExpandInfo.organizationName;
                this.txtorganizationNo.Text = this._BJQJExpandInfo.organizationNo;
                this.txtparkAddress.Text = this._BJQJExpandInfo.parkAddress;
                this.txtparkCharger.Text = this._BJQJExpandInfo.parkCharger;
                this.txtparkClass.Text = this._BJQJExpandInfo.parkClass;
                this.txtparkClassification.Text = this._BJQJExpandInfo.parkClassification;
                this.txtparkCode.Text = this._BJQJExpandInfo.parkCode;
                this.txtparkLac.Text = this._BJQJExpandInfo.parkLac;
                this.txtparkLocationClass.Text = this._BJQJExpandInfo.parkLocationClass;
                this.txtparkLon.Text = this._BJQJExpandInfo.parkLon;
                this.txtparkName.Text = this._BJQJExpandInfo.parkName;
                this.txtparkNature.Text = this._BJQJExpandInfo.parkNature;
                // The six numbered place counts map one to one onto txtparkPlaceNum01 through
                // txtparkPlaceNum06, and the save handler keeps the same pairing.
                this.txtparkPlaceNum01.Text = this._BJQJExpandInfo.parkPlaceNum01.ToString();
                this.txtparkPlaceNum02.Text = this._BJQJExpandInfo.parkPlaceNum02.ToString();
                this.txtparkPlaceNum03.Text = this._BJQJExpandInfo.parkPlaceNum03.ToString();
                this.txtparkPlaceNum04.Text = this._BJQJExpandInfo.parkPlaceNum04.ToString();
                this.txtparkPlaceNum05.Text = this._BJQJExpandInfo.parkPlaceNum05.ToString();
                this.txtparkPlaceNum06.Text = this._BJQJExpandInfo.parkPlaceNum06.ToString();
                this.txtparkRegionId1.Text = this._BJQJExpandInfo.parkRegionId1;
                this.txtparkRegionId2.Text = this._BJQJExpandInfo.parkRegionId2;
                this.txtparkStage.Text = this._BJQJExpandInfo.parkStage;
                this.txtparkType.Text = this._BJQJExpandInfo.parkType;
                this.txtparkUseDate.Text = this._BJQJExpandInfo.parkUseDate;
                this.txtpropertyDate.Text = this._BJQJExpandInfo.propertyDate;
                this.txtpropertyOwner.Text = this._BJQJExpandInfo.propertyOwner;
                this.txtpropertyType.Text = this._BJQJExpandInfo.propertyType;
                this.txtrecordEffectDate.Text = this._BJQJExpandInfo.recordEffectDate;
                this.txtrecordInvalidDate.Text = this._BJQJExpandInfo.recordInvalidDate;
                this.txtsharedParkPlaceNum.Text = this._BJQJExpandInfo.sharedParkPlaceNum.ToString();
                this.txtsharedTime.Text = this._BJQJExpandInfo.sharedTime;
                this.txtsocialCreditCode.Text = this._BJQJExpandInfo.socialCreditCode;
                this.txttbaaFee.Text = this._BJQJExpandInfo.spaceLoc;
                this.txttbaaFee.Text = this._BJQJExpandInfo.tbaaFee.ToString();
                this.txttelPhone.Text = this._BJQJExpandInfo.telPhone;
                this.txttsaaFee.Text = this._BJQJExpandInfo.tsaaFee.ToString();
                this.txtworkerNum.Text = this._BJQJExpandInfo.workerNum.ToString();
                // txtspaceLoc is filled after the fee boxes. Text boxes filled later in this block
                // do not affect the ones filled earlier, because every box is assigned on its own.
                this.txtspaceLoc.Text = this._BJQJExpandInfo.spaceLoc;
                this.txtdaySmallCarChrononMinsFirstHour.Text = this._BJQJExpandInfo.daySmallCarChrononMinsFirstHour.ToString();
            }
        }

        /// <summary>
        /// Copies the current text of the form onto _BJQJExpandInfo and closes the dialog with a
        /// true result. There is no validation step, so whatever ToInt and ToFloat return for
        /// unparsable text is what gets stored.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // When the window was opened with a parsed record, that same object is updated in
            // place. Any property of BJQJExpandInfo that has no text box here keeps the value it
            // had in the incoming JSON. Only a blank form starts from a fresh instance.
            if (this._BJQJExpandInfo == null)
                this._BJQJExpandInfo = new BJQJExpandInfo();
            // daySmallCarChrononMinsFirstHour is read right after berths, but the order of these
            // assignments does not matter because each one touches a different property.
            _BJQJExpandInfo.berths = this.txtberths.Text.ToInt();
            _BJQJExpandInfo.daySmallCarChrononMinsFirstHour = this.txtdaySmallCarChrononMinsFirstHour.Text.ToInt();
            _BJQJExpandInfo.chargeFaPicture = this.txtchargeFaPicture.Text;
            _BJQJExpandInfo.chargeNum = this.txtchargeNum.Text.ToInt();
            _BJQJExpandInfo.chargingStandardLeaseBigCar = this.txtchargingStandardLeaseBigCar.Text.ToInt();
            _BJQJExpandInfo.chargingStandardLeaseSmallCar = this.txtchargingStandardLeaseSmallCar.Text.ToInt();
            // The temporary charging standards are read with ToFloat, while the lease standards
            // above are read with ToInt. A value like "3.5" keeps its fraction here, but the lease
            // boxes get whatever ToInt makes of it.
            _BJQJExpandInfo.chargingStandardTempBigCarDay = this.txtchargingStandardTempBigCarDay.Text.ToFloat();
            _BJQJExpandInfo.chargingStandardTempBigCarDayFirstHour = this.txtchargingStandardTempBigCarDayFirstHour.Text.ToFloat();
            _BJQJExpandInfo.chargingStandardTempBigCarNight = this.txtchargingStandardTempBigCarNight.Text.ToFloat();
            _BJQJExpandInfo.chargingStandardTempSmallCarDay = this.txtchargingStandardTempSmallCarDay.Text.ToFloat();
            _BJQJExpandInfo.chargingStandardTempSmallCarDayFirstHour = this.txtchargingStandardTempSmallCarDayFirstHour.Text.ToFloat();
            _BJQJExpandInfo.chargingStandardTempSmallCarNight = this.txtchargingStandardTempSmallCarNight.Text.ToFloat();
            // The remaining string boxes are taken as they are, including empty text. Clearing a
            // box and saving stores an empty string, not null.
            _BJQJExpandInfo.companyAddress = this.txtcompanyAddress.Text;
            _BJQJExpandInfo.dayBigCarChrononMins = this.txtdayBigCarChrononMins.Text.ToInt();
            _BJQJExpandInfo.dayBigCarChrononMinsFirstHour = this.txtdayBigCarChrononMinsFirstHour.Text.ToFloat();
            _BJQJExpandInfo.daySmallCarChrononMins = this.txtdaySmallCarChrononMins.Text.ToInt();
            _BJQJExpandInfo.dayTimeEnd = this.txtdayTimeEnd.Text;
            _BJQJExpandInfo.dayTimeStart = this.txtdayTimeStart.Text;
            _BJQJExpandInfo.freeNum = this.txtfreeNum.Text.ToInt();
            _BJQJExpandInfo.grossArea = this.txtgrossArea.Text;
            _BJQJExpandInfo.isShared = this.txtisShared.Text;
            _BJQJExpandInfo.largeVehicleNum = this.txtlargeVehicleNum.Text.ToInt();
            _BJQJExpandInfo.legalRepresentative = this.txtlegalRepresentative.Text;
            _BJQJExpandInfo.licence = this.txtlicence.Text;
            _BJQJExpandInfo.lightVehicleNum = this.txtlightVehicleNum.Text.ToInt();
            _BJQJExpandInfo.mobilePhone = this.txtmobilePhone.Text;
            _BJQJExpandInfo.nightBigCarChrononMins = this.txtnightBigCarChrononMins.Text.ToInt();
            _BJQJExpandInfo.nightSmallCarChrononMins = this.txtnightSmallCarChrononMins.Text.ToInt();
            _BJQJExpandInfo.nightTimeEnd = this.txtnightTimeEnd.Text;
            _BJQJExpandInfo.nightTimeStart = this.txtnightTimeStart.Text;
            _BJQJExpandInfo.openParkPlaceNum = this.txtopenParkPlaceNum.Text.ToInt();
            _BJQJExpandInfo.openTime = this.txtopenTime.Text;
            _BJQJExpandInfo.organizationName = this.txtorganizationName.Text;
            _BJQJExpandInfo.organizationNo = this.txtorganizationNo.Text;
            _BJQJExpandInfo.parkAddress = this.txtparkAddress.Text;
            _BJQJExpandInfo.parkCharger = this.txtparkCharger.Text;
            _BJQJExpandInfo.parkClass = this.txtparkClass.Text;
            _BJQJExpandInfo.parkClassification = this.txtparkClassification.Text;
            _BJQJExpandInfo.parkCode = this.txtparkCode.Text;
            _BJQJExpandInfo.parkLac = this.txtparkLac.Text;
            _BJQJExpandInfo.parkLocationClass = this.txtparkLocationClass.Text;
            _BJQJExpandInfo.parkLon = this.txtparkLon.Text;
            _BJQJExpandInfo.parkName = this.txtparkName.Text;
            _BJQJExpandInfo.parkNature = this.txtparkNature.Text;
            // Each place-count box is converted on its own, so one bad entry does not stop the
            // others from being stored.
            _BJQJExpandInfo.parkPlaceNum01 = this.txtparkPlaceNum01.Text.ToInt();
            _BJQJExpandInfo.parkPlaceNum02 = this.txtparkPlaceNum02.Text.ToInt();
            _BJQJExpandInfo.parkPlaceNum03 = this.txtparkPlaceNum03.Text.ToInt();
            _BJQJExpandInfo.parkPlaceNum04 = this.txtparkPlaceNum04.Text.ToInt();
            _BJQJExpandInfo.parkPlaceNum05 = this.txtparkPlaceNum05.Text.ToInt();
            _BJQJExpandInfo.parkPlaceNum06 = this.txtparkPlaceNum06.Text.ToInt();
            _BJQJExpandInfo.parkRegionId1 = this.txtparkRegionId1.Text;
            _BJQJExpandInfo.parkRegionId2 = this.txtparkRegionId2.Text;
            _BJQJExpandInfo.parkStage = this.txtparkStage.Text;
            _BJQJExpandInfo.parkType = this.txtparkType.Text;
            _BJQJExpandInfo.parkUseDate = this.txtparkUseDate.Text;
            _BJQJExpandInfo.propertyDate = this.txtpropertyDate.Text;
            _BJQJExpandInfo.propertyOwner = this.txtpropertyOwner.Text;
            _BJQJExpandInfo.propertyType = this.txtpropertyType.Text;
            _BJQJExpandInfo.recordEffectDate = this.txtrecordEffectDate.Text;
            _BJQJExpandInfo.recordInvalidDate = this.txtrecordInvalidDate.Text;
            _BJQJExpandInfo.sharedParkPlaceNum = this.txtsharedParkPlaceNum.Text.ToInt();
            _BJQJExpandInfo.sharedTime = this.txtsharedTime.Text;
            _BJQJExpandInfo.socialCreditCode = this.txtsocialCreditCode.Text;
            // spaceLoc is read from txtspaceLoc, the box the constructor fills last.
            _BJQJExpandInfo.spaceLoc = this.txtspaceLoc.Text;
            _BJQJExpandInfo.tbaaFee = this.txttbaaFee.Text.ToFloat();
            _BJQJExpandInfo.telPhone = this.txttelPhone.Text;
            _BJQJExpandInfo.tsaaFee = this.txttsaaFee.Text.ToFloat();
            _BJQJExpandInfo.workerNum = this.txtworkerNum.Text.ToInt();
            // In WPF, setting DialogResult on a window opened with ShowDialog closes it, and
            // ShowDialog returns true. That is the caller's signal that _BJQJExpandInfo now holds
            // the edited values.
            this.DialogResult = true;
        }

        /// <summary>
        /// Closes the dialog without copying anything from the text boxes.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // A false result tells the caller to ignore the edits. _BJQJExpandInfo is left as the
            // constructor set it, so it may still hold the parsed input or be null.
            this.DialogResult = false;
        }
    }
}
