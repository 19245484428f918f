namespace ZenvoNor.Provider.Smis
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using ZenvoNor.WBEM.Storage;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using Resources = ZenvoNor.Provider.Resources;
    using Utility = ZenvoNor.Utility;

    /// <summary>
    /// SMI-S の管理マネージャ（SMI-S サービス）の配下のディスクアレイ（Array プロファイルに従う CIM_ComputerSystem）を
    /// 収集し、アレイ、ストレージプール、ボリューム、プロトコルコントローラ（マスキング）とその HBA を CMDB に写します。
    /// 引数なしは全管理マネージャ、管理マネージャはその配下、ディスクアレイはそのアレイだけ（RefreshHardware）。
    /// 各オブジェクトの CMDB の拡張パラメータ（Namespace, RawInstanceName, LUNName, RawControllerName）は
    /// ほかの操作がアレイの CIM インスタンスを引くのに使います。
    /// </summary>
    public class CollectStorage : SmisOperationBase, ICollectStorage
    {
        private readonly DiskArray targetArray;

        public CollectStorage()
            : this((Manager)null)
        {
        }

        public CollectStorage(Manager manager)
            : base(manager, true)
        {
        }

        public CollectStorage(DiskArray diskArray)
            : base(null, true)
        {
            targetArray = diskArray;
        }

        protected override void Worker()
        {
            try
            {
                SmisProviderLog.DebugLog(Name, DLevel.INFO, string.Format(Resources.TraceCollectStorage, Resources.Start));
                List<Manager> managers = new List<Manager>();
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.Manager managerDao = t.GetDao<Dao.Manager>();
                    if (targetArray != null)
                    {
                        foreach (Manager m in managerDao.Enumerate(targetArray)) { managers.Add(m); break; }
                    }
                    else if (Manager != null)
                    {
                        managers.Add(Manager);
                    }
                    else
                    {
                        managers.AddRange(managerDao.Enumerate(ManagerType.SmisService));
                    }
                }
                foreach (Manager manager in managers)
                {
                    lock (SmisProvider.LockObj)
                    {
                        Collect(manager);
                    }
                }
                SmisProviderLog.DebugLog(Name, DLevel.INFO, string.Format(Resources.TraceCollectStorage, Resources.End));
            }
            catch (ThreadAbortException)
            {
                SmisProviderLog.DebugLog(Name, DLevel.INFO, string.Format(Resources.TraceOperationCanceled, Name));
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }

        private void Collect(Manager manager)
        {
            string ns;
            if (manager.ExtendedParameters == null || !manager.ExtendedParameters.TryGetValue("Namespace", out ns) || string.IsNullOrEmpty(ns))
            {
                ns = InteropNamespace;
            }
            WbemStorageClient client;
            try
            {
                client = ConnectionCheck(manager, ns);
            }
            finally
            {
                // 接続状態は、つながらなかった時も書きます
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    t.GetDao<Dao.Manager>().Update(manager, false);
                    t.Commit();
                }
            }
            client.Initialize(Path.Combine(Utility.GetConfDirectoryPath(), EnvironmentData.SmisClientConfFld));

            RegisteredProfileObj profile = RegisteredProfileObj.Get(client, "Array");
            List<ComputerSystemObj> systems = profile == null ? new List<ComputerSystemObj>() : new List<ComputerSystemObj>(profile.EnumerateStorageSystem());

            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                Dao.DiskArray arrayDao = t.GetDao<Dao.DiskArray>();
                List<DiskArray> registered = new List<DiskArray>(arrayDao.Enumerate(manager));
                List<Guid> collected = new List<Guid>();
                foreach (ComputerSystemObj system in systems)
                {
                    string rawName = system.InstanceName.ToXml();
                    DiskArray array = registered.Find(da => da.ExtendedParameters.ContainsKey("RawInstanceName") && da.ExtendedParameters["RawInstanceName"] == rawName)
                        ?? registered.Find(da => da.SerialNumber == system.Name);
                    if (targetArray != null && (array == null || array.ElementId != targetArray.ElementId))
                    {
                        continue;
                    }
                    array = CollectArray(t, manager, system, array, rawName);
                    collected.Add(array.ElementId);
                }
                if (targetArray == null)
                {
                    foreach (DiskArray array in registered)
                    {
                        if (!collected.Contains(array.ElementId))
                        {
                            SmisProviderLog.DebugLog(Name, DLevel.INFO, string.Format("DiskArray deleted [{0}].", array.Name));
                            arrayDao.Delete(array);
                        }
                    }
                }
                StorageUtility.DeleteHBA(t, (DLevel level, string message) => { SmisProviderLog.DebugLog(Name, level, message); });
                t.Commit();
            }
        }

        /// <summary>
        /// アレイとその構成を CMDB に写します。
        /// </summary>
        private DiskArray CollectArray(Transaction t, Manager manager, ComputerSystemObj system, DiskArray array, string rawName)
        {
            Dao.DiskArray arrayDao = t.GetDao<Dao.DiskArray>();
            bool create = (array == null);
            if (create)
            {
                array = new DiskArray();
                array.Identifier = Guid.NewGuid();
                array.ManagedStatus = ManagedStatus.Managed;
            }
            array.Name = system.Name;
            array.Type = Resources.SmisStorage;
            array.SerialNumber = system.Name;
            array.HardwareStatus = system.GetOperationalStatus();
            array.OperationalStatus = array.HardwareStatus;
            foreach (PhysicalPackageObj package in system.EnumeratePhysicalPackage())
            {
                array.Manufacturer = package.Manufacturer;
                array.Description = package.Model;
                if (!string.IsNullOrEmpty(package.SerialNumber))
                {
                    array.SerialNumber = package.SerialNumber;
                }
                break;
            }
            array.ExtendedParameters["Namespace"] = system.Namespace;
            array.ExtendedParameters["RawInstanceName"] = rawName;
            if (create)
            {
                arrayDao.Create(array);
                arrayDao.Connect(manager, new DiskArray[] { array });
                SmisProviderLog.DebugLog(Name, DLevel.INFO, string.Format("DiskArray created [{0}].", array.Name));
            }
            else
            {
                arrayDao.Update(array);
            }

            Dictionary<string, DiskVolume> volumes = CollectPoolsAndVolumes(t, system, array);
            CollectControllers(t, system, array, volumes);
            return array;
        }

        /// <summary>
        /// ストレージプール（PoolID で照合）とその配下のボリューム（LUNName で照合）を写し、アレイにないものを削除します。
        /// </summary>
        private Dictionary<string, DiskVolume> CollectPoolsAndVolumes(Transaction t, ComputerSystemObj system, DiskArray array)
        {
            Dao.StoragePool poolDao = t.GetDao<Dao.StoragePool>();
            Dao.DiskVolume volumeDao = t.GetDao<Dao.DiskVolume>();
            volumeDao.ExtendedParameterFlag = true;
            List<StoragePool> pools = new List<StoragePool>(poolDao.Enumerate(array));
            Dictionary<string, DiskVolume> volumes = new Dictionary<string, DiskVolume>();
            foreach (DiskVolume volume in volumeDao.Enumerate(array))
            {
                string lunName;
                if (volume.ExtendedParameters.TryGetValue("LUNName", out lunName))
                {
                    volumes[lunName] = volume;
                }
            }
            List<Guid> keptPools = new List<Guid>();
            Dictionary<string, DiskVolume> kept = new Dictionary<string, DiskVolume>();

            foreach (StoragePoolObj instPool in system.EnumerateStoragePool())
            {
                StoragePool pool = pools.Find(sp => sp.PoolId == instPool.PoolID);
                bool create = (pool == null);
                if (create)
                {
                    pool = new StoragePool();
                    pool.Identifier = Guid.NewGuid();
                    pool.PoolId = instPool.PoolID;
                    pool.DiskArrayId = array.Identifier;
                }
                ulong size, usage, physicalSize, consumedSize;
                SmisUtility.GetPoolCapacity(instPool, out size, out usage, out physicalSize, out consumedSize);
                pool.Name = instPool.ElementName;
                pool.Size = Convert.ToInt64(size);
                pool.Usage = Convert.ToInt64(usage);
                pool.PhysicalSize = Convert.ToInt64(physicalSize);
                pool.ConsumedSize = Convert.ToInt64(consumedSize);
                pool.Type = SmisUtility.IsThinPool(instPool) ? StoragePoolType.Thin : StoragePoolType.Thick;
                if (create)
                {
                    poolDao.Create(pool);
                    pools.Add(pool);
                }
                else
                {
                    poolDao.Update(pool);
                }
                keptPools.Add(pool.ElementId);

                foreach (StorageVolumeObj lun in instPool.EnumerateStorageVolume())
                {
                    DiskVolume volume;
                    volumes.TryGetValue(lun.Name, out volume);
                    bool createVolume = (volume == null);
                    if (createVolume)
                    {
                        volume = new DiskVolume();
                        volume.Identifier = Guid.NewGuid();
                        volume.DiskArrayId = array.ElementId;
                        volume.ManagedStatus = ManagedStatus.Managed;
                        volume.ManagedSubStatus = ManagedSubStatus.None;
                        volume.SharedFlag = EnvironmentData.DefaultDiskVolumeSharedFlag;
                    }
                    volume.Name = lun.ElementName;
                    volume.Number = lun.DeviceID;
                    volume.Type = DiskVolumeType.SimpleVolume;
                    volume.Size = Convert.ToInt32(lun.ConsumableBlocks * lun.BlockSize / (1024ul * 1024ul));
                    volume.UniqueId = (lun.OtherIdentifyingInfo ?? string.Empty).ToLower();
                    volume.StoragePoolId = pool.Identifier;
                    volume.ConsumedSize = lun.ThinlyProvisioned ? Convert.ToInt64(lun.SpaceConsumed / (1024ul * 1024ul)) : 0;
                    volume.ExtendedParameters["LUNName"] = lun.Name;
                    volume.ExtendedParameters["RawInstanceName"] = lun.InstanceName.ToXml();
                    if (createVolume)
                    {
                        volumeDao.Create(volume);
                        volumes[lun.Name] = volume;
                    }
                    else
                    {
                        volumeDao.Update(volume);
                    }
                    kept[lun.Name] = volume;
                }
            }

            foreach (KeyValuePair<string, DiskVolume> pair in volumes)
            {
                if (!kept.ContainsKey(pair.Key))
                {
                    volumeDao.Delete(pair.Value);
                }
            }
            foreach (StoragePool pool in pools)
            {
                if (!keptPools.Contains(pool.ElementId))
                {
                    poolDao.Delete(pool);
                }
            }
            return kept;
        }

        /// <summary>
        /// プロトコルコントローラ（RawInstanceName で照合）をディスクコントローラとして写し、その配下のボリュームと、
        /// ハードウェア ID（StorageID）が WWN の HBA をつなぎます。アレイにないコントローラは削除します。
        /// </summary>
        private void CollectControllers(Transaction t, ComputerSystemObj system, DiskArray array, Dictionary<string, DiskVolume> volumes)
        {
            Dao.DiskController controllerDao = t.GetDao<Dao.DiskController>();
            Dao.DiskVolume volumeDao = t.GetDao<Dao.DiskVolume>();
            Dao.Parts partsDao = t.GetDao<Dao.Parts>();
            List<DiskController> controllers = new List<DiskController>(controllerDao.Enumerate(array));
            List<Parts> hbas = new List<Parts>(partsDao.Enumerate(PartsType.Hba));
            List<Guid> kept = new List<Guid>();

            foreach (ProtocolControllerObj pc in system.EnumerateProtocolController())
            {
                string rawName = pc.InstanceName.ToXml();
                DiskController controller = controllers.Find(dc => dc.ExtendedParameters.ContainsKey("RawInstanceName") && dc.ExtendedParameters["RawInstanceName"] == rawName);
                if (controller == null)
                {
                    controller = new DiskController();
                    controller.Identifier = Guid.NewGuid();
                    controller.Name = pc.ElementName;
                    controller.DiskArrayId = array.ElementId;
                    controller.ExtendedParameters["RawInstanceName"] = rawName;
                    controller.ExtendedParameters["RawControllerName"] = pc.ElementName;
                    controllerDao.Create(controller);
                    controllers.Add(controller);
                }
                else if (controller.ExtendedParameters["RawControllerName"] != pc.ElementName)
                {
                    controller.ExtendedParameters["RawControllerName"] = pc.ElementName;
                    controllerDao.Update(controller);
                }
                kept.Add(controller.ElementId);

                List<DiskVolume> connected = new List<DiskVolume>(volumeDao.Enumerate(controller));
                List<DiskVolume> exposed = new List<DiskVolume>();
                foreach (StorageVolumeObj lun in pc.EnumerateStorageVolume())
                {
                    DiskVolume volume;
                    if (volumes.TryGetValue(lun.Name, out volume))
                    {
                        exposed.Add(volume);
                        if (!connected.Exists(dv => dv.ElementId == volume.ElementId))
                        {
                            volumeDao.Connect(controller, volume, -1);
                        }
                    }
                }
                List<DiskVolume> hidden = connected.FindAll(dv => !exposed.Exists(e => e.ElementId == dv.ElementId));
                if (hidden.Count > 0)
                {
                    volumeDao.Disconnect(controller, hidden);
                }

                List<Parts> linked = new List<Parts>(partsDao.Enumerate(controller));
                List<Parts> logged = new List<Parts>();
                foreach (StorageHardwareIDObj hardwareId in pc.EnumerateStorageHardwareID())
                {
                    string id = ToPlain(hardwareId.StorageID);
                    foreach (Parts hba in hbas.FindAll(p => ToPlain(p.Address) == id))
                    {
                        logged.Add(hba);
                        if (!linked.Exists(p => p.ElementId == hba.ElementId))
                        {
                            controllerDao.Connect(hba, new DiskController[] { controller });
                        }
                    }
                }
                List<Parts> unlinked = linked.FindAll(p => !logged.Exists(l => l.ElementId == p.ElementId));
                if (unlinked.Count > 0)
                {
                    partsDao.Disconnect(controller, unlinked);
                }
            }

            foreach (DiskController controller in controllers)
            {
                if (!kept.Contains(controller.ElementId))
                {
                    controllerDao.Delete(controller);
                }
            }
        }

        private static string ToPlain(string address)
        {
            return (address ?? string.Empty).Replace("-", string.Empty).Replace(":", string.Empty).ToUpperInvariant();
        }
    }
}
