using VPN_Client_WPF.Properties;
using Xunit;

namespace VPN_Client_WPF.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsWindowChoicesAreSavedForTheNextLaunch()
        {
            ViewModelSettings settings = new ViewModelSettings();
            int tcp = settings.isTCP;
            int kill = settings.isKill;
            string custom = settings.CustomConfig;
            try
            {
                settings.isTCP = 1;
                settings.isKill = 1;
                settings.CustomConfig = "verb 4\nmute 10";

                Settings.Default.Reload();

                Assert.Equal(1, Settings.Default.settings_tcp);
                Assert.Equal(1, Settings.Default.settings_killswitch);
                Assert.Equal("verb 4\nmute 10", Settings.Default.settings_custom_config);
            }
            finally
            {
                settings.isTCP = tcp;
                settings.isKill = kill;
                settings.CustomConfig = custom;
            }
        }
    }
}
