/*
 * Lists three monitor kinds as a data contract; members serialize by name, so renaming one changes
 * the wire form.
 */
using System.Collections.Concurrent;
using System.Runtime.Serialization;

namespace Caltetix.SystemMonitor.Performance
{
    [DataContract(Name = "MonitorType", Namespace = "http://schemas.datacontract.org/2004/07/Caltetix.SystemMonitor.Performance")]
    public enum MonitorType
    {
        [EnumMember]
        Node,
        [EnumMember]
        Performance,
        [EnumMember]
        Method
    }
}
