/*
 * Generates a run of parking spaces named prefix plus number for the current park. Changing the
 * prefix, count or start-number box calls LoadCarbit, which previews the names in txtRemark. The
 * OK handler validates the same inputs and asks for confirmation. It then adds each space through
 * ParkGrantServices, collecting per-space failures instead of stopping. For example, prefix A,
 * start 10 and count 3 produce A10, A11 and A12.
 */
using Common.Entities;
using Common.Services.Park;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// BatchAddCarbitWin.xaml 的交互逻辑
    /// </summary>
    public partial class BatchAddCarbitWin : BaseWindow
    {
        public BatchAddCarbitWin()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnok_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtCarbitprefix.Text.IsEmpty())
            {
                MessageHelper.Show("请输入前缀", MessageType.Error);
                return;
            }

            // Both numbers must be above zero; otherwise an error is shown and nothing is added.
            int carbitNum = this.txtCarbitNum.Text.ToInt();
            string carbitprefix = this.txtCarbitprefix.Text;
            if (carbitNum <= 0)
            {
                MessageHelper.Show("请输入车位数量", MessageType.Error);
                return;
            }
            int startCarbitNum = this.txtStartCarbitNum.Text.ToInt();
            if (startCarbitNum <= 0)
            {
                MessageHelper.Show("请输入起始车位数量", MessageType.Error);
                return;
            }

            if (MessageBox.Show("确定要按该规则生成车位么", "提示", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // Disabled while adding so the dialog cannot be triggered again mid-run. It is
            // re-enabled only when some adds failed.
            this.IsEnabled = false;
            string errMsg = "";
            // Covers start through start+count-1, so start 10 and count 3 give 10, 11 and 12.
            for (int i = startCarbitNum; i < startCarbitNum + carbitNum; i++)
            {
                ParkCarBit model = new ParkCarBit();
                model.CarBitNo = carbitprefix + i.ToString();
                model.PKID = ShareData.Parkinfo.PKID;

                string err = "";

                // A failure appends the space name and error in brackets and moves on, so one bad
                // space does not stop the rest.
                if (ParkGrantServices.AddParkCarBit(model, ref err) == false)
                {
                    errMsg += "[" + model.CarBitNo + "添加失败:" + err + "]";
                    continue;
                }
            }

            // If any add failed, the dialog stays open and shows the combined list of failures.
            if (errMsg.IsEmpty() == false)
            {
                MessageHelper.Show(errMsg, Framework.Utils.Enums.MessageType.Error);
                this.IsEnabled = true;
                return;
            }

            MessageHelper.Show("添加成功", Framework.Utils.Enums.MessageType.Error);
            this.DialogResult = true;
        }

        private void txtCarbitprefix_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoadCarbit();
        }

        private void txtCarbitNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoadCarbit();
        }

        /// <summary>
        /// Builds the preview. It returns silently and keeps the previous preview whenever the
        /// prefix is empty or either number is not above zero.
        /// </summary>
        void LoadCarbit()
        {
            if (this.txtCarbitprefix.Text.IsEmpty())
            {
                return;
            }
            int startCarbitNum = this.txtStartCarbitNum.Text.ToInt();
            if (startCarbitNum <= 0)
            {
                return;
            }

            int carbitNum = this.txtCarbitNum.Text.ToInt();
            if (carbitNum <= 0)
            {
                return;
            }

            string carbitprefix = this.txtCarbitprefix.Text;
            // The preview is capped at 50 names. With count 120 and start 1, it shows prefix1
            // through prefix50 followed by "...".
            int showCarbit = carbitNum;
            if (carbitNum > 50)
            {
                showCarbit = 50;
            }
            string showInfo = "";
            for (int i = startCarbitNum; i < startCarbitNum + showCarbit; i++)
            {
                if (showInfo.IsEmpty() == false)
                {
                    showInfo += "," + carbitprefix + i.ToString();
                }
                else
                {
                    showInfo = carbitprefix + i.ToString();
                }
            }

            this.txtRemark.Text = showInfo;

            if (carbitNum > 50)
            {
                this.txtRemark.Text = showInfo + "...";
            }
        }

        /// <summary>
        /// The start number also feeds the preview, so editing it refreshes the list too.
        /// </summary>
        private void txtStartCarbitNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoadCarbit();
        }
    }
}
