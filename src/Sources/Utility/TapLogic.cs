/*
 * Finds, installs, enables and renames a TAP-Windows network adapter by combining WMI queries on
 * Win32_NetworkAdapter with external processes (netsh and a bundled installer). Adapters are
 * matched by a substring of their Manufacturer property. The installed adapter is identified by
 * comparing NetConnectionID lists taken before and after the installer runs. Each process call
 * waits for the process to exit and treats exit code zero as success. Exceptions are caught in the
 * method where they arise and reported in a message box or on the console, so callers see only a
 * bool or nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows;


namespace VPN_Client_WPF.Sources.Utility
{
    internal class TapLogic
    {
        /// <summary>
        /// Relative path to the installer executable, which is started directly because
        /// UseShellExecute is off.
        /// </summary>
        private string tapInstallerPath = "include/tap.exe";
        /// <summary>
        /// Target name for the adapter the installer adds; RenameTapAdapter passes it to netsh as
        /// newname.
        /// </summary>
        private string tapAdapterNewName = "LorlaVikTap";
        /// <summary>
        /// Spliced between % wildcards in the WMI LIKE clause, so any adapter whose Manufacturer
        /// contains this text matches.
        /// </summary>
        private string tapManufactureName = "TAP-Windows";

        /// <summary>
        /// Visits every adapter whose manufacturer matches and asks netsh to enable each one that
        /// does not report NetEnabled as true; adapters that are already enabled are only logged.
        /// </summary>
        public void EnsureTapAdapterEnabled()
        {
            try
            {
                // Use WMI query to find the TAP adapter
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter WHERE Manufacturer LIKE '%" + tapManufactureName + "%'");
                foreach (ManagementObject adapter in searcher.Get())
                {
                    // A hidden or disconnected adapter reports no status; it is taken as
                    // disabled so the loop goes on. Any other exception ends the loop.
                    bool isEnabled = adapter["NetEnabled"] as bool? ?? false;
                    // NetConnectionID is the name netsh uses for the interface; it can be null for
                    // an adapter without a connection, and it is passed on unchanged.
                    string name = adapter["NetConnectionID"] as string;

                    Console.WriteLine($"TAP adapter found: {name}. Enabled: {isEnabled}");

                    // If the adapter is found and is not enabled, enable it
                    if (!isEnabled)
                    {
                        Console.WriteLine("TAP adapter is disabled. Enabling it...");
                        // Runs synchronously, so adapters are enabled one after another; a failure
                        // is handled inside EnableNetworkAdapter and does not stop the loop.
                        EnableNetworkAdapter(name);
                    }
                    else
                    {
                        Console.WriteLine("TAP adapter is already enabled.");
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception during TAP adapter check: " + ex.Message);
            }
        }
        /// <summary>
        /// Enables one interface through netsh by its connection name. A nonzero exit code is
        /// logged with netsh's error text, and an exception from starting the process is shown in a
        /// message box. Nothing is returned, so the caller cannot tell the outcome.
        /// </summary>
        private void EnableNetworkAdapter(string adapterName)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = "netsh",
                    Arguments = $"interface set interface name=\"{adapterName}\" admin=enabled",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };

                using Process process = new Process { StartInfo = psi };
                process.Start();
                // Both redirected streams are read to the end before WaitForExit, so the call
                // returns only after netsh has closed its output.
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();

                if (process.ExitCode == 0)
                {
                    Console.WriteLine("TAP adapter enabled successfully.");
                }
                else
                {
                    Console.WriteLine("Error enabling TAP adapter: " + error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception during enabling TAP adapter: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true as soon as one adapter with a matching manufacturer has a non-empty
        /// NetConnectionID; matching adapters without a connection name do not count. After an
        /// exception it shows a message box, then falls through to the not-found log and returns
        /// false.
        /// </summary>
        public bool IsTapDevicePresent()
        {
            // Use WMI to check for TAP device
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter WHERE Manufacturer LIKE '%" + tapManufactureName + "%'");
                foreach (ManagementObject adapter in searcher.Get())
                {
                    string name = adapter["NetConnectionID"] as string;
                    string description = adapter["Description"] as string;

                    // Check the adapter name or description for the TAP device
                    if (!string.IsNullOrEmpty(name))
                    {
                        Console.WriteLine("Found TAP device: " + name + " - " + description);
                        return true; // TAP device found
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception during TAP device detection: " + ex.Message);
            }

            Console.WriteLine("TAP-Windows device not found.");
            return false; // TAP device not found
        }

        /// <summary>
        /// Installs the driver and renames the adapter it adds. The new adapter is the first name
        /// present after installation but not before: for example, before {Ethernet, Wi-Fi} and
        /// after {Ethernet, Wi-Fi, Ethernet 2} yields Ethernet 2. If several appear, only that
        /// first one is renamed; if none appears, it returns false without renaming.
        /// </summary>
        public bool InstallAndRenameTapDriver()
        {
            // Get the list of existing adapters before installation
            var initialAdapters = GetNetworkAdapterNames();

            // Install TAP driver
            if (!InstallTapDriver())
                return false;

            // Identify the new adapter by comparing the lists
            var newAdapterName = GetNetworkAdapterNames().Except(initialAdapters).FirstOrDefault();

            if (newAdapterName != null)
            {
                // Rename the newly installed adapter
                Console.WriteLine($"Identified new TAP adapter: {newAdapterName}");
                return RenameTapAdapter(newAdapterName);
            }
            else
            {
                Console.WriteLine("No new TAP adapter found.");
                return false;
            }
        }

        /// <summary>
        /// Runs the installer with no arguments and waits for it to finish; success means exit code
        /// zero. Standard output is logged on every run, and the error stream only on failure.
        /// </summary>
        private bool InstallTapDriver()
        {
            try
            {
                // Install TAP driver
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = tapInstallerPath,
                    Arguments = "",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };

                using Process process = new Process { StartInfo = psi };
                process.Start();
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();

                // Log the output for debugging
                Console.WriteLine("Tap installer output:");
                Console.WriteLine(output);

                if (process.ExitCode != 0)
                {
                    Console.WriteLine("Error installing TAP driver: " + error);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception during TAP driver installation: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Renames to tapAdapterNewName.
        /// </summary>
        private bool RenameTapAdapter(string currentName)
        {
            try
            {
                // netsh finds the interface by its current connection name, and the result is
                // judged by the exit code alone.
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = "netsh",
                    Arguments = $"interface set interface name=\"{currentName}\" newname=\"{tapAdapterNewName}\"",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };

                using Process process = new Process { StartInfo = psi };
                process.Start();
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();

                if (process.ExitCode == 0)
                {
                    Console.WriteLine("Adapter renamed successfully to " + tapAdapterNewName + ".");
                    return true;
                }
                else
                {
                    Console.WriteLine("Error renaming adapter: " + error);
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception during adapter renaming: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Collects the NetConnectionID of every adapter that has a non-empty one. On a WMI failure
        /// it shows a message box and returns whatever was collected before the error, possibly an
        /// empty list, instead of throwing.
        /// </summary>
        private List<string> GetNetworkAdapterNames()
        {
            List<string> adapters = new List<string>();

            try
            {
                // Use WMI query to find all network adapters
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter WHERE NetConnectionID IS NOT NULL");
                foreach (ManagementObject adapter in searcher.Get())
                {
                    string name = adapter["NetConnectionID"] as string;
                    if (!string.IsNullOrEmpty(name))
                    {
                        adapters.Add(name);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception during network adapter query: " + ex.Message);
            }

            return adapters;
        }
    }
}
