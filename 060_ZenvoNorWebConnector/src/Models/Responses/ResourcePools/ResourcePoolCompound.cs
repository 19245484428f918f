namespace ZenvoNor.WebConnector.Models.Responses.ResourcePools
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;


    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="ResourcePoolCompound", Namespace="ZenvoNor.WebConnector.Models.Responses.ResourcePools")]
    [KnownTypeAttribute(typeof(v20141225.ResourcePoolCompound))]
    [KnownTypeAttribute(typeof(v20121020.ResourcePoolCompound))]
    [KnownTypeAttribute(typeof(v20141225.ResourcePoolCompoundDetail))]
    [KnownTypeAttribute(typeof(v20140410.ResourcePoolCompound))]

    public class ResourcePoolCompound : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;

        private string NameField;

        private string TypeField;

        private ZenvoNor.WebConnector.Models.Base.StringCollection GroupsField;

        private bool OverCommitField;

        private Resources ResourcesField;

        private ResourcePoolCompounds SubResourcePoolsField;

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

        [DataMember(Order=2)]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Groups
        {
            get 
            {
                return this.GroupsField;
            }
            set 
            {
                this.GroupsField = value;
            }
        }

        [DataMember(Order=3)]
        public bool OverCommit
        {
            get 
            {
                return this.OverCommitField;
            }
            set 
            {
                this.OverCommitField = value;
            }
        }

        [DataMember(Order=4)]
        public Resources Resources
        {
            get 
            {
                return this.ResourcesField;
            }
            set 
            {
                this.ResourcesField = value;
            }
        }

        [DataMember(Order=5)]
        public ResourcePoolCompounds SubResourcePools
        {
            get 
            {
                return this.SubResourcePoolsField;
            }
            set 
            {
                this.SubResourcePoolsField = value;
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
}
