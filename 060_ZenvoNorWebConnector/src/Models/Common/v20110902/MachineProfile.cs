using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20110902
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "MachineProfile", Namespace = "ZenvoNor.WebConnector.Models.Common.v20110902")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MachineProfile: MachineProfileBase
    {
        
        private DiskProfiles DisksField;
        
        [DataMemberAttribute()]
        public DiskProfiles Disks
        {
            get
            {
                return this.DisksField;
            }
            set
            {
                this.DisksField = value;
            }
        }
    }   
}
