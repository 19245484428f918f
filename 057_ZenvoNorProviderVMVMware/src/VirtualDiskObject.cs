/*
 * Builds and inspects VMware virtual disk objects for VM reconfiguration. The builders turn the
 * provider's create, edit and delta specs into VirtualDisk devices, and the CreateXxxConfigSpec
 * helpers wrap a disk in a device change that adds, removes or edits it, with or without a file
 * operation. The query methods work on an existing disk's backing: flat VMDK
 * (VirtualDiskFlatVer2BackingInfo) or raw device mapping
 * (VirtualDiskRawDiskMappingVer1BackingInfo). They follow that backing's parent chain to find
 * delta disks and file names, and they map disk mode, compatibility mode, provisioning and
 * controller position onto combined DiskType flags. ValidateModifySizeRequest checks a resize
 * against the disk kind and the controller's grow support before any reconfigure is sent.
 */
using System;
using System.Collections.Generic;
using VimApi;
using ZenvoNor.Provider;
using ZenvoNor;

namespace ZenvoNor.Provider.VM.VMware
{
	internal class VirtualDiskObject
	{
		/// <summary>
		/// Mask of both independent modes, used by GetIndependentDiskType to pull just those bits
		/// out of a combined DiskType.
		/// </summary>
		internal const DiskType
			IndependentDiskType = DiskType.independent_persistent | DiskType.independent_nonpersistent;
		
		/// <summary>
		/// Mask of the provisioning flags, used by GetProvisionDiskType to keep only thin or thick
		/// from a combined DiskType.
		/// </summary>
		internal const DiskType
			ProvisionDiskType = DiskType.thinDisk | DiskType.thickDisk;
		
		
		/// <summary>
		/// Adds the disk and asks the server to create its backing file, so it is used for
		/// brand-new disks from CreateNewDisk or CreateNewDeltaDisk.
		/// </summary>
		internal static VirtualDeviceConfigSpec CreateAddAndCreateConfigSpec(VirtualDisk disk)
		{
			return new VirtualDeviceConfigSpec() {
				   fileOperation = VirtualDeviceConfigSpecFileOperation.create,
				   fileOperationSpecified = true,
				   operation = VirtualDeviceConfigSpecOperation.add,
				   operationSpecified = true,
				   device = disk,
			   };
		}
		
		/// <summary>
		/// Adds the disk without a file operation, which attaches a backing file that already
		/// exists; fileOperationSpecified false keeps fileOperation out of the request.
		/// </summary>
		internal static VirtualDeviceConfigSpec CreateAddConfigSpec(VirtualDisk disk)
		{
			return new VirtualDeviceConfigSpec() {
				   fileOperationSpecified = false,
				   operation = VirtualDeviceConfigSpecOperation.add,
				   operationSpecified = true,
				   device = disk,
			   };
		}
		
		/// <summary>
		/// Detaches the disk from the VM but sends no file operation, so its backing files are left
		/// on the datastore.
		/// </summary>
		internal static VirtualDeviceConfigSpec CreateRemoveConfigSpec(VirtualDisk disk)
		{
			return new VirtualDeviceConfigSpec() {
				   fileOperationSpecified = false,
				   operation = VirtualDeviceConfigSpecOperation.remove,
				   operationSpecified = true,
				   device = disk,
			   };
		}
		
		/// <summary>
		/// Detaches the disk and destroys its backing files.
		/// </summary>
		internal static VirtualDeviceConfigSpec CreateRemoveAndDestroyConfigSpec(VirtualDisk disk)
		{
			return new VirtualDeviceConfigSpec() {
				   fileOperation = VirtualDeviceConfigSpecFileOperation.destroy,
				   fileOperationSpecified = true,
				   operation = VirtualDeviceConfigSpecOperation.remove,
				   operationSpecified = true,
				   device = disk,
			   };
		}
		
		/// <summary>
		/// Edit with no file operation, for disks changed in place, for example by ModifyDisk.
		/// </summary>
		internal static VirtualDeviceConfigSpec CreateEditConfigSpec(VirtualDisk disk)
		{
			return new VirtualDeviceConfigSpec() {
				   fileOperationSpecified = false,
				   operation = VirtualDeviceConfigSpecOperation.edit,
				   operationSpecified = true,
				   device = disk,
			   };
		}
		
		/// <summary>
		/// Builds a flat-VMDK disk from a create spec; capacityInKB comes straight from spec.Size,
		/// so Size is expected in KB.
		/// </summary>
		internal static VirtualDisk CreateNewDisk(CreateVmdkVirtualDiskSpec spec)
		{
			VirtualDiskFlatVer2BackingInfo backing = new VirtualDiskFlatVer2BackingInfo();
			backing.diskMode = VMwareEnum.ToString(spec.DiskMode);
			backing.fileName = spec.FileName;
			// Thin provisioning takes precedence: a thin spec never sets eagerlyScrub, even when
			// EagerZeroed is true. Eager zeroing only applies to thick disks.
			if (spec.DiskType == VirtualDiskType.thin)
			{
				backing.thinProvisioned = true;
				backing.thinProvisionedSpecified = true;
			}
			else if (spec.EagerZeroed)
			{
				backing.eagerlyScrub = true;
				backing.eagerlyScrubSpecified = true;
			}
			
			var disk = new VirtualDisk();
			disk.backing = backing;
			disk.capacityInKB = spec.Size;
			// When no key is given, -1 is used as the placeholder key for a device that does not
			// exist yet.
			disk.key = spec.KeySpecified ? spec.Key : -1;
			disk.controllerKey = spec.Slot.ControllerKey;
			disk.controllerKeySpecified = true;
			disk.unitNumber = spec.Slot.UnitNumber;
			disk.unitNumberSpecified = true;
			// Storage I/O allocation is only attached when resources are specified; limit and
			// reservation are then set one by one, so either can be left unset.
			if (spec.ResourceSpecified)
			{
				disk.storageIOAllocation = new StorageIOAllocationInfo() {
					shares = SharesInfoObject.ConvertDiskShares(spec.Share)
				};
				if (spec.LimitSpecified)
				{
					disk.storageIOAllocation.limit = spec.Limit;
					disk.storageIOAllocation.limitSpecified = spec.LimitSpecified;
				}
				if (spec.ReservationSpecified)
				{
					disk.storageIOAllocation.reservation = spec.Reservation;
					disk.storageIOAllocation.reservationSpecified = spec.ReservationSpecified;
				}
			}
			
			return disk;
		}
		
		/// <summary>
		/// Builds an RDM disk mapped to spec.Lun; capacity is read from the LUN rather than from
		/// the spec, and the rest mirrors the VMDK overload.
		/// </summary>
		internal static VirtualDisk CreateNewDisk(CreateRdmVirtualDiskSpec spec)
		{
			VirtualDiskRawDiskMappingVer1BackingInfo backing = new VirtualDiskRawDiskMappingVer1BackingInfo();
			backing.diskMode = VMwareEnum.ToString(spec.DiskMode);
			backing.fileName = spec.FileName;
			backing.compatibilityMode = VMwareEnum.ToString(spec.CompatibilityMode);
			backing.deviceName = spec.Lun.deviceName;
			
			var disk = new VirtualDisk();
			disk.backing = backing;
			disk.capacityInKB = ScsiLunObject.GetCapacityKB(spec.Lun as HostScsiDisk);
			disk.key = spec.KeySpecified ? spec.Key : -1;
			disk.controllerKey = spec.Slot.ControllerKey;
			disk.controllerKeySpecified = true;
			disk.unitNumber = spec.Slot.UnitNumber;
			disk.unitNumberSpecified = true;
			if (spec.ResourceSpecified)
			{
				disk.storageIOAllocation = new StorageIOAllocationInfo() {
					shares = SharesInfoObject.ConvertDiskShares(spec.Share)
				};
				if (spec.LimitSpecified)
				{
					disk.storageIOAllocation.limit = spec.Limit;
					disk.storageIOAllocation.limitSpecified = spec.LimitSpecified;
				}
				if (spec.ReservationSpecified)
				{
					disk.storageIOAllocation.reservation = spec.Reservation;
					disk.storageIOAllocation.reservationSpecified = spec.ReservationSpecified;
				}
			}
			
			return disk;
		}
		
		/// <summary>
		/// Makes a child disk from an existing VMDK disk: copies it, points the copy at NewFileName
		/// and, when given, at ParentDisk's flat backing as its parent. Returns null if the copy
		/// has no backing, the name is empty, or ParentDisk is not a flat VMDK.
		/// </summary>
		internal static VirtualDisk CreateNewDeltaDisk(VirtualDisk vmdk, VirtualDisk ParentDisk, string NewFileName)
		{
			// Copy keeps only a flat-VMDK backing, so a source with any other backing type ends up
			// with a null backing and the method returns null here.
			var disk = Copy(vmdk);
			if (disk == null || disk.backing == null)
			{
				VMwareLogger.Trace1.Log("can not copy disk.backing.");
				return null;
			}
			
			if (string.IsNullOrEmpty(NewFileName))
			{
				VMwareLogger.Trace1.Log("not specified new name.");
				return null;
			}
			
			(disk.backing as VirtualDiskFlatVer2BackingInfo).fileName = NewFileName;
			if (ParentDisk != null)
			{
				if (!(ParentDisk.backing is VirtualDiskFlatVer2BackingInfo))
				{
					return null;
				}
				(disk.backing as VirtualDiskFlatVer2BackingInfo).parent = ParentDisk.backing as VirtualDiskFlatVer2BackingInfo;
			}
			
			return disk;
		}
		
		/// <summary>
		/// Builds a new delta disk on ctrl above ParentDisk, taking capacity, connectable state and
		/// unit number from the parent. ParentDisk must be non-null, and null is returned if its
		/// backing is not a flat VMDK.
		/// </summary>
		internal static VirtualDisk CreateNewDeltaDisk(VirtualController ctrl, VirtualDisk ParentDisk, string NewFileName)
		{
			var disk = new VirtualDisk();
			disk.backing = new VirtualDiskFlatVer2BackingInfo();
			disk.capacityInKB = ParentDisk.capacityInKB;
			disk.connectable = ParentDisk.connectable;
			disk.controllerKey = ctrl.key;
			disk.controllerKeySpecified = true;
			disk.unitNumber = ParentDisk.unitNumber;
			disk.unitNumberSpecified = true;
			(disk.backing as VirtualDiskFlatVer2BackingInfo).fileName = NewFileName;
			
			// using backing.diskMode that based on the parent disk beacause this property is required.
			if (!(ParentDisk.backing is VirtualDiskFlatVer2BackingInfo))
			{
				return null;
			}
			(disk.backing as VirtualDiskFlatVer2BackingInfo).parent = ParentDisk.backing as VirtualDiskFlatVer2BackingInfo;
			(disk.backing as VirtualDiskFlatVer2BackingInfo).diskMode = (ParentDisk.backing as VirtualDiskFlatVer2BackingInfo).diskMode;
			
			return disk;
		}
		
		/// <summary>
		/// Changes the given disk in place and returns the same object: size when SizeSpecified,
		/// and disk mode for either backing type when DiskModeSpecified. Any other backing type
		/// keeps its mode.
		/// </summary>
		internal static VirtualDisk ModifyDisk(VirtualDisk vDisk, EditVmdkVirtualDiskSpec spec)
		{
			if (spec.SizeSpecified)
			{
				vDisk.capacityInKB = spec.Size;
			}
			
			if(spec.DiskModeSpecified)
			{
				var vmdk = vDisk.backing as VirtualDiskFlatVer2BackingInfo;
				if (vmdk != null)
				{
					vmdk.diskMode = VMwareEnum.ToString(spec.DiskMode);
					vDisk.backing = vmdk;
				}
				
				var rdm = vDisk.backing as VirtualDiskRawDiskMappingVer1BackingInfo;
				if (rdm != null)
				{
					rdm.diskMode = VMwareEnum.ToString(spec.DiskMode);
					vDisk.backing = rdm;
				}
			}
			
			return vDisk;
		}
		
		/// <summary>
		/// Matches on unitNumber alone, ignoring controllerKey, so a unit used on any controller in
		/// devices counts as used.
		/// </summary>
		internal static bool IsUnitNumberUsed(VirtualDevice[] devices, int unitNumber)
		{
			if (Array.Exists(devices, target => unitNumber == target.unitNumber))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Shallow copy of a disk's main fields; controllerKeySpecified and unitNumberSpecified are
		/// forced true. The key and storage I/O settings are not copied, and any backing that is
		/// not a flat VMDK becomes null.
		/// </summary>
		internal static VirtualDisk Copy(VirtualDisk src)
		{
			if (src == null) return null;
			return new VirtualDisk() {
				   backing = Copy(src.backing as VirtualDiskFlatVer2BackingInfo),
				   capacityInKB = src.capacityInKB,
				   connectable = src.connectable,
				   controllerKey = src.controllerKey,
				   controllerKeySpecified = true,
				   unitNumber = src.unitNumber,
				   unitNumberSpecified = true
			   };
		}
		
		/// <summary>
		/// Copies only datastore, disk mode, file name and parent; parent is the same object as in
		/// the source, and thin or eager-zero flags are not carried over.
		/// </summary>
		private static VirtualDiskFlatVer2BackingInfo Copy(VirtualDiskFlatVer2BackingInfo src)
		{
			if (src == null) return null;
			return
				new VirtualDiskFlatVer2BackingInfo() {
				   datastore = src.datastore,
				   diskMode = src.diskMode,
				   fileName = src.fileName,
				   parent = src.parent
				};
		}
		
		/// <summary>
		/// Non-VMDK backings such as RDM always report false.
		/// </summary>
		internal static bool IsThinProvisioned(VirtualDisk disk)
		{
			var backing = disk.backing as VirtualDiskFlatVer2BackingInfo;
			if (backing == null)
			{
				return false;
			}
			return backing.thinProvisioned;
		}
		
		/// <summary>
		/// A disk is a delta (child) disk when its VMDK or RDM backing has a parent; a null disk or
		/// any other backing gives false.
		/// </summary>
		internal static bool IsDeltaDisk(VirtualDisk disk)
		{
			if (disk == null) return false;
			
			var vmdk = disk.backing as VirtualDiskFlatVer2BackingInfo;
			if (vmdk != null)
			{
				if (vmdk.parent != null)
				{
					return true;
				}
				return false;
			}
			var rdm = disk.backing as VirtualDiskRawDiskMappingVer1BackingInfo;
			if (rdm != null)
			{
				if (rdm.parent != null)
				{
					return true;
				}
				return false;
			}
			return false;
		}
		
		/// <summary>
		/// True when a VMDK or RDM backing's mode string converts to independent_persistent or
		/// independent_nonpersistent; a null disk or any other backing type gives false.
		/// </summary>
		internal static bool IsIndependentDiskMode(VirtualDisk disk)
		{
			if (disk == null) return false;
			
			var vmdk = disk.backing as VirtualDiskFlatVer2BackingInfo;
			VirtualDiskModeType mode;
			if (vmdk != null)
			{
				mode = VMwareEnum.ConvertToVirtualDiskModeType(vmdk.diskMode);
				if (mode.Equals(VirtualDiskModeType.independent_nonpersistent)
				    || mode.Equals(VirtualDiskModeType.independent_persistent))
				{
					return true;
				}
			}
			
			var rdm = disk.backing as VirtualDiskRawDiskMappingVer1BackingInfo;
			if (rdm != null)
			{
				VirtualDiskModeType backingMode = VMwareEnum.ConvertToVirtualDiskModeType(rdm.diskMode);
				if (backingMode.Equals(VirtualDiskModeType.independent_nonpersistent)
				    || backingMode.Equals(VirtualDiskModeType.independent_persistent))
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Combines the backing kind with its mode flags, e.g. a VMDK in independent_persistent
		/// mode gives vmdk | independent_persistent; an unknown backing gives none.
		/// </summary>
		internal static DiskType GetDiskType(VirtualDisk disk)
		{
			var vmdk = disk.backing as VirtualDiskFlatVer2BackingInfo;
			if (vmdk != null)
			{
				return DiskType.vmdk | GetDiskType(vmdk);
			}
			var rdm = disk.backing as VirtualDiskRawDiskMappingVer1BackingInfo;
			if (rdm != null)
			{
				return DiskType.rdm | GetDiskType(rdm);
			}
			return DiskType.none;
		}
		
		internal static DiskType GetDiskType(VirtualDiskFlatVer2BackingInfo backing)
		{
			return GetDiskType(VMwareEnum.ConvertToVirtualDiskModeType(backing.diskMode));
		}
		
		/// <summary>
		/// In physical compatibility mode the disk mode is not reported and only physicalMode is
		/// returned. In virtual mode the two are ORed, e.g. independent_nonpersistent plus virtual
		/// mode gives independent_nonpersistent | virtualMode.
		/// </summary>
		internal static DiskType GetDiskType(VirtualDiskRawDiskMappingVer1BackingInfo backing)
		{
			var compatibilityMode = GetDiskCompatibilityMode(backing);
			if (VirtualDiskCompatibilityModeType.physicalMode.Equals(compatibilityMode))
			{
				return GetDiskType(compatibilityMode);
			}
			else
			{
				return GetDiskType(VMwareEnum.ConvertToVirtualDiskModeType(backing.diskMode))
					| GetDiskType(compatibilityMode);
			}
		}
		
		
		/// <summary>
		/// Only the two independent modes map to flags; persistent and any other mode give none.
		/// </summary>
		private static DiskType GetDiskType(VirtualDiskModeType mode)
		{
			if (VirtualDiskModeType.independent_persistent.Equals(mode))
			{
				return DiskType.independent_persistent;
			}
			else if (VirtualDiskModeType.independent_nonpersistent.Equals(mode))
			{
				return DiskType.independent_nonpersistent;
			}
			return DiskType.none;
		}
		
		private static DiskType GetDiskType(VirtualDiskCompatibilityModeType mode)
		{
			if (VirtualDiskCompatibilityModeType.physicalMode.Equals(mode))
			{
				return DiskType.physicalMode;
			}
			else if (VirtualDiskCompatibilityModeType.virtualMode.Equals(mode))
			{
				return DiskType.virtualMode;
			}
			return DiskType.none;
		}
		
		/// <summary>
		/// Order matters: a delta disk is childDisk before anything else, any RDM is none, and
		/// IsParent forces thickDisk without checking thin provisioning. Only the remaining case
		/// reads the thin flag.
		/// </summary>
		internal static DiskType GetDiskType(VirtualDisk disk, bool IsParent)
		{
			if (IsDeltaDisk(disk))
			{
				return DiskType.childDisk;
			}
			
			var rdm = disk.backing as VirtualDiskRawDiskMappingVer1BackingInfo;
			
			if (rdm != null)
			{
				return DiskType.none;
			}
			
			if (IsParent)
			{
				return DiskType.thickDisk;
			}
			
			if (IsThinProvisioned(disk))
			{
				return DiskType.thinDisk;
			}
			return DiskType.thickDisk;
		}
		
		/// <summary>
		/// Classifies a disk by its position among the VM's disks outside snapshots. With
		/// snapshotUse false and exactly one disk, it is boot. Otherwise the bus-0 IDE, SATA and
		/// SCSI controllers are tried in that order, and the first one with a disk at unit 0
		/// decides the result.
		/// </summary>
		internal static DiskType GetDiskType(VirtualDisk disk, VirtualMachine vm, bool snapshotUse)
		{
			if (disk == null || vm == null)
			{
				return DiskType.none;
			}
			
			var disks = vm.GetVirtualDevicesWithoutSnapshot<VirtualDisk>();
			if ( disks == null || disks.Length == 0 )
			{
				return DiskType.none;
			}
			
			if (!snapshotUse && disks.Length == 1)
			{
				return DiskType.boot;
			}
			
			var diskType = DiskType.none;
			VirtualDevice firstDisk = null;

			// ide
			diskType = GetDiskType<VirtualIDEController>(disk, vm, out firstDisk);
			if (diskType != DiskType.none)
			{
				return diskType;
			}

			// sata
			diskType = GetDiskType<VirtualSATAController>(disk, vm, out firstDisk);
			if (diskType != DiskType.none)
			{
				return diskType;
			}
			
			// scsi
			diskType = GetDiskType<VirtualSCSIController>(disk, vm, out firstDisk);
			if (diskType != DiskType.none)
			{
				return diskType;
			}
			
			return DiskType.none;
		}
		
		/// <summary>
		/// Looks only at bus 0 of the given controller type and its device at unit number 0. If
		/// that device is this disk (same key) the result is boot, another disk gives firstDisk,
		/// and no unit-0 disk gives none.
		/// </summary>
		internal static DiskType GetDiskType<ControllerType>(VirtualDisk disk, VirtualMachine vm,
		                                                     out VirtualDevice firstDisk)
			where ControllerType : VirtualController
		{
			ControllerType controller = vm.FindVirtualControllerByBusNumber<ControllerType>(0);
			VirtualDevice[] devs = vm.GetVirtualDeviceByController(controller);
			firstDisk = null;
			if (devs != null && devs.Length != 0)
			{
				firstDisk =
					Array.Find<VirtualDevice>(
						devs,
						target => target is VirtualDisk && target.unitNumber == 0);
			}
			if (firstDisk != null)
			{
				if (firstDisk.key != disk.key)
				{
					return DiskType.firstDisk;
				}
				else
				{
					return DiskType.boot;
				}
			}
			return DiskType.none;
		}

		/// <summary>
		/// A VVol datastore is checked before vSAN, so it wins if both could apply; any other
		/// datastore, or a null one, gives none.
		/// </summary>
		internal static DiskType GetDiskType(Datastore datastore) {
			if (datastore.IsNull()) return DiskType.none;
			var info = datastore.DatastoreInfo as VvolDatastoreInfo;
			if (info != null) return DiskType.virtualVolumes;
			if (datastore.IsVSan) return DiskType.vsan;
			return DiskType.none;
		}

		/// <summary>
		/// A null backing gives unknown instead of reading compatibilityMode.
		/// </summary>
		internal static VirtualDiskCompatibilityModeType
			GetDiskCompatibilityMode(VirtualDiskRawDiskMappingVer1BackingInfo backing)
		{
			if (backing == null) return VirtualDiskCompatibilityModeType.unknown;
			
			return VMwareEnum.ConvertToVirtualDiskCompatibilityModeType(backing.compatibilityMode);
		}
		
		/// <summary>
		/// Masks out the two independent bits and maps them back to a VMware mode. If both bits are
		/// set, the masked value equals neither, so the result falls back to persistent just as it
		/// does when neither is set.
		/// </summary>
		internal static VirtualDiskModeType ConvertToVirtualDiskModeType(ZenvoNor.DiskType type)
		{
			DiskType independent = type & (DiskType.independent_persistent | DiskType.independent_nonpersistent);
			if (DiskType.independent_nonpersistent.Equals(independent))
			{
				return VirtualDiskModeType.independent_nonpersistent;
			}
			else if (DiskType.independent_persistent.Equals(independent))
			{
				return VirtualDiskModeType.independent_persistent;
			}
			return VirtualDiskModeType.persistent;
		}
		
		/// <summary>
		/// Same masking as above for compatibility: physicalMode and virtualMode together, or
		/// neither, give unknown.
		/// </summary>
		internal static VirtualDiskCompatibilityModeType
			ConvertToVirtualDiskCompatibilityModeType(ZenvoNor.DiskType type)
		{
			DiskType compatibilityMode = type & (DiskType.physicalMode | DiskType.virtualMode);
			if (DiskType.physicalMode.Equals(compatibilityMode))
			{
				return VirtualDiskCompatibilityModeType.physicalMode;
			}
			else if (DiskType.virtualMode.Equals(compatibilityMode))
			{
				return VirtualDiskCompatibilityModeType.virtualMode;
			}
			return VirtualDiskCompatibilityModeType.unknown;
		}

		internal static DiskType GetProvisionDiskType(DiskType type) {
			return type & ProvisionDiskType;
		}

		internal static DiskType GetIndependentDiskType(DiskType type) {
			return type & IndependentDiskType;
		}

		internal static VirtualDeviceFileBackingInfo GetParentDeviceFileBacking(VirtualDisk vDisk)
		{
			if (vDisk == null) return null;

			return GetParentDeviceFileBacking(vDisk.backing);
		}

		/// <summary>
		/// Returns the immediate parent backing of a VMDK or RDM backing; other backing types and
		/// root disks give null.
		/// </summary>
		internal static VirtualDeviceFileBackingInfo GetParentDeviceFileBacking(VirtualDeviceBackingInfo backing)
		{
			if (backing == null) return null;

			var vmdk = backing as VirtualDiskFlatVer2BackingInfo;
			if(vmdk != null)
			{
				return vmdk.parent;
			}

			var rdm = backing as VirtualDiskRawDiskMappingVer1BackingInfo;
			if(rdm != null)
			{
				return rdm.parent;
			}

			return null;
		}

		internal static string GetDeviceFileName(VirtualDisk vDisk)
		{
			if(vDisk == null) return null;

			return VirtualDeviceObject.GetDeviceFileName(vDisk.backing as VirtualDeviceFileBackingInfo);
		}


		/// <summary>
		/// Expects a non-null disk, unlike GetDeviceFileName, because it reads vDisk.backing
		/// directly.
		/// </summary>
		internal static string[] GetDeviceFileNames(VirtualDisk vDisk)
		{
			return GetDeviceFileNames(vDisk.backing as VirtualDeviceFileBackingInfo);
		}
		
		/// <summary>
		/// Lists the disk's file then each ancestor's file, child first, by walking
		/// GetParentDeviceFileBacking until it returns null. Empty names are skipped, so a chain of
		/// three with a blank middle name yields two entries.
		/// </summary>
		internal static string[] GetDeviceFileNames(VirtualDeviceFileBackingInfo backing)
		{
			var names = new List<string>();
			if (backing == null) return names.ToArray();

			var name = VirtualDeviceObject.GetDeviceFileName(backing);
			if(!string.IsNullOrEmpty(name))
			{
				names.Add(name);
			}

			var parent = GetParentDeviceFileBacking(backing);
			while (parent != null)
			{
				name = VirtualDeviceObject.GetDeviceFileName(parent);
				if(!string.IsNullOrEmpty(name))
				{
					names.Add(name);
				}
				parent = GetParentDeviceFileBacking(parent);
			}
			return names.ToArray();
		}

		/// <summary>
		/// Wraps the backing's datastore reference in a new Datastore bound to conn; a missing
		/// connection, disk, file backing or datastore reference gives null.
		/// </summary>
		internal static Datastore GetDatastore(Connection conn, VirtualDisk vDisk)
		{
			if (conn == null || vDisk == null) return null;
			var backing = vDisk.backing as VirtualDeviceFileBackingInfo;
			if (backing == null) return null;
			if (backing.datastore == null)
			{
				return null;
			}
			return new Datastore(conn, backing.datastore);
		}


		/// <summary>
		///		"*.vmdk"が"*Parent*.vmdk"を使用している場合にTrueを返します。
		/// </summary>
		internal static bool IsChildDiskByBacking(string name, VirtualDiskRawDiskMappingVer1BackingInfo backing)
		{
			// Walks up the parent chain recursively and stops at the first exact, case-sensitive
			// match of name against a file name, including the backing's own file.
			if(string.IsNullOrEmpty(name)) return false;
			if (backing == null) return false;

			if(string.Compare(name, backing.fileName) == 0 )
			{
				return true;
			}

			return IsChildDiskByBacking(name, backing.parent);
		}
		internal static bool IsChildDiskByBacking(string name, VirtualDiskFlatVer2BackingInfo backing)
		{
			if(string.IsNullOrEmpty(name)) return false;
			if (backing == null) return false;

			if(string.Compare(name, backing.fileName) == 0 )
			{
				return true;
			}

			return IsChildDiskByBacking(name, backing.parent);
		}

		/// <summary>
		/// Dispatches to the backing-specific walk, so a disk whose own file equals name also
		/// counts, not only disks whose parent does.
		/// </summary>
		internal static bool IsChildDiskByParentName(string name, VirtualDisk vDisk)
		{
			if(string.IsNullOrEmpty(name)) return false;
			if (vDisk == null) return false;
			if (vDisk.backing == null) return false;
			
			var backing = vDisk.backing;
			var vmdk = backing as VirtualDiskFlatVer2BackingInfo;
			if(vmdk != null)
			{
				return IsChildDiskByBacking(name, vmdk);
			}
			
			var rdm = backing as VirtualDiskRawDiskMappingVer1BackingInfo;
			if(rdm != null)
			{
				return IsChildDiskByBacking(name, rdm);
			}

			return false;
		}


		/// <summary>
		/// Filters vDisks down to those whose backing chain contains name; an empty name or empty
		/// list gives an empty array, never null.
		/// </summary>
		internal static VirtualDisk[] FindChildDiskByParentName(string name, VirtualDisk[] vDisks)
		{
			var ret = new List<VirtualDisk>();
			if(string.IsNullOrEmpty(name) || vDisks == null || vDisks.Length ==0) return ret.ToArray();

			foreach(var vDisk in vDisks)
			{
				if(IsChildDiskByParentName(name, vDisk))
				{
					ret.Add(vDisk);
				}
			}

			return ret.ToArray();
		}

		/// <summary>
		/// Returns the first disk with the given key, or null if none matches or the array is
		/// empty.
		/// </summary>
		internal static VirtualDisk FindByKey(VirtualDisk[] vDisks, int key)
		{
			if (vDisks == null || vDisks.Length == 0) return null;
			return Array.Find(vDisks, tagrget => tagrget.key == key);
		}
		
		/// <summary>
		/// Returns the size change in bytes for a resize request, where newSize is in GB and
		/// capacityInKB in KB. For example, newSize 20 with capacityInKB 10485760 (10 GB) gives
		/// 21474836480 - 10737418240 = 10737418240 bytes.
		/// </summary>
		internal static long ValidateModifySizeRequest(VirtualMachine vm, VirtualDisk vDisk, RecommendedReconfigOption options, int newSize,
		                                               string fileName, Dictionary<VirtualController, List<VirtualDevice>> deviceMap)
		{
			// RDM disks report no change at all, so no size check is done for them.
			if (vDisk.backing is VirtualDiskRawDiskMappingVer1BackingInfo)
			{
				return 0;
			}
			
			// The 1024L factors make the multiplication run in long, so large GB values do not
			// overflow int.
			long diff = newSize * 1024L * 1024L * 1024L - vDisk.capacityInKB * 1024L;
			// An unchanged size returns before the delta and controller checks, so those only
			// throw when a resize is actually asked for.
			if (diff == 0)
			{
				return diff;
			}
			
			if (IsDeltaDisk(vDisk))
			{
				throw new OperationException(string.Format(Provider.Resource.CanNotExpandDeltaDisk, fileName));
			}

			// Finds the controller holding this disk by key and checks grow support against the
			// power state: cold growth when powered off, hot growth when powered on. Other power
			// states skip both checks.
			foreach (var kv in deviceMap)
			{
				var key = kv.Key;
				var devices = kv.Value;
				Predicate<VirtualDevice> predicate = (vDevice) =>{
					return vDevice.key == vDisk.key;
				};
				if(devices.Exists(predicate))
				{
					if(vm.PowerState == VirtualMachinePowerState.poweredOff && !options.SupportedGrowable(key))
					{
						throw new NotSupportedException(string.Format(Provider.Resource.CanNotExpandDevice, fileName));
					}
					if (vm.PowerState == VirtualMachinePowerState.poweredOn && !options.SupportedHotGrowable(key))
					{
						throw new NotSupportedException(string.Format(Provider.Resource.CanNotExpandDevice, fileName));
					}
					break;
				}
			}
			
			// The shrink check comes after the controller check, so an unsupported controller is
			// reported first even for a shrink request.
			if(diff < 0)
			{
				throw new OperationException(string.Format(Provider.Resource.CanNotShrinkDisk, fileName));
			}
			
			return diff;
		}
	}
}
