namespace VPN_Client_WPF.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string string_disabled_nic {
            get {
                return ((string)(this["string_disabled_nic"]));
            }
            set {
                this["string_disabled_nic"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.1.1.1")]
        public string settings_force_dns1 {
            get {
                return ((string)(this["settings_force_dns1"]));
            }
            set {
                this["settings_force_dns1"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.0.0.1")]
        public string settings_force_dns2 {
            get {
                return ((string)(this["settings_force_dns2"]));
            }
            set {
                this["settings_force_dns2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:5080")]
        public string url_active {
            get {
                return ((string)(this["url_active"]));
            }
            set {
                this["url_active"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string settings_custom_config {
            get {
                return ((string)(this["settings_custom_config"]));
            }
            set {
                this["settings_custom_config"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string xml_obfsproxy_password {
            get {
                return ((string)(this["xml_obfsproxy_password"]));
            }
            set {
                this["xml_obfsproxy_password"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int isDnsSet {
            get {
                return ((int)(this["isDnsSet"]));
            }
            set {
                this["isDnsSet"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int settings_tcp {
            get {
                return ((int)(this["settings_tcp"]));
            }
            set {
                this["settings_tcp"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int settings_udp {
            get {
                return ((int)(this["settings_udp"]));
            }
            set {
                this["settings_udp"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int settings_dpi {
            get {
                return ((int)(this["settings_dpi"]));
            }
            set {
                this["settings_dpi"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int settings_dpi_stunnel {
            get {
                return ((int)(this["settings_dpi_stunnel"]));
            }
            set {
                this["settings_dpi_stunnel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int settings_dpi_obfsproxy {
            get {
                return ((int)(this["settings_dpi_obfsproxy"]));
            }
            set {
                this["settings_dpi_obfsproxy"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int settings_killswitch {
            get {
                return ((int)(this["settings_killswitch"]));
            }
            set {
                this["settings_killswitch"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int settings_dns {
            get {
                return ((int)(this["settings_dns"]));
            }
            set {
                this["settings_dns"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int settings_use_custom_config {
            get {
                return ((int)(this["settings_use_custom_config"]));
            }
            set {
                this["settings_use_custom_config"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1194")]
        public int xml_stunnel_aceept_port {
            get {
                return ((int)(this["xml_stunnel_aceept_port"]));
            }
            set {
                this["xml_stunnel_aceept_port"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("443")]
        public int xml_stunnel_connect_port {
            get {
                return ((int)(this["xml_stunnel_connect_port"]));
            }
            set {
                this["xml_stunnel_connect_port"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("9999")]
        public int xml_obfsproxy_local_port {
            get {
                return ((int)(this["xml_obfsproxy_local_port"]));
            }
            set {
                this["xml_obfsproxy_local_port"] = value;
            }
        }
    }
}
