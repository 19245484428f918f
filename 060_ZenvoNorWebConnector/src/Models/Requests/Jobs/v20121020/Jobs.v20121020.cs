using System;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20121020
{
    /// <summary>
    /// Job実行要求データ構造(Host作成)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateHost", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs.v20121020")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CreateHost : ZenvoNor.WebConnector.Models.Requests.Jobs.CreateHostBase
    {

        private ZenvoNor.WebConnector.Models.Base.MachineProfile MachineProfileField;

        private ZenvoNor.WebConnector.Models.Base.HostProfile HostProfileField;

        private ZenvoNor.WebConnector.Models.Base.NetworkProfiles NetworkProfilesField;

        private string VMNameField;

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.MachineProfile MachineProfile
        {
            get
            {
                return this.MachineProfileField;
            }
            set
            {
                this.MachineProfileField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public ZenvoNor.WebConnector.Models.Base.HostProfile HostProfile
        {
            get
            {
                return this.HostProfileField;
            }
            set
            {
                this.HostProfileField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public ZenvoNor.WebConnector.Models.Base.NetworkProfiles NetworkProfiles
        {
            get
            {
                return this.NetworkProfilesField;
            }
            set
            {
                this.NetworkProfilesField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string VMName
        {
            get
            {
                return this.VMNameField;
            }
            set
            {
                this.VMNameField = value;
            }
        }
    }
}

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20121020
{
    /// <summary>
    /// Job実行要求データ構造(Template作成)
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateTemplate", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs.v20121020")]
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410.CreateTemplate))]
    public partial class CreateTemplate : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string NameField;

        private string TypeField;

        private int CostField;

        private string MasterVMField;

        private string ImageField;

        private string HostSystemField;

        private string DatastoreField;

        private bool FixedReplicaField;

        private string SnapshotField;

        private string MasterVMPasswordField;

        private bool EnableVMModeField;

        private ZenvoNor.WebConnector.Models.Base.v20121020.TemplateHostProfile HostProfileField;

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
        public int Cost
        {
            get
            {
                return this.CostField;
            }
            set
            {
                this.CostField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string MasterVM
        {
            get
            {
                return this.MasterVMField;
            }
            set
            {
                this.MasterVMField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string Image
        {
            get
            {
                return this.ImageField;
            }
            set
            {
                this.ImageField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public string HostSystem
        {
            get
            {
                return this.HostSystemField;
            }
            set
            {
                this.HostSystemField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public string Datastore
        {
            get
            {
                return this.DatastoreField;
            }
            set
            {
                this.DatastoreField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
        public bool FixedReplica
        {
            get
            {
                return this.FixedReplicaField;
            }
            set
            {
                this.FixedReplicaField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 8)]
        public string Snapshot
        {
            get
            {
                return this.SnapshotField;
            }
            set
            {
                this.SnapshotField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 9)]
        public string MasterVMPassword
        {
            get
            {
                return this.MasterVMPasswordField;
            }
            set
            {
                this.MasterVMPasswordField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 10)]
        public bool EnableVMMode
        {
            get
            {
                return this.EnableVMModeField;
            }
            set
            {
                this.EnableVMModeField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 11)]
        public ZenvoNor.WebConnector.Models.Base.v20121020.TemplateHostProfile HostProfile
        {
            get
            {
                return this.HostProfileField;
            }
            set
            {
                this.HostProfileField = value;
            }
        }
    }
}
