/*
 * Activates the program with a code bound to this machine's MAC address. The constructor shows the
 * MAC with its colons removed. OK passes that text and the trimmed code to ResetLock, which
 * decrypts and checks the code and writes an encrypted end date to the registry. On success the
 * dialog closes with true; otherwise the returned message is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Framework.Controls;
using Common.Utilities;
using ParkSetting.Common;
using Microsoft.Win32;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;
using System.Globalization;
using System.Management;
using System.Net.NetworkInformation;

namespace ParkSettingManage.Windows
{
	/// <summary>
	/// SoftUpdateWin.xaml 的交互逻辑
	/// </summary>
	public partial class SoftUpdateWin : BaseWindow
	{

		public SoftUpdateWin()
		{
			this.InitializeComponent();
			tbMacCode.Text = GetNetworkAdpaterID().Replace(":", "");
		}

		private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
		{
			this.tbCode.Focus();
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private string GetNetworkAdpaterID()
		{
			try
			{
				string strMac = "";
				ManagementClass manClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
				ManagementObjectCollection netWorkColl = manClass.GetInstances();
				foreach (ManagementObject netWork in netWorkColl)
					if ((bool)netWork["IPEnabled"])
					{
						// The loop stops at the first IP-enabled adapter, so at most one MAC is
						// returned; with none, the result is empty.
						strMac += netWork["MacAddress"].ToString() + " ";
						break;
					}
				netWorkColl = null;
				manClass = null;
				return strMac.Trim();
			}
			catch (Exception)
			{
				// Any WMI failure yields this fixed string instead of a MAC, and it is shown in
				// tbMacCode.
				return "uMnIk";
			}
		}

		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			string errorMsg;
			if (!ResetLock(tbMacCode.Text, tbCode.Text.Trim(), true, out errorMsg))
			{
				MessageHelper.Show(errorMsg);
			}
			else
			{
				MessageBox.Show("授权成功");
				this.DialogResult = true;
			}
		}



		/// <summary>
		/// 重置注册时间
		/// </summary>
		/// <param name="tempendTimestr">新的注册时间</param>
		/// <param name="errorMsg">错误信息</param>
		/// <returns>成功返回true，失败false</returns>
		public static bool ResetLock(string mac, string tempendTimestr, bool useDateEnable, out string errorMsg)
		{
			errorMsg = "无效的授权码";
			// 解密          
			string temptimestr = Security.DecryptDES(tempendTimestr, ShareData.Endkey);
			// The decrypted text must be exactly date@mac, e.g. 20170102@001A2B3C4D5E, and the mac
			// part must equal the displayed text exactly.
			string[] temptimestrArr = temptimestr.Split('@');
			if (temptimestrArr.Length == 2 && temptimestrArr[1] == mac)
			{
				try
				{
					// 格式：20170102
					DateTime newEndTime = DateTime.ParseExact(temptimestrArr[0], "yyyyMMdd", CultureInfo.CurrentCulture);
					string endtimestr = Security.EncryptDES(newEndTime.ToString("yyyy-MM-dd HH:mm:ss"), ShareData.Endkey);
					RegistryKey rk = Registry.LocalMachine;
					RegistryKey rsg = rk.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
					rsg.SetValue("ParkManRegTime", endtimestr);
					errorMsg = "授权成功";
					return true;
				}
				catch
				{
					errorMsg = "无效的授权码";
					return false;
				}
			}
			else
			{
				errorMsg = "无效的授权码";
				return false;
			}
		}

	}

}
