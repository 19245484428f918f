using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20151201 {
    #pragma warning disable 1591

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SoftwareSetting", Namespace="ZenvoNor.WebConnector.Models.Common.v20151201")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SoftwareSetting : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Nullable<bool> packageResultField;
        
        private ZenvoNor.WebConnector.Models.Common.v20140410.PackageOptions packageOptionsField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> PackageResult {
            get {
                return this.packageResultField;
            }
            set {
                this.packageResultField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ZenvoNor.WebConnector.Models.Common.v20140410.PackageOptions PackageOptions {
            get {
                return this.packageOptionsField;
            }
            set {
                this.packageOptionsField = value;
            }
        }
    }

    #pragma warning restore 1591
}
