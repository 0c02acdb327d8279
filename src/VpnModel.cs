/*
 * Runs a Windows OpenVPN client behind a WPF view. It logs the user in and loads the server list
 * through a REST API, then writes the OpenVPN config and credentials files. It starts OpenVPN, and
 * optionally stunnel or obfsproxy, as hidden child processes whose stdout lines flow into
 * AppendOutput. AppendOutput appends each line to the log text and reacts to marker strings by
 * marking the link up, relaunching or dropping state. Int flags (1 set, 0 clear) are shared by the
 * launch, output and exit handlers. Changes are announced through PropertyChanged with event names
 * such as "OpenOut", "ConnectChanged" and "ErrorEvent".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace VPN_Client_WPF
{
    class VpnModel: INotifyPropertyChanged
    {
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow();
        /// <summary>
        /// Every raise in this class calls the delegate directly, so a listener has to be attached
        /// before Login, ApiFetchServers, ScreenLog or a launch runs. Names such as "ErrorEvent",
        /// "SendToBack" and "BringToFront" are signals, not property names.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;
        private string _userName = "";
        private string _userPassword = "";
        private string _local_client_version = Properties.Resources.CLIENT_VERSION;
        private string _logDisplay = "";
        private string connnection_type_log = "";
        private string _errorMessage = "";
        private int _isLogged;
        private NetworkSettings _network_device = new NetworkSettings();
        /// <summary>
        /// Set to 1 by DoConnected. Cleared before a user disconnect and by DoKillSwitch. Only
        /// while it is 1 do an OpenVPN exit or a signal line in the output take the kill switch
        /// path.
        /// </summary>
        private int _kill_if_fail;
        private int _isConnected;
        /// <summary>
        /// Set to 1 once a process named openvpn is seen right after Start, and cleared by
        /// handler_OpenVpnExit.
        /// </summary>
        private int _isLaunched;
        /// <summary>
        /// Set to 1 while DoKillSwitch has the adapter disabled. The next LaunchOpenVpn call then
        /// re-enables the adapter instead of connecting.
        /// </summary>
        private int _isKillSwitch;
        private List<ServerInfo> _serverList = new List<ServerInfo>();
        private ServerInfo _selectedServer;
        private int _closeApp;
        private string _url_db;
        public VpnModel()
        {
            _url_db = Properties.Settings.Default.url_active;
        }
        /// <summary>
        /// Matches by process name only, so any process called openvpn counts, not just one this
        /// class started.
        /// </summary>
        public bool IsOpenVpnRunning()
        {
            Process process = Process.GetProcessesByName("openvpn").FirstOrDefault();
            if (process != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Posts the domain and service name and expects a flat JSON object of strings with status
        /// "success" and the config text in "data". Every failure is rethrown as a plain Exception.
        /// Because the last catch also catches the exceptions thrown inside the try, those reach
        /// the caller wrapped. For example, a 404 arrives as "An unexpected error occurred: Request
        /// failed with status code: NotFound and message: ...".
        /// </summary>
        public string FetchOpenvpnConfig(string mainDomain, string serviceName)
        {
            var client = new RestClient(Properties.Resources.NEW_API_URL);
            var request = new RestRequest(Properties.Resources.NEW_API_OPENVPN_CONFIG, Method.Post);
            request.AddParameter("main_domain", mainDomain);
            request.AddParameter("service_name", serviceName);

            try
            {
                var response = client.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Assuming the response content is a JSON with a "data" field containing your config
                    var jsonContent = response.Content;
                    // A JSON value that is not a string, such as a nested object, makes this throw
                    // a Newtonsoft JsonException. The catch below reports it as a parsing error.
                    var jsonObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonContent);

                    if (jsonObject.TryGetValue("status", out var status) && status == "success")
                    {
                        if (jsonObject.TryGetValue("data", out var configContent))
                        {

                            // This is the file LaunchOpenVpn passes with --config. Each fetch
                            // overwrites it.
                            File.WriteAllText(Properties.Resources.PATH_CFG_OVPN, configContent);
                            return configContent;
                        }
                        else
                        {
                            throw new Exception("The response does not contain the expected 'data' field.");
                        }
                    }
                    else
                    {
                        throw new Exception("Failed to fetch OpenVPN config: " + (jsonObject.TryGetValue("message", out var message) ? message : "Unknown error"));
                    }
                }
                else
                {
                    throw new Exception($"Request failed with status code: {response.StatusCode} and message: {response.ErrorMessage}");
                }
            }
            catch (WebException webEx)
            {
                throw new Exception($"A network error occurred: {webEx.Message}");
            }
            catch (JsonException jsonEx)
            {
                throw new Exception($"Error parsing JSON response: {jsonEx.Message}");
            }
            catch (Exception ex)
            {

                throw new Exception($"An unexpected error occurred: {ex.Message}");
            }
        }


        /// <summary>
        /// Logs out when logged in. Otherwise asks the API to authorize the user; on success the
        /// user name and password are written to PATH_AUTHFILE, which OpenVPN reads through
        /// --auth-user-pass, and on failure "ErrorEvent" is raised.
        /// </summary>
        public void Login()
        {
            // The call is a toggle. When already logged in it only clears the flag, leaving the
            // auth file on disk and raising no event.
            if (_isLogged == 1)
            {
                _isLogged = 0;
                return;
            }

            var client = new RestClient(Properties.Resources.NEW_API_URL);
            var request = new RestRequest(Properties.Resources.NEW_API_PATH_LOGIN, Method.Post);
            request.AddParameter("username", UserName);
            // The API receives the lowercase hex MD5 of the password plus a fixed suffix. The auth
            // file written below holds the password as typed, which is what OpenVPN reads.
            request.AddParameter("password", GetMd5Hash(MD5.Create(), UserPassword));
            var response = client.Execute(request);

            try
            {
                var jsonObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content);

                if (jsonObject.TryGetValue("status", out var status) && status == "success")
                {
                    File.WriteAllLines(Properties.Resources.PATH_AUTHFILE, new string[] { UserName, UserPassword });
                    _isLogged = 1;
                    return;
                }
                // A reply that is not "success" stores the server's message and falls through to
                // raise "ErrorEvent".
                _errorMessage = jsonObject.TryGetValue("message", out var message) ? message : "Login failed.";
            }
            catch (Exception ex)
            {
                // A request that got no answer has no content; RestSharp tells why.
                _errorMessage = "Login failed: " + (response.ErrorMessage ?? ex.Message);
            }

            // Reached both for a rejected login and for an exception. Listeners read ErrorMessage
            // to show the reason.
            PropertyChanged(this, new PropertyChangedEventArgs("ErrorEvent"));
        }


        /// <summary>
        /// Follows the same toggle order as LaunchOpenVpn but fetches no config and passes no
        /// --config. The selected server's IP is used only to build the stunnel connect address.
        /// </summary>
        public void _oldLaunch()
        {
            Process myProcess;
            string configFileName;
            string additionalParameters;

            if (_logDisplay == "")
            {

                var osName = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem").Get()
                    .OfType<ManagementObject>()
                    .Select(x => x.GetPropertyValue("Caption"))
                    .FirstOrDefault();

                _logDisplay += "\nOperating System: " + (osName != null ? osName : "Unknown OS");
                _logDisplay += "\n";
            }

            // The order matters here: a disabled adapter is restored first, then a live connection
            // is stopped, then a pending launch. A new process starts only when all three flags
            // are 0.
            if (_isKillSwitch == 1)
            {
                _network_device.EnableAdapter();
                _isKillSwitch = 0;
                return;
            }

            if (_isConnected == 1)
            {

                _kill_if_fail = 0;
                KillOpenVpn();
                return;
            }

            if (_isLaunched == 1)
            {
                KillOpenVpn();
                return;

            }

            myProcess = new Process();
            myProcess.StartInfo.CreateNoWindow = true;
            myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            myProcess.StartInfo.UseShellExecute = false;
            myProcess.StartInfo.RedirectStandardOutput = true;
            myProcess.StartInfo.FileName = Properties.Resources.PATH_VENDOR_OPENVPN;

            if (Environment.OSVersion.Version.Major >= 6)
            {
                myProcess.StartInfo.Verb = "runas";
            }

            configFileName = SelectedServer.IP.Trim();
            additionalParameters = "";


            connnection_type_log = "Connection INFO: ";
            if (Properties.Settings.Default.settings_tcp == 1)
            {
                connnection_type_log += "[TCP] ";

                if (Properties.Settings.Default.settings_dpi_stunnel == 1 && Properties.Settings.Default.settings_dpi == 1)
                {
                    connnection_type_log += "[SSL] ";
                    LaunchStunnel();

                    string _stunnel_accept = "127.0.0.1:" + Properties.Settings.Default.xml_stunnel_aceept_port;
                    string _stunnel_connect = configFileName + ":" + Properties.Settings.Default.xml_stunnel_connect_port;


                    BuildSSLConfig(_stunnel_accept, _stunnel_connect);

                }

            }
            else
            {
                connnection_type_log += "[UDP] ";

            }



            // ADDITIONAL PARAMETERS USED
            if (Properties.Settings.Default.settings_killswitch == 1)
            {
                // Only added when the kill switch setting is on.
                additionalParameters += " --connect-retry 10 ";
            }
            if (Properties.Settings.Default.settings_dns == 1)
            {

                connnection_type_log += "[DNS] ";
            }



            if (Properties.Settings.Default.settings_use_custom_config == 1)
            {
                string _custom_config = Properties.Settings.Default.settings_custom_config;

                _custom_config = _custom_config.Trim();

                if (_custom_config.Length != 0)
                {
                    _custom_config = _custom_config.Replace("\n", " --");
                    _custom_config = _custom_config.Replace("\r", " ");
                    additionalParameters += " --" + _custom_config;
                    connnection_type_log = connnection_type_log + "\nUsing Custom OpenVPN Settings: [" + _custom_config + "]\n";
                }

            }

            _logDisplay += connnection_type_log + "\n";



            // --service makes OpenVPN watch a named event, "exit_vpn" here. KillOpenVpn signals
            // that event to stop it.
            string parameters = additionalParameters + " --auth-user-pass " + Properties.Resources.PATH_AUTHFILE + " --service exit_vpn 0 ";
            myProcess.StartInfo.Arguments = parameters;
            myProcess.OutputDataReceived += new DataReceivedEventHandler(AppendOutput);
            myProcess.EnableRaisingEvents = true;
            myProcess.Exited += new EventHandler(handler_OpenVpnExit);
            myProcess.Start();
            myProcess.BeginOutputReadLine();

            if (IsOpenVpnRunning())
            {
                _isLaunched = 1;
            }

        }


        /// <summary>
        /// Acts as a toggle from the single connect button. Depending on the flags, the same call
        /// restores the network adapter, disconnects, aborts a launch in progress, or fetches a
        /// config and starts OpenVPN.
        /// </summary>
        public void LaunchOpenVpn()
        {
            Process myProcess;
            string additionalParameters;

            additionalParameters = "";
            // The OS caption is read through WMI and logged only while the log is still empty, so
            // it appears once per session.
            if (_logDisplay == "")
            {

                var osName = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem").Get()
                    .OfType<ManagementObject>()
                    .Select(x => x.GetPropertyValue("Caption"))
                    .FirstOrDefault();

                _logDisplay += "\nOperating System: " + (osName != null ? osName : "Unknown OS");
                _logDisplay += "\n";
            }

            if (_isKillSwitch == 1)
            {
                _network_device.EnableAdapter();
                _isKillSwitch = 0;
                return;
            }

            if (_isConnected == 1)
            {

                // Clearing _kill_if_fail before stopping keeps handler_OpenVpnExit from treating
                // this user disconnect as a failure and firing the kill switch.
                _kill_if_fail = 0;
                KillOpenVpn();
                return;
            }

            // Launched but not yet connected: stop the attempt without touching _kill_if_fail.
            if (_isLaunched == 1)
            {
                KillOpenVpn();
                return;

            }

            // Checked before any fetch, because both fetches and DoConnected read SelectedServer.
            if (SelectedServer == null)
            {
                _errorMessage = "Please choose a server first.";
                PropertyChanged(this, new PropertyChangedEventArgs("ErrorEvent"));
                return;
            }

            myProcess = new Process();
            myProcess.StartInfo.CreateNoWindow = true;
            myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            myProcess.StartInfo.UseShellExecute = false;
            myProcess.StartInfo.RedirectStandardOutput = true;
            myProcess.StartInfo.FileName = Properties.Resources.PATH_VENDOR_OPENVPN;

            if (Environment.OSVersion.Version.Major >= 6)
            {
                myProcess.StartInfo.Verb = "runas";
            }

            connnection_type_log = "";
            try
            {
                // Both fetches write the same file. When both settings are 1, the UDP config is
                // the one OpenVPN loads and the log shows "[TCP] [UDP] ". When both are 0, nothing
                // is fetched and the file from an earlier fetch, if any, is used.
                if (Properties.Settings.Default.settings_tcp == 1)
                {
                    FetchOpenvpnConfig(SelectedServer.Domain, "OPENVPN_TCP");
                    connnection_type_log += "[TCP] ";
                }
                if (Properties.Settings.Default.settings_udp == 1)
                {
                    FetchOpenvpnConfig(SelectedServer.Domain, "OPENVPN_UDP");
                    connnection_type_log += "[UDP] ";

                }
                if (Properties.Settings.Default.settings_use_custom_config == 1)
                {
                    string _custom_config = Properties.Settings.Default.settings_custom_config;

                    _custom_config = _custom_config.Trim();

                    if (_custom_config.Length != 0)
                    {
                        // Each line of the custom text becomes a separate option. For example,
                        // "mssfix 1400\r\nverb 3" becomes "mssfix 1400\r --verb 3", then "mssfix
                        // 1400  --verb 3", and is appended as " --mssfix 1400  --verb 3".
                        _custom_config = _custom_config.Replace("\n", " --");
                        _custom_config = _custom_config.Replace("\r", " ");
                        additionalParameters += " --" + _custom_config;
                        connnection_type_log = connnection_type_log + "\nUsing Custom OpenVPN Settings: [" + _custom_config + "]\n";
                    }
                }
            }
            catch (Exception ex)
            {

                // A failed fetch stops the launch before any process starts, and no flag is
                // changed.
                _logDisplay += "\nFailed to fetch openvpn config. Please try switching from settings to UDP/TCP or using a different server. \n";
                _errorMessage = ex.Message;

                PropertyChanged(this, new PropertyChangedEventArgs("ErrorEvent"));
                return;

            }

            connnection_type_log = "Connection INFO: " + connnection_type_log;

            // The result has the form "--config <cfg path> [custom options] --auth-user-pass <auth
            // path> --service exit_vpn 0 ". OpenVPN reads credentials from the file Login writes.
            string parameters = "--config " + Properties.Resources.PATH_CFG_OVPN + additionalParameters + " --auth-user-pass " + Properties.Resources.PATH_AUTHFILE + " --service exit_vpn 0 ";
            _logDisplay += connnection_type_log + "\n";
            myProcess.StartInfo.Arguments = parameters;
            // Handlers are attached before Start. BeginOutputReadLine has to follow Start and
            // needs RedirectStandardOutput set, otherwise AppendOutput gets no lines.
            myProcess.OutputDataReceived += new DataReceivedEventHandler(AppendOutput);
            myProcess.EnableRaisingEvents = true;
            myProcess.Exited += new EventHandler(handler_OpenVpnExit);
            myProcess.Start();
            myProcess.BeginOutputReadLine();

            // If the process has already exited by this check, _isLaunched stays 0.
            if (IsOpenVpnRunning())
            {
                _isLaunched = 1;
            }

        }

        /// <summary>
        /// Any running tstunnel is killed first, so only the newly started process feeds
        /// AppendOutput and the exit notice.
        /// </summary>
        public void LaunchStunnel()
        {
            KillStunnel();
            ScreenLog("Launching SSL Tunnel...\n");

            var process = new Process();
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            process.StartInfo.FileName = Properties.Resources.PATH_VENDOR_STUNNEL;
            process.OutputDataReceived += new DataReceivedEventHandler(AppendOutput);
            process.EnableRaisingEvents = true;
            process.Exited += new EventHandler(handler_StunnelExit);
            process.Start();
            process.BeginOutputReadLine();


        }

        /// <summary>
        /// Starts a scramblesuit SOCKS listener on the local port from settings, using the password
        /// from settings. Its output goes through AppendOutput, which drops the scramblesuit
        /// warning line.
        /// </summary>
        public void LaunchObfsproxy()
        {
            KillObfsproxy();
            ScreenLog("Launching Obfsproxy...\n");

            var process = new Process();
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            process.StartInfo.FileName = "obfs/obfsproxy.exe";
            process.StartInfo.Arguments = " --log-min-severity=info scramblesuit socks 127.0.0.1:"+Properties.Settings.Default.xml_obfsproxy_local_port+" ";
            process.StartInfo.Arguments += "--password=" + Properties.Settings.Default.xml_obfsproxy_password;
            process.OutputDataReceived += new DataReceivedEventHandler(AppendOutput);
            process.EnableRaisingEvents = true;
            process.Exited += new EventHandler(handler_ObfsproxyExit);
            process.Start();
            process.BeginOutputReadLine();

        }

        public void BuildSSLConfig(string accept, string connect)
        {
            string config = "";

            config += "[openvpn - localhost] \nclient = yes\n";
            config += "accept=" + accept + "\n";
            config += "connect=" + connect + "\n";

            File.WriteAllLines(Properties.Resources.PATH_CFG_STUNNEL, new string[] { config });

        }

        private void handler_ObfsproxyExit(object sender, EventArgs e)
        {
            ScreenLog("Obfsproxy Clossed. \n");
        }

        private void handler_StunnelExit(object sender, EventArgs e)
        {
            ScreenLog("SSL Tunnel Clossed. \n");
        }

        /// <summary>
        /// Unlike LaunchObfsproxy, the port and password are fixed in the arguments instead of read
        /// from settings, no running instance is killed first, and no Exited handler is attached.
        /// </summary>
        public void LaunchScramblesuit()
        {
            Process myProcess = new Process();
            myProcess.StartInfo.CreateNoWindow = true;
            myProcess.StartInfo.UseShellExecute = false;
            myProcess.StartInfo.RedirectStandardOutput = true;
            myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            myProcess.StartInfo.FileName = "PluggableTransports/obfsproxy.exe";
            if (Environment.OSVersion.Version.Major >= 6)
            {
                myProcess.StartInfo.Verb = "runas";
            }

            myProcess.StartInfo.Arguments = " --log-min-severity=info scramblesuit socks 127.0.0.1:" + 9999 + " --password " + "YOUR_SCRAMBLESUIT_PASSWORD";
            myProcess.OutputDataReceived += new DataReceivedEventHandler(AppendOutput);
            myProcess.EnableRaisingEvents = true;
            myProcess.Start();
            myProcess.BeginOutputReadLine();
        }

        /// <summary>
        /// Callers include the trailing newline themselves. "OpenOut" tells the view to reread
        /// LogDisplay.
        /// </summary>
        public void ScreenLog(string message)
        {
            _logDisplay += message;
            PropertyChanged(this, new PropertyChangedEventArgs("OpenOut"));
        }

        /// <summary>
        /// Posts with no parameters and expects {"data": [...]}. Each entry must carry all six
        /// string fields. A missing field makes GetValue return null and ToString throw. That throw
        /// is caught below, so one bad entry discards the whole list.
        /// </summary>
        public void ApiFetchServers()
        {

            var client = new RestClient(Properties.Resources.NEW_API_URL);
            var request = new RestRequest(Properties.Resources.NEW_API_OPENVPN_SERVERS, Method.Post);
            var response = client.Execute(request);

            List<ServerInfo> serverList = new List<ServerInfo>();



            try
            {
                // An empty or non-JSON response throws here and raises "ErrorEvent" below.
                var jsonObject = JObject.Parse(response.Content);
                var dataArray = (JArray)jsonObject["data"];

                foreach (var item in dataArray)
                {
                    JObject server = (JObject)item;

                    string ip = server.GetValue("main_ip").ToString().Trim();
                    string name = server.GetValue("name").ToString().Trim();
                    string city_string = server.GetValue("city_string").ToString().Trim();
                    string country_string = server.GetValue("country_string").ToString().Trim();
                    string domain = server.GetValue("main_domain").ToString().Trim();
                    string countrycode = server.GetValue("country_code").ToString().Trim();

                    // Every server gets the status "good"; the API's answer is not consulted for
                    // it.
                    string status = "good";

                    var serviceItem = new ServerInfo(name, domain, ip, city_string, country_string, status, countrycode);
                    serverList.Add(serviceItem);
                };
            }
            catch
            {
                _errorMessage = "Could not load server list.\nCheck you internet connection and restart the application.";
                PropertyChanged(this, new PropertyChangedEventArgs("ErrorEvent"));
                return;
            }



            // Replaced only after every entry parsed, so a failed fetch keeps the previous list.
            _serverList = serverList;
        }


        /// <summary>
        /// Stops OpenVPN, then disables the adapter named in settings. Clearing _kill_if_fail keeps
        /// the coming exit from running the kill switch a second time. Setting _isKillSwitch makes
        /// the next LaunchOpenVpn call re-enable the adapter.
        /// </summary>
        public void DoKillSwitch()
        {
            KillOpenVpn();
            _isKillSwitch = 1;
            _kill_if_fail = 0;

            _network_device.DisableAdapter();
            string killsw_string = "In order to prevent exposre of your real IP, Kill Switch has disabled the device named \"" + Properties.Settings.Default.string_disabled_nic + "\"\n";
            killsw_string += "To reactivate your internet connection click on the Enable Internet button. Please make sure the apps that might leak your real ip are closed.\n";


            ScreenLog(killsw_string);
        }

        /// <summary>
        /// Runs when OpenVPN prints the connected marker. It arms _kill_if_fail, so a later
        /// unplanned exit or signal line triggers the kill switch.
        /// </summary>
        public void DoConnected()
        {
            string msg = "";
            _isConnected = 1;
            _kill_if_fail = 1;

            if (Properties.Settings.Default.settings_dns == 1)
            {
                _network_device.SecureDNS();
            }



            msg += "\n" + connnection_type_log;
            // Reports the selected server's listed IP as the new address; it is not read back from
            // the tunnel.
            msg += "\nConnected to VPN! Your new IP is: " + SelectedServer.IP + "\n";


            ScreenLog(msg);

            // Bring app to back
            PropertyChanged(this, new PropertyChangedEventArgs("SendToBack"));
            PropertyChanged(this, new PropertyChangedEventArgs("ConnectChanged"));
        }

        /// <summary>
        /// Process raises OutputDataReceived on a pool thread, so this method and every
        /// PropertyChanged raised from it run off the UI thread. It handles OpenVPN, stunnel and
        /// obfsproxy output alike.
        /// </summary>
        public void AppendOutput(object sender, DataReceivedEventArgs outline)
        {
            if (string.IsNullOrWhiteSpace(outline.Data))
            {
                return;
            }

            string line = outline.Data;

            // SKIP EXCLUDED STRINGS
            if (line.Contains(@"Do NOT rely on ScrambleSuit for strong security!"))
            {
                return;
            }

            _logDisplay += line + "\n";

            try
            {


                // While armed and with the kill switch setting on, a signal line only stops
                // OpenVPN. The return skips the remaining marker checks and the "OpenOut" notice
                // at the end.
                if (line.Contains("SIGHUP") || line.Contains("SIGUSR") || line.Contains("SIGTERM"))
                {
                    if (_kill_if_fail == 1)
                    {
                        if (Properties.Settings.Default.settings_killswitch == 1)
                        {
                            KillOpenVpn();
                            return;
                        }
                    }

                }

                if (line.Contains(Properties.Resources.STRING_OPEN_CONNECTED))
                {
                    DoConnected();
                }

                // LaunchOpenVpn starts a new process only when the flags are 0. While _isLaunched
                // is still 1, because the exit has not been handled yet, this call just runs
                // KillOpenVpn again and returns.
                if (line.Contains(Properties.Resources.STRING_OPEN_FATAL))
                {
                    KillOpenVpn();
                    LaunchOpenVpn();
                }
                if (line.Contains(Properties.Resources.STRING_CLEAN_DISCONNECT))
                {
                    _isConnected = 0;
                    PropertyChanged(this, new PropertyChangedEventArgs("ConnectChanged"));
                }

                // A timeout or SIGUSR drop clears the connected state and raises "BringToFront" so
                // the user sees the log.
                if (line.Contains(Properties.Resources.STRING_OPEN_TIMEOUT) || line.Contains(Properties.Resources.STRING_OPEN_SIGUSR))
                {
                    _isConnected = 0;
                    PropertyChanged(this, new PropertyChangedEventArgs("ConnectChanged"));
                    PropertyChanged(this, new PropertyChangedEventArgs("BringToFront"));

                }

            }
            catch (Exception ex)
            {
                // Reported in the log, which the "OpenOut" notice below refreshes.
                _logDisplay += "\n" + ex.Message + "\n";
            }

            PropertyChanged(this, new PropertyChangedEventArgs("OpenOut"));
        }
        /// <summary>
        /// Runs on a pool thread when the OpenVPN process exits, whether stopped by the user or
        /// not. An exit while _kill_if_fail is still 1 and the setting is on means an unplanned
        /// drop, so the kill switch fires.
        /// </summary>
        private void handler_OpenVpnExit(object sender, EventArgs e)
        {
            _isLaunched = 0;
            _isConnected = 0;

            _logDisplay += "\nDissconnected from VPN. \n";
            if (Properties.Settings.Default.settings_dns == 1)
            {
                _network_device.SetDefaultDNS();
            }

            if ((Properties.Settings.Default.settings_killswitch == 1) && (_kill_if_fail == 1))
            {

                DoKillSwitch();
            }


            // Restores DNS whenever isDnsSet is 1, even if settings_dns is 0.
            if (Properties.Settings.Default.isDnsSet == 1)
            {
                _network_device.SetDefaultDNS();
            }

            PropertyChanged(this, new PropertyChangedEventArgs("OpenOut"));
            PropertyChanged(this, new PropertyChangedEventArgs("ConnectChanged"));

        }


        /// <summary>
        /// Stops OpenVPN by signalling the "exit_vpn" event that --service watches rather than
        /// killing it. An error opening the event is ignored. Nothing happens unless a process
        /// named openvpn exists, and stunnel is stopped along with it.
        /// </summary>
        public void KillOpenVpn()
        {
            Process process = Process.GetProcessesByName("openvpn").FirstOrDefault();
            if (process != null)
            {
                try
                {
                    EventWaitHandle waitHandle = EventWaitHandle.OpenExisting("exit_vpn");
                    waitHandle.Set();
                }
                catch { }

                KillStunnel();

                if (_isConnected == 1)
                {

                    _logDisplay += "\nDisconnecting\n";
                }

            }

        }

        /// <summary>
        /// Kills only the first process named tstunnel. Errors such as the process already having
        /// exited are ignored.
        /// </summary>
        public void KillStunnel()
        {
            Process process_st = Process.GetProcessesByName("tstunnel").FirstOrDefault();

            if (process_st != null)
            {
                try
                {
                    process_st.Kill();
                }
                catch { }


            }

        }

        /// <summary>
        /// Same pattern as KillStunnel, for the first process named obfsproxy.
        /// </summary>
        public void KillObfsproxy()
        {
            Process process = Process.GetProcessesByName("obfsproxy").FirstOrDefault();

            if (process != null)
            {
                try
                {
                    process.Kill();
                }
                catch { }


            }

        }
        /// <summary>
        /// The setter raises no notification. Login reads this value for both the API call and the
        /// auth file.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
            }
        }

        public string UserPassword
        {
            get { return _userPassword; }
            set
            {
                _userPassword = value;
            }
        }

        public int IsLogged
        {
            get { return _isLogged; }
        }
        public int IsConnected
        {
            get { return _isConnected; }
        }

        public int IsLaunched
        {
            get { return _isLaunched; }
        }

        public int IsKillSwitch
        {
            get { return _isKillSwitch; }
        }





        public int Close
        {
            get { return _closeApp; }
        }

        public string LocalClientVersion
        {
            get { return _local_client_version; }

        }

        public string LogDisplay
        {
            get { return _logDisplay; }
        }
        
        /// <summary>
        /// Returns the list object itself. ApiFetchServers assigns a new list, so callers see new
        /// servers only on their next read.
        /// </summary>
        public List<ServerInfo> ServerList
        {
            get { return _serverList; }
        }


        public ServerInfo SelectedServer
        {
            get { return _selectedServer; }
            set
            {
                _selectedServer = value;
            }
        }
        public string ErrorMessage
        {
            get { return _errorMessage; }
        }





        /// <summary>
        /// For "a[b]c" with "[" and "]": indexLeft = 1 + 1 = 2 and indexRight = 3, so the result is
        /// "b". If rightWord is not found after leftWord, the length is negative and Substring
        /// throws.
        /// </summary>
        public static string GetTextBetween(string source, string leftWord, string rightWord)
        {
            int indexLeft = source.IndexOf(leftWord) + leftWord.Length;
            int indexRight = source.IndexOf(rightWord, indexLeft);
            return source.Substring(indexLeft, indexRight - indexLeft);
        }

        private static string GetMd5Hash(MD5 md5Hash, string input)
        {
            // The hash depends on this fixed suffix as well as the password, so any other hash of
            // the same password will not match.
            input += "ireallyneedtoaddsomesaltmethod";
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" writes two lowercase hex digits per byte, so byte 10 gives "0a" and the 16
                // MD5 bytes give 32 characters.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }
    }




}
