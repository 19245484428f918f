namespace Caltetix.SystemMonitor.Performance
{
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// データ変換方式を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="StatisticalMode", Namespace="http://schemas.datacontract.org/2004/07/Caltetix.SystemMonitor.Performance")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum StatisticalMode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Maximum = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpperRange = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Average = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LowerRange = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Minimum = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WeightAverage = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Summation = 6,
    }
}
