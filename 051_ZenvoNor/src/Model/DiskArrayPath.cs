/*
 * Flat record naming a disk array, one of its controllers, a location, an address, a parts id and
 * a machine, with the disk array, controller and machine each carried both by name and by Guid;
 * every property is an auto-property with no checks.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ディスクアレイパスエンティティ
    /// </summary>
    public class DiskArrayPath
    {
        [DataMember]
        public string DiskArrayName { get; set; }

        [DataMember]
        public Guid DiskArrayId { get; set; }

        [DataMember]
        public string ControllerName { get; set; }

        [DataMember]
        public Guid ControllerId { get; set; }

        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public Guid PartsId { get; set; }

        [DataMember]
        public string MachineName { get; set; }

        [DataMember]
        public Guid MachineId { get; set; }

    }
}
