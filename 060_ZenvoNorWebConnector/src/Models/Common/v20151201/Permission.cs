using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20151201 {
    #pragma warning disable 1591

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Permission", Namespace="ZenvoNor.WebConnector.Models.Common.v20151201")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Permission : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string targetField;
        
        private string roleField;
        
        private System.Nullable<bool> readField;
        
        private System.Nullable<bool> writeField;
        
        private System.Nullable<bool> executeField;
        
        private System.Nullable<bool> modifyField;
        
        private System.Nullable<bool> fullControlField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Target {
            get {
                return this.targetField;
            }
            set {
                this.targetField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string Role {
            get {
                return this.roleField;
            }
            set {
                this.roleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.Nullable<bool> Read {
            get {
                return this.readField;
            }
            set {
                this.readField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<bool> Write {
            get {
                return this.writeField;
            }
            set {
                this.writeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.Nullable<bool> Execute {
            get {
                return this.executeField;
            }
            set {
                this.executeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public System.Nullable<bool> Modify {
            get {
                return this.modifyField;
            }
            set {
                this.modifyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public System.Nullable<bool> FullControl {
            get {
                return this.fullControlField;
            }
            set {
                this.fullControlField = value;
            }
        }
    }

    #pragma warning restore 1591
}
