namespace ZenvoNor.WebConnector.Models.Common.v20121020
{
    using System.Runtime.Serialization;

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "DatastoreDetails", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020", ItemName = "DatastoreDetail")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class DatastoreDetails : System.Collections.Generic.List<DatastoreDetail>
    {
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "LUNDetail", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LUNDetail2))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class LUNDetail : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string NameField;

        private string UniqueIdField;

        private string DiskArrayField;

        private long SizeField;

        private string StatusField;

        private ZenvoNor.WebConnector.Models.Base.StringCollection TagsField;


        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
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

        [System.Runtime.Serialization.DataMemberAttribute()]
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UniqueId
        {
            get
            {
                return this.UniqueIdField;
            }
            set
            {
                this.UniqueIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string DiskArray
        {
            get
            {
                return this.DiskArrayField;
            }
            set
            {
                this.DiskArrayField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public long Size
        {
            get
            {
                return this.SizeField;
            }
            set
            {
                this.SizeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string Status
        {
            get
            {
                return this.StatusField;
            }
            set
            {
                this.StatusField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Tags
        {
            get
            {
                return this.TagsField;
            }
            set
            {
                this.TagsField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "IPAddressRanges", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020", ItemName = "IPAddressRange")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class IPAddressRanges : System.Collections.Generic.List<IPAddressRange>
    {
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "IPAddressRange", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class IPAddressRange : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string NameField;

        private string StartAddressField;

        private string EndAddressField;

        private string PublicStartAddressField;

        private string PublicEndAddressField;

        private bool ExcludedAddressField;

        private bool ManagementLanField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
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

        [System.Runtime.Serialization.DataMemberAttribute()]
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

        [System.Runtime.Serialization.DataMemberAttribute()]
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

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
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

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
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

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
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

        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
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

        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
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
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "LUNDetails", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020", ItemName = "LUNDetail")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class LUNDetails : System.Collections.Generic.List<LUNDetail>
    {
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "NIC", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class NIC : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string AddressField;

        private string AdapterField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address
        {
            get
            {
                return this.AddressField;
            }
            set
            {
                this.AddressField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string Adapter
        {
            get
            {
                return this.AdapterField;
            }
            set
            {
                this.AdapterField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "TemplateHostProfile", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class TemplateHostProfile : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string OSTypeField;

        private string OSNameField;

        private string OwnerField;

        private string OrganizationField;

        private string TimezoneField;

        private string ProductKeyField;

        private string LicenseModeField;

        private int MaxConnectionField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OSType
        {
            get
            {
                return this.OSTypeField;
            }
            set
            {
                this.OSTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string OSName
        {
            get
            {
                return this.OSNameField;
            }
            set
            {
                this.OSNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string Owner
        {
            get
            {
                return this.OwnerField;
            }
            set
            {
                this.OwnerField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string Organization
        {
            get
            {
                return this.OrganizationField;
            }
            set
            {
                this.OrganizationField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string Timezone
        {
            get
            {
                return this.TimezoneField;
            }
            set
            {
                this.TimezoneField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public string ProductKey
        {
            get
            {
                return this.ProductKeyField;
            }
            set
            {
                this.ProductKeyField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public string LicenseMode
        {
            get
            {
                return this.LicenseModeField;
            }
            set
            {
                this.LicenseModeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
        public int MaxConnection
        {
            get
            {
                return this.MaxConnectionField;
            }
            set
            {
                this.MaxConnectionField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "VirtualSwitchDetail", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class VirtualSwitchDetail : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string NameField;

        private string TypeField;

        private NICs NICsField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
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

        [System.Runtime.Serialization.DataMemberAttribute()]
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public NICs NICs
        {
            get
            {
                return this.NICsField;
            }
            set
            {
                this.NICsField = value;
            }
        }
    }
}
