namespace ZenvoNor.WebConnector.Models.Base.v20121020
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="IPAddressRange", Namespace="ZenvoNor.WebConnector.Models.Base.v20121020")]

    public class IPAddressRange : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;

        private string NameField;

        private string StartAddressField;

        private string EndAddressField;

        private string PublicStartAddressField;

        private string PublicEndAddressField;

        private bool ExcludedAddressField;

        private bool ManagementLanField;

        [DataMember]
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

        [DataMember]
        public string StartAddress
        {
            get 
            {
                return this.StartAddressField;
            }
            set 
            {
                this.StartAddressField = value;
            }
        }

        [DataMember(Order=2)]
        public string EndAddress
        {
            get 
            {
                return this.EndAddressField;
            }
            set 
            {
                this.EndAddressField = value;
            }
        }

        [DataMember(Order=3)]
        public string PublicStartAddress
        {
            get 
            {
                return this.PublicStartAddressField;
            }
            set 
            {
                this.PublicStartAddressField = value;
            }
        }

        [DataMember(Order=4)]
        public string PublicEndAddress
        {
            get 
            {
                return this.PublicEndAddressField;
            }
            set 
            {
                this.PublicEndAddressField = value;
            }
        }

        [DataMember(Order=5)]
        public bool ExcludedAddress
        {
            get 
            {
                return this.ExcludedAddressField;
            }
            set 
            {
                this.ExcludedAddressField = value;
            }
        }

        [DataMember(Order=6)]
        public bool ManagementLan
        {
            get 
            {
                return this.ManagementLanField;
            }
            set 
            {
                this.ManagementLanField = value;
            }
        }

        public ExtensionDataObject ExtensionData { 
            get { 
                return this.extensionDataField;
            }
            set { 
                this.extensionDataField = value;
            }
        }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [CollectionDataContractAttribute(Name="IPAddressRanges", Namespace="ZenvoNor.WebConnector.Models.Base.v20121020", ItemName="IPAddressRange")]
    
    public class IPAddressRanges : System.Collections.Generic.List<IPAddressRange> {
    }
}
