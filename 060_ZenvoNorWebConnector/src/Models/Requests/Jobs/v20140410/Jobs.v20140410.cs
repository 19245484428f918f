using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410
{
    /// <summary>
    /// Job実行要求データ構造(Host作成)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateHost", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410")]
    public partial class CreateHost : ZenvoNor.WebConnector.Models.Requests.Jobs.CreateHostBase
    {

        private ZenvoNor.WebConnector.Models.Base.v20140410.MachineProfile MachineProfileField;

        private ZenvoNor.WebConnector.Models.Base.v20140410.HostProfile HostProfileField;

        private ZenvoNor.WebConnector.Models.Base.v20131013.NetworkProfileRequests NetworkProfilesField;

        private string VMNameField;

        private bool InstallManuallyField;

        private string HostSystemField;

        private string DatastoreField;

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.v20140410.MachineProfile MachineProfile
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
        public ZenvoNor.WebConnector.Models.Base.v20140410.HostProfile HostProfile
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
        public ZenvoNor.WebConnector.Models.Base.v20131013.NetworkProfileRequests NetworkProfiles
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

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public bool InstallManually
        {
            get
            {
                return this.InstallManuallyField;
            }
            set
            {
                this.InstallManuallyField = value;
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
    }
}
