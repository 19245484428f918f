namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FileSearchOption", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.U" +
        "niversalConnector")]
    public partial class FileSearchOption : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.UniversalConnector.FileSearchOptionRange RangeField;
        
        private ZenvoNor.UniversalConnector.FileSearchOptionSize SizeField;
        
        private ZenvoNor.UniversalConnector.FileSearchOptionSort SortField;
        
        private ZenvoNor.UniversalConnector.DatastoreFileType[] TypesField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.FileSearchOptionRange Range {
            get {
                return this.RangeField;
            }
            set {
                this.RangeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.FileSearchOptionSize Size {
            get {
                return this.SizeField;
            }
            set {
                this.SizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.FileSearchOptionSort Sort {
            get {
                return this.SortField;
            }
            set {
                this.SortField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.DatastoreFileType[] Types {
            get {
                return this.TypesField;
            }
            set {
                this.TypesField = value;
            }
        }
    }
}
