/*
 * Chooses a datastore for placing a virtual machine on a destination host. DatastoreRecommender
 * picks one of three SelectDataStoreSpec subclasses, and that subclass sorts the host's datastores
 * into inaccessible, shared, NFS and not-shared lists when it is built. If all of the VM's current
 * datastores are reachable from the host, the VM is migratable and no datastore is returned.
 * Otherwise it tries the VM's own datastores, then shared and NFS datastores, then the one with
 * the most free space. FindAdequateDatastore is the entry point, and an explicitly named datastore
 * overrides the recommendation.
 */
using System;
using System.Collections.Generic;
using VimApi;
using ZenvoNor;
using Provider = ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    class DatastoreRecommender {
        VirtualMachine vm;
        Datastore[] VmDatatores;
        bool migratable;
        SelectDataStoreSpec spec;
        internal bool Migratable {
            get { return migratable; }
        }

        /// <summary>
        /// The spec is fixed here and consulted by every later call, so the host's datastore
        /// classification is read once per recommender.
        /// </summary>
        public DatastoreRecommender(ZenvoNor.Model.Machine machine,HostSystem destination, VirtualMachine target, bool IsTemplate, bool OnlyDiskDatastore) {

            // The registry value defaults to 0 when absent, and 0 selects multipath-based
            // classification. A nonzero value selects database-based classification when machine
            // and target are known and the connection is a host agent. Any other case uses the
            // VMFS shared flag.
            if (RegistryUtility.TryGetDword("u2Compatible", 0) == 0)
                this.spec = new SelectMultipathInfoDataStoreSpec(destination);
            else if (machine != null && target != null && target.Conn.IsHostAgentType)
                this.spec = new SelectEsxiManagedDataStoreSpec(machine, destination);
            else
                this.spec = new SelectVcManagedDataStoreSpec(destination);

            // With no target VM, VmDatatores stays null, which makes IsAccesibleDatastore false;
            // the VM then counts as not migratable and the disk size stays 0.
            if (target != null) {
                vm = target;
                // Restricts the VM's datastores to those holding virtual disks when requested; all
                // datastores are then refreshed in one batch.
                this.VmDatatores = OnlyDiskDatastore ? vm.GetDatastoresWithVmdk() : vm.GetAssociatedDatastores();
                ManagedObjectPack mp = new ManagedObjectPack(vm.Conn);
                Array.ForEach(this.VmDatatores, mp.Add);
                mp.RefreshAll();
            }
            // Templates, whether flagged by the caller or detected on the VM, are never
            // migratable, so a datastore is always chosen for them.
            if (IsTemplate) {
                this.migratable = false;
            } else if( (this.vm != null) && this.vm.RefreshTemplate() ){
                VMwareLogger.Trace1.Log("VM is a template");
                migratable = false;
            } else {
                // Migratable only when every current datastore is accessible and attached to the
                // destination host.
                this.migratable = this.spec.IsAccesibleDatastore(this.VmDatatores);
            }
        }

        /// <summary>
        /// A null result means the VM can keep its current storage. Otherwise the fallbacks below
        /// run in order, and the method throws when none yields a datastore or the chosen one is
        /// too small.
        /// </summary>
        internal Datastore GetRecommendDatastore() {
            if (this.migratable) {
                VMwareLogger.Trace1.Log("VM is migratable");
                return null;
            }
            long size = 0;
            if (this.vm != null) {
                size = this.vm.GetTotalVirtualDiskSize();
                // For example, 10 GiB of virtual disks gives 10737418240 + 268435456 = 11005853696
                // bytes required.
                size += 256 * 1024 * 1024L; // .vswpを考慮して256MB加算する
                VMwareLogger.Trace5.Log("VM disk size = " + size);
            }

            Datastore t = null;
            // The VM's own datastores are tried first unless they are all host-local while the
            // host also offers shared or NFS storage. In that case the VM is steered off local
            // storage.
            if (!this.spec.IsInNotSharedDatastore(this.VmDatatores) ||
                (this.spec.SharedDatastores.Length == 0 && this.spec.NfsDatastores.Length == 0))
            {
                t = this.spec.GetRecomendedSameDatastore(this.VmDatatores, size);
            }
            if (t == null) {
                t = this.spec.GetRecomendedSharedDatastore(size);
            }
            if (t == null) {
                // The last resort ignores size, so the free-space check below is what rejects a
                // datastore that is too small.
                t = this.spec.GetMaxFreeSpaceAllDatastore();
            }
            if (t == null) {
                throw new Provider.OperationException(Resource.DatastoreNotAvailable);
            }
            // With no VM the size is 0, so any found datastore passes this check.
            if (t.FreeSpaceBytes < size) {
                throw new Provider.OperationException(Resource.DatastoreNotSpace);
            }

            VMwareLogger.Trace1.Log("Selected datastore = " + t.Summary.name);
            return t;
        }

        /// <summary>
        /// A named datastore bypasses the recommendation and throws if it is not found for this
        /// compute resource and host. A null return means no move of storage is needed.
        /// </summary>
        internal static ManagedObjectReference FindAdequateDatastore(ComputeResource cr, ZenvoNor.Model.Machine machine, HostSystem destination, VirtualMachine target, ZenvoNor.Model.DiskPartition datastore, bool IsTemplate) {
            if (datastore != null) {
                Datastore ds = Datastore.FindByName(cr, destination,datastore.Name);
                if (ds != null) {
                    VMwareLogger.Trace1.Log("Selected Datastore = " + datastore.Name);
                    return ds.Self;
                } else {
                    throw new Provider.OperationException(string.Format(Resource.DatastoreNotFound, datastore.Name));
                }
            }

            DatastoreRecommender recommend = new DatastoreRecommender(machine,destination, target, IsTemplate, false);
            Datastore selectedDs = recommend.GetRecommendDatastore();
            if (selectedDs != null) {
                return selectedDs.Self;
            }
            VMwareLogger.Trace1.Log("Datastore is not selected");
            return null;
        }
    }

    /// <summary>
    /// Each subclass fills the four lists from HostDatatores, and every accessible-or-not host
    /// datastore lands in exactly one list. The fill happens from the base constructor, so the
    /// overrides run before any subclass constructor body.
    /// </summary>
    abstract class SelectDataStoreSpec {
        protected ZenvoNor.Model.Machine EsxMachine;
        HostSystem host;
        protected Datastore[] HostDatatores;

        protected List<Datastore> SharedDatastoreList;
        protected List<Datastore> NfsDatastoreList;
        protected List<Datastore> NotSharedDatastoreList;
        protected List<Datastore> NotAccessDatastoreList;

        protected HostSystem Host {
            get { return this.host; }
        }

        internal Datastore[] SharedDatastores {
            get { return SharedDatastoreList.ToArray(); }
        }

        internal Datastore[] NfsDatastores {
            get { return NfsDatastoreList.ToArray(); }
        }

        internal Datastore[] NotSharedDatastores {
            get { return NotSharedDatastoreList.ToArray(); }
        }

        /// <summary>
        /// Excludes inaccessible datastores and builds a new array on every read.
        /// </summary>
        internal Datastore[] AvailableDatastores {
            get {
                List<Datastore> ds = new List<Datastore>();
                ds.AddRange(this.SharedDatastoreList);
                ds.AddRange(this.NfsDatastoreList);
                ds.AddRange(this.NotSharedDatastoreList);
                return ds.ToArray();
            }
        }

        internal Datastore[] NotAccessDatastores {
            get { return NotAccessDatastoreList.ToArray(); }
        }

        /// <summary>
        /// When false, datastores that are not accessible are classified like any other instead of
        /// being set aside.
        /// </summary>
        protected bool CheckAccessibleDatastore = true;

        internal SelectDataStoreSpec(ZenvoNor.Model.Machine EsxMachine,HostSystem host, bool CheckAccessibleDatastore) {
            this.EsxMachine = EsxMachine;

            this.host = host;
            this.CheckAccessibleDatastore = CheckAccessibleDatastore;

            this.HostDatatores = this.host.GetAssociatedDatastores();
            this.NotAccessDatastoreList = new List<Datastore>();
            this.SharedDatastoreList = new List<Datastore>();
            this.NfsDatastoreList = new List<Datastore>();
            this.NotSharedDatastoreList = new List<Datastore>();

            // Must come last: the override reads HostDatatores and adds to the lists created just
            // above.
            this.InitialiazeDatastoreInfo();
        }

        protected abstract void InitialiazeDatastoreInfo();

        private Datastore GetMaxFreeSpaceSharedDatasotre(long size) {
            if ((this.SharedDatastoreList == null) || (this.SharedDatastoreList.Count == 0)) {
                return null;
            }
            return this.GetMaxFreeSpaceDatastore(size, this.SharedDatastoreList.ToArray());
        }
        private Datastore GetMaxFreeSpaceNfsDatasotre(long size) {
            if ((this.NfsDatastoreList == null) || (this.NfsDatastoreList.Count == 0)) {
                return null;
            }
            return this.GetMaxFreeSpaceDatastore(size, this.NfsDatastoreList.ToArray());
        }

        private Datastore GetMaxFreeSpaceAvailableDatastore(long size) {
            if ((this.AvailableDatastores == null) || (this.AvailableDatastores.Length == 0)) {
                return null;
            }
            return this.GetMaxFreeSpaceDatastore(size, this.AvailableDatastores);
        }

        /// <summary>
        /// Picks the largest free space, with the first one winning ties because the comparison is
        /// strict. A negative size skips the capacity check. Otherwise free space must exceed size
        /// strictly, so size 100 with 100 bytes free gives null.
        /// </summary>
        private Datastore GetMaxFreeSpaceDatastore(long size, Datastore[] dss) {
            if ((dss == null) || (dss.Length == 0)) {
                return null;
            }

            Datastore d = dss[0];

            foreach (Datastore ds in dss) {
                if (d.FreeSpaceBytes < ds.FreeSpaceBytes) {
                    d = ds;
                }
            }

            if (size < 0) {
                return d;
            }

            if (size < d.FreeSpaceBytes) {
                return d;
            }

            return null;
        }

        /// <summary>
        /// Returns the host's own objects for the given datastores, dropping any the host does not
        /// see.
        /// </summary>
        private Datastore[] GetHostDatastores(Datastore[] dss) {
            return Array.FindAll(
                    this.HostDatatores,
                    delegate(Datastore hostDs) {
                        foreach (Datastore ds in dss) {
                            if (Datastore.IsSame(hostDs, ds)) {
                                return true;
                            }
                        }
                        return false;
                    }
            );
        }

        /// <summary>
        /// True only when every entry of dss matches some target; either side empty gives false.
        /// </summary>
        private bool IsInDatastore(Datastore[] dss, Datastore[] targets) {
            if (targets == null) {
                return false;
            }

            if (targets.Length == 0) {
                return false;
            }

            if ((dss == null) || (dss.Length == 0)) {
                return false;
            }
            foreach (Datastore ds in dss) {
                if (Array.Exists(
                        targets,
                        delegate(Datastore target) {
                            return Datastore.IsSame(target, ds);
                        }
                        ) == false) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// False if any datastore is in the inaccessible list, otherwise true only when all are
        /// attached to the host.
        /// </summary>
        internal bool IsAccesibleDatastore(Datastore[] dss) {
            if ((dss == null) || (dss.Length == 0)) {
                return false;
            }
            foreach (Datastore ds in dss) {
                if (this.NotAccessDatastoreList.Exists(
                        delegate(Datastore target) {
                            return Datastore.IsSame(ds, target);
                        }
                        )) {
                    return false;
                }
            }

            return this.IsInDatastore(dss, this.HostDatatores);
        }

        /// <summary>
        /// True only when the datastores are accessible and every one of them is classified as not
        /// shared.
        /// </summary>
        internal bool IsInNotSharedDatastore(Datastore[] dss) {
            if ((dss == null) || (dss.Length == 0)) {
                return false;
            }

            if (this.IsAccesibleDatastore(dss) == false) {
                return false;
            }

            return this.IsInDatastore(dss, this.NotSharedDatastoreList.ToArray());
        }

        /// <summary>
        /// Limits the choice to the host's copies of the VM's datastores and takes the largest one
        /// that fits.
        /// </summary>
        internal Datastore GetRecomendedSameDatastore(Datastore[] dss, long size) {
            if ((dss == null) || (dss.Length == 0)) {
                return null;
            }

            if (this.IsAccesibleDatastore(dss) == false) {
                return null;
            }

            Datastore[] targets = this.GetHostDatastores(dss);

            return this.GetMaxFreeSpaceDatastore(size, targets);
        }

        /// <summary>
        /// Shared VMFS storage is preferred over NFS, and each candidate must still fit the size.
        /// </summary>
        internal Datastore GetRecomendedSharedDatastore(long size) {
            if ( (this.HostDatatores == null) || (this.HostDatatores.Length == 0) ) {
                return null;
            }

            Datastore ds = this.GetMaxFreeSpaceSharedDatasotre(size);
            if (ds != null) {
                return ds;
            }

            ds = this.GetMaxFreeSpaceNfsDatasotre(size);
            if (ds != null) {
                return ds;
            }

            return null;
        }

        internal Datastore GetMaxFreeSpaceAllDatastore() {
            if ( (this.HostDatatores == null) || (this.HostDatatores.Length == 0) ) {
                return null;
            }

            return this.GetMaxFreeSpaceAvailableDatastore(-1);
        }
    }

    class SelectVcManagedDataStoreSpec : SelectDataStoreSpec {
        internal SelectVcManagedDataStoreSpec(HostSystem host) : base(null, host, true) { }
        internal SelectVcManagedDataStoreSpec(HostSystem host, bool CheckAccessibleDatastore) : base(null, host, CheckAccessibleDatastore) { }

        /// <summary>
        /// Inaccessibility is checked first. VMFS datastores split on their shared-storage flag,
        /// NAS datastores go to NFS, and any other type is treated as not shared.
        /// </summary>
        protected override void InitialiazeDatastoreInfo() {
            foreach (Datastore ds in this.HostDatatores) {
                ds.Refresh(new string[] { Datastore.PROP_DatastoreInfo, Datastore.PROP_Summary });

                if (this.CheckAccessibleDatastore && (ds.Summary.accessible == false)) {
                    NotAccessDatastoreList.Add(ds);
                }
                else if (ds.DatastoreInfo is VimApi.VmfsDatastoreInfo) {
                    if (ds.IsSharedStorage) {
                        this.SharedDatastoreList.Add(ds);
                    }
                    else {
                        this.NotSharedDatastoreList.Add(ds);
                    }
                }
                else if (ds.DatastoreInfo is VimApi.NasDatastoreInfo) {
                    this.NfsDatastoreList.Add(ds);
                }
                else {
                    this.NotSharedDatastoreList.Add(ds);
                }
            }
        }
    }

    class SelectEsxiManagedDataStoreSpec : SelectDataStoreSpec {
        internal SelectEsxiManagedDataStoreSpec(ZenvoNor.Model.Machine EsxMachine, HostSystem host) : base(EsxMachine, host, true) { }
        internal SelectEsxiManagedDataStoreSpec(ZenvoNor.Model.Machine EsxMachine, HostSystem host, bool CheckAccessibleDatastore) : base(EsxMachine, host, CheckAccessibleDatastore) { }

        protected override void InitialiazeDatastoreInfo() {
            // Shared-ness comes from a case-insensitive name match against the shared partitions
            // recorded for the ESX machine; NAS datastores are NFS regardless.
            List<ZenvoNor.Model.DiskPartition> parts = DbUtil.GetSharedPartitions(this.EsxMachine);

            foreach (Datastore ds in this.HostDatatores) {
                ds.Refresh(new string[] { Datastore.PROP_DatastoreInfo, Datastore.PROP_Summary });

                if (this.CheckAccessibleDatastore && (ds.Summary.accessible == false)) {
                    NotAccessDatastoreList.Add(ds);
                }
                else if (ds.DatastoreInfo is VimApi.NasDatastoreInfo) {
                    this.NfsDatastoreList.Add(ds);
                }
                else {
                    if (parts.Exists(delegate(ZenvoNor.Model.DiskPartition disk) {
                        return (string.Compare(disk.Name, ds.DatastoreInfo.name, true) == 0);
                    })) {
                        this.SharedDatastoreList.Add(ds);
                    }
                    else {
                        this.NotSharedDatastoreList.Add(ds);
                    }
                }
            }
        }
    }

    class SelectMultipathInfoDataStoreSpec : SelectDataStoreSpec {
        internal SelectMultipathInfoDataStoreSpec(HostSystem host) : base(null,host, true) { }
        internal SelectMultipathInfoDataStoreSpec(HostSystem host, bool CheckAccessibleDatastore) : base(null,host,CheckAccessibleDatastore) { }

        /// <summary>
        /// The shared-storage flag is checked before the datastore type. A VMFS datastore without
        /// the flag is classified by the adapter type behind its storage.
        /// </summary>
        protected override void InitialiazeDatastoreInfo() {
            foreach (Datastore ds in this.HostDatatores) {
                ds.Refresh(new string[] { Datastore.PROP_DatastoreInfo, Datastore.PROP_Summary });

                if (this.CheckAccessibleDatastore && (ds.Summary.accessible == false)) {
                    NotAccessDatastoreList.Add(ds);
                    continue;
                }
                if (ds.IsSharedStorage) {
                    this.SharedDatastoreList.Add(ds);
                    continue;
                }
                if (ds.DatastoreInfo is VimApi.VmfsDatastoreInfo) {
                    // NotSharedなDatastoreのSCSI LUNを取得する
                    VimApi.ScsiLun[] l1 = Host.GetScsiLunByDatastore(ds);
                    if (l1 == null || l1.Length == 0) {
                        this.NotSharedDatastoreList.Add(ds);
                        continue;
                    }
                    // Only the first LUN and that LUN's first adapter decide the classification.
                    VimApi.HostHostBusAdapter[] h1 = Host.GetBusAdapterByScsiLun(l1[0]);
                    if (h1 == null || h1.Length == 0) {
                        this.NotSharedDatastoreList.Add(ds);
                        continue;
                    }
                    HostHostBusAdapterType t1 = HostHostBusAdapterObject.Typeof(h1[0]);
                    // Fibre Channel and iSCSI adapters count as shared; any other adapter type, or
                    // a missing LUN or adapter, counts as not shared.
                    if (object.Equals(t1, HostHostBusAdapterType.FibreChannelHba)) {
                        this.SharedDatastoreList.Add(ds);
                    }
                    else if (object.Equals(t1, HostHostBusAdapterType.InternetScsiHba)) {
                        this.SharedDatastoreList.Add(ds);
                    }
                    else {
                        this.NotSharedDatastoreList.Add(ds);
                    }
                    continue;
                }
                if (ds.DatastoreInfo is VimApi.NasDatastoreInfo) {
                    this.NfsDatastoreList.Add(ds);
                    continue;
                }
                this.NotSharedDatastoreList.Add(ds);
            }
        }
    }
}
