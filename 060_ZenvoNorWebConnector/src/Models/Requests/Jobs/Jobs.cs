using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Base;

#if DUPLICATE_CreateHostBase
// duplicate of 060_ZenvoNorWebConnector/src/Models/Requests/v20110902/PostSnapshot.cs
namespace ZenvoNor.WebConnector.Models.Requests.Jobs
{
    /// <summary>
    /// JobのHostデータ構造のベース型
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateHostBase", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs")]
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.WebConnector.Models.Requests.Jobs.CreateHost))]
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.WebConnector.Models.Requests.Jobs.v20121020.CreateHost))]
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.WebConnector.Models.Requests.Jobs.v20131013.CreateHost))]
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410.CreateHost))]
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.WebConnector.Models.Requests.Jobs.v20141225.CreateHost))]
    public partial class CreateHostBase : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string GroupField;

        private string HostNameField;

        private string TemplateField;

        private string ResourcePoolField;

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

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HostName
        {
            get
            {
                return this.HostNameField;
            }
            set
            {
                this.HostNameField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Template
        {
            get
            {
                return this.TemplateField;
            }
            set
            {
                this.TemplateField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string ResourcePool
        {
            get
            {
                return this.ResourcePoolField;
            }
            set
            {
                this.ResourcePoolField = value;
            }
        }
    }
}
#endif

#if DUPLICATE_CreateHost
// duplicate of 060_ZenvoNorWebConnector/src/Models/Requests/v20110902/PostSnapshot.cs
namespace ZenvoNor.WebConnector.Models.Requests.Jobs
{
    /// <summary>
    /// Job実行要求データ構造(Host作成)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateHost", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CreateHost : ZenvoNor.WebConnector.Models.Requests.Jobs.CreateHostBase
    {

        private ZenvoNor.WebConnector.Models.Base.MachineProfile MachineProfileField;

        private ZenvoNor.WebConnector.Models.Base.NetworkProfiles NetworkProfilesField;

        private ZenvoNor.WebConnector.Models.Base.HostProfile HostProfileField;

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
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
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
    }
}
#endif

namespace ZenvoNor.WebConnector.Models.Requests.v20110902
{
    /// <summary>
    /// Job実行要求データ構造(Snapshot作成)
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateSnapshot", Namespace = "ZenvoNor.WebConnector.Models.Requests.v20110902")]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CreateSnapshot : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private ZenvoNor.WebConnector.Models.Base.StringCollection HostsField;

        private string SnapshotField;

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
        public ZenvoNor.WebConnector.Models.Base.StringCollection Hosts
        {
            get
            {
                return this.HostsField;
            }
            set
            {
                this.HostsField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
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
    }
}

namespace ZenvoNor.WebConnector.Models.Requests.v20110902
{
    /// <summary>
    /// Job実行要求データ構造(Host削除)
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "DeleteHost", Namespace = "ZenvoNor.WebConnector.Models.Requests.v20110902")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class DeleteHost : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private ZenvoNor.WebConnector.Models.Base.StringCollection HostsField;

        private bool DeleteDiskField;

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
        public ZenvoNor.WebConnector.Models.Base.StringCollection Hosts
        {
            get
            {
                return this.HostsField;
            }
            set
            {
                this.HostsField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public bool DeleteDisk
        {
            get
            {
                return this.DeleteDiskField;
            }
            set
            {
                this.DeleteDiskField = value;
            }
        }
    }
}

#if DUPLICATE_DeleteSnapshot
// duplicate of 060_ZenvoNorWebConnector/src/Models/Requests/v20110902/DeleteSnapshot.cs
namespace ZenvoNor.WebConnector.Models.Requests.Jobs
{
    /// <summary>
    /// Job実行要求データ構造(Snapshot削除)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "DeleteSnapshot", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class DeleteSnapshot : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string HostField;

        private ZenvoNor.WebConnector.Models.Base.StringCollection SnapshotsField;

        private bool DeleteAllField;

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
        public string Host
        {
            get
            {
                return this.HostField;
            }
            set
            {
                this.HostField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Snapshots
        {
            get
            {
                return this.SnapshotsField;
            }
            set
            {
                this.SnapshotsField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public bool DeleteAll
        {
            get
            {
                return this.DeleteAllField;
            }
            set
            {
                this.DeleteAllField = value;
            }
        }
    }
}
#endif

namespace ZenvoNor.WebConnector.Models.Requests.v20110902
{
    /// <summary>
    /// Job実行要求データ構造(Host構成変更)のベース型
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.WebConnector.Models.Requests.v20110902.ReconfigureHost))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ReconfigureHostBase", Namespace = "ZenvoNor.WebConnector.Models.Requests.v20110902")]
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.WebConnector.Models.Requests.v20140410.ReconfigureHost))]
    public partial class ReconfigureHostBase : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string HostField;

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
        public string Host
        {
            get
            {
                return this.HostField;
            }
            set
            {
                this.HostField = value;
            }
        }
    }
}

#if DUPLICATE_ReconfigureHost
// duplicate of 060_ZenvoNorWebConnector/src/Models/Requests/v20110902/ReconfigureHost.cs
namespace ZenvoNor.WebConnector.Models.Requests.Jobs
{
    /// <summary>
    /// Job実行要求データ構造(Host構成変更)
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ReconfigureHost", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs")]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class ReconfigureHost : ZenvoNor.WebConnector.Models.Requests.Jobs.ReconfigureHostBase
    {

        private ZenvoNor.WebConnector.Models.Base.MachineProfile MachineProfileField;

        private ZenvoNor.WebConnector.Models.Base.NetworkProfiles NetworkProfilesField;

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
        [System.Runtime.Serialization.DataMemberAttribute()]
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
    }
}
#endif
