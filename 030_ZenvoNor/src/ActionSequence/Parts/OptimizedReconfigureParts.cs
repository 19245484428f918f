/*
 * Abstract base for placement parts that change an existing VM. It holds state that Init sets and
 * exposes that state to subclasses through read-only properties. From the group profile, Init
 * builds a VM profile request and collects the storage profiles to create. It then computes the
 * total and incremental resource needs. Only when disks must be created does it look up the host
 * and the system disk location. Until Init runs, the properties return their initial values.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts {
    public abstract class OptimizedReconfigureParts : OptimizedCreateParts {
        private Machine targetVM;
        private ServerDefinition vmDefinition;
        private MachineProfile vmProfile;
        private List<string> warningMessages;

        /// <summary>
        /// Starts as an empty list rather than null, so CreateDisks.Count can be read even when
        /// Init returns early.
        /// </summary>
        private List<StorageProfile> createDisks = new List<StorageProfile>();
        private ResourceSet vmResource;
        private ResourceSet vmResourceIncrement;
        private Machine host;
        private DiskPartition systemDiskLocation;

        protected sealed override string SearchTarget {
            get { return Resource.Create_SearchTarget_VirtualDisk; }
        }

        protected Machine TargetVM
        {
            get { return targetVM; }
        }

        protected sealed override string VMName {
            get { return targetVM.Name; }
        }

        protected sealed override ServerDefinition VMDefinition
        {
            get { return vmDefinition; }
        }

        protected MachineProfile VMProfile
        {
            get { return vmProfile; }
        }

        protected List<string> WarningMessages
        {
            get { return warningMessages; }
        }

        protected List<StorageProfile> CreateDisks
        {
            get { return createDisks; }
        }

        protected sealed override ResourceSet VMResource
        {
            get { return vmResource; }
        }

        protected sealed override ResourceSet VMResourceIncrement
        {
            get { return vmResourceIncrement; }
        }

        protected Machine Host
        {
            get { return host; }
        }

        /// <summary>Whether the machine is reconstructed (a machine without a system disk is then no error).</summary>
        protected virtual bool IsReconstruct
        {
            get { return false; }
        }

        protected DiskPartition SystemDiskLocation
        {
            get { return systemDiskLocation; }
        }


        protected void Init(Machine targetVM, ServerDefinition vmDefinition, MachineProfile groupProfile, ResourceSet vmResourceCurrent) {
            this.targetVM = targetVM;
            this.vmDefinition = vmDefinition;
            // With no group profile, only the VM and definition are stored. The profile, warnings,
            // resource sets, host and disk location keep their initial values.
            if (null == groupProfile) {
                return;
            }

            // 最大プロファイル作成
            var profile = new PrepareMachineProfile(groupProfile, targetVM, this, IsReconstruct);
            // The request is built from the group profile and the target VM. IsReconstruct lets
            // subclasses change how PrepareMachineProfile treats the machine.
            vmProfile = profile.CreateRequest();
            warningMessages = profile.WarningMessages;

            // 作成要求ストレージプロファイルの退避
            foreach (var prof in vmProfile.StorageProfiles) {
                // Only storage profiles whose Request equals ProfileRequest.Created are kept for
                // placement.
                if (ProfileRequest.Created == prof.Request) {
                    createDisks.Add(prof);
                }
            }

            // 必要リソース量
            vmResource = new ResourceSet(vmResourceCurrent);
            // The disks to create are added to the current resources before Max is applied with
            // the profile's CPU and memory.
            vmResource.Add(new ResourceSet(createDisks));
            vmResource.Max(new ResourceSet(vmProfile.CpuProfile, vmProfile.MemoryProfile));

            // リソース拡張要求量
            vmResourceIncrement = new ResourceSet(vmResource);
            // The increment is the reserved total minus the current resources, both computed from
            // the same current set.
            vmResourceIncrement.Subtract(vmResourceCurrent);


            OptimalPlacementParts.Trace.Log("current={0}, increment={1}, reserve={2}", vmResourceCurrent, vmResourceIncrement, vmResource);

            // ストレージプロファイルが無い場合は以下の情報採取不要
            if (0 >= createDisks.Count) {
                return;
            }

            // Reached only when disks must be created. Otherwise Host stays null, and subclasses
            // such as the customize part then skip the per-host pool filtering.
            using (var txn = MyTransaction.Begin()) {
                // 配置先情報
                host = txn.GetHostVMServer(targetVM);

                // 配置先情報 システムディスク配置場所
                systemDiskLocation = txn.GetSystemDiskLocation(targetVM);
            }
            OptimalPlacementParts.Trace.Log("host={0}, systemDiskLocation={1}",
                null == host ? "-" : host.Name, null == systemDiskLocation ? "-" : systemDiskLocation.Name);
        }
    }
}
