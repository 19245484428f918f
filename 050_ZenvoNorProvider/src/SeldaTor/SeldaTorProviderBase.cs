using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// SeldaTor プロバイダの操作の基底クラス。ストレージ管理サーバ（iStorage Manager）の配下のアレイを
    /// アレイライブラリ（Wrapper）で読み書きし、その構成（ポート・プール・LD・LD セット）を CMDB に写します。
    /// </summary>
    public abstract class SeldaTorProviderBase : StorageArrayProviderBase
    {
        protected SeldaTorProviderBase(Model.Manager manager, bool cancelSupported)
            : base(manager, cancelSupported)
        {
        }

        protected override void DebugLog(string methodName, DLevel level, string message)
        {
            SeldaTorProviderLog.DebugLog(methodName, level, message);
        }

        #region 設定と管理サーバの状態

        /// <summary>
        /// ストレージプロバイダのレジストリ設定（数値）を読みます。
        /// </summary>
        public static int GetNumberFromRegistry(string name, int defaultValue)
        {
            return StorageUtility.GetNumberFromRegistry(name, defaultValue);
        }

        /// <summary>
        /// 名前変更で LD に付ける既定の種別（レジストリ DefaultDiskType、なければ種別なし）
        /// </summary>
        protected static DiskType GetDefaultDiskTypeFromRegistry()
        {
            return (DiskType)GetNumberFromRegistry("DefaultDiskType", (int)DiskType.NONE);
        }

        /// <summary>
        /// LD 作成時のフォーマット時間の指定（レジストリ FormatTime、なければ 0）
        /// </summary>
        public static int CheckFormatTime()
        {
            int formatTime = GetNumberFromRegistry("FormatTime", 0);
            return formatTime < 0 ? 0 : formatTime;
        }

        /// <summary>
        /// 管理サーバの API エラーを接続状態にします: 準備中（iSMSM_NOTREADY, iSMSM_SVR_NOTREADY）は
        /// UnbindDiskVolume と同じく通信不可（COMM_ERR）、それ以外は失敗（Ng）。
        /// </summary>
        public static void BelderenErrorCodeCheck(Model.Manager manager, int errorCode)
        {
            if (errorCode == -3 || errorCode == -11)
            {
                ManagerStateUpdate(manager, ConnectionStatus.COMM_ERR);
            }
            else
            {
                ManagerStateUpdate(manager, ConnectionStatus.Ng);
            }
        }

        /// <summary>
        /// 管理サーバのディスクアレイのうち、種別が SeldaTor（Resources.beldeRen）と書かれていないものを
        /// その種別にします（AddStorage と RemoveStorage はこの種別のアレイだけを扱います）。
        /// </summary>
        protected static void ConvertedStorage(Model.Manager manager)
        {
            ConvertedStorage(manager, Resources.beldeRen);
        }

        #endregion

        #region 検索

        public static Wrapper.LD GetLDByNumber(Wrapper.LD[] lds, int ldNum)
        {
            return lds == null ? null : Array.Find(lds, ld => ld.LdNum == ldNum);
        }

        public static DiskVolume GetLDByNumber(List<DiskVolume> volumes, int ldNum)
        {
            return volumes.Find(dv => dv.Number == ldNum);
        }

        public static Wrapper.Pool GetPoolByNumber(Wrapper.Pool[] pools, int poolId)
        {
            return pools == null ? null : Array.Find(pools, p => p.PoolId == poolId);
        }

        protected static StoragePool GetPoolById(Wrapper.Pool pool, List<StoragePool> pools)
        {
            return pools.Find(sp => sp.PoolId == pool.PoolId.ToString());
        }

        protected static StoragePoolType GetStoragePoolType(Wrapper.Pool pool)
        {
            return pool.ThinProvisioningEnabled ? StoragePoolType.THIN_PROVISIONING : StoragePoolType.Thick;
        }

        protected static DiskArray GetDiskArrayBySerialNumber(Wrapper.DiskArray diskArray, List<DiskArray> diskArrays)
        {
            return diskArrays.Find(da => !string.IsNullOrEmpty(da.SerialNumber) && da.SerialNumber == diskArray.SerialNumber);
        }

        /// <summary>
        /// 同じディスクアレイ（ElementId）のキーを返します。なければ null。
        /// </summary>
        protected static DiskArray GetDiskArrayInfo<T>(DiskArray diskArray, Dictionary<DiskArray, T> diskArrays)
        {
            foreach (DiskArray key in diskArrays.Keys)
            {
                if (key.ElementId == diskArray.ElementId) return key;
            }
            return null;
        }

        /// <summary>
        /// 同じディスクコントローラ（ElementId）のキーを返します。なければ null。
        /// </summary>
        protected static DiskController GetDiskControllerInfo<T>(DiskController diskController, Dictionary<DiskController, T> diskControllers)
        {
            foreach (DiskController key in diskControllers.Keys)
            {
                if (key.ElementId == diskController.ElementId) return key;
            }
            return null;
        }

        /// <summary>
        /// 一覧のうちディスクアレイ上のボリュームを返します。
        /// </summary>
        protected static List<diskVolumeInfo> GetDiskVolumes(List<diskVolumeInfo> list, DiskArray diskArray, Transaction transaction)
        {
            return list.FindAll(dv => dv.diskVolume.DiskArrayId == diskArray.ElementId);
        }

        /// <summary>
        /// LD セットの LD のうちボリュームと同じ番号の LD の LUN。なければ -1。
        /// </summary>
        protected static int GetLunNumber(Wrapper.LD[] lds, DiskVolume diskVolume)
        {
            Wrapper.LD ld = GetLDByNumber(lds, diskVolume.Number);
            return ld == null ? -1 : ld.Lun;
        }

        #endregion

        #region 構成の収集（アレイライブラリから CMDB へ）

        /// <summary>
        /// アレイを CMDB に登録・更新し（シリアル番号で照合）、管理サーバにつなぎます。番号（Number）は
        /// サブシステム ID で、以後の FromSubsystemId に使います。
        /// </summary>
        protected static DiskArray CreateDiskArray(Wrapper.DiskArray array, Model.Manager manager, List<DiskArray> existing, Transaction transaction)
        {
            Dao.DiskArray diskArrayDao = transaction.GetDao<Dao.DiskArray>();
            DiskArray diskArray = GetDiskArrayBySerialNumber(array, existing);
            bool create = (diskArray == null);
            if (create)
            {
                diskArray = new DiskArray();
                diskArray.Identifier = Guid.NewGuid();
                diskArray.ManagedStatus = ManagedStatus.Managed;
            }
            diskArray.Name = array.Name;
            diskArray.Number = array.SubsystemId.ToString();
            diskArray.SerialNumber = array.SerialNumber;
            diskArray.Type = Resources.beldeRen;
            diskArray.Description = array.ProductName;
            diskArray.OperationalStatus = HardwareStatus.Ready;
            if (create)
            {
                diskArrayDao.Create(diskArray);
                diskArrayDao.Connect(manager, new DiskArray[] { diskArray });
                existing.Add(diskArray);
            }
            else
            {
                diskArrayDao.Update(diskArray);
            }
            return diskArray;
        }

        /// <summary>
        /// アレイのホストポートを CMDB のデバイスポート（ParentId がアレイ）として登録します（名前で照合）。
        /// </summary>
        protected static void CreateDevicePort(Wrapper.Port port, DiskArray diskArray, ref List<DevicePort> existing, Transaction transaction)
        {
            DevicePort devicePort = existing.Find(dp => dp.Name == port.Name);
            if (devicePort != null)
            {
                if (devicePort.PermanentAddress != port.Wwpn)
                {
                    devicePort.PermanentAddress = port.Wwpn;
                    transaction.GetDao<Dao.DevicePort>().Update(devicePort);
                }
                return;
            }
            devicePort = new DevicePort();
            devicePort.Identifier = Guid.NewGuid();
            devicePort.ParentId = diskArray.Identifier;
            devicePort.Name = port.Name;
            devicePort.PermanentAddress = port.Wwpn;
            devicePort.ManagedStatus = ManagedStatus.Managed;
            transaction.GetDao<Dao.DevicePort>().Create(devicePort);
            existing.Add(devicePort);
        }

        /// <summary>
        /// アレイのプールを CMDB のストレージプールに写します（プール番号で照合、アレイにないプールは削除）。
        /// </summary>
        public static void CollectStoragePool(string caller, Dao.StoragePool storagePoolDao, Wrapper.DiskArray array, DiskArray diskArray)
        {
            Wrapper.Pool[] pools = array.GetPoolAll();
            List<StoragePool> registered = new List<StoragePool>(storagePoolDao.Enumerate(diskArray));
            foreach (Wrapper.Pool pool in pools)
            {
                StoragePool storagePool = GetPoolById(pool, registered);
                if (storagePool == null)
                {
                    storagePool = new StoragePool();
                    storagePool.Identifier = Guid.NewGuid();
                    storagePool.DiskArrayId = diskArray.Identifier;
                    storagePool.PoolId = pool.PoolId.ToString();
                    SetPool(storagePool, pool);
                    storagePoolDao.Create(storagePool);
                    SeldaTorProviderLog.DebugLog(caller, DLevel.DEBUG, string.Format("StoragePool created [{0}][{1}].", diskArray.Name, pool.PoolId));
                }
                else
                {
                    SetPool(storagePool, pool);
                    storagePoolDao.Update(storagePool);
                }
            }
            foreach (StoragePool storagePool in registered)
            {
                if (Array.Find(pools, p => p.PoolId.ToString() == storagePool.PoolId) == null)
                {
                    storagePoolDao.Delete(storagePool);
                    SeldaTorProviderLog.DebugLog(caller, DLevel.DEBUG, string.Format("StoragePool deleted [{0}][{1}].", diskArray.Name, storagePool.PoolId));
                }
            }
        }

        private static void SetPool(StoragePool storagePool, Wrapper.Pool pool)
        {
            storagePool.Name = pool.Name;
            storagePool.Type = GetStoragePoolType(pool);
            storagePool.RaidType = pool.RaidType;
            storagePool.Size = pool.Capacity;
            storagePool.Usage = pool.Usage;
            storagePool.PhysicalSize = pool.PhysicalSize;
            storagePool.ConsumedSize = pool.ConsumedSize;
        }

        /// <summary>
        /// CMDB のストレージプールをアレイのプールの容量と使用量で更新します。
        /// </summary>
        public static void UpdateStoragePool(Dao.StoragePool storagePoolDao, StoragePool storagePool, Wrapper.Pool pool, Guid diskArrayId)
        {
            storagePool.DiskArrayId = diskArrayId;
            SetPool(storagePool, pool);
            storagePoolDao.Update(storagePool);
        }

        /// <summary>
        /// LD を CMDB のディスクボリュームとして登録・更新します（LD 番号で照合）。プールは
        /// プール番号で、消費量は拡張 LD の一覧（なければ LD）から。
        /// </summary>
        protected static void CreateDiskVolume(Wrapper.LD ld, DiskArray diskArray, List<DiskVolume> existing, List<StoragePool> pools, Wrapper.LD[] ldExps, Transaction transaction)
        {
            Dao.DiskVolume volumeDao = transaction.GetDao<Dao.DiskVolume>();
            DiskVolume volume = GetLDByNumber(existing, ld.LdNum);
            bool create = (volume == null);
            if (create)
            {
                volume = new DiskVolume();
                volume.Identifier = Guid.NewGuid();
                volume.DiskArrayId = diskArray.Identifier;
                volume.Number = ld.LdNum;
                volume.Type = DiskVolumeType.DASD;
                volume.ManagedStatus = ManagedStatus.Managed;
            }
            volume.Name = ld.Name;
            volume.Size = ld.Size;
            volume.UniqueId = ld.UniqueId;
            volume.ExtendedUniqueId = ld.ExtendedUniqueId;
            StoragePool pool = pools == null ? null : pools.Find(sp => sp.PoolId == ld.PoolId.ToString());
            if (pool != null)
            {
                volume.StoragePoolId = pool.Identifier;
            }
            Wrapper.LD ldExp = GetLDByNumber(ldExps, ld.LdNum);
            volume.ConsumedSize = ldExp != null ? ldExp.ConsumedSize : ld.ConsumedSize;
            if (create)
            {
                volumeDao.Create(volume);
                existing.Add(volume);
            }
            else
            {
                volumeDao.Update(volume);
            }
        }

        /// <summary>
        /// LD セットを CMDB のディスクコントローラとして登録します（名前で照合）。番号は LD セットの番号。
        /// </summary>
        protected static DiskController CreateDiskController(Wrapper.LDSet ldSet, DiskArray diskArray, List<DiskController> existing, Transaction transaction)
        {
            DiskController controller = existing.Find(dc => dc.Name == ldSet.Name);
            if (controller != null)
            {
                if (controller.Number != ldSet.Number)
                {
                    controller.Number = ldSet.Number;
                    transaction.GetDao<Dao.DiskController>().Update(controller);
                }
                return controller;
            }
            controller = new DiskController();
            controller.Identifier = Guid.NewGuid();
            controller.Name = ldSet.Name;
            controller.Number = ldSet.Number;
            controller.DiskArrayId = diskArray.Identifier;
            transaction.GetDao<Dao.DiskController>().Create(controller);
            existing.Add(controller);
            return controller;
        }

        /// <summary>
        /// WWN（16 桁）を HBA のアドレスの形（xxxx-xxxx-xxxx-xxxx）にします。
        /// </summary>
        private static string ToAddress(string wwn)
        {
            string plain = wwn.Replace("-", string.Empty).Replace(":", string.Empty);
            if (plain.Length != 16)
            {
                return wwn;
            }
            return plain.Substring(0, 4) + "-" + plain.Substring(4, 4) + "-" + plain.Substring(8, 4) + "-" + plain.Substring(12, 4);
        }

        /// <summary>
        /// LD セットの WWN の HBA（なければ登録）をそのディスクコントローラにつなぎます。
        /// </summary>
        protected static void CreateHba(DiskController diskController, string wwn, Transaction transaction)
        {
            Dao.Parts partsDao = transaction.GetDao<Dao.Parts>();
            string address = ToAddress(wwn);
            List<Parts> found = new List<Parts>(partsDao.Find(address));
            Parts hba = found.Find(p => p.Type == PartsType.Hba);
            if (hba == null)
            {
                hba = new Parts();
                hba.Identifier = Guid.NewGuid();
                hba.Name = "WWN";
                hba.Type = PartsType.Hba;
                hba.Address = address;
                hba.ManagedStatus = ManagedStatus.Managed;
                partsDao.Create(hba);
            }
            if (!IsControllerOf(hba, diskController, transaction))
            {
                partsDao.Connect(diskController, new Parts[] { hba });
            }
        }

        private static bool IsControllerOf(Parts hba, DiskController diskController, Transaction transaction)
        {
            foreach (DiskController dc in transaction.GetDao<Dao.DiskController>().Enumerate(hba))
            {
                if (dc.ElementId == diskController.ElementId) return true;
            }
            return false;
        }

        /// <summary>
        /// ディスクコントローラにつながる HBA のうち、LD セットの WWN にないものを外します。
        /// </summary>
        protected static void DisconnectBetweenDCAndHBA(DiskController diskController, Wrapper.LDSet ldSet, Transaction transaction)
        {
            Dao.Parts partsDao = transaction.GetDao<Dao.Parts>();
            List<string> wwns = new List<string>();
            foreach (string wwn in ldSet.Wwns)
            {
                wwns.Add(ToNoSeparator(wwn).ToUpperInvariant());
            }
            List<Parts> gone = new List<Parts>();
            foreach (Parts hba in partsDao.Enumerate(diskController))
            {
                if (!wwns.Contains(ToNoSeparator(hba.Address).ToUpperInvariant()))
                {
                    gone.Add(hba);
                }
            }
            if (gone.Count > 0)
            {
                partsDao.Disconnect(diskController, gone);
            }
        }

        /// <summary>
        /// ディスクコントローラとボリュームの接続を LD セットの LD（LUN 付き）に合わせます。
        /// </summary>
        protected static void ReconnectBetweenDCAndDV(DiskArray diskArray, DiskController diskController, Wrapper.LDSet ldSet, Transaction transaction)
        {
            Dao.DiskVolume volumeDao = transaction.GetDao<Dao.DiskVolume>();
            Wrapper.LD[] lds = ldSet.GetLDSetLDAll();
            List<DiskVolume> volumes = new List<DiskVolume>(volumeDao.Enumerate(diskArray));
            List<DiskVolume> connected = new List<DiskVolume>(volumeDao.Enumerate(diskController));
            List<DiskVolume> gone = connected.FindAll(dv => GetLDByNumber(lds, dv.Number) == null);
            if (gone.Count > 0)
            {
                volumeDao.Disconnect(diskController, gone);
            }
            foreach (Wrapper.LD ld in lds)
            {
                DiskVolume volume = GetLDByNumber(volumes, ld.LdNum);
                if (volume != null && !connected.Exists(dv => dv.ElementId == volume.ElementId))
                {
                    volumeDao.Connect(diskController, volume, ld.Lun);
                }
            }
        }

        #endregion

        #region CMDB から消えた構成の削除

        public static void DeleteDiskController(DiskArray diskArray, Wrapper.LDSet[] ldSets, Transaction transaction)
        {
            Dao.DiskController controllerDao = transaction.GetDao<Dao.DiskController>();
            foreach (DiskController controller in new List<DiskController>(controllerDao.Enumerate(diskArray)))
            {
                if (Array.Find(ldSets, s => s.Name == controller.Name) == null)
                {
                    controllerDao.Delete(controller);
                }
            }
        }

        public static void DeletediskVolume(DiskArray diskArray, Wrapper.LD[] lds, Transaction transaction)
        {
            Dao.DiskVolume volumeDao = transaction.GetDao<Dao.DiskVolume>();
            foreach (DiskVolume volume in new List<DiskVolume>(volumeDao.Enumerate(diskArray)))
            {
                if (GetLDByNumber(lds, volume.Number) == null)
                {
                    volumeDao.Delete(volume);
                }
            }
        }

        public static void DeleteDevicePort(DiskArray diskArray, Wrapper.Port[] ports, Transaction transaction)
        {
            if (ports == null)
            {
                return;
            }
            Dao.DevicePort portDao = transaction.GetDao<Dao.DevicePort>();
            foreach (DevicePort port in new List<DevicePort>(portDao.Enumerate(diskArray)))
            {
                if (Array.Find(ports, p => p.Name == port.Name) == null)
                {
                    portDao.Delete(port);
                }
            }
        }

        public static void DeleteDiskArray(Model.Manager manager, Wrapper.DiskArray[] arrays, Transaction transaction)
        {
            Dao.DiskArray diskArrayDao = transaction.GetDao<Dao.DiskArray>();
            foreach (DiskArray diskArray in new List<DiskArray>(diskArrayDao.Enumerate(manager)))
            {
                if (Array.Find(arrays, a => a.SerialNumber == diskArray.SerialNumber) == null)
                {
                    diskArrayDao.Delete(diskArray);
                }
            }
        }

        #endregion
    }
}
