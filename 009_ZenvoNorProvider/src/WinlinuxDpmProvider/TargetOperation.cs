/*
 * Ties one machine under a DPM-type manager to the DPM library and the CMDB. The constructor
 * validates its inputs, reads the machine's primary MAC address from the CMDB and decodes the
 * manager's password. These cached values and the UUID key every later GetTgtData request.
 * OperatingSystemStatus and CheckAndClearMachineStatus query the library afresh on each use and
 * mark the manager DpmError on connection-type failures. UpdateMachine refreshes the stored
 * machine inside a transaction the caller supplies, while DeleteForCmdb opens and commits its own
 * transaction to delete or detach the machine.
 */
using System;
using ZenvoNor.Model;

using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;


namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    class TargetOperation
    {
        /// <summary>
        /// Primary MAC address read from the CMDB in the constructor; together with Uuid it
        /// identifies the target in every GetTgtData request.
        /// </summary>
        private string Mac = "";
        /// <summary>
        /// String returned by ParameterCheck for machine.Uuid; it is sent as the UUID in the status
        /// queries.
        /// </summary>
        private string Uuid;
        private Machine TargetMachine;
        private Manager MgmtServer;
        /// <summary>
        /// 対象マシンのMACアドレス
        /// </summary>
        internal string MacAddress { get { return Mac; }}

        /// <summary>
        /// 運用管理サーバのIPv4アドレス(文字列)
        /// </summary>
        internal string MgnIP { get { return MgmtServer.IpAddress.ToString();} }

        /// <summary>
        /// 運用管理サーバのパスワード(平文)
        /// </summary>
        private string Pass = "";
        /// <summary>
        /// Decoded password set in the constructor; ShutdownRequest passes it with MgnIP to the
        /// library's Shutdown call.
        /// </summary>
        internal string Passwd { get { return Pass; }}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mgmtServer">運用管理サーバ</param>
        /// <param name="machine">対象マシン</param>
        internal TargetOperation(Manager mgmtServer, Machine machine)
        {
            // Only DPM managers are accepted; any other type fails here, before the CMDB is
            // touched.
            if (mgmtServer.Type != ManagerType.DPM)
            {
                throw new ArgumentException("Invalid ManagerType :" + mgmtServer.Type.ToString());
            }
            
            // 引数を一通りチェック
            Uuid = DpmProviderLog.ParameterCheck(machine.Uuid, "TargetOperation", "UUID");
            // The server name is only validated; the returned value is not kept.
            DpmProviderLog.ParameterCheck(Utility.GetServerName(machine), "TargetOperation", "MachineName");

            // CMDBからMacアドレスを得る。
            try
            {
                // The transaction is used here only for reads and is not committed.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    TargetMachine = machine;

                    //マシンの取得したprimaryMacアドレスを取得する
                    Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                    // The CMDB's primary MAC address goes through ParameterCheck, under the label
                    // MacAddress, before it is cached.
                    Mac = DpmProviderLog.ParameterCheck(machineDao.GetPrimaryMacAddress(TargetMachine),"TargetOperation", "MacAddress");
                    

                    // 運用管理サーバのIPアドレスを得る。
                    MgmtServer =  mgmtServer;


                    // パスワード
                    Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                    // The password comes from the Manager object that was passed in and is decoded
                    // with ZenvoNor.Encoding.Decode.
                    Pass = ZenvoNor.Encoding.Decode(MgmtServer.Password);
                }
            }
            catch (System.Threading.ThreadAbortException ex)
            {
                // DPMのエラー処理で起きる。
                DpmProviderLog.Error(Utility.GetClassName(), "ThreadAbortException");
            }
        }


        /// <summary>
        /// 電源状態
        /// </summary>
        internal OperatingSystemStatus OperatingSystemStatus
        {
            // Each read makes a new GetTgtData call, so the value is never cached, and a library
            // failure surfaces as an exception thrown from this getter.
            get
            {
                string methodName = Utility.GetMethodName();

                WinlinuxDpmApi DpmLib = new WinlinuxDpmApi();

                // 対象機器と同じMacAddressを持った機器のデータが得られる
                DpmTgtData[] TgtData = new DpmTgtData[1];
                TgtData[0] = new DpmTgtData();
                // The request is keyed by the cached MAC address and UUID; results and error
                // details are read back from this same array element.
                TgtData[0].MacAddress = MacAddress;
                TgtData[0].Uuid = Uuid;

                // 情報取得
                if ( DpmLib.GetTgtData(MgnIP, TgtData) == false)
                {
                    DpmProviderLog.Error(methodName, string.Format("ERROR GetTgtData:{0} {1} {2}", Utility.GetServerName(TargetMachine), TargetMachine.Uuid.ToString(), TgtData[0].ErrMes));
                    if (Utility.IsConnectedError(TgtData[0].ErrCode))
                    {
                        Utility.UpdateConnectionStatus(MgmtServer, ConnectionStatus.DpmError);
                    }
                    // A failed query is fatal here: this getter throws OperationException carrying
                    // the library's message, whereas UpdatePhysicalMachine returns null.
                    throw new OperationException(string.Format(Resources.PVM_DPM_MACHINE_GETSTATUS_ERR, Utility.GetServerName(TargetMachine.Name), TgtData[0].ErrMes));
                }

                // ダンプ出力
                DpmProviderLog.DpmTgtDatas(methodName, TgtData);

                // 電源ON状態
                if (Utility.GetPowerStatus(TgtData[0].PowerStatus) == PowerStatus.On)
                {
                    return OperatingSystemStatus.On;
                }
                else
                {
                    // Any reading other than On maps to Off, so ShutdownRequest treats such
                    // machines as already off.
                    return OperatingSystemStatus.Off;
                }
            }
        }

       /// <summary>
        /// エラーステータスをクリアする
        /// </summary>
        internal void ErrorStatusClear()
        {
            // Passing false means any failed lookup throws rather than returning false; the bool
            // result is not used.
            CheckAndClearMachineStatus(false);
            return;
        }


        /// <summary>
        /// エラーステータスをクリアする
        /// </summary>
        /// <returns>处理成功:true 处理失败:false</returns>
        internal bool CheckAndClearMachineStatus(bool ExistCheck)
        {
            string methodName = Utility.GetMethodName();
            // With ExistCheck true, error code 7483 makes the method return false; every other
            // failure throws. A successful lookup returns true after any error reset.
            WinlinuxDpmApi DpmLib = new WinlinuxDpmApi();

            // 対象機器と同じMacAddressを持った機器のデータが得られる
            DpmTgtData[] TgtData = new DpmTgtData[1];
            TgtData[0] = new DpmTgtData();
            TgtData[0].MacAddress = MacAddress;
            TgtData[0].Uuid = Uuid;
            // Power status is not requested, since only ClStatus and the error fields are read
            // below.
            TgtData[0].GetPowerStatus = false;
            if (DpmLib.GetTgtData(MgnIP, TgtData) == false)
            {
                // 処理結果が「ＩＤ付き操作失敗」でマシンが不明の場合
                if (ExistCheck == true && TgtData[0].ErrCode == 7483)
                {
                    // 対象マシンの存在チェック実行時に存在チェックでエラーが返ってきたら、falseを返す
                    return false;
                }
                
                // Reached when ExistCheck is false or the code is not 7483. The error is logged,
                // and for connection-type codes the manager is marked DpmError before throwing.
                DpmProviderLog.Error(methodName, string.Format("ERROR GetTgtData:{0} {1}", Utility.GetServerName(TargetMachine), TargetMachine.Uuid.ToString()));
                if (Utility.IsConnectedError(TgtData[0].ErrCode))
                {
                    Utility.UpdateConnectionStatus(MgmtServer, ConnectionStatus.DpmError);
                }

                throw new OperationException(string.Format(Resources.PVM_DPM_MACHINE_GETSTATUS_ERR, Utility.GetServerName(TargetMachine.Name), TgtData[0].ErrMes));
            }
            // A successful lookup restores the manager's status to Normal before any reset is
            // attempted.
            Utility.UpdateConnectionStatus(MgmtServer, ConnectionStatus.Normal);
            // ダンプ出力
            DpmProviderLog.DpmTgtDatas(methodName, TgtData);

            // 何れかにエラーがついて居れば解除する
            if (TgtData[0].ClStatus == 5 || TgtData[0].ClStatus == 6)
            {
                // ResetErrStatus is called only when ClStatus is 5 or 6; for any other value
                // nothing is sent and the method returns true.
                DpmTgtSnr[] TgtArray = { Utility.ConvertToDpmTgtSnr(TargetMachine) };

                if (DpmLib.ResetErrStatus(MgnIP, TgtArray) == false)
                {
                    // A failed reset throws with the library's message; the Normal connection
                    // status set above stays in place.
                    throw new OperationException(TgtArray[0].ErrMsg);
                }
            }
            return true;
        }



        /// <summary>
        /// CMDBから対象マシンを削除
        /// </summary>
        internal void DeleteForCmdb()
        {
            // Removes this manager's hold on the machine in one CMDB transaction. There are three
            // cases: the machine is running, it is also listed under another manager, or no other
            // manager lists it.
            string methodName = Utility.GetMethodName();
            
            // Any exception, including one from Commit, is logged and swallowed, so callers are
            // not told that the removal failed.
            try
            {
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    bool isExists = false;
                    
                    Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                    // A running machine is never deleted. It is marked delete-pending and
                    // lost-physical-model, and it is disconnected from this manager only if
                    // another manager also manages it.
                    if (machineDao.IsRunning(TargetMachine))
                    {
                        DpmProviderLog.Trace(methodName, string.Format("Machine({0}) is Running", Utility.GetServerName(TargetMachine)));
                        Utility.SetDeletePending(session, TargetMachine);
                        Utility.SetLostPhysicalModel(session, TargetMachine);
                        if (Utility.IsManagedExceptManager(TargetMachine, MgmtServer))
                        {
                            // DPM管理だけではなくそれ以外の管理サーバでも運用中のマシンの場合
                            DpmProviderLog.Trace(methodName, string.Format("Machine({0}) is managed except dpm", Utility.GetServerName(TargetMachine)));
                            // Clearing these three flags keeps every other type bit; for example,
                            // Virtual plus another flag leaves only the other flag.
                            TargetMachine.Type &= ~(MachineType.DpmOnly | MachineType.Virtual | MachineType.Unknown);
                            TargetMachine.ExtendedParameters.Remove("DPM_GroupLocation");
                            machineDao.Update(TargetMachine);

                            // DBからサーバ情報を削除する。(サーバコンポーネントは残す）
                            MachineCollection machines = new MachineCollection();
                            machines.Add(TargetMachine);
                            // Disconnect takes a collection, so the single machine is wrapped in a
                            // one-item MachineCollection.
                            machineDao.Disconnect(MgmtServer, machines);
                            DpmProviderLog.Information(methodName, string.Format("Disconnect machine({0}) to manager({1})", Utility.GetServerName(TargetMachine), MgmtServer.IpAddress.ToString()));
                        }
                        session.Commit();
                        // The return skips the Commit at the end of the block, so this branch
                        // commits on its own.
                        return;
                    }
                    else
                    {
                        // 切り離しが必要かどうか確認する（管理しているサーバが他にあるかどうか）
                        Dao.Manager mgrDao = session.GetDao<Dao.Manager>();
                        // The scan stops at the first manager whose Identifier differs from this
                        // one; if only this manager is listed, isExists stays false.
                        foreach (Manager manager in mgrDao.Enumerate(TargetMachine))
                        {
                            if (!manager.Identifier.Equals(MgmtServer.Identifier))
                            {
                                isExists = true;
                                break;
                            }
                        }
                    }
                    if (isExists == true)
                    {
                        // 複数管理をしていた場合はType、ExtendedParametersのDPM_GroupLocationを初期化する。(WNMサーバの領域は残す)
                        TargetMachine.Type &= ~(MachineType.DpmOnly | MachineType.Virtual | MachineType.Unknown);
                        TargetMachine.ExtendedParameters.Remove("DPM_GroupLocation");
                        machineDao.Update(TargetMachine);

                        MachineCollection machines = new MachineCollection();
                        machines.Add(TargetMachine);
                        machineDao.Disconnect(MgmtServer, machines);
                        DpmProviderLog.Information(methodName, String.Format("Disconnect machine({0}) to manager({1})", Utility.GetServerName(TargetMachine), MgmtServer.IpAddress.ToString()));
                        // In this branch the lost-physical-model mark is set after disconnecting;
                        // the running branch sets it before.
                        Utility.SetLostPhysicalModel(session, TargetMachine);

                    }
                    else
                    {
                        // DBからサーバ情報を削除する。(サーバコンポーネントも削除)
                        machineDao.Delete(TargetMachine);
                        DpmProviderLog.Information(methodName, String.Format("Delete machine({0})", Utility.GetServerName(TargetMachine)));
                    }
                    session.Commit();
                }
            }
            catch (Exception ex)
            {
                DpmProviderLog.Exception(methodName, ex);
            }
        }
        /// <summary>
        /// マシン情報の更新
        /// </summary>
        /// <param name="session">マシン情報を更新するトランザクション</param>
        /// <returns>更新したマシン</returns>
        internal Machine UpdateMachine(Transaction session)
        {
            // isUpdateVmStatus defaults to false, so a VM's power state is not queried.
            return this.UpdateMachine(session, false);
        }

        /// <summary>
        /// マシン情報の更新
        /// </summary>
        /// <param name="session">マシン情報を更新するトランザクション</param>
        /// <param name="isUpdateVmStatus">VMの電源ステータスを更新するならTrue、しないならFalse</param>
        /// <returns></returns>
        internal Machine UpdateMachine(Transaction session, bool isUpdateVmStatus)
        {
            string methodName = Utility.GetMethodName();
            //ログ出力
            DpmProviderLog.Begin(methodName);
            Machine machine = null;

            Dao.Machine machineDao = session.GetDao<Dao.Machine>();

            //ログ出力
            DpmProviderLog.Trace(methodName, "machine uuid:" + TargetMachine.Uuid.ToString());
            DpmProviderLog.Trace(methodName, "Machine type:" + TargetMachine.Type.ToString());
            // Both paths reload the machine from the session by ElementId rather than reusing the
            // cached TargetMachine. Virtual machines take one path; physical or DPM-managed
            // machines take the other.
            if (Utility.IsVirtualMachine(TargetMachine.Type))
            {
                //VMの場合
                machine = UpdateVirtualMachine(MgmtServer, TargetMachine.ElementId, session, isUpdateVmStatus);
            }
            else
            {
                // 物理マシンまたはDPM管理のマシンの場合
                machine = UpdatePhysicalMachine(MgmtServer, TargetMachine.ElementId, session);
            }

            // A null result skips the update, and the caller receives null. This happens when the
            // machine is not in the CMDB or when a DPM query fails on a path that returns null for
            // it.
            if (machine != null)
            {
                // Commitはマシンの状態更新に必要。TransactionScopeは外で行われる。
                machineDao.Update(machine);

                //ログ出力
                DpmProviderLog.Trace(methodName, "Update machine:" + machine.Uuid.ToString());
            }

            //ログ出力
            DpmProviderLog.End(methodName);

            return machine;
        }

        /// <summary>
        /// VMが探索されている場合
        /// </summary>
        /// <param name="session">マシン情報を更新するトランザクション</param>
        /// <param name="isUpdateVmStatus">VMの電源ステータスを更新するならTrue、しないならFalse</param>
        /// <returns></returns>
        private Machine UpdateVirtualMachine(Manager manager, Guid machineId, Transaction session, bool isUpdateVmStatus)
        {
            string methodName = Utility.GetMethodName();
            DpmProviderLog.Begin(methodName);

            Dao.Machine machineDao = session.GetDao<Dao.Machine>();

            // エレメントの取得
            Machine machine = machineDao.Read(machineId);
            if (machine == null)
            {
                DpmProviderLog.Trace(methodName, "machineDao.Read() is null");
                DpmProviderLog.End(methodName);
                return null;
            }

            // Linux VMなどはType在0になるので、Virtualにしておく
            if ((machine.Type & (MachineType.DpmOnly | MachineType.Virtual | MachineType.Unknown)) == 0)
            {
                machine.Type |= MachineType.Virtual;
            }
            
            // 仮想マシンの稼動状態の更新は探索では行わない
            // 死活監視クラスで行うよう修正 
            Utility.UpdateSubStatusWhenFound(session, machine);
            WinlinuxDpmApi cWinlinuxDpmApi = new WinlinuxDpmApi();
            DpmTgtData[] cDpmTgtData = null;

            // VMの稼動状態の取得を行うか否か
            if (isUpdateVmStatus)
            {
                DpmProviderLog.Trace(Utility.GetClassName() + methodName, "isUpdateVmStatus is true");
                // The query uses the cached MAC address with the reloaded machine's UUID and asks
                // for power status. A failure returns null, so UpdateMachine writes nothing.
                cDpmTgtData = new DpmTgtData[] { new DpmTgtData() };
                cDpmTgtData[0].MacAddress = MacAddress;
                cDpmTgtData[0].Uuid = machine.Uuid.ToString();
                cDpmTgtData[0].GetPowerStatus = true;
                if (!cWinlinuxDpmApi.GetTgtData(MgnIP, cDpmTgtData))
                {
                    DpmProviderLog.Error(methodName, "GetTgtData(" + MacAddress + " err=" + cDpmTgtData[0].ErrMes);
                    return null;
                }

                // 電源ON状態
                if (Utility.GetPowerStatus(cDpmTgtData[0].PowerStatus) == PowerStatus.On)
                {
                    // Only an On reading changes the record; any other reading leaves both stored
                    // statuses as they were.
                    machine.OperatingSystemStatus = OperatingSystemStatus.On;
                    DpmProviderLog.Trace(methodName, "OperatingSystemStatus = On");
                    machine.PowerStatus = PowerStatus.On;
                    DpmProviderLog.Trace(methodName, "PowerStatus = On");
                }

                Utility.UpdateNicPartsSubStatus(session, machine, cDpmTgtData[0].MacAddressList);
            }

            // For KVM guests the OS name is refreshed, reusing the earlier query result when
            // isUpdateVmStatus already fetched one.
            if (Utility.IsKvm(machine.Type))
            {
                if (cDpmTgtData == null)
                {
                    // Here the request is built from the machine itself, and a failure is only
                    // logged; the OS name is then updated only if OSName is non-empty.
                    cDpmTgtData = new DpmTgtData[] { Utility.MachineToDpmtgtdata(machine) };
                    if (!cWinlinuxDpmApi.GetTgtData(MgnIP, cDpmTgtData))
                    {
                        DpmProviderLog.Error(methodName, "GetTgtData(" + MacAddress + " err=" + cDpmTgtData[0].ErrMes);
                    }
                }
                if (!string.IsNullOrEmpty(cDpmTgtData[0].OSName))
                {
                    Utility.UpdateOsName(machine, cDpmTgtData[0]);
                }
            }

            DpmProviderLog.End(methodName);
            return machine;
        }

        /// <summary>
        /// 物理マシン、またはDPM管理するVM探索されている場合
        /// </summary>
        /// <param name="session">マシン情報を更新するトランザクション</param>
        /// <returns></returns>
        private Machine UpdatePhysicalMachine(Manager manager, Guid machineId, Transaction session)
        {
            string methodName = Utility.GetMethodName();
            //ログ出力
            DpmProviderLog.Begin(methodName);

            Dao.Machine machineDao = session.GetDao<Dao.Machine>();

            // エレメントの取得
            Machine machine = machineDao.Read(machineId);
            if (machine == null)
            {
                DpmProviderLog.Trace(methodName, "machineDao.Read() is null");
                DpmProviderLog.End(methodName);
                return null;
            }
            WinlinuxDpmApi DpmLib = new WinlinuxDpmApi();
            DpmTgtData[] TgtData = new DpmTgtData[1];
            TgtData[0] = new DpmTgtData();
            TgtData[0].MacAddress = MacAddress;
            TgtData[0].Uuid = machine.Uuid.ToString();
            // VMの場合、ハイパバイザの情報を取得して所属グループを更新する処理があるが、
            // それは、別のスレッドで行われるようになったので、ここでは行わない
            bool noVmFlag = ((machine.Type & MachineType.HyperV) == 0 
                                && (machine.Type & MachineType.VMware) == 0);
            // noVmFlag is true only when neither HyperV nor VMware is set. It also decides below
            // whether a machine not managed only by DPM gets its OS status updated.
            TgtData[0].GetPowerStatus = noVmFlag;   //VMなら、Trueにすると何故か電源ステースが取れない

            // A failure returns null after marking the manager DpmError for connection-type codes;
            // success sets the status to Normal.
            if (DpmLib.GetTgtData(MgnIP, TgtData) == false)
            {
                DpmProviderLog.Error(methodName, "GetTgtData(" + MacAddress + " err=" + TgtData[0].ErrMes);

                if (Utility.IsConnectedError(TgtData[0].ErrCode))
                {
                    Utility.UpdateConnectionStatus(manager, ConnectionStatus.DpmError);
                }
                return null;
            }

            DpmProviderLog.DpmTgtDatas(methodName, TgtData);

            Utility.UpdateConnectionStatus(manager, ConnectionStatus.Normal);

            // エレメントの編集
            Utility.UpdateSubStatusWhenFound(session, machine);

            // The UUID from DPM is adopted only if all of these hold: the stored UUID is empty,
            // the string converts to a Guid, the record is not protected, and UuidCheck accepts it
            // in this session.
            if (TgtData[0].Uuid != string.Empty && machine.Uuid == Guid.Empty)
            {
                Guid tempUuid = Guid.Empty;
                if (Utility.TryConvert(TgtData[0].Uuid, ref tempUuid) == true)
                {
                    if (machine.ProtectFlag != true && Utility.UuidCheck(tempUuid, session) == true)
                    {
                        DpmProviderLog.Trace(methodName, "Update UUID:" + tempUuid.ToString());
                        machine.Uuid = tempUuid;
                    }
                }
            }
            // The primary NIC is updated from the cached MAC address, then the other NICs from the
            // address list returned by the library.
            UpdateMacAddress(machine, this.MacAddress, TgtData[0].MacAddressList, session); // MacAddress
            Utility.UpdateNicPartsSubStatus(session, machine, TgtData[0].MacAddressList);


            // GroupPath is written on every successful refresh, overwriting the earlier value.
            machine.ExtendedParameters["DPM_GroupLocation"] = TgtData[0].GroupPath;

            if (Utility.IsKvm(machine.Type))
            {
                Utility.UpdateOsName(machine, TgtData[0]);
            }

            /*管理対象がDPM管理なら任意のタイミングで追加されるマシン名に変更する*/
            if (Utility.IsManagedOnlyByDpm(machine))
            {
                DpmProviderLog.Trace(methodName, "Update ServerName:" + TgtData[0].ServerName);
                machine.Name = Utility.GetMachineName(TgtData[0]);
                // Example: a stored On with a DPM reading of Off gives Invalid rather than Off;
                // any other combination copies the DPM reading.
                if (machine.PowerStatus == PowerStatus.On && Utility.GetPowerStatus(TgtData[0].PowerStatus) == PowerStatus.Off)
                {
                    //出力側で操作後即時off取得の為の対処
                    machine.PowerStatus = PowerStatus.Invalid;
                }
                else
                {
                    machine.PowerStatus = Utility.GetPowerStatus(TgtData[0].PowerStatus);
                }
                machine.OperatingSystemStatus = Utility.GetOperatingSystemStatus(TgtData[0].PowerStatus);
            }
            else if (noVmFlag)
            {
                // common.xmlの「MachineTypePriority」で「DPM」が設定されていない場合、
                // VM(特にKVM)も、この流れで更新する必要がある。
                // NoVmFlagはDPM管理のVMを判定するためのフラグなので名称不一致だが、今から修正しないので。。
                DpmProviderLog.Trace(methodName, "Machine is not VM.Update OperatingSystemStatus:" + TgtData[0].ServerName);
                // Machines not managed only by DPM get only their OS status updated, and only when
                // noVmFlag is true; their name and power status stay as stored.
                machine.OperatingSystemStatus = Utility.GetOperatingSystemStatus(TgtData[0].PowerStatus);
            }

            DpmProviderLog.End(methodName);

            return machine;
        }

        /// <summary>
        /// Updates the primary NIC first, then the other NICs. An exception from
        /// UpdateOtherNicParts is swallowed, so the primary update still stands.
        /// </summary>
        internal static void UpdateMacAddress(Machine machine, string address, string[] addressList, Transaction session)
        {
            UpdateMacAddress(machine, address, session);

            // nullが来るとぬるぽしそうなので
            if (addressList == null)
            {
                return;
            }
            try
            {
                Utility.UpdateOtherNicParts(machine, addressList, session);
            }
            catch
            {
                // きっと、もともと穴くんで、この版数であり得ないことで、
                // その、DBバージョンアップが失敗してるんだろうから、地道に一台ずつ処理します。
            }
        }
        private static void UpdateMacAddress(Machine machine, string address, Transaction session)
        {
            // DPMCore for WinLinuxはアドレスのない機器は「00:00:00:00:00:00」を通知してくるのだが
            // 引数としてそれが引き渡される時があるようだ。(たまたま原因を把握したので、なんか気持ち悪いのに今まで発覚しないのが不思議)
            // したがって、その値はnullと等価であると解釈する。
            if (address == "00:00:00:00:00:00" || string.IsNullOrEmpty(address))
            {
                address = null;
                return;
            }
            // CheckMacAddress must accept the address for this machine in this session before the
            // primary NIC record is changed; otherwise nothing is updated.
            if (Utility.CheckMacAddress(machine, address, session) == false)
            {
                return;
            }
            Utility.UpdatePrimaryNicParts(machine, address, session);
        }
    }
}
