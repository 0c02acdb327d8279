/*
 * Builds the window from its XAML, then binds it to a new ViewModelSettings.
 */
namespace VPN_Client_WPF
{
    public partial class SettingsWindow : MahApps.Metro.Controls.MetroWindow
    {
        public SettingsWindow()
        {
            InitializeComponent();
            DataContext = new ViewModelSettings();
        }
    }
}
