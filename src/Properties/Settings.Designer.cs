namespace WeldeTia.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSetting(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"Data Source=(LocalDB)\MSSQLLocalDB;AttachDbFilename=|DataDirectory|\WeldeTiaDb.mdf;Integrated Security=True;MultipleActiveResultSets=True")]
        public string WeldeTiaDbConnectionString {
            get {
                return ((string)(this["WeldeTiaDbConnectionString"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PristupFarmPairing {
            get {
                return ((string)(this["PristupFarmPairing"]));
            }
            set {
                this["PristupFarmPairing"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ApplicationDataFolder {
            get {
                return ((string)(this["ApplicationDataFolder"]));
            }
            set {
                this["ApplicationDataFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=(LocalDB)\\MSSQLLocalDB;AttachDbFilename=|DataDirectory|\\WinregHydin" +
            "a_DUMMY_Db.mdf;Integrated Security=True;MultipleActiveResultSets=True")]
        public string DebugWeldeTiaDbConnectionString {
            get {
                return ((string)(this["DebugWeldeTiaDbConnectionString"]));
            }
            set {
                this["DebugWeldeTiaDbConnectionString"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1/WeldeTia/aktualizacia/")]
        public string UpdateServerUrl {
            get {
                return ((string)(this["UpdateServerUrl"]));
            }
            set {
                this["UpdateServerUrl"] = value;
            }
        }
    }
}
