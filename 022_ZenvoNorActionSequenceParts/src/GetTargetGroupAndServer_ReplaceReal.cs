/*
 * Picks the physical server that will replace a given machine and writes the pair back into
 * PartsParams for later parts. Invoke locks the source machine and its server definition, finds
 * its model group, rejects virtual groups, and fills ElmServerCheck through SpecifiedMachine. If a
 * destination server is supplied, it is only validated and stored. Otherwise the search runs in up
 * to three phases: own group pool, shared group pool and, only in SPARE_POOL reference mode,
 * servers in no group. The search stops at the first candidate that passes the condition and
 * storage checks. All phases share LockedIDlist, which is handed to Util.Unlock when a phase ends
 * without a candidate, and SetTableForReplace writes the result.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor;
using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.ActionSequence.Parts
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using MachineManagedSubStatus = ZenvoNor.ManagedSubStatus;
    /// <summary>
    /// 交換実行ジョブ - 交換対象サーバ特定Parts(非仮想サーバ対応)
    /// 空きサーバから交換対象サーバを特定する。
    /// </summary>
    public class GetTargetGroupAndServer_ReplaceReal : PartBase
    {
        /// <summary>
        /// These are keys into PartsParams; the same strings are read as inputs and written as
        /// outputs, so renaming one breaks the hand-off between parts.
        /// </summary>
        private const string SRVSEARCHTYPE = "SrvSearchType";
        private const string MACHINE = "Machine";
        private const string WORKGROUP = "WorkGroup";
        private const string MODELGROUP = "ModelGroup";
        private const string SERVERDEFINITION = "ServerDefinition";
        private const string DSTPSERVER = "DstPServer";
        private const string DSTSRVFROM = "DstSrvFrom";
        private const string SRCSRVFROM = "SrcSrvFrom";
        private const string ISCHANGESRVFROM = "IsChangeSrvFrom";
        private const string LOGICALMACHINEFLAG = "logicalMachineFlag";


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetTargetGroupAndServer_ReplaceReal()
        {
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.GetTargetGroupAndServer_ReplaceReal_PartsDescription;

            // PartsParamsのKey,Type登録
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SRVSEARCHTYPE, typeof(string)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(ZenvoNor.Model.Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(DSTPSERVER, typeof(ZenvoNor.Model.Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(WORKGROUP, typeof(ZenvoNor.Model.ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MODELGROUP, typeof(ZenvoNor.Model.ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(ZenvoNor.Model.ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(DSTSRVFROM, typeof(string)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SRCSRVFROM, typeof(string)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISCHANGESRVFROM, typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(LOGICALMACHINEFLAG, typeof(bool)));

            // LockTarget登録
            this.LockTarget.AddLockTargetKey(MACHINE, ActionSequence.ASLockManager.LockAction.Force_Lock_for_New_Object, false);
        }

        /// <summary>
        /// パーツ実行的を記述したメソッドです。
        /// </summary>
        public override void Invoke()
        {
            try
            {
                // Util wraps the helper calls for this part and is disposed when the block is
                // left, whether by return or by exception.
                using (GetTargetGroupAndServerUtl Util = new GetTargetGroupAndServerUtl(this))
                {
                    // ElmServerCheck describes the source side (groups, logical server, reference
                    // mode), while ElmCandidatedServer ends up holding the chosen replacement.
                    GetTargetGroupAndServerListElm ElmServerCheck = new GetTargetGroupAndServerListElm();
                    GetTargetGroupAndServerListElm ElmCandidatedServer = new GetTargetGroupAndServerListElm();
                    bool Ret = false;
                    // retVal carries the helpers' result codes, where 0 means success and any
                    // nonzero value is treated as failure.
                    int retVal = -1;
                    Machine machine = null;   // 検索対象サーバ
                    Machine dstPServer = null;// 指定された交換先サーバ
                    ServerGroup modelGroup = null; // モデルサーバグループ
                    List<GetTargetGroupAndServerListElm> GroupPServerList = new List<GetTargetGroupAndServerListElm>(); // 自グループのサーバ
                    List<GetTargetGroupAndServerListElm> NonGroupPServerList = new List<GetTargetGroupAndServerListElm>();// 未所属サーバ


                    // The search type is passed straight to SpecifiedMachine; a missing or
                    // non-string value arrives there as null.
                    string SrvSearchType = this.PartsParams[SRVSEARCHTYPE] as string;

                    PartsLog.Logger(DLevel.DEBUG, "Start InvokeForReplace.");

                    //検索対象サーバ情報を取得
                    machine = PartsParams[MACHINE] as Machine;
                    // A null machine throws through ThrowArgumentNullException, even though the
                    // log line calls it the logical server.
                    if (machine == null)
                    {
                        PartsLog.Logger(DLevel.ERROR, "logicalSrv is null.");
                        ThrowArgumentNullException(MACHINE);
                    }

                    Machine LockedMachine = null;
                    // Locks the source machine with the existing-object action, and the part stops
                    // if the lock fails. When TryLock hands back an object, that instance replaces
                    // the parameter so later checks use it.
                    if( !Util.TryLock( machine, ActionSequence.ASLockManager.LockAction.Lock_for_Exist_Object, out LockedMachine ) )
                    {
                        ThrowFailStatusException( string.Format( Resource.Search_LockFail, machine.Name ) );
                    }
                    if( LockedMachine != null )
                    {
                        machine = LockedMachine;
                    }
                    // The flag is set only when every IsLogicalMachine bit is present; otherwise
                    // the return value is left untouched rather than set to false.
                    if ((((int)machine.MachineSubType) & (int)MachineSubType.IsLogicalMachine) == (int)MachineSubType.IsLogicalMachine) // 変数のビットだけ取り出す
                    {
                        SetReturnValue(LOGICALMACHINEFLAG, true);
                    }
                    // The source's server definition is locked with the new-object action and
                    // written back under ServerDefinition. It is therefore both the reference for
                    // every condition check below and an output of this part.
                    ServerDefinition serDef = DataAccess.ServerDefinition.Read( machine );
                    ServerDefinition LockedServerDef = null;
                    if( !Util.TryLock( serDef, ActionSequence.ASLockManager.LockAction.Force_Lock_for_New_Object, out LockedServerDef ) )
                    {
                        ThrowFailStatusException( string.Format( Resource.Search_LockFail, serDef.HostName ) );
                    }
                    if( LockedServerDef != null )
                    {
                        serDef = LockedServerDef;
                    }
                    PartsParams[SERVERDEFINITION] = serDef;


                    //検索対象サーバのサーバグループIDをモデルサーバグループIDとして使用
                    retVal = Util.GetModelGrpIDFromLogicalSrvID(machine, out modelGroup);
                    // Any nonzero code from the model-group lookup ends the part; on success,
                    // modelGroup is the source machine's group.
                    if (0 != retVal)
                    {
                        PartsLog.Logger(DLevel.CRITICAL, "GetModelGrpIDFromLogicalSrvID() is Error");
                        ThrowFailStatusException(string.Format(Resource.Search_FailedToGetModelGroup, machine.Name));
                    }

                    // ServergroupのTypeがVMの場合は、処理を抜ける
                    if (ServerGroupType.Virtual == modelGroup.Type)
                    {
                        // Virtual model groups are refused with NotSupportedException, which the
                        // outer catch turns into ThrowNotSupportedException.
                        PartsLog.Logger(DLevel.ERROR, "Modelservergroup's type is VM. :{0}", modelGroup.Type.ToString());
                        throw new NotSupportedException(Resource.GetTargetGroupAndServer_Replace_Type_NotSupport);
                    }

                    // 指定空きサーバ待機グループの取得
                    retVal = Util.SpecifiedMachine(SrvSearchType, machine, modelGroup, ref ElmServerCheck, ref ElmServerCheck);
                    // SpecifiedMachine fills ElmServerCheck. Its groups and reference mode are
                    // used later by the destination check, the no-group match and the phase-3
                    // gate.
                    if (0 != retVal)
                    {
                        PartsLog.Logger(DLevel.CRITICAL, "SpecifiedMachine() is Error.");
                        ThrowFailStatusException(Resource.Search_Error);
                    }

                    // 交換先サーバチェック
                    dstPServer = PartsParams[DSTPSERVER] as Machine;
                    // A supplied destination skips all searching. It must lock, not be
                    // DeletePending, not be running, be Managed, pass the TYPE_D check, satisfy
                    // the storage check and yield its info, in that order; the first failure
                    // throws.
                    if (dstPServer != null)
                    {
                        Machine LockedObj = null;
                        if( !Util.TryLock( dstPServer, ActionSequence.ASLockManager.LockAction.Force_Lock_for_New_Object, out LockedObj ) )
                        {
                            ThrowFailStatusException( string.Format( Resource.Search_LockFail, dstPServer.Name ) );
                        }
                        if( LockedObj != null )
                        {
                            dstPServer = LockedObj;
                        }

                        // 交換先のサーバが DeletePendingの場合、例外を投げる。

                        if ((((int)dstPServer.ManagedSubStatus) & (int)MachineManagedSubStatus.DeletePending) == (int)MachineManagedSubStatus.DeletePending)
                        {
                            // Only the DeletePending bits are tested, so other status bits do not
                            // matter here.
                            ThrowFailStatusException(Resource.Search_DeletePending);
                        }

                        // 交換先のサーバがRunning状態の場合、例外を投げる
                        if (true == DataAccess.Machine.IsRunning(dstPServer))
                        {
                            PartsLog.Logger(DLevel.ERROR, string.Format("The specified machine '{0}' is running.", dstPServer.Name));
                            ThrowFailStatusException(Resource.IsRunningMachine_Running);
                        }

                        // 交換先のサーバがManaged状態の場合、例外を投げる
                        if (dstPServer.ManagedStatus != ManagedStatus.Managed)
                        {
                            // Any status other than Managed is rejected, not only Unmanaged.
                            PartsLog.Logger(DLevel.ERROR, string.Format("The status of the specified machine '{0}' is 'Unmanaged'", dstPServer.Name));
                            ThrowFailStatusException(string.Format(Resource.Search_Managed, dstPServer.Name));
                        }

                        // 交換先のサーバの条件チェック
                        retVal = Util.CheckServerCondition(dstPServer, ElmServerCheck.ModelGroup, serDef,
                                                            GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_D);
                        // TYPE_D is the check kind used only for an explicitly given destination;
                        // it runs against the source's model group taken from ElmServerCheck.
                        if (0 != retVal)
                        {
                            PartsLog.Logger(DLevel.ERROR, "CheckServerCondition() is Error.");
                            ThrowFailStatusException(string.Format(Resource.Search_AddError, dstPServer.Name));
                        }

                        // NMP接続設定APのチェック
                        if (!Util.IsEnoughStorageSetting(dstPServer, serDef))
                        {
                            // The destination must satisfy IsEnoughStorageSetting for the source's
                            // server definition; otherwise the part stops with the storage message
                            // naming it.
                            PartsLog.Logger(DLevel.ERROR, "IsEnoughStorageSetting() is Error.");
                            ThrowFailStatusException(Resource.Search_CantConnectStorage, dstPServer.Name);
                        }

                        // 交換先情報の取得
                        retVal = Util.GetSrvInfoForElm(true, dstPServer, null, ref ElmCandidatedServer);
                        // Fills ElmCandidatedServer from the destination, so SetTableForReplace
                        // can read its PhysicalServer and iServerFrom.
                        if (0 != retVal)
                        {
                            PartsLog.Logger(DLevel.ERROR, "GetSrvInfoForElm() is Error.");
                            ThrowFailStatusException(string.Format(Resource.Search_FailedToGetMachineInfo, dstPServer.Name));
                        }

                        //返却IF値を格納
                        retVal = SetTableForReplace(this.PartsParams, ElmServerCheck, ElmCandidatedServer);
                        if (0 != retVal)
                        {
                            PartsLog.Logger(DLevel.ERROR, "SetTableForReplace() is Error.");
                            ThrowFailStatusException(Resource.Search_FailedToStore);
                        }
                        // Returning here leaves all three search phases unrun.
                        return;
                    }

                    // 検索フェーズ1 : 自グループのサーバプール(M,New)

                    // 自グループのサーバ
                    List<Guid> LockedIDlist = new List<Guid>();
                    // Phases 1 and 2 both draw from this one list, fetched with HIGH priority and
                    // the GRP_P_SRV kind.
                    GroupPServerList.Clear();
                    retVal = Util.GetServerList(modelGroup, GetTargetGroupAndServerDef.SRVREF_PRI_STEP.HIGH,
                    GetTargetGroupAndServerDef.SRVREF_LIST_KIND.GRP_P_SRV, GroupPServerList);

                    // A failed fetch or an empty list only sets a status message. Phases 1 and 2
                    // are skipped, and control falls through to the reference-mode check before
                    // phase 3.
                    if ((0 != retVal) || (0 >= GroupPServerList.Count))
                    {
                        this.StatusDescription = Resource.Search_NoMachineInOwnGroupPool;
                    }
                    else
                    {
                        this.StatusDescription = Resource.Search_ReplacePhase1;

                        // サーバ状態分にリストを分割
                        List<GetTargetGroupAndServerListElm> NonGroupRetPList = new List<GetTargetGroupAndServerListElm>();

                        List<GetTargetGroupAndServerListElm> NonGroupRetMSLList = new List<GetTargetGroupAndServerListElm>();

                        // Splits the list by status: GRP_POOL entries go to the phase-1 list,
                        // DUP_GRP_POOL entries go to the phase-2 list, and any other status is
                        // dropped.
                        foreach (GetTargetGroupAndServerListElm work in GroupPServerList)
                        {
                            if (work.eServerStatus == GetTargetGroupAndServerDef.SRVREF_SRV_STS.GRP_POOL)
                            {
                                NonGroupRetPList.Add(work);   // 自グループプールサーバ
                            }
                            else if (GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_POOL == work.eServerStatus)
                            {
                                NonGroupRetMSLList.Add(work);   // 共有グループプールサーバ
                            }
                        }

                        // カウント用
                        int Gpmachine_count = NonGroupRetPList.Count;           // 取得したマシンの数
                        // These counters feed the summary message after phase 1. Gpmachine_count
                        // is the list size, while Gpmachine_Count counts the entries actually
                        // visited.
                        int Gpmachine_Status = 0;                               // InProcessException時1UPする
                        int Gpmachine_fault = 0;                                // FaultedException時1UPする
                        int Gpmachine_DMTNC = 0;                                // MaintenanceException時1UPする
                        int Gpmachine_NC = 0;                                   // 条件チェック失敗時1UPする
                        int Gpmachine_Count = 0;                                // 処理を行った際、1UPする
                        int Gpmachine_StorageError = 0;                         // サーバに所属するHBAと、ストレージに登録されているHBA情報が一致しないとき

                        // Candidates are taken in list order from GetLockedList, which shares
                        // LockedIDlist with the later phases. The first entry that passes TYPE_A
                        // and the storage check is chosen.
                        foreach (GetTargetGroupAndServerListElm work in Util.GetLockedList( NonGroupRetPList, LockedIDlist ))
                        {
                            // Counted before the status filter, so skipped entries still add to
                            // the visited total.
                            Gpmachine_Count++;

                            // Only GRP_POOL entries are evaluated in phase 1; anything else counts
                            // as visited but is skipped.
                            if (work.eServerStatus != GetTargetGroupAndServerDef.SRVREF_SRV_STS.GRP_POOL)
                            {
                                continue;
                            }

                            PartsLog.Logger(DLevel.DETAIL, "Name of machine in group pool is {0}", work.PhysicalServer.Name);

                            try
                            {
                                // Each state exception from the condition check is counted by kind
                                // and the entry is skipped. DedicatedException shares the Status
                                // counter with InProcessException.
                                retVal = Util.CheckServerCondition(work.PhysicalServer, work.ModelGroup, serDef,
                                                    GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_A);
                            }
                            catch (InProcessException)
                            {
                                Gpmachine_Status++;
                                continue; // マシン状態:対象外
                            }
                            catch (FaultedException)
                            {
                                Gpmachine_fault++;
                                continue;
                            }
                            catch (MaintenanceException)
                            {
                                Gpmachine_DMTNC++;
                                continue;
                            }
                            catch (DedicatedException)         // ダミー機器かのチェック
                            {
                                // 認識した機器が、ダミー機器だった場合、次の機器へ
                                Gpmachine_Status++;
                                continue; // 対象外
                            }

                            // A nonzero code is a plain condition mismatch. A pass still needs
                            // IsEnoughStorageSetting, and a failure there is counted separately as
                            // a storage error.
                            if (0 != retVal)
                            {
                                Gpmachine_NC++;      // 検索条件に合致しない
                            }
                            else
                            {
                                if (!Util.IsEnoughStorageSetting(work.PhysicalServer, serDef))
                                {
                                    // 関連付かれているストレージのチェック回数をカウント
                                    Gpmachine_StorageError++;
                                }
                                else
                                {
                                    // The chosen entry is kept in ElmCandidatedServer and the loop
                                    // stops, leaving the remaining entries unchecked.
                                    ElmCandidatedServer = work;
                                    Ret = true;
                                    break;
                                }
                            }
                        }
                        // Ret becomes true only through the break above, so reaching Unlock below
                        // means every visited entry was rejected.
                        if (true == Ret)
                        {
                            retVal = SetTableForReplace(this.PartsParams, ElmServerCheck, ElmCandidatedServer);
                            if (0 != retVal)
                            {
                                PartsLog.Logger(DLevel.ERROR, "SetTableForReplace() is Error");
                                ThrowFailStatusException(Resource.Search_Error);
                            }
                            return;
                        }
                        // LockedIDlist is passed to Unlock once phase 1 has no candidate, and the
                        // same list object is reused by phase 2.
                        Util.Unlock( LockedIDlist );
                        // 検索1のエラーカウントを作成
                        this.StatusDescription = Resource.Search_ErrorOwnGroupPool;
                        // The second figure is the entries not visited plus those counted as
                        // Status. For example, 5 entries with 3 yielded by GetLockedList and 1
                        // InProcessException give 5 - 3 + 1 = 3.
                        this.StatusDescription = string.Format(Resource.Search_CheckTypeA3,
                                                            Gpmachine_count, (Gpmachine_count - Gpmachine_Count + Gpmachine_Status),
                                                            Gpmachine_fault, Gpmachine_DMTNC, Gpmachine_NC);

                        // The storage message is added only when at least one candidate failed
                        // IsEnoughStorageSetting.
                        if (Gpmachine_StorageError > 0)
                        {
                            this.StatusDescription = string.Format(Resource.Search_NothaveHBA, Gpmachine_StorageError);
                        }

                        this.StatusDescription = Resource.Search_ReplacePhase2;

                        // 検索フェーズ2 : 共有グループプール

                        // 検索
                        int Gpmachine_count_Mult = NonGroupRetMSLList.Count;           // 取得したマシンの数
                        // Phase 2 repeats phase 1 over the DUP_GRP_POOL entries with its own
                        // counters, and it is reached only when phase 1 finds nothing.
                        int Gpmachine_Status_Mult = 0;                                 // InProcessException時1UPする
                        int Gpmachine_fault_Mult = 0;                                  // FaultedException時1UPする
                        int Gpmachine_DMTNC_Mult = 0;                                  // MaintenanceException時1UPする
                        int Gpmachine_NC_Mult = 0;                                     // 条件チェック失敗時1UPする
                        int Gpmachine_Count_Mult = 0;                                  // 処理を行った際、1UPする
                        int Gpmachine_StorageError_Mult = 0;                           // サーバに所属するHBAと、ストレージに登録されているHBA情報が一致しないとき

                        // 検索フェーズ2 : 共有グループプール

                        // 検索
                        foreach (GetTargetGroupAndServerListElm work in Util.GetLockedList( NonGroupRetMSLList, LockedIDlist ))
                        {
                            Gpmachine_Count_Mult++;

                            // Only DUP_GRP_POOL entries are evaluated in phase 2; the visited
                            // counter has already been incremented.
                            if (GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_POOL != work.eServerStatus)
                            {
                                continue;
                            }
                            PartsLog.Logger(DLevel.DETAIL, "Name of machine in group pool which is shared is {0}", work.PhysicalServer.Name);

                            try
                            {
                                // Runs the same TYPE_A check against the entry's own model group
                                // and the source's server definition.
                                retVal = Util.CheckServerCondition(work.PhysicalServer, work.ModelGroup, serDef,
                                                    GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_A);
                            }
                            catch (InProcessException)
                            {
                                Gpmachine_Status_Mult++;
                                continue; // マシン状態:対象外
                            }
                            catch (FaultedException)
                            {
                                Gpmachine_fault_Mult++;
                                continue;
                            }
                            catch (MaintenanceException)
                            {
                                Gpmachine_DMTNC_Mult++;
                                continue;
                            }
                            catch (DedicatedException)         // ダミー機器かのチェック
                            {
                                // 認識した機器が、ダミー機器だった場合、次の機器へ
                                Gpmachine_Status_Mult++;
                                continue; // 対象外
                            }

                            if (0 != retVal)
                            {
                                Gpmachine_NC_Mult++;      // 検索条件に合致しない
                            }
                            else
                            {
                                if (!Util.IsEnoughStorageSetting(work.PhysicalServer, serDef))
                                {
                                    // 関連付かれているストレージのチェック回数をカウント
                                    Gpmachine_StorageError_Mult++;
                                }
                                else
                                {
                                    ElmCandidatedServer = work;
                                    Ret = true;
                                    break;
                                }
                            }
                        }
                        // A phase-2 match is stored exactly like a phase-1 match and ends the
                        // part.
                        if (true == Ret)
                        {
                            retVal = SetTableForReplace(this.PartsParams, ElmServerCheck, ElmCandidatedServer);
                            if (0 != retVal)
                            {
                                PartsLog.Logger(DLevel.CRITICAL, "SetTableForReplace() is Error.");
                                ThrowFailStatusException(Resource.Search_Error);
                            }
                            return;  // 候補サーバが見つかりました。
                        }
                        Util.Unlock( LockedIDlist );
                        // 検索1のエラーカウントを作成
                        this.StatusDescription = Resource.Search_ErrorMultiGroupPool;
                        // Uses the same formula as phase 1, applied to the phase-2 counters.
                        this.StatusDescription = string.Format(Resource.Search_CheckTypeA3,
                                                            Gpmachine_count_Mult, (Gpmachine_count_Mult - Gpmachine_Count_Mult + Gpmachine_Status_Mult),
                                                            Gpmachine_fault_Mult, Gpmachine_DMTNC_Mult, Gpmachine_NC_Mult);

                        if (Gpmachine_StorageError_Mult > 0)
                        {
                            this.StatusDescription = string.Format(Resource.Search_NothaveHBA, Gpmachine_StorageError_Mult);
                        }
                    }

                    // 検索場所が「自グループプールのみ」の場合は終了処理を行う
                    if (ElmServerCheck.iServerReferenceMode != (int)GetTargetGroupAndServerDef.SRVREF_MODE.SPARE_POOL)
                    {
                        // Phase 3 runs only when the reference mode in ElmServerCheck is
                        // SPARE_POOL. Any other mode ends the search here with an error, including
                        // when phases 1 and 2 were skipped.
                        PartsLog.Logger(DLevel.CRITICAL, "ServerSearchMode is SRVREF_MODE_ALSO_SHARED_POOL. {0}",
                            ElmServerCheck.iServerReferenceMode.ToString());
                        ThrowFailStatusException(Resource.Search_Error);
                    }

                    // 検索フェーズ3 : グループプール

                    this.StatusDescription = Resource.Search_ReplacePhase3;

                    // 所属モデル・サーバプール
                    NonGroupPServerList.Clear();
                    // Unlike in phase 1, a failed fetch of the no-group list is fatal, while an
                    // empty list simply leads to the final failure below.
                    retVal = Util.GetServerList(modelGroup, GetTargetGroupAndServerDef.SRVREF_PRI_STEP.HIGH,
                                                GetTargetGroupAndServerDef.SRVREF_LIST_KIND.NONGRP_P_SRV, NonGroupPServerList);

                    // 未所属のサーバ
                    // 仮想マシンサーバの処理の為、ソートしておく
                    if (retVal != 0)
                    {
                        PartsLog.Logger(DLevel.CRITICAL, "No Belong to any group server. GetServerList() is Error.");
                        ThrowFailStatusException(Resource.Search_Error);
                    }
                    // 仮想関係の処理
                    NonGroupPServerList.Sort(new ElmMachineTypeCompare());
                    // The list is sorted with ElmMachineTypeCompare before locking, and the first
                    // entry that passes every filter wins, so the comparer decides which machine
                    // type is preferred.
                    foreach (GetTargetGroupAndServerListElm work in Util.GetLockedList( NonGroupPServerList, LockedIDlist ))
                    {
                        if (null == modelGroup)
                        {
                            PartsLog.Logger(DLevel.CRITICAL, "modelServerGroup is null. Error");
                            ThrowFailStatusException(Resource.Search_Error);
                        }

                        // Filters by model group type. A Physical group skips any candidate
                        // carrying any VirtualMachine or VMServer bit, and groups that are neither
                        // Physical nor VMServer apply no type filter here.
                        if (ServerGroupType.Physical == modelGroup.Type)
                        {
                            if ((((UInt32)MachineType.VirtualMachine & (UInt32)work.PhysicalServer.Type) > 0)
                                || (((UInt32)MachineType.VMServer & (UInt32)work.PhysicalServer.Type) > 0))
                            {
                                PartsLog.Logger(DLevel.DEBUG,
                                    "modelServerGroup's type is Physical but candidate machine's type is VirtualMachine or VMServer, continue.");
                                continue;
                            }
                        }
                        else if (ServerGroupType.VMServer == modelGroup.Type)
                        {
                            // A VMServer group skips candidates that have all VirtualMachine bits.
                            // A candidate with all VMServer bits is kept only when
                            // IsInstallScenario is true. For example, an existing VMServer without
                            // an install scenario is skipped, while a candidate lacking the
                            // VMServer bits passes this filter.
                            if (((UInt32)MachineType.VirtualMachine) == ((UInt32)MachineType.VirtualMachine & (UInt32)work.PhysicalServer.Type))
                            {
                                PartsLog.Logger(DLevel.DEBUG,
                                    "modelServerGroup's type is VMServer but candidate machine's type is VirtualMachine, continue.");
                                continue;
                            }
                            else
                            {
                                //イメージが展開されていれば除外
                                bool IsInstallScenario = CheckOSInstallImage.IsInstallScenario(modelGroup, serDef, work.PhysicalServer);
                                if (((UInt32)MachineType.VMServer) == ((UInt32)MachineType.VMServer & (UInt32)work.PhysicalServer.Type) && !IsInstallScenario)
                                {
                                    PartsLog.Logger(DLevel.DEBUG,
                                        "modelServerGroup's type is VMServer but candidate machine's type is VMServer, continue.");
                                    continue;
                                }
                            }
                        }

                        try
                        {
                            // Phase 3 uses the TYPE_C check against the model group itself. Only
                            // FailOperationException is turned into a skip, so any other exception
                            // from it leaves Invoke.
                            retVal = Util.CheckServerCondition(work.PhysicalServer, modelGroup, serDef,
                                                GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_C);
                        }
                        catch (FailOperationException)
                        {
                            continue;
                        }

                        if (0 != retVal) { continue; }

                        // The candidate must also match the source's model group, work group,
                        // machine and server definition, and pass the storage check; any failure
                        // skips it without counting.
                        retVal = Util.CheckMatchedNonGrpServer(work.PhysicalServer, ElmServerCheck.ModelGroup,
                            ElmServerCheck.WorkGroup, machine, serDef);
                        if (0 != retVal) { continue; }
                        if (!Util.IsEnoughStorageSetting(work.PhysicalServer, serDef))
                        {
                            // 関連付かれているストレージのチェック回数をカウント
                            continue;
                        }

                        // The first entry to survive all phase-3 filters is chosen, and the loop
                        // stops.
                        ElmCandidatedServer = work;
                        Ret = true;
                        break;
                    }
                    // A phase-3 match is stored and ends the part; otherwise LockedIDlist goes to
                    // Unlock and the part fails with the generic search error.
                    if (true == Ret)
                    {
                        // 返却IF値を格納
                        retVal = SetTableForReplace(this.PartsParams, ElmServerCheck, ElmCandidatedServer);
                        if (0 != retVal)
                        {
                            PartsLog.Logger(DLevel.CRITICAL, "SetTableForReplace() is Error.");
                            ThrowFailStatusException(Resource.Search_Error);
                        }
                        return;
                    }
                    Util.Unlock( LockedIDlist );
                    ThrowFailStatusException(Resource.Search_Error);
                }
            }
            catch (NotSupportedException tcex)
            {
                // Only NotSupportedException is converted, through ThrowNotSupportedException with
                // its message; every other exception is rethrown unchanged by the second catch.
                ThrowNotSupportedException(tcex.Message);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 検索された空きサーバをDataに格納する。
        /// 
        /// </summary>
        /// <param name="Data">Dictionary</param>
        /// <param name="MatchedSrcElm">GetTargetGroupAndServerListElm</param>
        /// <param name="MatchedDstElm">GetTargetGroupAndServerListElm</param>
        /// <returns></returns>
        private static int SetTableForReplace(Dictionary<string, object> Data, GetTargetGroupAndServerListElm MatchedSrcElm, GetTargetGroupAndServerListElm MatchedDstElm)
        {
            // Source-side values come from ElmServerCheck and destination-side values from the
            // chosen candidate. MACHINE is overwritten with the source element's LogicalServer,
            // and both server-from values are stored as strings.
            Data[WORKGROUP] = MatchedSrcElm.WorkGroup;
            Data[MODELGROUP] = MatchedSrcElm.ModelGroup;
            Data[MACHINE] = MatchedSrcElm.LogicalServer;
            Data[SRCSRVFROM] = MatchedSrcElm.iServerFrom.ToString();
            Data[DSTPSERVER] = MatchedDstElm.PhysicalServer;
            Data[DSTSRVFROM] = MatchedDstElm.iServerFrom.ToString();

            // 置換え先設定フラグの設定(SetTableForReplaceは交換先が存在する場合のみ実行される為、trueで設定)
            bool IsChangeSrvFrom = true;
            // The change flag is always true here, and the method returns 0 in every case.
            Data[ISCHANGESRVFROM] = IsChangeSrvFrom;
            // 終了
            return 0;
        }
    }
}
