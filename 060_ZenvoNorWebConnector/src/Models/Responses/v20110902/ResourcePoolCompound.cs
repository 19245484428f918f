namespace ZenvoNor.WebConnector.Models.Responses.v20110902
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ResourcePoolCompound", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20110902")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.v20121020.ResourcePoolCompound))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.v20140410.ResourcePoolCompound))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.v20141225.ResourcePoolCompound))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.v20141225.ResourcePoolCompoundDetail))]
    public class ResourcePoolCompound : System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string nameField;

        private string typeField;

        private ZenvoNor.WebConnector.Models.Base.StringCollection groupsField;

        private bool overCommitField;

        private Resources resourcesField;

        private ResourcePoolCompounds subResourcePoolsField;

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

        /// <summary>
        /// リソースプールの名前を表します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <summary>
        /// リソースプールの種類を表します。ResourcePool、ResourcePoolCompound、ResourcarePoolCompoundStoreが使われます。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        /// <summary>
        /// グループの配列を表します。このリソースプールに属しているグループ名の配列が返されます。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Groups
        {
            get
            {
                return this.groupsField;
            }
            set
            {
                this.groupsField = value;
            }
        }

        /// <summary>
        /// オーバーコミットの可否を表します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public bool OverCommit
        {
            get
            {
                return this.overCommitField;
            }
            set
            {
                this.overCommitField = value;
            }
        }

        /// <summary>
        /// リソースの配列を表します。このリソースプールに属しているリソースが返されます。
        /// CPUリソース、メモリリソース、ディスクリソースが返される可能性があります。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public Resources Resources
        {
            get
            {
                return this.resourcesField;
            }
            set
            {
                this.resourcesField = value;
            }
        }


        /// <summary>
        /// サブリソースプールを表します。このリソースプールに属しているサブリソースプールが返されます。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public ResourcePoolCompounds SubResourcePools
        {
            get
            {
                return this.subResourcePoolsField;
            }
            set
            {
                this.subResourcePoolsField = value;
            }
        }
    }
}
