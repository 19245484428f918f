/*
 * Wraps inventory model objects in structure nodes that form a tree. Disk partitions can nest
 * another partition and hold datastore files. Virtual switches hold ports, VLANs and private
 * VLANs, and VLANs hold traffic shaping policies. Each container's EnumerateAll flattens its
 * subtree lazily, yielding itself first and then each child's own enumeration in field order. Some
 * identifiers are kept both in a field and in the model's ExtendedParameters: constructors that
 * take a model read the stored value, and the Note methods write a new value to both places.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;


namespace ZenvoNor.Provider.VM
{
    #region Inventories

    public class DiskPartitionStructure : StructureBase<Model.DiskPartition>
    {
        public DiskPartitionStructure()
            : base()
        {
        }

        public DiskPartitionStructure(Model.DiskPartition model)
            : base(model)
        {
            // Restores a manager id saved earlier through NoteManagerId; if the key is missing,
            // ManagerId has no value.
            model.ExtendedParameters.TryGetValue("ManagerId", out this.managerId);
        }

        internal string ManagerId
        {
            get { return (this.managerId); }
        }

        public DiskPartitionStructure DiskPartition
        {
            get { return (this.diskPartition); }
            set { this.diskPartition = value; }
        }

        /// <summary>
        /// Returns the live list, so callers populate the partition by adding to this collection.
        /// </summary>
        public ICollection<DatastoreFileStructure> DatastoreFileCollection
        {
            get { return (this.datastoreFileList); }
        }

        /// <summary>
        /// A separate list that EnumerateAll never visits, so files held only here stay out of the
        /// flattened tree.
        /// </summary>
        internal ICollection<DatastoreFileStructure> CachedDatastoreFiles
        {
            get { return (this.cachedDatastoreFiles); }
        }

        public bool SkipDatastoreFile
        {
            get { return (this.skipDatastoreFile); }
            set { this.skipDatastoreFile = value; }
        }

        internal bool SetUniqueId
        {
            get { return (this.setUniqueId); }
        }

        public string UniqueId
        {
            get { return (this.uniqueId); }
            // Assigning also raises SetUniqueId, so an explicit assignment, even of null, can be
            // told apart from never having been assigned.
            set { this.setUniqueId = true; this.uniqueId = value; }
        }

        internal bool IsFaulty
        {
            get { return (this.isFaulty); }
            set { this.isFaulty = value; }
        }

        internal bool FromVM
        {
            get { return (this.fromVM); }
            set { this.fromVM = value; }
        }

        /// <summary>
        /// Pre-order walk: this node, then the nested partition's whole subtree, then each
        /// datastore file's subtree in list order.
        /// </summary>
        public override IEnumerable<IStructure> EnumerateAll()
        {
            yield return (this);

            if (this.diskPartition != null)
            {
                foreach (var i in this.diskPartition.EnumerateAll())
                {
                    yield return (i);
                }
            }

            foreach (var j in this.datastoreFileList)
            {
                foreach (var k in j.EnumerateAll())
                {
                    yield return (k);
                }
            }
        }

        /// <summary>
        /// Records the id on this node and its model, then passes it down the nested-partition
        /// chain. Suppose A nests B and B nests A, and A.NoteManagerId(g) is called. A stores g and
        /// calls B, B stores g and calls A, and A finds g already stored and returns. A repeated id
        /// also leaves the model entry unwritten.
        /// </summary>
        internal void NoteManagerId(Guid id)
        {
            var newValue = (id.ToString());
            if (newValue == this.managerId)
            {
                // 再帰処理防止
                return;
            }
            this.managerId = newValue;
            Model.ExtendedParameters["ManagerId"] = this.ManagerId;

            if (this.diskPartition != null)
            {
                this.diskPartition.NoteManagerId(id);
            }
        }

        /// <summary>
        /// Only the presence of the key matters here; its value is never read.
        /// </summary>
        internal bool IsObsolete
        {
            get { return (Model.ExtendedParameters.ContainsKey("DatacenterBelonged")); }
        }

        // vSphereマネージャが管理するオブジェクト固有の情報。
        private string managerId;

        private DiskPartitionStructure diskPartition;
        private List<DatastoreFileStructure> datastoreFileList = new List<DatastoreFileStructure>();
        private List<DatastoreFileStructure> cachedDatastoreFiles = new List<DatastoreFileStructure>();

        private bool skipDatastoreFile;

        private bool setUniqueId;
        private string uniqueId;

        private bool isFaulty;
        private bool fromVM;
    }

    /// <summary>
    /// Adds no state or traversal of its own and relies on the base class for both constructors and
    /// enumeration.
    /// </summary>
    public class DatastoreFileStructure : StructureBase<Model.DatastoreFile>
    {
        public DatastoreFileStructure()
            : base()
        {
        }

        public DatastoreFileStructure(Model.DatastoreFile model)
            : base(model)
        {
        }
    }

    public class VirtualSwitchStructure : StructureBase<Model.NetworkDevice>
    {
        public VirtualSwitchStructure()
            : base()
        {
        }

        /// <summary>
        /// Picks up a datacenter id stored by an earlier NoteDatacenterId.
        /// </summary>
        public VirtualSwitchStructure(Model.NetworkDevice model)
            : base(model)
        {
            Model.ExtendedParameters.TryGetValue("DatacenterId", out this.datacenterId);
        }

        internal string DatacenterId
        {
            get { return (this.datacenterId); }
        }

        public ICollection<DevicePortStructure> DevicePortCollection
        {
            get { return (this.devicePortList); }
        }

        public ICollection<DeviceVlanStructure> DeviceVlanCollection
        {
            get { return (this.deviceVlanList); }
        }

        public ICollection<PrivateVlanStructure> PrivateVlanCollection
        {
            get { return (this.privateVlanList); }
        }

        /// <summary>
        /// Yields the switch, then every port subtree, then every VLAN subtree, then every private
        /// VLAN subtree. A VLAN object that is referenced by a port and is also in
        /// DeviceVlanCollection comes out once through each path.
        /// </summary>
        public override IEnumerable<IStructure> EnumerateAll()
        {
            yield return (this);

            foreach (var i in this.devicePortList)
            {
                foreach (var j in i.EnumerateAll())
                {
                    yield return (j);
                }
            }

            foreach (var k in this.deviceVlanList)
            {
                foreach (var l in k.EnumerateAll())
                {
                    yield return (l);
                }
            }

            foreach (var m in this.privateVlanList)
            {
                foreach (var n in m.EnumerateAll())
                {
                    yield return (n);
                }
            }
        }

        /// <summary>
        /// Unlike NoteManagerId, there is no equality check and nothing is propagated: each call
        /// overwrites both the field and the model entry.
        /// </summary>
        internal void NoteDatacenterId(Guid id)
        {
            this.datacenterId = (id.ToString());
            Model.ExtendedParameters["DatacenterId"] = this.DatacenterId;
        }

        private string datacenterId;

        private List<DevicePortStructure> devicePortList = new List<DevicePortStructure>();
        private List<DeviceVlanStructure> deviceVlanList = new List<DeviceVlanStructure>();
        private List<PrivateVlanStructure> privateVlanList = new List<PrivateVlanStructure>();
    }

    public class DevicePortStructure : StructureBase<Model.DevicePort>
    {
        public DevicePortStructure()
            : base()
        {
        }

        public DevicePortStructure(Model.DevicePort model)
            : base(model)
        {
        }

        public DeviceVlanStructure DeviceVlan
        {
            get { return (this.deviceVlan); }
            set { this.deviceVlan = value; }
        }

        /// <summary>
        /// A port's subtree is the port followed by its single VLAN's subtree, if a VLAN is set.
        /// </summary>
        public override IEnumerable<IStructure> EnumerateAll()
        {
            yield return (this);

            if (this.deviceVlan != null)
            {
                foreach (var i in this.deviceVlan.EnumerateAll())
                {
                    yield return (i);
                }
            }
        }

        private DeviceVlanStructure deviceVlan;
    }

    public class DeviceVlanStructure : StructureBase<Model.DeviceVlan>
    {
        public DeviceVlanStructure()
            : base()
        {
        }

        public DeviceVlanStructure(Model.DeviceVlan model)
            : base(model)
        {
        }

        public ICollection<TrafficShapingPolicyStructure> TrafficShapingPolicyCollection
        {
            get { return (this.tspList); }
        }

        /// <summary>
        /// Yields the VLAN, then each traffic shaping policy's enumeration in list order.
        /// </summary>
        public override IEnumerable<IStructure> EnumerateAll()
        {
            yield return (this);

            foreach (var i in this.tspList)
            {
                foreach (var j in i.EnumerateAll())
                {
                    yield return (j);
                }
            }
        }

        private List<TrafficShapingPolicyStructure> tspList = new List<TrafficShapingPolicyStructure>();
    }

    /// <summary>
    /// Has no children here, so any enumeration it produces comes from the base class.
    /// </summary>
    public class PrivateVlanStructure : StructureBase<Model.PrivateVlan>
    {
        public PrivateVlanStructure()
            : base()
        {
        }

        public PrivateVlanStructure(Model.PrivateVlan model)
            : base(model)
        {
        }
    }

    /// <summary>
    /// Reached through DeviceVlanStructure.EnumerateAll and adds nothing to the base class.
    /// </summary>
    public class TrafficShapingPolicyStructure : StructureBase<Model.TrafficShapingPolicy>
    {
        public TrafficShapingPolicyStructure()
            : base()
        {
        }

        public TrafficShapingPolicyStructure(Model.TrafficShapingPolicy model)
            : base(model)
        {
        }
    }

    /// <summary>
    /// Stands outside both trees in this file and only pairs the base constructors with its model
    /// type.
    /// </summary>
    public class InstalledSoftwareStructure : StructureBase<Model.InstalledSoftware>
    {
        public InstalledSoftwareStructure()
            : base()
        {
        }

        public InstalledSoftwareStructure(Model.InstalledSoftware model)
            : base(model)
        {
        }
    }

    /// <summary>
    /// Same shape as InstalledSoftwareStructure: base construction only, with no extra fields or
    /// traversal.
    /// </summary>
    public class MachineConfigurationStructure : StructureBase<Model.MachineConfiguration>
    {
        public MachineConfigurationStructure()
            : base()
        {
        }

        public MachineConfigurationStructure(Model.MachineConfiguration model)
            : base(model)
        {
        }
    }

    #endregion
}
