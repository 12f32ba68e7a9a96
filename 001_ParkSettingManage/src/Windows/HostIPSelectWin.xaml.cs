/*
 * Lets the user pick a host that answers ping on the local subnets. The constructor binds the list
 * box to ipList and starts a ping sweep, and each successful reply adds an entry. Save copies the
 * selected entry's IP into CurrIP and closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Framework.Controls;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;
using System.Net.NetworkInformation;
using System.Net;

namespace ParkSettingManage.Windows
{
	/// <summary>
	/// 选择IP窗口
	/// </summary>
	public partial class HostIPSelectWin : BaseWindow
	{
		/// <summary>
		/// Set only when Save succeeds; read it after the dialog returns true.
		/// </summary>
		public string CurrIP;

		private ObservableCollection<CameraHost> ipList = new ObservableCollection<CameraHost>();

		public HostIPSelectWin()
		{
			InitializeComponent();
			lbIPs.ItemsSource = ipList;
			GetIP();
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			if (lbIPs.SelectedItem == null)//未选择摄像头
			{
				MessageHelper.Show("未选中任何主机");
				return;
			}
			string ip = (lbIPs.SelectedItem as CameraHost).IP;
			CurrIP = ip;
			this.DialogResult = true;
		}

		public void GetIP()
		{
			IPAddress[] localAddrs = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
			foreach (IPAddress addr in localAddrs)
			{
				string ip = addr.ToString();
				if (ip.LastIndexOf('.') > 0)
				{
					string gz_ip = ip.Remove(ip.LastIndexOf('.'));
					for (int i = 1; i <= 255; i++)
					{
						Ping ping = new Ping();
						ping.PingCompleted += _myPing_PingCompleted;
						string IP = gz_ip + "." + i;
						ping.SendAsync(IP, 1000, null);
					}
				}
			}
		}
		private void _myPing_PingCompleted(object sender, PingCompletedEventArgs e)
		{
			if (e.Error == null && e.Reply != null && e.Reply.Status == IPStatus.Success)
			{
				// Several local addresses can lead to the same reply, so only one entry per IP is
				// kept.
				if (ipList.Find(i => i.IP == e.Reply.Address.ToString()) == null)
				{
					CameraHost c = new CameraHost();
					c.IP = e.Reply.Address.ToString();
					ipList.Add(c);
				}
			}
		}
	}

	/// <summary>
	/// IP
	/// </summary>
	public class CameraHost
	{
		public string IP { get; set; }
		public string HostName { get; set; }
	}
}
