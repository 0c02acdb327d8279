/*
 * Runs the main window and changes a network adapter's DNS servers and on/off state. The window
 * sets a VpnViewModel as its data context, feeds it the typed password, and sends closing through
 * its CloseWindowCommand. NetworkSettings picks the active physical adapter when it is built and
 * records that adapter's DNS servers at that moment. SecureDNS puts in the DNS servers from
 * settings, and SetDefaultDNS puts back the recorded ones. Both persist an isDnsSet flag.
 * DisableAdapter saves the adapter name in settings so that EnableAdapter can turn the same
 * adapter back on later, even in another run.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Windows;
using System.Management;
using System.Windows.Controls;
using System.Net.Http;
using RestSharp;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Linq;
using System.Windows.Resources;
using Microsoft.Win32;
using VPN_Client_WPF.Properties;

namespace VPN_Client_WPF
{
    public partial class MainWindow : MahApps.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Lets the second Closing event through: the first one is cancelled and handed to the view
        /// model, which then closes the window again.
        /// </summary>
        private bool _closeRequested;

        public MainWindow()
        {
            InitializeComponent();
            // The event handlers below cast DataContext to VpnViewModel, so it must stay that
            // type.
            DataContext = new VpnViewModel();
        }

        /// <summary>
        /// PasswordBox.Password cannot be bound, so the password is handed on here.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((VpnViewModel)DataContext).UserPassword = passwordBox.Password;
        }

        /// <summary>
        /// The window's own close is put off once and handed to CloseWindowCommand, which warns
        /// about a tunnel still up and then closes the window.
        /// </summary>
        private void MetroWindow_Closing(object sender, CancelEventArgs e)
        {
            if (_closeRequested)
            {
                return;
            }
            // The flag is set before cancelling, so the close that CloseWindowCommand starts later
            // returns at once instead of being cancelled again.
            _closeRequested = true;
            e.Cancel = true;
            // BeginInvoke queues the command to run after this Closing handler has returned, not
            // inside it.
            Dispatcher.BeginInvoke(new Action(() => ((VpnViewModel)DataContext).CloseWindowCommand.Execute(null)));
        }
    }

    /// <summary>
    /// Wraps one adapter chosen when the object is built. All later DNS calls target that adapter's
    /// description, and the adapter commands target its name.
    /// </summary>
    public class NetworkSettings
    {
        bool _isDhcp;
        string _default_dns1 = "";
        string _default_dns2 = "";
        string _active_network = "" ;
        string _name_active_network = "";
        public NetworkSettings() 
        {

            // GetActiveNic may return empty then GetDNS will also return empty
            // the result will be setting default dns adapter to empty
            // _active_network only have value when active nic is a wifi or ethernet not a vpn
            GetActiveNic();

            // Gives null when no adapter has this description, when the adapter uses DHCP, or when
            // it has no DNS list. Each of these marks the adapter as DHCP, so SetDefaultDNS will
            // clear its list instead of writing addresses.
            string[] originalDNS = GetDNS(_active_network);

            if (originalDNS != null)
            {
                if (originalDNS.Length > 0)
                {
                    _default_dns1 = originalDNS[0];
                }
                if (originalDNS.Length > 1)
                {
                    _default_dns2 = originalDNS[1];
                }
            }
            else
            {
                _isDhcp = true;
            }
        }
        /// <summary>
        /// If several interfaces pass the filter, each one overwrites the last, so the last one
        /// enumerated is kept. If the network is unavailable or nothing matches, both fields keep
        /// their previous values.
        /// </summary>
        public void GetActiveNic()
        {

			if (NetworkInterface.GetIsNetworkAvailable())
			{
                foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel && n.Description.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) < 0 && n.Name.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) < 0 && !n.Description.Equals("Microsoft Loopback Adapter", StringComparison.OrdinalIgnoreCase))
                    {
                        _active_network = n.Description;
                        _name_active_network = n.Name;
                    }

                }

            }
		}


		/// <summary>
		/// Returns 1 as soon as any interface has exactly this name, whether it is up or not;
		/// otherwise returns 0.
		/// </summary>
		public int isEnabled(string nic)
		{
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (n.Name.CompareTo(nic) == 0)
                {
                    return 1;
                }
            }

            return 0;

		}
        /// <summary>
        /// ArgumentList passes each item as its own argument, so an adapter name with spaces needs
        /// no quotes. netsh is started but not waited for.
        /// </summary>
        public string[] DisableAdapter()
        {
            ProcessStartInfo si = new ProcessStartInfo("netsh");
            si.ArgumentList.Add("interface");
            si.ArgumentList.Add("set");
            si.ArgumentList.Add("interface");
            si.ArgumentList.Add(_name_active_network);
            si.ArgumentList.Add("disable");
            using Process p = new Process();
            p.StartInfo = si;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.Start();

            /* MAKE SETTINGS DEFAULT TO DISABLE NIC */

            Properties.Settings.Default.string_disabled_nic = _name_active_network;
            // The name is saved straight after netsh starts, so EnableAdapter can read it even
            // after a restart.
            Properties.Settings.Default.Save();

            return null;
        }

        public string[] EnableAdapter()
        {
            // The stored name is read and then cleared before netsh runs. A second call without a
            // new DisableAdapter passes an empty name.
            string nic = Properties.Settings.Default.string_disabled_nic;
            // Used only for the console line below; the process gets its arguments through
            // ArgumentList.
            string commands = "interface set interface \"" + nic + "\" enable";
            Properties.Settings.Default.string_disabled_nic = "";
            Properties.Settings.Default.Save();


            Console.WriteLine("netsh " + commands);
            ProcessStartInfo si = new ProcessStartInfo("netsh");
            si.ArgumentList.Add("interface");
            si.ArgumentList.Add("set");
            si.ArgumentList.Add("interface");
            si.ArgumentList.Add(nic ?? "");
            si.ArgumentList.Add("enable");
            using Process p = new Process();
            p.StartInfo = si;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.Start();
            return null;
        }
        public string[] GetDNS(string desc)
		{
			ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
			//get all instances
			ManagementObjectCollection managementObjectCollection = mc.GetInstances();
			foreach (ManagementObject managementObject in managementObjectCollection)
			{
				if ((string)managementObject["Description"] == desc)
				{
					if ((bool)managementObject["DHCPEnabled"])
					{
						//requesting dns from dhcp device is failed
						return null;
					}
					else
					{
						// Returns the adapter's static DNS list, in WMI order, unchanged.
						return (string[])managementObject["DNSServerSearchOrder"];
					}
				}
			}

			return null;
		}
		
        /// <summary>
        /// "0" for dns1 is the marker for clearing the list. It works only on the first IP-enabled
        /// adapter with this description, and the break stops after one call.
        /// </summary>
        public void SetDNS(string desc, string dns1 = "0", string dns2 = "0")
        {
            string newDNS = dns1 + "," + dns2;
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection managementObjectCollection = mc.GetInstances();
            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                if ((bool)managementObject["IPEnabled"] && (string)managementObject["Description"] == desc)
                {
                    ManagementBaseObject newDNSInWMI = managementObject.GetMethodParameters("SetDNSServerSearchOrder");

                    if (dns1 == "0")
                    {
                        newDNSInWMI["DNSServerSearchOrder"] = null;
                    }
                    else
                    {
                        // An adapter with a single DNS server leaves dns2 empty; the empty
                        // entry is dropped so WMI accepts the list.
                        newDNSInWMI["DNSServerSearchOrder"] = newDNS.Split(',', StringSplitOptions.RemoveEmptyEntries);
                    }

                    managementObject.InvokeMethod("SetDNSServerSearchOrder", newDNSInWMI, null);
                    break;
                }
            }
        }

        /// <summary>
        /// The flag is reset and saved before the DNS is changed.
        /// </summary>
        public void SetDefaultDNS()
        {
            Settings.Default.isDnsSet = 0;
            Settings.Default.Save();

            if (_isDhcp)
            {
                SetDNS(_active_network, "0", "0");
            }
            else
            {
                SetDNS(_active_network, _default_dns1, _default_dns2);
            }
        }
        public void SecureDNS()
        {
            // Applies the two forced DNS entries from settings; an empty dns2 gives a one-server
            // list.
            SetDNS(_active_network, Properties.Settings.Default.settings_force_dns1, Properties.Settings.Default.settings_force_dns2);

            Settings.Default.isDnsSet = 1;
            Settings.Default.Save();
        }

    }

}
