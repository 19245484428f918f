using System;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Base.v20121020
{
    /// <summary>
    /// 対象仮想マシンの初期設定情報
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "TemplateHostProfile", Namespace = "ZenvoNor.WebConnector.Models.Base.v20121020")]
    public partial class TemplateHostProfile : object, System.Runtime.Serialization.IExtensibleDataObject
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

        /// <remarks/>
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

        /// <remarks/>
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

        /// <remarks/>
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

        /// <remarks/>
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

        /// <remarks/>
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

        /// <remarks/>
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

        /// <remarks/>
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

        /// <remarks/>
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
}

namespace ZenvoNor.WebConnector.Models.Base.v20121020
{
    /// <summary>
    /// NIC情報
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "NIC", Namespace = "ZenvoNor.WebConnector.Models.Base.v20121020")]
    public partial class NIC : object, System.Runtime.Serialization.IExtensibleDataObject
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

        /// <remarks/>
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

        /// <remarks/>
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
}

namespace ZenvoNor.WebConnector.Models.Base.v20121020
{
    /// <summary>
    /// Virtual Switch情報
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "VirtualSwitchDetail", Namespace = "ZenvoNor.WebConnector.Models.Base.v20121020")]
    public partial class VirtualSwitchDetail : object, System.Runtime.Serialization.IExtensibleDataObject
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

        /// <remarks/>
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

        /// <remarks/>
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

        /// <remarks/>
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
