/*
 * Declares serializable request shapes that derive from OperationContractSpec. A datastore request
 * carries one machine's Guid, and its create variant adds a storage profile and custom properties.
 * A maintenance request covers several machines at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public abstract class DatastoreSpec : OperationContractSpec
    {
        [DataMember]
        public Guid MachineId { get; set; }
    }

    [DataContract]
    public class CreateDatastoreSpec : DatastoreSpec
    {
        [DataMember]
        public ZenvoNor.Model.StorageProfile StorageProfile { get; set; }

        [DataMember]
        public CustomProperty[] Properties { get; set; }
    }

    [DataContract]
    public class SetMaintenanceOwnerSpec : OperationContractSpec
    {
        [DataMember]
        public Guid[] MachineIds { get; set; }
        [DataMember]
        public MachineStatusMode Mode { get; set; }
        /// <summary>
        /// Keyed by MaintenanceOwner, so each owner holds at most one Boolean entry.
        /// </summary>
        [DataMember]
        public Dictionary<MaintenanceOwner, Boolean> Owner { get; set; }
        [DataMember]
        public DiskMoveOption DiskMoveOption { get; set; }
    }
}
