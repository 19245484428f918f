namespace ZenvoNor.WebConnector.Models.Common.v20131013
{
    /// <summary>
    /// マシンプロファイル (version 2013-10-13: the disks are given as v20131013 disk profiles)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "MachineProfile", Namespace = "ZenvoNor.WebConnector.Models.Common.v20131013")]
    public class MachineProfile : ZenvoNor.WebConnector.Models.Common.v20110902.MachineProfileBase
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20131013.DiskProfiles Disks { get; set; }
    }
}
