/*
 * Serializable pairing of a machine ID with a parts group and its processor parts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class MachineProcessor
    {
        [DataMember]
        public Guid MachineId { get; set; }

        [DataMember]
        public ZenvoNor.Model.PartsGroup PartsGroup { get; set; }

        [DataMember]
        public List<ZenvoNor.Model.Parts> Processors { get; set; }

        /// <summary>
        /// The constructor stores the given list reference as it is, so later changes by the caller
        /// show through Processors.
        /// </summary>
        public MachineProcessor(Guid machineId, ZenvoNor.Model.PartsGroup partsGroup, List<ZenvoNor.Model.Parts> processors)
        {
            MachineId = machineId;
            PartsGroup = partsGroup;
            Processors = processors;
        }
    }
}
