/*
 * Exposes nine Settings.Default values as properties under names of their own, reading and writing
 * them straight through with nothing held here. Settings.Default is one shared instance, so every
 * ModelSettings object sees the same values.
 */
using VPN_Client_WPF.Properties;

namespace VPN_Client_WPF
{
    /// <summary>
    /// The user's connection choices, kept in Properties.Settings. Every set is saved at once, so
    /// LaunchOpenVpn and the kill switch read what the user chose.
    /// </summary>
    class ModelSettings
    {
        /// <summary>
        /// This is a separate int from UDP_Setting and defaults to 0, while UDP defaults to 1.
        /// Setting one does not clear the other.
        /// </summary>
        public int TCP_Setting
        {
            // Save writes out every user-scoped setting, not only this one. Any change made
            // directly on Settings.Default and not yet saved is written here too, and the same
            // holds for each setter below.
            set { Settings.Default.settings_tcp = value; Settings.Default.Save(); }
            get { return Settings.Default.settings_tcp; }
        }
        public int UDP_Setting
        {
            set { Settings.Default.settings_udp = value; Settings.Default.Save(); }
            get { return Settings.Default.settings_udp; }
        }
        public int DPI_Setting
        {
            set { Settings.Default.settings_dpi = value; Settings.Default.Save(); }
            get { return Settings.Default.settings_dpi; }
        }
        public int Custom_Commands
        {
            set { Settings.Default.settings_use_custom_config = value; Settings.Default.Save(); }
            get { return Settings.Default.settings_use_custom_config; }
        }
        public string Custom_Config
        {
            set { Settings.Default.settings_custom_config = value; Settings.Default.Save(); }
            get { return Settings.Default.settings_custom_config; }
        }
        /// <summary>
        /// DPI_Stunnel and DPI_Obfsproxy are stored as ints of their own, each defaulting to 0,
        /// apart from DPI_Setting.
        /// </summary>
        public int DPI_Stunnel
        {
            set { Settings.Default.settings_dpi_stunnel = value; Settings.Default.Save(); }
            get { return Settings.Default.settings_dpi_stunnel; }
        }
        public int DPI_Obfsproxy
        {
            set { Settings.Default.settings_dpi_obfsproxy = value; Settings.Default.Save(); }
            get { return Settings.Default.settings_dpi_obfsproxy; }
        }
        public int DNS_Setting
        {
            set { Settings.Default.settings_dns = value; Settings.Default.Save(); }
            get { return Settings.Default.settings_dns; }
        }
        public int Kill_Switch
        {
            set { Settings.Default.settings_killswitch = value; Settings.Default.Save(); }
            get { return Settings.Default.settings_killswitch; }
        }
    }
}
