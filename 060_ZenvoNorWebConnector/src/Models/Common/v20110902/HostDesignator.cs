using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20110902
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "HostDesignator", Namespace = "ZenvoNor.WebConnector.Models.Common.v20110902")]
    [DebuggerStepThrough]
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20131013.HostDesignator))]
    public class HostDesignator : IExtensibleDataObject
    {
        private string UUIDField;
        private string PathField;

        private ExtensionDataObject extensionDataField;

        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [DataMember]
        public string UUID
        {
            get
            {
                return this.UUIDField;
            }
            set
            {
                this.UUIDField = value;
            }
        }

        [DataMember(Order = 1)]
        public string Path
        {
            get
            {
                return this.PathField;
            }
            set
            {
                this.PathField = value;
            }
        }
    }
}
