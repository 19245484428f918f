/*
 * Serializable bundle of a server definition, a monitoring profile, a machine detail and a
 * string-to-string variable map. The lower-case property names are used as the serialized member
 * names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class MonitoringHost
    {
        [DataMember]
        public ZenvoNor.Model.ServerDefinition serverDefinition { get; set; }

        [DataMember]
        public ZenvoNor.Model.MonitoringProfile monitoringProfile { get; set; }

        [DataMember]
        public ZenvoNor.Model.MachineDetail machineDetail { get; set; }

        [DataMember]
        public Dictionary<string, string> variables { get; set; }
    }
}
