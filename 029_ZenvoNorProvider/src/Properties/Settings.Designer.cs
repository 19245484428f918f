namespace ZenvoNor.Provider.Properties {
    
    
#if DUPLICATE_SETTINGS_050 // duplicate of 050_ZenvoNorProvider/src/Properties/Settings.Designer.cs (the partial class's attributes)
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
#endif
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
#if DUPLICATE_SETTINGS_050 // duplicate of 050_ZenvoNorProvider/src/Properties/Settings.Designer.cs (the partial class's Default)
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
#endif
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("52727")]
        public int Default_PortNumber {
            get {
                return ((int)(this["Default_PortNumber"]));
            }
        }
    }
}
