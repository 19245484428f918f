/*
 * Builds vSphere spec objects from configurable parts. VirtualMachineConfigSpecBuilder holds model
 * objects and builder specs. SetConfigSpec hands the models to each builder spec and prepares it,
 * and CreateVmConfigSpec then sorts the specs by priority and lets each one fill the same new
 * VirtualMachineConfigSpec. VirtualMachineRelocateSpecBuilder wraps a parameter object whose base
 * class sets pool and host, while subclasses choose the target datastore and per-disk locators.
 * The consolidate variants either send the VM, or only its delta disks, to one datastore, or send
 * system disks there and keep other disks on their current datastores.
 */
using System;
using System.Collections.Generic;
using VimApi;
using VMwareLogger = ZenvoNor.Provider.VM.VMware.VMwareLogger;

namespace ZenvoNor.Provider.VM.VMware
{
    #region privateclass
    /// <summary>
    /// VirtualMachineの構築の仕方を指定するクラス
    /// </summary>
    /// <remarks>Param → (ConfigSpecBuilderSpec → Methodxx) → ConfigurationBuilder※の形にすることで、xsdファイルの増設等だけで機能拡張実装可能</remarks>
    internal class VirtualMachineConfigSpecBuilder
    {
        /// <summary>
        /// Re-read from the registry on every access, with 10 passed as the fallback value.
        /// </summary>
        internal static int MaxVirtualNicNumber
        {
            get
            {
                return
                RegistryUtility.TryGetDword(
                "SupportedMaxNicCount",
                10);
            }
        }

        /// <summary>
        /// ConfigSpecを構築してVMを構成するための引数
        /// </summary>
        /// <remarks>xsdファイル増設 → この場所で対応するクラス追加 → *BuilderParam内で対応するメソッド追加の順で行う</remarks>
        private ConfigSpecBuilderModel[] modelSpecs;

        /// <summary>
        /// ConfigSpecを構築してVMを構成するための引数
        /// </summary>
        /// <remarks>xsdファイル増設 → この場所で対応するクラス追加 → *BuilderParam内で対応するメソッド追加の順で行う</remarks>
        private ConfigSpecBuilderSpec[] builderSpecs;

        /// <summary>
        /// Returns the stored array itself, so callers see and can change the builder's own
        /// elements.
        /// </summary>
        internal ConfigSpecBuilderModel[] ModelSpecs
        {
            get { return this.modelSpecs; }
        }

        internal ConfigSpecBuilderSpec[] BuilderSpecs
        {
            get { return this.builderSpecs; }
        }

        /// <summary>
        /// builderSpecs stays null until SetConfigSpec runs, so CreateVmConfigSpec returns null
        /// before then.
        /// </summary>
        internal VirtualMachineConfigSpecBuilder(ConfigSpecBuilderModel[] specs)
        {
            this.modelSpecs = specs;
        }

        /// <summary>
        /// ConfigSpecを設定してVirtualMachineを構築
        /// </summary>
        /// <returns>構築したVirtualMachineConfigSpec。何も設定されなかった場合はnull。</returns>
        private VirtualMachineConfigSpec ConfigureVirtualMachine()
        {
            if (this.builderSpecs == null || this.builderSpecs.Length == 0) { return null; }
            // Sorts the stored array in place, so the order kept by BuilderSpecs changes after the
            // first build.
            Array.Sort(this.builderSpecs, VirtualMachineConfigSpecBuilderParam.SortPriority());

            // 毎回新規ConfigSpecを確保する
            VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();
            // Each spec runs even after an earlier one reports success, and all of them edit the
            // same spec through ref. The result is non-null if at least one of them returned true.
            bool hasConfigured = false;
            foreach (ConfigSpecBuilderSpec eachSpec in this.builderSpecs)
            {
                if (eachSpec.Configure(ref spec))
                {
                    hasConfigured = true;
                }
            }

            // Configureに使われなかった場合
            if (!hasConfigured)
            { spec = null; }

            return spec;
        }


        /// <summary>
        /// VirtualMachineの構築パラメータを検証する
        /// </summary>
        /// <param name="type">エラー処理の種別</param>
        internal void ValidateModelParams(ErrorProcessType type)
        {
            if (this.modelSpecs == null || this.modelSpecs.Length == 0) { return; }
            // PrepareObject runs on every model before it is validated, even when DoValidate is
            // false.
            foreach (ConfigSpecBuilderModel eachSpec in this.modelSpecs)
            {
                eachSpec.PrepareObject();
                if (eachSpec.DoValidate)
                {
                    eachSpec.Validate(type);
                }
            }
        }

        internal void ValidateSpecParams(ErrorProcessType type)
        {
            // Specs are not prepared here; that happens in SetConfigSpec, which must run first or
            // this returns without checking anything.
            if (this.builderSpecs == null || this.builderSpecs.Length == 0) { return; }
            foreach (ConfigSpecBuilderSpec eachSpec in this.builderSpecs)
            {
                if (eachSpec.DoValidate)
                {
                    eachSpec.Validate(type);
                }
            }
        }

        internal void SetConfigSpec(params ConfigSpecBuilderSpec[] specs)
        {
            // Null keeps the previous specs, while an empty params call replaces them with an
            // empty array, after which building returns null.
            if (specs == null) { return; }
            this.builderSpecs = specs;

            foreach (ConfigSpecBuilderSpec eachSpec in this.builderSpecs)
            {
                // Models are attached before PrepareObject, so preparation can read them;
                // modelSpecs is null if the constructor received null.
                eachSpec.SetConfigSpecBuilderModels(this.modelSpecs);
                eachSpec.PrepareObject();
            }
        }

        internal VirtualMachineConfigSpec CreateVmConfigSpec()
        {
            return ConfigureVirtualMachine();
        }

        #region UnknownNetwork
        internal const string UNKNOWN_PORTGROUP_NAME = "Unknown Network";
        #endregion
    }
    #endregion

    internal class VirtualMachineRelocateSpecBuilder
    {
        private VirtualMachineRelocateSpecBuilderParam builderSpec;

        private VirtualMachineRelocateSpecBuilderParam BuilderSpec
        {
            get { return this.builderSpec; }
        }

        internal VirtualMachineRelocateSpecBuilder(VirtualMachineRelocateSpecBuilderParam builderSpec)
        {
            this.builderSpec = builderSpec;
        }

        private VirtualMachineRelocateSpec RelocateVirtualMachine()
        {
            var spec = new VirtualMachineRelocateSpec();
            // The bool from Configure is ignored, so a new spec is returned whatever it reports;
            // exceptions propagate.
            this.builderSpec.Configure(ref spec);

            return spec;
        }

        internal VirtualMachineRelocateSpec Create()
        {
            return RelocateVirtualMachine();
        }
    }

    #region Param
    /// <summary>
    /// VirtualMachineCloneSpec.Location.* を生成するメソッドを有するクラス
    /// </summary>
    internal abstract class VirtualMachineRelocateSpecBuilderParam
    {
        internal VirtualMachineRelocateSpecBuilderParam(ResourcePool pool,
                           HostSystem host,
                           VirtualMachine vm,
                           bool onlyDeltaDisk)
        {
            this.pool = pool;
            this.host = host;
            this.vm = vm;
            this.onlyDeltaDisk = onlyDeltaDisk;
        }

        #region Properties
        internal ResourcePool Pool
        {
            get { return this.pool; }
        }

        internal HostSystem Host
        {
            get { return this.host; }
        }

        internal VirtualMachine Vm
        {
            get { return this.vm; }
        }

        internal bool OnlyDeltaDisk
        {
            get { return this.onlyDeltaDisk; }
        }
        #endregion

        internal bool Configure(ref VirtualMachineRelocateSpec spec)
        {
            try
            {
                // Pool and host are set before ConfigureImpl runs. A null Pool or Host throws
                // here, and the exception is logged and rethrown with its original stack by the
                // bare throw.
                spec.pool = this.Pool.Self;
                spec.host = this.Host.Self;

                return ConfigureImpl(ref spec);
            }
            catch (Exception ex)
            {
                VMwareLogger.Trace1.Log(ex.Message);
                throw;
            }
        }

        protected abstract bool ConfigureImpl(ref VirtualMachineRelocateSpec spec);

        private VirtualMachineRelocateSpecDiskLocator CreateCurrentDiskLocator(VirtualDisk vDisk, Datastore[] srcDatastores, Datastore[] dstDatastores)
        {
            var backing = vDisk.backing as VirtualDeviceFileBackingInfo;
            if (backing == null) { throw new ZenvoNor.Provider.OperationException("Internal Error : backing"); }
            if (backing.datastore == null) { throw new ZenvoNor.Provider.OperationException("Internal Error : backing.datastore"); }
            // First finds the disk's own datastore among the VM's datastores by managed-object
            // reference. It then finds the matching datastore among the host's datastores using
            // Datastore.IsSame. If the host cannot see that datastore, it throws with the host, VM
            // and datastore names in the message.
            Datastore srcDs = Array.Find(srcDatastores, (ds) => { return ds.MorEquals(backing.datastore); });
            if (srcDs == null) { throw new ZenvoNor.Provider.OperationException("Internal Error : source datastore"); }

            Datastore sameDs = Array.Find(dstDatastores, (ds) => { return Datastore.IsSame(ds, srcDs); });
            if (sameDs == null) { throw new ZenvoNor.Provider.OperationException(string.Format(Resource.VMSCanNotAccessDS, Host.Name, Vm.Name, srcDs.Summary.name)); }

            return CreateDiskLocator(vDisk, sameDs);
        }

        protected VirtualMachineRelocateSpecDiskLocator CreateDiskLocator(VirtualDisk vDisk, Datastore datastore)
        {
            var diskLocator = new VirtualMachineRelocateSpecDiskLocator();
            diskLocator.datastore = datastore.Self;
            diskLocator.diskId = vDisk.key;
            // diskMoveType is left unset unless OnlyDeltaDisk is on and the disk is a delta disk;
            // only that case moves just the child-most backing.
            if (this.OnlyDeltaDisk && VirtualDiskObject.IsDeltaDisk(vDisk))
            {
                diskLocator.diskMoveType = VMwareEnum.ToString(VirtualMachineRelocateDiskMoveOptions.moveChildMostDiskBacking);
            }

            return diskLocator;
        }

        protected void SetCurrentVmxDatastore(ref VirtualMachineRelocateSpec spec)
        {
            // The first path entry has the form "[ds] VM/vm.vmx", and the whole string is passed
            // to the host lookup.
            string dsFullPath = this.Vm.GetVmPathName()[0]; // [ds] VM/vm.vmx
            Datastore ds = this.Host.FindDatastoreByName(dsFullPath);
            spec.datastore = ds.Self;
        }

        protected void SetCurrentVmdkDatastore(ref VirtualMachineRelocateSpec spec, bool excludeSystemDiskType)
        {
            // 移行先リストアップ
            Datastore[] vmDatastores = this.Vm.GetAssociatedDatastores();
            // Both datastore sets are refreshed before they are matched, and their Summary is read
            // in CreateCurrentDiskLocator's error message.
            var vmP = new ManagedObjectPack(this.Vm.Conn);
            Array.ForEach(vmDatastores, vmP.Add);
            vmP.RefreshAll();

            Datastore[] hostDatastores = this.Host.GetAssociatedDatastores();
            var hostP = new ManagedObjectPack(this.Host.Conn);
            Array.ForEach(hostDatastores, hostP.Add);
            hostP.RefreshAll();

            var diskLocators = new List<VirtualMachineRelocateSpecDiskLocator>();
            VirtualDisk[] vDisks = this.Vm.GetVirtualDevicesWithoutSnapshot<VirtualDisk>();
            foreach (VirtualDisk vDisk in vDisks)
            {
                // With excludeSystemDiskType set, system disks are skipped. Every other disk gets
                // a locator pointing at its current datastore as the host sees it.
                if (excludeSystemDiskType && ((VirtualDiskObject.GetDiskType(vDisk, this.Vm, false) & DiskType.SystemDisk) == DiskType.SystemDisk)) { continue; }
                diskLocators.Add(CreateCurrentDiskLocator(vDisk, vmDatastores, hostDatastores));
            }

            // An empty result leaves spec.disk as it was rather than assigning an empty array.
            if (diskLocators.Count != 0)
            {
                spec.disk = diskLocators.ToArray();
            }
        }

        public override string ToString()
        {
            return string.Format("Pool[{0}] Host[{1}]", this.Pool.Name, this.Host.Name);
        }

        private ResourcePool pool;
        private HostSystem host;
        private VirtualMachine vm;

        private bool onlyDeltaDisk;   // trueの場合、delta diskはmoveChildMostDiskBackingで移動する
    }

    /// <summary>
    /// ConsolidateVmにて使用し、VirtualMachineCloneSpec.Location.*を生成するクラス
    /// </summary>
    internal class ConsolidateRelocateSpec : VirtualMachineRelocateSpecBuilderParam
    {
        internal ConsolidateRelocateSpec(ResourcePool pool,
            HostSystem host,
            Datastore datastore,
            VirtualMachine vm,
            bool onlyDeltaDisk)
            : base(pool, host, vm, onlyDeltaDisk)
        {
            this.datastore = datastore;
        }

        internal Datastore Datastore
        {
            get { return this.datastore; }
        }

        protected override bool ConfigureImpl(ref VirtualMachineRelocateSpec spec)
        {
            spec.datastore = this.Datastore.Self;

            // Without OnlyDeltaDisk no disk locators are added, so only spec.datastore chooses
            // where the VM goes.
            if (!this.OnlyDeltaDisk) { return true; }

            VirtualMachineRelocateSpecDiskLocator[] diskLocators = CreateDeltaDiskLocator(this.Datastore);
            // spec.disk is left untouched when the VM has no delta disks.
            if (diskLocators.Length != 0)
            {
                spec.disk = diskLocators;
            }
            return true;
        }

        private VirtualMachineRelocateSpecDiskLocator[] CreateDeltaDiskLocator(Datastore datastore)
        {
            var diskLocators = new List<VirtualMachineRelocateSpecDiskLocator>();
            // Only delta disks are listed here. With OnlyDeltaDisk true, CreateDiskLocator marks
            // each one moveChildMostDiskBacking.
            VirtualDisk[] vDisks = this.Vm.GetVirtualDevicesWithoutSnapshot<VirtualDisk>();
            foreach (VirtualDisk vDisk in vDisks)
            {
                if (!VirtualDiskObject.IsDeltaDisk(vDisk)) { continue; }
                diskLocators.Add(CreateDiskLocator(vDisk, datastore));
            }

            return diskLocators.ToArray();
        }

        public override string ToString()
        {
            return string.Format("Pool[{0}] Host[{1}] Datastore[{2}]", this.Pool.Name, this.Host.Name, this.Datastore.Summary.name);
        }

        private Datastore datastore;
    }

    /// <summary>
    /// ConsolidateVmにて使用し、VirtualMachineCloneSpec.Location.*を生成するクラス
    /// System系ディスクのみ指定したDatastoreへ配置し、それ以外のディスクは現在のDatastoreに配置する
    /// </summary>
    /// <remarks>ConsolidateRelocateSpecを継承してディスクの配置場所だけ上書き</remarks>
    internal class ConsolidateExcludeExtendedDiskRelocateSpec : ConsolidateRelocateSpec
    {
        internal ConsolidateExcludeExtendedDiskRelocateSpec(ResourcePool pool,
            HostSystem host,
            Datastore datastore,
            VirtualMachine vm,
            bool onlyDeltaDisk)
            : base(pool, host, datastore, vm, onlyDeltaDisk) { }

        protected override bool ConfigureImpl(ref VirtualMachineRelocateSpec spec)
        {
            spec.datastore = this.Datastore.Self;
            // Locators for non-system disks must come first; system disks are appended after them
            // below. Both loops classify with the same GetDiskType call, so each disk gets one
            // locator. Example: system disk on DS-A, data disk on DS-B, target DS-C gives data
            // disk to DS-B and system disk to DS-C.
            SetCurrentVmdkDatastore(ref spec, true);

            // Starts from the locators just written so the system-disk locators are added to them
            // rather than replacing them.
            var diskLocators = (spec.disk != null) ? new List<VirtualMachineRelocateSpecDiskLocator>(spec.disk) : new List<VirtualMachineRelocateSpecDiskLocator>();
            VirtualDisk[] vDisks = this.Vm.GetVirtualDevicesWithoutSnapshot<VirtualDisk>();
            foreach (var vDisk in vDisks)
            {
                var type = VirtualDiskObject.GetDiskType(vDisk, this.Vm, false);
                if ((type & DiskType.SystemDisk) != DiskType.SystemDisk) { continue; }
                var locator = CreateDiskLocator(vDisk, this.Datastore);
                diskLocators.Add(locator);
            }

            // When there are no locators, spec.disk keeps the value SetCurrentVmdkDatastore left,
            // which may be null.
            if (diskLocators.Count != 0)
            {
                spec.disk = diskLocators.ToArray();
            }

            return true;
        }
    }
    #endregion
}
