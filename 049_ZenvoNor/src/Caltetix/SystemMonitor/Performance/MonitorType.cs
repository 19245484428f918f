namespace Caltetix.SystemMonitor.Performance
{
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// 監視対象の種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="MonitorType", Namespace="http://schemas.datacontract.org/2004/07/Caltetix.SystemMonitor.Performance")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum MonitorType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Node = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Performance = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Method = 2,
    }
}
