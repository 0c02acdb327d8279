/*
 * Exposes the application's connection and protection settings to WPF bindings as pass-through
 * properties over a ModelSettings instance, and offers commands to close the settings window and
 * to check for updates. Each property reads and writes the model directly, with no conversion or
 * validation. Setters do not raise PropertyChanged, so bound controls see only their own edits.
 */
using AutoUpdaterDotNET;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace VPN_Client_WPF
{
    class ViewModelSettings : INotifyPropertyChanged
    {
        private ModelSettings _model = new ModelSettings();

        public ViewModelSettings()
        {
            _model = new ModelSettings();
        }

        /// <summary>
        /// Each int setting goes straight to the matching ModelSettings member, so any range rules
        /// come from that model.
        /// </summary>
        public int isTCP
        {
            set { _model.TCP_Setting = value; }
            get { return _model.TCP_Setting; }
        }
        public int isUDP
        {
            set { _model.UDP_Setting = value; }
            get { return _model.UDP_Setting; }
        }
        public int isDPI
        {
            set { _model.DPI_Setting = value; }
            get { return _model.DPI_Setting; }
        }
        public int isCustomCommands
        {
            set { _model.Custom_Commands = value; }
            get { return _model.Custom_Commands; }
        }
        public string CustomConfig
        {
            set { _model.Custom_Config = value; }
            get { return _model.Custom_Config; }
        }
        public int isStunnel
        {
            set { _model.DPI_Stunnel = value; }
            get { return _model.DPI_Stunnel; }
        }
        public int isObfsproxy
        {
            set { _model.DPI_Obfsproxy = value; }
            get { return _model.DPI_Obfsproxy; }
        }
        public int isDNS
        {
            set { _model.DNS_Setting = value; }
            get { return _model.DNS_Setting; }
        }
        public int isKill
        {
            set { _model.Kill_Switch = value; }
            get { return _model.Kill_Switch; }
        }

        /// <summary>
        /// The command parameter is the window to close, and a null parameter makes the command do
        /// nothing.
        /// </summary>
        private void OkButtonExecute(Window window)
        {
            if (window != null)
            {
                window.Close();
            }
        }
        /// <summary>
        /// The window parameter is ignored, and the update check uses the address held in the
        /// URL_UPDATE resource string.
        /// </summary>
        private void CheckUpdateExecute(Window window)
        {
            AutoUpdater.Start(Properties.Resources.URL_UPDATE);
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private bool CanRun()
        {
            return true;
        }

        /// <summary>
        /// Expression-bodied, so each read of the property builds a fresh RelayCommand typed for a
        /// Window parameter.
        /// </summary>
        public ICommand OkButton => new RelayCommand<Window>(OkButtonExecute);
        public ICommand CheckUpdateButton => new RelayCommand<Window>(CheckUpdateExecute);
    }
}
