namespace ZenvoNor.WebConnector.Models.Responses.Storages.v20141225 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DiskVolume", Namespace="ZenvoNor.WebConnector.Models.Responses.Storages.v20141225")]
    public partial class DiskVolume : ZenvoNor.WebConnector.Models.Responses.Storages.v20130406.DiskVolume {
        
        private ZenvoNor.WebConnector.Models.Base.StringCollection TagsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Tags {
            get {
                return this.TagsField;
            }
            set {
                this.TagsField = value;
            }
        }
    }
}
