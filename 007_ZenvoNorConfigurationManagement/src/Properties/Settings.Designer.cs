// Settings of the CMDB layer, written from what Cmdb, Transaction and the table adapters read (the
// designer file was not in the tree). The connection string points at the CMDB on this machine;
// the host program's .config may override every value.
namespace ZenvoNor.ConfigurationManagement.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=127.0.0.1;Initial Catalog=pvminf;Integrated Security=False;User ID=sa;Password=")]
        public string pvminfConnectionString {
            get { return ((string)(this["pvminfConnectionString"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int MaxPoolSize {
            get { return ((int)(this["MaxPoolSize"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int TransactionTimeout {
            get { return ((int)(this["TransactionTimeout"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public int LargeTransactionTimeout {
            get { return ((int)(this["LargeTransactionTimeout"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double LoggedTransactionTime {
            get { return ((double)(this["LoggedTransactionTime"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int ConnectTryCount {
            get { return ((int)(this["ConnectTryCount"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public int DBServiceWaitTime {
            get { return ((int)(this["DBServiceWaitTime"])); }
        }
    }
}
