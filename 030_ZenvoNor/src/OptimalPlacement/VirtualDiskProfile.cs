/*
 * Describes the disks a VM needs and tests storages against them. VirtualDiskProfile wraps a
 * StorageProfile, taking its allocation unit and its required tags from the Condition keywords. It
 * decides whether a storage fits by type, location and tags, or by an exact match with a pinned
 * storage. It remembers each storage's verdict and writes the chosen storage back into the
 * profile. VirtualDiskProfileSet collects profiles, keeps summary flags about them, pins one
 * storage for all of them, and sorts them largest first.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	public class VirtualDiskProfileSet
	{
		private List<VirtualDiskProfile> profiles = new List<VirtualDiskProfile>();
		private bool hasSystemDisk = false;
		private bool hasRequirements = false;
		private bool hasVirtualDisk = false;
		private bool hasRawDevice = false;
		private bool hasDummy = false;

		public List<VirtualDiskProfile> All { get { return profiles; } }
		public int Count { get { return profiles.Count; } }
		public bool HasSystemDisk { get { return hasSystemDisk; } }
		public bool HasRequirements { get { return hasRequirements; } }
		public bool HasVirtualDisk { get { return hasVirtualDisk; } }
		public bool HasRawDevice { get { return hasRawDevice; } }

		/// <summary>
		/// The flags only ever turn on and are never cleared. Every profile sets exactly one of raw
		/// or virtual.
		/// </summary>
		public void Add(VirtualDiskProfile profile)
		{
			if (profile.IsSystemDisk) hasSystemDisk = true;
			if (profile.HasRequirements) hasRequirements = true;
			if (profile.IsRaw) hasRawDevice = true;
			else hasVirtualDisk = true;
			profiles.Add(profile);
		}

		public void SetSpecifiedStorage(StoragePerformance storage)
		{
			foreach (VirtualDiskProfile profile in profiles) profile.SetSpecifiedStorage(storage);
		}

		public bool HasDummy { get { return hasDummy; } set { hasDummy = value; } }

		/// <summary>
		/// The comparer puts the larger size first, so sizes 10, 40, 20 become 40, 20, 10.
		/// List.Sort is unstable, so profiles of equal size may come out in any order.
		/// </summary>
		public void SortBySizeDescending()
		{
			profiles.Sort(delegate(VirtualDiskProfile p1, VirtualDiskProfile p2)
			{
				if (p1.Size > p2.Size) return -1;
				else if (p1.Size < p2.Size) return 1;
				else return 0;
			});
		}
	}

	public class VirtualDiskProfile
	{
		private StorageProfile profile;
		private int unitSize;

		private HashSet<string> requiredTags = new HashSet<string>();

		private Dictionary<Guid, bool> storageResults = new Dictionary<Guid, bool>();
		private StoragePerformance specified = null;

		public Guid Id { get { return profile.Identifier; } }
		/// <summary>
		/// The StorageProfile hash code, used only to tell profiles apart in log lines.
		/// </summary>
		public int Code { get { return profile.GetHashCode(); } }
		public int Size { get { return profile.Size; } }
		public StorageType Type { get { return profile.Type; } }
		public DiskType DiskType { get { return profile.DiskType; } }
		public string Location { get { return profile.Location; } }
		public string Condition { get { return profile.Condition; } }
		public bool IsSystemDisk { get { return (Type == StorageType.SystemDisk); } }
		public bool IsRaw { get { return ((DiskType & DiskType.Raw) == DiskType.Raw); } }
		public int UnitSize { get { return unitSize; } }
		public StoragePerformance Specified { get { return specified; } }
		public HashSet<string> RequiredTags { get { return requiredTags; } }
		public bool HasRequiredLocation { get { return !string.IsNullOrEmpty(profile.Location); } }
		public bool HasRequiredTags { get { return requiredTags.Count > 0; } }
		public bool HasRequirements { get { return (HasRequiredLocation || HasRequiredTags); } }
		private bool UseExistingVirtualDiskFile { get { return !string.IsNullOrEmpty(profile.Name); } }

		public VirtualDiskProfile(StorageProfile profile)
		{
			// A null profile is replaced by an empty StorageProfile, so the properties never
			// dereference null.
			this.profile = (profile != null) ? profile : new StorageProfile();
			// The unit comes from AllocationUnits when that is present, otherwise from Size. For
			// example "8" gives 8, while text that does not parse gives 0.
			if (this.profile.AllocationUnits != null) this.unitSize = ToInt(this.profile.AllocationUnits);
			else this.unitSize = this.profile.Size;

			if (!string.IsNullOrEmpty(this.profile.Condition))
			{
				IEnumerable<Tag> required = Tag.CreateFromKeywords(this.profile.Condition,
					this.profile.Identifier, ElementType.StorageProfile);
				// Collected in a HashSet, so a keyword repeated in Condition counts once.
				foreach (Tag tag in required) this.requiredTags.Add(tag.Keyword);
			}

			EngineLogger.Trace1.Log("{0}({1}) : type={2},size={3},unit={4},location={5},tag=\"{6}\"",
				Type, Code, DiskType, Size, UnitSize, Location, Condition);
		}

		private int ToInt(string intString)
		{
			try
			{
				return Int32.Parse(intString);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// No storage is pinned when an existing disk file is named, when the storage fails the
		/// type check, or when a non-system disk has its own location or tag requirements. A system
		/// disk is pinned even if it has requirements.
		/// </summary>
		public void SetSpecifiedStorage(StoragePerformance storage)
		{
			if (UseExistingVirtualDiskFile) return;
			if (!IsTypeOK(storage)) return;
			if (!IsSystemDisk && HasRequirements) return;
			specified = storage;
		}

		public bool IsAcceptable(StoragePerformance storage)
		{
			bool result;
			// A verdict is reused once stored, so SetSpecifiedStorage must run before a storage is
			// first tested for the pin to change that storage's result.
			if (storageResults.TryGetValue(storage.Id, out result)) return result;

			// A pinned storage overrides all other checks: only the storage with the same Id is
			// accepted.
			if (specified != null) result = (storage.Id == specified.Id);
			else result = (IsTypeOK(storage) && IsLocationOK(storage) && IsConditionOK(storage));
			EngineLogger.Trace1.Log("{0}({1}) : {2}={3}",
				Type, Code, storage.Name, (result ? "ok" : "ng"));

			storageResults[storage.Id] = result;
			return result;
		}
		private bool IsTypeOK(StoragePerformance storage)
		{
			if (!IsRaw) return storage.IsDatastore && storage.VmAvailable;
			// Raw disks need a clean RDM of the same unit size. A profile with unit 100 accepts
			// only a storage whose UnitSize is 100.
			return storage.IsRdmClean && (storage.UnitSize == UnitSize);
		}
		private bool IsLocationOK(StoragePerformance storage)
		{
			// The location test compares it exactly against the storage name.
			return (!HasRequiredLocation || (storage.Name == profile.Location));
		}
		private bool IsConditionOK(StoragePerformance storage)
		{
			return storage.HasRequiredTags(requiredTags);
		}

		/// <summary>
		/// An RDM destination records the device name and unique ID. Any other destination writes
		/// the storage name into Location, so afterwards HasRequiredLocation is true and the
		/// description strings report that name.
		/// </summary>
		public void SetDestination(StoragePerformance storage)
		{
			if (storage.IsRdm)
			{
				profile.DeviceName = storage.DiskVolume.Name;
				profile.UniqueId = storage.DiskVolume.UniqueId;
			}
			else
			{
				profile.Location = storage.Name;
			}
		}

		public string CandidateStorageString
		{
			get
			{
				// For raw disks the message gives the unit size, plus the tags when there are any.
				// For other disks, a pinned storage's name wins, then a required location, then
				// tags, and last the generic message.
				if (IsRaw)
				{
					if (!HasRequiredTags) return string.Format(ActionSequence.Resource.Create_CandidateStorage_Rdm, UnitSize);
					else return string.Format(ActionSequence.Resource.Create_CandidateStorage_Rdm_Tags, UnitSize, Condition);
				}
				if (specified == null)
				{
					if (!HasRequiredLocation)
					{
						if (!HasRequiredTags) return ActionSequence.Resource.Create_CandidateStorage_Datastore;
						else return string.Format(ActionSequence.Resource.Create_CandidateStorage_Datastore_Tags, Condition);
					}
					else return string.Format(ActionSequence.Resource.Create_CandidateStorage_Datastore_Name, Location);
				}
				else return string.Format(ActionSequence.Resource.Create_CandidateStorage_Datastore_Name, specified.Name);
			}
		}
		/// <summary>
		/// Chooses its text in the same order as CandidateStorageString, using the destination
		/// resource strings instead.
		/// </summary>
		public string DestinationStorageString
		{
			get
			{
				if (IsRaw)
				{
					if (!HasRequiredTags) return string.Format(ActionSequence.Resource.Create_DestinationStorage_Rdm, UnitSize);
					else return string.Format(ActionSequence.Resource.Create_DestinationStorage_Rdm_Tags, UnitSize, Condition);
				}
				if (specified == null)
				{
					if (!HasRequiredLocation)
					{
						if (!HasRequiredTags) return ActionSequence.Resource.Create_DestinationStorage_Datastore;
						else return string.Format(ActionSequence.Resource.Create_DestinationStorage_Datastore_Tags, Condition);
					}
					else return string.Format(ActionSequence.Resource.Create_DestinationStorage_Datastore_Name, Location);
				}
				else return string.Format(ActionSequence.Resource.Create_DestinationStorage_Datastore_Name, specified.Name);
			}
		}
	}
}
