using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20151201 {
    #pragma warning disable 1591

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeploySoftwareSetting", Namespace="ZenvoNor.WebConnector.Models.Common.v20151201")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DeploySoftwareSetting : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string pointField;
        
        private string nameField;
        
        private string typeField;
        
        private string deploymentManagerField;
        
        private SoftwareSetting softwareSettingField;
        
        private FilePermissionSetting filePermissionSettingField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Point {
            get {
                return this.pointField;
            }
            set {
                this.pointField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string DeploymentManager {
            get {
                return this.deploymentManagerField;
            }
            set {
                this.deploymentManagerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public SoftwareSetting SoftwareSetting {
            get {
                return this.softwareSettingField;
            }
            set {
                this.softwareSettingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public FilePermissionSetting FilePermissionSetting {
            get {
                return this.filePermissionSettingField;
            }
            set {
                this.filePermissionSettingField = value;
            }
        }
    }

    #pragma warning restore 1591
}
