/*
 * Sorts a virtual machine's storage profiles by storage type, checks every requested disk or
 * optical-drive change against VMware placement rules, and fills in derived fields before a
 * configuration spec is built. PrepareObjectImpl splits the input array into system, extended and
 * optical lists, moves optical profiles that name the hypervisor agent ISO into a tools list,
 * loads the VM device slot table, and may re-resolve the VM server machine. ValidateImpl then
 * reads those lists and that slot table, throws on the first bad profile, and rewrites some
 * profiles' Request and Location. The internal getters hand the lists out as arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using StorageDiskType = ZenvoNor.DiskType;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class StorageDeviceConfigBuilderModel : ConfigSpecBuilderModel
    {
        /// <summary>
        /// Machine whose storage is being configured; its Identifier decides whether the VM server
        /// is re-read, and GetDiskPartition queries partitions through it.
        /// </summary>
        private Machine targetMachine;

        /// <summary>
        /// Raw input as given to the constructor; null leaves every list empty and makes
        /// ValidateImpl throw.
        /// </summary>
        private StorageProfile[] storageProfiles;
        private List<StorageProfile> systemStorageProfileList;
        private List<StorageProfile> extendedStorageProfileList;
        /// <summary>
        /// Every Isohybrid profile, including the ones also placed in vmwareToolsProfileList.
        /// </summary>
        private List<StorageProfile> opticalDriveProfilleList;
        /// <summary>
        /// Subset of the optical list holding the same profile objects, whose names matched the
        /// agent ISO and were then cleared to null.
        /// </summary>
        private List<StorageProfile> vmwareToolsProfileList;
        /// <summary>
        /// Only its Name is used, as the value an optical profile must carry to count as a tools
        /// profile.
        /// </summary>
        private DatastoreFile refVmwareToolsModel;

        /// <summary>
        /// Starts empty, so until PrepareObjectImpl runs, every extended-disk slot check on IDE,
        /// SCSI or SATA finds no match and throws.
        /// </summary>
        DeviceSlotInformation[] supportedDeviceSlots;

        /// <summary>
        /// Server machine searched for a tagged datastore when an RDM mapping file location is set;
        /// PrepareObjectImpl may replace the constructor value.
        /// </summary>
        private Machine vmServerMachine;

        /// <summary>
        /// Uses int.MaxValue as the priority and turns validation on.
        /// </summary>
        internal StorageDeviceConfigBuilderModel(Machine targetMachine, Machine vmServerMachine, StorageProfile[] storageProfiles, VMwareOperation.NotifyMessageMethod method)
            : this(targetMachine, vmServerMachine, storageProfiles, method, int.MaxValue, true)
        {
        }

        /// <summary>
        /// All lists start empty rather than null, so the getters and validation loops work even if
        /// preparation returned early.
        /// </summary>
        internal StorageDeviceConfigBuilderModel(Machine targetMachine, Machine vmServerMachine, StorageProfile[] storageProfiles, VMwareOperation.NotifyMessageMethod method, int priority, bool doValidate)
            : base(method, priority, doValidate)
        {
            this.targetMachine = targetMachine;
            this.vmServerMachine = vmServerMachine;
            this.storageProfiles = storageProfiles;
            this.systemStorageProfileList = new List<StorageProfile>();
            this.extendedStorageProfileList = new List<StorageProfile>();
            this.opticalDriveProfilleList = new List<StorageProfile>();
            this.vmwareToolsProfileList = new List<StorageProfile>();
            this.refVmwareToolsModel = VmAgentForHypervisor.CreateVmAgentForHypervisorIso();

            this.supportedDeviceSlots = new DeviceSlotInformation[] { };
        }

        protected override void PrepareObjectImpl()
        {
            // With no input, nothing is sorted and the slot table stays empty; ValidateImpl
            // reports the null input.
            if (this.storageProfiles == null)
            {
                return;
            }

            // FindAll copies references, not profiles, so later edits to Request, Name or Location
            // in this class also change the objects in the caller's array. Profiles whose Type is
            // none of System, Extended or Isohybrid end up in no list and are never validated.
            this.systemStorageProfileList = (new List<StorageProfile>(this.storageProfiles)).FindAll(storageProfile => Equals(storageProfile.Type, StorageType.System));
            this.extendedStorageProfileList = (new List<StorageProfile>(this.storageProfiles)).FindAll(storageProfile => Equals(storageProfile.Type, StorageType.Extended));

            this.opticalDriveProfilleList = (new List<StorageProfile>(this.storageProfiles)).FindAll(storageProfile => Equals(storageProfile.Type, StorageType.Isohybrid));
            // Runs after the optical list is built, so tools profiles are a subset of it and
            // already carry a null Name when logged.
            this.opticalDriveProfilleList.ForEach(this.AddVmwareToolsProfile);

            this.supportedDeviceSlots = DeviceSlots.EnumDeviceSlots(MachineType.VM);

            // An empty identifier leaves the server machine passed to the constructor in place;
            // the same happens when no VMS manager is found.
            if (!Equals(this.targetMachine.Identifier, Guid.Empty))
            {
                Manager vmsManager = DbUtil.GetVmsManager(targetMachine);
                if (vmsManager.IsNotNull())
                {
                    this.vmServerMachine = DbUtil.ReadMachine(vmsManager.InstalledMachineId);
                }
            }
        }

        protected override void PrintLogObjectImpl()
        {
            // Three trace lines per system disk; missing name or location print as empty text.
            foreach (StorageProfile profile in this.systemStorageProfileList)
            {
                string name = string.IsNullOrEmpty(profile.Name) ? "" : profile.Name;
                string location = string.IsNullOrEmpty(profile.Location) ? "" : profile.Location;

                VMwareLogger.Trace1.Log(string.Format("SystemDisk Request[{0}] Name[{1}] Size[{2}] Type[{3}] Location[{4}]",
                    profile.Request, name, profile.Size, profile.DiskType, location));
                VMwareLogger.Trace1.Log(string.Format("           Type[{0}] Bus[{1}] Pos[{2}] DeviceName[{3}]",
                    profile.ControllerType, profile.BusNumber, profile.Position, profile.DeviceName));
                VMwareLogger.Trace1.Log(string.Format("           Share[{0}] Limit[{1}] Resevation[{2}]",
                    profile.Weight, profile.Limit, profile.Reservation));
            }

            foreach (StorageProfile profile in this.extendedStorageProfileList)
            {
                string name = string.IsNullOrEmpty(profile.Name) ? "" : profile.Name;
                string location = string.IsNullOrEmpty(profile.Location) ? "" : profile.Location;

                VMwareLogger.Trace1.Log(string.Format("ExtendedDisk Request[{0}] Name[{1}] Size[{2}] Type[{3}] Location[{4}]",
                    profile.Request, name, profile.Size, profile.DiskType, location));
                VMwareLogger.Trace1.Log(string.Format("           Type[{0}] Bus[{1}] Pos[{2}] DeviceName[{3}]",
                    profile.ControllerType, profile.BusNumber, profile.Position, profile.DeviceName));
                VMwareLogger.Trace1.Log(string.Format("           Share[{0}] Limit[{1}] Resevation[{2}]",
                    profile.Weight, profile.Limit, profile.Reservation));
            }

            // The Tools column is true for the profiles AddVmwareToolsProfile moved into the tools
            // list.
            foreach (StorageProfile profile in this.opticalDriveProfilleList)
            {
                VMwareLogger.Trace1.Log(string.Format("Optical    Request[{0}] Name[{1}] Type[{2}] Bus[{3}] Pos[{4}] Tools[{5}]",
                    profile.Request, profile.Name, profile.ControllerType, profile.BusNumber, profile.Position, this.vmwareToolsProfileList.Contains(profile)));
            }
        }

        protected override void ValidateImpl()
        {
            if (this.storageProfiles == null)
            {
                // Checked first, so a null input fails before any list is examined.
                throw new OperationException("Storage profiles is not specified.");
            }

            // System disks may be created, updated, renamed or left alone; Delete and Remove are
            // refused for them.
            if (this.systemStorageProfileList != null && this.systemStorageProfileList.Count != 0)
            {
                this.systemStorageProfileList.ForEach(profile =>
                {
                    if (!Equals(profile.Request, ProfileRequest.Create)
                        && !Equals(profile.Request, ProfileRequest.Update)
                        && !Equals(profile.Request, ProfileRequest.UpdateFileName)
                        && !Equals(profile.Request, ProfileRequest.Nothing))
                    {
                        throw new NotSupportedException("Invalid request : " + profile.Request);
                    }

                    // All six checks run for every request; each one returns early when it does
                    // not apply to that request or disk type.
                    this.CheckDiskType(profile);
                    this.CheckDiskMode(profile);
                    this.CheckDeviceFileName(profile);
                    this.CheckDuplicateDeviceFileName(profile);
                    this.CheckPhysicalRdmType(profile);
                    this.CheckVirtualRdmType(profile);

                    // Placement is checked only when a disk file is created or renamed. A system
                    // disk must sit at bus 0, position 0 of its controller, so SCSI 0:0 passes
                    // while SCSI 0:1 throws.
                    if (Equals(profile.Request, ProfileRequest.Create)
                        || Equals(profile.Request, ProfileRequest.UpdateFileName))
                    {
                        if (Equals(profile.ControllerType, ControllerType.FirstClass))
                        {
                            throw new NotSupportedException("Invalid controller type : " + profile.ControllerType);
                        }

                        this.CheckIdeDeviceSlotForSystemDisk(profile);
                        this.CheckScsiDeviceSlotForSystemDisk(profile);
                        this.CheckSataDeviceSlotForSystemDisk(profile);

                        if (DbUtil.IsRawPhysicalDiskType(profile) || DbUtil.IsRawVirtualDiskType(profile))
                        {
                            // Overwrites any location the caller supplied with the looked-up
                            // mapping datastore, or null.
                            this.SetMappingFileLocation(profile);
                        }
                    }
                });
            }

            // Extended disks also accept Delete and Remove, unlike system disks.
            if (this.extendedStorageProfileList != null && this.extendedStorageProfileList.Count != 0)
            {
                this.extendedStorageProfileList.ForEach(profile =>
                {
                    if (!Equals(profile.Request, ProfileRequest.Create)
                        && !Equals(profile.Request, ProfileRequest.Delete)
                        && !Equals(profile.Request, ProfileRequest.Remove)
                        && !Equals(profile.Request, ProfileRequest.Update)
                        && !Equals(profile.Request, ProfileRequest.UpdateFileName)
                        && !Equals(profile.Request, ProfileRequest.Nothing))
                    {
                        throw new NotSupportedException("Invalid request : " + profile.Request);
                    }

                    this.CheckDiskType(profile);
                    this.CheckDiskMode(profile);
                    this.CheckDeviceFileName(profile);
                    this.CheckDuplicateDeviceFileName(profile);
                    this.CheckPhysicalRdmType(profile);
                    this.CheckVirtualRdmType(profile);

                    if (Equals(profile.Request, ProfileRequest.Create)
                        || Equals(profile.Request, ProfileRequest.UpdateFileName))
                    {
                        if (Equals(profile.ControllerType, ControllerType.FirstClass))
                        {
                            throw new NotSupportedException("Invalid controller type : " + profile.ControllerType);
                        }

                        // Unlike the system-disk checks, these forbid 0:0 and require the position
                        // to appear in the VM slot table.
                        this.CheckIdeDeviceSlot(profile);
                        this.CheckScsiDeviceSlot(profile);
                        this.CheckSataDeviceSlot(profile);

                        if (DbUtil.IsRawPhysicalDiskType(profile) || DbUtil.IsRawVirtualDiskType(profile))
                        {
                            this.SetMappingFileLocation(profile);
                        }
                    }

                    // Changes to an existing disk need its name to find it.
                    if (Equals(profile.Request, ProfileRequest.Delete)
                        || Equals(profile.Request, ProfileRequest.Remove)
                        || Equals(profile.Request, ProfileRequest.Update))
                    {
                        if (string.IsNullOrEmpty(profile.Name))
                        {
                            throw new OperationException("Virtual disk name is not specified.");
                        }

                        if (DbUtil.IsRawPhysicalDiskType(profile) || DbUtil.IsRawVirtualDiskType(profile))
                        {
                            // Only an explicit Remove is refused for RDM here;
                            // ChangeProfileRequest runs after this check and turns an RDM Delete
                            // into Remove, so an RDM Delete still passes.
                            if (Equals(profile.Request, ProfileRequest.Remove))
                            {
                                throw new NotSupportedException(Resource.CanNotRemoveRdmDisk);
                            }
                        }

                        this.ChangeProfileRequest(profile);
                    }
                });
            }

            // Optical drives accept Create, Remove, Update and Nothing, but not Delete or
            // UpdateFileName.
            if (this.opticalDriveProfilleList != null && this.opticalDriveProfilleList.Count != 0)
            {
                this.opticalDriveProfilleList.ForEach(profile =>
                {
                    if (!Equals(profile.Request, ProfileRequest.Create)
                        && !Equals(profile.Request, ProfileRequest.Remove)
                        && !Equals(profile.Request, ProfileRequest.Update)
                        && !Equals(profile.Request, ProfileRequest.Nothing))
                    {
                        throw new NotSupportedException("Invalid request : " + profile.Request);
                    }

                    // FirstClass is refused only when creating a drive; other requests skip this
                    // test.
                    if (Equals(profile.Request, ProfileRequest.Create)
                        && Equals(profile.ControllerType, ControllerType.FirstClass))
                    {
                        throw new NotSupportedException("Invalid controller type : " + profile.ControllerType);
                    }

                    if (Equals(profile.Request, ProfileRequest.Remove)
                        || Equals(profile.Request, ProfileRequest.Update))
                    {
                        // Removing or updating a drive needs a real controller to locate it, so
                        // NotApplicable is refused.
                        if (profile.ControllerType == ControllerType.NotApplicable)
                        {
                            throw new NotSupportedException("Invalid controller type : " + profile.ControllerType);
                        }
                    }
                });
            }

            // These profiles have already passed the optical checks above; Create is refused in
            // addition, so a tools drive can be changed or removed but not added this way.
            if (this.vmwareToolsProfileList != null && this.vmwareToolsProfileList.Count != 0)
            {
                this.vmwareToolsProfileList.ForEach(profile =>
                {
                    if (Equals(profile.Request, ProfileRequest.Create))
                    {
                        throw new NotSupportedException("Invalid request : " + profile.Request);
                    }
                });
            }
        }

        /// <summary>
        /// The three system-disk slot checks are the same apart from the controller: other
        /// controllers return at once, 0:0 passes, and any other bus or position throws.
        /// </summary>
        private void CheckIdeDeviceSlotForSystemDisk(StorageProfile profile)
        {
            if (!Equals(profile.ControllerType, ControllerType.IDE))
            {
                return;
            }

            if (profile.BusNumber == 0 && profile.Position == 0)
            {
                return;
            }

            throw new NotSupportedException(Resource.CanNotCreateExtendedDiskPosition);
        }

        private void CheckScsiDeviceSlotForSystemDisk(StorageProfile profile)
        {
            if (!Equals(profile.ControllerType, ControllerType.SCSI))
            {
                return;
            }

            if (profile.BusNumber == 0 && profile.Position == 0)
            {
                return;
            }

            throw new NotSupportedException(Resource.CanNotCreateExtendedDiskPosition);
        }

        private void CheckSataDeviceSlotForSystemDisk(StorageProfile profile)
        {
            if (!Equals(profile.ControllerType, ControllerType.SATA))
            {
                return;
            }

            if (profile.BusNumber == 0 && profile.Position == 0)
            {
                return;
            }

            throw new NotSupportedException(Resource.CanNotCreateExtendedDiskPosition);
        }

        /// <summary>
        /// The three extended-disk slot checks are the same apart from the controller. Position 0:0
        /// is kept for the system disk; otherwise the slot table entries for this controller and
        /// bus must list the position. For example, SCSI bus 1 position 3 passes only if some SCSI
        /// entry with BusNumber 1 includes 3 among its SupportedNumbers.
        /// </summary>
        private void CheckIdeDeviceSlot(StorageProfile profile)
        {
            if (!Equals(profile.ControllerType, ControllerType.IDE))
            {
                return;
            }

            if (profile.BusNumber == 0 && profile.Position == 0)
            {
                throw new NotSupportedException(Resource.CanNotCreateSystemDiskPosition);
            }

            int count = this.supportedDeviceSlots
                    .Where(s => s.Type == ControllerType.IDE)
                    .Where(s => s.BusNumber == profile.BusNumber)
                    .SelectMany(s => s.SupportedNumbers)
                    .Where(u => u == profile.Position)
                    .Count();

            if (count == 0)
            {
                throw new OperationException(string.Format("Invalid ide : IDE{0}:{1}", profile.BusNumber, profile.Position));
            }
        }

        private void CheckScsiDeviceSlot(StorageProfile profile)
        {
            if (!Equals(profile.ControllerType, ControllerType.SCSI))
            {
                return;
            }

            if (profile.BusNumber == 0 && profile.Position == 0)
            {
                throw new NotSupportedException(Resource.CanNotCreateSystemDiskPosition);
            }

            int count = this.supportedDeviceSlots
                    .Where(s => s.Type == ControllerType.SCSI)
                    .Where(s => s.BusNumber == profile.BusNumber)
                    .SelectMany(s => s.SupportedNumbers)
                    .Where(u => u == profile.Position)
                    .Count();

            if (count == 0)
            {
                throw new OperationException(string.Format("Invalid scsi : SCSI{0}:{1}", profile.BusNumber, profile.Position));
            }
        }

        private void CheckSataDeviceSlot(StorageProfile profile)
        {
            if (!Equals(profile.ControllerType, ControllerType.SATA))
            {
                return;
            }

            if (profile.BusNumber == 0 && profile.Position == 0)
            {
                throw new NotSupportedException(Resource.CanNotCreateSystemDiskPosition);
            }

            int count = this.supportedDeviceSlots
                    .Where(s => s.Type == ControllerType.SATA)
                    .Where(s => s.BusNumber == profile.BusNumber)
                    .SelectMany(s => s.SupportedNumbers)
                    .Where(u => u == profile.Position)
                    .Count();

            if (count == 0)
            {
                throw new OperationException(string.Format("Invalid sata : SATA{0}:{1}", profile.BusNumber, profile.Position));
            }
        }

        /// <summary>
        /// Renames and no-op requests keep the existing disk, so their type is not checked.
        /// </summary>
        private void CheckDiskType(StorageProfile profile)
        {
            if (Equals(profile.Request, ProfileRequest.UpdateFileName)
                || Equals(profile.Request, ProfileRequest.Nothing))
            {
                return;
            }

            // DiskType is tested as bit flags; a profile passes if it carries all Thick bits, all
            // Thin bits, or is a physical or virtual raw mapping.
            if (((profile.DiskType & StorageDiskType.Thick) != StorageDiskType.Thick)
                && ((profile.DiskType & StorageDiskType.Thin) != StorageDiskType.Thin)
                && !DbUtil.IsRawPhysicalDiskType(profile)
                && !DbUtil.IsRawVirtualDiskType(profile))
            {
                throw new NotSupportedException("Invalid disk type : " + profile.DiskType);
            }
        }

        /// <summary>
        /// Runs for every request, including Nothing and UpdateFileName.
        /// </summary>
        private void CheckDiskMode(StorageProfile profile)
        {
            // A physical raw mapping may not carry either independent mode flag.
            if (DbUtil.IsRawPhysicalDiskType(profile))
            {
                if (((profile.DiskType & StorageDiskType.IndependentNonpersistent) == StorageDiskType.IndependentNonpersistent)
                    || ((profile.DiskType & StorageDiskType.IndependentPersistent) == StorageDiskType.IndependentPersistent))
                {
                    throw new NotSupportedException("Invalid disk type : " + profile.DiskType);
                }
            }

            // No disk may carry both independent flags at once; either one alone is accepted.
            if (((profile.DiskType & StorageDiskType.IndependentNonpersistent) == StorageDiskType.IndependentNonpersistent)
                && ((profile.DiskType & StorageDiskType.IndependentPersistent) == StorageDiskType.IndependentPersistent))
            {
                throw new NotSupportedException("Invalid disk type : " + profile.DiskType);
            }
        }

        /// <summary>
        /// Applies only to renames, which need a non-blank requested file path.
        /// </summary>
        private void CheckDeviceFileName(StorageProfile profile)
        {
            if (!Equals(profile.Request, ProfileRequest.UpdateFileName))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(profile.GetRequestedFilePath()))
            {
                throw new OperationException("Invalid name");
            }
        }

        /// <summary>
        /// Only renames are checked, against every system and extended profile, including the one
        /// being checked.
        /// </summary>
        private void CheckDuplicateDeviceFileName(StorageProfile profile)
        {
            if (!Equals(profile.Request, ProfileRequest.UpdateFileName))
            {
                return;
            }

            // The profile always matches its own requested path, so a count above one means
            // another profile uses the same file name. For example, two profiles both renaming to
            // the same path give a count of 2, and the first one reached throws.
            if (this.systemStorageProfileList.Concat(this.extendedStorageProfileList).Where(p => this.IsSameDeviceFileName(profile.GetRequestedFilePath(), p)).Count() > 1)
            {
                throw new OperationException(string.Format("Invalid name : {0}", profile.Name));
            }
        }

        /// <summary>
        /// Compares with the other profile's requested path when that profile is also being
        /// renamed, and with its current Name otherwise, so a rename can clash with an existing
        /// disk as well as with another rename.
        /// </summary>
        private bool IsSameDeviceFileName(string fileName, StorageProfile profile)
        {
            if (Equals(profile.Request, ProfileRequest.UpdateFileName))
            {
                return string.Compare(fileName, profile.GetRequestedFilePath()) == 0;
            }

            return string.Compare(fileName, profile.Name) == 0;
        }

        /// <summary>
        /// Physical and virtual raw mappings share the same rule in CheckRdmType; any other disk
        /// type returns at once.
        /// </summary>
        private void CheckPhysicalRdmType(StorageProfile profile)
        {
            if (!DbUtil.IsRawPhysicalDiskType(profile))
            {
                return;
            }

            this.CheckRdmType(profile);
        }

        private void CheckVirtualRdmType(StorageProfile profile)
        {
            if (!DbUtil.IsRawVirtualDiskType(profile))
            {
                return;
            }

            this.CheckRdmType(profile);
        }

        /// <summary>
        /// Creating a raw mapping needs the LUN to be named by DeviceName or UniqueId; either one
        /// is enough.
        /// </summary>
        private void CheckRdmType(StorageProfile profile)
        {
            if (Equals(profile.Request, ProfileRequest.Create) && string.IsNullOrEmpty(profile.DeviceName) && string.IsNullOrEmpty(profile.UniqueId))
            {
                throw new OperationException("Invalid argument (lun)");
            }
        }

        /// <summary>
        /// Called only for Delete, Remove and Update on extended disks. A physical or virtual RDM
        /// Delete becomes Remove; a physical RDM Update becomes Nothing, while a virtual RDM Update
        /// stays Update.
        /// </summary>
        private void ChangeProfileRequest(StorageProfile profile)
        {
            if (DbUtil.IsRawPhysicalDiskType(profile) || DbUtil.IsRawVirtualDiskType(profile))
            {
                if (Equals(profile.Request, ProfileRequest.Delete))
                {
                    profile.Request = ProfileRequest.Remove;
                }
            }

            if (DbUtil.IsRawPhysicalDiskType(profile) && Equals(profile.Request, ProfileRequest.Update))
            {
                profile.Request = ProfileRequest.Nothing;
            }
        }

        /// <summary>
        /// A profile that is not Isohybrid, or whose name differs from the reference ISO name, is
        /// left untouched. On a match the name is cleared and the same object is added to the tools
        /// list, so it stays in the optical list as well.
        /// </summary>
        private void AddVmwareToolsProfile(StorageProfile profile)
        {
            if (profile.Type != StorageType.Isohybrid)
            {
                return;
            }

            if (profile.Name != this.refVmwareToolsModel.Name)
            {
                return;
            }

            profile.Name = null;
            this.vmwareToolsProfileList.Add(profile);
        }

        /// <summary>
        /// Location is cleared first, so it stays null when there is no server machine or no tagged
        /// datastore.
        /// </summary>
        private void SetMappingFileLocation(StorageProfile profile)
        {
            profile.Location = null;

            if (this.vmServerMachine.IsNull())
            {
                return;
            }

            string tagName = RegistryUtility.RdmMappingDatastoreTagName;

            // Keeps the server's partitions that carry a tag whose Keyword equals the RDM mapping
            // tag name and sorts their names. For example, tagged names ds-b and ds-a give ds-a.
            string[] dataStoreNames = DbUtil.GetPartitions(this.vmServerMachine)
                                  .Where(d => DbUtil.GetTags(d).Any(t => t.Keyword == tagName))
                                  .OrderBy(d => d.Name)
                                  .Select(d => d.Name)
                                  .ToArray();

            if (dataStoreNames.Length == 0)
            {
                return;
            }

            profile.Location = dataStoreNames[0];
        }

        /// <summary>
        /// Only the first system profile is returned; any further system profiles stay in the list
        /// but are not returned here. Null when there are none.
        /// </summary>
        internal StorageProfile GetFirstSystemStorageProfile()
        {
            if (this.systemStorageProfileList == null || this.systemStorageProfileList.Count == 0)
            {
                return null;
            }

            return this.systemStorageProfileList[0];
        }

        /// <summary>
        /// Like the other getters, returns a new array and never null.
        /// </summary>
        internal StorageProfile[] GetAllExtendedStorageProfiles()
        {
            if (this.extendedStorageProfileList == null || this.extendedStorageProfileList.Count == 0)
            {
                return new StorageProfile[] { };
            }

            return this.extendedStorageProfileList.ToArray();
        }

        /// <summary>
        /// With exclude false it keeps profiles on the given controller; with exclude true it keeps
        /// all the others. For example, SCSI with exclude true returns the IDE, SATA and any other
        /// non-SCSI extended disks.
        /// </summary>
        internal StorageProfile[] GetExtendedStorageProfiles(ControllerType type, bool exclude)
        {
            if (this.extendedStorageProfileList == null || this.extendedStorageProfileList.Count == 0)
            {
                return new StorageProfile[] { };
            }

            return this.extendedStorageProfileList
                .FindAll(profile => (exclude ? (profile.ControllerType != type) : (profile.ControllerType == type)))
                .ToArray();
        }

        /// <summary>
        /// Includes the tools profiles, since they stay in the optical list.
        /// </summary>
        internal StorageProfile[] GetAllOpticalStorageProfile()
        {
            if (this.opticalDriveProfilleList == null || this.opticalDriveProfilleList.Count == 0)
            {
                return new StorageProfile[] { };
            }

            return this.opticalDriveProfilleList.ToArray();
        }

        /// <summary>
        /// The profiles returned here have Name set to null by AddVmwareToolsProfile.
        /// </summary>
        internal StorageProfile[] GetAllVmwareToolsProfile()
        {
            if (this.vmwareToolsProfileList == null || this.vmwareToolsProfileList.Count == 0)
            {
                return new StorageProfile[] { };
            }

            return this.vmwareToolsProfileList.ToArray();
        }

        /// <summary>
        /// Returns an empty array without a query when there is no target machine or no file name;
        /// otherwise the target machine and names go to DbUtil.GetPartitions.
        /// </summary>
        internal DiskPartition[] GetDiskPartition(params string[] fileNames)
        {
            if (targetMachine == null || fileNames == null || fileNames.Length == 0)
            {
                return new DiskPartition[] { };
            }

            return DbUtil.GetPartitions(this.targetMachine, fileNames).ToArray();
        }
    }
}
