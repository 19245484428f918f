/*
 * Describes one device profile entry and routes most of its data to an owned
 * ResourceAllocationBase object. The data members from Name through DeviceName only read and write
 * the matching member of that object, so on the wire they look like flat fields while the object
 * itself is not serialized as a unit. The remaining values are stored here. ParentId through
 * Description pass each new value to AddDiff unless IgnoreDiffFlag is set, while Identifier and
 * ElementId do not. The forwarding properties make no AddDiff call in this class.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class DeviceProfile : ModelBase, IResourceAllocationBase
    {
        private Guid m_Identifier;
        private Guid m_ParentId;
        private Guid m_ResourceAllocationBaseId;
        private int m_Number;
        private bool m_AutomaticAllocation;
        private DeviceMappingType m_DeviceMappingType;
        private string m_MountPoint;
        private string m_DevicePath;
        private string m_Description;

        /// <summary>
        /// The field initializer covers instances built with a constructor. The null check in the
        /// getter covers instances that DataContractSerializer creates without running
        /// initializers; without it, the first forwarded setter would throw NullReferenceException
        /// during deserialization.
        /// </summary>
        private ResourceAllocationBase m_ResourceAllocationBase = new ResourceAllocationBase();
        /// <summary>
        /// This is not a data member and has no setter, so callers reach the object only through
        /// this getter. The getter always returns a non-null instance and creates a fresh one
        /// whenever the field is found null.
        /// </summary>
        public ResourceAllocationBase ResourceAllocationBase
        {
            get
            {
                if (m_ResourceAllocationBase == null)
                {
                    m_ResourceAllocationBase = new ResourceAllocationBase();
                }
                return m_ResourceAllocationBase;
            }
        }

        /// <summary>
        /// Each property from here down to DeviceName reads and writes the same-named member of
        /// ResourceAllocationBase through the getter above. No value is stored in this class, so
        /// any change tracking for these values belongs to that object.
        /// </summary>
        [DataMember]
        public String Name
        {
            get { return this.ResourceAllocationBase.Name; }
            set { this.ResourceAllocationBase.Name = value; }
        }
        [DataMember]
        public ResourceType ResourceType
        {
            get { return this.ResourceAllocationBase.ResourceType; }
            set { this.ResourceAllocationBase.ResourceType = value; }
        }
        [DataMember]
        public String ResourceSubType
        {
            get { return this.ResourceAllocationBase.ResourceSubType; }
            set { this.ResourceAllocationBase.ResourceSubType = value; }
        }
        [DataMember]
        public String AllocationUnits
        {
            get { return this.ResourceAllocationBase.AllocationUnits; }
            set { this.ResourceAllocationBase.AllocationUnits = value; }
        }
        [DataMember]
        public String Address
        {
            get { return this.ResourceAllocationBase.Address; }
            set { this.ResourceAllocationBase.Address = value; }
        }
        [DataMember]
        public Int32 VirtualQuantity
        {
            get { return this.ResourceAllocationBase.VirtualQuantity; }
            set { this.ResourceAllocationBase.VirtualQuantity = value; }
        }
        [DataMember]
        public Int32 Weight
        {
            get { return this.ResourceAllocationBase.Weight; }
            set { this.ResourceAllocationBase.Weight = value; }
        }
        [DataMember]
        public Int32 Limit
        {
            get { return this.ResourceAllocationBase.Limit; }
            set { this.ResourceAllocationBase.Limit = value; }
        }
        [DataMember]
        public Int32 Reservation
        {
            get { return this.ResourceAllocationBase.Reservation; }
            set { this.ResourceAllocationBase.Reservation = value; }
        }
        [DataMember]
        public ProfileSource Source
        {
            get { return this.ResourceAllocationBase.Source; }
            set { this.ResourceAllocationBase.Source = value; }
        }
        [DataMember]
        public String SourceName
        {
            get { return this.ResourceAllocationBase.SourceName; }
            set { this.ResourceAllocationBase.SourceName = value; }
        }
        [DataMember]
        public ProfileRequest Request
        {
            get { return this.ResourceAllocationBase.Request; }
            set { this.ResourceAllocationBase.Request = value; }
        }
        [DataMember]
        public Guid TargetGuid
        {
            get { return this.ResourceAllocationBase.TargetGuid; }
            set { this.ResourceAllocationBase.TargetGuid = value; }
        }
        [DataMember]
        public String DeviceName
        {
            get { return this.ResourceAllocationBase.DeviceName; }
            set { this.ResourceAllocationBase.DeviceName = value; }
        }

        /// <summary>
        /// ElementId overrides the base-class identifier and maps onto Identifier, so both data
        /// members serialize the same Guid, and setting either one skips AddDiff.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get { return Identifier; }
            set { Identifier = value; }
        }

        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        [DataMember]
        public Guid ParentId
        {
            get { return m_ParentId; }
            set
            {
                m_ParentId = value;
                if (!IgnoreDiffFlag)
                {
                    // Every tracked setter stores the value first and then passes the stored
                    // field, so AddDiff always sees the new value. When IgnoreDiffFlag is true,
                    // the assignment still happens and only the report is skipped.
                    AddDiff("ParentId", typeof(Guid).ToString(), m_ParentId);
                }
            }
        }
        /// <summary>
        /// ResourceAllocationBase へのリンク
        /// </summary>
        [DataMember]
        public Guid ResourceAllocationBaseId
        {
            get { return m_ResourceAllocationBaseId; }
            set
            {
                // This Guid is stored apart from the ResourceAllocationBase object above, and
                // nothing here checks that it matches anything held by that object.
                m_ResourceAllocationBaseId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ResourceAllocationBaseId", typeof(Guid).ToString(), m_ResourceAllocationBaseId);
                }
            }
        }
        /// <summary>
        /// 管理番号
        /// </summary>
        [DataMember]
        public int Number
        {
            get { return m_Number; }
            set
            {
                m_Number = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Number", typeof(Int32).ToString(), m_Number);
                }
            }
        }
        /// <summary>
        /// 自動アサイン割り当てフラグ
        /// </summary>
        [DataMember]
        public bool AutomaticAllocation
        {
            get { return m_AutomaticAllocation; }
            set
            {
                m_AutomaticAllocation = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("AutomaticAllocation", typeof(Boolean).ToString(), m_AutomaticAllocation);
                }
            }
        }
        /// <summary>
        /// デバイスマッピングのタイプ
        /// </summary>
        [DataMember]
        public DeviceMappingType DeviceMappingType
        {
            get { return m_DeviceMappingType; }
            set
            {
                m_DeviceMappingType = value;
                if (!IgnoreDiffFlag)
                {
                    // Enum-typed properties pass a literal label, the bare type name, instead of
                    // typeof(...).ToString(). Their label therefore has no namespace, while Guid,
                    // Int32, Boolean and String values are labelled System.Guid, System.Int32 and
                    // so on.
                    AddDiff("DeviceMappingType", "DeviceMappingType", m_DeviceMappingType);
                }
            }
        }
        /// <summary>
        /// マウントポイント
        /// </summary>
        [DataMember]
        public string MountPoint
        {
            get { return m_MountPoint; }
            set
            {
                m_MountPoint = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("MountPoint", typeof(String).ToString(), m_MountPoint);
                }
            }
        }
        /// <summary>
        /// デバイスパス
        /// </summary>
        [DataMember]
        public string DevicePath
        {
            get { return m_DevicePath; }
            set
            {
                m_DevicePath = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("DevicePath", typeof(String).ToString(), m_DevicePath);
                }
            }
        }

        [DataMember]
        public string Description
        {
            get { return m_Description; }
            set
            {
                m_Description = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Description", typeof(String).ToString(), m_Description);
                }
            }
        }
    }
}
