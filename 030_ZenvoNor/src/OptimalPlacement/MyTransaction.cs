/*
 * Wraps one configuration-database transaction taken from Cmdb.Default and offers read helpers
 * that placement logic uses to walk machines, server groups, server definitions, templates, disks,
 * VLANs, resource pools, restriction groups and server dependencies. Each DAO is created from that
 * same session the first time its property is read and is then reused, so every query made through
 * one instance runs in that transaction. Callers get an instance from Begin, run queries, then
 * call Commit or Rollback, and Dispose releases the session. Most helpers copy a DAO enumeration
 * into a list or array, often filtering on type flags or taking the first match, while a few hand
 * back enumerables without copying them.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Provider;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// Owns a single transaction and a cache of DAOs bound to it. Instances come only from Begin,
    /// because the constructor is protected, and should be disposed so that the session is
    /// released.
    /// </summary>
    class MyTransaction : IDisposable
    {
        /// <summary>
        /// Recursion limit for AddNearestMachinesByDependency. A chain of server definitions
        /// without machines deeper than this, or a cycle among such definitions, ends in a
        /// FailOperationException instead of unbounded recursion.
        /// </summary>
        private const int maxDepth = 2000;

        /// <summary>
        /// The transaction every DAO is taken from and that Commit, Rollback and Dispose act on.
        /// ResourceUtility calls also receive it, so their reads join the same transaction.
        /// </summary>
        protected Transaction session;
        /// <summary>
        /// Backing fields for the lazily created DAOs. Each stays null until its public property is
        /// first read, and GetDao then fills it in place.
        /// </summary>
        private Dao.Manager _mgrDao;
        private Dao.Machine _mDao;
        private Dao.PhysicalGroup _pgDao;
        private Dao.ServerGroup _sgDao;
        private Dao.ServerDefinition _sdDao;
        private Dao.Scenario _sDao;
        private Dao.DiskController _dconDao;
        private Dao.DiskVolume _dvolDao;
        private Dao.DiskPartition _dparDao;
        private Dao.VolumeGroup _volgDao;
        private Dao.PartsGroup _partsgDao;
        private Dao.Parts _partsDao;
        private Dao.PlacementRestriction _restDao;
        private Dao.VirtualNetworkDefinition _vnwDao;
        private Dao.NetworkDevice _ndDao;
        private Dao.DeviceVlan _dvDao;
        private Dao.MachineProfile _mpDao;
        private Dao.DatastoreSetting _dsDao;
        private Dao.Tag _tagDao;
        private Dao.ResourcePoolCompound _rpcDao;
        private Dao.ResourcePool _rpDao;
        private Dao.GeneralParameter _gpDao;
        private Dao.RestrictionGroup _rgDao;
        private Dao.DatastoreFile _dfDao;
        private Dao.ServerDependency _sdepDao;
        private Dao.DependencySetting _depsetDao;

        /// <summary>
        /// Each property passes its own backing field by reference to GetDao, so the DAO is
        /// requested from the session at most once per instance and later reads return the cached
        /// object.
        /// </summary>
        public Dao.Manager mgrDao { get { return GetDao(ref _mgrDao); } }
        public Dao.Machine mDao { get { return GetDao(ref _mDao); } }
        public Dao.PhysicalGroup pgDao { get { return GetDao(ref _pgDao); } }
        public Dao.ServerGroup sgDao { get { return GetDao(ref _sgDao); } }
        public Dao.ServerDefinition sdDao { get { return GetDao(ref _sdDao); } }
        public Dao.Scenario sDao { get { return GetDao(ref _sDao); } }
        public Dao.DiskController dconDao { get { return GetDao(ref _dconDao); } }
        public Dao.DiskVolume dvolDao { get { return GetDao(ref _dvolDao); } }
        public Dao.DiskPartition dparDao { get { return GetDao(ref _dparDao); } }
        public Dao.VolumeGroup volgDao { get { return GetDao(ref _volgDao); } }
        public Dao.PartsGroup partsgDao { get { return GetDao(ref _partsgDao); } }
        public Dao.Parts partsDao { get { return GetDao(ref _partsDao); } }
        public Dao.PlacementRestriction restrictionDao { get { return GetDao(ref _restDao); } }
        public Dao.VirtualNetworkDefinition vnwDao { get { return GetDao(ref _vnwDao); } }
        public Dao.NetworkDevice ndDao { get { return GetDao(ref _ndDao); } }
        public Dao.DeviceVlan dvDao { get { return GetDao(ref _dvDao); } }
        public Dao.MachineProfile mpDao { get { return GetDao(ref _mpDao); } }
        public Dao.DatastoreSetting dsDao { get { return GetDao(ref _dsDao); } }
        public Dao.Tag tagDao { get { return GetDao(ref _tagDao); } }
        public Dao.ResourcePoolCompound rpcDao { get { return GetDao(ref _rpcDao); } }
        public Dao.ResourcePool rpDao { get { return GetDao(ref _rpDao); } }
        public Dao.GeneralParameter gpDao { get { return GetDao(ref _gpDao); } }
        public Dao.RestrictionGroup rgDao { get { return GetDao(ref _rgDao); } }
        public Dao.DatastoreFile dfDao { get { return GetDao(ref _dfDao); } }
        public Dao.ServerDependency sdepDao { get { return GetDao(ref _sdepDao); } }
        public Dao.DependencySetting depsetDao { get { return GetDao(ref _depsetDao); } }

        /// <summary>
        /// Lazy getter: when the referenced field is still null it asks the session for a DAO of
        /// that type and stores it through the ref parameter, so the caller's field is updated too;
        /// the cached or new DAO is returned.
        /// </summary>
        protected TDao GetDao<TDao>(ref TDao dao)
        {
            if (dao == null)
            {
                dao = session.GetDao<TDao>();
            }
            return dao;
        }

        /// <summary>
        /// Opens the transaction when the object is built, so the session exists before any DAO
        /// property can be used.
        /// </summary>
        protected MyTransaction()
        {
            session = Cmdb.Default.GetTransaction();
        }

        /// <summary>
        /// The only way for outside code to create an instance; the returned object already holds
        /// an open transaction.
        /// </summary>
        public static MyTransaction Begin()
        {
            return new MyTransaction();
        }

        public void Commit()
        {
            session.Commit();
        }

        public void Rollback()
        {
            session.Rollback();
        }

        /// <summary>
        /// Only disposes the session and does not call Commit itself, so changes meant to be kept
        /// need an explicit Commit before Dispose.
        /// </summary>
        public void Dispose()
        {
            session.Dispose();
        }

        /// <summary>
        /// Copies any enumerable into a new list in enumeration order, forcing a deferred DAO query
        /// to run now.
        /// </summary>
        protected List<T> ToList<T>(IEnumerable<T> e)
        {
            List<T> result = new List<T>();
            foreach (T item in e)
            {
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Builds the array through ToList, so the source is enumerated exactly once.
        /// </summary>
        protected T[] ToArray<T>(IEnumerable<T> e)
        {
            return ToList(e).ToArray();
        }

        /// <summary>
        /// Reads the machine by the definition's MachineId directly, without checking that id for
        /// Guid.Empty first.
        /// </summary>
        public Machine GetMachine(ServerDefinition serverDefinition)
        {
            return mDao.Read(serverDefinition.MachineId);
        }

         /// <summary>
         /// Collects the machines of the definitions owned by a group, skipping definitions with an
         /// empty MachineId. When running is non-null only definitions whose RunningGroupId equals
         /// running.Identifier are kept; with null, every definition that has a machine counts.
         /// Example: three owned definitions, one without a machine and one running elsewhere,
         /// yield one machine when a running group is given and two without one.
         /// </summary>
         public Machine[] GetMachines(ServerGroup owner, ServerGroup running)
         {
             List<Machine> ms = new List<Machine>();
             foreach (ServerDefinition sd in sdDao.Enumerate(owner))
             {
                 if (sd.MachineId != Guid.Empty)
                 {
                     if (running != null)
                     {
                         if (sd.RunningGroupId != running.Identifier)
                         {
                             continue;
                         }
                     }
                     ms.Add(mDao.Read(sd.MachineId));
                 }
             }
             return ms.ToArray();
         }

        /// <summary>
        /// サーバグループを指定して、サーバ定義が保持しているマシンを取得する。
        /// </summary>
        public Machine[] GetMachines(ServerGroup group)
        {
            // A CPU compatibility group owns its definitions itself, so its machines are read with
            // no running-group filter.
            if (group.Type == ServerGroupType.CpuCompatibilityGroup)
            {
                return GetMachines(group, null);
            }

            // Any other group is handled as a running group: its parent is treated as the owner,
            // and only definitions that run in this group are returned. A group with no parent
            // gives an empty array, not null.
            ServerGroup parent = GetParentGroup(group);
            if (parent == null)
            {
                return new Machine[0];
            }
            return GetMachines(parent, group);
        }

        /// <summary>
        /// 物理グループを指定して、マシン情報を取得する。
        /// </summary>
        public Machine[] GetMachines(PhysicalGroup pg)
        {
            return ToArray(mDao.Enumerate(pg));
        }

        /// <summary>
        /// 管理装置を指定して、管理装置がインストールされるマシンの情報を取得する。
        /// </summary>
        public Machine GetInstalledMachine(Manager manager)
        {
            // Returns null both for a null manager and for one with no installed machine id;
            // GetPhysicalGroupWithVMServer(Manager) relies on this to pass null through.
            if (manager == null)
            {
                return null;
            }
            if (manager.InstalledMachineId != Guid.Empty)
            {
                return mDao.Read(manager.InstalledMachineId);
            }
            return null;
        }

        /// <summary>
        /// サーバ定義を指定して、テンプレートを取得する
        /// </summary>
        public List<Scenario> GetTemplates(ServerDefinition sd)
        {
            // Keeps the scenarios of the definition whose Type has the Template flag set, whatever
            // other flags are set.
            List<Scenario> ret = new List<Scenario>();
            foreach (Scenario scenario in sDao.Enumerate(sd))
            {
                if (IsTemplate(scenario))
                {
                    ret.Add(scenario);
                }
            }
            return ret;
        }

        /// <summary>
        /// サーバグループを指定して、テンプレートを取得する
        /// </summary>
        public List<Scenario> GetTemplates(ServerGroup sg)
        {
            // Same template filter as the definition overload, applied to the scenarios enumerated
            // for the group.
            List<Scenario> ret = new List<Scenario>();
            foreach (Scenario scenario in sDao.Enumerate(sg))
            {
                if (IsTemplate(scenario))
                {
                    ret.Add(scenario);
                }
            }
            return ret;
        }

        /// <summary>
        /// Flag test shared by the two overloads above: true when the Template bit is present in
        /// Type.
        /// </summary>
        private bool IsTemplate(Scenario scenario)
        {
            return (scenario.Type & ScenarioType.Template) == ScenarioType.Template;
        }

        /// <summary>
        /// 管理装置を指定して、管理装置が保持する仮想マシンのテンプレートの情報を取得する。
        /// </summary>
        public Scenario[] GetTemplates(Manager manager)
        {
            // Stricter than IsTemplate: after masking with Manager, VirtualMachine and Template,
            // the result must equal Template alone. A scenario typed Template is kept, while one
            // typed Template plus VirtualMachine masks to both bits and is dropped.
            ScenarioType core = ScenarioType.Manager | ScenarioType.VirtualMachine | ScenarioType.Template;

            List<Scenario> templates = new List<Scenario>();
            foreach (Scenario scenario in sDao.Enumerate(manager))
            {
                if ((scenario.Type & core) == ScenarioType.Template)
                {
                    templates.Add(scenario);
                }
            }
            return templates.ToArray();
        }

        /// <summary>
        /// サーバ定義を指定して、起動しているグループの情報を取得する。
        /// </summary>
        public ServerGroup GetRunningGroup(ServerDefinition sd)
        {
            // The running-group lookups are resolved entirely by the server group DAO, for a
            // definition here and for a machine in the next overload.
            return sgDao.GetRunning(sd);
        }

        public ServerGroup GetRunningGroup(Machine machine)
        {
            return sgDao.GetRunning(machine);
        }

        /// <summary>
        /// サーバ定義を指定して、配備先グループの情報を取得する。
        /// </summary>
        public ServerGroup GetOwnerGroup(ServerDefinition sd)
        {
            return sgDao.GetOwner(sd);
        }

        /// <summary>
        /// サーバグループを指定して、サーバグループが所属する親サーバグループの情報を取得する。
        /// </summary>
        public ServerGroup GetParentGroup(ServerGroup sg)
        {
            // An empty ParentGroupId marks a top-level group; null is returned without querying.
            // GetMachines and GetAssignedResourcePools stop on that null.
            if (sg.ParentGroupId == Guid.Empty)
            {
                return null;
            }
            return sgDao.Read(sg.ParentGroupId);
        }

        /// <summary>
        /// 登録されているテンプレートに、関連する物理グループを取得する。
        /// </summary>
        public PhysicalGroup GetPhysicalGroup(Scenario template)
        {
            // Template, then the machine of the manager hosting it, then that machine's virtual
            // physical group; a null at any step gives null.
            Machine vmServer = GetHostVMServer(template);
            return GetPhysicalGroupWithVMServer(vmServer);
        }

        public PhysicalGroup GetPhysicalGroupWithVM(Machine vm)
        {
            // Same chain as for a template, starting from a virtual machine's host manager.
            Machine vmServer = GetHostVMServer(vm);
            return GetPhysicalGroupWithVMServer(vmServer);
        }

        public PhysicalGroup GetPhysicalGroupWithVMServer(Manager vmServer)
        {
            // Resolves the manager to its installed machine first; a null manager, or one without
            // an installed machine, ends in null.
            return GetPhysicalGroupWithVMServer(GetInstalledMachine(vmServer));
        }

        public PhysicalGroup GetPhysicalGroupWithVMServer(Machine vmServer)
        {
            // From the physical groups the machine belongs to, the first one of type Virtual is
            // returned, or null when there is none.
            if (vmServer == null)
            {
                return null;
            }
            foreach (PhysicalGroup pg in pgDao.Enumerate(vmServer))
            {
                if (pg.Type == PhysicalGroupType.Virtual)
                {
                    return pg;
                }
            }
            return null;   
        }

        /// <summary>
        /// Returns the first manager enumerated for the physical group, or null when there is none;
        /// any further managers are ignored.
        /// </summary>
        public Manager GetManager(PhysicalGroup datacenter)
        {
            foreach (Manager manager in mgrDao.Enumerate(datacenter))
            {
                return manager;
            }
            return null;   
        }

        /// <summary>
        /// 登録されているテンプレートに、関連する物理マシンを取得する。
        /// </summary>
        public Machine GetHostVMServer(Scenario template)
        {
            // Finds the manager hosting the template and reads the machine it is installed on.
            // GetHostVMServerManager only returns managers with a non-empty InstalledMachineId, so
            // the read always uses a real id.
            Manager manager = GetHostVMServerManager(template);
            if (manager == null)
            {
                return null;
            }
            return mDao.Read(manager.InstalledMachineId);
        }

        /// <summary>
        /// Same lookup as the template overload, starting from a virtual machine.
        /// </summary>
        public Machine GetHostVMServer(Machine vm)
        {
            Manager manager = GetHostVMServerManager(vm);
            if (manager == null)
            {
                return null;
            }
            return mDao.Read(manager.InstalledMachineId);
        }

        public Manager GetHostVMServerManager(Scenario template)
        {
            // A null template gives null instead of querying managers.
            if (template == null)
            {
                return null;
            }
            return GetHostVMServerManager(mgrDao.Enumerate(template));
        }

        public Manager GetHostVMServerManager(Machine vm)
        {
            if (vm == null)
            {
                return null;
            }
            return GetHostVMServerManager(mgrDao.Enumerate(vm));
        }

        /// <summary>
        /// Picks the first candidate that is installed on a machine, so managers enumerated earlier
        /// without an InstalledMachineId are skipped. Null when none qualifies.
        /// </summary>
        private Manager GetHostVMServerManager(IEnumerable<Manager> hostManagerCandidates)
        {
            foreach (Manager manager in hostManagerCandidates)
            {
                if (manager.InstalledMachineId != Guid.Empty)
                {
                    return manager;
                }
            }
            return null;
        }

        /// <summary>
        /// 指定したマシン上にデータストアの一覧を取得する。
        /// </summary>
        /// <param name="host">操作対象のマシン</param>
        public List<DiskPartition> GetDatastores(Machine host)
        {
            // Keeps the partitions of the host whose Type has the Datastore flag, in DAO order.
            List<DiskPartition> result = new List<DiskPartition>();
            foreach (DiskPartition dp in dparDao.Enumerate(host))
            {
                if (IsDatastore(dp))
                {
                    result.Add(dp);
                }
            }
            return result;
        }

        private bool IsDatastore(DiskPartition dp)
        {
            return (dp.Type & DiskType.Datastore) == DiskType.Datastore;
        }

        /// <summary>
        /// RDM使用済みの一覧を取得する。
        /// </summary>
        public List<DiskPartition> GetRdmInUseStorages(Machine host)
        {
            List<DiskPartition> result = new List<DiskPartition>();
            foreach (DiskPartition dp in dparDao.Enumerate(host))
            {
                if (IsRdmInUse(dp))
                {
                    result.Add(dp);
                }
            }
            return result;
        }

        private bool IsRdmInUse(DiskPartition dp)
        {
            // Both conditions must hold: the Rdm flag is set in Type and LunStatus is InUse. An
            // RDM with any other LUN status is left out.
            return ((dp.Type & DiskType.Rdm) == DiskType.Rdm &&
                dp.LunStatus == LunStatus.InUse);
        }

        /// <summary>
        /// RDM空きの一覧を取得する。
        /// </summary>
        public List<DiskPartition> GetRdmCleanStorages(Machine host, int size)
        {
            // The selection of unused RDM LUNs, including how size is applied, is done by the DAO;
            // this method only copies the result into a list.
            return new List<DiskPartition>(dparDao.EnumerateCleanRdmLun(host, size));
        }


        /// <summary>
        /// ストレージを指定して、アクセスパスの情報を取得する。
        /// </summary>
        public DiskVolume GetDiskVolume(DiskPartition dp)
        {
            // Reads the access path volume by the partition's DiskVolumeId.
            return dvolDao.Read(dp.DiskVolumeId);
        }

        public List<Machine> GetChildren(Manager hostManager)
        {
            // Returns every machine the DAO enumerates for the manager, with no type filter;
            // EnumerateAllVMs is the filtered variant.
            return ToList(mDao.Enumerate(hostManager));
        }

        /// <summary>
        /// マシン情報を指定して、登録されているマシン上にインストールされている管理装置を取得する。
        /// </summary>
        /// <param name="host">操作対象のマシン</param>
        public Manager GetVMServerManager(Machine host)
        {
            // The manager installed on the machine is found by the DAO; GetNetworkDevices treats a
            // null result as no devices.
            return mgrDao.Find(host);
        }

        public ServerDefinition GetServerDefinition(Machine m)
        {
            return sdDao.Read(m);
        }

        /// <summary>
        /// サーバグループを指定し、サーバグループに登録されているサーバ定義の情報を取得する。
        /// </summary>
        public ServerDefinition[] GetServerDefinitions(ServerGroup sg)
        {
            // Copies every definition of the group, with no filter on machine or running group.
            List<ServerDefinition> retSds = new List<ServerDefinition>();
            foreach (ServerDefinition sd in sdDao.Enumerate(sg))
            {
                retSds.Add(sd);
            }
            return retSds.ToArray();
        }

        /// <summary>
        /// マシンを指定して、サーバ部品の情報を取得する。
        /// </summary>
        public Parts[] GetParts(Machine m)
        {
            List<Parts> retParts = new List<Parts>();
            foreach (Parts p in partsDao.Enumerate(m))
            {
                retParts.Add(p);
            }
            return retParts.ToArray();
        }

        /// <summary>
        /// マシンを指定し、サーバ部品の情報を取得する。
        /// </summary>
        public Parts[] GetParts(Machine m, PartsType type)
        {
            // Filtering by parts type is left to the DAO; the result is copied into an array.
            List<Parts> retParts = new List<Parts>();
            foreach (Parts p in partsDao.Enumerate(m, type))
            {
                retParts.Add(p);
            }
            return retParts.ToArray();
        }

        /// <summary>
        /// CPU周波数を取得する。
        /// </summary>
        public int GetCpuMHz(Machine m)
        {
            // Takes the largest Spec among the CPU parts as the frequency. With no CPU parts, or
            // only non-positive specs, the result is 0; for example specs 2400 and 3000 give 3000.
            int spec = 0;
            foreach (Parts p in partsDao.Enumerate(m, PartsType.Cpu))
            {
                if (spec < p.Spec)
                {
                    spec = p.Spec;
                }
            }
            return spec;
        }

         /// <summary>
        /// マシンを指定し、サーバ部品のCPUとメモリの情報を取得する。
        /// </summary>
        public void GetPartsReservation(Machine m, out int cpuReservation, out int memoryReservation)
        {
            // Both outputs start at 0 and keep that value when no part of the matching type has a
            // positive reservation.
            cpuReservation = 0;
            memoryReservation = 0;

            // These flags record that at least one CPU part and one memory part have been seen, so
            // the scan can end early.
            bool cpuHet = false;
            bool memHet = false;

            foreach (Parts p in partsDao.Enumerate(m))
            {
                if (p.Type == PartsType.Cpu)
                {
                    // A later CPU part with a positive reservation overwrites an earlier value,
                    // while one with zero or less leaves it untouched.
                    if (p.Reservation > 0)
                    {
                        cpuReservation = p.Reservation;
                    }
                    cpuHet = true;
                }
                else if (p.Type == PartsType.Memory)
                {
                    if (p.Reservation > 0)
                    {
                        memoryReservation = p.Reservation;
                    }
                    memHet = true;
                }

                // The loop stops at the first point where both a CPU and a memory part have been
                // seen. Parts after that are ignored: with parts CPU 0, CPU 500, Memory 1024,
                // Memory 2048 the outputs are 500 and 1024.
                if (cpuHet)
                {
                    if (memHet)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// マシンを指定して、サーバ部品のグループの情報を取得する
        /// </summary>
        public PartsGroup[] GetPartsGroup(Machine m)
        {
            List<PartsGroup> retPg = new List<PartsGroup>();
            foreach (PartsGroup pg in partsgDao.Enumerate(m))
            {
                retPg.Add(pg);
            }
            return retPg.ToArray();
        }

        public Dictionary<string, Machine> GetServerDefAndMachines(ServerGroup owner)
        {
            // Convenience overload: useOwner is true, so all owned definitions are included and
            // the running group plays no part.
            return GetServerDefAndMachines(owner, owner, true);
        }


        public Dictionary<string, Machine> GetServerDefAndMachines(ServerGroup owner, ServerGroup running, bool useOwner)
        {
            // The owner is always required; running may be null only when useOwner is true,
            // because otherwise its Identifier is read in the loop.
            if (owner == null || (running == null && (!useOwner)))
            {
                throw new ArgumentException("sg is null");
            }
            // The literal adds two backslash characters to the owner's full path, and each key is
            // that path plus a host name. Example: owner path G and host web1 give key G, two
            // backslashes, web1.
            string sgPath = sgDao.GetFullPath(owner) + "\\\\";
            EngineLogger.Trace1.Log("sgPath=" + sgPath);

            Dictionary<string, Machine> ret = new Dictionary<string, Machine>();
            foreach (ServerDefinition sd in sdDao.Enumerate(owner))
            {
                // With useOwner true every owned definition passes; otherwise only those whose
                // RunningGroupId matches the running group.
                if (useOwner || sd.RunningGroupId == running.Identifier)
                {
                    if (sd.MachineId != Guid.Empty)
                    {
                        string spath = sgPath + sd.HostName;
                        Machine machine = mDao.Read(sd.MachineId);
                        // Definitions whose machine cannot be read are skipped. Two definitions
                        // with the same host name share one key, and the later one overwrites the
                        // earlier.
                        if (machine != null)
                        {
                            ret[spath] = machine;
                            EngineLogger.Trace1.Log("path=" + spath + ", machine=" + machine.Name);
                        }
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// Returns the top-level partitions of the machine; GetDiskLocations uses the partition
        /// overload below to go one level deeper.
        /// </summary>
        public DiskPartition[] GetDiskPartitions(Machine m)
        {
            List<DiskPartition> retParts = new List<DiskPartition>();
            foreach (DiskPartition dp in dparDao.Enumerate(m))
            {
                retParts.Add(dp);
            }
            return retParts.ToArray();
        }

        /// <summary>
        /// ストレージを指定して、パスを経由している下位のストレージを取得する
        /// </summary>
        public DiskPartition[] GetDiskPartitions(DiskPartition dp)
        {
            // Returns the partitions enumerated under the given partition, one level down, not
            // recursively.
            List<DiskPartition> retParts = new List<DiskPartition>();
            foreach (DiskPartition child in dparDao.Enumerate(dp))
            {
                retParts.Add(child);
            }
            return retParts.ToArray();
        }

        /// <summary>
        /// サーバグループが持つ配置制約全ての配置制約情報を取得する。
        /// </summary>
        public PlacementRestriction[] GetPlacementRestrictions(ServerGroup sg)
        {
            // Copies every placement restriction enumerated for the server group.
            List<PlacementRestriction> retRestrictions = new List<PlacementRestriction>();
            foreach (PlacementRestriction restrict in restrictionDao.Enumerate(sg))
            {
                retRestrictions.Add(restrict);
            }
            return retRestrictions.ToArray();
        }

        /// <summary>
        /// 配置制約グループIDを指定し、配置制約情報を取得する
        /// </summary>
        public PlacementRestriction[] GetPlacementRestrictions(RestrictionGroup rg)
        {
            // Copies the placement restrictions enumerated for the restriction group.
            List<PlacementRestriction> retRestrictions = new List<PlacementRestriction>();
            foreach (PlacementRestriction restrict in restrictionDao.Enumerate(rg))
            {
                retRestrictions.Add(restrict);
            }
            return retRestrictions.ToArray();
        }

        public NetworkDevice[] GetNetworkDevices(Machine vmServer)
        {
            // Devices belong to the manager installed on the VM server, so a server without a
            // manager yields an empty array rather than null.
            Manager manager = GetVMServerManager(vmServer);
            if (manager == null)
            {
                return new NetworkDevice[0];
            }

            List<NetworkDevice> retDevices = new List<NetworkDevice>();
            foreach (NetworkDevice nd in ndDao.Enumerate(manager))
            {
                retDevices.Add(nd);
            }
            return retDevices.ToArray();
        }

        public Dictionary<string, DeviceVlan> GetDeviceVlans(Machine vmServer)
        {
            // Maps each VLAN of the server's network devices under its name with any VLAN suffix
            // removed. VLANs with a null name are skipped, and when two stripped names match, the
            // one enumerated later wins.
            Dictionary<string, DeviceVlan> dic = new Dictionary<string, DeviceVlan>();
            foreach (NetworkDevice nd in GetNetworkDevices(vmServer))
            {
                foreach (DeviceVlan dv in dvDao.Enumerate(nd))
                {
                    if (dv.Name != null)
                    {
                        dic[GetNetworkNameForSpecialFormat(dv.Name)] = dv;
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// Cuts the name at the last "-VLAN:" found, ignoring case, and keeps the text before it.
        /// Example: "NetA-vlan:10" gives "NetA"; a name without the marker comes back unchanged. A
        /// null name would throw here, which is why GetDeviceVlans checks for null first.
        /// </summary>
        public static string GetNetworkNameForSpecialFormat(string networkName)
        {
            int indexVlan = networkName.LastIndexOf("-VLAN:", StringComparison.OrdinalIgnoreCase);
            if (indexVlan < 0)
            {
                return networkName;
            }
            return networkName.Substring(0, indexVlan);
        }

        /// <summary>
        /// マシンが持つ論理CPU数を取得する。
        /// </summary>
        public int GetNumOfCpu(Machine machine)
        {
            // A null machine, or one without a CPU parts group, gives 0.
            if (machine == null)
            {
                return 0;
            }
            foreach (PartsGroup pg in partsgDao.Enumerate(machine, PartsGroupType.Cpu))
            {
                return pg.LogicalCpus;  // マシンが持つCPU1グループ分の論理CPU数を取得するので、Reservationは参照しない
            }
            return 0;
        }

        /// <summary>
        /// マシンが持つインストールメモリの容量[MB]を取得する。
        /// </summary>
        public int GetMemorySize(Machine machine)
        {
            // The result is the sum of positive memory Spec values; -1 is used both for a null
            // machine and when that sum is zero or less. Example: two parts of 4096 and one of 0
            // give 8192.
            if (machine == null)
            {
                return -1;
            }
            int size = 0;
            foreach (Parts p in partsDao.Enumerate(machine, PartsType.Memory))
            {
                if (p.Spec > 0)
                {
                    size += p.Spec;
                }
            }
            if (size <= 0)
            {
                return -1;
            }
            return size;
        }

        /// <summary>
        /// ディスクコントローラ、ボリュームを省いた、実際にストレージが存在する場所のディスクの情報を取得する。
        /// </summary>
        public DiskPartition[] GetDiskLocations(Machine vm)
        {
            // Identifiers already returned; a disk reached through several top-level partitions is
            // listed once, in first-seen order.
            List<Guid> checkedIds = new List<Guid>();
            List<DiskPartition> ret = new List<DiskPartition>();
            try
            {
                // Two-level walk: each top-level partition of the VM, then the partitions under
                // it, and only that second level goes into the result.
                foreach (DiskPartition dp in GetDiskPartitions(vm))
                {
                    if (dp != null)
                    {
                        foreach (DiskPartition course in GetDiskPartitions(dp))
                        {
                            if (course != null)
                            {
                                if (!checkedIds.Contains(course.Identifier))
                                {
                                    checkedIds.Add(course.Identifier);
                                    ret.Add(course);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return ret.ToArray();
        }

        /// <summary>
        /// スナップショットに関連するスナップショット種類を指定し、同じストレージにある仮想マシンを取得する。
        /// </summary>
        public Machine GetMasterReplicaVM(ScenarioImage image)
        {
            // Looks up the replica on the storage named by the image's Location.
            return mDao.GetReplicaVM(image, image.Location);
        }

        public Machine GetReplicaVM(ScenarioImage image, DiskPartition datastore)
        {
            // Same DAO lookup, using the given datastore's Name as the location.
            return mDao.GetReplicaVM(image, datastore.Name);
        }

        public MachineProfile GetMachineProfile(ServerDefinition serverDefinition, ServerGroup group)
        {
            // Passes the definition and group on to the profile DAO, together with a fixed true
            // argument.
            return mpDao.GetMachineProfile(serverDefinition, group, true);
        }

        public Dictionary<Guid, DatastoreSetting> GetDatastoreSettings(Machine vmServer)
        {
            // A VM server without a server definition gives null, while a definition with no
            // settings gives an empty dictionary.
            ServerDefinition serverDefinition = sdDao.Read(vmServer);
            if (serverDefinition == null)
            {
                return null;
            }

            Dictionary<Guid, DatastoreSetting> result = new Dictionary<Guid, DatastoreSetting>();
            foreach (DatastoreSetting setting in dsDao.Enumerate(serverDefinition))
            {
                // Settings without a disk partition cannot be keyed and are dropped; two settings
                // for the same partition leave the later one.
                if (setting.DiskPartition != null)
                {
                    result[setting.DiskPartition.Identifier] = setting;
                }
            }
            return result;
        }

        /// <summary>
        /// Deferred iterator: no query runs until the caller enumerates it, and only machines whose
        /// RunningStatus is Running are yielded from those the DAO returns for the datastore with
        /// the OperatingSystem disk type.
        /// </summary>
        public IEnumerable<Machine> EnumerateRunningVMs(DiskPartition datastore)
        {
            foreach (Machine vm in mDao.Enumerate(datastore, DiskType.OperatingSystem))
            {
                if (vm.RunningStatus == RunningStatus.Running)
                {
                    yield return vm;
                }
            }
        }

        /// <summary>
        /// Counts the machines the DAO enumerates for the volume; null gives 0.
        /// </summary>
        public int GetSharedCount(DiskVolume disk)
        {
            if (disk == null)
            {
                return 0;
            }

            int count = 0;
            foreach (Machine vm in mDao.Enumerate(disk))
            {
                count++;
            }
            return count;
        }

        /// <summary>
        /// Deferred iterator over the manager's machines that have the Virtual type flag.
        /// </summary>
        public IEnumerable<Machine> EnumerateAllVMs(Manager manager)
        {
            foreach (Machine vm in mDao.Enumerate(manager))
            {
                if ((vm.Type & MachineType.Virtual) == MachineType.Virtual)
                {
                    yield return vm;
                }
            }
        }

        /// <summary>
        /// Uses only the first slave the DAO enumerates and returns its host VM server, or null
        /// when the VM has no slave.
        /// </summary>
        public Machine GetFTSecondaryHost(Machine vm)
        {
            foreach (Machine slave in mDao.EnumerateSlave(vm))
            {
                return GetHostVMServer(slave);
            }
            return null;
        }

        public IEnumerable<Tag> EnumerateTags(DiskPartition datastore)
        {
            return tagDao.Enumerate(datastore.Identifier);
        }

        public ServerGroup GetVMServerGroup(Model.ResourcePoolCompound rpc)
        {
            return sgDao.GetOwnerGroup(rpc);
        }

        /// <summary>
        /// Walks from the group up through its parents and returns the first non-empty pool list
        /// found. requiredResourcePool stays true except when the top group is reached without a
        /// pool, where it becomes whether that top group's SubType is Normal. Example: VM group,
        /// then parent with no pools, then a Normal root with no pools gives null and true.
        /// </summary>
        public List<ResourcePoolSummary> GetAssignedResourcePools(Model.ServerGroup group, out bool requiredResourcePool)
        {
            requiredResourcePool = true;
            ServerGroup sgi = group;
            // The walk is capped at 256 levels; reaching the cap returns null with
            // requiredResourcePool still true.
            for (int i = 0; i < 256; i++)
            {
                List<ResourcePoolSummary> result = GetResourcePools(sgi);
                if (result != null && result.Count > 0)
                {
                    return result;
                }

                // resourceGroupIdが、empty & severGroup.SubType==Normal(資源プール割当対象)ならばエラー
                // empty & otherwise(資源プール割当対象でない)、もしくはempltyでなければ資源未割当、場合分け不要
                ServerGroup parent = GetParentGroup(sgi);
                if (parent == null)
                {
                    requiredResourcePool = sgi.SubType == ServerGroupSubType.Normal;
                    return null;
                }

                sgi = parent;
            }
            return null;
        }

        private List<ResourcePoolSummary> GetResourcePools(ServerGroup group)
        {
            // Gathers the compounds assigned to the group keyed by Identifier, so a compound
            // enumerated twice is summarised once.
            Dictionary<Guid, ResourcePoolCompound> assigned = new Dictionary<Guid, ResourcePoolCompound>();
            foreach (ResourcePoolCompound rpc in rpcDao.EnumerateAssigned(group))
            {
                assigned[rpc.Identifier] = rpc;
            }

            if (assigned.Count <= 0)
            {
                return null;
            }

            ResourcePoolCompound master;
            // When the group's ResourceGroupId names one of its assigned compounds, only that
            // compound is summarised; otherwise every assigned compound is, in dictionary order.
            if (group.ResourceGroupId != Guid.Empty && assigned.TryGetValue(group.ResourceGroupId, out master))
            {
                return GetResourcePools(master);
            }

            List<ResourcePoolSummary> result = new List<ResourcePoolSummary>();
            foreach (ResourcePoolCompound rpc in assigned.Values)
            {
                result.Add(ResourceUtility.GetResourcePoolSummary(rpc, session));
            }
            return result;
        }

        /// <summary>
        /// Wraps the summary of one compound in a single-item list, computed inside this
        /// transaction's session.
        /// </summary>
        public List<ResourcePoolSummary> GetResourcePools(ResourcePoolCompound rpc)
        {
            return new List<ResourcePoolSummary>() {
                    ResourceUtility.GetResourcePoolSummary(rpc, session)};
        }

        /// <summary>
        /// Summaries of the compounds the VM consumes, one entry per compound the DAO enumerates.
        /// </summary>
        public List<ResourcePoolSummary> GetResourcePools(Machine vm)
        {
            List<ResourcePoolSummary> summaryList = new List<ResourcePoolSummary>();
            foreach (ResourcePoolCompound rpc in rpcDao.EnumerateConsumed(vm))
            {
                summaryList.Add(ResourceUtility.GetResourcePoolSummary(rpc, session));
            }
            return summaryList;
        }

        public IEnumerable<ServerDefinition> EnumerateConsumers(Model.ResourcePoolCompound rpc)
        {
            return sdDao.EnumerateConsumed(rpc);
        }

        public ResourceSet GetResource(Machine vm)
        {
            // The resource set is computed by ResourceUtility inside this transaction's session.
            return ResourceUtility.GetResource(vm, session);
        }

        public DiskPartition GetSystemDiskLocation(Machine vm)
        {
            // Returns the first child of the first OperatingSystem partition that has any child;
            // an OS partition without children is passed over. Null when nothing is found.
            foreach (DiskPartition ctrl in dparDao.Enumerate(vm))
            {
                if (IsSystemDisk(ctrl))
                {
                    foreach (DiskPartition dp in dparDao.Enumerate(ctrl))
                    {
                        return dp;
                    }
                }
            }
            return null;
        }

        private bool IsSystemDisk(DiskPartition dp)
        {
            return (dp.Type & DiskType.OperatingSystem) == DiskType.OperatingSystem;
        }

        public HashSet<Guid> GetFileIds(DiskPartition dp)
        {
            // Gathering into a set drops repeated file identifiers.
            HashSet<Guid> ids = new HashSet<Guid>();
            foreach (DatastoreFile file in dfDao.Enumerate(dp))
            {
                ids.Add(file.Identifier);
            }
            return ids;
        }

        // 注意：ResourcePoolCompoundDao.GetResourceSummaryメソッドと同じ処理
        public ResourceSummary GetResourceSummary(ResourcePoolCompound rpc, SummaryType type)
        {
            return rpcDao.GetResourceSummary(rpc.Identifier, type);
        }

        public List<Tag> GetTags(Guid id)
        {
            // Copies the tags the DAO enumerates for the identifier, whatever kind of object that
            // identifier belongs to.
            List<Tag> result = new List<Tag>();
            foreach (Tag tag in tagDao.Enumerate(id))
            {
                result.Add(tag);
            }
            return result;
        }

        /// <summary>
        /// Returns the ids of definitions on the source side of dependencies whose destination is
        /// the given definition, limited to one dependency setting.
        /// </summary>
        public HashSet<Guid> GetDependencySource(Guid sdefId, Guid settingId)
        {
            return GetServerDefinitionIdsByDependency(
                sdefId,
                settingId,
                (sdef) => { return sdepDao.EnumerateByDependencyDestination(sdef); },
                (sdep) => { return sdep.SourceId; }
            );
        }

        /// <summary>
        /// Mirror of GetDependencySource: follows dependencies whose source is the given definition
        /// and returns their destination ids.
        /// </summary>
        public HashSet<Guid> GetDependencyDestination(Guid sdefId, Guid settingId)
        {
            return GetServerDefinitionIdsByDependency(
                sdefId,
                settingId,
                (sdef) => { return sdepDao.EnumerateByDependencySource(sdef); },
                (sdep) => { return sdep.DestinationId; }
            );
        }

        private HashSet<Guid> GetServerDefinitionIdsByDependency(
            Guid sdefId,
            Guid settingId,
            Func<ServerDefinition, IEnumerable<ServerDependency>> enumerateDependency,
            Func<ServerDependency, Guid> getTargetDefinitionId
        )
        {
            HashSet<Guid> set = new HashSet<Guid>();

            // Only the identifier is set on this placeholder; it is built solely so the dependency
            // DAO can be queried by id without reading the definition.
            ServerDefinition sdef = new ServerDefinition();
            sdef.Identifier = sdefId;
            foreach (ServerDependency sdep in enumerateDependency(sdef))
            {
                // Dependencies belonging to another setting are ignored, and the set removes
                // repeated target ids.
                if (sdep.DependencySettingId != settingId)
                {
                    continue;
                }
                set.Add(getTargetDefinitionId(sdep));
            }

            return set;
        }

        /// <summary>
        /// Machines on the source side of the machine's dependencies for the given property,
        /// reached through definitions that have no machine.
        /// </summary>
        public Dictionary<Guid, Machine> GetDependencySource(Machine machine, DependencyProperty dp)
        {
            return GetMachinesByDependency(
                machine,
                dp,
                (sdef) => { return sdepDao.EnumerateByDependencyDestination(sdef); },
                (sdep) => { return sdep.SourceId; }
            );
        }

        /// <summary>
        /// Machines on the destination side, found in the same way as GetDependencySource.
        /// </summary>
        public Dictionary<Guid, Machine> GetDependencyDestination(Machine machine, DependencyProperty dp)
        {
            return GetMachinesByDependency(
                machine,
                dp,
                (sdef) => { return sdepDao.EnumerateByDependencySource(sdef); },
                (sdep) => { return sdep.DestinationId; }
            );
        }

        private Dictionary<Guid, Machine> GetMachinesByDependency(
            Machine machine,
            DependencyProperty dp,
            Func<ServerDefinition, IEnumerable<ServerDependency>> enumerateDependency,
            Func<ServerDependency, Guid> getTargetDefinitionId
        )
        {
            // A missing, disabled or id-less property means there is nothing to follow, and null
            // is returned.
            if (dp == null || !dp.Enabled || dp.Id == Guid.Empty)
            {
                return null;
            }

            ServerDefinition sdef = GetServerDefinition(machine);
            if (sdef == null)
            {
                return null;
            }

            Dictionary<Guid, Machine> dic = new Dictionary<Guid, Machine>();
            AddNearestMachinesByDependency(dic, sdef, dp, enumerateDependency, getTargetDefinitionId, 0);

            // An empty result is turned into null, so callers see null both for no dependency and
            // for unusable input.
            if (dic.Count <= 0)
            {
                return null;
            }
            return dic;
        }

        /// <summary>
        /// 依存関係をたどり、マシンを持つ最も近いサーバ定義のマシンを追加する。
        /// </summary>
        private void AddNearestMachinesByDependency(
            Dictionary<Guid, Machine> dic,
            ServerDefinition sdef,
            DependencyProperty dp,
            Func<ServerDefinition, IEnumerable<ServerDependency>> enumerateDependency,
            Func<ServerDependency, Guid> getTargetDefinitionId,
            int depth
        )
        {
            // Depth counts only steps through definitions without a machine; passing maxDepth
            // throws before any further query.
            if (depth > maxDepth)
            {
                ThrowExceptionExceedMaxDepth();
            }

            foreach (ServerDependency serverDep in enumerateDependency(sdef))
            {
                if (serverDep.DependencySettingId != dp.Id)
                {
                    continue;
                }

                // Targets whose definition cannot be read are skipped.
                ServerDefinition targetDef = sdDao.Read(getTargetDefinitionId(serverDep));
                if (targetDef == null)
                {
                    continue;
                }

                // A target with a machine ends that branch and is stored by machine id, which
                // merges duplicates. A target without one is passed through: with A to B, where B
                // has no machine, and B to C, where C has one, C is added for A.
                Machine target = GetMachine(targetDef);
                if (target == null)
                {
                    AddNearestMachinesByDependency(dic, targetDef, dp, enumerateDependency, getTargetDefinitionId, depth + 1);
                }
                else
                {
                    dic[target.Identifier] = target;
                }
            }
        }

        /// <summary>
        /// Builds the exception message by formatting the resource string with maxDepth.
        /// </summary>
        private void ThrowExceptionExceedMaxDepth()
        {
            throw new ActionSequence.FailOperationException(
                string.Format(ActionSequence.Resource.Dependency_Parse_ExceedMaxDepth, maxDepth));
        }


        public DependencyProperty GetDependencyProperty(Machine machine, DependencyOperationType type)
        {
            // Machines without a server definition have no dependency property and give null.
            ServerDefinition sdef = GetServerDefinition(machine);
            if (sdef == null)
            {
                return null;
            }

            // Dependencies where the machine is the source are checked first; those where it is
            // the destination are checked only if none matched.
            DependencyProperty result = GetDependencyProperty(sdepDao.EnumerateByDependencySource(sdef), type);
            if (result != null)
            {
                return result;
            }

            return GetDependencyProperty(sdepDao.EnumerateByDependencyDestination(sdef), type);
        }

        private DependencyProperty GetDependencyProperty(IEnumerable<ServerDependency> sdeps, DependencyOperationType type)
        {
            foreach (ServerDependency sdep in sdeps)
            {
                // Settings that cannot be read are skipped rather than ending the search.
                Model.DependencySetting setting = depsetDao.Read(sdep.DependencySettingId);
                if (setting == null)
                {
                    continue;
                }

                // Every bit of the requested operation type must be enabled in the setting; the
                // first such setting wins.
                if ((setting.Enabled & type) != type)
                {
                    continue;
                }

                // The property is marked enabled, and its auto and weak flags are true only when
                // all bits of the type are set in the matching setting masks.
                DependencyProperty dp = new DependencyProperty(
                    setting.Identifier,
                    true,
                    ((setting.AutoDependency & type) == type),
                    ((setting.WeakDependency & type) == type)
                );
                return dp;
            }

            return null;
        }

        public List<RestrictionGroup> GetRestrictionGroups(Guid ownerId)
        {
            List<RestrictionGroup> result = new List<RestrictionGroup>();
            ServerGroup owner = null;
            // An empty owner id means all restriction groups; a non-empty id that names no server
            // group gives an empty list, not all groups.
            if (ownerId != Guid.Empty)
            {
                owner = sgDao.Read(ownerId);
                if (owner == null)
                {
                    return result;
                }
            }

            IEnumerable<RestrictionGroup> groups = ownerId == Guid.Empty ? rgDao.Enumerate() : rgDao.Enumerate(owner);
            foreach (RestrictionGroup group in groups) {
                result.Add(group);
            }
            return result;
        }

        public List<RestrictionGroup> GetRestrictionGroups(RestrictionGroupType type)
        {
            // Copies the restriction groups of the given type.
            List<RestrictionGroup> result = new List<RestrictionGroup>();
            foreach (RestrictionGroup group in rgDao.Enumerate(type))
            {
                result.Add(group);
            }
            return result;
        }

        public List<ServerDefinition> GetRestrictionMembers(RestrictionGroup group)
        {
            // The member definitions of the restriction group are those the DAO enumerates for it.
            List<ServerDefinition> result = new List<ServerDefinition>();
            foreach (ServerDefinition sd in sdDao.Enumerate(group))
            {
                result.Add(sd);
            }
            return result;
        }

        /// <summary>
        /// 仮想マシンのグループに対応する締められたテンプレートのタイプ取得。
        /// グループ構造的にgroupは仮想マシンのグループでなければならない。
        /// </summary>
        public ServerGroupType GetModelType(ServerGroup group)
        {
            // Stays None unless a qualifying child group is found in the loop below.
            ServerGroupType result = ServerGroupType.None;
            ServerGroupType groupType = group.Type;
            switch (groupType)
            {
                // These model types are already final and are returned as they are.
                case ServerGroupType.VMTemplate:
                case ServerGroupType.OperationTemplate:
                case ServerGroupType.VMPool:
                case ServerGroupType.VM:
                case ServerGroupType.VMServer:
                    return group.Type;
                // A CPU compatibility group, or this version's general group (which owns its server
                // definitions), takes the type of its first child group that is a VM template,
                // operation template, VM pool or VM/VM server model, or None if no child is one.
                case ServerGroupType.CpuCompatibilityGroup:
                case ServerGroupType.General:
                    foreach (ServerGroup sg in sgDao.Enumerate(group))
                    {
                        if (sg.Type == ServerGroupType.VMTemplate ||
                            sg.Type == ServerGroupType.OperationTemplate ||
                            sg.Type == ServerGroupType.VMPool ||
                            sg.Type == ServerGroupType.VM || sg.Type == ServerGroupType.VMServer)
                        {
                            result = sg.Type;
                            break;
                        }
                    }
                    return result;
                // Any other group type has no model type.
                default:
                    return ServerGroupType.None;
            }
        }

        /// <summary>
        /// 仮想マシンが所属するグループに対応する締められたテンプレートのタイプ取得
        /// </summary>
        public ServerGroupType GetModelType(ServerDefinition host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host is null.");
            }

            // The model type comes from the definition's owner group, through the group overload.
            ServerGroup owner = sgDao.Read(host.OwnerGroupId);
            if (owner == null)
            {
                // 配備先グループが見つからない場合は、例外を投げるのではなく、
                // 依存配置最適化対象外としつつ、動作的に致命的でないよう、ServerGroupTypeのNoneを返す
                return ServerGroupType.None;
            }

            return GetModelType(owner);
        }

        /// <summary>
        /// すべてのストレージについて"存在しない物理配置"制約の同意語を取得します。
        /// completelyがtrueなら"存在しない物理配置の集合"以外の同意語は返しません。
        /// falseなら"１つのストレージ上に複数の特殊制約"および"単一ストレージ制約"同意語も返します。
        /// </summary>
        public List<RestrictionGroup> GetIndependentRestrictionGroups(bool completely)
        {
            // 存在しない物理配置のストレージの制約（存在しない物理配置の単独制約、存在しない物理配置の集合制約、存在しない物理配置とディスクを共有の集合制約）
            // の存在しない物理配置フラグを同意語情報として取得する
            HashSet<Guid> synonyms = new HashSet<Guid>();
            // Scans every placement restriction and records, for qualifying types, the SourceId of
            // each one flagged NonExistentPhysicalLocation.
            foreach (PlacementRestriction restriction in restrictionDao.Enumerate())
            {
                // １．存在しない物理配置の単独制約の場合
                // ２．存在しない物理配置とディスクを共有の集合制約の場合
                // ３．存在しない物理配置の集合制約の場合
                if (restriction.Type == RestrictionType.Single ||
                    restriction.Type == RestrictionType.Group ||
                    (!completely && restriction.Type == RestrictionType.DifferentDisk))
                {
                    if ((restriction.Flag & RestrictionFlag.NonExistentPhysicalLocation) == RestrictionFlag.NonExistentPhysicalLocation)
                    {
                        synonyms.Add(restriction.SourceId);
                    }
                }
            }

            // 存在しない物理配置のストレージの制約グループ（存在しない物理配置の集合制約、存在しない物理配置とディスクを共有の集合制約）の、存在しない物理配置フラグを同意語情報として取得する
            List<RestrictionGroup> relatedGroup = new List<RestrictionGroup>();
            // Only Independent restriction groups whose Identifier was recorded above are
            // returned; other groups are ignored even when ids match.
            foreach (RestrictionGroup rg in rgDao.Enumerate(RestrictionGroupType.Independent))
            {
                if (synonyms.Contains(rg.Identifier))
                {
                    relatedGroup.Add(rg);
                }
            }
            return relatedGroup;
        }
    }
}
