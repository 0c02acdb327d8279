/*
 * Starts an AutoUpdater.NET update check against the URL stored in the application's resources,
 * passing the executing assembly; any exception is shown in a message box.
 */
using AutoUpdaterDotNET;
using System;
using System.Reflection;
using System.Windows;

namespace VPN_Client_WPF.Sources.Utility
{
    static class UpdateUtility
    {
        private static string updateUrl = VPN_Client_WPF.Properties.Resources.URL_UPDATE;

        public static void CheckForUpdate()
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                AutoUpdater.Start(updateUrl, assembly);
            }
            catch (Exception e)
            {
                MessageBox.Show("Error: " + e.Message);
            }
        }

    }
}
