/*
 * Serializable data naming a server group, a machine, a resource pool and a host name. The
 * camel-case property names become the serialized names.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class RegisterMachineDetail
    {
        [DataMember]
        public Guid serverGroupId { get; set; }

        [DataMember]
        public Guid machineIdentifier { get; set; }

        [DataMember]
        public Guid resourcePoolId { get; set; }

        [DataMember]
        public string hostName { get; set; }
    }
}
