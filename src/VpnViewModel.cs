/*
 * Presents a VpnModel to WPF bindings as text, flag and state properties, plus commands for login,
 * launch, settings, help, log toggling and closing. The constructor subscribes four handlers to
 * the model's PropertyChanged. They turn model notifications named "OpenOut", "ConnectChanged",
 * "ErrorEvent", "BringToFront" and "SendToBack" into notifications of their own, error dialogs or
 * pending window requests. Those requests sit in 0/1 integer flags until the binding rereads
 * ConnectButton, whose getter minimizes or restores the main window and clears the flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using VPN_Client_WPF.Properties;

namespace VPN_Client_WPF
{
    class VpnViewModel : INotifyPropertyChanged
    {

        public VpnViewModel()
        {
            _model = new VpnModel();
            // Every handler receives every model notification and ignores all names except its
            // own, so the order of subscription has no effect on the result.
            _model.PropertyChanged += handle_OpenOutput;
            _model.PropertyChanged += handle_ConnectChanged;
            _model.PropertyChanged += handle_ErrorHandling;
            _model.PropertyChanged += handle_BringToFront;
            // Fetched only now that the handlers above are subscribed, so a failure can show its
            // error dialog.
            _model.ApiFetchServers();
        }
        private VpnModel _model;
        /// <summary>
        /// Used as booleans (1 = pending), set by the model handlers and cleared inside the
        /// ConnectButton getter.
        /// </summary>
        private int _justDisconnected=0;
        private int _bringToFront=0;
        private int _sendToBack = 0;

        /// <summary>
        /// Indexed by GetOverallState (0 to 4), so states 0 (logged out) and 1 (logged in) both
        /// show "Connect".
        /// </summary>
        string[] connect_button_state = new string[5]
        {
            "Connect",
            "Connect",
            "Connecting...",
            "Disconnect",
            "Enable Internet"
        };
        /// <summary>
        /// Built once when the view model is created, so later changes to the resources are not
        /// reflected.
        /// </summary>
        private String _productName = Resources.STRING_PRODUCT_NAME+" "+Resources.CLIENT_VERSION;
        public void handle_OpenOutput(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OpenOut")
            {
                RaisePropertyChanged("LogDisplay");
            }
        }
        public void handle_BringToFront(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BringToFront")
            {
                // Only records the request; the window changes the next time ConnectButton is
                // read.
                _bringToFront = 1;
            }
            else if (e.PropertyName == "SendToBack")
            {
                _sendToBack = 1;
            }
        }
        public void handle_ErrorHandling(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ErrorEvent")
            {
                // Show does not block, so when the model's Close is 1 the main window closes right
                // after the error window appears, and the error window stays open.
                Window wind=Application.Current.MainWindow;
                WrongPassword wp=new WrongPassword(this.ErrorMessage, 0);
                wp.Show();
                wp.Focus();
                if (_model.Close==1)
                {
                    wind.Close();
                }
            }
        }
        public void handle_ConnectChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ConnectChanged")
            {
                if (_model.IsConnected == 0)
                {
                    // Only a disconnect is recorded; ConnectButton uses this with a pending
                    // bring-to-front request to restore the window.
                    _justDisconnected = 1;
                }
                // Raising ConnectButton makes the binding reread it, and that read is what runs
                // the pending minimize or restore.
                RaisePropertyChanged("ConnectButton");
                RaisePropertyChanged("EnabledCombobox");
            }
        }
        public VpnModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
            }
        }
        public bool EnebleLogin
        {
            get
            {
                // IsLogged 0 gives true (login fields enabled), and any nonzero value gives false.
                return !Convert.ToBoolean(_model.IsLogged);
            }
        }
        public String ErrorMessage
        {
            get
            {
                return _model.ErrorMessage;
            }
        }
        public int GetOverallState
        {
            get
            {
                // Checked in priority order, so IsKillSwitch=1 with IsConnected=1 yields 4
                // ("Enable Internet") rather than 3.
                if (_model.IsKillSwitch==1)
                {
                    return 4;
                }
                else if (_model.IsConnected==1)
                {
                    return 3;
                }
                else if (_model.IsLaunched==1)
                {
                    return 2;
                }
                else if (_model.IsLogged==1)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        public String LoginButtonText
        {
            get
            {
                if (_model.IsLogged==1)
                {
                    return "Logout";
                }
                else
                {
                    return "Login";
                }
            }
        }
        public String EnabledCombobox
        {
            get
            {
               // Returned as text for the binding; any IsConnected value other than 1 gives
               // "true".
               if (_model.IsConnected==1)
               {
                    return "false";
               }
               else 
               {
                    return "true";
               }
            }
        }

        public String ConnectButton
        {
            get 
            {
                // While no main window exists, no window actions run and only the state text is
                // returned.
                if (System.Windows.Application.Current.MainWindow!=null)
                {
                    // Every read of the button text also asks the binding to refresh the server
                    // flag overlay.
                    this.RaisePropertyChanged("OverlayFlag");
                    if (_model.IsConnected==1)
                    {
                        // Minimizes once per SendToBack request and only while connected;
                        // resetting the flag keeps later reads from minimizing again.
                        if (_sendToBack==1)
                        {
                            Application.Current.MainWindow.WindowState = WindowState.Minimized;
                            _sendToBack=0;
                        }
                        
                    }
                    else
                    {
                        // Restores only when a disconnect and a BringToFront request are both
                        // pending. _justDisconnected is cleared on every read while not connected,
                        // but _bringToFront stays set until it is used.
                        if (_justDisconnected==1 && _bringToFront==1)
                        {
                            _bringToFront = 0;
                            Application.Current.MainWindow.Activate();
                            Application.Current.MainWindow.WindowState = WindowState.Normal;
                        }
                        _justDisconnected = 0;
                    }
                }

                return connect_button_state[this.GetOverallState]; 
            }
        }

        public String ProductName
        {
            get { return _productName; }
        }

        public String UserName
        {
            get
            {
                return _model.UserName;
            }
            set
            {
                if (this._model.UserName != value)
                {
                    _model.UserName = value;
                    this.RaisePropertyChanged("UserName");
                }
            }
        }

        public string OverlayFlag
        {
            get
            {
                if (_model.IsConnected==1)
                {
                    // While connected, the overlay shows the Flag of the model's selected server;
                    // otherwise it shows an empty string.
                    return _model.SelectedServer.Flag;
                }
                return "";
            }
        }

        public List<ServerInfo> ServerList
        {
            get
            {
                return this._model.ServerList;
            }
        }

        public ServerInfo SelectedServer
        {
            get
            {
                return this._model.SelectedServer;

            }
            set
            {
                if (this._model.SelectedServer != value)
                {
                    // Any real change of server stops the running OpenVPN process first, so
                    // switching servers ends the current connection.
                    _model.KillOpenVpn();
                    this._model.SelectedServer = value;
                    // A restricted server stays selected, and the pricing page opens in the
                    // default browser through the shell.
                    if (_model.SelectedServer.isServerRestricted())
                    {
                        Process.Start(new ProcessStartInfo { FileName = "https://www.provider.example/#pricing-table", UseShellExecute = true });
                    }
                    this.RaisePropertyChanged("SelectedServer");
                }
            }
        }

        public String UserPassword
        {
            get
            {
                return _model.UserPassword;
            }
            set
            {
                if (_model.UserPassword != value)
                {
                    _model.UserPassword = value;
                    this.RaisePropertyChanged("UserPassword");
                }
            }
        }

        public String LogDisplay
        {
            get
            {
                return _model.LogDisplay;
            }
        }

        public int IsLogged
        {
            get
            {
                return _model.IsLogged;
            }
        }


        public int IsConnected
        {
            get
            {
                return _model.IsConnected;
            }
        }

        public int IsLaunched
        {
            get
            {
                return _model.IsLaunched;
            }
        }

        void LaunchOpenExecute()
        {
            this._model.LaunchOpenVpn();
            // The button text and the log are reread after launching, because LaunchOpenVpn raises
            // no view-model notification here.
            this.RaisePropertyChanged("ConnectButton");
            this.RaisePropertyChanged("LogDisplay");
        }


        public void SettingsExecute()
        {
            // Reuses the settings window found by the name "SettingsVPN", restoring it if it is
            // minimized, so only one such window is opened through this command.
            var win = IsWindowOpen<SettingsWindow>("SettingsVPN");
            if (win != null)
            {
                if (win.WindowState == WindowState.Minimized)
                    win.WindowState = WindowState.Normal;

                win.Focus();
                return;
            }
            win = new SettingsWindow();
            win.Name = "SettingsVPN";
            win.Show();
        }

        public static T IsWindowOpen<T>(string name = null)
        where T : System.Windows.Window
        {
            // Filters the application's windows by type. With a null or empty name the first
            // window of that type is returned, and with no match the result is null.
            var windows = Application.Current.Windows.OfType<T>();

            return string.IsNullOrEmpty(name)
                ? windows.FirstOrDefault()
                : windows.FirstOrDefault(w => w.Name.Equals(name));
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // subscriber list, even if a handler unsubscribes in between.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool CanRun()
        {
            return true;
        }

        /// <summary>
        /// Each read creates a new RelayCommand. CanRun returns true, so the command is always
        /// enabled.
        /// </summary>
        public ICommand LaunchOpen
        {
            get
            {
                return new RelayCommand(LaunchOpenExecute, CanRun);
            }
        }

        public ICommand Login
        {
            get
            {
                return new RelayCommand(LoginExecute, CanRun);
            }
        }

        void LoginExecute()
        {
            // Login changes IsLogged, so the login text, the field enabling and the connect text
            // are all reread.
            this._model.Login();
            this.RaisePropertyChanged("LoginButtonText");
            this.RaisePropertyChanged("EnebleLogin");
            this.RaisePropertyChanged("ConnectButton");
        }

        public ICommand Settings
        {
            get
            {
                return new RelayCommand(SettingsExecute, CanRun);
            }
        }

        public ICommand CloseWindowCommand { get { return new RelayCommand(CloseWindow, CanRun); } }
        void CloseWindow()
        {
            // While connected, a modal notice is shown first; ShowDialog blocks until it is
            // dismissed, and only then does the main window close.
            if (_model.IsConnected == 1)
            {
                WrongPassword wp = new WrongPassword("The OpenVPN connection stays active after this window closes.", 2);
                wp.ShowDialog();
            }
            Application.Current.MainWindow.Close();
        }

        public ICommand OpenHelp { get { return new RelayCommand(OpenHelpExecute, CanRun); } }
        void OpenHelpExecute()
        {
            Process.Start(new ProcessStartInfo { FileName = Resources.URL_KNOWLEDGE, UseShellExecute = true });
        }

        public ICommand ToggleLog { get { return new RelayCommand(ToggleLogExecute, CanRun); } }
        void ToggleLogExecute()
        {
            // Switches the main window between a collapsed height of 106 and an expanded height of
            // 500. Because _isExpanded starts at 0, the first toggle expands the window.
            if (this._isExpanded == 1)
            {
                this._isExpanded = 0;
                Application.Current.MainWindow.Height = 106;
                return;
            }
            else
            {
                this._isExpanded = 1;
                Application.Current.MainWindow.Height = 500;
                return;
            }
        }
        /// <summary>
        /// 0 means collapsed and 1 means expanded; only ToggleLogExecute changes it.
        /// </summary>
        private int _isExpanded = 0;
    }
}
