using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20151201 {
    #pragma warning disable 1591

    [System.Runtime.Serialization.DataContractAttribute(Name="FilePermissionSetting", Namespace="ZenvoNor.WebConnector.Models.Common.v20151201")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class FilePermissionSetting : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string deployPathField;
        
        private string userNameField;
        
        private System.Nullable<bool> executeScriptField;
        
        private Permissions permissionsField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeployPath {
            get {
                return this.deployPathField;
            }
            set {
                this.deployPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.Nullable<bool> ExecuteScript {
            get {
                return this.executeScriptField;
            }
            set {
                this.executeScriptField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public Permissions Permissions {
            get {
                return this.permissionsField;
            }
            set {
                this.permissionsField = value;
            }
        }
    }

    #pragma warning restore 1591
}
