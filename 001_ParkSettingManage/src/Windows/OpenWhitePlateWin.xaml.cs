/*
 * Asks for a password. If it matches either of two fixed values, the checkbox state is stored
 * under OpenWhitePlate/OpenWhitePlateWin in isolated storage and the dialog closes with
 * DialogResult true; any other entry only shows a message.
 */
using System.Windows;
using System.Windows.Controls;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;
namespace ParkSettingManage.Windows
{
	/// <summary>
	/// OpenWhitePlateWin.xaml 的交互逻辑
	/// </summary>
	public partial class OpenWhitePlateWin : Window
	{
		public OpenWhitePlateWin()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// 确认窗口
		/// </summary>
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			if (pwd.Password == "<password-1>" || pwd.Password == "<password-2>")
			{
				MessageHelper.Show("设置成功");
				Framework.Utils.IsolatedStorageHelper.WriteBool("OpenWhitePlate", "OpenWhitePlateWin", chkisOpen.IsChecked.Value);
				this.DialogResult = true;
			}
			else
			{
				MessageHelper.Show("无法开启");
			}
		}
	}
}
