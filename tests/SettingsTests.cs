/*
 * Sets each ViewModelSettings property by name through reflection, rereads the stored settings and
 * checks that the value reached the named setting. It then puts the old value back.
 */
using System.Reflection;
using VPN_Client_WPF.Properties;
using Xunit;

namespace VPN_Client_WPF.Tests
{
    public class SettingsTests
    {
        [Theory]
        [InlineData("isTCP", "settings_tcp")]
        [InlineData("isUDP", "settings_udp")]
        [InlineData("isDPI", "settings_dpi")]
        [InlineData("isCustomCommands", "settings_use_custom_config")]
        [InlineData("CustomConfig", "settings_custom_config")]
        [InlineData("isStunnel", "settings_dpi_stunnel")]
        [InlineData("isObfsproxy", "settings_dpi_obfsproxy")]
        [InlineData("isDNS", "settings_dns")]
        [InlineData("isKill", "settings_killswitch")]
        public void SettingsWindowChoiceIsSavedForTheNextLaunch(string choice, string setting)
        {
            ViewModelSettings settings = new ViewModelSettings();
            PropertyInfo property = typeof(ViewModelSettings).GetProperty(choice);
            object old = property.GetValue(settings);
            // Int values flip through 1 - old, so 0 becomes 1 and 1 becomes 0; the result never
            // equals the old value. Any other property type gets a fixed config text.
            object chosen = property.PropertyType == typeof(int) ? 1 - (int)old : "verb 4\nmute 10";
            try
            {
                property.SetValue(settings, chosen);

                // Reload drops the in-memory values and reads the saved ones back, so the
                // assertion passes only if the setter also saved.
                Settings.Default.Reload();

                Assert.Equal(chosen, Settings.Default[setting]);
            }
            finally
            {
                // This restores the user's own value even when the assertion fails.
                property.SetValue(settings, old);
            }
        }
    }
}
