namespace ZenvoNor.Model {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="License", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class License : System.Runtime.Serialization.IExtensibleDataObject {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private ZenvoNor.EditionLicense editionField;

        private string editionNameField;

        private byte[] hWCheckField;

        private System.Collections.Generic.Dictionary<ZenvoNor.HardwareLicense,LicenseHW> hWInfoField;

        private string hWNameField;

        private ZenvoNor.HardwareLicense hWTypeField;

        private bool isValidField;

        private string keyField;

        private System.DateTime limitField;

        private int maxServerField;

        private System.Collections.Generic.Dictionary<ZenvoNor.OperatingSystemType,LicenseOS> oSInfoField;

        private string oSNameField;

        private ZenvoNor.OperatingSystemType oSTypeField;

        private ZenvoNor.OptionLicenses optionField;

        private string optionNameField;
        
        private int runningMachineCountField;
        
        private bool vMSModeField;
        
        private string versionField;
        
        private byte innerLimitField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.EditionLicense Edition {
            get {
                return this.editionField;
            }
            set {
                this.editionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EditionName {
            get {
                return this.editionNameField;
            }
            set {
                this.editionNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] HWCheck {
            get {
                return this.hWCheckField;
            }
            set {
                this.hWCheckField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<ZenvoNor.HardwareLicense,LicenseHW> HWInfo {
            get {
                return this.hWInfoField;
            }
            set {
                this.hWInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HWName {
            get {
                return this.hWNameField;
            }
            set {
                this.hWNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.HardwareLicense HWType {
            get {
                return this.hWTypeField;
            }
            set {
                this.hWTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsValid {
            get {
                return this.isValidField;
            }
            set {
                this.isValidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Limit {
            get {
                return this.limitField;
            }
            set {
                this.limitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxServer {
            get {
                return this.maxServerField;
            }
            set {
                this.maxServerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<ZenvoNor.OperatingSystemType,LicenseOS> OSInfo {
            get {
                return this.oSInfoField;
            }
            set {
                this.oSInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OSName {
            get {
                return this.oSNameField;
            }
            set {
                this.oSNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.OperatingSystemType OSType {
            get {
                return this.oSTypeField;
            }
            set {
                this.oSTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.OptionLicenses Option {
            get {
                return this.optionField;
            }
            set {
                this.optionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OptionName {
            get {
                return this.optionNameField;
            }
            set {
                this.optionNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RunningMachineCount {
            get {
                return this.runningMachineCountField;
            }
            set {
                this.runningMachineCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool VMSMode {
            get {
                return this.vMSModeField;
            }
            set {
                this.vMSModeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte innerLimit {
            get {
                return this.innerLimitField;
            }
            set {
                this.innerLimitField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicenseHW", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class LicenseHW : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.HardwareLicense calcHWFlagField;
        
        private ZenvoNor.HardwareLicense hWTypeField;
        
        private int managedField;
        
        private int usedField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.HardwareLicense CalcHWFlag {
            get {
                return this.calcHWFlagField;
            }
            set {
                this.calcHWFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.HardwareLicense HWType {
            get {
                return this.hWTypeField;
            }
            set {
                this.hWTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Managed {
            get {
                return this.managedField;
            }
            set {
                this.managedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Used {
            get {
                return this.usedField;
            }
            set {
                this.usedField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicenseOS", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class LicenseOS : System.Runtime.Serialization.IExtensibleDataObject {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private ZenvoNor.OperatingSystemType calcOSFlagField;

        private int managedField;

        private ZenvoNor.OperatingSystemType oSTypeField;

        private int usedField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.OperatingSystemType CalcOSFlag {
            get {
                return this.calcOSFlagField;
            }
            set {
                this.calcOSFlagField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Managed {
            get {
                return this.managedField;
            }
            set {
                this.managedField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.OperatingSystemType OSType {
            get {
                return this.oSTypeField;
            }
            set {
                this.oSTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Used {
            get {
                return this.usedField;
            }
            set {
                this.usedField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineProfileSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class MachineProfileSetting : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string fullPathField;
        
        private MachineProfile machineProfileField;
        
        private ServerGroup serverGroupField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FullPath {
            get {
                return this.fullPathField;
            }
            set {
                this.fullPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MachineProfile MachineProfile {
            get {
                return this.machineProfileField;
            }
            set {
                this.machineProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ServerGroup ServerGroup {
            get {
                return this.serverGroupField;
            }
            set {
                this.serverGroupField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualMachineFormat", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualMachineFormat : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool directoryRecurciveField;
        
        private string displayNameField;
        
        private string[] extensionField;
        
        private bool isConfigurableField;
        
        private bool isConvertableField;
        
        private ZenvoNor.FileExtensionType typeField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DirectoryRecurcive {
            get {
                return this.directoryRecurciveField;
            }
            set {
                this.directoryRecurciveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsConfigurable {
            get {
                return this.isConfigurableField;
            }
            set {
                this.isConfigurableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsConvertable {
            get {
                return this.isConvertableField;
            }
            set {
                this.isConvertableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.FileExtensionType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SELInformation", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class SELInformation : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private SELRecord[] sELRecordsField;
        
        private SELStatus sELStatusField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SELRecord[] SELRecords {
            get {
                return this.sELRecordsField;
            }
            set {
                this.sELRecordsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SELStatus SELStatus {
            get {
                return this.sELStatusField;
            }
            set {
                this.sELStatusField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SELStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class SELStatus : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int recordCountField;
        
        private int recordPercentageField;
        
        private ZenvoNor.SelState stateField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RecordCount {
            get {
                return this.recordCountField;
            }
            set {
                this.recordCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RecordPercentage {
            get {
                return this.recordPercentageField;
            }
            set {
                this.recordPercentageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.SelState State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SELRecord", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class SELRecord : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string eventDescriptionField;
        
        private string sensorTypeField;
        
        private System.DateTime timeStampField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EventDescription {
            get {
                return this.eventDescriptionField;
            }
            set {
                this.eventDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SensorType {
            get {
                return this.sensorTypeField;
            }
            set {
                this.sensorTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SensorCategoryInformation", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class SensorCategoryInformation : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.DateTime lastReadingDateField;
        
        private SensorInformation[] sensorListField;
        
        private string sensorTypeField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastReadingDate {
            get {
                return this.lastReadingDateField;
            }
            set {
                this.lastReadingDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SensorInformation[] SensorList {
            get {
                return this.sensorListField;
            }
            set {
                this.sensorListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SensorType {
            get {
                return this.sensorTypeField;
            }
            set {
                this.sensorTypeField = value;
            }
        }
    }
}
