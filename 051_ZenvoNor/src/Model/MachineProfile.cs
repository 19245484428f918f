/*
 * Holds one machine's profile as a data contract with these parts: a computer-system part, memory
 * and CPU allocations, lists of network, storage and device profiles, and custom settings.
 * Identifier and ProfileName have no fields of their own and read and write through the
 * computer-system part. Copy deep-copies another profile into this one member by member.
 * FindCustomProperty looks up a custom setting by name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Datacontract for profile setting.
	/// </summary>
	[DataContract]
	public class MachineProfile : IModelSerializable
	{
		private ComputerSystemProfile m_ComputerSystemProfile;
		private ResourceAllocationBase m_MemoryProfile;
		private ResourceAllocationBase m_CpuProfile;
		/// <summary>
		/// The data contract serializer builds objects without running constructors or field
		/// initializers, so after deserialization these lists can still be null; each list getter
		/// re-creates its list in that case.
		/// </summary>
		private IList<NetworkProfile> m_NetworkProfiles = new List<NetworkProfile>();
		private IList<StorageProfile> m_StorageProfiles = new List<StorageProfile>();
		private IList<DeviceProfile> m_DeviceProfiles = new List<DeviceProfile>();
		private CustomSettingProfile m_CustomSettingProfile;

		/// <summary>
		/// ComputerSystem Profile
		/// </summary>
		[DataMember]
		public ComputerSystemProfile ComputerSystemProfile
		{
			get { return m_ComputerSystemProfile; }
			set { m_ComputerSystemProfile = value; }
		}

		/// <summary>
		/// Memory Profile
		/// </summary>
		[DataMember]
		public ResourceAllocationBase MemoryProfile
		{
			get { return m_MemoryProfile; }
			set { m_MemoryProfile = value; }
		}

		/// <summary>
		/// CPU Profile
		/// </summary>
		[DataMember]
		public ResourceAllocationBase CpuProfile
		{
			get { return m_CpuProfile; }
			set { m_CpuProfile = value; }
		}

		/// <summary>
		/// NetworkProfile List
		/// </summary>
		[DataMember]
		public IList<NetworkProfile> NetworkProfiles
		{
			get
			{
				// Because of this lazy re-creation the getter never returns null, so Copy can call
				// Count and Add without a null check.
				if (m_NetworkProfiles == null)
					m_NetworkProfiles = new List<NetworkProfile>();
				return m_NetworkProfiles;
			}
			// The setter is private so the serializer can still assign the list, while callers
			// must add to the list they get back: the serializer's array is kept as a list.
			private set
			{
				m_NetworkProfiles = value == null ? null : new List<NetworkProfile>(value);
			}
		}

		/// <summary>
		/// StorageProfile List
		/// </summary>
		[DataMember]
		public IList<StorageProfile> StorageProfiles
		{
			get
			{
				if (m_StorageProfiles == null)
					m_StorageProfiles = new List<StorageProfile>();
				return m_StorageProfiles;
			}
			private set
			{
				m_StorageProfiles = value == null ? null : new List<StorageProfile>(value);
			}
		}

		/// <summary>
		/// DeviceProfile List
		/// </summary>
		[DataMember]
		public IList<DeviceProfile> DeviceProfiles
		{
			get
			{
				if (m_DeviceProfiles == null)
					m_DeviceProfiles = new List<DeviceProfile>();
				return m_DeviceProfiles;
			}
			// Unlike the network and storage setters, this one keeps the passed list itself rather
			// than a copy, and it stores null as given until the getter replaces it.
			private set
			{
				m_DeviceProfiles = value;
			}
		}

		[DataMember]
		public CustomSettingProfile CustomSettingProfile
		{
			get { return m_CustomSettingProfile; }
			set { m_CustomSettingProfile = value; }
		}


		/// <summary>
		/// Get or set Identifier
		/// </summary>
		[DataMember]
		public Guid Identifier
		{
			// Returns Guid.Empty when no computer-system part is set; otherwise the value lives on
			// that part, so replacing ComputerSystemProfile also changes this result.
			get {
					if (m_ComputerSystemProfile == null)
						return Guid.Empty;
					return m_ComputerSystemProfile.Identifier;
			}
			// With no computer-system part the value is dropped. Under the serializer's default
			// alphabetical member order, ComputerSystemProfile is read before Identifier and
			// ProfileName, so deserialized values land on the part it created.
			private set {
				if (m_ComputerSystemProfile != null)
					m_ComputerSystemProfile.Identifier = value;
			}

		}

		/// <summary>
		/// Get or set Profile Name
		/// </summary>
		[DataMember]
		public string ProfileName
		{
			get {
					if (m_ComputerSystemProfile == null)
						return null;
					return m_ComputerSystemProfile.ProfileName;
			}
			private set {
				if (m_ComputerSystemProfile != null)
					m_ComputerSystemProfile.ProfileName = value;
			}
		}


		#region Methods

		/// <summary>
		/// source must not be null. Each non-null member of source is cloned into a new instance
		/// filled by that type's Copy&lt;T&gt;; a member that is null in source leaves this
		/// profile's value as it was rather than clearing it.
		/// </summary>
		public void Copy(MachineProfile source)
		{
			if (source.ComputerSystemProfile != null)
			{
				this.m_ComputerSystemProfile = new ComputerSystemProfile();
				this.m_ComputerSystemProfile.Copy< ComputerSystemProfile>(source.ComputerSystemProfile);
			}
			if (source.MemoryProfile != null)
			{
				this.m_MemoryProfile = new ResourceAllocationBase();
				this.m_MemoryProfile.Copy<ResourceAllocationBase>(source.MemoryProfile);
			}
			if (source.CpuProfile != null)
			{
				this.m_CpuProfile = new ResourceAllocationBase();
				this.m_CpuProfile.Copy<ResourceAllocationBase>(source.CpuProfile);
			}
			// List items are appended, not replaced: copying a source with 2 network profiles into
			// a profile that already holds 1 leaves 3.
			if (source.NetworkProfiles.Count > 0)
			{
				foreach (NetworkProfile src in source.NetworkProfiles)
				{
					NetworkProfile dest = new NetworkProfile();
					dest.Copy<NetworkProfile>(src);
					this.NetworkProfiles.Add(dest);
				}
			}
			if (source.StorageProfiles.Count > 0)
			{
				foreach (StorageProfile src in source.StorageProfiles)
				{
					StorageProfile dest = new StorageProfile();
					dest.Copy<StorageProfile>(src);
					this.StorageProfiles.Add(dest);
				}
			}
			if (source.DeviceProfiles.Count > 0)
			{
				foreach (DeviceProfile src in source.DeviceProfiles)
				{
					DeviceProfile dest = new DeviceProfile();
					dest.Copy<DeviceProfile>(src);
					this.DeviceProfiles.Add(dest);
				}
			}
			if ( source.CustomSettingProfile != null )
			{
				this.m_CustomSettingProfile = new CustomSettingProfile();
				this.m_CustomSettingProfile.Copy<CustomSettingProfile>(source.CustomSettingProfile);
			}
		}

		#region CustomPropertyComparisonMethods

		/// <summary>
		/// Returns the first custom property whose name equals findKey ignoring case, so "Cpu"
		/// matches "CPU". A null key, missing custom settings or no match gives null, and
		/// properties with a null name are skipped.
		/// </summary>
		public CustomProperty FindCustomProperty(string findKey)
		{
			if (findKey == null || this.CustomSettingProfile == null)
				return null;
			foreach (CustomProperty source in this.CustomSettingProfile.Properties)
			{
				if (source.Name != null && string.Compare(findKey, source.Name, true) == 0)
					return source;
			}//end of foreach
			return null;
		}
		#endregion
		#endregion

	} //End of class MachineProfile
} //End of namespace ZenvoNor.Model
