/*
 * Keeps one third-party integration setting per dock type for the current car park. A grid lists
 * the saved settings, and a form edits the type, address, port, five generic parameters, a remark
 * and a name. LoadData fills two observable collections bound to the grid and the type combo, and
 * leaves ThirdpartyDockType.Dispark out of both. Choosing a type relabels the form and shows or
 * hides its fields, choosing a grid row copies that row into the form, and the add button replaces
 * any stored setting of the chosen type with the form's contents. MoreparamInfo carries extra JSON
 * parameters between row selection, the extension dialogs opened by the more button, and the save.
 */
using System;
using System.Linq;
using Common.Entities;
using Common.Services;
using Common.Utilities.Helpers;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Common.Entities.Enum;
using MessageBox = System.Windows.MessageBox;
using Framework.Controls;
using ParkSettingManage.ThridpartyParamsWin;

namespace ParkSettingManage.Controls {
    /// <summary>
    /// 停车场设置-地址绑定配置
    /// </summary>
    public partial class ThirdpartyDockSettingWin : BaseWindow {
        /// <summary>
        /// Rows shown in dgParkings. The constructor binds this instance once, so LoadData
        /// refreshes the grid by clearing and refilling it rather than replacing it. Each entry is
        /// a stored setting whose DockType is anything but Dispark.
        /// </summary>
        private ObservableCollection<ThirdpartyDockSetting> _ThirdpartyDockSettings =
            new ObservableCollection<ThirdpartyDockSetting>();

        /// <summary>
        /// Choices offered in cbType, one for each ThirdpartyDockType value except Dispark.
        /// Wherever the form needs the type, the selected entry's EnumValue is cast back to
        /// ThirdpartyDockType, and its Description becomes the default dock name.
        /// </summary>
        private ObservableCollection<Common.Utilities.EnumContext> _EnumContextlists =
    new ObservableCollection<Common.Utilities.EnumContext>();

        /// <summary>
        /// Extra parameters as a JSON string, saved into ParamsInfos on add. It is set from a
        /// selected grid row or from an extension dialog in btnMore_Click. It is not cleared when
        /// the type changes, so it keeps the last value one of those paths wrote.
        /// </summary>
        private string MoreparamInfo = "";

        /// <summary>
        /// Builds the window and fills it once. The item sources are assigned before LoadData, so
        /// the observable collections are already bound and each Add call appears in the combo and
        /// grid directly.
        /// </summary>
        public ThirdpartyDockSettingWin() {
            InitializeComponent();

            cbType.ItemsSource = _EnumContextlists;
            dgParkings.ItemsSource = _ThirdpartyDockSettings;

            LoadData();
        }
        /// <summary>
        /// 加载所有数据
        /// </summary>
        private void LoadData() {
            // Both lists are emptied first so that repeated calls after an add or a delete do not
            // duplicate entries. Emptying the bound lists also drops the current combo and grid
            // selections. The selection handlers then run with no item, and the form returns to
            // its reset layout.
            _EnumContextlists.Clear();
            _ThirdpartyDockSettings.Clear();

            // Reads the stored settings from the service. No filter is passed here, while
            // btnAdd_Click stamps each new record with the current park's PKID.
            var dockSettings = ParkingServices.QueryThirdpartyDockSettings();
            foreach (var item in dockSettings) {
                // Dispark settings are kept out of the grid, matching their absence from the type
                // combo below, so this window neither shows nor edits them.
                if (item.DockType == ThirdpartyDockType.Dispark) continue;

                _ThirdpartyDockSettings.Add(item);
            }


            // Builds one context for each ThirdpartyDockType member. Each context carries the
            // numeric EnumValue and a Description.
            var lists = Common.Utilities.Helpers.EnumHelper.GetEnumContextList(typeof(ThirdpartyDockType));

            // Entries are listed in descending order of Description with the default string
            // comparison. For descriptions "B" and "A", the combo shows "B" first; the enum's
            // declared order plays no part.
            foreach (var context in lists.OrderByDescending(c => c.Description)) {
                // Comparing the int EnumValue with the cast Dispark value drops that one type from
                // the choices.
                if (context.EnumValue == (int)ThirdpartyDockType.Dispark) continue;

                _EnumContextlists.Add(context);
            }
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e) {
            // Both checks run before any service call, so nothing is removed when the type or the
            // address is missing. Types that hide the address panel write placeholder text into
            // txtUrl on selection, so they still pass the second check.
            if (cbType.SelectedItem == null) {
                MessageHelper.Show("请选择对接类型");
                return;
            }

            if (txtUrl.Text.IsEmpty()) {
                MessageHelper.Show("请填写对接地址");
                return;
            }

            // Only one stored setting is kept per dock type. Any existing record of the selected
            // type is looked up and deleted before the new one is inserted, so this button both
            // adds and replaces. The lookup and removal sit outside the try, so only exceptions
            // from the add call are caught and shown below.
            var thirdpartyDockType = ParkingServices.QueryThirdpartyDockSettingByDockType((ThirdpartyDockType)(cbType.SelectedItem as Common.Utilities.EnumContext).EnumValue);
            if (thirdpartyDockType != null) {
                ParkingServices.RemoveThirdpartyDockSetting(thirdpartyDockType.RecordID);
            }


            try {
                // Every form field is copied whether or not its panel is visible for this type, so
                // hidden parameter boxes save whatever text they still hold. Remark comes from
                // txtPlatenumber, Port is txtPort run through the ToInt helper, ParamsInfos is the
                // shared MoreparamInfo string, and PKID ties the record to the park held in
                // ShareData.Parkinfo.
                if (ParkingServices.AddThirdpartyDockSetting(new ThirdpartyDockSetting() {
                    PKID = ShareData.Parkinfo.PKID,
                    Remark = txtPlatenumber.Text,
                    URL = txtUrl.Text,
                    Port = txtPort.Text.ToInt(),
                    Param1 = txtParam1.Text,
                    Param2 = txtParam2.Text,
                    Param3 = txtParam3.Text,
                    Param4 = txtParam4.Text,
                    Param5 = txtParam5.Text,
                    DockName = txtName.Text,
                    ParamsInfos = MoreparamInfo,
                    DockType = (ThirdpartyDockType)(cbType.SelectedItem as Common.Utilities.EnumContext).EnumValue
                })) {
                    // Reloading rebuilds both lists from the store, so the grid shows the record
                    // as it was saved. The reload also drops the combo selection and resets the
                    // form layout.
                    LoadData();
                }
                else {
                    // A false result from the service is reported with a message, and the lists
                    // are left as they were before the call.
                    MessageHelper.Show("添加失败,请检查类型是否已经存折");
                }

            }
            catch (Exception ex) {
                // Exceptions from the add call are shown with their message instead of
                // propagating, so the window stays open for another try.
                MessageHelper.Show("添加失败失败:" + ex.Message);
            }
        }
        /// <summary>
        /// Closes the window with a false result; WPF throws InvalidOperationException if
        /// DialogResult is set on a window not opened through ShowDialog. Nothing is saved here,
        /// and earlier adds or deletes have already been written through the service.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }

        /// <summary>
        /// Deletes the row whose button was clicked. The confirmation comes first, so a No answer
        /// returns before anything is read or removed.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e) {
            if (MessageHelper.MessageYesNo(this, "确定要删除选中的项么？") != MessageBoxResult.Yes) return;

            // The button sits inside a grid row, so its DataContext is that row's
            // ThirdpartyDockSetting. Any other context makes the method return without deleting.
            var btn = sender as Button;
            var model = btn.DataContext as ThirdpartyDockSetting;
            if (model == null) {
                return;
            }

            // Deletion is by RecordID. LoadData then refreshes both lists, which also clears the
            // current grid and combo selections.
            ParkingServices.RemoveThirdpartyDockSetting(model.RecordID);
            LoadData();
        }

        /// <summary>
        /// Rebuilds the form layout for the chosen dock type. First every label, the address text
        /// and tooltip, and each field panel's visibility go back to a default where only the
        /// address shows; then the switch changes only what the chosen type needs. Example: moving
        /// from a type with five parameters to one with a single parameter leaves panels two to
        /// five collapsed by this reset, even where the case never names them. Parameter texts
        /// other than txtParam2 are not cleared, so text typed for an earlier type stays in the
        /// hidden boxes and btnAdd_Click saves it.
        /// </summary>
        private void cbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lbparam1.Text = "参数1";
            lbparam2.Text = "参数2";
            lbparam3.Text = "参数3";
            lbparam4.Text = "参数4";
            lbparam5.Text = "参数5";
            lbremark.Text = "描述";
            lburl.Text = "地址";
            // Clearing the address here means dgParkings_SelectionChanged has to write the row's
            // URL after it selects the type; otherwise this handler would wipe it.
            txtUrl.Text = "";
            txtUrl.ToolTip = "";
            lbPort.Text = "端口";
            spPort.Visibility = Visibility.Collapsed;
            spParam1.Visibility = Visibility.Collapsed;
            spParam2.Visibility = Visibility.Collapsed;
            spParam3.Visibility = Visibility.Collapsed;
            spParam4.Visibility = Visibility.Collapsed;
            spParam5.Visibility = Visibility.Collapsed;
            spUrl.Visibility = Visibility.Visible;
            // The more button is hidden by default. Only the two cases that have an extension
            // dialog in btnMore_Click turn it back on.
            btnMore.Visibility = Visibility.Collapsed;
            // The selection is null when LoadData clears the combo's list. The handler then stops
            // after the reset and leaves the form in its default layout.
            if (cbType.SelectedItem == null) return;
            var item = cbType.SelectedItem as Common.Utilities.EnumContext;
            var type = (ThirdpartyDockType)item.EnumValue;
            // Each time the type changes, the dock name is reset to the type's description,
            // replacing any name typed before.
            txtName.Text = item.Description;
            // txtParam2 is cleared so that types which prefill it below start from their default;
            // the other parameter boxes keep their text.
            txtParam2.Text = "";
            // Each case sets the captions of the panels it shows and the visibility of the port
            // panel and the five parameter panels. Lines that repeat the reset's collapsed state
            // change nothing but keep each case self-contained. Types without a case reach default
            // and keep the reset layout, where only the address shows.
            switch (type)
            {
                // The address and one parameter are used here, and the port panel stays hidden.
                case ThirdpartyDockType.BaiDu:
                    lbparam1.Text = "officecode";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // The port panel is shown along with one parameter. The port typed here is saved
                // through the ToInt conversion in btnAdd_Click.
                case ThirdpartyDockType.Bernardcam:
                    lbparam1.Text = "appid";
                    spPort.Visibility = Visibility.Visible;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // One parameter is shown, captioned as a token, with the port panel hidden.
                case ThirdpartyDockType.Blued:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "Token";
                    spParam1.Visibility = Visibility.Visible;

                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Three types share this layout through fall-through: the address and two
                // parameters captioned as an application id and its secret.
                case ThirdpartyDockType.Chwl:
                case ThirdpartyDockType.Cmzwfw:
                case ThirdpartyDockType.Guiyang:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "appid";
                    lbparam2.Text = "appsecret";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Two parameters are shown, captioned as a merchant id and a secret key.
                case ThirdpartyDockType.ChyrWeChat:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "商户ID";
                    lbparam2.Text = "密钥";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                case ThirdpartyDockType.Easyan:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "SecretKey";
                    lbparam2.Text = "AppKey";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // This case never touches the port panel, so the panel stays collapsed from the
                // reset above, the same as in cases that collapse it explicitly.
                case ThirdpartyDockType.Eft:
                    lbparam1.Text = "AppKey";
                    lbparam2.Text = "SecretKey";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Two parameters are shown, for an application id and an API key, with no port.
                case ThirdpartyDockType.Evcard:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "AppId";
                    lbparam2.Text = "ApiKey";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // This type shows the port and four parameters. The fourth caption asks for 1 to
                // enable an option; the box is stored as typed text in Param4, and this window
                // does not validate it.
                case ThirdpartyDockType.Fce:
                    spPort.Visibility = Visibility.Visible;
                    lbparam1.Text = "appid";
                    lbparam2.Text = "password";
                    lbparam3.Text = "车场ID";
                    lbparam4.Text = "支持无感(填1支持)";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Three parameters are shown. Param2 is a flag where 1 turns image upload off, and
                // Param3 holds a second address for shift records; both are saved as plain text.
                case ThirdpartyDockType.GxyStop:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "备用";
                    lbparam2.Text = "不传图片(填1不传)";
                    lbparam3.Text = "交班记录地址";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // One parameter panel is shown without a caption change, so the generic
                // first-parameter caption from the reset appears.
                case ThirdpartyDockType.HexinWeb:
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Ten types fall through to a layout with only the address visible. The port and
                // all five parameter panels are collapsed, so only the URL, name and remark reach
                // the saved record as entered here.
                case ThirdpartyDockType.Hlwpark:
                case ThirdpartyDockType.HwylPark:

                case ThirdpartyDockType.Jpm:
                case ThirdpartyDockType.Varitek:
                case ThirdpartyDockType.Boke:
                case ThirdpartyDockType.Qjpark:
                case ThirdpartyDockType.Wywp:
                case ThirdpartyDockType.Chanyin:
                case ThirdpartyDockType.Bicm:
                case ThirdpartyDockType.Gdym:
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Two parameters are shown, captioned as an initialization vector and a key.
                case ThirdpartyDockType.HwylCentralControl:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "向量";
                    lbparam2.Text = "密钥";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Four parameters are shown: a user name, a password, a key and an image address.
                case ThirdpartyDockType.OkPark:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "用户名";
                    lbparam2.Text = "密码";
                    lbparam3.Text = "KEY";
                    lbparam4.Text = "图片地址";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Three parameters are shown: a user name, a password and a key; the fourth panel
                // stays hidden.
                case ThirdpartyDockType.Opsa:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "用户名";
                    lbparam2.Text = "密码";
                    lbparam3.Text = "KEY";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Prefills the second parameter with a serial port name. This runs after the
                // earlier clear of txtParam2, so the user starts from that default and can change
                // it.
                case ThirdpartyDockType.Sdsrwl:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "KEY";
                    lbparam2.Text = "被扫端口";
                    txtParam2.Text = "COM1";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Three types share one parameter captioned as a key. The collapse lines come
                // before the caption here, but the result matches the other one-parameter cases.
                case ThirdpartyDockType.ParkOK:
                case ThirdpartyDockType.Expark:
                case ThirdpartyDockType.Nlgpark:
                    spPort.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "Key";
                    spParam1.Visibility = Visibility.Visible;
                    break;
                // One parameter, captioned as an open id, with everything else hidden.
                case ThirdpartyDockType.JyParkAlipay:
                    spPort.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "OpenId";
                    spParam1.Visibility = Visibility.Visible;
                    break;
                // Param4's caption asks for 1 to select a remote mode. Like the other flags in
                // this switch, the value is plain text.
                case ThirdpartyDockType.Yingtan:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "appid";
                    lbparam2.Text = "停车场ID";
                    lbparam3.Text = "token";
                    lbparam4.Text = "远端模式(输入1)";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Three parameters are shown: a key, a car park id and a version.
                case ThirdpartyDockType.Ebetter:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "key";
                    lbparam2.Text = "车场ID";
                    lbparam3.Text = "版本";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // All five parameters are shown, including an AES key and IV pair and a community
                // id, so every parameter column of the record is used.
                case ThirdpartyDockType.Xhly:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "OrgCode";
                    lbparam2.Text = "SysOrgCode";
                    lbparam3.Text = "AESKEY";
                    lbparam4.Text = "AESIV";
                    lbparam5.Text = "社区ID";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Visible;
                    break;
                // Writes a default service address only when txtUrl is empty. Because the reset
                // above has just cleared txtUrl, the default is always written when the type
                // changes.
                case ThirdpartyDockType.ZnypQcyh1:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "Park_uuid";
                    lbparam2.Text = "App_secret";
                    lbparam3.Text = "商户号merchant";
                    lbparam4.Text = "App_id";
                    if (txtUrl.Text.IsEmpty()) {
                        txtUrl.Text = "https://api.4pyun.com";
                    }
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Three parameters are shown: an account set id, a company id and a key.
                case ThirdpartyDockType.ZlxPark:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "账套ID";
                    lbparam2.Text = "公司ID";
                    lbparam3.Text = "key";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Four parameters are shown: a version, a car park id, a provider id and a key.
                case ThirdpartyDockType.Tfyw:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "版本";
                    lbparam2.Text = "车场ID";
                    lbparam3.Text = "服务商ID";
                    lbparam4.Text = "密钥";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // All five parameters are shown, and the remark field is recaptioned. For this
                // type, the Remark column that btnAdd_Click saves holds a setting about not
                // uploading whitelist records instead of a description.
                case ThirdpartyDockType.Yiweiyun:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "账户";
                    lbparam2.Text = "私钥";
                    lbparam3.Text = "公钥";
                    lbparam4.Text = "备用";
                    lbparam5.Text = "图片地址";
                    lbremark.Text = "不上传白名单记录";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Visible;
                    break;
                // Uses the same captions as the previous case but keeps the fifth panel hidden,
                // and it leaves the remark caption at its default.
                case ThirdpartyDockType.YiweiNewPush:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "账户";
                    lbparam2.Text = "私钥";
                    lbparam3.Text = "公钥";
                    lbparam4.Text = "备用";
                    lbparam5.Text = "图片地址";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Three parameters are shown: an organization, an account and a password.
                case ThirdpartyDockType.Xingresou:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "组织机构";
                    lbparam2.Text = "账户";
                    lbparam3.Text = "密码";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Three parameters are shown: a car park number, a merchant number and an app key.
                case ThirdpartyDockType.IIoT:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "车场编号";
                    lbparam2.Text = "商户号";
                    lbparam3.Text = "APPkey";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Four parameters are shown, ending in a public and private key pair.
                case ThirdpartyDockType.Shiku:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "groupCode";
                    lbparam2.Text = "访问ID";
                    lbparam3.Text = "公钥";
                    lbparam4.Text = "私钥";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // All five parameters are shown, with the last two captioned as latitude and
                // longitude. The remark box is recaptioned to hold a registration code, so Remark
                // carries configuration for this type.
                case ThirdpartyDockType.Datab:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "app_key";
                    lbparam2.Text = "app_uuid";
                    lbparam3.Text = "app_secret";
                    lbparam4.Text = "纬度";
                    lbparam5.Text = "经度";
                    lbremark.Text = "设备厂商统一社会信用代码";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Visible;
                    break;
                // Three parameters are shown: a community identifier, an app id and its secret.
                case ThirdpartyDockType.Zhlink:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "小区唯一标识";
                    lbparam2.Text = "appId";
                    lbparam3.Text = "appSecket";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;

                // One parameter is shown, captioned as an app id.
                case ThirdpartyDockType.Xzgly:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "appId";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Shows the port panel and two parameters, a company name and a token.
                case ThirdpartyDockType.Sdiot:
                    spPort.Visibility = Visibility.Visible;
                    lbparam1.Text = "企业名称";
                    lbparam2.Text = "token";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Captions and shows one parameter. The port panel is never named, so it stays
                // collapsed from the reset.
                case ThirdpartyDockType.Hrbuys:
                    lbparam1.Text = "设备编号";
                    spParam1.Visibility = Visibility.Visible;

                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // One parameter is shown for a car park id; the port panel stays collapsed from
                // the reset.
                case ThirdpartyDockType.HbEslLed:
                    lbparam1.Text = "车场ID";
                    spParam1.Visibility = Visibility.Visible;

                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Two parameters are shown, a verification code and a company number, with the
                // port left collapsed from the reset.
                case ThirdpartyDockType.Hlwzt:
                    lbparam1.Text = "验证码";
                    lbparam2.Text = "企业编号";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Only the address is shown; all parameters and the port are collapsed.
                case ThirdpartyDockType.Scllpark:
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Prefills both serial settings, a port name and a rate, and overwrites any text
                // left in txtParam1 by an earlier type.
                case ThirdpartyDockType.HlObu:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "端口";
                    lbparam2.Text = "波特率";
                    txtParam1.Text = "COM1";
                    txtParam2.Text = "115200";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Two parameters are shown: a market id and a security key.
                case ThirdpartyDockType.Shqznmg:
                    lbparam1.Text = "市场id";
                    lbparam2.Text = "securityKey";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Two parameters are shown: an app id and an RSA private key.
                case ThirdpartyDockType.Jscjmd:
                    lbparam1.Text = "appid";
                    lbparam2.Text = "RSA私钥";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Three parameters are shown: a park code, an app id and a secret key.
                case ThirdpartyDockType.Cscsdljt:
                    lbparam1.Text = "parkCode";
                    lbparam2.Text = "appId";
                    lbparam3.Text = "secretKey";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                case ThirdpartyDockType.Jasy:
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Four parameters are shown: an app key, a secret, a group number and a hotel
                // number.
                case ThirdpartyDockType.Chindata:
                    lbparam1.Text = "appkey";
                    lbparam2.Text = "secret";
                    lbparam3.Text = "集团号";
                    lbparam4.Text = "酒店号";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;

                // Four parameters are shown: an app id, an app key, a factory code and a warehouse
                // code.
                case ThirdpartyDockType.Kh:
                    lbparam1.Text = "appid";
                    lbparam2.Text = "appkey";
                    lbparam3.Text = "工厂编码";
                    lbparam4.Text = "仓库编码";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                case ThirdpartyDockType.Aonida:
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;

                // One parameter is shown, captioned as an access identifier.
                case ThirdpartyDockType.ParkingUploadInort:
                    lbparam1.Text = "接入标识";
                    spPort.Visibility = Visibility.Collapsed;

                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Hides the address panel but writes placeholder text into txtUrl, so the
                // non-empty address check in btnAdd_Click still passes. All five parameters are
                // shown.
                case ThirdpartyDockType.Qth:

                    lbparam1.Text = "车场编号";
                    lbparam2.Text = "车场编号";
                    lbparam3.Text = "车场编号";
                    lbparam4.Text = "车场编号";
                    lbparam5.Text = "车场编号";
                    txtUrl.Text = "baseurl";
                    spUrl.Visibility = Visibility.Collapsed;
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Visible;
                    break;

                // All five parameters are shown. The last one is a validity time for test results,
                // stored as typed text.
                case ThirdpartyDockType.Wzwhjk:
                    lbparam1.Text = "appid";
                    lbparam2.Text = "APPSecret";
                    lbparam3.Text = "设备ID";
                    lbparam4.Text = "省编码";
                    lbparam5.Text = "核酸有效时间";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Visible;
                    break;
                // Parameters 1, 2, 3 and 5 are shown and panel 4 is collapsed. The remark is
                // recaptioned as an IP field, and the address box gets a tooltip showing the
                // expected form of the address.
                case ThirdpartyDockType.Wsjkxw:
                    lbparam1.Text = "client_id";
                    lbparam2.Text = "client_secret";
                    lbparam3.Text = "检测健康码(0不检测)";
                    lbparam4.Text = "疫苗剂次(0不限)";
                    lbparam5.Text = "警员身份证号";
                    lbremark.Text = "警员IP";
                    txtUrl.ToolTip = "http://xx.xx.x.xx:xxxx/ids-service";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Visible;
                    break;
                // Three parameters are shown; the third is a task interval in minutes, saved as
                // text.
                case ThirdpartyDockType.Dahuawjxw:
                    lbparam1.Text = "appid";
                    lbparam2.Text = "private_key";
                    lbparam3.Text = "任务时间(分钟)";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Two parameters act as flags where 1 enables exit checking and checking of all
                // vehicles.
                case ThirdpartyDockType.QxTourist:
                    lbparam1.Text = "填1验证出场";
                    lbparam2.Text = "填1验证所有车辆";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                case ThirdpartyDockType.Shiniu:
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // All five parameters are shown, ending with a contact phone number.
                case ThirdpartyDockType.Jishi:
                    lbparam1.Text = "Appid";
                    lbparam2.Text = "Appsecret";
                    lbparam3.Text = "单位编号";
                    lbparam4.Text = "二维码编码";
                    lbparam5.Text = "联系电话";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Visible;
                    break;
                // Four parameters are shown, the last of which is an image address.
                case ThirdpartyDockType.Zzpay:
                    lbparam1.Text = "身份许可码";
                    lbparam2.Text = "公司编码";
                    lbparam3.Text = "辖区代码";
                    lbparam4.Text = "图片地址";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Two parameters are shown: an app id and an app secret.
                case ThirdpartyDockType.Lnprk:
                    lbparam1.Text = "appId";
                    lbparam2.Text = "appSecret";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // All five parameters are shown, with parameters 4 and 5 captioned as longitude
                // and latitude, and the remark recaptioned to hold an operator id.
                case ThirdpartyDockType.TCloudLeChePlus:
                    lbparam1.Text = "appId";
                    lbparam2.Text = "appSecret";
                    lbparam3.Text = "区域编码";
                    lbparam4.Text = "经度";
                    lbparam5.Text = "纬度";
                    lbremark.Text = "运营商ID";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Visible;
                    break;
                // Only the address is used. The tooltip shows an example address without filling
                // the box, so the user still has to type one.
                case ThirdpartyDockType.Heitao:
                    txtUrl.ToolTip = "https://www.hr-platform.example/zdmg/nvo_hr_zdmg/zdmg";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                case ThirdpartyDockType.Shilier:
                    txtUrl.ToolTip = "http://10.60.20.80:9191/TrucksService.asmx";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                case ThirdpartyDockType.Huawuyou:
                    txtUrl.ToolTip = "https://downloads.example/vue/downpark/hwparking.apk";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Two parameters are shown: an access token and a validity in hours where 0 means
                // no limit. The address tooltip shows the expected form.
                case ThirdpartyDockType.Hzz:
                    txtUrl.ToolTip = "http://xx.xx.xx.xx/cloudsearch/latest8DdaysHs";
                    lbparam1.Text = "accessToken";
                    lbparam2.Text = "核酸有效小时(0不限)";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                case ThirdpartyDockType.Jssdkj:
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Uses every field. The port and address captions change, the port caption's
                // tooltip suggests a port, and all five parameters are visible.
                case ThirdpartyDockType.Tianfushenghe:
                    lbPort.Text = "通知端口";
                    lbPort.ToolTip = "8910";
                    lburl.Text = "记录上传地址";
                    lbparam1.Text = "appKey";
                    lbparam2.Text = "appSecret";
                    lbparam3.Text = "密钥";
                    lbparam4.Text = "有效期";
                    lbparam5.Text = "计费请求地址";
                    spPort.Visibility = Visibility.Visible; ;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Visible;
                    break;
                // Hides the address but shows the port, and writes placeholder text into txtUrl so
                // the address check in btnAdd_Click passes.
                case ThirdpartyDockType.TestMarket:
                    spUrl.Visibility = Visibility.Collapsed;
                    spPort.Visibility = Visibility.Visible;
                    txtUrl.Text = "baseurl";
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Shows the address and a port captioned as the port that receives data, with no
                // parameters.
                case ThirdpartyDockType.BocmEsl:
                    spUrl.Visibility = Visibility.Visible;
                    spPort.Visibility = Visibility.Visible;
                    lbPort.Text = "接收数据端口";
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                case ThirdpartyDockType.FangCha:
                    spUrl.Visibility = Visibility.Visible;
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "appid";
                    lbparam2.Text = "appsecret";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                case ThirdpartyDockType.Kunchen:
                    spUrl.Visibility = Visibility.Visible;
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "appkey";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Hides the address and fills txtUrl with placeholder text so the save check
                // passes. Four parameters are shown, covering an app key, two file paths and an
                // image server address.
                case ThirdpartyDockType.Xingzc:
                    spUrl.Visibility = Visibility.Collapsed;
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "appkey";
                    txtUrl.Text = "baseurl";
                    lbparam2.Text = "授权文件路径";
                    lbparam3.Text = "签名文件存放路径";
                    lbparam4.Text = "Http图片服务器地址";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Three parameters are shown: an account, a signing key and a data key.
                case ThirdpartyDockType.Jepp:
                    spUrl.Visibility = Visibility.Visible;
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "account";
                    lbparam2.Text = "signKey";
                    lbparam3.Text = "dataKey";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                case ThirdpartyDockType.Hsmzyqcp:
                    spUrl.Visibility = Visibility.Visible;
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // The address field is recaptioned to take an IP, with the port shown beside it.
                case ThirdpartyDockType.Shljpt:
                    lburl.Text = "IP";
                    spUrl.Visibility = Visibility.Visible;
                    spPort.Visibility = Visibility.Visible;
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Prefills the port box. txtPort is not cleared by the reset, so this is the only
                // place the handler writes it. The address and port captions change, and two
                // parameters are shown.
                case ThirdpartyDockType.Ssbsrie:
                    spUrl.Visibility = Visibility.Visible;
                    spPort.Visibility = Visibility.Visible;
                    spParam1.Visibility = Visibility.Visible;
                    lburl.Text = "推送数据地址";
                    lbPort.Text = "接收数据端口";
                    txtPort.Text = "8910";
                    lbparam1.Text = "项目编号";
                    lbparam2.Text = "授权密钥";
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Writes a fixed default address into txtUrl each time this type is selected, and
                // shows two parameters.
                case ThirdpartyDockType.KingxyOpen:
                    txtUrl.Text = "https://third.hrbcbt.com";
                    lbparam1.Text = "PID";
                    lbparam2.Text = "Secret";
                    spPort.Visibility = Visibility.Collapsed;
                    spUrl.Visibility = Visibility.Visible;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Four parameters are shown: an access id, a parking code, a platform public key
                // and a user private key.
                case ThirdpartyDockType.Dcdps:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "accessID";
                    lbparam2.Text = "parkingCode";
                    lbparam3.Text = "平台公钥";
                    lbparam4.Text = "用户私钥";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // The address is recaptioned as an entry and exit check address, and the first
                // parameter as a data sync setting.
                case ThirdpartyDockType.UnionMall:
                    lburl.Text = "进出验证地址";
                    lbparam1.Text = "数据同步";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Prefills the address and the first two parameters with default service
                // addresses, and shows all five parameters.
                case ThirdpartyDockType.Lian2:
                    lburl.Text = "网关Token地址";
                    lbparam1.Text = "车证同步地址";
                    lbparam2.Text = "记录同步地址";
                    lbparam3.Text = "授权码";
                    lbparam4.Text = "appkey";
                    lbparam5.Text = "appsecret";
                    txtUrl.Text = "https://microapi.example/token";
                    txtParam1.Text = "https://microapi.example/sit/v1.0/service/car";
                    txtParam2.Text = "https://microapi.example/sit/v1.0/service/park";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Visible;
                    break;
                case ThirdpartyDockType.Zhyt:
                    spPort.Visibility = Visibility.Collapsed;
                    lbparam1.Text = "appid";
                    lbparam2.Text = "appsecret";
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Reuses the address field for a number of days and prefills it. The value is
                // stored in the URL column as text, and it also satisfies the non-empty address
                // check.
                case ThirdpartyDockType.Wingpark:
                    lburl.Text = "停车时间(天)";
                    txtUrl.Text = "5";
                    lbparam1.Text = "播放进出提示(填1播放)";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Prefills a fixed default address and shows nothing else.
                case ThirdpartyDockType.Sswdt:
                    txtUrl.Text = "http://203.0.113.10/prod-api/record";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Collapsed;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Prefills the address and shows the port and two parameters.
                case ThirdpartyDockType.Xmxysyl:
                    txtUrl.Text = "http://upload.example:8081";
                    lbparam1.Text = "上传地址";
                    lbparam1.Text = "尾部上传地址";
                    spPort.Visibility = Visibility.Visible;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Prefills the address and shows three parameters: a car park number, a key and a
                // secret.
                case ThirdpartyDockType.XsSmartBox:
                    txtUrl.Text = "http://station.example:8099/api_v1/station";
                    lbparam1.Text = "车场编号";
                    lbparam2.Text = "KEY";
                    lbparam3.Text = "密钥";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Prefills the address, shows three parameters, and makes the more button visible.
                // That button opens this type's extension dialog in btnMore_Click.
                case ThirdpartyDockType.Bjqj:
                    txtUrl.Text = "https://prm.bj-jtjt.cn/api";
                    lbparam1.Text = "client_id";
                    lbparam2.Text = "client_secret";
                    lbparam3.Text = "信息服务商标识";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    btnMore.Visibility = Visibility.Visible;
                    break;
                // Like the case above, this one prefills the address, shows three parameters and
                // turns on the more button, whose dialog is handled in the second case of
                // btnMore_Click.
                case ThirdpartyDockType.Hbdc:
                    txtUrl.Text = "http://dev.example:97";
                    lbparam1.Text = "client_id";
                    lbparam2.Text = "client_secret";
                    lbparam3.Text = "Oss图片地址";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    btnMore.Visibility = Visibility.Visible;
                    break;
                case ThirdpartyDockType.HwAisoung:
                    lbparam1.Text = "公司名称";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // All five parameters are shown, with two addresses for the front and back of a
                // fee sign, and the remark is recaptioned as a vendor name.
                case ThirdpartyDockType.Xhdzp:
                    lbparam1.Text = "接入号";
                    lbparam2.Text = "公钥";
                    lbparam3.Text = "私钥";
                    lbparam4.Text = "收费牌正面地址";
                    lbparam5.Text = "收费牌反面地址";
                    lbremark.Text = "厂商名称";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Visible;
                    break;
                case ThirdpartyDockType.Knsfhqdz:
                    lbparam1.Text = "接入号";
                    lbparam2.Text = "公钥";
                    lbparam3.Text = "私钥";
                    lbparam4.Text = "厂商名称";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                // Four parameters are shown: an app id, an AES key, a private key and a filing
                // setting.
                case ThirdpartyDockType.Thbdz:
                    lbparam1.Text = "app_id";
                    lbparam2.Text = "AES_KEY";
                    lbparam3.Text = "私钥";
                    lbparam4.Text = "停车场备案";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Visible;
                    spParam3.Visibility = Visibility.Visible;
                    spParam4.Visibility = Visibility.Visible;
                    spParam5.Visibility = Visibility.Collapsed;
                    break;
                case ThirdpartyDockType.Dispark:
                    lburl.Text = "待入场地址";
                    lbparam1.Text = "待出场地址";
                    spPort.Visibility = Visibility.Collapsed;
                    spParam1.Visibility = Visibility.Visible;
                    spParam2.Visibility = Visibility.Collapsed;
                    spParam3.Visibility = Visibility.Collapsed;
                    spParam4.Visibility = Visibility.Collapsed;
                    spParam5.Visibility = Visibility.Collapsed;

                    break;
                // Types without a case keep the reset layout: only the address, with default
                // captions.
                default:
                    break;
            }
        }

        /// <summary>
        /// Copies a clicked row into the form for editing. The type is selected first because that
        /// raises cbType_SelectionChanged, which clears txtUrl and txtParam2 and may prefill
        /// defaults; the row values written afterwards overwrite them. If the row's type is already
        /// selected, WPF raises no selection change and the layout stays as it was. Saving again
        /// goes through btnAdd_Click, which replaces the stored record of that type.
        /// </summary>
        private void dgParkings_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            var model = dgParkings.SelectedItem as ThirdpartyDockSetting;
            // The item is null when LoadData clears the grid's list, and the form is then left
            // unchanged.
            if (model == null) return;

            // Looks up the combo entry whose EnumValue equals the row's DockType as an int. The
            // grid holds no Dispark rows, matching the combo's contents.
            cbType.SelectedItem = _EnumContextlists.Find(c =>
               c.EnumValue == (int)model.DockType);
            txtUrl.Text = model.URL;
            // The port is turned back into text for the box, and btnAdd_Click converts it again
            // with ToInt on save.
            txtPort.Text = model.Port.ToString();
            txtParam1.Text = model.Param1;
            txtParam2.Text = model.Param2;
            txtParam3.Text = model.Param3;
            txtParam4.Text = model.Param4;
            txtParam5.Text = model.Param5;
            // Remark goes back into txtPlatenumber, the box btnAdd_Click reads it from. The name
            // box is not set here and keeps what the combo handler or the user left in it.
            txtPlatenumber.Text = model.Remark;
            // The row's extra JSON parameters become the shared value that the next save, or the
            // more button, starts from.
            MoreparamInfo = model.ParamsInfos;
        }

        /// <summary>
        /// Opens the extension editor for types with extra parameters, and saves at once when the
        /// editor is confirmed. A selected grid row's ParamsInfos replaces the current
        /// MoreparamInfo as the dialog's starting value. Only the two types that show btnMore in
        /// cbType_SelectionChanged have cases here, so any other type does nothing.
        /// </summary>
        private void btnMore_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var model = dgParkings.SelectedItem as ThirdpartyDockSetting;
            if (model != null)
                MoreparamInfo = model.ParamsInfos;
            // The dialog is chosen by the type selected in the form, not by the grid row's type.
            var item = cbType.SelectedItem as Common.Utilities.EnumContext;
            var type = (ThirdpartyDockType)item.EnumValue;
            switch (type)
            {
                case ThirdpartyDockType.Bjqj:
                    // The dialog is seeded with the current JSON string and owned by the main
                    // window, so it stays in front of that window while it is modal.
                    var bjqj = new BJQJExpandEditWin(MoreparamInfo);
                    bjqj.Owner = ShareData.MainWindow;
                    // ShowDialog returns a nullable bool, and Value is true only when the dialog
                    // closed with a true result. On a cancel, MoreparamInfo keeps its value and
                    // nothing is saved.
                    if (bjqj.ShowDialog().Value)
                    {
                        // The dialog's edited object is serialized back to JSON, then btnAdd_Click
                        // saves the whole form with it and replaces the stored record of this
                        // type. Passing a null sender and null arguments works because that
                        // handler reads neither.
                        MoreparamInfo = JsonHelper.GetJsonString(bjqj._BJQJExpandInfo);
                        btnAdd_Click(null, null);
                    }
                    break;
                case ThirdpartyDockType.Hbdc:
                    // Same flow for the second type. Its dialog exposes the edited object through
                    // a field with the same name as the first dialog's, and the result is stored
                    // the same way.
                    var bjdc = new BJDCExpandEditWin(MoreparamInfo);
                    bjdc.Owner = ShareData.MainWindow;
                    if (bjdc.ShowDialog().Value)
                    {
                        MoreparamInfo = JsonHelper.GetJsonString(bjdc._BJQJExpandInfo);
                        btnAdd_Click(null, null);
                    }
                    break;
                default:
                    break;
            }

        }
    }
}
