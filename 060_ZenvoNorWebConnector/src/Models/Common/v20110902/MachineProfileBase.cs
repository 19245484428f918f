using System;
using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Common.v20131013;

namespace ZenvoNor.WebConnector.Models.Common.v20110902
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "MachineProfileBase", Namespace = "ZenvoNor.WebConnector.Models.Common.v20110902")]
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20131013.MachineProfile))]
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile))]
    [KnownType(typeof(MachineProfile))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MachineProfileBase: IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private CpuProfile CPUField;
        
        private MemoryProfile MemoryField;
        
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

        [DataMemberAttribute]
        public CpuProfile CPU
        {
            get
            {
                return this.CPUField;
            }
            set
            {
                this.CPUField = value;
            }
        }
        
        [DataMemberAttribute]
        public MemoryProfile Memory
        {
            get
            {
                return this.MemoryField;
            }
            set
            {
                this.MemoryField = value;
            }
        }
    }
}
