using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Reflection;
using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
using DiskControllerDao = ZenvoNor.ConfigurationManagement.Dao.DiskController;
using DiskVolumeDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolume;

namespace ZenvoNor.Provider.Symmetrix
{
#if DUPLICATE_IAddStorage
    // duplicate of 036_ZenvoNorProvider/src/IAddStorage.cs
    /// <summary>
    /// ディスクアレイ構成に追加するOperationのインターフェースです。
    /// </summary>
    public interface IAddStorage : IOperation
    {
        /// <summary>
        /// マシンプロファイル
        /// </summary>
        MachineProfile MachineProfile { get; }
    }
#endif

    /// <summary>
    /// ディスクアレイ構成に追加するOperationクラスです。
    /// </summary>
    public class AddStorage : SymmetrixProviderBase, IAddStorage
    {
        #region Property
        /// <summary>
        /// マシンプロファイルを取得します。
        /// </summary>
        private MachineProfile machineProfile;
        public MachineProfile MachineProfile
        {
            get
            {
                return machineProfile;
            }
        }
        #endregion // Property

        #region Constractor
        /// <summary>
        /// コンストラクタです。
        /// Managerとマシンプロファイルを指定して、インスタンスを初期化します。
        /// </summary>
        public AddStorage(Manager manager, MachineProfile machineProfile )
            : base(manager, false)
        {
            this.machineProfile = machineProfile;
        }
        #endregion // Constractor

        #region SymmetrixProviderbase Member
        /// <summary>
        /// ストレージ構成登録のメインルーチンを実装します。
        /// </summary>
        protected override void Worker()
        {
            try
            {
                // Keys are every disk array of this manager. Values list the controller, HBA and
                // volume sets to mask on that array.
                Dictionary<Model.DiskArray, List<storageInfo>> diskArrayDict = new Dictionary<DiskArray, List<storageInfo>>();

                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceAddStorage, Resources.Start));
                try
                {
                    using (Transaction _tx = Cmdb.Default.GetTransaction())
                    {
                        DiskArrayDao diskArrayDao = _tx.GetDao<DiskArrayDao>();
                        DiskControllerDao diskControllerDao = _tx.GetDao<DiskControllerDao>();
                        DiskVolumeDao diskVolumeDao = _tx.GetDao<DiskVolumeDao>();
                        List<DiskArray> analyzeDiskArrayInfoList = new List<DiskArray>();
                        // CreateHbaInfo maps each HBA (Parts) to its requested volumes. It also
                        // fills analyzeDiskArrayInfoList, which drives the symmask loop below.
                        Dictionary<Parts, List<DiskVolume>> hbaInfoDictionary = CreateHbaInfo(Manager, machineProfile, ref analyzeDiskArrayInfoList, _tx);

                        IEnumerable<DiskArray> diskArrays = diskArrayDao.Enumerate(Manager);
                        foreach (DiskArray _diskArray in diskArrays)
                        {
                            // Every array gets an empty list up front, so the lookup by array key
                            // below always finds an entry.
                            diskArrayDict.Add(_diskArray, new List<storageInfo>());
                        }

                        foreach (Parts hbaInfo in hbaInfoDictionary.Keys)
                        {
                            IEnumerable<DiskController> analyzeDiskControllerList = diskControllerDao.Enumerate(hbaInfo);

                            foreach (DiskController analyzeDiskControllerInfo in analyzeDiskControllerList)
                            {
                                DiskArray analyzeDiskArrayInfo = diskArrayDao.Read(analyzeDiskControllerInfo);

                                // Controllers whose array is not in the database, or whose array
                                // Type is not Resources.Symmetrix, are skipped.
                                if (analyzeDiskArrayInfo == null || Resources.Symmetrix != analyzeDiskArrayInfo.Type)
                                {
                                    continue;
                                }
                                foreach (DiskArray diskArray in diskArrayDict.Keys)
                                {
                                    if (diskArray.ElementId.Equals(analyzeDiskArrayInfo.ElementId))
                                    {
                                        List<DiskVolume> diskId = new List<DiskVolume>();

                                        foreach (DiskVolume analyzeDiskVolumeInfo in hbaInfoDictionary[hbaInfo])
                                        {

                                            // Only volumes that live on the same array as this
                                            // controller are paired with it.
                                            if (diskArray.ElementId.Equals(diskArrayDao.Read(analyzeDiskVolumeInfo).ElementId))
                                            {
                                                diskId.Add(analyzeDiskVolumeInfo);
                                            }
                                        }
                                        // An empty pairing is skipped, so every stored storageInfo
                                        // holds at least one volume.
                                        if (0 == diskId.Count)
                                        {
                                            SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceNotConnectWithDiskController, analyzeDiskControllerInfo.Name));
                                            continue;
                                        }

                                        storageInfo controllerVolumePair = new storageInfo();
                                        controllerVolumePair.diskController = analyzeDiskControllerInfo;
                                        controllerVolumePair.parts = hbaInfo;
                                        controllerVolumePair.diskVolumeList = new List<DiskVolume>(diskId);
                                        diskArrayDict[diskArray].Add(controllerVolumePair);
                                        // A controller belongs to one array, so matching stops at
                                        // the first array with the same ElementId.
                                        break;
                                    }
                                }
                            }
                        }
                        foreach (DiskArray diskArray in analyzeDiskArrayInfoList)
                        {
                            // GetDiskArrayInfo is given the dictionary's own keys. A null result
                            // means the array is not under this manager and is skipped.
                            DiskArray diskArrayInfo = GetDiskArrayInfo(diskArray, new List<DiskArray>(diskArrayDict.Keys));
                            if (null == diskArrayInfo)
                                continue;

                            List<storageInfo> controllerVolumePair = new List<storageInfo>(diskArrayDict[diskArrayInfo]);
                            if (0 == controllerVolumePair.Count)
                            {
                                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceNotConnectWithDiskArray, diskArrayInfo.Name));
                                continue;
                            }
                            foreach (storageInfo tmpControllerVolumePair in controllerVolumePair)
                            {
                                string tmpVolume = null;
                                // Volume names are joined with commas and the trailing comma is
                                // removed. For example, volumes 0A1 and 0A2 give "0A1,0A2". The
                                // list is never empty here, so Remove always has a character to
                                // drop.
                                foreach (DiskVolume diskVolume in tmpControllerVolumePair.diskVolumeList)
                                {
                                    tmpVolume = tmpVolume + diskVolume.Name + ",";
                                }
                                tmpVolume = tmpVolume.Remove(tmpVolume.Length - 1);

                                string tmpWwpn = ToNoSeparator(tmpControllerVolumePair.parts.Address);
                                // One symmask call runs per controller and HBA pair. It takes the
                                // form "-sid <Number> -wwn <wwpn> add devs 0A1,0A2 -dir
                                // <STO_DIRNAME> -p <STO_PORTNUM> -noprompt". Both
                                // ExtendedParameters keys must exist on the controller.
                                string cmdargs = "-sid " + diskArrayInfo.Number + " -wwn " + tmpWwpn + " add devs " + tmpVolume + " -dir " + tmpControllerVolumePair.diskController.ExtendedParameters["STO_DIRNAME"] + " -p " + tmpControllerVolumePair.diskController.ExtendedParameters["STO_PORTNUM"] + " -noprompt";
                                ExecuteCmd("symmask.exe", cmdargs);
                                // Each successful symmask call marks the manager as OK.
                                SymmetrixProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.OK);

                                foreach (DiskVolume diskvolume in tmpControllerVolumePair.diskVolumeList)
                                {
                                    // The masking command runs regardless of database state. Only
                                    // volumes not yet related to the controller are connected in
                                    // the database, which avoids duplicate relations.
                                    if (false == IsDiskVolumeRelation(diskvolume, tmpControllerVolumePair.diskController, _tx))
                                    {
                                        diskVolumeDao.Connect(tmpControllerVolumePair.diskController, diskvolume, diskvolume.Number);
                                        SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceConnectedDiskVolume, diskvolume.Name, tmpControllerVolumePair.diskController.Name));
                                    }
                                    else
                                    {
                                        SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceAlreadyConnectedDiskVolume, diskvolume.Name, tmpControllerVolumePair.diskController.Name));
                                    }
                                }
                            }
                        }
                        // A refresh runs for every array of the manager, not only the ones
                        // changed. Each refresh waits 10 s first, so three arrays add 30 s.
                        foreach (DiskArray diskArray in diskArrayDict.Keys)
                        {
                            Thread.Sleep(10000);
                            string cmdargs = "-sid " + diskArray.Number + " refresh -noprompt";
                            ExecuteCmd("symmask.exe", cmdargs);
                        }
                        // Commit is reached only after every symmask and refresh call succeeds. An
                        // exception leaves the using block without it.
                        _tx.Commit();
                    }
                }
                catch (SymcliErrorException e)
                {
                    string strErrId = null;
                    // Error ids 19 and 1 are reported by number and id 0 by its message. Only
                    // these three set COMMUNICATION_ERROR.
                    if (19 == e.ErrId || 1 == e.ErrId)
                    {
                        SymmetrixProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.COMMUNICATION_ERROR);
                        strErrId = string.Format(Resources.ErrorID, e.ErrId);
                    }
                    else if (0 == e.ErrId)
                    {
                        SymmetrixProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.COMMUNICATION_ERROR);
                        strErrId = e.Message;
                    }
                    SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorSymcliOperationFailedTraceEnd, Resources.End, strErrId));
                    throw new OperationException(string.Format(Resources.ErrorSymcliOperationFailed, strErrId));
                }
                catch (SymcliRetryOverException)
                {
                    SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorSymcliOperationFailedTraceEnd, Resources.End, Resources.ErrorStorageCollectIsRetryOver));
                    throw new OperationException(string.Format(Resources.ErrorSymcliOperationFailed, Resources.ErrorStorageCollectIsRetryOver));
                }
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceAddStorage, Resources.End));
            }
            catch (Exception e)
            {
                throw this.ParseException(this.Name, e);
            }
        }
        #endregion // SymmetrixProviderbase Member
        #region private struct
        /// <summary>
        /// Pairs one disk controller and one HBA with the volumes to be masked between them.
        /// </summary>
        private struct storageInfo
        {
            public DiskController diskController;
            public Parts parts;
            public List<DiskVolume> diskVolumeList;
        }
        #endregion
    }
}
