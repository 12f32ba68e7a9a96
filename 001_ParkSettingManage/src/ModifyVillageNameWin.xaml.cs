/*
 * Edits a community record and its company name in a dialog. The constructor copies the name,
 * proxy code and coordinate from the given BaseVillage, and looks up the company for the current
 * parking lot by ShareData.Parkinfo.PKID. After the window loads, the proxy code is posted to the
 * platform's whetherToExamine endpoint. Only a subCode of "1000" enables the proxy panel and marks
 * the label as verified. OK writes the name and coordinate back into the same BaseVillage and
 * saves it, then saves the company name if a company was found.
 */
using System.Windows;
using System.Windows.Input;
using Framework.Common.Model;
using Common.Entities;
using Common.Core;
using Common.Utilities.Helpers;
using Common.Services;
using Common.Utilities;
using ParkSetting.Common;
using System.Windows.Media;
using Framework.Controls;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;
using System.Net;
using System.Text;

namespace ParkSettingManage
{
    /// <summary>
    /// ModifyVillageNameWin.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyVillageNameWin : BaseWindow
    {

        private BaseVillage _model;
        private BaseCompany _Company;

        public ModifyVillageNameWin(BaseVillage model)
        {
            InitializeComponent();
            this.Loaded += ModifyVillageNameWin_Loaded;
            _model = model;
            this.txtname.Text = _model.VName;
            this.txtProxyNo.Text = _model.ProxyNo;
            this.txtcoord.Text = _model.Coordinate;

            // _Company stays null when no company is found, which makes the OK handler skip the
            // company update.
            var Cpdata = CompanyServices.QueryByParkingId(ShareData.
                Parkinfo.PKID);
            if (Cpdata != null)
            {
                _Company = Cpdata;
                this.txtCpName.Text = Cpdata.CPName;
            }
        }

        void ModifyVillageNameWin_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on Loaded rather than in the constructor, so the window is built before the
            // synchronous HTTP call; on false the panel keeps its XAML state.
            if (IsVillageCanUpload(_model.ProxyNo))
            {
                this.spProxy.IsEnabled = true;
                lbProxyNo.Text = "代理编码(已验证)";
                lbProxyNo.Foreground = Brushes.LightGreen;
                txtMsg.Visibility = Visibility.Visible;
            }
        }

        public bool IsVillageCanUpload(string ProxyNo)
        {
            // Any exception, whether from the request, the JSON parse or a null result, is logged
            // and becomes false.
            try
            {
                PlatformGetData sendData = new PlatformGetData();
                sendData.proxyNo = ProxyNo;
                // The body is form data with a single biz_content field whose value is the JSON of
                // the request object.
                string onePost = "biz_content=" + JsonHelper.GetJsonString(sendData);
                string url = string.Format("{0}/apiBaseVillage/whetherToExamine", ShareData.
                    Parkinfo.PlatformIP);
                string result = PostData(url, onePost);
                var platform = JsonHelper.GetJson<PlatformResultModel>(result);
                if (platform.subCode == "1000")
                {
                    return true;

                }
            }
            catch (System.Exception er)
            {
                ShareData.Loger.Error("下载信息异常" + er.Message + "\r\n");
            }


            return false;

        }

        public string PostData(string url, string data)
        {

            // Sends the string as UTF-8 form data and decodes the reply as UTF-8; errors are not
            // caught here but by the caller.
            WebClient client = new WebClient();
            client.Encoding = Encoding.UTF8;
            client.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
            byte[] postData = Encoding.UTF8.GetBytes(data);
            byte[] responseData = client.UploadData(url, "POST", postData);
            string srcString = Encoding.UTF8.GetString(responseData);
            return srcString;

        }

        private void btnclose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnok_Click(object sender, RoutedEventArgs e)
        {

            if (txtname.Text.IsEmpty())
            {
                MessageHelper.Show("小区名称不能为空", MessageType.Warning, 5);
                return;
            }

            // These edits land on the caller's object before saving, so they stay on it even if
            // Update fails; the proxy code is shown but not written back.
            _model.VName = txtname.Text;
            _model.Coordinate = txtcoord.Text;

            if (!VillageServices.Update(_model))
            {
                MessageHelper.Show("修改失败！", MessageType.Warning, 5);
                return;
            }
            // The company save result is not checked, so DialogResult is true once the community
            // update has succeeded.
            if (!this.txtCpName.Text.IsEmpty() && _Company != null)
            {
                _Company.CPName = this.txtCpName.Text;
                CompanyServices.Update(_Company);
            }

            this.DialogResult = true;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
