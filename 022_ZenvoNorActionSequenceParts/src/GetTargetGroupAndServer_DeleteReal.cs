/*
 * Picks one server to remove from a physical server group and returns its work group, model group
 * and logical server through the part's parameter table. Lock registers the SERVER machine id
 * before the base lock runs, and Invoke locks the group again through GetTargetGroupAndServerUtl.
 * A given machine is resolved by SpecifiedMachine and checked with TYPE_D. Otherwise the group's
 * entries are split by eServerStatus into DUP_GRP_WORK and MY_GRP_WORK lists and searched in that
 * order: for a shut-down candidate when PowerFlag is set, or by condition type B or D when it is
 * not. Each failed pass writes its skip counts to StatusDescription before throwing.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 移設先／減設先選定
    /// </summary>
    public class GetTargetGroupAndServer_DeleteReal : PartBase
    {
        /// <summary>
        /// 検索条件タイプのキー名
        /// </summary>
        private const string SRVSEARCHTYPE = "SrvSearchType";
        /// <summary>
        /// サーバグループのキー名
        /// </summary>
        private const string SERVERGROUP = "ServerGroup";
        /// <summary>
        /// サーバのキー名
        /// </summary>
        private const string SERVER = "Server";
        /// <summary>
        /// 最小台数チェックのキー名
        /// </summary>
        private const string CHKMINMACHINE = "ChkMinMachine";
        /// <summary>
        /// 電源状態チェックフラグのキー名
        /// </summary>
        private const string POWERFLAG = "PowerFlag";
        /// <summary>
        /// リソースプールチェックフラグのキー名
        /// </summary>
        private const string POOLFLAG = "PoolFlag";
        /// <summary>
        /// ワークグループのキー名
        /// </summary>
        private const string WORKGROUP = "WorkGroup";
        /// <summary>
        /// モデルグループのキー名
        /// </summary>
        private const string MODELGROUP = "ModelGroup";
        /// <summary>
        /// 検索を行うキー名
        /// </summary>
        private const string SRVFROM = "SrvFrom";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetTargetGroupAndServer_DeleteReal()
        {
            // Registers the description and the parameter schema the sequence engine reads for
            // this part.
            PartsDescription = ZenvoNor.ActionSequence.Resource.GetTargetGroupAndServer_DeleteReal_PartsDescription;
            // Eight keys are registered with their types. SERVER is an input that
            // SetTableForDelete later overwrites with the chosen logical server. WORKGROUP and
            // MODELGROUP only receive results.
            ParamKeyList.Add(new KeyValuePair<string, Type>(SRVSEARCHTYPE, typeof(string)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(Model.ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SERVER, typeof(Model.Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(CHKMINMACHINE, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(POWERFLAG, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(POOLFLAG, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(WORKGROUP, typeof(Model.ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MODELGROUP, typeof(Model.ServerGroup)));
            // The server group is locked by its parameter key for organizational change. The
            // optional machine is known only at run time, so Lock adds it by id.
            LockTarget.AddLockTargetKey(SERVERGROUP, ASLockManager.LockAction.CHANGE_ORGANIZATIONALCOMPOSITION, false);
        }

        /// <summary>
        /// ロック処理を行う。
        /// </summary>
        public override void Lock()
        {
            // SERVER is optional. When it holds no Machine, whether null or another type, only the
            // group key registered in the constructor is locked.
            Model.Machine obj_Server = PartsParams[SERVER] as Model.Machine;
            if (obj_Server != null)
            {
                LockTarget.AddLockTargetId(obj_Server.Identifier, ASLockManager.LockAction.CHANGE_ORGANIZATIONALCOMPOSITION, false);
            }

            // The machine id is added before base.Lock is called, so it is already registered when
            // the base lock runs.
            base.Lock();
        }

        /// <summary>
        /// パーツの実体を呼び出す。
        /// </summary>
        public override void Invoke()
        {
            // These casts unbox directly. A missing key or a null value throws here, before any
            // lock is taken or any search starts.
            bool chkMinMachine = (bool)PartsParams[CHKMINMACHINE];                // 最小台数チェック
            bool powerFlag = (bool)PartsParams[POWERFLAG];                        // 電源状態チェック
            bool poolFlag = (bool)PartsParams[POOLFLAG];                          // リソースプールチェック

            //ユーティリティ
            using (GetTargetGroupAndServerUtl utility = new GetTargetGroupAndServerUtl(this))
            {
                Model.ServerGroup serverGroup = null;                                   //物理サーバグループ
                GetTargetGroupAndServerListElm matchedElm = new GetTargetGroupAndServerListElm();    //移設先／減設先サーバグループ情報
                int retCode = 0;                                                        //戻り値バッファ

                // srvSearchType is read only by SpecifiedMachine on the path where a machine is
                // given.
                string srvSearchType = PartsParams[SRVSEARCHTYPE] as string;            //サブシナリオの入力値
                // condChk starts as TYPE_B. PoolFlag false switches it to TYPE_D, so
                // PoolFlag=false logs InvokeForRemove and makes both delete phases below run
                // TYPE_D checks.
                GetTargetGroupAndServerDef.SRVREF_COND_CHK condChk = GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_B;
                if (poolFlag == true)                                                   //in-poolの必要性
                {
                    PartsLog.Logger(DLevel.TRACE, "Start InvokeForDelete");
                }
                else
                {
                    PartsLog.Logger(DLevel.TRACE, "Start InvokeForRemove");
                    condChk = GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_D;
                }

                // A missing value, or one that is not a ServerGroup, becomes null and is reported
                // through ThrowArgumentNullException.
                serverGroup = PartsParams[SERVERGROUP] as Model.ServerGroup;            //物理サーバグループGET
                if (serverGroup == null)                                                //物理サーバグループnullチェック
                {
                    PartsLog.Logger(DLevel.ERROR, "ServerGroup is Null.");
                    ThrowArgumentNullException(SERVERGROUP);
                }
                Model.ServerGroup lockedElm = null;
                // TryLock may return a different group instance in lockedElm. When it does, that
                // instance replaces the parameter value, so later steps and callers see the locked
                // object.
                if (!utility.TryLock(serverGroup, ASLockManager.LockAction.CHANGE_ORGANIZATIONALCOMPOSITION, out lockedElm))
                {
                    ThrowFailStatusException(string.Format(Resource.Search_LockFail, serverGroup.Name));    //指定の物理サーバグループをロックできませんでした。
                }
                if (lockedElm != null)
                {
                    serverGroup = lockedElm;
                }
                PartsParams[SERVERGROUP] = serverGroup;

                // When a machine is given, the list search is skipped entirely and this branch
                // either stores a result or throws.
                Model.Machine serverSpec = PartsParams[SERVER] as Model.Machine;
                Model.Machine lockedServerSpec = null;
                if (serverSpec != null)                                               //移設先サーバ指定ありの場合
                {
                    // A returned locked instance replaces serverSpec in the same way as the group
                    // above.
                    if (!utility.TryLock(serverSpec, ASLockManager.LockAction.CHANGE_ORGANIZATIONALCOMPOSITION, out lockedServerSpec))
                    {
                        //指定の物理サーバをロックできませんでした。
                        ThrowFailStatusException(string.Format(Resource.Search_LockFail, serverSpec.Name));
                    }
                    if (lockedServerSpec != null)
                    {
                        serverSpec = lockedServerSpec;
                    }
                    // SpecifiedMachine fills matchedElm from the machine, the group and
                    // srvSearchType. The same variable is passed for both ref arguments.
                    retCode = utility.SpecifiedMachine(srvSearchType, serverSpec, serverGroup, ref matchedElm, ref matchedElm);
                    if (retCode != (int)Common.FUNCTION_RESULT.SUCCESS)
                    {
                        PartsLog.Logger(DLevel.WARN, "SpecifiedMachine() is Error.");
                        // 移設先／減設先の確定中にエラーが発生しました。
                        ThrowFailStatusException(Resource.Search_Error);
                    }

                    retCode = (int)Common.FUNCTION_RESULT.FAIL_NOT_FOUND;
                    // The result of this TYPE_D check is tested before storing. A rejected
                    // condition stops the step whether CheckServerCondition throws or returns it.
                    retCode = utility.CheckServerCondition(matchedElm.PhysicalServer, GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_D);
                    if (retCode != (int)Common.FUNCTION_RESULT.SUCCESS)
                    {
                        PartsLog.Logger(DLevel.WARN, "CheckServerCondition() is Error.");
                        // 移設先／減設先の確定中にエラーが発生しました。
                        ThrowFailStatusException(Resource.Search_Error);
                    }

                    // The given machine only has to pass the TYPE_D check. PoolFlag, PowerFlag and
                    // ChkMinMachine play no part on this path.
                    retCode = SetTableForDelete(PartsParams, matchedElm);
                    if (retCode != (int)Common.FUNCTION_RESULT.SUCCESS)
                    {
                        PartsLog.Logger(DLevel.WARN, "SetTableForDelete() is Error.");
                        // 移設先／減設先の受け渡しに失敗しました。
                        ThrowFailStatusException(Resource.Search_FailedToStore);
                    }
                    // This path returns with the group and machine locks still held. It keeps no
                    // lockedList of its own.
                    return;
                }

                bool foundFlag = false;
                List<GetTargetGroupAndServerListElm> allSrvList = new List<GetTargetGroupAndServerListElm>();
                allSrvList.Clear();

                // Collects the group's entries at the LOW priority step as GRP_L_SRV. Each entry
                // carries PhysicalServer, LogicalServer, WorkGroup, ModelGroup and eServerStatus,
                // which the passes below read.
                retCode = utility.GetServerList(serverGroup, GetTargetGroupAndServerDef.SRVREF_PRI_STEP.LOW, GetTargetGroupAndServerDef.SRVREF_LIST_KIND.GRP_L_SRV, allSrvList);
                if (retCode != (int)Common.FUNCTION_RESULT.SUCCESS)
                {
                    PartsLog.Logger(DLevel.WARN, "Logical Server List.   GetServerList() is Error.");
                    ThrowFailStatusException(Resource.Search_ServerListError, serverGroup.Name);
                }
                List<GetTargetGroupAndServerListElm> serverList1 = new List<GetTargetGroupAndServerListElm>();
                List<GetTargetGroupAndServerListElm> serverList2 = new List<GetTargetGroupAndServerListElm>();
                // lockedList gathers ids as candidates are enumerated through GetLockedList, and
                // utility.Unlock receives it on every failure exit. upInfoStore is shared by every
                // CheckMachineCount call, so that bookkeeping carries over from one pass to the
                // next.
                List<Guid> lockedList = new List<Guid>();
                Dictionary<Guid, bool> upInfoStore = new Dictionary<Guid, bool>();

                // The second utility, built with the extra true argument, runs only the TYPE_OFF
                // checks of the shutdown passes. utility handles locking, unlocking and the
                // condChk checks.
                using (GetTargetGroupAndServerUtl WorkMachine = new GetTargetGroupAndServerUtl(this, true))
                {
                    // Entries with any other eServerStatus are dropped and never considered by any
                    // pass.
                    foreach (GetTargetGroupAndServerListElm srvElm in allSrvList)
                    {
                        /* 冗長構成の筐体がまったく使用されていないもの */
                        if (GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_WORK == srvElm.eServerStatus)
                        {
                            serverList1.Add(srvElm);
                        }
                        /* 冗長構成の筐体が自グループで使用中であるもの */
                        else if (GetTargetGroupAndServerDef.SRVREF_SRV_STS.MY_GRP_WORK == srvElm.eServerStatus)
                        {
                            serverList2.Add(srvElm);
                        }
                    }

                    // Counters for the status text. serverCount is the list size and checkedCount
                    // the entries GetLockedList actually yielded. The others count why an entry
                    // was skipped.
                    int serverCount = serverList1.Count;
                    int checkedCount = 0;
                    int inProcessCount = 0;
                    int faultedCount = 0;
                    int maintenanceCount = 0;
                    int powerOffCount = 0;
                    int abortCount = 0;
                    int minCount = 0;

                    // With PowerFlag set, the search always ends inside this block: a match
                    // returns and a miss in both lists throws. The delete phases after it run only
                    // when PowerFlag is false.
                    if (powerFlag == true)
                    {
                        StatusDescription = Resource.Search_ShutdownMultiGroup;
                        foreach (GetTargetGroupAndServerListElm srvElm in utility.GetLockedList(serverList1, lockedList))
                        {
                            checkedCount++;
                            try
                            {
                                // Expected machine states arrive as typed exceptions, and each one
                                // is tallied and skipped. DedicatedException is counted together
                                // with in-process entries.
                                retCode = WorkMachine.CheckServerCondition(srvElm.PhysicalServer, GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_OFF);
                            }
                            catch (InProcessException)
                            {
                                inProcessCount++;
                                continue;
                            }
                            catch (FaultedException)
                            {
                                faultedCount++;
                                continue;
                            }
                            catch (MaintenanceException)
                            {
                                maintenanceCount++;
                                continue;
                            }
                            catch (PowerOffException)
                            {
                                powerOffCount++;
                                continue;
                            }
                            catch (DedicatedException)
                            {
                                inProcessCount++;
                                continue;
                            }
                            // With ChkMinMachine, an entry whose machine is ABORT, or whose model
                            // group fails CheckMachineCount, is skipped and counted in abortCount
                            // or minCount.
                            if (chkMinMachine)
                            {
                                if (srvElm.PhysicalServer.ExecuteStatus == ExecuteStatus.ABORT)
                                {
                                    abortCount++;
                                    continue;
                                }
                                bool upFlag = utility.CheckMachineCount(upInfoStore, srvElm.ModelGroup, false);
                                if (!upFlag)
                                {
                                    minCount++;
                                    continue;
                                }
                            }
                            // Both SUCCESS and FAIL_POWER_OFF make this server the match, so a
                            // machine that is already off qualifies as well.
                            if (retCode == (int)Common.FUNCTION_RESULT.FAIL_POWER_OFF || retCode == (int)Common.FUNCTION_RESULT.SUCCESS)
                            {
                                matchedElm = srvElm;
                                foundFlag = true;

                                // The first accepted server is stored and the method returns at
                                // once. Locks recorded in lockedList stay held on this exit.
                                retCode = SetTableForDelete(PartsParams, matchedElm);
                                if (retCode == (int)Common.FUNCTION_RESULT.SUCCESS) {
                                    return;
                                }
                                PartsLog.Logger(DLevel.WARN, "SetTableForDelete() is Error.");
                                utility.Unlock(lockedList);
                                ThrowFailStatusException(Resource.Search_FailedToStore);
                            }
                        }
                        // The second figure in the summary is serverCount - checkedCount +
                        // inProcessCount. For example, 5 servers with 3 yielded and 1 in process
                        // gives 5 - 3 + 1 = 3, which is the entries not reached plus the
                        // in-process ones.
                        if (!foundFlag)
                        {
                            // Locks taken while walking serverList1 are released before
                            // serverList2 is locked and tried.
                            utility.Unlock(lockedList);
                            StatusDescription = Resource.Search_ErrorShutdownMultiGroup;
                            StatusDescription = string.Format(Resource.Search_CheckTypeOff, serverCount, serverCount - checkedCount + inProcessCount, faultedCount, maintenanceCount, powerOffCount);
                            if (chkMinMachine)
                            {
                                StatusDescription = string.Format(Resource.Search_AbortCount, abortCount);
                                StatusDescription = string.Format(Resource.Search_MinCount, minCount);
                            }
                            StatusDescription = Resource.Search_ShutdownOwnGroup;
                            // Every counter restarts, so the own-group summary reflects
                            // serverList2 alone.
                            serverCount = serverList2.Count;
                            checkedCount = 0;
                            inProcessCount = 0;
                            faultedCount = 0;
                            maintenanceCount = 0;
                            powerOffCount = 0;
                            abortCount = 0;
                            minCount = 0;
                            // This pass mirrors the one above, including the TYPE_OFF check, the
                            // min-count rules and the acceptance of FAIL_POWER_OFF.
                            foreach (GetTargetGroupAndServerListElm srvElm in utility.GetLockedList(serverList2, lockedList))
                            {
                                checkedCount++;
                                try
                                {
                                    retCode = WorkMachine.CheckServerCondition(srvElm.PhysicalServer, GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_OFF);
                                }
                                catch (InProcessException)
                                {
                                    inProcessCount++;
                                    continue;
                                }
                                catch (FaultedException)
                                {
                                    faultedCount++;
                                    continue;
                                }
                                catch (MaintenanceException)
                                {
                                    maintenanceCount++;
                                    continue;
                                }
                                catch (PowerOffException)
                                {
                                    powerOffCount++;
                                    continue;
                                }
                                catch (DedicatedException)
                                {
                                    inProcessCount++;
                                    continue;
                                }
                                if (chkMinMachine)
                                {
                                    if (srvElm.PhysicalServer.ExecuteStatus == ExecuteStatus.ABORT)
                                    {
                                        abortCount++;
                                        continue;
                                    }
                                    bool upFlag = utility.CheckMachineCount(upInfoStore, srvElm.ModelGroup, false);
                                    if (!upFlag)
                                    {
                                        minCount++;
                                        continue;
                                    }
                                }
                                if (retCode == (int)Common.FUNCTION_RESULT.FAIL_POWER_OFF || retCode == (int)Common.FUNCTION_RESULT.SUCCESS)
                                {
                                    matchedElm = srvElm;
                                    foundFlag = true;

                                    retCode = SetTableForDelete(PartsParams, matchedElm);
                                    if (retCode == (int)Common.FUNCTION_RESULT.SUCCESS) {
                                        return;
                                    }
                                    PartsLog.Logger(DLevel.WARN, "SetTableForDelete() is Error.");
                                    utility.Unlock(lockedList);
                                    ThrowFailStatusException(Resource.Search_FailedToStore);
                                }
                            }
                            // No shut-down candidate exists in either list, so the summary is
                            // written, the locks are released and the search fails.
                            if (!foundFlag)
                            {
                                StatusDescription = Resource.Search_ErrorShutdownOwnGroup;
                                StatusDescription = string.Format(Resource.Search_CheckTypeOff, serverCount, serverCount - checkedCount + inProcessCount, faultedCount, maintenanceCount, powerOffCount);
                                if (chkMinMachine)
                                {
                                    StatusDescription = string.Format(Resource.Search_AbortCount, abortCount);
                                    StatusDescription = string.Format(Resource.Search_MinCount, minCount);
                                }
                                utility.Unlock(lockedList);
                                ThrowFailStatusException(Resource.Search_Error);
                            }
                        }
                    }

                    // Delete phase 1 starts with all counters still zero, because the PowerFlag
                    // block never falls through to here.
                    StatusDescription = Resource.Search_DeletePhase1;
                    foreach (GetTargetGroupAndServerListElm srvElm in utility.GetLockedList(serverList1, lockedList))
                    {
                        checkedCount++;
                        try
                        {
                            // Only InProcess, Maintenance and Dedicated exceptions are caught
                            // here. Any other exception from CheckServerCondition leaves Invoke
                            // without the explicit Unlock calls of the failure branches.
                            retCode = utility.CheckServerCondition(srvElm.PhysicalServer, condChk);
                        }
                        catch (InProcessException)
                        {
                            inProcessCount++;
                            continue;
                        }
                        catch (MaintenanceException)
                        {
                            maintenanceCount++;
                            continue;
                        }
                        catch (DedicatedException)
                        {
                            inProcessCount++;
                            continue;
                        }
                        // The same ABORT and CheckMachineCount skips as the shutdown passes apply,
                        // still sharing upInfoStore.
                        if (chkMinMachine)
                        {
                            if (srvElm.PhysicalServer.ExecuteStatus == ExecuteStatus.ABORT)
                            {
                                abortCount++;
                                continue;
                            }
                            bool upFlag = utility.CheckMachineCount(upInfoStore, srvElm.ModelGroup, false);
                            if (!upFlag)
                            {
                                minCount++;
                                continue;
                            }
                        }
                        // Only SUCCESS accepts a server here, unlike the shutdown passes, and
                        // break keeps the first match.
                        if (retCode == (int)Common.FUNCTION_RESULT.SUCCESS)
                        {
                            if (GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_WORK == srvElm.eServerStatus)
                            {                                           /* 冗長構成筐体がまったくつかわれていないとき */
                                matchedElm = srvElm;
                                foundFlag = true;
                                break;
                            }
                        }
                    }
                    // Phase 1 found nothing, so its locks are released and its summary written
                    // before phase 2 tries serverList2.
                    if (!foundFlag)
                    {
                        utility.Unlock(lockedList);
                        StatusDescription = Resource.Search_ErrorMultiGroup;
                        if (poolFlag)
                        {
                            // The TYPE_B summary includes maintenanceCount and the TYPE_D summary
                            // does not, matching which check condChk ran.
                            StatusDescription = string.Format(Resource.Search_CheckTypeB, serverCount, serverCount - checkedCount + inProcessCount, maintenanceCount);
                        }
                        else
                        {
                            StatusDescription = string.Format(Resource.Search_CheckTypeD, serverCount, serverCount - checkedCount + inProcessCount);
                        }
                        if (chkMinMachine)
                        {
                            StatusDescription = string.Format(Resource.Search_AbortCount, abortCount);
                            StatusDescription = string.Format(Resource.Search_MinCount, minCount);
                        }
                        StatusDescription = Resource.Search_DeletePhase2;
                        // faultedCount and powerOffCount are not reset because the delete
                        // summaries never use them.
                        serverCount = serverList2.Count;
                        minCount = 0;
                        inProcessCount = 0;
                        maintenanceCount = 0;
                        checkedCount = 0;
                        abortCount = 0;
                        // Phase 2 runs the same condChk check and skips over serverList2,
                        // accepting MY_GRP_WORK entries.
                        foreach (GetTargetGroupAndServerListElm srvElm in utility.GetLockedList(serverList2, lockedList))
                        {
                            checkedCount++;
                            try
                            {
                                retCode = utility.CheckServerCondition(srvElm.PhysicalServer, condChk);
                            }
                            catch (InProcessException)
                            {
                                inProcessCount++;
                                continue;
                            }
                            catch (MaintenanceException)
                            {
                                maintenanceCount++;
                                continue;
                            }
                            catch (DedicatedException)
                            {
                                inProcessCount++;
                                continue;
                            }
                            if (chkMinMachine)
                            {
                                if (srvElm.PhysicalServer.ExecuteStatus == ExecuteStatus.ABORT)
                                {
                                    abortCount++;
                                    continue;
                                }
                                bool upFlag = utility.CheckMachineCount(upInfoStore, srvElm.ModelGroup, false);
                                if (!upFlag)
                                {
                                    minCount++;
                                    continue;
                                }
                            }
                            if (retCode == (int)Common.FUNCTION_RESULT.SUCCESS)
                            {
                                if (GetTargetGroupAndServerDef.SRVREF_SRV_STS.MY_GRP_WORK == srvElm.eServerStatus)
                                {           /* 自グループで使われているもの */
                                    matchedElm = srvElm;
                                    foundFlag = true;
                                    break;
                                }
                            }
                        }
                    }
                    // A match from either delete phase is stored here. Phase 2 runs only when
                    // phase 1 found nothing.
                    if (foundFlag)
                    {                 /* 条件にあうものが見つかった場合 */
                        // On success the method returns with the locks in lockedList still held.
                        retCode = SetTableForDelete(PartsParams, matchedElm);
                        if (retCode == (int)Common.FUNCTION_RESULT.SUCCESS) {
                            return;
                        }

                        PartsLog.Logger(DLevel.WARN, "SetTableForDelete() is Error.");
                        utility.Unlock(lockedList);
                        // 移設先／減設先の確定中にエラーが発生しました。
                        ThrowFailStatusException(Resource.Search_Error);
                    }

                    // Reached only when both delete phases failed, so serverCount and the counters
                    // now describe serverList2.
                    StatusDescription = Resource.Search_ErrorOwnGroup;
                    if (poolFlag)
                    {
                        StatusDescription = string.Format(Resource.Search_CheckTypeB, serverCount, serverCount - checkedCount + inProcessCount, maintenanceCount);
                    }
                    else
                    {
                        StatusDescription = string.Format(Resource.Search_CheckTypeD, serverCount, serverCount - checkedCount + inProcessCount);
                    }
                    if (chkMinMachine)
                    {
                        StatusDescription = string.Format(Resource.Search_AbortCount, abortCount);
                        StatusDescription = string.Format(Resource.Search_MinCount, minCount);
                    }
                    // This second Unlock covers the locks taken while enumerating serverList2,
                    // since phase 1's locks were already released before phase 2.
                    utility.Unlock(lockedList);
                    // 移設先／減設先の確定中にエラーが発生しました。
                    ThrowFailStatusException(Resource.Search_Error);
                }
            }
        }

        /// <summary>
        /// 移設先／減設先情報を格納
        /// </summary>
        /// <param name="Data">指定のパラメータ</param>
        /// <param name="MatchedElm">検索時に一致したサーバグループ情報</param>
        /// <returns>正常終了:Common.FUNCTION_RESULT.SUCCESS</returns>
        private static int SetTableForDelete(Dictionary<string, object> Data,
                                            GetTargetGroupAndServerListElm MatchedElm)
        {
            // The SERVER entry held the requested Machine on input and is overwritten with the
            // match's logical server. The work and model groups fill the two output keys.
            Data[WORKGROUP] = MatchedElm.WorkGroup;
            Data[MODELGROUP] = MatchedElm.ModelGroup;
            Data[SERVER] = MatchedElm.LogicalServer;
            // Returns SUCCESS on every call. A null MatchedElm would throw on its first member
            // access instead.
            return (int)Common.FUNCTION_RESULT.SUCCESS;
        }
    }
}
