using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Common.v20131013;

namespace ZenvoNor.WebConnector.Models.Common.v20110902
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "HostProfile", Namespace = "ZenvoNor.WebConnector.Models.Common.v20110902")]
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20140410.HostProfile))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20141225.HostProfile))]
    public class HostProfile: IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private string AccountField;
        
        private string PasswordField;
        
        private string OwnerField;
        
        private string OrganizationField;
        
        private string TimezoneField;
        
        private string ProductKeyField;
        
        private string DomainTypeField;
        
        private string NetworkNameField;
        
        private string DomainAccountField;
        
        private string DomainPasswordField;
        
        private string LicenseModeField;
        
        private int MaxConnectionField;
        
        private string DomainSuffixField;
        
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
        public string Account
        {
            get
            {
                return this.AccountField;
            }
            set
            {
                this.AccountField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Password
        {
            get
            {
                return this.PasswordField;
            }
            set
            {
                this.PasswordField = value;
            }
        }
        
        [DataMemberAttribute(Order=2)]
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
        
        [DataMemberAttribute(Order=3)]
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
        
        [DataMemberAttribute(Order=4)]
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
        
        [DataMemberAttribute(Order=5)]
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
        
        [DataMemberAttribute(Order=6)]
        public string DomainType
        {
            get
            {
                return this.DomainTypeField;
            }
            set
            {
                this.DomainTypeField = value;
            }
        }
        
        [DataMemberAttribute(Order=7)]
        public string NetworkName
        {
            get
            {
                return this.NetworkNameField;
            }
            set
            {
                this.NetworkNameField = value;
            }
        }
        
        [DataMemberAttribute(Order=8)]
        public string DomainAccount
        {
            get
            {
                return this.DomainAccountField;
            }
            set
            {
                this.DomainAccountField = value;
            }
        }
        
        [DataMemberAttribute(Order=9)]
        public string DomainPassword
        {
            get
            {
                return this.DomainPasswordField;
            }
            set
            {
                this.DomainPasswordField = value;
            }
        }
        
        [DataMemberAttribute(Order=10)]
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
        
        [DataMemberAttribute(Order=11)]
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
        
        [DataMemberAttribute(Order=12)]
        public string DomainSuffix
        {
            get
            {
                return this.DomainSuffixField;
            }
            set
            {
                this.DomainSuffixField = value;
            }
        }
    }
}
