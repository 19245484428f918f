namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GraphSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor" +
        ".UniversalConnector")]
    public partial class GraphSetting : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.UniversalConnector.Setting SettingField;
        
        private ZenvoNor.UniversalConnector.SettingCondition SettingConditionField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.Setting Setting {
            get {
                return this.SettingField;
            }
            set {
                this.SettingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.SettingCondition SettingCondition {
            get {
                return this.SettingConditionField;
            }
            set {
                this.SettingConditionField = value;
            }
        }
    }
}
