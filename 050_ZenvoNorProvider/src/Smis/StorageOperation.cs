/*
 * Defines a data holder for masking work, plus three storage operations that run inside the
 * SmisOperationBase worker model. ConfigureStorage splits a machine profile's storage requests
 * into allocate and release sets. It runs AddStorage on the first set, then RemoveStorage on the
 * second. GetDiskVolume and GetStoragePool each open one configuration-database transaction and
 * check the SMI-S connection, then point the client at the disk array's namespace. They join what
 * the array reports with stored records, by LUN name or pool ID, to build StorageProfile results.
 * Each worker logs start and end, marks completion on cancellation and rethrows other errors
 * through ParseException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WBEM.Storage;
using ZenvoNor;
using System.IO;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
using DiskVolumeDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolume;
using StoragePoolDao = ZenvoNor.ConfigurationManagement.Dao.StoragePool;


namespace ZenvoNor.Provider.Smis
{
    /// <summary>ストレージ構成の情報を保持するクラスです。
    /// </summary>
    public class MaskingData
    {
        /// <summary>管理ユーティリティのモデル
        /// </summary>
        public Manager Manager;

        /// <summary>ディスクアレイのモデル
        /// </summary>
        public DiskArray Array;

        /// <summary>ディスクコントローラのモデル
        /// </summary>
        public DiskController Controller;

        /// <summary>ディスクタイプ
        /// </summary>
        public DiskType PlatformType;

        /// <summary>割り当てるディスクボリュームのModelクラス
        /// </summary>
        public Dictionary<string, DiskVolume> LUs = new Dictionary<string, DiskVolume>();

        /// <summary>追加するイニシエータのModelクラス
        /// </summary>
        public Dictionary<string, Parts> Initiators = new Dictionary<string, Parts>();

        /// <summary>対象のディスクボリューム一覧(Tag→DiskVolume)
        /// </summary>
        public Dictionary<string, DiskVolume> RelationVolumeList = new Dictionary<string, DiskVolume>();
    }

    /// <summary>ストレージ構成設定(割り当て・解放)の操作を定義したクラスです。
    /// </summary>
    public class ConfigureStorage : SmisOperationBase, IConfigureStorage
    {
        /// <summary>設定する構成情報
        /// </summary>
        protected MachineProfile machineProfile = null;

        /// <summary>構成情報
        /// </summary>
        public MachineProfile MachineProfile
        {
            get { return machineProfile; }
        }

        /// <summary>コンストラクタです。
        /// </summary>
        /// <param name="manager">管理ユーティリティのModelクラス</param>
        /// <param name="machineProfile">構成情報</param>
        public ConfigureStorage(Manager manager, MachineProfile machineProfile)
            : base(manager)
        {
            // The profile is kept as given; Worker only reads it and never changes its
            // StorageProfiles list.
            this.machineProfile = machineProfile;
        }

        /// <summary>ストレージ構成設定を行います。
        /// </summary>
        protected override void Worker()
        {
            //StorageProfileを登録系と削除系に分別します。

            MachineProfile addMachineProfile = null;
            // Both halves are declared outside the try so the allocate and release steps after the
            // catch blocks can use them.
            MachineProfile removeMachineProfile = null;
            try
            {
                SmisProviderLog.DebugLog(this.Name, DLevel.INFORMATION, string.Format(Resources.TraceConfigureStorage, Resources.Start)); 

                // Each half gets the same ComputerSystemProfile as the source, so both
                // sub-operations still target the same machine.
                addMachineProfile = new MachineProfile();
                addMachineProfile.ComputerSystemProfile = machineProfile.ComputerSystemProfile;

                removeMachineProfile = new MachineProfile();
                removeMachineProfile.ComputerSystemProfile = machineProfile.ComputerSystemProfile;

                // Profiles keep their original relative order inside each half.
                foreach (StorageProfile sp in machineProfile.StorageProfiles)
                {
                    if (sp.Request.Equals(ProfileRequest.ALLOCATE))
                    {
                        // 割り当て
                        addMachineProfile.StorageProfiles.Add(sp);
                    }
                    else if (sp.Request.Equals(ProfileRequest.UNALLOCATE))
                    {
                        // 解放
                        removeMachineProfile.StorageProfiles.Add(sp);
                    }
                    else
                    {
                        // 割り当て・解放以外の要求はエラーとして扱う
                        SmisProviderLog.DebugLog(this.Name, DLevel.ERROR, string.Format(Resources.ErrorInvalidSettingDiskVolume,
                            sp.Name));
                        // An unknown request is logged and reported as a misconfiguration, but the
                        // loop goes on; that profile is simply left out of both halves.
                        NotifyMessage(EventHistoryLevel.MISCONFIG, string.Format(Resources.ErrorInvalidSettingDiskVolume,
                            sp.Name));
                    }
                }
            }
            catch (ThreadAbortException)
            {
                SmisProviderLog.DebugLog(this.Name, DLevel.INFORMATION, string.Format(Resources.TraceOperationCanceled,
                    this.Name));
                // Cancellation is reported as a completed operation with true passed, instead of
                // being turned into an error.
                OperationCompleted(true);
            }
            catch (Exception ex)
            {
                // Any other failure while splitting is converted by ParseException and thrown, so
                // neither sub-operation runs.
                throw ParseException(Name, ex);
            }
            // 割り当ての場合
            if (0 < addMachineProfile.StorageProfiles.Count)
            {
                // Allocation always runs before release, and a sub-operation is only built when
                // its half holds at least one profile.
                AddStorage addStorage = null;
                addStorage = new AddStorage(this.Manager, addMachineProfile);
                // 受け取った通知をCopyNotifiedEvents()でただ流しているだけです。
                addStorage.CopyNotifiedEvents(this);
                // Invoke's failure is read back from the Exception property afterwards, so the
                // check below is what propagates it; if allocation fails, release is never
                // started.
                addStorage.Invoke();
                if (null != addStorage.Exception)
                {
                    throw addStorage.Exception;
                }
                
            }
            // 解放の場合
            if (0 < removeMachineProfile.StorageProfiles.Count)
            {
                RemoveStorage removeStorage = null;
                removeStorage = new RemoveStorage(this.Manager, removeMachineProfile);
                // 受け取った通知をCopyNotifiedEvents()でただ流しているだけです。
                removeStorage.CopyNotifiedEvents(this);
                // Release follows the same pattern as allocation: notifications are forwarded to
                // this operation, and a stored exception is rethrown.
                removeStorage.Invoke();
                if (null != removeStorage.Exception)
                {
                    throw removeStorage.Exception;
                }
            }
            // The end trace is written only when neither sub-operation left an exception.
            SmisProviderLog.DebugLog(this.Name, DLevel.INFORMATION, string.Format(Resources.TraceConfigureStorage, Resources.End));
        }
    }

    /// <summary>存在するディスクボリューム情報を取得する操作を定義したクラスです。
    /// </summary>
    public class GetDiskVolume : SmisOperationBase, IGetDiskVolume
    {
        /// <summary>取得したディスクボリューム情報を格納します。
        /// </summary>
        private List<StorageProfile> diskVolumeList;

        /// <summary>
        /// Only the presence of the "IOPS" key is checked below; the value stored under it is never
        /// read.
        /// </summary>
        private Dictionary<string, object> optionList;


        /// <summary>ディスクアレイのModelクラスを格納します。
        /// </summary>
        private DiskArray diskArrayModel;

        /// <summary>ディスクアレイ情報
        /// </summary>
        public DiskArray DiskArrayModel
        {
            get { return this.diskArrayModel; }
        }



        /// <summary>取得したディスクボリューム情報を格納します。
        /// </summary>
        public List<StorageProfile> DiskVolumeInfo
        {
            get { return this.diskVolumeList; }
        }

        /// <summary>コンストラクタです。
        /// </summary>
        /// <param name="manager">管理ユーティリティのModelクラス</param>
        /// <param name="diskArray">ディスクアレイのModelクラス</param>
        public GetDiskVolume(Manager manager, DiskArray diskArray, Dictionary<string, object> options)
            : base(manager)
        {
            this.diskArrayModel = diskArray;
            // The list is created empty here, so DiskVolumeInfo is not null even when Worker fails
            // before adding anything.
            this.diskVolumeList = new List<StorageProfile>();
            this.optionList = options;
        }

        /// <summary>存在するディスクボリューム情報を取得します。
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SmisProviderLog.DebugLog(Name, DLevel.INFORMATION, string.Format(Resources.TraceGetDiskVolume, Resources.Start));

                // Every read and the manager update share this one transaction. It is committed
                // only at the end, or on the connection-failure path.
                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    ManagerDao man = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                    DiskArrayDao dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();
                    DiskVolumeDao daoDiskVolume = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
                    StoragePoolDao daoStoragePool = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.StoragePool>();
                    // Set before EnumerateWithTag, because the volumes returned are looked up by
                    // their "LUNName" extended parameter below.
                    daoDiskVolume.ExtendedParameterFlag = true;

                    // The array is re-read by Identifier. The stored record, not the passed model,
                    // supplies the namespace, the instance name and the manufacturer used below.
                    DiskArray array = dao.Read(diskArrayModel.Identifier);
                    if (null == array)
                    {
                        // 指定されたエレメント{0}が存在しません
                        SmisProviderLog.DebugLog(Name, DLevel.FATAL, Resources.ErrorNotExistDiskArray);
                        // A missing array aborts before any connection is made; the exception
                        // passes through ParseException in the outer catch.
                        throw new OperationException(Resources.ErrorNotExistDiskArray);
                    }

                    // Connection check.
                    WbemStorageClient client = null;
                    try
                    {
                        // The connection is first checked against the manager's own namespace, not
                        // the array's.
                        client = ConnectionCheck(Manager,
                            Manager.ExtendedParameters["Namespace"]);
                    }
                    catch (Exception)
                    {
                        // On a failed check, the manager record is still updated and committed
                        // before the original exception is rethrown to the outer handler.
                        man.Update(Manager);
                        trans.Commit();

                        throw;
                    }


                    // Update the connection destination to discover information.
                    man.Update(Manager);
                    // Once connected, the client is switched to the array's namespace, because
                    // discovery below must query the array rather than the manager.
                    client.CIMNameSpace = client.DefaultNameSpace =
                        array.ExtendedParameters["Namespace"];
                    client.Initialize(Path.Combine(Utility.GetConfDirectoryPath(), EnvironmentData.SmisClientConfFld));

                    // Getting storage resource information.
                    ComputerSystemObj sys = SMISObjectBase.GetInstance<ComputerSystemObj>(client,
                        array.ExtendedParameters["RawInstanceName"]);

                    Dictionary<string, DiskVolume> volumeList = new Dictionary<string, DiskVolume>();
                    // Keyed by the stored LUNName; if two records share a name, the later one
                    // overwrites the earlier.
                    foreach (DiskVolume volume in daoDiskVolume.EnumerateWithTag(array))
                    {
                        volumeList[volume.ExtendedParameters["LUNName"]] = volume;
                    }

                    // Only LUNs that also exist in the database are reported; volumes known only
                    // to the array are skipped.
                    foreach (StorageVolumeObj lun in sys.EnumerateStorageVolume())
                    {
                        if (volumeList.ContainsKey(lun.Name))
                        {
                            // Bytes are converted to whole MiB, truncating. For example, 2,097,152
                            // blocks × 512 bytes = 1,073,741,824 bytes, which gives 1024.
                            ulong size = (lun.ConsumableBlocks * lun.BlockSize) / (1024ul * 1024ul);


                            StorageProfile profile = new StorageProfile();
                            profile.Name = lun.ElementName;
                            // Convert.ToInt32 throws OverflowException when the MiB value exceeds
                            // int.MaxValue, and that lands in the general catch.
                            profile.Size = System.Convert.ToInt32(size);
                            // Stays zero for thick volumes and for thin volumes with no pool
                            // association.
                            profile.ConsumedSize = 0;

                            if (lun.ThinlyProvisioned)
                            {
                                // Only the first pool association is used; for example,
                                // SpaceConsumed of 524,288,000 bytes gives 500 MiB.
                                IEnumerable<AllocatedFromStoragePoolObj> dice = lun.EnumerateAllocatedFromStoragePool();
                                foreach (AllocatedFromStoragePoolObj pool in dice)
                                {
                                    profile.ConsumedSize = System.Convert.ToInt64(pool.SpaceConsumed / (1024ul * 1024ul));
                                    break;
                                }
                                profile.DiskType = DiskType.VIRTUAL_VOLUME;
                            }
                            else
                            {
                                profile.DiskType = DiskType.THICK_VOLUME;
                            }

                            // The following information is set.
                            profile.UniqueId = lun.OtherIdentifyingInfo.ToLower();
                            // The unique ID is lower-cased, so later comparisons with it do not
                            // depend on the array's letter case.
                            profile.Number = lun.DeviceID;

                            // The pool type comes from the stored pool record; if no record
                            // matches StoragePoolId, RAIDGROUP is assumed.
                            StoragePool poolModel = daoStoragePool.Read(volumeList[lun.Name].StoragePoolId);
                            profile.PoolType = poolModel == null ? StoragePoolType.RAIDGROUP : poolModel.Type;

                            // FORMAT_INFO is always the fixed value "-" for every volume reported
                            // here.
                            profile.ExtendedParameters.Add("FORMAT_INFO", "-");

                            // The tag comes from the stored volume, not from the array.
                            profile.Tag = volumeList[lun.Name].Tag;
                            this.diskVolumeList.Add(profile);
                        }
                    }
                    // Manufacturer
                    ManufacturerId manufacturerId = StorageUtility.GetManufacturer(array.Manufacturer);
                    // Acquiring IOPS data of ディスクボリューム
                    if ((null != optionList) && (optionList.ContainsKey("IOPS")))
                    {
                        //ONTAPはIOPS取得の対象外
                        if ((0 != ((int)array.UsesCapability & 0x0001)) && (ManufacturerId.HITACHI == manufacturerId))
                        {
                            // IOPS data is added only when requested, when the low bit of
                            // UsesCapability is set and when the manufacturer is HITACHI. The list
                            // is passed by ref, so the helper may replace it as well as fill it.
                            StorageUtility.SetIOPSVolumeData(trans, diskArrayModel, ref diskVolumeList, (lvl, msg, ex) =>
                                SmisProviderLog.DebugLog(Name, lvl, msg, ex));
                        }
                    }


                    //変更内容をコミット
                    trans.Commit();
                }

                // Reached only after the commit has succeeded.
                SmisProviderLog.DebugLog(Name, DLevel.INFORMATION, string.Format(Resources.TraceGetDiskVolume, Resources.End));
            }

            catch (ThreadAbortException)
            {
                SmisProviderLog.DebugLog(Name, DLevel.INFORMATION, string.Format(Resources.TraceOperationCanceled,
                    this.Name));
                // As in ConfigureStorage, cancellation completes the operation instead of raising
                // an error.
                OperationCompleted(true);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }

    }

    /// <summary>ストレージプール情報を取得する操作を定義したクラスです。
    /// </summary>
    public class GetStoragePool : SmisOperationBase, IGetStoragePool
    {

        /// <summary>
        /// As in GetDiskVolume, only the presence of the "IOPS" key matters.
        /// </summary>
        private Dictionary<string, object> optionList;

        /// <summary>取得したストレージプールを格納します。
        /// </summary>
        private Dictionary<StorageProfile, List<DiskVolume>> storagePoolList;

        /// <summary>ディスクアレイのModelクラスを格納します。
        /// </summary>
        private DiskArray diskArrayModel;

        /// <summary>ディスクアレイ情報
        /// </summary>
        public DiskArray DiskArrayModel
        {
            get { return this.diskArrayModel; }
        }


        /// <summary>取得したストレージプールを格納します。
        /// </summary>
        public Dictionary<StorageProfile, List<DiskVolume>> StoragePoolInfo
        {
            get { return this.storagePoolList; }
        }

        /// <summary>コンストラクタです。
        /// </summary>
        /// <param name="manager">管理ユーティリティのModelクラス</param>
        /// <param name="diskArray">ディスクアレイのModelクラス</param>
        public GetStoragePool(Manager manager, DiskArray diskArray, Dictionary<string, object> options)
            : base(manager)
        {
            this.diskArrayModel = diskArray;
            // Each key is one pool profile, mapped to the known volumes carved from that pool.
            this.storagePoolList = new Dictionary<StorageProfile, List<DiskVolume>>();
            this.optionList = options;
        }

        /// <summary>ストレージプール情報を取得します。
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SmisProviderLog.DebugLog(Name, DLevel.INFORMATION, string.Format(Resources.TraceGetStoragePool, Resources.Start));
                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    ManagerDao man = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                    DiskArrayDao dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();
                    DiskVolumeDao daoDiskVolume = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
                    StoragePoolDao daoStoragePool = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.StoragePool>();

                    // Needed because volumes are keyed by their "LUNName" extended parameter
                    // below.
                    daoDiskVolume.ExtendedParameterFlag = true;

                    // A missing record aborts before connecting, just as in GetDiskVolume.
                    DiskArray array = dao.Read(diskArrayModel.Identifier);
                    if (null == array)
                    {
                        // 指定されたエレメント{0}が存在しません
                        SmisProviderLog.DebugLog(Name, DLevel.FATAL, Resources.ErrorNotExistDiskArray);
                        throw new OperationException(Resources.ErrorNotExistDiskArray);
                    }

                    // Connection check.
                    WbemStorageClient client = null;
                    try
                    {
                        client = ConnectionCheck(Manager,
                            Manager.ExtendedParameters["Namespace"]);
                    }
                    catch (Exception)
                    {
                        // The manager is persisted even when the connection fails, and the
                        // original exception is then rethrown.
                        man.Update(Manager);
                        trans.Commit();

                        throw;
                    }
                    // Update the connection destination to discover information.
                    man.Update(Manager);

                    // Discovery must query the array's namespace, not the manager's namespace used
                    // for the check.
                    client.CIMNameSpace = client.DefaultNameSpace =
                    array.ExtendedParameters["Namespace"];
                    client.Initialize(Path.Combine(Utility.GetConfDirectoryPath(), EnvironmentData.SmisClientConfFld));
                                        

                    // Getting storage resource information.
                    ComputerSystemObj sys = SMISObjectBase.GetInstance<ComputerSystemObj>(client,
                        array.ExtendedParameters["RawInstanceName"]);

                    // Pool records are copied into a list once, because they are scanned again for
                    // every pool the array reports.
                    List<StoragePool> poolList = new List<StoragePool>(daoStoragePool.EnumerateWithTag(array));

                    Dictionary<string, DiskVolume> volumeList = new Dictionary<string, DiskVolume>();
                    // Duplicate LUN names keep the last record.
                    foreach (DiskVolume volume in daoDiskVolume.EnumerateWithTag(array))
                    {
                        volumeList[volume.ExtendedParameters["LUNName"]] = volume;
                    }

                    // Unlike volumes, every pool reported by the array is included, even without a
                    // matching stored record.
                    foreach (StoragePoolObj pool in sys.EnumerateStoragePool())
                    {
                        StorageProfile profile = new StorageProfile();
                        profile.PoolId = pool.PoolID;

                        profile.Name = pool.ElementName;

                        ulong size = 0;
                        ulong currentVCap = 0;
                        ulong logicalProvisionedMax = 0;
                        ulong logicalProvisionedCurret = 0;
                        // The helper fills all four capacity values from the pool object; they are
                        // copied into the profile unchanged.
                        SmisUtility.GetPoolCapacity(pool,
                            out size,
                            out currentVCap,
                            out logicalProvisionedMax,
                            out logicalProvisionedCurret);

                        // Size and usage go through Convert.ToInt32 and throw OverflowException
                        // above int.MaxValue; the two values after them use Int64.
                        profile.Size = System.Convert.ToInt32(size);

                        profile.Usage = System.Convert.ToInt32(currentVCap);

                        profile.PhysicalSize = System.Convert.ToInt64(logicalProvisionedMax);

                        profile.ConsumedSize = System.Convert.ToInt64(logicalProvisionedCurret);

                        // Any pool that SmisUtility does not classify as thin is reported as a
                        // RAID group.
                        profile.PoolType = SmisUtility.IsThinPool(pool) ? StoragePoolType.THIN_POOL : StoragePoolType.RAIDGROUP;

                        // The tag stays empty, and StoragePoolIdentifier stays unset, when no
                        // stored pool has the same PoolId.
                        profile.Tag = "";
                        foreach (StoragePool poolModel in poolList)
                        {
                            // The first stored pool with a matching PoolId wins, and the scan
                            // stops there.
                            if (profile.PoolId == poolModel.PoolId)
                            {
                                profile.Tag = poolModel.Tag;
                                profile.ExtendedParameters["StoragePoolIdentifier"] = poolModel.Identifier.ToString();
                                break;
                            }
                        }

                        // Every pool starts with an empty list, so pools without known volumes
                        // still appear in StoragePoolInfo.
                        this.storagePoolList.Add(profile, new List<DiskVolume>());

                        foreach (StorageVolumeObj lun in pool.EnumerateStorageVolume())
                        {
                            // Only LUNs present in the database are listed; a new DiskVolume
                            // carries just the name, device number and stored tag.
                            if (volumeList.ContainsKey(lun.Name))
                            {
                                DiskVolume volume = new DiskVolume();
                                volume.Name = lun.ElementName;
                                volume.Number = lun.DeviceID;
                                volume.Tag = volumeList[lun.Name].Tag;
                                this.storagePoolList[profile].Add(volume);
                            }
                        }
                    }
                    // Manufacturer
                    ManufacturerId manufacturerId = StorageUtility.GetManufacturer(diskArrayModel.Manufacturer);

                    // Acquiring IOPS data of ストレージプール
                    if ((null != optionList) && (optionList.ContainsKey("IOPS")))
                    {
                        //ONTAPはIOPS取得の対象外
                        if ((0 != ((int)diskArrayModel.UsesCapability & 0x0001)) && (ManufacturerId.HITACHI == manufacturerId))
                        {
                            // Unlike GetDiskVolume, the manufacturer and capability bit come from
                            // the model passed to the constructor, not the re-read record. The
                            // dictionary is passed by ref, so the helper may replace it.
                            StorageUtility.SetIOPSPoolData(trans, diskArrayModel, ref storagePoolList, ((lvl, msg, ex) =>
                                SmisProviderLog.DebugLog(Name, lvl, msg, ex)));
                        }
                    }


                    //変更内容をコミット
                    trans.Commit();
                }

                // Logged only after the transaction has committed.
                SmisProviderLog.DebugLog(Name, DLevel.INFORMATION, string.Format(Resources.TraceGetStoragePool, Resources.End));
            }

            catch (ThreadAbortException)
            {
                SmisProviderLog.DebugLog(Name, DLevel.INFORMATION, string.Format(Resources.TraceOperationCanceled,
                    this.Name));
                // Cancellation completes the operation and is not reported as an error.
                OperationCompleted(true);
            }
            catch (Exception ex)
            {
                // Every other failure, including a missing array or a connection error, is
                // converted by ParseException and thrown.
                throw ParseException(Name, ex);
            }
        }
    }
}
