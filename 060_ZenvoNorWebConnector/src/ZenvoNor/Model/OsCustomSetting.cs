using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// OS額å®ç¾©æ
    /// </summary>
    [DataContract(Name = "OsCustomSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class OsCustomSetting : ZenvoNor.Model.ModelBase
    {
        private string AnsFilePathField;
        private string DefaultAccountField;
        private string DefaultPasswordField;
        private string HostNameField;
        private Guid IdentifierField;
        private string NameField;
        private bool NamedFlagField;
        private int OperatingSystemNameCodeField;
        private ZenvoNor.OperatingSystemType OperatingSystemTypeField;
        private string ProfileNameField;
        private ZenvoNor.ResourcePoolType ResourcePoolTypeField;
        private ZenvoNor.ProfileSource SourceField;
        private string SourceNameField;
        private string TenantIdField;

        [DataMember]
        public string AnsFilePath
        {
            get { return AnsFilePathField; }
            set { AnsFilePathField = value; }
        }

        [DataMember]
        public string DefaultAccount
        {
            get { return DefaultAccountField; }
            set { DefaultAccountField = value; }
        }

        [DataMember]
        public string DefaultPassword
        {
            get { return DefaultPasswordField; }
            set { DefaultPasswordField = value; }
        }

        [DataMember]
        public string HostName
        {
            get { return HostNameField; }
            set { HostNameField = value; }
        }

        [DataMember]
        public Guid Identifier
        {
            get { return IdentifierField; }
            set { IdentifierField = value; }
        }

        [DataMember]
        public string Name
        {
            get { return NameField; }
            set { NameField = value; }
        }

        [DataMember]
        public bool NamedFlag
        {
            get { return NamedFlagField; }
            set { NamedFlagField = value; }
        }

        [DataMember]
        public int OperatingSystemNameCode
        {
            get { return OperatingSystemNameCodeField; }
            set { OperatingSystemNameCodeField = value; }
        }

        [DataMember]
        public ZenvoNor.OperatingSystemType OperatingSystemType
        {
            get { return OperatingSystemTypeField; }
            set { OperatingSystemTypeField = value; }
        }

        [DataMember]
        public string ProfileName
        {
            get { return ProfileNameField; }
            set { ProfileNameField = value; }
        }

        [DataMember]
        public ZenvoNor.ResourcePoolType ResourcePoolType
        {
            get { return ResourcePoolTypeField; }
            set { ResourcePoolTypeField = value; }
        }

        [DataMember]
        public ZenvoNor.ProfileSource Source
        {
            get { return SourceField; }
            set { SourceField = value; }
        }

        [DataMember]
        public string SourceName
        {
            get { return SourceNameField; }
            set { SourceNameField = value; }
        }

        [DataMember]
        public string TenantId
        {
            get { return TenantIdField; }
            set { TenantIdField = value; }
        }

        public OsCustomSetting()
        {
        }
    }
}
