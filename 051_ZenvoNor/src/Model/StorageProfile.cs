/*
 * Holds one storage item as a data contract: identity and parent links, storage, disk,
 * file-system, controller and pool settings, sizes and location strings. Most setters pass the new
 * value to AddDiff unless IgnoreDiffFlag is set. The members from Name through DeviceName keep no
 * fields of their own. Instead they read and write a lazily created ResourceAllocationBase object,
 * which has no DataMember attribute and so is serialized only through those forwarding properties.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	///----------------------------------------------------------------------
	/// <summary>
	///     Class for Storage Information.
	/// </summary>
	///----------------------------------------------------------------------
	[DataContract]
	public class StorageProfile : ModelBase, IResourceAllocationBase
	{
		#region "DataMembers"

		/// <summary>
		/// ElementId is an alias of Identifier, and neither setter records a diff.
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			get
			{
				return Identifier;
			}
			set
			{
				 Identifier = value;
			}
		}
		

		/// <summary>
		/// Identifier can be reassigned without the change appearing in the diff record.
		/// </summary>
		private Guid m_Identifier;
		[DataMember]
		public Guid Identifier
		{
			get { return m_Identifier; }
			set { m_Identifier = value; }
		}

		private Guid m_ParentId;
		[DataMember]
		public Guid ParentId
		{
			get { return m_ParentId; }
			set { m_ParentId = value;  if (!IgnoreDiffFlag) AddDiff("ParentId", "System.Guid", m_ParentId); }
		}

		private Guid m_ResourceAllocationBaseId;
		[DataMember]
		public Guid ResourceAllocationBaseId
		{
			get { return m_ResourceAllocationBaseId; }
			set { m_ResourceAllocationBaseId = value;  if (!IgnoreDiffFlag) AddDiff("ResourceAllocationBaseId", "System.Guid", m_ResourceAllocationBaseId); }
		}

		/// <summary>
		/// Type, DiskType and FileSystemType pass the name of their enum type as AddDiff's type
		/// string, while primitive members pass System.* names.
		/// </summary>
		private StorageType m_Type;
		[DataMember]
		public StorageType Type
		{
			get { return m_Type; }
			set { m_Type = value;  if (!IgnoreDiffFlag) AddDiff("Type", "StorageType", m_Type); }
		}

		private DiskType m_DiskType;
		[DataMember]
		public DiskType DiskType
		{
			get { return m_DiskType; }
			set { m_DiskType = value;  if (!IgnoreDiffFlag) AddDiff("DiskType", "DiskType", m_DiskType); }
		}
		
		/// <summary>
		/// Size and Usage are int, while PhysicalSize and ConsumedSize are long, so only the latter
		/// pair can hold values above Int32.MaxValue.
		/// </summary>
		private int m_Size;
		[DataMember]
		public int Size
		{
			get { return m_Size; }
			set { m_Size = value;  if (!IgnoreDiffFlag) AddDiff("Size", "System.Int32", m_Size); }
		}
		
		private int m_Usage;
		[DataMember]
		public int Usage
		{
			get { return m_Usage; }
			set { m_Usage = value;  if (!IgnoreDiffFlag) AddDiff("Usage", "System.Int32", m_Usage); }
		}
		
		/// <summary>
		/// String members accept null without checks, and AddDiff then receives null as the value.
		/// </summary>
		private string m_Location;
		[DataMember]
		public string Location
		{
			get { return m_Location; }
			set { m_Location = value;  if (!IgnoreDiffFlag) AddDiff("Location", "System.String", m_Location); }
		}
		
		private FileSystemType m_FileSystemType;
		[DataMember]
		public FileSystemType FileSystemType
		{
			get { return m_FileSystemType; }
			set { m_FileSystemType = value;  if (!IgnoreDiffFlag) AddDiff("FileSystemType", "FileSystemType", m_FileSystemType); }
		}
		
		private string m_MountPoint;
		[DataMember]
		public string MountPoint
		{
			get { return m_MountPoint; }
			set { m_MountPoint = value;  if (!IgnoreDiffFlag) AddDiff("MountPoint", "System.String", m_MountPoint); }
		}
		
		private string m_DevicePath;
		[DataMember]
		public string DevicePath
		{
			get { return m_DevicePath; }
			set { m_DevicePath = value;  if (!IgnoreDiffFlag) AddDiff("DevicePath", "System.String", m_DevicePath); }
		}
		
		/// <summary>
		/// IndexId, Number and Position are plain ints, and no range is checked, so negative values
		/// are stored as given.
		/// </summary>
		private int m_IndexId;
		[DataMember]
		public int IndexId
		{
			get { return m_IndexId; }
			set { m_IndexId = value;  if (!IgnoreDiffFlag) AddDiff("IndexId", "System.Int32", m_IndexId); }
		}
		
		private int m_Number;
		[DataMember]
		public int Number
		{
			get { return m_Number; }
			set { m_Number = value;  if (!IgnoreDiffFlag) AddDiff("Number", "System.Int32", m_Number); }
		}
		
		/// <summary>
		/// ExtendedAddress is stored in this object and is separate from the forwarded Address
		/// property.
		/// </summary>
		private string m_ExtendedAddress;
		[DataMember]
		public string ExtendedAddress
		{
			get { return m_ExtendedAddress; }
			set { m_ExtendedAddress = value;  if (!IgnoreDiffFlag) AddDiff("ExtendedAddress", "System.String", m_ExtendedAddress); }
		}
		
		private string m_SerialNumber;
		[DataMember]
		public string SerialNumber
		{
			get { return m_SerialNumber; }
			set { m_SerialNumber = value;  if (!IgnoreDiffFlag) AddDiff("SerialNumber", "System.String", m_SerialNumber); }
		}
		
		private string m_PoolId;
		[DataMember]
		public string PoolId
		{
			get { return m_PoolId; }
			set { m_PoolId = value;  if (!IgnoreDiffFlag) AddDiff("PoolId", "System.String", m_PoolId); }
		}

		private string m_Condition;
		[DataMember]
		public string Condition
		{
			get { return m_Condition; }
			set { m_Condition = value; if (!IgnoreDiffFlag) AddDiff("Condition", "System.String", m_Condition); }
		}

		private string m_Description;
		[DataMember]
		public string Description
		{
			get { return m_Description; }
			set { m_Description = value; if (!IgnoreDiffFlag) AddDiff("Description", "System.String", m_Description); }
		}
		
		private string m_UniqueId;
		[DataMember]
		public string UniqueId
		{
			get { return m_UniqueId; }
			set { m_UniqueId = value; if (!IgnoreDiffFlag) AddDiff("UniqueId", "System.String", m_UniqueId); }
		}

		private string m_RemoteHostName;
		[DataMember]
		public string RemoteHostName
		{
			get { return m_RemoteHostName; }
			set { m_RemoteHostName = value;  if (!IgnoreDiffFlag) AddDiff("RemoteHostName", "System.String", m_RemoteHostName); }
		}

		private int m_Position;
		[DataMember]
		public int Position
		{
			get { return m_Position; }
			set { m_Position = value;  if (!IgnoreDiffFlag) AddDiff("Position", "System.Int32", m_Position); }
		}
		
		/// <summary>
		/// The initializer covers normal construction. The null check in the getter covers objects
		/// built by DataContractSerializer, which skips constructors and field initializers. After
		/// deserialization, the first forwarded setter therefore creates the instance before
		/// writing into it.
		/// </summary>
		private ResourceAllocationBase m_ResourceAllocationBase = new ResourceAllocationBase();
		/// <summary>
		/// It has no setter and no DataMember attribute, so the instance cannot be replaced from
		/// outside and is not serialized as a unit.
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
		/// The forwarding members pass values straight through to ResourceAllocationBase and make
		/// no AddDiff call here, whatever IgnoreDiffFlag holds.
		/// </summary>
		[DataMember]
		public string Name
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
		public string ResourceSubType
		{
			get { return this.ResourceAllocationBase.ResourceSubType; }
			set { this.ResourceAllocationBase.ResourceSubType = value; }
		}

		[DataMember]
		public string AllocationUnits
		{
			get { return this.ResourceAllocationBase.AllocationUnits; }
			set { this.ResourceAllocationBase.AllocationUnits = value; }
		}

		[DataMember]
		public string Address
		{
			get { return this.ResourceAllocationBase.Address; }
			set { this.ResourceAllocationBase.Address = value; }
		}

		[DataMember]
		public int VirtualQuantity
		{
			get { return this.ResourceAllocationBase.VirtualQuantity; }
			set { this.ResourceAllocationBase.VirtualQuantity = value; }
		}

		[DataMember]
		public int Weight
		{
			get { return this.ResourceAllocationBase.Weight; }
			set { this.ResourceAllocationBase.Weight = value; }
		}

		[DataMember]
		public int Limit
		{
			get { return this.ResourceAllocationBase.Limit; }
			set { this.ResourceAllocationBase.Limit = value; }
		}

		[DataMember]
		public int Reservation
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
		public string SourceName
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
		public string DeviceName
		{
			get { return this.ResourceAllocationBase.DeviceName; }
			set { this.ResourceAllocationBase.DeviceName = value; }
		}

		/// <summary>
		/// ControllerId, CapabilityType, ControllerType and BusNumber go back to the diff-recording
		/// pattern after the forwarding block.
		/// </summary>
		private Guid m_ControllerId;
		[DataMember]
		public Guid ControllerId
		{
			get { return m_ControllerId; }
			set { m_ControllerId = value; if (!IgnoreDiffFlag) AddDiff("ControllerId", "System.Guid", m_ControllerId); }
		}

		private StorageCapabilityType m_CapabilityType;
		[DataMember]
		public StorageCapabilityType CapabilityType
		{
			get { return m_CapabilityType; }
			set { m_CapabilityType = value; if (!IgnoreDiffFlag) AddDiff("CapabilityType", "StorageCapabilityType", m_CapabilityType); }
		}
		
		/// <summary>
		/// From DiskPartitionId through Tag, the setters only store the value and never call
		/// AddDiff, so changes to these fields leave no diff entry even when IgnoreDiffFlag is
		/// false.
		/// </summary>
		private Guid m_DiskPartitionId;
		[DataMember]
		public Guid DiskPartitionId
		{
			get { return m_DiskPartitionId; }
			set { m_DiskPartitionId = value; }
		}

		private StoragePoolType m_PoolType;
		[DataMember]
		public StoragePoolType PoolType
		{
			get { return m_PoolType; }
			set { m_PoolType = value; }
		}
		
		/// <summary>
		/// No relation between PhysicalSize, ConsumedSize and Size is enforced, so ConsumedSize may
		/// be larger than PhysicalSize.
		/// </summary>
		private long m_PhysicalSize;
		[DataMember]
		public long PhysicalSize
		{
			get { return m_PhysicalSize; }
			set { m_PhysicalSize = value; }
		}
		
		private long m_ConsumedSize;
		[DataMember]
		public long ConsumedSize
		{
			get { return m_ConsumedSize; }
			set { m_ConsumedSize = value; }
		}

		private ControllerType m_ControllerType;
		[DataMember]
		public ControllerType ControllerType
		{
			get { return m_ControllerType; }
			set { m_ControllerType = value; if (!IgnoreDiffFlag) AddDiff("ControllerType", "ControllerType", m_ControllerType); }
		}

		private int m_BusNumber;
		[DataMember]
		public int BusNumber
		{
			get { return m_BusNumber; }
			set { m_BusNumber = value; if (!IgnoreDiffFlag) AddDiff("BusNumber", "System.Int32", m_BusNumber); }
		}
		
		private string m_RaidType;
		[DataMember]
		public string RaidType
		{
			get { return m_RaidType; }
			set { m_RaidType = value; }
		}
		
		private string m_DiskStandardType;
		[DataMember]
		public string DiskStandardType
		{
			get { return m_DiskStandardType; }
			set { m_DiskStandardType = value; }
		}
		
		private string m_Tag;
		[DataMember]
		public string Tag
		{
			get { return m_Tag; }
			set { m_Tag = value; }
		}
		
		/// <summary>
		/// These are auto-implemented properties, and like the fields just above they record no
		/// diff.
		/// </summary>
		[DataMember]
		public Guid VMDiskPartitionId { get; set; }

		[DataMember]
		public string PhysicalName { get; set; }

		#endregion
	}

	/// <summary>
	/// The collection contract serializes a list of StorageProfile items as repeated elements, and
	/// its behavior comes from ModelCollection.
	/// </summary>
	[CollectionDataContract]
	public class StorageProfileCollection : ModelCollection<StorageProfile>
	{
	}
}
