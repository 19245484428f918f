/*
 * Connects the storage volumes listed in a machine profile to a physical machine by LUN masking on
 * WBEM-managed disk arrays. Worker first reads the CMDB in one transaction and groups each volume
 * and HBA into a MaskingData entry keyed by array and disk controller. For each entry it then
 * connects to the array's manager and finds the SMI-S services and the existing protocol
 * controller. It reconciles the volumes, initiators and platform type already on that controller,
 * creates or re-creates hardware IDs, and calls ExposePathsEx. Finally it writes the controller's
 * instance name and the volume connections back to the CMDB and commits. All of this runs under a
 * shared operation lock, and jobWait is passed as the callback that waits for asynchronous CIM
 * jobs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;
using ZenvoNor.Model;

using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
using DiskControllerDao = ZenvoNor.ConfigurationManagement.Dao.DiskController;
using DiskVolumeDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolume;
using DiskPartitionDao = ZenvoNor.ConfigurationManagement.Dao.DiskPartition;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using PartsDao = ZenvoNor.ConfigurationManagement.Dao.Parts;

namespace ZenvoNor.Provider.Smis
{

    /// <summary>
    /// 記憶装置接続操作クラス。
    /// </summary>
    public class AddStorage : SmisOperationBase, IAddStorage
    {
        /// <summary>
        /// マシンプロファイルを取得します。
        /// </summary>
        public MachineProfile MachineProfile
        {
            get { return machineProfile; }
        }

        /// <summary>
        /// Profile given at construction; its ComputerSystemProfile.ExtendedParameters["TargetID"]
        /// identifies the machine and its StorageProfiles drive the grouping in Worker.
        /// </summary>
        MachineProfile machineProfile = null;

        /// <summary>
        /// Manager currently connected to; kept in a field so Worker reconnects only when the
        /// manager identifier changes, and so jobWait can hand it to the status watcher.
        /// </summary>
        Manager targetManager = null;

        #region Constructor

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="manager">管理ソフトウェア</param>
        /// <param name="machineProfile">マシンプロファイル</param>
        public AddStorage(Manager manager, MachineProfile machineProfile)
            : base(manager, true)
        {
            this.machineProfile = machineProfile;
            // Uses the exposure timeout for the whole operation; jobWait later waits only for the
            // TimeLeft remaining under it.
            base.Timeout = EnvironmentData.ExposePathsTimeout;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// 物理マシンに対して定義された記憶装置情報を接続する処理を行います。
        /// </summary>
        protected override void Worker()
        {
            // A ThreadAbortException, including the one jobWait raises when its watcher is
            // aborted, reports the operation as completed and canceled; any other exception is
            // converted by ParseException and rethrown.
            try
            {
                SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format(Resources.TraceAddStorage, Resources.Start));

                // Every CMDB read and every array change below happens while holding
                // SmisProvider.OpeLockObj, so other operations taking the same lock cannot
                // interleave with this one.
                lock (SmisProvider.OpeLockObj)
                {
                    SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format(">>>> Get the lock, and began '{0}'.", Name));

                    #region Get Mask Data from CMDB

                    // Keyed "arrayIdentifier/controllerIdentifier", so two volumes on the same
                    // array reached through the same controller end up in one entry and are
                    // exposed in a single call.
                    Dictionary<string, MaskingData> maskingDataList = new Dictionary<string, MaskingData>();
                    // Single transaction for the whole operation; it is committed at the end, or
                    // early when the manager connection check fails so that the manager update
                    // still persists before the exception is rethrown.
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        ManagerDao mgrDao = tran.GetDao<ManagerDao>();
                        DiskArrayDao daDao = tran.GetDao<DiskArrayDao>();
                        DiskControllerDao dcDao = tran.GetDao<DiskControllerDao>();
                        DiskVolumeDao dvDao = tran.GetDao<DiskVolumeDao>();
                        DiskPartitionDao dpDao = tran.GetDao<DiskPartitionDao>();
                        MachineDao machineDao = tran.GetDao<MachineDao>();
                        PartsDao partsDao = tran.GetDao<PartsDao>();

                        // Set before the volume enumeration below, whose results are read through
                        // ExtendedParameters["LUNName"].
                        dvDao.ExtendedParameterFlag = true;

                        // TargetID is parsed as a GUID; a malformed value throws here and is
                        // turned into the operation's error by ParseException.
                        Machine targetMachine = machineDao.Read(new Guid(MachineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"]));
                        // HBAs of the target machine are loaded once and reused, both to match
                        // storage profiles by address and later to map hidden initiators back to
                        // their HBA.
                        List<Parts> hbaDBs = new List<Parts>(partsDao.Enumerate(targetMachine, PartsType.HBA));           

                        // Each profile is skipped with a log, not failed, when its array is
                        // missing or not WBEM-managed, its name is empty, its volume is missing or
                        // pending deletion, its HBA is missing or pending deletion, or the HBA has
                        // no controller.
                        foreach (StorageProfile storageProfile in machineProfile.StorageProfiles)
                        {
                            #region Disk Array Check

                            DiskArray array = daDao.Read(storageProfile.TargetGuid);
                            if (array == null)
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Critical, Resources.ErrorNotExistDiskArray);
                                continue;
                            }

                            Manager manager = null;
                            // Only the first manager returned for the array is used.
                            foreach (Manager mgr in mgrDao.Enumerate(array)) { manager = mgr; break; }
                            if
                            (
                                manager == null ||
                                manager.Type != ManagerType.WBEM
                            )
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format(Resources.TraceNotManagementArray, array.Name));
                                continue;
                            }

                            #endregion

                            #region Chheck Name Is Specified

                            // Name is the volume name looked up in the array below; without it no
                            // volume can be matched.
                            if (string.IsNullOrEmpty(storageProfile.Name))
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Trace, Resources.ErrorNameNotSpecified);
                                continue;
                            }

                            #endregion

                            #region Search Controller in CMDB

                            List<DiskVolume> volDBs = new List<DiskVolume>(dvDao.Enumerate(array));
                            // Exact, case-sensitive name match; the first volume with that name
                            // wins.
                            DiskVolume vol = volDBs.Find(v => v.Name == storageProfile.Name);

                            if (vol == null)
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Critical, string.Format(Resources.ErrorNotExistDiskVolume, storageProfile.Name));
                                continue;
                            }
                            
                            // DeletePending is a flag bit, so it is tested with a mask while other
                            // sub-status bits may also be set.
                            if ((vol.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending)
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format(Resources.TraceDeletePendingDiskVolume, vol.Name));
                                continue;
                            }

                            // HBA is matched by address ignoring case; parts with no address never
                            // match, so an HBA without an address cannot be selected.
                            Parts hba = hbaDBs.Find(parts => !string.IsNullOrEmpty(parts.Address) ? parts.Address.Equals(storageProfile.Address, StringComparison.CurrentCultureIgnoreCase) : false);

                            if (hba == null)
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Critical, string.Format(Resources.ErrorNotExistHBA, storageProfile.Address));
                                continue;
                            }

                            if ((hba.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending)
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format(Resources.TraceDeletePendingHba, hba.Address));
                                continue;
                            }


                            // Controllers reachable from the HBA, from the array and from the
                            // volume; the loop below keeps only controllers that the HBA and the
                            // array share by Identifier.
                            List<DiskController> hbaViaControllerDBs = new List<DiskController>(dcDao.Enumerate(hba));
                            List<DiskController> hbaViaArrayDBs = new List<DiskController>(dcDao.Enumerate(array));
                            List<DiskController> volViaControllerDBs = new List<DiskController>(dcDao.Enumerate(vol));


                            // An HBA with no controller at all cannot be masked, so the profile is
                            // dropped here.
                            if (hbaViaControllerDBs.Count == 0)
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Critical, string.Format(Resources.ErrorNotExistDiskController, hba.Address));
                                continue;
                            }

                            // A controller seen only from the HBA side, with no counterpart under
                            // this array, contributes nothing.
                            foreach (DiskController conViaParts in hbaViaControllerDBs)
                            {
                                DiskController controllerDBViaArray = hbaViaArrayDBs.Find(sg => sg.Identifier == conViaParts.Identifier);

                                if (controllerDBViaArray != null)
                                {
                                    string maskingDataKey = string.Format("{0}/{1}", array.Identifier, controllerDBViaArray.Identifier);
                                    MaskingData maskingData = null;

                                    // Reuses the entry when another profile already reached the
                                    // same array and controller.
                                    if (maskingDataList.ContainsKey(maskingDataKey))
                                    {
                                        maskingData = maskingDataList[maskingDataKey];
                                    }
                                    else
                                    {
                                        maskingData = maskingDataList[maskingDataKey] = new MaskingData();
                                    }

                                    // Manager, Array, Controller and PlatformType are overwritten
                                    // by each profile that reaches this entry, so the last
                                    // profile's DiskType is the one used for the whole entry.
                                    maskingData.Manager = manager;
                                    maskingData.Array = array;
                                    maskingData.Controller = controllerDBViaArray;
                                    // LUs are keyed by LUNName and Initiators by HBA address; a
                                    // repeat keeps the first object stored.
                                    if (!maskingData.LUs.ContainsKey(vol.ExtendedParameters["LUNName"])) { maskingData.LUs[vol.ExtendedParameters["LUNName"]] = vol; }
                                    if (!maskingData.Initiators.ContainsKey(hba.Address)) { maskingData.Initiators[hba.Address] = hba; }
                                    maskingData.PlatformType = storageProfile.DiskType;


                                    // A volume already linked to this controller in the CMDB stays
                                    // in LUs but is not added to RelationVolumeList, so no second
                                    // CMDB connection is recorded for it later.
                                    DiskController controllerDBVolViaController = volViaControllerDBs.Find(sg => sg.Identifier == controllerDBViaArray.Identifier);

                                    if (controllerDBVolViaController == null)
                                    {
                                        if (!maskingData.RelationVolumeList.ContainsKey(vol.ExtendedParameters["LUNName"])) { maskingData.RelationVolumeList[vol.ExtendedParameters["LUNName"]] = vol; }
                                    }
                                    else
                                    {
                                    SmisProviderLog.DebugLog(Name, DLevel.Debug, string.Format(Resources.TraceAlreadyConnectedDiskVolume, vol.Name, controllerDBViaArray.Name));
                                    }
                                }
                            }

                            #endregion
                        }

                        // Nothing to mask: returns without Commit, and the using block disposes
                        // the transaction.
                        if (maskingDataList.Count == 0)
                        {
                            SmisProviderLog.DebugLog(Name, DLevel.Debug, string.Format(Resources.ErrorNotExistDiskController, "MaskingDataCount=0"));
                            return;
                        }

                        #endregion

                        // One client is reused across entries while the manager stays the same;
                        // its namespace is switched per array below.
                        WbemStorageClient client = null;
                        foreach (var maskingDataKVPair in maskingDataList)
                        {
                            #region Connection / Update Manager

                            // Reconnects only when this entry's manager differs from the one
                            // connected last.
                            if (targetManager == null || targetManager.Identifier != maskingDataKVPair.Value.Manager.Identifier)
                            {
                                targetManager = maskingDataKVPair.Value.Manager;

                                try
                                {
                                    // On failure the manager is still updated and the transaction
                                    // committed before rethrowing, so whatever ConnectionCheck
                                    // recorded on the manager is kept.
                                    client = ConnectionCheck(targetManager, targetManager.ExtendedParameters["Namespace"]);
                                }
                                catch (Exception)
                                {
                                    mgrDao.Update(targetManager);
                                    tran.Commit();
                                    throw;
                                }
                                mgrDao.Update(targetManager);
                            }

                            #endregion

                            // Each array can live in its own CIM namespace, so both the current
                            // and default namespace are set from the array before any query.
                            client.CIMNameSpace = client.DefaultNameSpace = maskingDataKVPair.Value.Array.ExtendedParameters["Namespace"];
                            client.Initialize(System.IO.Path.Combine(Utility.GetConfDirectoryPath(), EnvironmentData.SmisClientConfFld));

                            // Array's ComputerSystem instance, addressed by the raw instance name
                            // stored in the CMDB.
                            ComputerSystemObj csObj = ComputerSystemObj.GetInstance(client, maskingDataKVPair.Value.Array.ExtendedParameters["RawInstanceName"]);

                            #region Log Target Device

                            SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format("//// [Target] ComputerSystem={0}", maskingDataKVPair.Value.Array.Name));
                            SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format("//// [Target] ProtocolController={0}", maskingDataKVPair.Value.Controller.Name));
                            SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format("//// [Target] LUNames={0}", string.Join(",", maskingDataKVPair.Value.LUs.Keys.Select(x => x).ToArray())));
                            SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format("//// [Target] InitiatorPortIDs={0}", string.Join(",", maskingDataKVPair.Value.Initiators.Keys.Select(x => x).ToArray())));
                            SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format("//// [Target] PlatformType={0}", maskingDataKVPair.Value.PlatformType));

                            #endregion

                            #region Get Controller Configuration Service

                            ControllerConfigurationServiceObj ctrlConfigSvc = null;
                            // First service only; when none exists the entry is skipped with a
                            // critical log and none of its volumes get a CMDB connection.
                            foreach (ControllerConfigurationServiceObj ccsObj in csObj.EnumerateControllerConfigurationService()) { ctrlConfigSvc = ccsObj; break; }

                            if (ctrlConfigSvc == null)
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Critical, string.Format(Resources.ErrorNotExistService, "Controller Configuration Service", csObj.Name));
                                continue;
                            }

                            #endregion

                            #region Get StorageHardwareID Management Service

                            StorageHardwareIDManagementServiceObj hardwareIDMgmtSvc = null;

                            foreach (StorageHardwareIDManagementServiceObj shidmsObj in csObj.EnumerateStorageHardwareIDManagementService()) { hardwareIDMgmtSvc = shidmsObj; break; }

                            if (hardwareIDMgmtSvc == null)
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Critical, string.Format(Resources.ErrorNotExistService, "StorageHardwareID Management Service", csObj.Name));
                                continue;
                            }

                            #endregion

                            #region Get StorageClientSettingData

                            StorageClientSettingDataObj scsdObj = null;
                            // DiskType.VMWare and DiskType.HyperV each map to one fixed
                            // ClientType; any other disk type leaves Unknown, and scsdObj stays
                            // null unless it is adopted from the array further down.
                            ClientType clientType = ClientType.Unknown;
                            switch (maskingDataKVPair.Value.PlatformType)
                            {
                                case DiskType.VMWare:
                                    clientType = ClientType.VMware_ESXi_Server_51;
                                    break;
                                case DiskType.HyperV:
                                    clientType = ClientType.Windows_Server_2012;
                                    break;
                            }
                            if (clientType != ClientType.Unknown)
                            {
                                scsdObj = csObj.GetStorageClientSettingData(clientType);
                            }

                            #endregion

                            #region Get ControllerConfigurationService/ProtocolController (Get ProtocolController instance from settings)

                            // First tries the controller by its stored RawInstanceName; a
                            // NOT_FOUND reply is logged and falls through to the name search
                            // below, while any other WBEM error propagates.
                            ProtocolControllerObj protocolControllerObjViaSetting = null;
                            try
                            {
                                protocolControllerObjViaSetting = ProtocolControllerObj.GetInstance(client, maskingDataKVPair.Value.Controller.ExtendedParameters["RawInstanceName"]);
                            }
                            catch (WBEMException ex)
                            {
                                if (ex.ERROR._ErrorCode != CIMStatusCode.CIM_ERR_NOT_FOUND)
                                {
                                    throw ex;
                                }
                                SmisProviderLog.DebugLog(Name, DLevel.Critical, string.Format(Resources.ErrorNotExistDiskController, maskingDataKVPair.Value.Controller.Name), ex);
                            }

                            #endregion

                            #region Get ControllerConfigurationService/ProtocolController (Get ProtocolController instance from ControllerConfigurationService)

                            // Fallback: finds the controller whose ElementName equals the CMDB
                            // controller name, and refreshes the stored instance name and element
                            // name so the next run can address it directly.
                            if (protocolControllerObjViaSetting == null)
                            {
                                foreach (ProtocolControllerObj pcObj in ctrlConfigSvc.EnumerateProtocolController())
                                {
                                    if (maskingDataKVPair.Value.Controller.Name == pcObj.ElementName)
                                    {
                                        protocolControllerObjViaSetting = pcObj;
                                        SmisProviderLog.DebugLog(Name, DLevel.Critical, string.Format(Resources.TraceUseFoundDiskController, maskingDataKVPair.Value.Controller.Name));
                                        maskingDataKVPair.Value.Controller.ExtendedParameters["RawInstanceName"] = pcObj.InstanceName.ToXml();
                                        maskingDataKVPair.Value.Controller.ExtendedParameters["RawControllerName"] = pcObj.ElementName;

                                        dcDao.Update(maskingDataKVPair.Value.Controller);
                                        break;
                                    }
                                }
                            }

                            #endregion

                            #region Initialize Local Parameters

                            // The two ViaMaksingData lists hold what still has to be exposed; the
                            // two ViaSpc lists record what the existing protocol controller
                            // already has.
                            List<string> lunamesViaMaksingData = new List<string>();
                            List<InitiatorData> initiatorsViaMaksingData = new List<InitiatorData>();
                            List<string> lunamesViaSpc = new List<string>();
                            List<string> initiatorsViaSpc = new List<string>();

                            // Set when the controller's current platform type is kept for the
                            // fixed-manufacturer case checked below.
                            bool flagChangePlatformType = false;

                            #endregion

                            if (protocolControllerObjViaSetting != null)
                            {
                                // Initiators already on the controller whose platform setting must
                                // change; they are hidden and then re-added with the new setting.
                                List<InitiatorData> initiatorDatasInTragetIni = new List<InitiatorData>();
                                foreach (StorageVolumeObj volObj in protocolControllerObjViaSetting.EnumerateStorageVolume())
                                {
                                    lunamesViaSpc.Add(volObj.Name);
                                }

                                // LU names already on the controller are skipped; for example, LUs
                                // {A,B} with A already mapped leaves only B to expose.
                                foreach (string volName in maskingDataKVPair.Value.LUs.Keys)
                                {
                                    if (lunamesViaSpc.Contains(volName))
                                    {
                                        SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format(Resources.TraceDuplicateConnectedDiskVolume, volName, maskingDataKVPair.Value.Controller.Name));
                                        continue;
                                    }
                                    lunamesViaMaksingData.Add(volName);
                                }

                                // Setting data of the first hardware ID that has one; treated as
                                // the controller's current platform type.
                                StorageClientSettingDataObj scsdObjForSpc = null;

                                bool flagClTypeMismatch = false;

                                foreach (StorageHardwareIDObj hardwareIDObj in protocolControllerObjViaSetting.EnumerateStorageHardwareID())
                                {
                                    // A WWN StorageID of 16 hex digits is rewritten into four
                                    // hyphenated groups, for example "0123456789abcdef" becomes
                                    // "0123-4567-89ab-cdef", so it compares with the CMDB HBA
                                    // address form.
                                    string formattedInitiator = (hardwareIDObj.IDType == (ushort)IDType.WWN) ? Regex.Replace(hardwareIDObj.StorageID, "([a-fA-F0-9]{4})([a-fA-F0-9]{4})([a-fA-F0-9]{4})([a-fA-F0-9]{4})", "${1}-${2}-${3}-${4}") : hardwareIDObj.StorageID;
                                    initiatorsViaSpc.Add(formattedInitiator);

                                    // A hardware ID needs a change when it has no setting data
                                    // while one is wanted, or when its setting data differs from
                                    // the wanted one; the latter also sets flagClTypeMismatch.
                                    List<StorageClientSettingDataObj> scsdObjs = new List<StorageClientSettingDataObj>(hardwareIDObj.EnumerateStorageClientSettingData(csObj));
                                    bool flagChangeCltypeForHardwareID = false;
                                    if (scsdObjs.Count == 0)
                                    {
                                        if (scsdObj != null)
                                        {
                                            flagChangeCltypeForHardwareID = true;
                                        }
                                        SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format("//// Platform ID is not set. [{0}]", formattedInitiator));
                                        
                                    }
                                    else
                                    {
                                        foreach (StorageClientSettingDataObj scsdObj_tmp in scsdObjs)
                                        {
                                            // Remembers the first setting data found across all
                                            // hardware IDs.
                                            if (scsdObjForSpc == null)
                                            {
                                                scsdObjForSpc = scsdObj_tmp;
                                            }

                                            // A platform-type is chenged
                                            if (scsdObj == null)
                                            {
                                                scsdObj = scsdObj_tmp; 
                                            }
                                            else if (scsdObj_tmp.ClientTypes != scsdObj.ClientTypes)
                                            {
                                                flagClTypeMismatch = flagChangeCltypeForHardwareID = true;
                                            }

                                            SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format("//// Platform ID is {0}. [{1}]", string.Join(",", scsdObj_tmp.ClientTypeList), formattedInitiator));
                                            // Only the first setting data of each hardware ID is
                                            // examined.
                                            break;
                                        }
                                    }

                                    if (flagChangeCltypeForHardwareID)
                                    {
                                        InitiatorData iData = new InitiatorData();
                                        // Records the raw StorageID with an empty second value;
                                        // the numeric IDType is converted to the enum through its
                                        // string form.
                                        iData.Initiator = new KeyValuePair<string, string>(hardwareIDObj.StorageID, "");
                                        iData.IDType = (IDType)Enum.Parse(typeof(IDType), hardwareIDObj.IDType.ToString());
                                        initiatorDatasInTragetIni.Add(iData);
                                    }
                                }

                                #region Platform-type is changed ?

                                // Base client-type setting data of the array, compared with the
                                // controller's current type.
                                StorageClientSettingDataObj scsdObj_base = csObj.GetStorageClientSettingData(ClientType.DellStoragePlatformType);

                                // Applies only when some initiators need a change and the
                                // controller currently carries the base type.
                                if (
                                        initiatorDatasInTragetIni.Count != 0 &&
                                        scsdObjForSpc != null && scsdObj_base != null &&
                                        scsdObjForSpc.ClientTypes == scsdObj_base.ClientTypes
                                    )
                                {
                                    // Manufacturer of the first physical package; it stays empty
                                    // when the array reports none, and then the comparison fails.
                                    string manufacturerOfStorage = "";
                                    foreach (PhysicalPackageObj packageObj in csObj.EnumeratePhysicalPackage())
                                    {
                                        manufacturerOfStorage = packageObj.Manufacturer;
                                        break;
                                    }

                                    // For the one fixed manufacturer string, the controller's
                                    // platform type is left as it is instead of changing the
                                    // initiators.
                                    if (manufacturerOfStorage.Equals("CALTETIX", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        flagChangePlatformType = true;
                                        SmisProviderLog.DebugLog(
                                            Name,
                                            DLevel.Trace,
                                            string.Format("//// Platform type of '{0}/{1}' is unchanged. [{2}][{3}]",
                                            maskingDataKVPair.Value.Array.Name,
                                            maskingDataKVPair.Value.Controller.Name,
                                            manufacturerOfStorage,
                                            string.Join(",", scsdObjForSpc.ClientTypeList)
                                        )
                                    );
                                    }
                                }

                                #endregion
                                
                                // && binds tighter than ||, so this holds when the machine is
                                // neither On nor Reset and the controller already has initiators,
                                // or when flagChangePlatformType is set; in both cases the
                                // controller's current platform type is kept.
                                if ((targetMachine.PowerStatus != PowerStatus.On && targetMachine.PowerStatus != PowerStatus.Reset) && initiatorsViaSpc.Count != 0|| flagChangePlatformType)
                                {
                                    if (initiatorDatasInTragetIni.Count != 0)
                                    {
                                        // Clearing the list means no initiator is hidden or
                                        // re-created for a platform change.
                                        initiatorDatasInTragetIni.Clear();

                                        if (scsdObjForSpc == null)
                                        {
                                            SmisProviderLog.DebugLog(Name, DLevel.Critical, string.Format(Resources.WarningChangePlatformID, "none", maskingDataKVPair.Value.Array.Name, maskingDataKVPair.Value.Controller.Name));
                                        }
                                        else
                                        {
                                            SmisProviderLog.DebugLog(Name, DLevel.Critical, string.Format(Resources.WarningChangePlatformID, string.Join(",", scsdObjForSpc.ClientTypeList), maskingDataKVPair.Value.Array.Name, maskingDataKVPair.Value.Controller.Name));
                                        }

                                        // An user was noticed when a platform-type doesn't turn out except the change of the platform-type by this processing
                                        if (flagClTypeMismatch && !flagChangePlatformType)
                                        {
                                            NotifyMessage(
                                                EventHistoryLevel.Warning,
                                                Resources.WarningChangePlatformID,
                                                string.Join(",", scsdObjForSpc.ClientTypeList),
                                                maskingDataKVPair.Value.Array.Name,
                                                maskingDataKVPair.Value.Controller.Name
                                            );
                                        }
                                    }
                                    // The controller's current setting data becomes the one used
                                    // for new hardware IDs; it is null when no hardware ID on the
                                    // controller has setting data.
                                    scsdObj = scsdObjForSpc;
                                }

                                // Search initiators in CMDB
                                foreach (Parts parts in maskingDataKVPair.Value.Initiators.Values)
                                {
                                    // Skips CMDB initiators already on the controller, comparing
                                    // against the hyphenated form ignoring case; the rest are
                                    // added for exposure.
                                    if (!initiatorsViaSpc.All(x => !x.Equals(parts.Address, StringComparison.CurrentCultureIgnoreCase)))
                                    {
                                        SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format(Resources.TraceDuplicateConnectedHardwareID, parts.Address, maskingDataKVPair.Value.Controller.Name));
                                        continue;
                                    }

                                    
                                    InitiatorData iData = new InitiatorData();
                                    // An address of four hyphen-separated groups of four hex
                                    // digits is a WWN and is sent without hyphens, for example
                                    // "0123-4567-89ab-cdef" becomes "0123456789abcdef"; its
                                    // ExpandedAddress is stripped the same way or left empty, and
                                    // any other address is sent unchanged as an IQN.
                                    if (Regex.IsMatch(parts.Address, @"^" + "(\\d|[a-f])" + "{4}-"
                                                     + "(\\d|[a-f])" + "{4}-"
                                                     + "(\\d|[a-f])" + "{4}-"
                                                     + "(\\d|[a-f])" + "{4}$", RegexOptions.IgnoreCase))
                                    {
                                        iData.Initiator = new KeyValuePair<string, string>(parts.Address.Replace("-", ""), string.IsNullOrEmpty(parts.ExpandedAddress) ? "" : parts.ExpandedAddress.Replace("-", ""));
                                        iData.IDType = IDType.WWN;
                                    }
                                    else
                                    {
                                        iData.Initiator = new KeyValuePair<string, string>(parts.Address, "");
                                        iData.IDType = IDType.IQN;
                                    }
                                    initiatorsViaMaksingData.Add(iData);
                                }

                                SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format("//// [Real] ProtocolController={0}", protocolControllerObjViaSetting.ElementName));
                                SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format("//// [Real] LUNames={0}", string.Join(",", lunamesViaSpc)));
                                SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format("//// [Real] InitiatorPortIDs={0}", string.Join(",", initiatorsViaSpc)));

                                #region HidePaths

                                if (initiatorDatasInTragetIni.Count != 0)
                                {
                                    // Hides the marked initiators, with no LU names, from the
                                    // existing controller so they can be registered again with the
                                    // new setting data below.
                                    CIM hidePathsResponse = ctrlConfigSvc.HidePaths(new List<string>(), new List<string>(initiatorDatasInTragetIni.Select(x => x.Initiator.Key).ToArray()), protocolControllerObjViaSetting.InstanceName);

                                    // Get SPC instance from HidePaths() response.
                                    if (hidePathsResponse._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString() == SMISObjectBase.CIM_RETURN_JOBSTART)
                                    {
                                        jobWait(client, hidePathsResponse);
                                        protocolControllerObjViaSetting = null;
                                        foreach (ProtocolControllerObj pcObj in JobObj.EnumerateProtocolController(client, SmisUtility.GetOutParam(hidePathsResponse, "Job"))) { protocolControllerObjViaSetting = pcObj; break; }
                                    }
                                    else
                                    {
                                        protocolControllerObjViaSetting = ProtocolControllerObj.GetInstance(client, SmisUtility.GetOutParam(hidePathsResponse, "ProtocolControllers"));
                                    }


                                    // No controller after hiding is treated as a deleted
                                    // controller: the stored names are cleared, and the LU names
                                    // that were on it are put first in the expose list so
                                    // ExposePathsEx rebuilds it with every volume.
                                    if (protocolControllerObjViaSetting == null)
                                    {
                                        SmisProviderLog.DebugLog(Name, DLevel.Debug, string.Format("May have been deleted SPC. [{0}]", maskingDataKVPair.Value.Controller.Name));

                                        maskingDataKVPair.Value.Controller.ExtendedParameters["RawInstanceName"] = "";
                                        maskingDataKVPair.Value.Controller.ExtendedParameters["RawControllerName"] = "";

                                        dcDao.Update(maskingDataKVPair.Value.Controller);

                                        lunamesViaMaksingData.InsertRange(0, lunamesViaSpc);      // Add 
                                    }

                                    foreach (InitiatorData iData in initiatorDatasInTragetIni)
                                    {
                                        // Maps each hidden initiator back to its HBA by comparing
                                        // the hyphen-free WWN form of the HBA address, ignoring
                                        // case.
                                        Parts hba = hbaDBs.Find(parts =>
                                            {
                                                if (string.IsNullOrEmpty(parts.Address))
                                                {
                                                    return false;
                                                }
                                                string hbaAddress = parts.Address;
                                                if (Regex.IsMatch(parts.Address, @"^" + "(\\d|[a-f])" + "{4}-"
                                                     + "(\\d|[a-f])" + "{4}-"
                                                     + "(\\d|[a-f])" + "{4}-"
                                                     + "(\\d|[a-f])" + "{4}$", RegexOptions.IgnoreCase))
                                                {
                                                    hbaAddress = parts.Address.Replace("-", "");
                                                }
                                                return hbaAddress.Equals(iData.Initiator.Key, StringComparison.CurrentCultureIgnoreCase);
                                            });

                                        if (hba == null)
                                        {
                                            // An initiator with no matching HBA is still re-added,
                                            // keeping its empty expanded address.
                                            SmisProviderLog.DebugLog(Name, DLevel.Critical, string.Format(Resources.ErrorNotExistHBA, iData.Initiator.Key));
                                            initiatorsViaMaksingData.Add(iData);
                                            continue;
                                        }

                                        if (iData.IDType == IDType.WWN)
                                        {
                                            // A WWN initiator picks up the HBA's expanded address
                                            // without hyphens, or an empty string when the HBA has
                                            // none.
                                            iData.Initiator = new KeyValuePair<string, string>(iData.Initiator.Key, string.IsNullOrEmpty(hba.ExpandedAddress) ? "" : hba.ExpandedAddress.Replace("-", ""));
                                        }
                                        initiatorsViaMaksingData.Add(iData);
                                    }
                                }

                                #endregion
                            }
                            else
                            {
                                // No existing controller: every LU name and every CMDB initiator
                                // of the entry is exposed.
                                lunamesViaMaksingData.AddRange(maskingDataKVPair.Value.LUs.Keys);

                                foreach (Parts parts in maskingDataKVPair.Value.Initiators.Values)
                                {
                                    InitiatorData iData = new InitiatorData();
                                    if (Regex.IsMatch(parts.Address, @"^" + "(\\d|[a-f])" + "{4}-"
                                                     + "(\\d|[a-f])" + "{4}-"
                                                     + "(\\d|[a-f])" + "{4}-"
                                                     + "(\\d|[a-f])" + "{4}$", RegexOptions.IgnoreCase))
                                    {
                                        iData.Initiator = new KeyValuePair<string, string>(parts.Address.Replace("-", ""), string.IsNullOrEmpty(parts.ExpandedAddress) ? "" : parts.ExpandedAddress.Replace("-", ""));
                                        iData.IDType = IDType.WWN;
                                    }
                                    else
                                    {
                                        iData.Initiator = new KeyValuePair<string, string>(parts.Address, "");
                                        iData.IDType = IDType.IQN;
                                    }
                                    initiatorsViaMaksingData.Add(iData);
                                }
                            }

                            #region If the job is abnormal termination

                            // Nothing to expose means everything is already on the controller, so
                            // the CMDB connections in RelationVolumeList are recorded and the
                            // entry ends.
                            if (lunamesViaMaksingData.Count == 0 && initiatorsViaMaksingData.Count == 0)
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Debug, string.Format("Skip masking: {0}", maskingDataKVPair.Value.Controller.Name));
                                // Signify success
                                foreach (DiskVolume vol in maskingDataKVPair.Value.RelationVolumeList.Values)
                                {
                                    dvDao.Connect(maskingDataKVPair.Value.Controller, vol, -1);
                                    SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format(Resources.TraceConnectedDiskVolume, vol.Name, maskingDataKVPair.Value.Controller.Name));
                                }
                                continue;
                            }

                            #endregion


                            #region Create StorageHardwareID

                            // Each initiator is looked up by key, ignoring case, among the
                            // hardware IDs of the management service; a missing one is created
                            // with scsdObj.
                            List<StorageHardwareIDObj> hardwareIDObjsInSpc = new List<StorageHardwareIDObj>(hardwareIDMgmtSvc.EnumerateStorageHardwareID());
                            foreach (InitiatorData iData in initiatorsViaMaksingData)
                            {
                                StorageHardwareIDObj hardwareIDObjInSpc = hardwareIDObjsInSpc.Find(hardwareID => hardwareID.StorageID.Equals(iData.Initiator.Key, StringComparison.CurrentCultureIgnoreCase));

                                if (hardwareIDObjInSpc == null)
                                {
                                    SmisProviderLog.DebugLog(Name, DLevel.Debug, string.Format("Create StorageHardwareID. [{0}]", iData.Initiator.Key));
                                    hardwareIDMgmtSvc.CreateStorageHardwareID(iData.Initiator, iData.IDType, scsdObj);
                                }
                                else
                                {
                                    List<StorageClientSettingDataObj> scsdObjsViaHardwareID = new List<StorageClientSettingDataObj>(hardwareIDObjInSpc.EnumerateStorageClientSettingData(csObj));

                                    bool flagChengeCltype = false;

                                    // An existing hardware ID is re-created by deleting and then
                                    // creating it when it has no setting data while one is wanted,
                                    // when none is wanted but it has one, or when its first
                                    // setting data differs from scsdObj.
                                    if (scsdObjsViaHardwareID.Count == 0)
                                    {
                                        if (scsdObj != null)
                                        {
                                            flagChengeCltype = true;
                                        }
                                        SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format("//// Platform ID is not set. [{0}]", hardwareIDObjInSpc.StorageID));

                                    }
                                    else if (scsdObj == null)
                                    {
                                        flagChengeCltype = true;

                                    }
                                    else
                                    {
                                        foreach (StorageClientSettingDataObj scsdObj_tmp in scsdObjsViaHardwareID)
                                        {                                                                              
                                            if (scsdObj_tmp.ClientTypes != scsdObj.ClientTypes)
                                            {
                                                flagChengeCltype = true;
                                            }
                                            SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format("//// Platform ID is {0}. [{1}]", string.Join(",", scsdObj_tmp.ClientTypeList), hardwareIDObjInSpc.StorageID));
                                            break;
                                        }
                                    }
                                    if (flagChengeCltype)
                                    {
                                        SmisProviderLog.DebugLog(Name, DLevel.Debug, string.Format("Re-create StorageHardwareID. [{0}]", iData.Initiator.Key));
                                        hardwareIDMgmtSvc.DeleteStorageHardwareID(hardwareIDObjInSpc);
                                        hardwareIDMgmtSvc.CreateStorageHardwareID(iData.Initiator, iData.IDType, scsdObj);
                                    }
                                }
                            }

                            #endregion

                            // Same condition as the check above; in those cases, where the
                            // controller's platform type was kept, null setting data is passed to
                            // ExposePathsEx.
                            if ((targetMachine.PowerStatus != PowerStatus.On && targetMachine.PowerStatus != PowerStatus.Reset) && initiatorsViaSpc.Count != 0 || flagChangePlatformType)
                            {
                                scsdObj = null;
                            }

                            #region Expose Path

                            // Exposes the LU names to the initiators, given as key to expanded
                            // address, on the existing controller, or with a null controller when
                            // none was found or it disappeared; jobWait handles any asynchronous
                            // job.
                            CIM exposePathsResponse = ctrlConfigSvc.ExposePathsEx(
                                maskingDataKVPair.Value.Controller.Name,
                                lunamesViaMaksingData,
                                initiatorsViaMaksingData.Select(x => x.Initiator).ToDictionary(pair => pair.Key, pair => pair.Value),
                                protocolControllerObjViaSetting,
                                scsdObj,
                                jobWait);

                            // Controller taken from the job when one was started, otherwise from
                            // the ProtocolControllers output parameter.
                            ProtocolControllerObj newProtocolControllerObj = null;

                            // Get SPC instance from ExposePathsEx() response.
                            if (exposePathsResponse._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString() == SMISObjectBase.CIM_RETURN_JOBSTART)
                            {
                                foreach (ProtocolControllerObj pcObj in JobObj.EnumerateProtocolController(client, SmisUtility.GetOutParam(exposePathsResponse, "Job"))) { newProtocolControllerObj = pcObj; break; }
                            } 
                            else
                            {
                                newProtocolControllerObj = ProtocolControllerObj.GetInstance(client, SmisUtility.GetOutParam(exposePathsResponse, "ProtocolControllers"));
                            }


                            // Writes the controller's instance name and element name back to the
                            // CMDB so the next run can address it through RawInstanceName.
                            if (newProtocolControllerObj != null)
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Debug, string.Format("Update Controller [Name={0}, RawControllerName={1}]", maskingDataKVPair.Value.Controller.Name, newProtocolControllerObj.ElementName));
                                maskingDataKVPair.Value.Controller.ExtendedParameters["RawInstanceName"] = newProtocolControllerObj.InstanceName.ToXml();
                                maskingDataKVPair.Value.Controller.ExtendedParameters["RawControllerName"] = newProtocolControllerObj.ElementName;

                                dcDao.Update(maskingDataKVPair.Value.Controller);
                            }

                            // Only volumes not yet linked in the CMDB are connected to the
                            // controller, after the exposure has succeeded.
                            foreach (DiskVolume vol in maskingDataKVPair.Value.RelationVolumeList.Values)
                            {
                                dvDao.Connect(maskingDataKVPair.Value.Controller, vol, -1);
                                SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format(Resources.TraceConnectedDiskVolume, vol.Name, maskingDataKVPair.Value.Controller.Name));
                            }
                            #endregion
                        }

                        // Only commit on the normal path, reached after every entry is processed;
                        // entries skipped with continue still leave their CMDB updates from
                        // earlier entries in this transaction.
                        tran.Commit();
                    }
                }
                SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format(Resources.TraceAddStorage, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                SmisProviderLog.DebugLog(Name, DLevel.Trace, string.Format(Resources.TraceOperationCanceled, Name));
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }

        /// <summary>
        /// Blocks until the CIM job in response reaches Completed within the operation's remaining
        /// time, using the manager currently connected in targetManager.
        /// </summary>
        void jobWait(WbemStorageClient client, CIM response)
        {
            InvokeStatusWatcher watcher = new InvokeStatusWatcher(targetManager, client, response, JobState.Completed, TimeLeft);

            OperationWait(watcher);

            // An aborted wait aborts the current thread; the resulting ThreadAbortException
            // reaches Worker's handler, which reports the operation as canceled.
            if (watcher.Aborted)
            {
                System.Threading.Thread.CurrentThread.Abort();
            }

            // A timeout gets its own critical log; every failure is logged with its exception and
            // rethrown to the caller of ExposePathsEx or HidePaths.
            if (watcher.Exception != null)
            {
                if (watcher.Exception is TimeoutException)
                {
                    SmisProviderLog.DebugLog(Name, DLevel.Critical, Resources.ErrorConfirmTimeout);
                }
                SmisProviderLog.DebugLog(Name, DLevel.Info, watcher.Exception);
                throw watcher.Exception;
            }
        }

        #endregion
    }
}
