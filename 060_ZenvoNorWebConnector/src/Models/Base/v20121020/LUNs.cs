namespace ZenvoNor.WebConnector.Models.Common.v20121020
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;

#if DUPLICATE_LUNDetail
    // duplicate of 060_ZenvoNorWebConnector/src/Models/Common/v20121020/PostSnapshot.cs
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="LUNDetail", Namespace="ZenvoNor.WebConnector.Models.Base.v20121020")]
    [KnownTypeAttribute(typeof(LUNDetail2))]

    public class LUNDetail : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;

        private string NameField;

        private string UniqueIdField;

        private string DiskArrayField;

        private long SizeField;

        private string StatusField;

        private ZenvoNor.WebConnector.Models.Base.StringCollection TagsField;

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

        [DataMember(Order=2)]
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

        [DataMember(Order=3)]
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

        [DataMember(Order=4)]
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

        [DataMember(Order=5)]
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

        public ExtensionDataObject ExtensionData { 
            get { 
                return this.extensionDataField;
            }
            set { 
                this.extensionDataField = value;
            }
        }
    }
#endif

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="LUNDetail2", Namespace="ZenvoNor.WebConnector.Models.Common.v20121020")]

    public class LUNDetail2 : LUNDetail
    {
        private string GroupField;

        [DataMember()]
        public string Group
        {
            get 
            {
                return this.GroupField;
            }
            set 
            {
                this.GroupField = value;
            }
        }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [CollectionDataContractAttribute(Name="LUNDetails2", Namespace="ZenvoNor.WebConnector.Models.Common.v20121020", ItemName="LUN")]
    public class LUNDetails2 : System.Collections.Generic.List<LUNDetail2> {

    }
}
