/*
 * Lists seven statistic kinds as a data contract whose members serialize by their names.
 */
using System.Collections.Concurrent;
using System.Runtime.Serialization;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// The explicit contract name and namespace keep the serialized identity fixed if the type
    /// moves.
    /// </summary>
    [DataContract(Name = "StatisticalMode", Namespace = "http://schemas.datacontract.org/2004/07/Caltetix.SystemMonitor.Performance")]
    public enum StatisticalMode
    {
        [EnumMember]
        Maximum,
        [EnumMember]
        UpperRange,
        [EnumMember]
        Average,
        [EnumMember]
        LowerRange,
        [EnumMember]
        Minimum,
        [EnumMember]
        WeightAverage,
        [EnumMember]
        Summation
    }
}
