using System.Windows;
using VPN_Client_WPF.Properties;
using VPN_Client_WPF.Sources.Utility;

namespace VPN_Client_WPF
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            TapLogic tap = new TapLogic();
            if (!tap.IsTapDevicePresent())
            {
                tap.InstallAndRenameTapDriver();
            }
            tap.EnsureTapAdapterEnabled();

            UpdateUtility.CheckForUpdate();

            // The kill switch of an earlier run left this adapter disabled; the prompt's Enable
            // button turns it back on.
            if (Settings.Default.string_disabled_nic != "")
            {
                WrongPassword prompt = new WrongPassword("Kill Switch disabled the network device named \"" + Settings.Default.string_disabled_nic + "\" to keep your real IP hidden. Press Enable to turn your internet connection back on.", 1);
                prompt.Show();
            }

            // Set explicitly: the prompt above was the first window made, so it would otherwise
            // be taken as the main window.
            MainWindow = new MainWindow();
            MainWindow.Show();
        }
    }
}
