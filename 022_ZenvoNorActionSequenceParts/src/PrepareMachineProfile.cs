/*
 * Builds a change request that brings one machine's CPU, memory, disk, network and custom settings
 * into line with a group profile. CreateRequest is the only public entry point. It first loads the
 * machine's current profile from Cmdb into VmProfile, then merges it with GroupProfile section by
 * section, marking each item as Modify, Add or Delete. Storage and network merges both read
 * VmProfile, so that load must come first. Disks that cannot be changed are skipped and reported
 * through WarningMessages; broken network settings or a missing system disk raise
 * FailOperationException.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using MachineProfileDao = ZenvoNor.ConfigurationManagement.Dao.MachineProfile;
using DiskPartitionDao = ZenvoNor.ConfigurationManagement.Dao.DiskPartition;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.ActionSequence.Parts
{
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using SubType = ZenvoNor.MachineSubType;
    /// <summary>
    /// Each instance is tied to one group profile, one machine and one calling part. Warnings build
    /// up across calls, and CreateRequest changes the network list of the group profile it was
    /// given, so the caller's object is not left as it was.
    /// </summary>
    public class PrepareMachineProfile
    {
        /// <summary>
        /// The template profile whose settings are pushed onto the machine. CreateNetworkProfiles
        /// removes its non-Private network entries in place.
        /// </summary>
        private MachineProfile GroupProfile;
        private Machine VM;
        /// <summary>
        /// The machine's current profile as read from Cmdb. It is set only by
        /// GetMachineProfileByVirtualMachine, so it is unset until CreateRequest runs.
        /// </summary>
        private MachineProfile VmProfile;
        /// <summary>
        /// Supplies logging and the JobId used in trace output. CreateRequest returns null when it
        /// is missing.
        /// </summary>
        private PartBase caller;
        /// <summary>
        /// When true, a machine with no system disk is allowed; when false, that case throws in
        /// CreateSystemDiskRequest.
        /// </summary>
        private bool IsReconstruct;

        /// <summary>
        /// Filled by the extended-disk checks, one entry per group disk that was skipped. Nothing
        /// in this class clears it, so a second CreateRequest adds to the earlier warnings.
        /// </summary>
        private List<string> warningMessages = new List<string>();
        /// <summary>
        /// Exposes the live list rather than a copy, so later warnings also show up in a list the
        /// caller already holds.
        /// </summary>
        public List<string> WarningMessages { get { return warningMessages; } }

        /// <summary>
        /// Only stores the arguments. Null checks are left to CreateRequest, which returns null
        /// instead of throwing.
        /// </summary>
        public PrepareMachineProfile(MachineProfile groupProfile, Machine vm, PartBase caller, bool isReconstruct)
        {
            this.GroupProfile = groupProfile;
            this.VM = vm;
            this.caller = caller;
            this.IsReconstruct = isReconstruct;
        }

        /// <summary>
        /// Loads the machine's stored profile inside a short-lived transaction that is disposed
        /// right after the read. If VM is null, VmProfile keeps its previous value.
        /// </summary>
        private void GetMachineProfileByVirtualMachine()
        {
            if (VM == null)
            {
                return;
            }
            using (var tc = Cmdb.Default.GetTransaction())
            {
                VmProfile = tc.GetDao<MachineProfileDao>().GetMachineProfile(VM);
            }
        }

        /// <summary>
        /// Returns null when the group profile, machine or caller is missing. Otherwise it returns
        /// a new MachineProfile whose sections are copies, so the group profile's CPU, memory and
        /// custom objects are not shared with the result.
        /// </summary>
        public MachineProfile CreateRequest()
        {
            if (GroupProfile == null || VM == null || caller == null)
            {
                return null;
            }

            MachineProfile requestProfile = new MachineProfile();

            // Must run before CreateStorageProfiles and CreateNetworkProfiles, because both
            // compare against VmProfile.
            GetMachineProfileByVirtualMachine();

            // The computer system section is copied without setting Request, unlike the CPU,
            // memory and custom sections below, which are all marked Modify.
            if (GroupProfile.ComputerSystemProfile != null)
            {
                requestProfile.ComputerSystemProfile = new ComputerSystemProfile();
                requestProfile.ComputerSystemProfile.Copy(GroupProfile.ComputerSystemProfile);
            }

            if (GroupProfile.CpuProfile != null)
            {
                requestProfile.CpuProfile = new ResourceAllocationBase();
                requestProfile.CpuProfile.Copy(GroupProfile.CpuProfile);
                requestProfile.CpuProfile.Request = ProfileRequest.Modify;
            }

            if (GroupProfile.MemoryProfile != null)
            {
                requestProfile.MemoryProfile = new ResourceAllocationBase();
                requestProfile.MemoryProfile.Copy(GroupProfile.MemoryProfile);
                requestProfile.MemoryProfile.Request = ProfileRequest.Modify;
            }

            // Storage is built before network. A network validation failure therefore throws after
            // the disk warnings have already been recorded.
            CreateStorageProfiles(requestProfile);
            CreateNetworkProfiles(requestProfile);

            if (GroupProfile.CustomSettingProfile != null)
            {
                requestProfile.CustomSettingProfile = new CustomSettingProfile();
                requestProfile.CustomSettingProfile.Copy(GroupProfile.CustomSettingProfile);
                requestProfile.CustomSettingProfile.Request = ProfileRequest.Modify;
            }

            // Trace logging happens only when a request is actually returned; any exception above
            // skips it.
            MachineProfileLogger(requestProfile);

            return requestProfile;
        }

        /// <summary>
        /// System disk requests always come before extended disk requests in StorageProfiles, so
        /// the list order is fixed.
        /// </summary>
        private void CreateStorageProfiles(MachineProfile requestProfile)
        {
            List<StorageProfile> disks = CreateSystemDiskRequest();
            foreach (StorageProfile disk in disks)
            {
                requestProfile.StorageProfiles.Add(disk);
            }

            List<StorageProfile> extendedDisks = CreateExtendedDiskRequest();

            foreach (StorageProfile extendedDisk in extendedDisks)
            {
                requestProfile.StorageProfiles.Add(extendedDisk);
            }
        }

        /// <summary>
        /// Returns at most one Modify entry. It starts from the machine's first system disk and
        /// overlays size, disk type, weight, reservation and limit from the group's first system
        /// disk. Every other property comes from the machine's disk.
        /// </summary>
        private List<StorageProfile> CreateSystemDiskRequest()
        {
            List<StorageProfile> storageProfiles = new List<StorageProfile>();

            List<StorageProfile> vmDiskProfile = GetStorageProfileByType(VmProfile, StorageType.System);
            List<StorageProfile> groupDiskProfile = GetStorageProfileByType(GroupProfile, StorageType.System);
            // Group system disks for which IsSpecifiedExistFile is true are dropped first. If
            // every group system disk is dropped, the empty-list check below returns no request.
            groupDiskProfile.RemoveAll(VMOperationUtil.IsSpecifiedExistFile); 

            // This check comes before the DiffClone test, so a non-reconstruct DiffClone machine
            // with no system disk still throws.
            if ((vmDiskProfile.Count == 0) && (!IsReconstruct))
            {
                throw new FailOperationException(
                     string.Format(ZenvoNor.ActionSequence.Resource.ReconstructVirtualMachine_ApplyProfileNoSystemDisk, VM.Name));
            }

            // MachineSubType is tested as a flag set, so DiffClone combined with other subtype
            // bits still skips system disk changes. The skip is logged at INFO level.
            if ((VM.MachineSubType & SubType.DiffClone) == SubType.DiffClone)
            {
                string message = string.Format("{0} is DiffClone. It doesn't change system disk.", VM.Name);
                caller.Logger(DLevel.INFO, message);
                return storageProfiles;
            }

            // Reached in reconstruct mode when the machine has no system disk, or when the group
            // has none left after filtering. In both cases nothing is requested.
            if ((groupDiskProfile.Count == 0) || (vmDiskProfile.Count == 0))
            {
                return storageProfiles;
            }

            StorageProfile systemDiskProfile = new StorageProfile();
            systemDiskProfile.Copy(vmDiskProfile[0]);
            systemDiskProfile.Size = groupDiskProfile[0].Size;
            systemDiskProfile.DiskType = groupDiskProfile[0].DiskType;
            systemDiskProfile.Weight = groupDiskProfile[0].Weight;
            systemDiskProfile.Reservation = groupDiskProfile[0].Reservation;
            systemDiskProfile.Limit = groupDiskProfile[0].Limit;
            systemDiskProfile.Request = ProfileRequest.Modify;

            storageProfiles.Add(systemDiskProfile);

            return storageProfiles;
        }

        /// <summary>
        /// Chooses between two strategies by list size. Exactly one extended disk on each side
        /// means an in-place modify. Any other combination only adds the group disks the machine
        /// lacks. For example, 2 machine disks and 2 group disks yield nothing, and 1 machine disk
        /// with 3 group disks goes to the add path.
        /// </summary>
        private List<StorageProfile> CreateExtendedDiskRequest()
        {
            List<StorageProfile> vmDiskProfileList = GetStorageProfileByType(VmProfile, StorageType.Extended);
            List<StorageProfile> groupDiskProfileList = GetStorageProfileByType(GroupProfile, StorageType.Extended);

            if ((vmDiskProfileList.Count == 1) && (groupDiskProfileList.Count == 1))
            {
                return CreateModifyRequestForUpgrade(vmDiskProfileList[0], groupDiskProfileList[0]);
            }
            else
            {
                return CreateRequestForExtendedDisk(vmDiskProfileList, groupDiskProfileList);
            }
        }

        /// <summary>
        /// Returns an empty list when CheckProfileForModify refuses the pair; its warning explains
        /// the reason. Otherwise it returns one Modify entry.
        /// </summary>
        private List<StorageProfile> CreateModifyRequestForUpgrade(StorageProfile vmDiskProfile, StorageProfile groupDiskProfile)
        {
            List<StorageProfile> storageProfiles = new List<StorageProfile>();
            
            if (!CheckProfileForModify(vmDiskProfile, groupDiskProfile))
            {
                return storageProfiles;
            }

            StorageProfile storageProfile = CreateModifyStorageProfile(vmDiskProfile, groupDiskProfile);
            if (storageProfile != null)
            {
                storageProfiles.Add(storageProfile);
            }

            return storageProfiles;
        }

        /// <summary>
        /// Pairs disks by list position only. The first vmDiskProfileList.Count group disks count
        /// as already present, and only the remaining ones are considered for Add. For example,
        /// with 1 machine disk and 3 group disks, indexes 1 and 2 are examined and reported as
        /// disks 2 and 3.
        /// </summary>
        private List<StorageProfile> CreateRequestForExtendedDisk(List<StorageProfile> vmDiskProfileList, List<StorageProfile> groupDiskProfileList)
        {
            List<StorageProfile> storageProfiles = new List<StorageProfile>();

            // A machine with as many extended disks as the group, or more, gets no additions;
            // surplus machine disks are never deleted here.
            if (vmDiskProfileList.Count >= groupDiskProfileList.Count)
            {
                return storageProfiles;
            }

            for (int i = vmDiskProfileList.Count; i < groupDiskProfileList.Count; i++)
            {
                // Only group disks with an explicit controller are checked for slot conflicts.
                // Auto-detect disks have no fixed slot to collide with.
                if (!IsAutoDetect(groupDiskProfileList[i]))
                {
                    // Searches every storage profile on the machine, system disks included, for
                    // one at the same controller type, bus number and position.
                    StorageProfile sameAttatchedDisk = GetStorageProfileByPosition(
                        VmProfile,
                        groupDiskProfileList[i].ControllerType,
                        groupDiskProfileList[i].BusNumber,
                        groupDiskProfileList[i].Position);

                    if (sameAttatchedDisk != null)
                    {
                        // The i + 1 in the warning is the 1-based position of the disk in the
                        // group's extended disk list.
                        warningMessages.Add(string.Format(
                            ZenvoNor.ActionSequence.Resource.PrepareMachineProfile_DiskAlreadyExistOnPosition,
                            i + 1,
                            groupDiskProfileList[i].ControllerType,
                            groupDiskProfileList[i].BusNumber,
                            groupDiskProfileList[i].Position));
                        continue;
                    }
                }
                // Checked after the slot test, so a disk with both problems produces only the slot
                // warning.
                if (VMOperationUtil.IsSpecifiedExistFile(groupDiskProfileList[i]))
                {
                    bool isAutoDetect = IsAutoDetect(groupDiskProfileList[i]);
                    // For auto-detect disks the controller and position are replaced by the
                    // auto-detect resource text and the bus number is left blank, as in
                    // CheckProfileForModify.
                    warningMessages.Add(string.Format(
                        ZenvoNor.ActionSequence.Resource.PrepareMachineProfile_CannnotChangeSpecifiedDisk,
                        i + 1,
                        isAutoDetect ? ZenvoNor.ActionSequence.Resource.PrepareMachineProfile_AutoDetect : groupDiskProfileList[i].ControllerType.ToString(),
                        isAutoDetect ? string.Empty : groupDiskProfileList[i].BusNumber.ToString(),
                        isAutoDetect ? ZenvoNor.ActionSequence.Resource.PrepareMachineProfile_AutoDetect : groupDiskProfileList[i].Position.ToString()));

                    continue;
                }

                StorageProfile storageProfile = CreateAddStorageProfile(groupDiskProfileList[i]);
                if (storageProfile != null)
                {
                    storageProfiles.Add(storageProfile);
                }
            }

            return storageProfiles;
        }

        /// <summary>
        /// A disk counts as RDM if all bits of any one of the three RDM mapping values are set in
        /// DiskType. A null profile is not RDM.
        /// </summary>
        private bool IsRdmDiskType(StorageProfile profile)
        {
            if (profile == null)
            {
                return false;
            }

            if ((profile.DiskType & DiskType.RawDeviceMappingsDiskMapping) == DiskType.RawDeviceMappingsDiskMapping)
            {
                return true;
            }
            if ((profile.DiskType & DiskType.RawDeviceMappingsDiskMappingVirtualSan) == DiskType.RawDeviceMappingsDiskMappingVirtualSan)
            {
                return true;
            }
            if ((profile.DiskType & DiskType.RawDeviceMappingsDiskMappingRawCache) == DiskType.RawDeviceMappingsDiskMappingRawCache)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure, adding one warning for
        /// it. The order is: group disk matched by IsSpecifiedExistFile, then an RDM/non-RDM
        /// mismatch, then for RDM pairs a different RDM variant, then a LUN that does not fit. The
        /// disk number in the warnings is always 1, because this path only handles a single
        /// extended disk.
        /// </summary>
        private bool CheckProfileForModify(StorageProfile vmDiskProfile, StorageProfile groupDiskProfile)
        {
            bool isAutoDetect = IsAutoDetect(groupDiskProfile);

            string controllerTypeString = isAutoDetect ? ZenvoNor.ActionSequence.Resource.PrepareMachineProfile_AutoDetect : groupDiskProfile.ControllerType.ToString();
            string busNumberString = isAutoDetect ? string.Empty : groupDiskProfile.BusNumber.ToString();
            string positionString = isAutoDetect ? ZenvoNor.ActionSequence.Resource.PrepareMachineProfile_AutoDetect : groupDiskProfile.Position.ToString();

            if (VMOperationUtil.IsSpecifiedExistFile(groupDiskProfile))
            {
                warningMessages.Add(string.Format(
                    ZenvoNor.ActionSequence.Resource.PrepareMachineProfile_CannnotChangeSpecifiedDisk,
                    1,
                    controllerTypeString,
                    busNumberString,
                    positionString));

                return false;
            }

            if (IsRdmDiskType(vmDiskProfile) != IsRdmDiskType(groupDiskProfile))
            {
                warningMessages.Add(string.Format(
                    ZenvoNor.ActionSequence.Resource.PrepareMachineProfile_CannnotChangeDiskType,
                    1,
                    controllerTypeString,
                    busNumberString,
                    positionString));

                return false;
            }

            // Neither disk is RDM at this point, because the mismatch case has already returned.
            // Plain disks need no further checks.
            if (!IsRdmDiskType(vmDiskProfile))
            {
                return true;
            }

            if (!IsSameRdmType(vmDiskProfile, groupDiskProfile))
            {
                warningMessages.Add(string.Format(
                    ZenvoNor.ActionSequence.Resource.PrepareMachineProfile_DifferRdmType,
                    1,
                    controllerTypeString,
                    busNumberString,
                    positionString));
                return false;
            }

            // Called last because it hits the database and may throw when the machine's partition
            // record is missing.
            if (!IsSameRdmSize(vmDiskProfile, groupDiskProfile))
            {
                warningMessages.Add(string.Format(
                    ZenvoNor.ActionSequence.Resource.PrepareMachineProfile_DifferRdmProfile,
                    1,
                    controllerTypeString,
                    busNumberString,
                    positionString,
                    groupDiskProfile.Size,
                    groupDiskProfile.Condition));

                return false;
            }
            return true;
        }

        /// <summary>
        /// ControllerType 0 is how this code marks a disk with no fixed controller, bus or
        /// position.
        /// </summary>
        private bool IsAutoDetect(StorageProfile profile)
        {
            return profile.ControllerType == 0;
        }

        /// <summary>
        /// Both disks must carry every bit of RawDeviceMappings. In addition, the VirtualSan bits
        /// must be either present on both or absent on both, and the same holds for the RawCache
        /// bits. For example, two disks that differ only in the RawCache bits return false.
        /// </summary>
        private bool IsSameRdmType(StorageProfile vmDiskProfile, StorageProfile groupDiskProfile)
        {
            if (vmDiskProfile == null || groupDiskProfile == null)
            {
                return false;
            }

            if (!((vmDiskProfile.DiskType & DiskType.RawDeviceMappings) == DiskType.RawDeviceMappings &&
                (groupDiskProfile.DiskType & DiskType.RawDeviceMappings) == DiskType.RawDeviceMappings))
            {
                return false;
            }

            if ((groupDiskProfile.DiskType & DiskType.RawDeviceMappingsDiskMappingVirtualSan)
                == DiskType.RawDeviceMappingsDiskMappingVirtualSan
                != ((vmDiskProfile.DiskType & DiskType.RawDeviceMappingsDiskMappingVirtualSan)
                == DiskType.RawDeviceMappingsDiskMappingVirtualSan))
            {
                return false;
            }

            if ((groupDiskProfile.DiskType & DiskType.RawDeviceMappingsDiskMappingRawCache)
                == DiskType.RawDeviceMappingsDiskMappingRawCache
                != ((vmDiskProfile.DiskType & DiskType.RawDeviceMappingsDiskMappingRawCache)
                == DiskType.RawDeviceMappingsDiskMappingRawCache))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the LUN partition behind the machine's disk and asks the DAO whether it fits the
        /// group's Condition and size. The size is multiplied by 1024 before the call, so a group
        /// Size of 10 is passed as 10240.
        /// </summary>
        private bool IsSameRdmSize(StorageProfile vmDiskProfile, StorageProfile groupDiskProfile)
        {
            using (var tc = Cmdb.Default.GetTransaction())
            {
                DiskPartitionDao daoPartition = tc.GetDao<DiskPartitionDao>();
                DiskPartition partition = daoPartition.Read(vmDiskProfile.DiskPartitionId);
                // A machine RDM disk whose partition record cannot be read fails the whole request
                // instead of producing a warning.
                if (partition == null)
                {
                    throw new FailOperationException(string.Format(
                                 ZenvoNor.ActionSequence.Resource.PrepareMachineProfile_NotFoundLun, 1));
                }
                return daoPartition.IsMatchingLunRange(partition, groupDiskProfile.Condition, groupDiskProfile.Size * 1024);
            }
        }

        /// <summary>
        /// Starts from the machine's disk so its identity, location and slot are kept, then applies
        /// the group's tuning values.
        /// </summary>
        private StorageProfile CreateModifyStorageProfile(StorageProfile vmStorageProfile, StorageProfile groupStorageProfile)
        {
            if (groupStorageProfile == null || vmStorageProfile == null)
            {
                return null;
            }

            StorageProfile requestProfile = new StorageProfile();

            requestProfile.Copy(vmStorageProfile);

            // For an RDM group disk the machine's current size is kept. There the group size is
            // used only for the LUN range check in IsSameRdmSize.
            if (!IsRdmDiskType(groupStorageProfile))
            {
                requestProfile.Size = groupStorageProfile.Size;
            }

            requestProfile.DiskType = groupStorageProfile.DiskType;
            requestProfile.Weight = groupStorageProfile.Weight;
            requestProfile.Reservation = groupStorageProfile.Reservation;
            requestProfile.Limit = groupStorageProfile.Limit;
            requestProfile.Request = ProfileRequest.Modify;

            return requestProfile;
        }

        /// <summary>
        /// Copies every property of the group disk, including its slot or auto-detect setting, and
        /// marks it Add.
        /// </summary>
        private StorageProfile CreateAddStorageProfile(StorageProfile groupStorageProfile)
        {
            if (groupStorageProfile == null)
            {
                return null;
            }

            StorageProfile requestProfile = new StorageProfile();

            requestProfile.Copy(groupStorageProfile);
            requestProfile.Request = ProfileRequest.Add;

            return requestProfile;
        }

        /// <summary>
        /// Returns the first profile that matches controller type, bus number and position, or
        /// null. The empty-count check returns the same result the loop would.
        /// </summary>
        private StorageProfile GetStorageProfileByPosition(MachineProfile machineProfile, ControllerType type, int busNumber, int position)
        {
            if (machineProfile.StorageProfiles.Count == 0)
            {
                return null;
            }

            foreach (StorageProfile profile in machineProfile.StorageProfiles)
            {
                if (profile.ControllerType == type && profile.BusNumber == busNumber && profile.Position == position)
                {
                    return profile;
                }
            }
            return null;
        }

        /// <summary>
        /// Type is tested as a flag set, so a profile whose Type includes the requested bits
        /// matches even if other bits are set too. Profiles with a negative Size are excluded. List
        /// order is kept, which is what the [0] and index-based pairing elsewhere rely on.
        /// </summary>
        private List<StorageProfile> GetStorageProfileByType(MachineProfile machineProfile, StorageType type)
        {
            List<StorageProfile> profiles = new List<StorageProfile>();
            if (machineProfile.StorageProfiles.Count == 0)
            {
                return profiles;
            }

            foreach (StorageProfile profile in machineProfile.StorageProfiles)
            {
                if ((profile.Type & type) == type &&
                    profile.Size >= 0)
                {
                    profiles.Add(profile);
                }
            }
            return profiles;
        }

        /// <summary>
        /// Returns the first profile with the given IndexId, or null. IndexId is the key that pairs
        /// machine and group network adapters.
        /// </summary>
        private NetworkProfile GetNetworkProfileByIndexId(MachineProfile machineProfile, int indexId)
        {
            if (machineProfile.NetworkProfiles.Count == 0)
            {
                return null;
            }

            foreach (NetworkProfile profile in machineProfile.NetworkProfiles)
            {
                if (profile.IndexId == indexId)
                {
                    return profile;
                }
            }
            return null;
        }

        /// <summary>
        /// Merges adapters by IndexId. A machine adapter with no group match is marked Delete, one
        /// with a match is marked Modify, and a group adapter with no machine match is marked Add.
        /// For example, machine 1,2,3 against group 1,2 gives Modify 1, Modify 2 and Delete 3;
        /// machine 1,2 against group 1,2,3,4 gives Modify 1, Modify 2, Add 3 and Add 4.
        /// </summary>
        private void CreateNetworkProfiles(MachineProfile requestProfile)
        {
            // Walks backwards so removals do not shift entries that are still to be visited. This
            // removes non-Private entries from the caller's group profile itself.
            for (int i = GroupProfile.NetworkProfiles.Count - 1; i >= 0; i--)
            {
                if (GroupProfile.NetworkProfiles[i].Type != NetworkType.Private)
                {
                    GroupProfile.NetworkProfiles.Remove(GroupProfile.NetworkProfiles[i]);
                }
            }
            // A group with no Private adapters left is treated as a configuration error and fails
            // the request.
            if (GroupProfile.NetworkProfiles.Count == 0)
            {
                throw new FailOperationException(ZenvoNor.ActionSequence.Resource.NetworkProfile_NotSetting);
            }

            int maxIndexId = 0;
            foreach (NetworkProfile profile in GroupProfile.NetworkProfiles)
            {
                maxIndexId = maxIndexId < profile.IndexId ? profile.IndexId : maxIndexId;
            }

            // Only the largest IndexId is compared with the number of adapters. Private IndexIds
            // 1,2,3 pass; 1,2,4 (largest 4, count 3) throw.
            if (maxIndexId != GroupProfile.NetworkProfiles.Count)
            {
                throw new FailOperationException(ZenvoNor.ActionSequence.Resource.NetworkProfile_InvalidSetting);
            }

            // Each output entry is a copy of the machine adapter, so its address and other
            // machine-side values survive. Only the connected device and traffic shaping come from
            // the group.
            foreach (NetworkProfile vmNetworkProfile in VmProfile.NetworkProfiles)
            {
                NetworkProfile groupNetworkProfile = GetNetworkProfileByIndexId(GroupProfile, vmNetworkProfile.IndexId);
                NetworkProfile profile = new NetworkProfile();
                profile.Copy(vmNetworkProfile);

                if (groupNetworkProfile == null)
                {
                    profile.Request = ProfileRequest.Delete;
                    requestProfile.NetworkProfiles.Add(profile);
                }
                else
                {
                    profile.ConnectedDevice = groupNetworkProfile.ConnectedDevice;

                    // The machine's policies are cleared and replaced by the group's, rather than
                    // merged, before UpdateTrafficShapingPolicy runs on the result.
                    profile.TrafficShapingPolicies.Clear();
                    foreach (TrafficShapingPolicy policy in groupNetworkProfile.TrafficShapingPolicies)
                    {
                        profile.TrafficShapingPolicies.Add(policy);
                    }
                    TrafficShapingPolicyAccess.UpdateTrafficShapingPolicy(profile);

                    profile.Request = ProfileRequest.Modify;
                    requestProfile.NetworkProfiles.Add(profile);
                }
            }

            foreach (NetworkProfile profile in GroupProfile.NetworkProfiles)
            {
                NetworkProfile vmNetworkProfile = GetNetworkProfileByIndexId(VmProfile, profile.IndexId);
                if (vmNetworkProfile == null)
                {
                    NetworkProfile vsRequestProfile = new NetworkProfile();
                    vsRequestProfile.Copy(profile);
                    //TrafficShapingPolicyが空では設定変更できないので対応
                    TrafficShapingPolicyAccess.UpdateTrafficShapingPolicy(vsRequestProfile);
                    vsRequestProfile.Request = ProfileRequest.Add;
                    requestProfile.NetworkProfiles.Add(vsRequestProfile);
                }
            }

            // Active state follows the connection: an adapter with a null or empty ConnectedDevice
            // is marked inactive. This includes entries marked Delete.
            foreach (NetworkProfile nw in requestProfile.NetworkProfiles)
            {
                nw.ActiveState = String.IsNullOrEmpty(nw.ConnectedDevice) == false;
            }

            SortNetworkProfiles(requestProfile);

        }

        /// <summary>
        /// Sorts by way of a temporary list and then refills the original collection, so the
        /// NetworkProfiles instance held by the request stays the same object.
        /// </summary>
        private void SortNetworkProfiles(MachineProfile profiles)
        {
            List<NetworkProfile> networkProfiles = new List<NetworkProfile>();

            foreach (NetworkProfile profile in profiles.NetworkProfiles)
            {
                networkProfiles.Add(profile);
            }
            networkProfiles.Sort(SortKey());

            profiles.NetworkProfiles.Clear();
            foreach (NetworkProfile profile in networkProfiles)
            {
                profiles.NetworkProfiles.Add(profile);
            }
        }

        /// <summary>
        /// Orders ascending by IndexId by returning the difference; for example, IndexIds 3 and 1
        /// give 2, which places 1 first.
        /// </summary>
        private static Comparison<NetworkProfile> SortKey()
        {
            return delegate(NetworkProfile a, NetworkProfile b)
            {
                return (a.IndexId - b.IndexId);
            };
        }

        /// <summary>
        /// Writes the finished request at TRACE level under the caller's JobId. The computer system
        /// section is not logged. Network and storage lists are logged only when non-empty, and
        /// custom settings only when they have properties.
        /// </summary>
        private void MachineProfileLogger(MachineProfile profile)
        {
            if (profile == null || this.caller == null)
            {
                return;
            }

            this.caller.Logger(DLevel.TRACE,
                "Log Machine Profile Parameters (Jobid:{0})", caller.JobId);

            if (profile.CpuProfile != null)
            {
                this.caller.Logger(DLevel.TRACE,
                    "(Cpu Profile)");
                ResourceAllocationBaseLogger(profile.CpuProfile);
            }

            if (profile.MemoryProfile != null)
            {
                this.caller.Logger(DLevel.TRACE,
                    "(Memory Profile)");
                ResourceAllocationBaseLogger(profile.MemoryProfile);
            }

            if (profile.NetworkProfiles.Count != 0)
            {
                NetworkProfilesLogger(profile.NetworkProfiles);
            }

            if (profile.StorageProfiles.Count != 0)
            {
                StorageProfilesLogger(profile.StorageProfiles);
            }

            if (profile.CustomSettingProfile != null)
            {
                if (profile.CustomSettingProfile.Properties.Count != 0)
                {
                    CustomPropertiesLogger(profile.CustomSettingProfile);
                }
            }
        }

        /// <summary>
        /// Shared by the CPU and memory sections, which both use ResourceAllocationBase.
        /// </summary>
        private void ResourceAllocationBaseLogger(ResourceAllocationBase resource)
        {
            this.caller.Logger(DLevel.TRACE,
                " VirtualQuantity = {0}", resource.VirtualQuantity);
            this.caller.Logger(DLevel.TRACE,
                " Weight = {0}", resource.Weight);
            this.caller.Logger(DLevel.TRACE,
                " Limit = {0}", resource.Limit);
            this.caller.Logger(DLevel.TRACE,
                " Reservation = {0}", resource.Reservation);
            this.caller.Logger(DLevel.TRACE,
                " Request = {0}", resource.Request);
            this.caller.Logger(DLevel.TRACE,
                " Source = {0}", resource.Source);
        }

        /// <summary>
        /// The bracketed number is the 0-based position in the sorted list, not IndexId. Each
        /// traffic shaping policy of an adapter is logged under that same number.
        /// </summary>
        private void NetworkProfilesLogger(IList<NetworkProfile> profiles)
        {
            this.caller.Logger(DLevel.TRACE,
                "(Network Profiles)");
            for (int i = 0; i < profiles.Count; i++)
            {
                this.caller.Logger(DLevel.TRACE,
                    "({0}) IndexId = {1}", i, profiles[i].IndexId);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) ConnectedDevice = {1}", i, profiles[i].ConnectedDevice);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) ActiveStatus = {1}", i, profiles[i].ActiveState);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Address = {1}", i, profiles[i].Address);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Request = {1}", i, profiles[i].Request);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Source = {1}", i, profiles[i].Source);

                foreach (TrafficShapingPolicy policy in profiles[i].TrafficShapingPolicies)
                {
                    this.caller.Logger(DLevel.TRACE,
                        "({0}) BandControl = {1}", i, policy.BandControl);
                    this.caller.Logger(DLevel.TRACE,
                        "({0}) Type = {1}", i, policy.Type);
                    this.caller.Logger(DLevel.TRACE,
                        "({0}) AverageBandwidth = {1}", i, policy.AverageBandwidth);
                    this.caller.Logger(DLevel.TRACE,
                        "({0}) PeakBandwidth = {1}", i, policy.PeakBandwidth);
                    this.caller.Logger(DLevel.TRACE,
                        "({0}) BurstSize = {1}", i, policy.BurstSize);
                }
            }
        }

        /// <summary>
        /// Numbers disks by 0-based position: system disk requests first, then extended ones,
        /// matching the order CreateStorageProfiles adds them.
        /// </summary>
        private void StorageProfilesLogger(IList<StorageProfile> profiles)
        {
            this.caller.Logger(DLevel.TRACE,
                "(Storage Profiles)");
            for (int i = 0; i < profiles.Count; i++)
            {
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Name = {1}", i, profiles[i].Name);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) DiskType = {1}", i, profiles[i].DiskType);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Type = {1}", i, profiles[i].Type);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Size = {1}", i, profiles[i].Size);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Location = {1}", i, profiles[i].Location);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Condition = {1}", i, profiles[i].Condition);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Weight = {1}", i, profiles[i].Weight);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Reservation = {1}", i, profiles[i].Reservation);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Limit = {1}", i, profiles[i].Limit);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Request = {1}", i, profiles[i].Request);
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Source = {1}", i, profiles[i].Source);
            }
        }

        /// <summary>
        /// Logs the profile's source once, then each property as a name and value pair numbered
        /// from 0.
        /// </summary>
        private void CustomPropertiesLogger(CustomSettingProfile profile)
        {
            this.caller.Logger(DLevel.TRACE,
                "(Custom Profiles)");
            this.caller.Logger(DLevel.TRACE,
                "Source = {0} Name = {1}", profile.Source, profile.SourceName);
            for (int i = 0; i < profile.Properties.Count; i++)
            {
                this.caller.Logger(DLevel.TRACE,
                    "({0}) Name = {1} Value = {2}", i, profile.Properties[i].Name, profile.Properties[i].Value);
            }
        }
    }
}
