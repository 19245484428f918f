using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using ZenvoNor.WebConnector.Models.Common.v20140410;

namespace ZenvoNor.WebConnector.Models.Common.v20121020
{
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetail))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [KnownType(typeof(PortGroupDetail2))]
    [DataContractAttribute(Name = "PortGroupDetail", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020")]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20131013.PortGroupDetail))]
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetail2))]    
    public class PortGroupDetail: IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private string SwitchField;
        
        private string VLANIDField;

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
        
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Switch
        {
            get
            {
                return this.SwitchField;
            }
            set
            {
                this.SwitchField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string VLANID
        {
            get
            {
                return this.VLANIDField;
            }
            set
            {
                this.VLANIDField = value;
            }
        }
    }
}
