/*
 * Rebuilds the system disk of a powered-off target VM from a replica VM. The worker checks the
 * target, which must be off: all its snapshot trees are deleted and its system disk object and VHD
 * path are loaded. It then checks the replica, taking its live system VHD for non-persistent
 * scenarios, or else the VHD of its single, powered-off root snapshot. A new VHD is made either as
 * a file copy or as a differencing disk over the replica VHD. It is swapped into the target's
 * system drive, the old VHD is deleted, and then the machine profile, MAC handling and IOPS limits
 * are applied. Finally the VM record is written to the CMDB under the scope lock.
 */
using System;
using System.Collections.Generic;

using ManagementObject = System.Management.ManagementObject;
using ManagementObjectCollection = System.Management.ManagementObjectCollection;
using System.Globalization;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;

using Debug = PvmLogWrapper.Debug;
using IOException = System.IO.IOException;
using Machine = ZenvoNor.Model.Machine;
using MachineModel = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using CustomProfile = ZenvoNor.Model.CustomProfile;
using MachineProfile = ZenvoNor.Model.MachineProfile;
using Path = System.IO.Path;
using PowerStatus = ZenvoNor.PowerStatus;
using Scenario = ZenvoNor.Model.Scenario;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Reconstruct Virtual Machine
    /// </summary>
    internal class ReconstructVM : HyperVMachineOperation, IReconstructVM
    {
        /// <summary>
        /// Configuration key for the timeout in seconds.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "ReconstructVMTimeout";
        /// <summary>
        /// Default of 3600 seconds, which the constructor turns into 3600000 ms.
        /// </summary>
        private static readonly int defaultTimeout = 3600;

        private MachineModel replicaVM;
        private CustomProfile customProfile;
        private MachineProfile machineProfile;
        private Scenario template;
        /// <summary>
        /// Path of the target's current system VHD, set by PreCheckTargetVM; it may be null or
        /// empty, and the worker handles that case.
        /// </summary>
        private string targetVHDPath;
        /// <summary>
        /// Path of the VHD created for the target; CancelProcessImpl also reads it.
        /// </summary>
        private string newVHDPath;
        /// <summary>
        /// Stays false until the new VHD is confirmed on disk; cancellation deletes newVHDPath only
        /// while this is false.
        /// </summary>
        private bool ISNEWVHDCONNECTED = false;
        /// <summary>
        /// Source VHD of the replica, set by PreCheckReplica and needed before the new disk is
        /// created.
        /// </summary>
        private string replicaVHDPath;
        /// <summary>
        /// System disk setting of the target, loaded in PreCheckTargetVM, then edited, applied and
        /// disposed in the worker.
        /// </summary>
        private ManagementObject targetRootDriver;
        /// <summary>
        /// Kept in a field so that CancelProcessImpl can reach the target's scope.
        /// </summary>
        private HyperVVM target;

        /// <summary>
        /// Gets the VM model of target.
        /// </summary>
        /// <value>The VM model of target.</value>
        public Machine VM
        {
            get
            {
                return base.Machine;
            }
        }

        /// <summary>
        /// Gets the VM model of replica.
        /// </summary>
        /// <value>The VM model of replica.</value>
        public MachineModel ReplicaVM
        {
            get
            {
                return this.replicaVM;
            }
        }

        /// <summary>
        /// Gets the custom profile of replica.
        /// </summary>
        /// <value>The custom profile of replica.</value>
        public CustomProfile CustomProfile
        {
            get
            {
                return this.customProfile;
            }
        }

        /// <summary>
        /// Gets the machine profile of replica.
        /// </summary>
        /// <value>The machine profile of replica.</value>
        public MachineProfile MachineProfile
        {
            get
            {
                return this.machineProfile;
            }
        }

        /// <summary>
        /// Gets the scenario model of replica.
        /// </summary>
        /// <value>The scenario model of replica.</value>
        public Scenario Template
        {
            get 
            {
                return this.template;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ReconstructVM.
        /// </summary>
        /// <param name="manager">The Manager Model</param>
        /// <param name="vm">The VM model of target.</param>
        /// <param name="replicaVM">The VM model of replica.</param>
        /// <param name="customProfile">Custom profile of replica VM.</param>
        /// <param name="machineProfile">Machine profile of replica VM.</param>
        /// <param name="template">Scenario model of deploy.</param>
        public ReconstructVM(Manager manager, Machine vm, MachineModel replicaVM, CustomProfile customProfile, MachineProfile machineProfile, Scenario template)
            : base(manager, vm, GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
            this.replicaVM = replicaVM;
            this.template = template;
            // change machine profile
            this.customProfile = customProfile;
            this.machineProfile = machineProfile;
        }

        /// <summary>Process Worker thread.</summary>
        protected override void WorkerImpl()
        {
            // Initial result
            ProgressPercentage = 0;

            // Validated replicaVM
            if (this.ReplicaVM == null)
            {
                // Stops before anything on the target has been changed.
                throw new OperationException(Resources.MSG_IMAGE_NOT_FOUND);
            }

            // Both VMs are looked up with modification information, because both are read in
            // detail and the target is changed.
            HyperVVM replica = this.SearchVM(this.replicaVM, RequiredVMInfo.Modification);
            this.target = this.SearchVM(base.Machine, RequiredVMInfo.Modification);

            // Order matters: the target check fills targetRootDriver and targetVHDPath, and the
            // replica check fills replicaVHDPath, which the next lines use.
            PreCheckTargetVM(target);
            this.PreCheckReplica(replica);

            // May be null when the replica has no system disk entry; the IOPS step below is then
            // skipped.
            VMDisk vmDisk = replica.VMDiskList.Find(v => v.info.Type == DiskType.SystemDisk);
            // The new disk takes the format of the replica's VHD.
            VirtualHardDiskFormat diskFormat = target.Scope.GetVirtualHardDiskFormat(replicaVHDPath);


            //Create new VHD
            if (string.IsNullOrEmpty(this.targetVHDPath) || !Scope.IsExistDirectory(Path.GetDirectoryName(this.targetVHDPath)))
            {
                // Used when the target has no usable VHD path or its folder no longer exists; the
                // new VHD then goes under ExternalDataRoot.
                newVHDPath = target.CreateVHDPath(target.ExternalDataRoot, null, false, this.targetVHDPath, diskFormat);
            }
            else
            {
                // Otherwise the new VHD is placed beside the old one.
                newVHDPath = target.CreateVHDPath(Path.GetDirectoryName(this.targetVHDPath), null, false, this.targetVHDPath, diskFormat);
            }
            Debug.Log("New VHD Path : {0}", newVHDPath);

            uint rStatus;
            // Bitwise test, so the scenario can carry other flags as well.
            if ((this.Template.Type & ScenarioType.NonPersistentVM) == ScenarioType.NonPersistentVM)
            {
                // Copy File
                CopyFile(target.Scope, this.newVHDPath, this.replicaVHDPath);

            }
            else
            {
                #region Create newVHD

                // newVHDPath is passed by ref, so it holds the path the scope returns after the
                // call.
                rStatus = target.Scope.CreateDifferencingVirtualHardDisk(ref newVHDPath, replicaVHDPath, out this.job);

                #region Progress
                WaitForJobCompleted(rStatus);
                #endregion

                #endregion
            }
            // Both branches must yield an existing file before the disk is treated as attached.
            ConfirmFileExists(target.Scope, newVHDPath);
            // From here on, cancellation no longer deletes the new VHD.
            ISNEWVHDCONNECTED = true;

            // Change System Drive
            string[] newResource = new string[] { this.newVHDPath };
            // The property that holds the disk path differs by host version, as in
            // GetReplicaVHDPath.
            if (target.Scope.IsLaterWS2012R2)
            {
                // WS2012R2/WS2016
                this.targetRootDriver["HostResource"] = newResource;
            }
            else
            {
                // WS2008R2/WS2012
                this.targetRootDriver["Connection"] = newResource;
            }

            // Set Virtual HardDisk to VirtualMachine
            rStatus = target.Scope.ModifyVirtualSystemResources(target.CSPath, targetRootDriver, out job);
            #region Progress
            // The old VHD is deleted only after the drive has been switched.
            WaitForJobCompleted(rStatus);
            #endregion

            // No longer needed after the modification; it is not used again.
            this.targetRootDriver.Dispose();

            //delete old vhd
            if (Scope.IsExistFile(this.targetVHDPath) && !string.Equals(this.targetVHDPath, this.newVHDPath))
            {
                // Skipped when the old and new paths are equal, so the disk just attached is never
                // deleted; the comparison is case-sensitive.
                target.Scope.DeleteFile(this.targetVHDPath);
            }

            #region Setting MachineProfile to VirtualMachine
            // Runs after the disk swap, so the profile is applied to the rebuilt VM.
            ReconfigVirtualmachineByMachieProfile(target);
            #endregion

            #region ReconstructVM copies MAC Address of the replica from itself.
            if (DaoUtility.isEnableMACAddressRange())
            {
                // Returns the serialized settings that need changing; an empty list means no job
                // is started.
                List<string> resourceAllocationSetting = target.UpdateMacaddressSetting(this.Machine.ManagedStatus);
                if(resourceAllocationSetting.Count > 0)
                {
                    rStatus = target.ModifyResources(resourceAllocationSetting.ToArray(), out job);
                    #region Progress
                     // Waited on before UpdateNICInfo, so the refreshed NIC data reflects the new
                     // addresses.
                     WaitForJobCompleted(rStatus);
                    #endregion
                    // update information 
                    target.UpdateNICInfo();
                }
            }
            else
            {
                // Check if machine MAC address is not valid when macaddress range is disabled.
                CheckMacAddressInMacRange(target);
            }

            #endregion
            // = iops setting ===
            if(vmDisk != null)
            {
                // Finds the storage setting attached to the new VHD, so the replica's IOPS limits
                // are copied onto it.
                ManagementObject storageSettingData = target.GetStorageAllocationSettingData(this.newVHDPath);
            
                if (storageSettingData != null)
                {
                    storageSettingData["IOPSLimit"] = vmDisk.info.IOPSLimit;
                    storageSettingData["IOPSReservation"] = vmDisk.info.IOPSReservation;
                    // The edited object is sent as CIM DTD 2.0 text, the same form that
                    // UpdateMacaddressSetting returns.
                    rStatus = target.ModifyResources(new string[] { storageSettingData.GetText(TextFormat.CimDtd20) }, out job);
                    WaitForJobCompleted(rStatus);
                }
                else
                {
                    Debug.Log("Disk is not found. Disk:{0}", newVHDPath);
                }
            }

            // Refreshes the target before conversion, so the DB record reflects every change
            // above.
            target.Update();

            #region Change DB

            var vmStructure = HyperVVMMachine.Convert(target);
            //replace machine type
            if ((this.Template.Type & ScenarioType.NonPersistentVM) == ScenarioType.NonPersistentVM)
            {
                // OR adds the subtype flag without clearing the ones already set.
                vmStructure.Model.MachineSubType |= MachineSubType.ScenarioVM;
            }
            else
            {
                vmStructure.Model.MachineSubType |= MachineSubType.IndividualVM;
            }

            Debug.Log(string.Format("Update VM:[{0}] on DB after ReconstructVM.", target.ElementName));

            // PreLock and PostLock bracket the wait for the scope lock.
            PreLock();
            lock (target.Scope)
            {
                PostLock();
                try
                {
                    //Update ReplicaVM to DB if not at the end of reconstruction.
                    CmdbUtility.UpdateVM(Machine, vmStructure, ManagerType.HyperV, new NotifyMessageDelegate(NotifyMessage));
                }
                catch (CmdbOperationException e)
                {
                    // A CMDB failure is only logged; the reconstruction itself still counts as
                    // done.
                    Warning.Log("Failed to Update machine {0} to CMDB.({1})", target.ElementName, e.Message);
                }
            }
            #endregion
        }

        /// <summary>
        /// New Store Configure on the VirtualMachine
        /// </summary>
        /// <param name="targetVM"></param>
        private void ReconfigVirtualmachineByMachieProfile(HyperVVM targetVM)
        {
            // Without a machine profile, the VM configuration is left as it is.
            if (this.machineProfile == null)
            {
                return;
            }

            // Runs a nested ModifyVM on the target machine synchronously and rethrows its
            // exception, so a failure ends the reconstruction.
            ModifyVM m = new ModifyVM(Manager, this.Machine, this.machineProfile);
            m.Invoke();
            if (m.Exception != null)
            {
                throw m.Exception;
            }
        }

        /// <summary>
        /// Check replica
        /// </summary>
        /// <param name="replica">Replica VM</param>
        private void PreCheckReplica(HyperVVM replica)
        {
            // Non Persistent VM
            if ((this.Template.Type & ScenarioType.NonPersistentVM) == ScenarioType.NonPersistentVM)
            {
                // Non-persistent scenarios copy the replica's live system disk, so no snapshot is
                // required.
                this.replicaVHDPath = GetReplicaVHDPath(replica, null);
                return;
            }

            if (!replica.HasSnapshots())
            {
                // Persistent scenarios build a differencing disk over the root snapshot's VHD, so
                // at least one snapshot must exist.
                throw new OperationException(string.Format(Resources.MSG_NOT_HAS_SNAPSHOT, replica.ElementName));
            }

            // GetRootSnapshots allows at most one root, so the loop sets replicaVHDPath from that
            // single snapshot.
            using (ManagementObjectCollection roots = GetRootSnapshots(replica))
            {
                foreach (ManagementObject root in roots)
                {
                    using (root)
                    {
                        // VHD Path
                        replicaVHDPath = GetReplicaVHDPath(replica, root);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a collection with Root Snapshot object.
        /// </summary>
        /// <param name="replica">Replica VM</param>
        /// <returns>Root Snapshot collection</returns>
        private ManagementObjectCollection GetRootSnapshots(HyperVVM replica)
        {
            // Null when the replica has no snapshots.
            ManagementObjectCollection roots = replica.GetAllRootSnapshot();
            if (roots == null)
            {
                throw new OperationException(string.Format(Resources.MSG_SNAPSHOT_NOT_FOUND, "Root Snapshot"));
            }

            // With several roots the source disk would be ambiguous, so the operation refuses.
            if (roots.Count > 1)
            {
                throw new OperationException(Resources.MSG_MULTI_ROOT_SNAPSHOT_WAS_FOUND);
            }

            foreach (ManagementObject root in roots)
            {
                // The root snapshot must have been taken while powered off.
                if (!IsSnapshotPowerOFF(replica, root))
                {
                    throw new OperationException(string.Format(Resources.MSG_SNAPSHOT_NOT_OFF, root["ElementName"]));
                }
            }

            // The caller owns the returned collection and disposes it.
            return roots;
        }

        /// <summary>
        /// Returns a Path of the SystemDisk of the Replica.
        /// If the Replica has a Snapshot, PATH of the VHD is acquired by Snapshot, and it is returned.
        /// </summary>
        /// <param name="replica">Replica VM</param>
        /// <param name="rootSnapshot">Root Snapshot or null</param>
        /// <returns>VHD Path</returns>
        private string GetReplicaVHDPath(HyperVVM replica, ManagementObject rootSnapshot)
        {
            // With a snapshot, this reads the disk setting stored in that snapshot; with null, it
            // reads the live VM's disk.
            using (ManagementObject systemRoot = GetSystemDisk(replica, rootSnapshot))
            {
                if (systemRoot == null)
                {
                    throw new OperationException(string.Format(Resources.MSG_VM_NOT_HAVE_SYSTEM_DISK, replica.ElementName));
                }

                // Only the first entry of the connection array is used.
                string[] connection = replica.Scope.IsLaterWS2012R2 ? (string[])systemRoot["HostResource"] : (string[])systemRoot["Connection"];
                // A null result from GetVHDPath is rejected just below.
                this.replicaVHDPath = this.GetVHDPath(connection[0]);
                if (this.replicaVHDPath == null)
                {
                    throw new OperationException(string.Format(Resources.MSG_VM_NOT_HAVE_SYSTEM_DISK, replica.ElementName));
                }

                // The path must exist on the host before a disk is built on it.
                if (!replica.Scope.IsExistFile(this.replicaVHDPath))
                {
                    throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_SYSTEM_VHD, this.replicaVHDPath));
                }

                // Also stored in replicaVHDPath as a side effect.
                return this.replicaVHDPath;
            }
        }

        /// <summary>
        /// Check target
        /// </summary>
        /// <param name="targetVM">Target VM</param>
        private void PreCheckTargetVM(HyperVVM targetVM)
        {
            //Checking power off
            if (targetVM.GetPowerStatus() != PowerStatus.Off)
            {
                // The system disk can only be swapped while the target is off.
                throw new OperationException(string.Format(Resources.MSG_VM_NOT_OFF, targetVM.ElementName));
            }

            //Deleting all snapshots
            using (ManagementObjectCollection target_roots = targetVM.GetAllRootSnapshot())
            {
                // Null means the target has no snapshots.
                if (target_roots != null)
                {
                    foreach (ManagementObject target_root in target_roots)
                    {
                        using (target_root)
                        {
                            // Remove Snapshot
                            uint rStatus = targetVM.RemoveSnapshotStree(target_root, out this.job);
                            #region Progress
                            // Each tree removal is waited on before the next, because the job
                            // field is shared.
                            WaitForJobCompleted(rStatus);
                            #endregion
                        }
                    }
                }
            }

            // Kept open in the field; the worker disposes it after the drive is modified.
            this.targetRootDriver = GetSystemDisk(targetVM, null);
            if (this.targetRootDriver == null)
            {
                throw new OperationException(Resources.MSG_NOT_FOUND_SYSTEM_DISK_CONTROLLER);
            }
            //find VHD path
            //PATH VHD
            {
                // The resulting targetVHDPath may be empty; the worker then falls back to
                // ExternalDataRoot.
                string[] connection = targetVM.Scope.IsLaterWS2012R2 ? (string[])this.targetRootDriver["HostResource"] : (string[])this.targetRootDriver["Connection"];
                this.targetVHDPath = this.GetVHDPath(connection[0]);
            }
        }

        /// <summary>
        /// Returns a Virtual System Disk object.
        /// </summary>
        /// <param name="vm">VM</param>
        /// <param name="snapshot">Snapshot or null</param>
        /// <returns>Virtual System Disk object</returns>
        private ManagementObject GetSystemDisk(HyperVVM vm, ManagementObject snapshot)
        {
            // Generation 2 VMs resolve the disk through their boot source order, not through an
            // InstanceID.
            if (vm.IsGeneration2)
            {
                return vm.BootSourceOrder.GetVirtualSystemDisk(vm.Scope);
            }

            string instanceID;
            if (snapshot != null)
            {
                // For a snapshot, the ID is the snapshot's InstanceID followed by the fixed ID and
                // a \0\0\L suffix.
                instanceID = string.Format("{0}\\{1}\\0\\0\\L", snapshot["InstanceID"], "83F8638B-8DCA-4152-9EDA-2CA8B33039B4");
            }
            else
            {
                // For the live VM, the prefix is Microsoft: plus the VM name; for example, name X
                // gives Microsoft:X\<fixed ID>\0\0\L.
                string name = "Microsoft:" + vm.Name.ToString();
                instanceID = string.Format("{0}\\{1}\\0\\0\\L", name, "83F8638B-8DCA-4152-9EDA-2CA8B33039B4");
            }

            string condition = HyperVWMIBase.Condition("InstanceID", instanceID);
            // The setting class differs by host version.
            var className = vm.Scope.IsLaterWS2012R2
                ? "Msvm_StorageAllocationSettingData"
                : "CIM_ResourceAllocationSettingData";
            return vm.Scope.GetSelectedInstance(className, condition);
        }

        /// <summary>
        /// Cancel CreateDifferencingVirtualHardDisk.
        /// </summary>
        protected override void CancelProcessImpl()
        {
            // The running job is cancelled before cleanup, so it stops working on the file.
            CancelJob();

            //Delete VHD
            if( (this.target != null) 
                && (this.target.Scope.IsExistFile(this.newVHDPath))
                && (!this.ISNEWVHDCONNECTED))
            {
                // Only a new VHD that was not yet attached is removed; once attached, it is kept.
                target.Scope.DeleteFile(this.newVHDPath);
            }
        }

        /// <summary>
        /// Get machine MAC address by eth index
        /// </summary>
        /// <param name="index">Index in vm custom profile</param>
        /// <param name="nicList">Eth list need query mac address</param>
        /// <returns>ManagementObject contain Mac address</returns>
        private ManagementObject GetEthernetByIndex(int index, List<ManagementObject> nicList)
        {
            // Index is 1-based: 1 maps to nicList[0]; 0, negative values or values above Count
            // return null.
            if(index < 1 || nicList.Count < index)
            {
                return null;
            }
            return nicList[index-1];
        }

        /// <summary>
        /// Check a machine's MAC address in range during reconstruct vm while MAC range is off.
        /// </summary>
        /// <param name="vm">machine</param>
        private void CheckMacAddressInMacRange(HyperVVM vm)
        {
            // query MAC address range
            SelectQuery query = new SelectQuery("Msvm_VirtualSystemManagementServiceSettingData");
            // Initial values, replaced by the service settings below.
            string minMac = "00:00:00:00:00:00";
            string maxMac = "00:00:00:00:00:00";
            using (ManagementObject virtualManagementService = vm.Scope.GetInstance(query))
            {
                // The range values are read as text and validated in CheckMacInRange.
                minMac = virtualManagementService["MinimumMacAddress"].ToString();
                maxMac = virtualManagementService["MaximumMacAddress"].ToString();
                Debug.Log("MAC address range is: ({0}-{1})", minMac, maxMac);
            }

            // check mac of vm in range
            bool macInRange = true;
            // EmulatedNIC
            foreach (EmulatedNIC nic in this.target.EmulatedNICList)
            {
                // Stops at the first out-of-range adapter.
                Debug.Log("Check MAC address({0}) of vm({1}) in MAC address range.", nic.address, vm.ElementName);
                if (!CheckMacInRange(nic.address, minMac, maxMac))
                {
                    macInRange = false;
                    break;
                }
            }

            // Synthetic adapters are checked only if every emulated adapter passed.
            if (macInRange)
            {
                // SyntheticNIC
                foreach (SyntheticNIC nic in this.target.SyntheticNICList)
                {
                    Debug.Log("Check MAC address({0}) of vm({1}) in MAC address range.", nic.address, vm.ElementName);
                    if (!CheckMacInRange(nic.address, minMac, maxMac))
                    {
                        macInRange = false;
                        break;
                    }
                }
            }

            if (!macInRange)
            {
                //Assign machine a new mac address
                Debug.Log("MAC address is not in range, Assign again.");
                // A power-on/power-off cycle is used to get addresses reassigned; both jobs are
                // awaited, so the VM ends off again.
                uint status = target.PowerOn(out this.job); // Assign mac address
                WaitForJobCompleted(status);
                status = target.PowerOff(out this.job); // Set vm power off
                WaitForJobCompleted(status);
            }
        }

        /// <summary>
        /// Check MAC is in a MAC range.
        /// </summary>
        /// <param name="vmMAC">specified MAC</param>
        /// <param name="minMAC">min range of MAC</param>
        /// <param name="maxMAC">max range of MAC</param>
        /// <returns>result</returns>
        private bool CheckMacInRange(string vmMAC, string minMAC, string maxMAC)
        {
            if (string.IsNullOrEmpty(vmMAC))
            {
                Debug.Log("Specified MAC address is empty.");
                // An empty address counts as out of range, which triggers reassignment.
                return false;
            }

            //Validate mac address string.
            string macRange = @"[A-Fa-f0-9]{12}";
            string vmMacFormat = @"[A-Fa-f0-9]{2}:[A-Fa-f0-9]{2}:[A-Fa-f0-9]{2}:[A-Fa-f0-9]{2}:[A-Fa-f0-9]{2}:[A-Fa-f0-9]{2}";
            // The patterns are unanchored, so IsMatch succeeds if the pattern occurs anywhere in
            // the string; a mismatch logs and returns false.
            if (!Regex.IsMatch(vmMAC, vmMacFormat) ||
                !Regex.IsMatch(minMAC, macRange) ||
                !Regex.IsMatch(maxMAC, macRange))
            {
                Debug.Log("Format of specified MAC address or MAC range is invalid. VM MAC:{0}, Min MAC:{1}, Max MAC:{2}",
                    vmMAC, minMAC, maxMAC);
                return false;
            }

            vmMAC = vmMAC.Replace(":", "");
            // Colons are removed first, so 0A:0B:0C:0D:0E:0F parses as hex 0A0B0C0D0E0F; 12 hex
            // digits fit in 48 bits.
            ulong vm_macValue = UInt64.Parse(vmMAC, NumberStyles.AllowHexSpecifier);
            ulong min_macValue = UInt64.Parse(minMAC, NumberStyles.AllowHexSpecifier);
            ulong max_macValue = UInt64.Parse(maxMAC, NumberStyles.AllowHexSpecifier);
            // Both bounds are inclusive; for example, 0A0B0C0D0E0F lies within 0A0B0C0D0E00 to
            // 0A0B0C0D0EFF.
            if (max_macValue >= vm_macValue && vm_macValue >= min_macValue)
            {
                Debug.Log("Specified MAC address is in MAC range.");
                return true;
            }

            Debug.Log("Specified MAC address is not in MAC range.");
            return false;
        }
    }
}
