// Stand-in for AutoUpdater.NET, which NuGet does not serve here: only the two Start calls the
// client makes. It downloads the XML manifest (<item><version>..</version><url>..</url></item>),
// compares its version with the assembly's and, when the manifest's is newer, offers to open the
// download url.
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        public static void Start(string url)
        {
            Start(url, Assembly.GetEntryAssembly());
        }

        public static void Start(string url, Assembly assembly)
        {
            try
            {
                string manifest;
                using (HttpClient client = new HttpClient())
                {
                    manifest = client.GetStringAsync(url).GetAwaiter().GetResult();
                }
                XElement item = XDocument.Parse(manifest).Root;
                Version latest = new Version(item.Element("version").Value.Trim());
                Version installed = assembly.GetName().Version;
                if (latest <= installed)
                {
                    MessageBox.Show("You are using the latest version (" + installed + ").", "No update available");
                    return;
                }
                string question = "Version " + latest + " is available; you are using version " + installed + ".\nDo you want to download it now?";
                if (MessageBox.Show(question, "Update available", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    Process.Start(new ProcessStartInfo { FileName = item.Element("url").Value.Trim(), UseShellExecute = true });
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("The update check failed: " + e.Message, "Update check");
            }
        }
    }
}
