/*
 * Picks the server, and its work and model groups, that a VM delete acts on, and writes them back
 * into the part parameters. The constructor declares the inputs and outputs, and the server group
 * as a lock key. Lock() adds the caller's server, if one is given, before the base lock runs.
 * Invoke() first locks the group. An explicit server is then resolved directly. Without one, a
 * PowerFlag run searches shut-down candidates in two ordered phases; otherwise it filters VM
 * servers and lets VMSFinder choose one. All success paths end in SetTableForVMDelete, and failure
 * paths release the collected locks and throw.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// VM削除用の対象取得サーバ部品
    /// </summary>
    public class GetTargetGroupAndServer_DeleteVM : PartBase
    {
        #region IN：部品パラメータキー文字列
        /// <summary>
        /// サーバの検索タイプキー
        /// </summary>
        private const string SRVSEARCHTYPE = "SrvSearchType";
        /// <summary>
        /// サーバグループキー
        /// </summary>
        private const string SERVERGROUP = "ServerGroup";
        /// <summary>
        /// サーバキー。
        /// </summary>
        private const string SERVER = "Server";
        /// <summary>
        /// 最大最少台数チェックキー
        /// </summary>
        private const string CHKMINMACHINE = "ChkMinMachine";
        /// <summary>
        /// 電源フラグキー
        /// </summary>
        private const string POWERFLAG = "PowerFlag";

        #endregion

        #region OUT：部品パラメータキー文字列

        /// <summary>
        /// 対象ワークグループキー
        /// </summary>
        private const string WORKGROUP = "WorkGroup";
        /// <summary>
        /// 対象モデルグループキー
        /// </summary>
        private const string MODELGROUP = "ModelGroup";

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetTargetGroupAndServer_DeleteVM()
        {
            #region 部品の説明
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.GetTargetGroupAndServer_DeleteVM_PartsDescription;
            #endregion

            #region IN：部品パラメータ追加

            //サーバの検索タイプ
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SRVSEARCHTYPE, typeof(String)));

            //サーバグループ
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ZenvoNor.Model.ServerGroup)));

            //サーバ(null可)
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVER, typeof(ZenvoNor.Model.Machine)));

            //最大最少台数チェック
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(CHKMINMACHINE, typeof(Boolean)));

            //ﾊﾟﾜｰﾌﾗｸﾞ
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(POWERFLAG, typeof(Boolean)));

            #endregion

            #region OUT：部品パラメータ追加

            //ワークグループ
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(WORKGROUP, typeof(ZenvoNor.Model.ServerGroup)));

            //モデルグループ
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MODELGROUP, typeof(ZenvoNor.Model.ServerGroup)));

            #endregion

            // The group is registered by parameter key here, while the optional server is added by
            // its Identifier in Lock(), where the actual parameter value can be read.
            this.LockTarget.AddLockTargetKey(SERVERGROUP, LockAction.Invoke, false);
        }

        /// <summary>
        /// ロック処理（※基底にない処理はオーバーライドしない）
        /// </summary>
        public override void Lock()
        {
            // The server parameter may be null; only a supplied machine is added, and it is added
            // before base.Lock() so it is already in LockTarget when the base lock step runs.
            ZenvoNor.Model.Machine tampMachine = PartsParams[SERVER] as ZenvoNor.Model.Machine;
            if (tampMachine != null)
            {
                this.LockTarget.AddLockTargetId(tampMachine.Identifier, LockAction.Invoke, false);
            }
            base.Lock();
        }

        /// <summary>
        /// 処理内容（外部）
        /// </summary>
        public override void Invoke()
        {
            // Every list lookup, lock, condition check and machine-count check below goes through
            // this one utility instance, which is disposed when Invoke leaves by return or
            // exception.
            using (GetTargetGroupAndServerUtl utl = new GetTargetGroupAndServerUtl(this))
            {
                ZenvoNor.Model.ServerGroup servergroup_now = null; //SERVERGROUP
                GetTargetGroupAndServerListElm findinfo = new GetTargetGroupAndServerListElm();
                int retcode = 0;
                // SRVSEARCHTYPE is read with "as", so a non-string value becomes null, but the two
                // Boolean flags are unboxed directly and fail if their values are missing or null.
                string srvsearch = PartsParams[SRVSEARCHTYPE] as String;
                Boolean ChkMinMachine = (Boolean)PartsParams[CHKMINMACHINE];
                Boolean PowerFlag = (Boolean)PartsParams[POWERFLAG];

                PartsLog.Logger(DLevel.TRACE, "Start InvokeForVMDelete.");

                //サーバグループ
                servergroup_now = PartsParams[SERVERGROUP] as ZenvoNor.Model.ServerGroup;
                // Without a group there is nothing to search, so the part stops before taking any
                // lock.
                if (servergroup_now == null)
                {
                    PartsLog.Logger(DLevel.ERROR, "ServerGroup is Null.");
                    this.ThrowArgumentNullException(SERVERGROUP);
                }

                ZenvoNor.Model.ServerGroup newServerGroup = null;
                // TryLock may return a freshly read copy of the group; when it does, that copy
                // replaces the parameter value so later steps and later parts see current data.
                if (!utl.TryLock(servergroup_now, LockAction.Invoke, out newServerGroup))
                {
                    this.ThrowFailStatusException(String.Format(Resource.Search_LockFail, servergroup_now.Name));

                }
                if (newServerGroup != null)
                {
                    servergroup_now = newServerGroup;
                }
                PartsParams[SERVERGROUP] = servergroup_now;

                //サーバ
                ZenvoNor.Model.Machine machine_now = PartsParams[SERVER] as ZenvoNor.Model.Machine;

                ZenvoNor.Model.Machine newMachine = null;
                // When a server is supplied, the search is skipped entirely: the server is locked
                // and resolved by SpecifiedMachine, which receives findinfo for both of its ref
                // arguments, and PowerFlag and the minimum-count check are not applied.
                if (machine_now != null)
                {
                    if (!utl.TryLock(machine_now, LockAction.Invoke, out newMachine))
                    {
                        this.ThrowFailStatusException(String.Format(Resource.Search_LockFail, machine_now.Name));
                    }
                    if (newMachine != null)
                    {
                        machine_now = newMachine;
                    }
                    retcode = utl.SpecifiedMachine(srvsearch, machine_now, servergroup_now, ref findinfo, ref findinfo);
                    if (retcode != 0)
                    {
                        PartsLog.Logger(DLevel.FATAL, "SpecifiedMachine() is Error.");
                        this.ThrowFailStatusException(Resource.Search_Error);
                    }
                    retcode = SetTableForVMDelete(PartsParams, findinfo);
                    if (retcode != 0)
                    {
                        PartsLog.Logger(DLevel.FATAL, "SetTableForVMDelete() is Error.");
                        this.ThrowFailStatusException(Resource.Search_FailedToStore);
                    }

                    return;
                }


                // Set only on the branches that immediately store the result and return or throw,
                // so after any candidate loop it is still false.
                bool SuccessTargetSearch = false;

                //上位ｸﾞﾙｰﾌﾟ配下のｻｰﾊﾞ一覧取得
                List<GetTargetGroupAndServerListElm> listServer = new List<GetTargetGroupAndServerListElm>();
                listServer.Clear();
                // The LOW priority step with GRP_L_SRV lists the servers under the group; this
                // list feeds only the PowerFlag phases below.
                retcode = utl.GetServerList(servergroup_now,
                                            GetTargetGroupAndServerDef.SRVREF_PRI_STEP.LOW,
                                            GetTargetGroupAndServerDef.SRVREF_LIST_KIND.GRP_L_SRV,
                                            listServer);
                if (retcode != 0)
                {
                    PartsLog.Logger(DLevel.FATAL, "GetServerList() is Error.");
                    this.ThrowFailStatusException(Resource.Search_ServerListError, servergroup_now.Name);
                }

                int cntServer = 0;
                int cntLockedServer = 0;
                int cntInProcess = 0;
                int cntMaintenance = 0;
                int cntMinNum = 0;
                int cntFaulted = 0;
                int cntPowerOff = 0;
                int cntAborted = 0;
                // lockedIds gathers the ids locked by GetLockedList in every phase, so one Unlock
                // call can release them all; tempModelGroups is passed to each CheckMachineCount
                // call so its state carries over between phases.
                List<GetTargetGroupAndServerListElm> lockedServers = new List<GetTargetGroupAndServerListElm>();
                List<System.Guid> lockedIds = new List<System.Guid>();
                Dictionary<System.Guid, bool> tempModelGroups = new Dictionary<System.Guid, bool>();
                Boolean ret = false;

                #region 電源OFF
                // When PowerFlag is set, this block always ends in a return or a throw, so the VM
                // auto-selection further down runs only when PowerFlag is false.
                if (PowerFlag)
                {
                    #region グループ間負荷分散ポリシー グループ別ワークを最優先にする
                    // Only DUP_GRP_WORK and MY_GRP_WORK entries become candidates; servers with
                    // any other status are not considered on the power-off path.
                    List<GetTargetGroupAndServerListElm> candidateServerDup = new List<GetTargetGroupAndServerListElm>();
                    List<GetTargetGroupAndServerListElm> candidateServerMy = new List<GetTargetGroupAndServerListElm>();
                    // A second utility built with true as its second argument is used only for the
                    // TYPE_OFF condition checks in this block, while locking and counting stay on
                    // utl.
                    using ( GetTargetGroupAndServerUtl utl2 = new GetTargetGroupAndServerUtl(this, true) )
                    {
                        foreach ( GetTargetGroupAndServerListElm findinfo2 in listServer )
                        {
                            if ( GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_WORK == findinfo2.eServerStatus )
                            {
                                candidateServerDup.Add( findinfo2 );
                            }
                            else if ( GetTargetGroupAndServerDef.SRVREF_SRV_STS.MY_GRP_WORK == findinfo2.eServerStatus )
                            {
                                candidateServerMy.Add( findinfo2 );
                            }
                        }
                        #region B 電源OFF 上位ｸﾞﾙｰﾌﾟ配下対象サーバ一覧取得
                        // Phase B tries servers working for several groups first; cntServer holds
                        // the candidate count, and cntLockedServer counts only the entries
                        // GetLockedList hands back.
                        this.StatusDescription = Resource.Search_ShutdownMultiGroup;
                        cntServer = candidateServerDup.Count;
                        foreach (GetTargetGroupAndServerListElm findinfo2 in utl.GetLockedList(candidateServerDup, lockedIds))
                        {
                            cntLockedServer++;

                            //サーバ状態チェック
                            try
                            {
                                // Each exception means the server is skipped and tallied;
                                // DedicatedException is counted together with in-process servers.
                                retcode = utl2.CheckServerCondition(findinfo2.PhysicalServer,
                                                                   GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_OFF);
                            }
                            catch (InProcessException)
                            {
                                cntInProcess++;
                                continue;
                            }
                            catch (FaultedException)
                            {
                                cntFaulted++;
                                continue;
                            }
                            catch (MaintenanceException)
                            {
                                cntMaintenance++;
                                continue;
                            }
                            catch (PowerOffException)
                            {
                                cntPowerOff++;
                                continue;
                            }
                            catch (DedicatedException)
                            {
                                cntInProcess++;
                                continue;
                            }
                            // With the minimum-count check on, a server still in process is
                            // skipped as aborted, and CheckMachineCount rejects a server whose
                            // removal would break the running-count limit of its model group.
                            if (ChkMinMachine)
                            {
                                if (findinfo2.PhysicalServer.ExecuteStatus == ExecuteStatus.InProcess)
                                {
                                    //警告中
                                    cntAborted++;
                                    continue;
                                }
                                ret = utl.CheckMachineCount(tempModelGroups, findinfo2.ModelGroup, false);
                                if (!ret)
                                {
                                    //運用中サーバ台数がカウント中のものと同じでありかつ現在稼働中のサーバ台数が最小運用台数以下になる
                                    cntMinNum++;
                                    continue;
                                }
                            }
                            //確保に成功しているのでここで処理を抜ける。
                            if (retcode == 0 || retcode == 2)
                            {
                                findinfo = findinfo2;
                                SuccessTargetSearch = true;
                                retcode = SetTableForVMDelete(PartsParams, findinfo);
                                if (retcode == 0)
                                {
                                    return; // ここで成功時は正常に処理終了
                                }
                                PartsLog.Logger(DLevel.FATAL, "SetTableForVMDelete() is Error.");
                                utl.Unlock(lockedIds);
                                this.ThrowFailStatusException(Resource.Search_FailedToStore);
                            }
                        }
                        // Reaching this point means no phase B candidate was accepted: its locks
                        // are released before phase A, and the second count is unavailable
                        // servers, e.g. 5 candidates, 3 locked, 1 in process gives 5 - 3 + 1 = 3.
                        if (!SuccessTargetSearch)
                        {
                            utl.Unlock(lockedIds);
                            this.StatusDescription = Resource.Search_ErrorShutdownMultiGroup;
                            this.StatusDescription = String.Format(Resource.Search_CheckTypeOff, cntServer, cntServer - cntLockedServer + cntInProcess, cntFaulted, cntMaintenance, cntPowerOff);
                            if (ChkMinMachine)
                            {
                                this.StatusDescription = String.Format(Resource.Search_AbortCount, cntAborted);
                                this.StatusDescription = String.Format(Resource.Search_MinCount, cntMinNum);
                            }
                            #endregion

                            #region A 電源OFF 対象ﾜｰｸｸﾞﾙｰﾌﾟ配下対象サーバ一覧取得
                            // Phase A repeats the same checks on servers working only for this
                            // group, with counters reset but with lockedIds and tempModelGroups
                            // kept from phase B.
                            this.StatusDescription = Resource.Search_ShutdownOwnGroup;
                            cntServer = candidateServerMy.Count;
                            cntLockedServer = 0;
                            cntInProcess = 0;
                            cntFaulted = 0;
                            cntMaintenance = 0;
                            cntPowerOff = 0;
                            cntMinNum = 0;
                            cntAborted = 0;
                            foreach (GetTargetGroupAndServerListElm findinfo2 in utl.GetLockedList(candidateServerMy, lockedIds))
                            {
                                cntLockedServer++;

                                //サーバ状態チェック
                                try
                                {
                                    retcode = utl2.CheckServerCondition(findinfo2.PhysicalServer,
                                                                       GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_OFF);
                                }
                                catch (InProcessException)
                                {
                                    cntInProcess++;
                                    continue;
                                }
                                catch (FaultedException)
                                {
                                    cntFaulted++;
                                    continue;
                                }
                                catch (MaintenanceException)
                                {
                                    cntMaintenance++;
                                    continue;
                                }
                                catch (PowerOffException)
                                {
                                    cntPowerOff++;
                                    continue;
                                }
                                catch (DedicatedException)
                                {
                                    cntInProcess++;
                                    continue;
                                }
                                if (ChkMinMachine)
                                {
                                    if (findinfo2.PhysicalServer.ExecuteStatus == ExecuteStatus.InProcess)
                                    {
                                        //警告中
                                        cntAborted++;
                                        continue;
                                    }
                                    ret = utl.CheckMachineCount(tempModelGroups, findinfo2.ModelGroup, false);
                                    if (!ret)
                                    {
                                        //運用中サーバ台数がカウント中のものと同じでありかつ現在稼働中のサーバ台数が最小運用台数以下になる
                                        cntMinNum++;
                                        continue;
                                    }
                                }
                                //確保に成功しているのでここで処理を抜ける。
                                if (retcode == 0 || retcode == 2)
                                {
                                    findinfo = findinfo2;
                                    SuccessTargetSearch = true;
                                    retcode = SetTableForVMDelete(PartsParams, findinfo);
                                    if (retcode == 0)
                                    {
                                        return; // ここで成功時は正常に処理終了
                                    }
                                    PartsLog.Logger(DLevel.FATAL, "SetTableForVMDelete() is Error.");
                                    utl.Unlock(lockedIds);
                                    this.ThrowFailStatusException(Resource.Search_FailedToStore);
                                }
                            }
                            // Both phases failed, so the counts are reported and the part fails
                            // without reaching the VM selection.
                            if (!SuccessTargetSearch)
                            {
                                this.StatusDescription = Resource.Search_ErrorShutdownOwnGroup;
                                this.StatusDescription = String.Format(Resource.Search_CheckTypeOff, cntServer, cntServer - cntLockedServer + cntInProcess, cntFaulted, cntMaintenance, cntPowerOff);
                                if (ChkMinMachine)
                                {
                                    this.StatusDescription = String.Format(Resource.Search_AbortCount, cntAborted);
                                    this.StatusDescription = String.Format(Resource.Search_MinCount, cntMinNum);
                                }
                                utl.Unlock(lockedIds);
                                this.ThrowFailStatusException(Resource.Search_Error);
                            }
                        }
                        #endregion
                    }
                    #endregion
                }

                #endregion

                #region VM削除対象VM自動選択

                
                // Lists the VM servers under the group with VM_GRP_L_SRV at the LOW step.
                List<GetTargetGroupAndServerListElm> listVMServer = new List<GetTargetGroupAndServerListElm>();
                retcode = utl.GetServerList(servergroup_now,
                                            GetTargetGroupAndServerDef.SRVREF_PRI_STEP.LOW,
                                            GetTargetGroupAndServerDef.SRVREF_LIST_KIND.VM_GRP_L_SRV,
                                            listVMServer);

                // The counters are reset for this phase; cntFaulted and cntPowerOff are left as
                // they are because the TYPE_B report does not use them.
                cntServer = listVMServer.Count;
                cntLockedServer = 0;
                cntMinNum = 0;
                cntInProcess = 0;
                cntMaintenance = 0;
                cntAborted = 0;

                List<GetTargetGroupAndServerListElm> filteredList = new List<GetTargetGroupAndServerListElm>();
                this.StatusDescription = Resource.Search_DeleteVMPhase1;
                foreach (GetTargetGroupAndServerListElm findinfo2 in utl.GetLockedList(listVMServer, lockedIds))
                {                    
                    cntLockedServer++;

               
                    //サーバ状態チェック
                    try
                    {
                        // The TYPE_B check is done with utl; only the three exception types below
                        // are caught, so any other exception from it ends the loop.
                        retcode = utl.CheckServerCondition(findinfo2.PhysicalServer,
                                                                    GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_B);
                    }
                    catch (InProcessException)
                    {
                        cntInProcess++;
                        continue;
                    }
                    catch (MaintenanceException)
                    {
                        cntMaintenance++;
                        continue;
                    }
                    catch (DedicatedException)
                    {
                        cntInProcess++;
                        continue;
                    }

                    if (ChkMinMachine)
                    {
                        if ( findinfo2.PhysicalServer.ExecuteStatus == ExecuteStatus.InProcess )
                        {
                            //警告中
                            cntAborted++;
                            continue;
                        }

                        ret = utl.CheckMachineCount(tempModelGroups, findinfo2.ModelGroup, false);
                        if (!ret)
                        {
                            //運用中サーバ台数がカウント中のものと同じでありかつ現在稼働中のサーバ台数が最小運用台数以下になる
                            cntMinNum++;
                            continue;
                        }
                    }
                    // Only the first accepted server and those matching its server, work group and
                    // model group priorities are kept; e.g. priorities (1,2,3) then (1,2,3) then
                    // (1,2,4) keep the first two.
                    if (retcode == 0)
                    {
                        if (0 == filteredList.Count)
                        {
                            filteredList.Add(findinfo2);
                        }
                        else
                        {
                            GetTargetGroupAndServerListElm headElm = filteredList[0];
                            //先頭要素とサーバ・ワークグループ・モデルグループの優先度が等しいものだけを候補に加える
                            if (headElm.iServerPriority == findinfo2.iServerPriority &&
                                headElm.iWorkGroupPriority == findinfo2.iWorkGroupPriority && 
                                headElm.iModelGroupPriority == findinfo2.iModelGroupPriority) 
                                filteredList.Add(findinfo2);                            
                        }

                    }//e.o.if (retcode == 0)

                }//e.o.foreach

                // Set when the filtered list was handed to VMSFinder but no VM came back, which
                // selects the VMS error message instead of the count report.
                bool RvsyncVMServerFail = false;
                if (filteredList.Count != 0)
                {                    
                    Dictionary<string, object> InParam = new Dictionary<string, object>();
                    InParam["VMList"] = filteredList;
                    InParam["DeleteVM"] = filteredList[0];
                    // DeleteVM is seeded with the first candidate; afterwards a non-null DeleteVM
                    // entry is taken as the chosen VM, while a removed key or null value counts as
                    // failure.
                    VMSFinder.FindVMS(VMSFinder.FindIdentify.Delete, null, InParam);

                    if ( InParam.ContainsKey( "DeleteVM" ) )
                    {
                        findinfo = (GetTargetGroupAndServerListElm)InParam["DeleteVM"];

                        if (null != findinfo)
                            SuccessTargetSearch = true;
                        else
                            RvsyncVMServerFail = true;
                    }
                    else
                        RvsyncVMServerFail = true;

                }                
                
                // Only the VMSFinder path can set SuccessTargetSearch here, since earlier phases
                // returned or threw.
                if (SuccessTargetSearch)
                {
                    retcode = SetTableForVMDelete(PartsParams, findinfo);

                    if (retcode != 0)
                    {
                        PartsLog.Logger(DLevel.FATAL, "SetTableForVMDelete() is Error.");
                        this.ThrowFailStatusException(Resource.Search_Error);
                    }

                    return; // ここで成功時は正常に処理終了
                }
                else if (RvsyncVMServerFail)
                {
                    // This branch is reached only when filteredList had entries, so its first
                    // element exists.
                    StatusDescription = String.Format(Resource.Search_VMSError,filteredList[0].PhysicalServer.Name);
                }                    
                else
                {
                    // With no candidate at all, the report gives the listed count, the unavailable
                    // count (not locked plus in process) and the maintenance count.
                    StatusDescription = String.Format(Resource.Search_CheckTypeB, cntServer, cntServer - cntLockedServer + cntInProcess, cntMaintenance);
                    if (ChkMinMachine)
                    {
                        StatusDescription = String.Format(Resource.Search_AbortCount, cntAborted);
                        StatusDescription = String.Format(Resource.Search_MinCount, cntMinNum);
                    }
                }

                // Both failure branches fall through to here, releasing every id locked in this
                // phase before failing.
                utl.Unlock(lockedIds);
                this.ThrowFailStatusException(Resource.Search_Error);
                #endregion
            }
        }
        /// <summary>パーツパラメータへの格納
        /// </summary>
        /// <param name="Data">パーツパラメータ</param>
        /// <param name="MatchedGrpElm">決定したサーバ & プールサーバリスト</param>
        /// <returns>0:正常終了 1:エラー</returns>
        private static int SetTableForVMDelete(Dictionary<string, object> Data, GetTargetGroupAndServerListElm MatchedGrpElm)
        {
            // Copies the chosen entry's work group, model group and logical server into the output
            // keys, overwriting the SERVER input, and returns 0 as written.
            Data[WORKGROUP] = MatchedGrpElm.WorkGroup;
            Data[MODELGROUP] = MatchedGrpElm.ModelGroup;
            Data[SERVER] = MatchedGrpElm.LogicalServer;
            return 0;
        }
    }
}
