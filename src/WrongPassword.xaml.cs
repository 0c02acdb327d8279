/*
 * Shows an error or warning text in a window with one button, whose layout and action depend on a
 * mode flag. With flag 1 the window becomes a killswitch prompt whose button calls
 * NetworkSettings.EnableAdapter before closing. Flag 2 and the second constructor give a
 * fixed-height notice that the connection is still active, and any other flag sizes the window to
 * the message. Once the window has loaded, focus moves to its first focusable element.
 */
using System.Runtime;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VPN_Client_WPF.Sources.Utility;

namespace VPN_Client_WPF
{
    /// <summary>
    /// Логика взаимодействия для WrongPassword.xaml
    /// </summary>
    public partial class WrongPassword : MahApps.Metro.Controls.MetroWindow
    {
        private int _flag;
        public WrongPassword(string error, int flag)
        {
            _flag = flag;
            InitializeComponent();
            txtBox_error.Text = error;
            this.Focus();
            if (_flag == 1)
            {
                Button1.Content = "Enable";
                this.Title = "Killswitch Leak Protection";
            }
            else if (_flag == 2)
            {
                Button1.Content = "OK";
                this.Title = "VPN Connection still Active";
                this.Height = 150.1;
                txtBox_error.Height = 40;
            }
            else
            {
                Button1.Content = "OK";
                // Height grows by half a unit per character using integer division: a
                // 101-character message gives 150.108 + 50 = 200.108.
                this.Height = 150.108 + error.Length / 2;
            }
            this.Loaded += (sender, e) =>
            {
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            };
        }
        /// <summary>
        /// Leaves _flag at its default of zero, so the button only closes the window.
        /// </summary>
        public WrongPassword(string error_string, string button_string)
        {
            InitializeComponent();
            txtBox_error.Text = error_string;
            Button1.Content = "OK";
            this.Title = "VPN Connection still Active";
            this.Height = 150.1;
            txtBox_error.Height = 40;
            this.Loaded += (sender, e) =>
            {
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            };
        }



        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (_flag == 1)
            {
                NetworkSettings adapter_settings = new NetworkSettings();
                adapter_settings.EnableAdapter();
            }
            this.Close();
        }

    }
}
