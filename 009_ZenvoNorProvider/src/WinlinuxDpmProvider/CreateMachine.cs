/*
 * Registers one machine with a DPM server and then marks it as managed in the CMDB. Worker first
 * reads the machine and its server definition in a read-only transaction, and finds a group path
 * for virtual machines. It then asks IsRegisteredMachine whether DPM already knows the machine by
 * UUID and MAC. If not, it builds a single DpmComputerData record and calls CreateComputer while
 * holding the update privilege; IsSkip decides which error codes still count as success. Only
 * after that does a second transaction set WINLINUX_MANAGED, connect the machine to the manager if
 * needed, and commit. DpmSvInfo is a field shared by the registration checks, and serverDefinition
 * is set in Worker before it is read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Encoding = System.Text.Encoding;
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// Winlinuxサーバの登録操作のクラスです。
    /// </summary>
    internal class CreateMachine : OperationBase, ICreateMachine
    {
        /// <summary>
        /// Batch size for the GetTgtData lookups in IsRegisteredMacAddress: each call sends at most
        /// this many MAC entries.
        /// </summary>
        private const int MaxCount = 64;
        /// <summary>
        /// Limit in Shift_JIS bytes for the machine name sent as ComputerName; longer names are cut
        /// to their first 63 bytes.
        /// </summary>
        private const int MaxMachineNameLength = 63;
        /// <summary>
        /// Group path used whenever no subtree path was found, which includes every machine that is
        /// not virtual.
        /// </summary>
        private const string DefaultPath = "SystemProvisioning";

        /// <summary>
        /// Read from the CMDB in Worker and used only when isAlreadyPower is true, to replace the
        /// computer name with HostName.
        /// </summary>
        private ServerDefinition serverDefinition;
        private Machine TgtMachine;
        /// <summary>
        /// When true, a non-empty HostName from the server definition overrides the machine name as
        /// the DPM computer name.
        /// </summary>
        private bool isAlreadyPower = true;

        /// <summary>
        /// Passed to GetDpmSvInfo by both registration checks, which then scan its TgtList.
        /// </summary>
        DpmDpmSvInfo DpmSvInfo = new DpmDpmSvInfo();

        /// <summary>
        /// Only stores the machine and the power flag; no CMDB or DPM access happens until Worker
        /// runs.
        /// </summary>
        public CreateMachine(Manager manager, Machine machine, bool isAlreadyPower)
            : base(manager, false)
        {
            TgtMachine = machine;
            this.isAlreadyPower = isAlreadyPower;
        }

        /// <summary>
        /// Exceptions are logged and rethrown. The CMDB is changed only after CreateComputer
        /// succeeded, was skipped, or the machine was found already registered.
        /// </summary>
        protected override void Worker()
        {
            string thisMethod = Utility.GetClassName();

            try
            {
                DpmProviderLog.Begin(thisMethod);
                DpmProviderLog.Manager(thisMethod, Manager);

                // サブツリーのパスを取得する
                String subTreePath = null;
                // This transaction is never committed: it only refreshes TgtMachine and reads the
                // server definition and group path before any DPM call.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    var machineDao = transaction.GetDao<Dao.Machine>();
                    machineDao.Reload(TgtMachine);
                    var serverDefinitionDao = transaction.GetDao<Dao.ServerDefinition>();
                    serverDefinition = serverDefinitionDao.Read(TgtMachine);
                    var serverGroupDao = transaction.GetDao<Dao.ServerGroup>();
                    // サブツリーにだけ含まれる要素(マシンタイプ)は
                    // プロビジョニングサーバの更新権限では取得できない場合がある。
                    if ((TgtMachine.Type &
                        MachineType.VIRTUAL_MACHINE) == MachineType.VIRTUAL_MACHINE)
                    {
                        // Only virtual machines get a subtree path here; for all others
                        // subTreePath stays null and DefaultPath is used later.
                        subTreePath = serverGroupDao.GetFullPath(TgtMachine, true);
                    }
                }

                // TargetOperation supplies the MAC address, management IP and password used in the
                // DPM calls below.
                TargetOperation target = new TargetOperation(Manager, TgtMachine);

                {
                    // MACアドレスの有無
                    bool isMacNull = string.IsNullOrEmpty(target.MacAddress);
                    // A machine DPM already knows skips CreateComputer, but the CMDB update below
                    // still runs. IsRegisteredMachine throws OperationException if the DPM server
                    // info cannot be read.
                    if (IsRegisteredMachine(target.MacAddress))
                    {
                        //CreateMachine登録済みの場合の取扱い
                        NotifyMessage(EventHistoryLevel.Information,
                            Resources.PVM_DPM_SKIP_CREATE_MACHINE_TO_DPM, Utility.GetServerName(Machine.Name),
                            Utility.GetManagerName(Manager), "");
                        DpmProviderLog.Trace(thisMethod, "skip create machine to dpm.");
                    }
                    else
                    {
                        // CreateComputer takes an array, here with one element; its ErrCode and
                        // ErrMsg are read back after a failure.
                        DpmComputerData[] computerData = new DpmComputerData[1];
                        computerData[0] = new DpmComputerData();

                        computerData[0].MacAddress = target.MacAddress;
                        // With an empty MAC the record is still sent, only flagged as having no
                        // valid MAC.
                        computerData[0].MacValid = !isMacNull;
                        // The raw MachineType flag value is passed through as an unsigned number.
                        computerData[0].VMtype = (uint)TgtMachine.Type;
                        // Empty for physical machines; for virtual machines, the VM server
                        // version, possibly shortened to major.minor.
                        computerData[0].VMversion = ConvertVmVersion(TgtMachine);

                        DpmProviderLog.Trace(thisMethod, string.Format("isAlreadyPower is {0}", isAlreadyPower));
                        // Length is measured in Shift_JIS bytes, so each double-byte character
                        // counts as two.
                        Encoding sysEncode = Encoding.GetEncoding("Shift_JIS");
                        if (isAlreadyPower)
                        {
                            // Example: a name of 40 double-byte characters is 80 bytes, so only
                            // its first 63 bytes are decoded back into ComputerName.
                            if (sysEncode.GetByteCount(TgtMachine.Name) > MaxMachineNameLength)
                            {
                                byte[] tmpbuf = sysEncode.GetBytes(TgtMachine.Name);
                                computerData[0].ComputerName = sysEncode.GetString(tmpbuf, 0, MaxMachineNameLength);
                            }
                            else
                            {
                                computerData[0].ComputerName = TgtMachine.Name;
                            }

                            // ServerDefinition HostName exist
                            if (serverDefinition != null && !string.IsNullOrEmpty(serverDefinition.HostName))
                            {
                                // HostName replaces the possibly truncated machine name and is not
                                // itself shortened.
                                computerData[0].ComputerName = serverDefinition.HostName;
                                DpmProviderLog.Trace(thisMethod, "ServerDefinition HostName:" + computerData[0].ComputerName);
                            }
                        }
                        else
                        {
                            // isAlreadyPower is false
                            if (sysEncode.GetByteCount(TgtMachine.Name) > MaxMachineNameLength)
                            {
                                // Same truncation as in the other branch; here the server
                                // definition HostName is never used.
                                byte[] tmpbuf = sysEncode.GetBytes(TgtMachine.Name);
                                computerData[0].ComputerName = sysEncode.GetString(tmpbuf, 0, MaxMachineNameLength);
                            }
                            else
                            {
                                computerData[0].ComputerName = TgtMachine.Name;
                            }
                        }

                        // TgtKey is the UUID string, the same form IsRegisteredMachine compares
                        // against DPM's TgtList entries.
                        computerData[0].TgtKey = TgtMachine.Uuid.ToString();
                        computerData[0].GroupKind = 2u;
                        // サブツリーにだけ含まれるマシン、MacAddressがnullのマシンは、/デフォルト/SystemProvisioning に登録されてしまうので
                        // サブツリーのパスを指定する
                        if (string.IsNullOrEmpty(subTreePath))
                        {
                            // Non-virtual machines, and virtual machines whose full path came back
                            // empty, are placed under DefaultPath.
                            subTreePath = DefaultPath;
                        }
                        computerData[0].GroupPath = subTreePath;

                        // The update privilege covers only the CreateComputer call and is disposed
                        // in finally, even when an exception is thrown.
                        GetUpdatePrivilege privilege = new GetUpdatePrivilege(Manager);
                        try
                        {
                            DpmProviderLog.Information(thisMethod, "Create computer name: " + computerData[0].ComputerName);
                            var dpmApi = new WinlinuxDpmApi();
                            // On failure, ErrCode decides the outcome. If IsSkip is false, the
                            // method logs and throws, and the CMDB is left unchanged. If IsSkip is
                            // true, it notifies and continues to the CMDB update.
                            if (!dpmApi.CreateComputer(target.MgnIP, target.Passwd, computerData))
                            {
                                if (!IsSkip(computerData[0].ErrCode, target.MacAddress))
                                {
                                    DpmProviderLog.Error(thisMethod,
                                        "ERROR CreateComputer:" + target.MacAddress + " " + computerData[0].ErrMsg + "(" + computerData[0].ErrCode + ")");
                                    throw new OperationException(string.Format(
                                        Resources.PVM_DPM_MACHINE_ADD_ERR,
                                        Utility.GetServerName(TgtMachine.Name), computerData[0].ErrMsg));
                                }
                                // Unlike the already-registered path above, this skip notice
                                // carries the DPM error code.
                                NotifyMessage(EventHistoryLevel.Information,
                                    Resources.PVM_DPM_SKIP_CREATE_MACHINE_TO_DPM, Utility.GetServerName(Machine.Name),
                                    Utility.GetManagerName(Manager), computerData[0].ErrCode);

                                DpmProviderLog.Trace(thisMethod, string.Format("skip create machine to dpm.[{0}({1})]",
                                    computerData[0].ErrMsg, computerData[0].ErrCode));
                            }
                        }
                        finally
                        {
                            if (privilege != null)
                            {
                                privilege.Dispose();
                            }
                        }
                    }

                    {
                        // The CMDB changes run in their own transaction; Commit is its last step,
                        // so an exception before it prevents the commit.
                        Transaction t = Cmdb.Default.GetTransaction();
                        {
                            using (t)
                            {
                                // 管理対象として登録済みにする
                                Machine.Type |= MachineType.WINLINUX_MANAGED;
                                Utility.UpdateSubStatusWhenFound(t, Machine);

                                Dao.Machine m = t.GetDao<Dao.Machine>();

                                // Manager is same host or not.
                                bool isConnectMvpManager = false;

                                Dao.Manager managerDao = t.GetDao<Dao.Manager>();

                                // Dpmサーバとマシンを接続
                                DpmProviderLog.Trace(thisMethod, string.Format("Connect manager.({0})({1})",
                                    Manager.Identifier, Utility.GetManagerName(Manager)));
                                // Scans the managers already linked to this machine; an Identifier
                                // match means no second Connect call is made.
                                foreach (Manager mvp in managerDao.Enumerate(Machine))
                                {
                                    DpmProviderLog.Trace(thisMethod, string.Format("Already connect manager.({0})({1})",
                                        mvp.Identifier, mvp.HostName));
                                    if (mvp.Identifier == Manager.Identifier)
                                    {
                                        //同じサーバの場合
                                        isConnectMvpManager = true;
                                        DpmProviderLog.Trace(thisMethod, string.Format("Already connect.({0})({1})",
                                            Utility.GetManagerName(Manager), Utility.GetServerName(Machine)));
                                        break;
                                    }
                                }

                                if (isConnectMvpManager == false)
                                {
                                    // Links the machine to this manager under the machine's own
                                    // name.
                                    m.Connect(Manager, Machine, Machine.Name);
                                }

                                m.Update(Machine);

                                // 変更をコミットする
                                t.Commit();
                            }
                        }
                    }

                    // The warning comes after the commit, so a machine without a MAC is still
                    // registered and marked managed.
                    if (isMacNull)
                    {
                        NotifyMessage(EventHistoryLevel.Warning1,
                            Resources.PVM_DPM_MACHINE_REG_DPM_NO_MAC,
                            Utility.GetServerName(TgtMachine.Name));
                    }
                }

                DpmProviderLog.End(thisMethod);

            }
            catch (Exception ex)
            {
                // Logged, then rethrown unchanged so the caller sees the original exception.
                DpmProviderLog.Exception(thisMethod, ex);
                throw;
            }
        }

        /// <summary>
        /// マシン
        /// </summary>
        public Machine Machine
        {
            // Returns the object Worker modifies, so after Worker the caller sees its updated
            // Type.
            get { return TgtMachine; }
        }


        /// <summary>
        /// DPMにこのマシンが登録済みかどうかを確認します。
        /// </summary>
        /// <param name="macAddress">macAddress</param>
        /// <returns>登録済みならtrue、登録されていないならfalse</returns>
        private bool IsRegisteredMachine(string macAddress)
        {
            // A machine with an empty UUID or MAC is reported as unregistered without contacting
            // DPM, so Worker always tries CreateComputer for it.
            if (TgtMachine.Uuid == Guid.Empty || string.IsNullOrEmpty(macAddress))
            {
                return false;
            }

            string thisMethod = Utility.GetClassName();
            WinlinuxDpmApi dpmApi = new WinlinuxDpmApi();

            UInt32 eCode = 0;
            string eMse = "";

            // Failing to read the server info aborts registration with an OperationException;
            // connection-type error codes also mark the DPM server as TimeoutError.
            if (!dpmApi.GetDpmSvInfo(Manager.IpAddress.ToString(), DpmSvInfo, ref eCode, ref eMse))
            {
                DpmProviderLog.Error(thisMethod, 
                    string.Format("GetDpmSvInfo({0}) err = {1}", Manager.IpAddress.ToString(), eMse));

                if (Utility.IsConnectedError(eCode))
                {
                    Utility.UpdateDPMServerConnectionStatus(Manager, ConnectionStatus.TimeoutError);
                }

                throw new OperationException(string.Format(
                    Resources.PVM_DPM_COLLECT_MANAGER_LIST_ERR,
                    Utility.GetManagerName(Manager), eMse));
            }
            DpmProviderLog.DpmDpmSvInfo(thisMethod, DpmSvInfo, Manager.IpAddress.ToString());
            // A successful read marks the DPM server connection as Connected.
            Utility.UpdateDPMServerConnectionStatus(Manager, ConnectionStatus.Connected);

            string dpmMacAddress = null;
            // Takes the first entry whose Uuid string equals Guid.ToString(), which is lowercase
            // with hyphens, so DPM's value must match that form exactly.
            foreach (DpmTgtInfo tgtInfo in DpmSvInfo.TgtList)
            {
                if (tgtInfo.Uuid != TgtMachine.Uuid.ToString())
                {
                    continue;
                }

                dpmMacAddress = tgtInfo.MacAddress;
                break;
            }

            // No entry with this UUID means DPM does not know the machine.
            if (dpmMacAddress == null)
            {
                return false;
            }

            // Same UUID and identical MAC string means already registered.
            if (dpmMacAddress == macAddress)
            {
                return true;
            }

            //MACアドレスがDPMの情報と異なる場合、MACアドレスの変更があったものとしてMachineInfoから再度確認を行う
            DpmTgtData[] targetData = new DpmTgtData[1];
            // DPM knows the UUID under a different MAC. The per-machine data is queried by MAC and
            // UUID, and its full MacAddressList is searched for the current MAC.
            targetData[0] = new DpmTgtData();
            targetData[0].MacAddress = macAddress;
            targetData[0].Uuid = TgtMachine.Uuid.ToString();
            // Power status is not needed for this lookup.
            targetData[0].GetPowerStatus = false;

            // A failed lookup counts as unregistered, so Worker goes on to CreateComputer.
            if (!dpmApi.GetTgtData(Manager.IpAddress.ToString(), targetData))
            {
                DpmProviderLog.Warning(thisMethod, string.Format("Failed GetTgtData machine: {0},{1}", TgtMachine.Uuid.ToString(), macAddress));
                return false;
            }

            foreach (string checkMacAdress in targetData[0].MacAddressList)
            {
                // Only DPM's side is normalised: "aa-bb-cc-dd-ee-ff" becomes "AA:BB:CC:DD:EE:FF"
                // and must then equal macAddress exactly.
                if (checkMacAdress.ToUpper().Replace('-', ':') == macAddress)
                {
                    return true;
                }
            }

            return false; // 見つからなかった
        }


     
        /// <summary>
        /// DPMにこのマシンが登録済みかどうかを確認します。
        /// </summary>
        /// <param name="macAddress">macAddress</param>
        /// <returns>登録済みならtrue、登録されていないならfalse</returns>
        private bool IsRegisteredMacAddress(string macAddress)
        {
            // The search runs only for machines whose UUID is empty; a machine with a UUID gets
            // false at once.
            if (TgtMachine.Uuid != Guid.Empty)
            {
                return false;
            }

            WinlinuxDpmApi dpmApi = new WinlinuxDpmApi();

            UInt32 eCode = 0;
            string eMse = "";
            // Unlike IsRegisteredMachine, a failure here returns false without throwing or
            // changing the connection status.
            if (!dpmApi.GetDpmSvInfo(Manager.IpAddress.ToString(), DpmSvInfo, ref eCode, ref eMse))
            {
                DpmProviderLog.Error(Utility.GetClassName(), string.Format(
                    "GetDpmSvInfo({0}) err = {1}", Manager.IpAddress.ToString(), eMse));
                return false;
            }

            List<string> macAddressList = new List<string>();
            // Only entries with a null UuidOfGuid are considered. An exact MAC match returns true
            // at once; other MACs are collected for a detailed lookup.
            foreach (DpmTgtInfo tgtInfo in DpmSvInfo.TgtList)
            {
                if (tgtInfo.UuidOfGuid == null)
                {
                    if (macAddress == tgtInfo.MacAddress)
                    {
                        //登録済み
                        return true;
                    }
                    macAddressList.Add(tgtInfo.MacAddress);
                }
            }

            if (macAddressList.Count == 0)
            {
                return false;
            }

            List<DpmTgtData> targetData = new List<DpmTgtData>();
            foreach (string tmpMacAddress in macAddressList)
            {
                DpmTgtData checkValue = new DpmTgtData();
                checkValue.MacAddress = tmpMacAddress;
                checkValue.GetPowerStatus = false;
                targetData.Add(checkValue);

                // Lookups go out in batches of MaxCount. Example: 150 collected MACs give calls of
                // 64, 64 and 22 entries, stopping at the first batch that finds a match.
                if (targetData.Count >= MaxCount)
                {
                    if (IsRegisteredMacAddress(targetData, macAddress))
                    {
                        return true;
                    }
                    targetData.Clear();
                }
            }

            // Sends the last, partial batch; it is skipped when the count was an exact multiple of
            // MaxCount.
            if (targetData.Count > 0 && IsRegisteredMacAddress(targetData, macAddress))
            {
                return true;
            }

            return false; // 見つからなかった
        }

        /// <summary>
        /// DPMにこのマシンが登録済みかどうかを確認します。
        /// </summary>
        /// <param name="macAddress">macAddress</param>
        /// <returns>登録済みならtrue、登録されていないならfalse</returns>
        private bool IsRegisteredMacAddress(List<DpmTgtData> dpmTgtDataList, string macAddress)
        {
            WinlinuxDpmApi dpmApi = new WinlinuxDpmApi();
            // One GetTgtData call covers the whole batch; if it fails, the batch counts as no
            // match and the caller moves on to the next batch.
            if (!dpmApi.GetTgtData(Manager.IpAddress.ToString(), dpmTgtDataList.ToArray()))
            {
                return false;
            }
            foreach (DpmTgtData targetData in dpmTgtDataList)
            {
                foreach (string checkMacAdress in targetData.MacAddressList)
                {
                    // Normalised the same way as in IsRegisteredMachine: uppercase with hyphens
                    // turned into colons, then compared exactly.
                    if (checkMacAdress.ToUpper().Replace('-', ':') == macAddress)
                    {
                        return true;
                    }
                }
            }
            return false; // 見つからなかった
        }


        /// <summary>
        /// CreateMachineをスキップするかどうか
        /// </summary>
        /// <param name="errCode"></param>
        /// <param name="macAddress"></param>
        /// <returns></returns>
        private bool IsSkip(uint errCode, string macAddress)
        {
            // Only these two codes can skip. 7638 always skips; 7500 skips only if
            // IsRegisteredMacAddress finds the MAC. Any other code returns false, and Worker
            // throws.
            switch (errCode)
            {
                case 7500u:
                    return IsRegisteredMacAddress(macAddress);
                case 7638u:
                    return true;
            }

            return false;
        }

        private string ConvertVmVersion(Machine machine)
        {
            string version = "";
            ManagerType type = ManagerType.None;
            // A null machine gives an empty version.
            if (machine == null)
            {
                return "";
            }

            // Non-virtual machines get an empty string without opening a transaction.
            if ((machine.Type & MachineType.VIRTUAL_MACHINE) != MachineType.None)
            {

                using (Transaction t = ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    Dao.Manager manager = t.GetDao<Dao.Manager>();
                    // Version and type come from the VM server hosting the machine; without one,
                    // version stays empty and "" is returned.
                    Manager server = manager.GetVMServer(machine);

                    if (server != null)
                    {
                        version = server.Version;
                        type = server.Type;
                    }
                }
            }
            else
            {
                return "";
            }

            if (!string.IsNullOrEmpty(version))
            {
                // For WindowsServer and XenServer the version is cut to major.minor: "6.2.9200"
                // gives "6.2" and "10" stays "10". Other types return the full version unchanged.
                if (type == ManagerType.WindowsServer  ||  type == ManagerType.XenServer)
                {
                    string[] splitVersion = version.Split('.');
                    if (splitVersion.Length == 1)
                    {
                        return splitVersion[0];
                    }
                    else if (splitVersion.Length >= 2)
                    {
                        return splitVersion[0] + "." + splitVersion[1];
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            return version;
        }
    }

}
