/*
 * Finds the work group, model group, physical server and server definition that an add operation
 * will use, and writes them back into the shared PartsParams dictionary for later parts. The
 * constructor declares each parameter key with its expected type. Lock registers read locks on the
 * supplied machine and definition before calling base.Lock. Invoke tries, in order, a
 * caller-specified machine, then powered-on candidates of the own group and of duplicate groups
 * when PowerFlag is set, then own-group pool servers, duplicate-group pool servers, and finally
 * ungrouped physical servers matched to shared-search model groups. The first candidate that
 * passes every check has its definition locked for logical server creation and is stored through
 * SetTableForAdd. When no stage finds a match, the collected lock IDs are unlocked and the failure
 * is reported through ThrowFailStatusException.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// サーバ実体検索部品
    /// </summary>
    /// <remarks>
    /// <para>
    /// サーバ実体を検索する部品(追加時)です。
    /// </para>
    /// </remarks>
    public class GetTargetGroupAndServer_AddReal : PartBase
    {
        #region メンバ定数

        /// <summary>
        /// Data["SrvSearchType"]
        /// </summary>
        /// <remarks>
        /// <para>サーバ検索対象(サーバ台検索)</para>
        /// </remarks>
        private const string SRVSEARCHTYPE = "SrvSearchType";
        /// <summary>
        /// Data["ServerGroup"]
        /// </summary>
        /// <remarks>
        /// <para>この部品を実行するサーバのサーバグループ</para>
        /// </remarks>
        private const string SERVERGROUP = "ServerGroup";
        /// <summary>
        /// SERVER
        /// </summary>
        /// <remarks>
        /// <para>入力：検索するサーバ実体</para>
        /// </remarks>
        private const string SERVER = "Server";
        /// <summary>
        /// Data["WorkGroup"]
        /// </summary>
        /// <remarks>
        /// <para>実体を検索したワークグループ</para>
        /// </remarks>
        private const string WORKGROUP = "WorkGroup";
        /// <summary>
        /// Data["ModelGroup"]
        /// </summary>
        /// <remarks>
        /// <para>実体を検索したモデルグループ</para>
        /// </remarks>
        private const string MODELGROUP = "ModelGroup";
        /// <summary>
        /// Data["SrvFrom"]
        /// </summary>
        /// <remarks>
        /// <para>実体を検索したサーバ引き継ぎ元</para>
        /// </remarks>
        private const string SRVFROM = "SrvFrom";
        /// <summary>
        /// Data_IsChangeSrvFrom
        /// Data["IsChangeSrvFrom"]
        /// </summary>
        /// <remarks>
        /// <para>サーバ引継ぎ元を変更する場合、True</para>
        /// </remarks>
        private const string ISCHANGESRVFROM = "IsChangeSrvFrom";
        /// <summary>
        /// Data["ServerDefinition"]
        /// </summary>
        /// <remarks>
        /// <para>実体を検索したネットワーク定義</para>
        /// </remarks>
        private const string SERVERDEFINITION = "ServerDefinition";
        /// <summary>
        /// Data["ChkMaxMachine"]
        /// </summary>
        /// <remarks>
        /// <para>"最大起動台数を超えて起動しない"フラグ</para>
        /// <para>"最大起動台数を超えて起動しない"のとき true</para>
        /// </remarks>
        private const string CHKMAXMACHINE = "ChkMaxMachine";
        /// <summary>
        /// Data["PowerFlag"]
        /// </summary>
        /// <remarks>サーバ検索対象(電源ONサーバ検索)</remarks>
        private const string POWERFLAG = "PowerFlag";
        /// <summary>
        /// OUTPOWERFLAG
        /// </summary>
        /// <remarks>
        /// <para>出力：電源ONサーバ検索正常flag</para>
        /// </remarks>
        private const string OUTPOWERFLAG = "OutPowerFlag";
        /// <summary>
        /// OUTRESOURCEPOOLCOMPOUND
        /// </summary>
        /// <remarks>
        /// <para>出力：リソースプール設定情報</para>
        /// </remarks>
        private const string OUTRESOURCEPOOLCOMPOUND = "OutResourcePoolCompound";

        #endregion

        #region メンバ関数

        /// <summary>
        /// GetTargetGroupAndServer_AddRealクラスのデフォルトコンストラクタ
        /// </summary>
        public GetTargetGroupAndServer_AddReal()
            : base()
        {
            // The constructor registers every key this part reads or writes, with the type stored
            // under it. Invoke reads most of these entries with as-casts, so a missing or wrongly
            // typed entry becomes null there. The two bool flags are unboxed directly instead.
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.GetTargetGroupAndServer_AddReal_PartsDescription;
            // SrvSearchType is only passed through to SpecifiedMachine on the specified-machine
            // path. It is read with as string, so a missing value reaches that call as null.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("SrvSearchType", typeof(string)));
            // ServerGroup is the one input Invoke refuses when null. Invoke also rewrites it with
            // the instance returned by the read lock, so later parts see the locked object.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("ServerGroup", typeof(ServerGroup)));
            // Server is both input and output. A non-null value on entry selects the
            // specified-machine path. On success SetTableForAdd overwrites it with the chosen
            // physical server.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("Server", typeof(Machine)));
            // ServerDefinition is also read and rewritten. When one is supplied, candidate work
            // groups must match it through CheckGroupNetworkSetting. When it is absent, a
            // definition is obtained per work group. Either way, the definition locked for
            // creation is stored back under this key.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("ServerDefinition", typeof(ServerDefinition)));

            // ChkMaxMachine and PowerFlag are read in Invoke with a (bool) cast, not with as. They
            // must hold boxed bool values: a null or non-bool entry makes the unboxing throw
            // before any search starts.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("ChkMaxMachine", typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("PowerFlag", typeof(bool)));

            //out
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("WorkGroup", typeof(ServerGroup)));
            // ModelGroup and WorkGroup are always taken from the element passed first to
            // SetTableForAdd. On the two-element paths, that is the group element, not the server
            // element.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("ModelGroup", typeof(ServerGroup)));
            // SrvFrom receives the matched element's iServerFrom converted with ToString, so
            // consumers get text rather than the original value.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("SrvFrom", typeof(string)));
            // IsChangeSrvFrom is written as true by both SetTableForAdd overloads whenever a
            // result is stored. No path in this part writes false.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("IsChangeSrvFrom", typeof(bool)));

            // OutPowerFlag is set to true only when the power-on stage finds a candidate. The pool
            // and shared-search stages never write it.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("OutPowerFlag", typeof(bool)));
            // OutResourcePoolCompound is written only for virtual-machine candidates whose model
            // group has a non-empty resource pool map containing that machine's identifier.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("OutResourcePoolCompound", typeof(ResourcePoolCompound)));
            // Lockが必用なパーツ
            this.LockTarget.AddLockTargetKey(SERVERGROUP, ASLockManager.LockAction.READ, false);

        }

        ///<summary>
        /// 共通メソッド。部品独自の排他を行う。
        /// </summary>
        public override void Lock()
        {
            //ロック対象変数Serverのロック
            Machine srv = PartsParams[SERVER] as Machine;
            // The specified machine and the supplied definition are added as read lock IDs,
            // alongside the ServerGroup key registered in the constructor. A missing or wrongly
            // typed entry comes back null from the as-cast and is skipped, so nothing is
            // registered for it.
            if (srv != null)
            {
                this.LockTarget.AddLockTargetId(srv.Identifier, ASLockManager.LockAction.READ, false);
            }
            //ロック対象変数ServerDefinitionのロック
            ServerDefinition srvdef = PartsParams[SERVERDEFINITION] as ServerDefinition;
            // The definition's identifier is registered the same way as the machine's. base.Lock
            // runs only after both optional IDs have been added, so the base sees the complete
            // lock target.
            if (srvdef != null)
            {
                this.LockTarget.AddLockTargetId(srvdef.Identifier, ASLockManager.LockAction.READ, false);
            }
            // Lockが必用なパーツ
            base.Lock();
        }

        /// <summary>
        /// この部品のメイン処理です
        /// </summary>
        public override void Invoke()
        {
            // return values for private function.
            int ret = -1;

            // The utility object supplies the lock helpers, candidate lists and checks used below.
            // The using block disposes it on every exit from Invoke, including the early returns
            // and the failure statuses.
            using (GetTargetGroupAndServerUtl getGroupAndSrvUtil = new GetTargetGroupAndServerUtl(this))
            {

                //入出力用変数
                ServerGroup srvgrp = null; //この部品を実行するサーバのサーバグループ

                #region ロジックで呼び出す変数

                // listSrv2 ends up holding the element whose WorkGroup and ModelGroup are
                // reported. listSrv3 holds the element whose physical server is reported on the
                // paths that store two elements. The power-on path uses only listSrv3; the pool
                // phases use only listSrv2.
                GetTargetGroupAndServerListElm listSrv2 = new GetTargetGroupAndServerListElm();
                // resourcePools maps a model group identifier to that group's map from machine
                // identifier to ResourcePoolCompound. Each model group is therefore enumerated
                // from data access at most once across all phases. A null result is cached as
                // well, because Add accepts null values and ContainsKey then reports the key.
                GetTargetGroupAndServerListElm listSrv3 = new GetTargetGroupAndServerListElm();
                // ResourcePoolCompoundキャッシュ
                Dictionary<Guid, Dictionary<Guid, ResourcePoolCompound>> resourcePools = new Dictionary<Guid, Dictionary<Guid, ResourcePoolCompound>>();

                // Whether srvdef is null decides how every stage gets a definition. When null,
                // GetServerDefinitionAndLock is called per work group. Otherwise
                // CheckGroupNetworkSetting matches the work group against srvdef. After a pool or
                // shared-search hit, srvdef is overwritten by the locked definition.
                ServerDefinition srvdef = null; //入力された前処理で渡されたネットワーク定義
                // setdef receives the definition produced for the current candidate. It is then
                // used by the condition, storage and lock calls for that same candidate, so it
                // must be refreshed before each of them.
                ServerDefinition setdef = null; //出力用ネットワーク定義

                #endregion
                PartsLog.Logger(DLevel.TRACE, "Start InvokeForAdd"); // ログレベル TRACE （LOG_005）

                //入力用変数を取得
                //サーバ台検索対象
                string SrvSearchType = PartsParams[SRVSEARCHTYPE] as string;

                //サーバグループ
                srvgrp = PartsParams[SERVERGROUP] as ServerGroup;
                // A missing group is logged and passed to ThrowArgumentNullException before any
                // lock is attempted, because both TryLock and the lock-failure message dereference
                // srvgrp.
                if (srvgrp == null)
                {
                    PartsLog.Logger(DLevel.WARN, "ServerGroup is Null."); // ログレベル WARN （LOG_003）
                    ThrowArgumentNullException(SERVERGROUP);
                }
                // lockedsrvgrp receives the instance handed back by TryLock. It replaces srvgrp
                // only when non-null, so a null out value keeps the caller's object.
                ServerGroup lockedsrvgrp = null;

                // Lock
                if (!getGroupAndSrvUtil.TryLock(srvgrp, ASLockManager.LockAction.READ, out lockedsrvgrp))
                {
                    // A failed group lock is reported with the group's name formatted into
                    // Search_LockFail. No candidate search is attempted without this read lock.
                    ThrowFailStatusException(
                    string.Format(ZenvoNor.ActionSequence.Resource.Search_LockFail, srvgrp.Name));

                }
                if (lockedsrvgrp != null)
                {
                    srvgrp = lockedsrvgrp;
                }
                // The locked group instance is written back before any search, so it stays in
                // PartsParams even when a later stage fails.
                PartsParams[SERVERGROUP] = srvgrp;
                //サーバ定義
                srvdef = PartsParams[SERVERDEFINITION] as ServerDefinition;

                //起動台数制限（true かつ 任意の実体指定無し の場合）
                bool MachCountLimit = true == (bool)PartsParams[CHKMAXMACHINE];

                //電源ONサーバ検索フラグ
                bool PowerFlag = true == (bool)PartsParams[POWERFLAG];

                //ServerPool、ServerGroup、ModelPool、ModelGroup、WorkPoolについてlockをかけた状況下で処理を行っている。

                //入力された実体
                Machine specsrv = PartsParams[SERVER] as Machine;
                // A supplied machine takes precedence over every other search. This block either
                // stores a result and returns, or reports a failure, so none of the power-on, pool
                // or shared-search stages runs for it.
                Machine lockedSpecSrv = null;
                if (specsrv != null)
                {
                    // Lock
                    if (!getGroupAndSrvUtil.TryLock(specsrv, ASLockManager.LockAction.READ, out lockedSpecSrv))
                    {
                        // The machine lock is taken before its status is read. The DELETE_PENDING
                        // test and all later checks therefore see the locked instance when TryLock
                        // returns one.
                        ThrowFailStatusException(
                        string.Format(ZenvoNor.ActionSequence.Resource.Search_LockFail, specsrv.Name));

                    }
                    if (lockedSpecSrv != null)
                    {
                        specsrv = lockedSpecSrv;
                    }

                    // DELETE_PENDING is tested as one bit inside ManagedSubStatus, so the mask
                    // catches it even when other sub-status bits are also set.
                    if ((specsrv.ManagedSubStatus & ZenvoNor.ManagedSubStatus.DELETE_PENDING) == ZenvoNor.ManagedSubStatus.DELETE_PENDING)
                    {
                        //サーバ台が DELETE_PENDING 状態の場合はそのまま処理終了
                        ThrowFailStatusException(
                            ZenvoNor.ActionSequence.Resource.Search_DeletePending
                            );
                    }
                    #region

                    // GetTargetGroupAndServerUtilの任意の実体を指定して取得するメソッドをコールする
                    ret = getGroupAndSrvUtil.SpecifiedMachine(SrvSearchType, specsrv, srvgrp, ref listSrv3, ref listSrv2);
                    // SpecifiedMachine fills listSrv3 and listSrv2 by reference with the elements
                    // for the machine and for its group. Any nonzero return is treated as a lookup
                    // failure.
                    if (ret != 0)
                    {
                        // DB参照処理がエラーの場合は処理中断
                        PartsLog.Logger(DLevel.ERROR, "SpecifiedMachine() is Error."); // ログレベル ERROR （LOG_008）
                        ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                    }

                    // Without an input definition, the machine's work group from listSrv2 is used
                    // to obtain one.
                    if (null == srvdef)
                    {
                        ret = 0;
                        ret = getGroupAndSrvUtil.GetServerDefinitionAndLock(listSrv2.WorkGroup, out setdef);
                        // GetServerDefinitionAndLock must return exactly 1 here. Any other value,
                        // including 0 and 2, is reported with the unused-definition message.
                        if (1 != ret)
                        {
                            // 処理中断。
                            PartsLog.Logger(DLevel.WARN, "GetServerDefinitionAndLock() is Error."); // ログレベル WARN （LOG_003）
                            ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_NotExistUnsedSrvdef);
                        }
                    }
                    else
                    {
                        // With an input definition, CheckGroupNetworkSetting in MATCHED mode
                        // yields setdef for the machine's work group. It returns 0 when no usable
                        // definition exists and a negative value on a mismatch, each with its own
                        // message. A positive value, for example 1, lets the search go on.
                        ret = getGroupAndSrvUtil.CheckGroupNetworkSetting(
                                        GetTargetGroupAndServerDef.SRVREF_NET_CHKMODE.MATCHED
                                        , listSrv2.WorkGroup, srvdef, out setdef);

                        if (ret == 0)
                        {
                            // 処理中断。
                            PartsLog.Logger(DLevel.WARN, "CheckGroupNetworkSetting() is Error."); // ログレベル WARN （LOG_003）
                            ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_NotExistUnsedSrvdef);
                        }
                        else if (0 > ret)
                        {
                            // 処理中断。
                            PartsLog.Logger(DLevel.WARN, "CheckGroupNetworkSetting() is Error."); // ログレベル WARN （LOG_003）
                            ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_NotMatchSrvDef);
                        }
                    }
                    // ストレージ構成設定の判定を行う
                    if (!getGroupAndSrvUtil.IsEnoughStorageSetting(specsrv, setdef))
                    {
                        // 処理中断
                        PartsLog.Logger(DLevel.WARN, "IsEnoughStorageSetting() is Error."); // ログレベル WARN （LOG_003）
                        // The machine is rejected when IsEnoughStorageSetting finds its storage
                        // configuration insufficient for setdef. The machine name is passed as a
                        // message argument.
                        ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_CantConnectStorage, specsrv.Name);
                    }

                    // 作成されたServerDefintionの状態が変わるまでUnlockを呼び出すことはないのでここでは行わない
                    ret = getGroupAndSrvUtil.CheckServerCondition(specsrv, listSrv2.ModelGroup, setdef,
                            GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_D);

                    // The TYPE_D condition check must return exactly 0. Unlike the pool loops, no
                    // exception types are caught around it here.
                    if (ret != 0)
                    {
                        // 処理中断。
                        PartsLog.Logger(DLevel.WARN, "CheckServerCondition() is Error."); // ログレベル WARN （LOG_003）
                        ThrowFailStatusException(String.Format(ZenvoNor.ActionSequence.Resource.Search_AddError, specsrv.Name));
                    }

                    ServerDefinition lockedServerDef = null;
                    // The chosen definition is locked with CREATE_LOGSVR. The instance returned
                    // through the out parameter is the one stored under ServerDefinition,
                    // replacing the caller's input.
                    if (!getGroupAndSrvUtil.TryLock(setdef, ASLockManager.LockAction.CREATE_LOGSVR, out lockedServerDef))
                    {
                        ThrowFailStatusException(
                            string.Format(ZenvoNor.ActionSequence.Resource.Search_LockFail, setdef.HostName));
                    }
                    PartsParams[SERVERDEFINITION] = lockedServerDef;

                    //部品間でやりとりする情報をDictionaryにセット
                    ret = SetTableForAdd(PartsParams, listSrv2, listSrv3);
                    // The three-argument SetTableForAdd takes WorkGroup and ModelGroup from
                    // listSrv2, then overwrites Server and SrvFrom with values from listSrv3.
                    if (ret != 0)
                    {
                        PartsLog.Logger(DLevel.WARN, "SetTableForAdd() is Error."); // ログレベル WARN （LOG_003）
                        // 処理中断。
                        ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_FailedToStore);
                    }

                    #endregion
                    // Returning here skips every other stage. The locks taken above are left in
                    // place for later parts.
                    return;
                }

                //specsrv==null
                List<Guid> listSrvAll = new List<Guid>();
                // dicSalesLimitCheck is passed to every CheckMachineCount call in all stages, so
                // whatever it accumulates carries across stages. listSrvAll is handed to each
                // GetLockedList call outside the per-group physical loop, and later to Unlock when
                // a stage fails.
                Dictionary<Guid, bool> dicSalesLimitCheck = new Dictionary<Guid, bool>();
                // bMachineCountCheck only holds the latest CheckMachineCount result. Each loop
                // tests it right after the call that set it.
                bool bMachineCountCheck = false;

                // The power-on stage runs only when PowerFlag is set. Success returns with
                // OutPowerFlag true; failure falls through to the pool search instead of ending
                // Invoke.
                if (true == PowerFlag)
                {//電源ONサーバ検索
                    //StopMessageGet PowerOnGroup
                    StatusDescription = ZenvoNor.ActionSequence.Resource.Search_PoweronOwnGroup;

                    List<GetTargetGroupAndServerListElm> listSrv = new List<GetTargetGroupAndServerListElm>();

                    // GRP_L_SRV asks for the group's list of this kind. Only its contents are
                    // used: an empty list leaves both loops with nothing to iterate and leads
                    // straight to the not-found messages.
                    ret = getGroupAndSrvUtil.GetServerList(srvgrp,
                        GetTargetGroupAndServerDef.SRVREF_PRI_STEP.HIGH,
                        GetTargetGroupAndServerDef.SRVREF_LIST_KIND.GRP_L_SRV,
                        listSrv);

                    List<GetTargetGroupAndServerListElm> listDupSrv = new List<GetTargetGroupAndServerListElm>();
                    List<GetTargetGroupAndServerListElm> listMyGrpSrv = new List<GetTargetGroupAndServerListElm>();

                    // Entries are split by status into own-group work and duplicate-group work.
                    // Entries with any other status take no part in this stage.
                    foreach (GetTargetGroupAndServerListElm elm in listSrv)
                    {
                        if (elm.eServerStatus == GetTargetGroupAndServerDef.SRVREF_SRV_STS.MY_GRP_WORK)
                        {
                            listMyGrpSrv.Add(elm);
                        }
                        else if (elm.eServerStatus == GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_WORK)
                        {
                            listDupSrv.Add(elm);
                        }
                    }
                    List<Guid> lockID = new List<Guid>();
                    // nCntall is the candidate count, and nCntChecked counts the entries the loop
                    // actually reached. The remaining counters count rejections by cause. For
                    // example, with 5 own-group entries, 4 reached and 1 in process, the second
                    // Search_CheckTypeOn argument is 5 - 4 + 1 = 2.
                    int nCntall = listMyGrpSrv.Count;
                    int nCntAbort = 0;
                    int nCntChecked = 0;
                    int nCntFaulted = 0;
                    int nCntMaintenance = 0;
                    int nCntPowerOn = 0;

                    // nCntMaxMach and nCntForbidPowOn change only when MachCountLimit is on, and
                    // they are reported only in that case.
                    int nCntMaxMach = 0;
                    int nCntForbidPowOn = 0;

                    // ChkFlag records a hit across both power-on loops. The duplicate-group loop
                    // runs only while it is still false.
                    bool ChkFlag = false;
                    // A second utility built with an extra true argument performs the two-argument
                    // TYPE_ON condition checks. The finally block disposes it however the loops
                    // end, independently of the outer using.
                    GetTargetGroupAndServerUtl util = new GetTargetGroupAndServerUtl(this, true);
                    try
                    {
                        // GetLockedList yields the own-group candidates and receives listSrvAll,
                        // the list later handed to Unlock when the stage fails.
                        IEnumerable<GetTargetGroupAndServerListElm> listMyGrpSrvLocked = getGroupAndSrvUtil.GetLockedList(listMyGrpSrv, listSrvAll);
                        // 自分の属するグループが作業中の場合
                        foreach (GetTargetGroupAndServerListElm Srventry in listMyGrpSrvLocked)
                        {
                            nCntChecked++;
                            //状態チェック
                            try
                            {
                                // Each rejection cause arrives as a distinct exception type, is
                                // counted, and skips the entry. In-process and dedicated both
                                // count toward nCntAbort, and a powered-on machine counts toward
                                // nCntPowerOn.
                                ret = util.CheckServerCondition(Srventry.PhysicalServer, GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_ON);
                            }
                            catch (InProcessException)
                            {
                                nCntAbort++;
                                continue;//処理中
                            }
                            catch (FaultedException)
                            {
                                nCntFaulted++;
                                continue;//障害中
                            }
                            catch (MaintenanceException)
                            {
                                nCntMaintenance++;
                                continue;//保守中
                            }
                            catch (PowerOnException)
                            {
                                nCntPowerOn++;
                                continue;//電源ON
                            }
                            catch (DedicatedException)
                            {
                                nCntAbort++;//占有済み
                                continue;
                            }


                            //台数制限チェック（ハードリソース払出時
                            if (MachCountLimit)
                            {
                                //状態チェック
                                if (Srventry.PhysicalServer.ExecuteStatus == ExecuteStatus.RUNNING)
                                {
                                    // With the count limit on, a machine that is already RUNNING
                                    // is counted and skipped before the model group count is
                                    // consulted.
                                    nCntForbidPowOn++;
                                    continue;//電源投入不許可
                                }
                                /*台数制限チェック*/
                                bMachineCountCheck = getGroupAndSrvUtil.CheckMachineCount(dicSalesLimitCheck, Srventry.ModelGroup, true);
                                // CheckMachineCount decides whether the candidate's model group
                                // may take another machine. A false result is counted in
                                // nCntMaxMach and skips the entry.
                                if (!bMachineCountCheck)
                                {
                                    nCntMaxMach++;
                                    continue; // 台数制限エラー
                                }
                            }

                            // Only results 0, 2 and 3 accept the entry; any other value skips it.
                            // The break inside the switch only leaves the switch, so the ChkFlag
                            // test below is what stops the foreach at the first accepted entry.
                            switch (ret)
                            {
                                case 0:
                                case 2:
                                case 3:
                                    ChkFlag = true;
                                    listSrv3 = Srventry;
                                    break;
                                default:
                                    continue;
                            }
                            if (ChkFlag)
                            {//MATCHED
                                break;
                            }

                        }//ENDFOREACH

                        // When no own-group entry was accepted, the locks gathered so far are
                        // released, the own-group counts are reported, and the duplicate-group
                        // list is tried next.
                        if (false == ChkFlag)
                        {
                            // みつからなかったときのエラー処理（自分の属するグループが作業中の場合）
                            getGroupAndSrvUtil.Unlock(listSrvAll);

                            StatusDescription = ZenvoNor.ActionSequence.Resource.Search_ErrorPoweronOwnGroup;
                            // Search_CheckTypeOn receives, in order: the total, the entries not
                            // reached plus those aborted, then the faulted, maintenance and
                            // powered-on counts. Because the loop did not break, nCntall -
                            // nCntChecked counts entries that GetLockedList never yielded.
                            this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_CheckTypeOn
                                        , nCntall, nCntall - nCntChecked + nCntAbort, nCntFaulted, nCntMaintenance, nCntPowerOn);
                            if (MachCountLimit)
                            {//ハードリソース払出
                                StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_AbortCount, nCntForbidPowOn);
                                StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_MaxCount, nCntMaxMach);
                            }

                            //StopMessageGetPowerOnMultiGroup
                            StatusDescription = ZenvoNor.ActionSequence.Resource.Search_PoweronMultiGroup;
                            // All counters are reset, and nCntall becomes the duplicate list size,
                            // so the later messages describe only the duplicate-group loop.
                            nCntMaxMach = 0;
                            nCntall = listDupSrv.Count;
                            nCntChecked = 0;
                            nCntAbort = 0;
                            nCntFaulted = 0;
                            nCntPowerOn = 0;
                            nCntMaintenance = 0;
                            nCntForbidPowOn = 0;

                            // Duplicate-group candidates are locked through the same listSrvAll,
                            // so one Unlock call can release both passes.
                            IEnumerable<GetTargetGroupAndServerListElm> listDupSrvLocked = getGroupAndSrvUtil.GetLockedList(listDupSrv, listSrvAll);

                            // 他グループが作業中の場合
                            foreach (GetTargetGroupAndServerListElm Srventry in listDupSrvLocked)
                            {
                                nCntChecked++;
                                //状態チェック
                                try
                                {
                                    // This loop repeats the own-group checks with the same
                                    // counters and the same accepted results, so both loops must
                                    // be changed together.
                                    ret = util.CheckServerCondition(Srventry.PhysicalServer, GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_ON);
                                }
                                catch (InProcessException)
                                {
                                    nCntAbort++;
                                    continue;//処理中
                                }
                                catch (FaultedException)
                                {
                                    nCntFaulted++;
                                    continue;
                                }
                                catch (MaintenanceException)
                                {
                                    nCntMaintenance++;
                                    continue;
                                }
                                catch (PowerOnException)
                                {
                                    nCntPowerOn++;
                                    continue;
                                }
                                catch (DedicatedException)
                                {
                                    nCntAbort++;//占有済み
                                    continue;//占有済み
                                }

                                //台数制限チェック（ハードリソース払出時
                                if (MachCountLimit)
                                {
                                    //電源投入許可サーバ台チェック
                                    if (Srventry.PhysicalServer.ExecuteStatus == ExecuteStatus.RUNNING)
                                    {
                                        nCntForbidPowOn++;
                                        continue;
                                    }
                                    /*台数制限チェック*/
                                    bMachineCountCheck = getGroupAndSrvUtil.CheckMachineCount(dicSalesLimitCheck, Srventry.ModelGroup, true);
                                    if (!bMachineCountCheck)
                                    {
                                        nCntMaxMach++;
                                        continue; // 台数制限エラー
                                    }
                                }

                                // As in the first loop, the break inside the switch only leaves
                                // the switch; the ChkFlag test stops the foreach.
                                switch (ret)
                                {
                                    case 0:
                                    case 2:
                                    case 3:
                                        ChkFlag = true;
                                        listSrv3 = Srventry;
                                        break;
                                    default:
                                        continue;
                                }
                                if (ChkFlag)
                                {//MATCHED
                                    break;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The TYPE_ON utility is disposed here whether the loops ended on a hit,
                        // ran out, or were left by an exception not caught above.
                        if (util != null)
                            util.Dispose();
                    }

                    if (true == ChkFlag)
                    {
                        // On a hit, the definition is read from data access for the chosen
                        // physical server and stored directly. Unlike the other stages, it is not
                        // locked with CREATE_LOGSVR.
                        PartsParams[SERVERDEFINITION] = ZenvoNor.DataAccess.ServerDefinition.Read(listSrv3.PhysicalServer);
                        // The one-argument SetTableForAdd takes WorkGroup, ModelGroup and Server
                        // all from listSrv3, the accepted power-on entry.
                        ret = SetTableForAdd(PartsParams, listSrv3);
                        if (ret != 0)
                        {
                            getGroupAndSrvUtil.Unlock(lockID); 
                            PartsLog.Logger(DLevel.WARN, "SetTableForAdd() is Error."); // ログレベル WARN （LOG_003）
                            ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                        }
                        // OutPowerFlag is set only on this path, telling later parts that the
                        // result came from the power-on search.
                        base.SetReturnValue(OUTPOWERFLAG, true);

                        return;
                    }
                    // After both power-on loops fail, the collected locks are released and the
                    // duplicate-group counts are reported. Control then continues into the pool
                    // search rather than failing.
                    getGroupAndSrvUtil.Unlock(listSrvAll);

                    StatusDescription = ZenvoNor.ActionSequence.Resource.Search_ErrorPoweronMultiGroup;
                    this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_CheckTypeOn
                                , nCntall, nCntall - nCntChecked + nCntAbort, nCntFaulted, nCntMaintenance, nCntPowerOn);
                    if (MachCountLimit)
                    {//ハードリソース払出
                        StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_AbortCount, nCntForbidPowOn);
                        StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_MaxCount, nCntMaxMach);
                    }

                }//ENDIF 電源ON

                //部品間でやりとりする情報
                {
                    // ElmFlag marks a hit in either pool phase or in the shared search. Each phase
                    // tests it right after its loop to lock, store and return.
                    bool ElmFlag = false;
                    {
                        List<GetTargetGroupAndServerListElm> listGrp = new List<GetTargetGroupAndServerListElm>();
                        {
                            List<GetTargetGroupAndServerListElm> lisPhySrv = new List<GetTargetGroupAndServerListElm>();
                            listGrp.Clear();
                            // GRP_P_SRV asks for the group's pool list. A failed or empty result
                            // only skips pool phases 1 and 2; phase 3 still runs.
                            ret = getGroupAndSrvUtil.GetServerList(srvgrp,
                                GetTargetGroupAndServerDef.SRVREF_PRI_STEP.HIGH,
                                GetTargetGroupAndServerDef.SRVREF_LIST_KIND.GRP_P_SRV,
                                listGrp);

                            {
                                #region 追加フェーズ
                                // For example, ret 0 with zero entries, or any nonzero ret, sets
                                // Search_NoMachineInOwnGroupPool and goes on to phase 3.
                                if (ret != 0 || 0 >= listGrp.Count)
                                {
                                    StatusDescription = ZenvoNor.ActionSequence.Resource.Search_NoMachineInOwnGroupPool;
                                }
                                else
                                {
                                    StatusDescription = ZenvoNor.ActionSequence.Resource.Search_AddPhase1;

                                    List<GetTargetGroupAndServerListElm> listMyGrpPool = new List<GetTargetGroupAndServerListElm>();
                                    List<GetTargetGroupAndServerListElm> listDupPool = new List<GetTargetGroupAndServerListElm>();
                                    // Pool entries are split into own-group pool and
                                    // duplicate-group pool. Entries with other statuses are not
                                    // tried in either phase.
                                    foreach (GetTargetGroupAndServerListElm elm in listGrp)
                                    {
                                        if (elm.eServerStatus == GetTargetGroupAndServerDef.SRVREF_SRV_STS.MY_GRP_POOL)
                                        {
                                            listMyGrpPool.Add(elm);
                                        }
                                        else if (elm.eServerStatus == GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_POOL)
                                        {
                                            listDupPool.Add(elm);
                                        }
                                    }

                                    //2011/07/04 ログ出力用
                                    int nCntall = listMyGrpPool.Count;
                                    // nCntMyGrpPoolAll counts entries reached, in both phases
                                    // despite its name. nCntMyGrpPoolReserved counts
                                    // network-definition failures. nCntMyGrpPoolOverWrite counts
                                    // nonzero condition results and resource-pool misses.
                                    // nCntNgMach counts running machines rejected under the count
                                    // limit.
                                    int nCntAbort = 0;
                                    int nCntFaulted = 0;
                                    int nCntMaintenance = 0;
                                    int nCntImpossible = 0;

                                    int nCntMyGrpPoolAll = 0;
                                    int nCntMyGrpPoolOverWrite = 0;
                                    int nCntMyGrpPoolReserved = 0;

                                    int nCntMaxMach = 0;
                                    int nCntNgMach = 0;

                                    // Own-group pool entries are locked through listSrvAll, like
                                    // the power-on candidates.
                                    IEnumerable<GetTargetGroupAndServerListElm> listMyGrpPoolLocked = getGroupAndSrvUtil.GetLockedList(listMyGrpPool, listSrvAll);

                                    foreach (GetTargetGroupAndServerListElm Mypoolentry in listMyGrpPoolLocked)
                                    {
                                        nCntMyGrpPoolAll++;
                                        if (Mypoolentry.eServerStatus == GetTargetGroupAndServerDef.SRVREF_SRV_STS.MY_GRP_POOL)
                                        {
                                            //自グループのネットワーク定義チェック
                                            if (null == srvdef)
                                            {//SetNet
                                                // With no input definition, a definition is obtained
                                                // for the entry's work group; otherwise the entry's
                                                // work group is matched against srvdef. A result of
                                                // 0 or below is counted as reserved and skips the
                                                // entry. The setdef produced here feeds the checks
                                                // and the lock that follow.
                                                ret = getGroupAndSrvUtil.GetServerDefinitionAndLock(Mypoolentry.WorkGroup, out setdef);
                                            }
                                            else
                                            {
                                                ret = getGroupAndSrvUtil.CheckGroupNetworkSetting(
                                                                GetTargetGroupAndServerDef.SRVREF_NET_CHKMODE.MATCHED
                                                                , Mypoolentry.WorkGroup, srvdef, out setdef);


                                            }
                                            if (0 >= ret)
                                            {//ERROR
                                                nCntMyGrpPoolReserved++;
                                                continue;
                                            }

                                            //状態チェック
                                            // PowerOnは許可しない
                                            try
                                            {
                                                // The TYPE_A check is called with the entry's model
                                                // group and setdef. PowerOnException is not caught
                                                // in this phase. ret keeps this call's result, which
                                                // the overwrite test below depends on.
                                                ret = getGroupAndSrvUtil.CheckServerCondition(Mypoolentry.PhysicalServer, Mypoolentry.ModelGroup, setdef,
                                                                GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_A);
                                            }
                                            catch (InProcessException)
                                            {
                                                nCntAbort++;
                                                continue;//処理中
                                            }
                                            catch (FaultedException)
                                            {
                                                nCntFaulted++;
                                                continue;//障害中
                                            }
                                            catch (MaintenanceException)
                                            {
                                                nCntMaintenance++;
                                                continue; //保守中
                                            }
                                            catch (DedicatedException)
                                            {
                                                nCntAbort++;
                                                continue;//占有済み
                                            }

                                            /*台数制限チェック*/
                                            if (MachCountLimit)
                                            {
                                                //状態チェック
                                                if (Mypoolentry.PhysicalServer.ExecuteStatus == ExecuteStatus.RUNNING)
                                                {
                                                    // Under the count limit, a RUNNING machine is
                                                    // counted in nCntNgMach and later reported with
                                                    // Search_AbortCount.
                                                    nCntNgMach++;
                                                    continue;
                                                }

                                                bMachineCountCheck = getGroupAndSrvUtil.CheckMachineCount(dicSalesLimitCheck, Mypoolentry.ModelGroup, true);
                                                if (!bMachineCountCheck)
                                                {
                                                    nCntMaxMach++;
                                                    continue; // 台数制限エラー
                                                }
                                            }

                                            //HBA個数を確認
                                            if (!getGroupAndSrvUtil.IsEnoughStorageSetting(Mypoolentry.PhysicalServer, setdef))
                                            {
                                                // Storage is checked against setdef; an insufficient
                                                // configuration is counted as impossible and
                                                // reported with Search_NothaveHBA.
                                                nCntImpossible++;
                                                continue;//ストレージ不可
                                            }
                                            // 上書き判定
                                            if (ret != 0)
                                            {
                                                // ret still holds the TYPE_A result, because neither
                                                // the count check nor the storage check assigns it.
                                                // Only an exact 0 lets the entry through; any other
                                                // value counts as overwrite.
                                                nCntMyGrpPoolOverWrite++;
                                                continue;
                                            }

                                            //資源払出
                                            if ((Mypoolentry.PhysicalServer.Type & MachineType.VIRTUAL_MACHINE) == MachineType.VIRTUAL_MACHINE)
                                            {
                                                // 割り当て可能リソースプールを取得
                                                Dictionary<Guid, ResourcePoolCompound> compond;

                                                // The resource pool map is taken from the
                                                // per-model-group cache when present, so a second
                                                // candidate of the same model group skips the
                                                // data-access call.
                                                if (resourcePools.ContainsKey(Mypoolentry.ModelGroup.Identifier))
                                                {
                                                    compond = resourcePools[Mypoolentry.ModelGroup.Identifier];
                                                }
                                                else
                                                {
                                                    compond = ZenvoNor.DataAccess.Machine.EnumerareVirtualMachineRelateResourcePool(Mypoolentry.ModelGroup);
                                                    resourcePools.Add(Mypoolentry.ModelGroup.Identifier, compond);
                                                }
                                                // A null or empty map skips the pool check entirely,
                                                // and the candidate is accepted without writing
                                                // OutResourcePoolCompound. With a map holding
                                                // machines A and B, a candidate C is counted as
                                                // overwrite and skipped.
                                                if (compond != null && compond.Count > 0)
                                                {

                                                    // 現在ひもづいているリソースプールが存在しない場合はエラー（入口チェックですでに判定されているから冗長だが念のため）
                                                    if (!compond.ContainsKey(Mypoolentry.PhysicalServer.Identifier))
                                                    {
                                                        PartsLog.Logger(DLevel.NOTICE, "machine ({0}) is not exist on specified resource pool.", Mypoolentry.PhysicalServer.Name);
                                                        nCntMyGrpPoolOverWrite++; // 払い出されてはいけないマシンのはず
                                                        continue;
                                                    }

                                                    // 見つけたサーバに対応するリソースプールをハードリソース割り当て要求用に確保しておく
                                                    ResourcePoolCompound poolCompound = compond[Mypoolentry.PhysicalServer.Identifier];
                                                    // poolCompound can be null when the map stores null
                                                    // for this machine. Only the debug log is guarded;
                                                    // the null is still written to the output.
                                                    if (poolCompound != null)
                                                    {
                                                        Logger(DLevel.DEBUG, "found resource pool compound.({0})", poolCompound.Name);
                                                    }

                                                    // リソースプールの情報を出力用領域に含める
                                                    SetReturnValue(OUTRESOURCEPOOLCOMPOUND, poolCompound);
                                                }
                                            }

                                            // The first entry passing every check becomes
                                            // listSrv2, and the loop ends here with its locks
                                            // still held.
                                            listSrv2 = Mypoolentry;
                                            ElmFlag = true;
                                            break;
                                        }
                                    }
                                    if (ElmFlag)
                                    {
                                        // The candidate's setdef is locked with CREATE_LOGSVR. The
                                        // returned instance replaces srvdef and is stored under
                                        // ServerDefinition before SetTableForAdd runs.
                                        if (!getGroupAndSrvUtil.TryLock(setdef, ASLockManager.LockAction.CREATE_LOGSVR, out srvdef))
                                        {
                                            ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                        }

                                        PartsParams[SERVERDEFINITION] = srvdef;
                                        ret = SetTableForAdd(PartsParams, listSrv2);
                                        if (ret != 0)
                                        {
                                            PartsLog.Logger(DLevel.WARN, "SetTableForAdd() is Error."); // ログレベル WARN （LOG_003）
                                            ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                        }
                                        return;
                                    }
                                    // Own-group pool miss: the collected locks are released and
                                    // the counts reported. Search_CheckTypeA is used when a
                                    // definition was supplied, Search_CheckTypeA2 otherwise.
                                    getGroupAndSrvUtil.Unlock(listSrvAll);

                                    StatusDescription = ZenvoNor.ActionSequence.Resource.Search_ErrorOwnGroupPool;

                                    if (null != srvdef)//InputNet
                                    {
                                        // Arguments are total, reserved, entries not reached plus
                                        // aborted, faulted, maintenance and overwrite. For
                                        // example, 4 entries with 3 reached and 1 aborted give 4 -
                                        // 3 + 1 = 2 in the third slot.
                                        this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_CheckTypeA
                                                , nCntall, nCntMyGrpPoolReserved, nCntall - nCntMyGrpPoolAll + nCntAbort, nCntFaulted, nCntMaintenance, nCntMyGrpPoolOverWrite);
                                    }
                                    else//SetNet
                                    {
                                        this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_CheckTypeA2
                                                , nCntall, nCntMyGrpPoolReserved, nCntall - nCntMyGrpPoolAll + nCntAbort, nCntFaulted, nCntMaintenance, nCntMyGrpPoolOverWrite);
                                    }

                                    // Running and count-limit rejections are reported only when
                                    // the count limit is on, matching where those counters are
                                    // incremented.
                                    if (MachCountLimit)
                                    {
                                        this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_AbortCount, nCntNgMach);
                                        this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_MaxCount, nCntMaxMach);
                                    }
                                    // The storage message appears only when at least one candidate
                                    // failed the storage check.
                                    if (nCntImpossible > 0)
                                    {
                                        this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_NothaveHBA, nCntImpossible);
                                    }

                                    /*他グループのマシンのチェック*/
                                    nCntall = listDupPool.Count;
                                    // Counters are reset so the phase-2 messages describe only
                                    // duplicate-group pool entries.
                                    nCntAbort = 0;
                                    nCntFaulted = 0;
                                    nCntMaintenance = 0;
                                    nCntImpossible = 0;

                                    nCntMyGrpPoolAll = 0;
                                    nCntMyGrpPoolOverWrite = 0;
                                    nCntMyGrpPoolReserved = 0;

                                    nCntMaxMach = 0;
                                    nCntNgMach = 0;

                                    StatusDescription = ZenvoNor.ActionSequence.Resource.Search_AddPhase2;
                                    // Duplicate-group pool entries are locked into the same
                                    // listSrvAll used by earlier stages.
                                    IEnumerable<GetTargetGroupAndServerListElm> listDupGrpPoolLocked = getGroupAndSrvUtil.GetLockedList(listDupPool, listSrvAll);

                                    foreach (GetTargetGroupAndServerListElm Dupgrpentry in listDupGrpPoolLocked)
                                    {
                                        nCntMyGrpPoolAll++;
                                        // Phase 2 repeats the phase-1 checks in the same order
                                        // with the same counters, so a change to one phase usually
                                        // needs the same change in the other.
                                        if (GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_POOL == Dupgrpentry.eServerStatus)
                                        {
                                            //自グループのネットワーク定義チェック
                                            if (null == srvdef)
                                            {//SetNet
                                                ret = getGroupAndSrvUtil.GetServerDefinitionAndLock(Dupgrpentry.WorkGroup, out setdef);
                                            }
                                            else
                                            {
                                                ret = getGroupAndSrvUtil.CheckGroupNetworkSetting(
                                                            GetTargetGroupAndServerDef.SRVREF_NET_CHKMODE.MATCHED
                                                            , Dupgrpentry.WorkGroup, srvdef, out setdef);
                                            }
                                            // As in phase 1, a network result of 0 or below is
                                            // counted as reserved and the entry is skipped.
                                            if (0 >= ret)
                                            {//ERROR
                                                nCntMyGrpPoolReserved++;
                                                continue;
                                            }

                                            //状態チェック
                                            // PowerOnは許可しない
                                            try
                                            {
                                                // Same TYPE_A condition check; ret carries its
                                                // result down to the overwrite test.
                                                ret = getGroupAndSrvUtil.CheckServerCondition(Dupgrpentry.PhysicalServer, Dupgrpentry.ModelGroup, setdef, GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_A);
                                            }
                                            catch (InProcessException)
                                            {
                                                nCntAbort++;
                                                continue; //処理中
                                            }
                                            catch (FaultedException)
                                            {
                                                nCntFaulted++;
                                                continue; //障害中
                                            }
                                            catch (MaintenanceException)
                                            {
                                                nCntMaintenance++;
                                                continue;//保守中
                                            }
                                            catch (DedicatedException)
                                            {
                                                nCntAbort++;
                                                continue;//占有済み
                                            }

                                            /*台数制限チェック*/
                                            if (MachCountLimit)
                                            {
                                                //状態チェック
                                                if (Dupgrpentry.PhysicalServer.ExecuteStatus == ExecuteStatus.RUNNING)
                                                {
                                                    nCntNgMach++;
                                                    continue;
                                                }
                                                bMachineCountCheck = getGroupAndSrvUtil.CheckMachineCount(dicSalesLimitCheck, Dupgrpentry.ModelGroup, true);
                                                if (!bMachineCountCheck)
                                                {
                                                    nCntMaxMach++;
                                                    continue; // 台数制限エラー
                                                }
                                            }
                                            //HBA個数を確認
                                            if (!getGroupAndSrvUtil.IsEnoughStorageSetting(Dupgrpentry.PhysicalServer, setdef))
                                            {
                                                nCntImpossible++;
                                                continue;//ストレージ不可
                                            }
                                            // ret here is the TYPE_A result; any nonzero value is
                                            // counted as overwrite.
                                            if (ret != 0)
                                            {
                                                nCntMyGrpPoolOverWrite++;
                                                continue;
                                            }

                                            //資源払出
                                            if ((Dupgrpentry.PhysicalServer.Type & MachineType.VIRTUAL_MACHINE) == MachineType.VIRTUAL_MACHINE)
                                            {
                                                // 割り当て可能リソースプールを取得
                                                Dictionary<Guid, ResourcePoolCompound> compond;
                                                if (resourcePools.ContainsKey(Dupgrpentry.ModelGroup.Identifier))
                                                {
                                                    compond = resourcePools[Dupgrpentry.ModelGroup.Identifier];
                                                }
                                                else
                                                {
                                                    compond = ZenvoNor.DataAccess.Machine.EnumerareVirtualMachineRelateResourcePool(Dupgrpentry.ModelGroup);
                                                    resourcePools.Add(Dupgrpentry.ModelGroup.Identifier, compond);
                                                }

                                                // An empty or null pool map again skips the pool
                                                // membership check and leaves
                                                // OutResourcePoolCompound unwritten for this
                                                // candidate.
                                                if (compond != null && compond.Count > 0)
                                                {

                                                    // 現在ひもづいているリソースプールが存在しない場合はエラー（入口チェックですでに判定されているから冗長だが念のため）
                                                    if (!compond.ContainsKey(Dupgrpentry.PhysicalServer.Identifier))
                                                    {
                                                        PartsLog.Logger(DLevel.NOTICE, "machine ({0}) is not exist on found resource pool.", Dupgrpentry.PhysicalServer.Name);
                                                        nCntMyGrpPoolOverWrite++; // 払い出されてはいけないマシンのはず
                                                        continue;
                                                    }

                                                    // 見つけたサーバに対応するリソースプールをハードリソース割り当て要求用に確保しておく
                                                    ResourcePoolCompound poolCompound = compond[Dupgrpentry.PhysicalServer.Identifier];
                                                    if (poolCompound != null)
                                                    {
                                                        Logger(DLevel.DEBUG, "found resource pool compound.({0})", poolCompound.Name);
                                                    }

                                                    // リソースプールの情報を出力用領域に含める
                                                    SetReturnValue(OUTRESOURCEPOOLCOMPOUND, poolCompound);
                                                }
                                            }
                                            // The accepted duplicate-group entry becomes listSrv2;
                                            // SetTableForAdd then reports its work group, model
                                            // group and server.
                                            listSrv2 = Dupgrpentry;
                                            ElmFlag = true;
                                            break;
                                        }
                                    }
                                    if (ElmFlag)
                                    {
                                        // Locking and storing mirror phase 1: the CREATE_LOGSVR
                                        // lock result replaces srvdef and goes into PartsParams.
                                        if (!getGroupAndSrvUtil.TryLock(setdef, ASLockManager.LockAction.CREATE_LOGSVR, out srvdef))
                                        {
                                            ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                        }

                                        PartsParams[SERVERDEFINITION] = srvdef;
                                        ret = SetTableForAdd(PartsParams, listSrv2);
                                        if (ret != 0)
                                        {
                                            PartsLog.Logger(DLevel.ERROR, "SetTableForAdd() is Error."); // ログレベル ERROR （LOG_008）
                                            ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                        }

                                        return;
                                    }
                                    // Duplicate-group pool miss: the locks are released, the
                                    // counts reported, and the search continues into phase 3.
                                    getGroupAndSrvUtil.Unlock(listSrvAll);

                                    StatusDescription = ZenvoNor.ActionSequence.Resource.Search_ErrorMultiGroupPool;
                                    if (null != srvdef)//InputNet
                                    {
                                        this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_CheckTypeA
                                                , nCntall, nCntMyGrpPoolReserved, nCntall - nCntMyGrpPoolAll + nCntAbort, nCntFaulted, nCntMaintenance, nCntMyGrpPoolOverWrite);
                                    }
                                    else//SetNet
                                    {
                                        this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_CheckTypeA2
                                                , nCntall, nCntMyGrpPoolReserved, nCntall - nCntMyGrpPoolAll + nCntAbort, nCntFaulted, nCntMaintenance, nCntMyGrpPoolOverWrite);
                                    }

                                    if (MachCountLimit)
                                    {
                                        this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_AbortCount, nCntNgMach);
                                        this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_MaxCount, nCntMaxMach);
                                    }
                                    if (nCntImpossible > 0)
                                    {
                                        this.StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_NothaveHBA, nCntImpossible);
                                    }
                                }
                                #endregion
                                #region 通常兵検索
                                //ADD_PHASE3
                                StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.Search_AddPhase3);

                                listGrp.Clear();
                                // MODEL_GRP asks for the model group candidates. Unlike the pool
                                // list, a failure here ends the search immediately.
                                ret = getGroupAndSrvUtil.GetServerList(srvgrp,
                                    GetTargetGroupAndServerDef.SRVREF_PRI_STEP.HIGH,
                                    GetTargetGroupAndServerDef.SRVREF_LIST_KIND.MODEL_GRP,
                                    listGrp);
                                if (ret != 0)
                                {
                                    PartsLog.Logger(DLevel.ERROR, "MODELGROUP GetServerList() is Error."); // ログレベル ERROR （LOG_008）
                                    ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                }
                                lisPhySrv.Clear();
                                // NONGRP_P_SRV asks for the ungrouped physical servers. They are
                                // sorted with ElmMachineTypeCompare below, so candidates are tried
                                // in that order for every model group.
                                ret = getGroupAndSrvUtil.GetServerList(srvgrp,
                                    GetTargetGroupAndServerDef.SRVREF_PRI_STEP.HIGH,
                                    GetTargetGroupAndServerDef.SRVREF_LIST_KIND.NONGRP_P_SRV,
                                    lisPhySrv);
                                if (ret != 0)
                                {
                                    PartsLog.Logger(DLevel.ERROR, "Not Belong To Any Group.   GetServerList() is Error."); // ログレベル ERROR （LOG_008）
                                    ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                }
                                // MachineType順にソート
                                lisPhySrv.Sort(new ElmMachineTypeCompare());
                                {

                                    // cohesionLgcSrv holds the logical server from
                                    // GetLogicalServerIDInGroup for the current model group, or
                                    // null when that call returns nonzero.
                                    Machine cohesionLgcSrv = null;

                                    // Model group entries are locked into listSrvAll, so the final
                                    // Unlock releases them together with the earlier stages'
                                    // locks.
                                    foreach (GetTargetGroupAndServerListElm Grpentry in getGroupAndSrvUtil.GetLockedList(listGrp, listSrvAll))
                                    {
                                        if (null == srvdef)
                                        {//SetNet
                                            ret = getGroupAndSrvUtil.GetServerDefinitionAndLock(Grpentry.WorkGroup, out setdef);
                                        }
                                        else
                                        {
                                            ret = getGroupAndSrvUtil.CheckGroupNetworkSetting(
                                                            GetTargetGroupAndServerDef.SRVREF_NET_CHKMODE.MATCHED
                                                            , Grpentry.WorkGroup, srvdef, out setdef);
                                        }
                                        // A network result of 0 or below skips the model group
                                        // without counting it; this phase keeps no counters.
                                        if (0 >= ret)
                                        {//ERROR
                                            continue;
                                        }
                                        // A null ModelGroup is skipped before its Type and
                                        // Identifier are dereferenced below.
                                        if (null == Grpentry.ModelGroup)
                                        {
                                            PartsLog.Logger(DLevel.TRACE, "Candidate model group is null, continue.");
                                            continue;
                                        }

                                        #region SHARED_SEARCH
                                        // Only entries in SHARED_SEARCH mode try to match physical
                                        // servers. Entries in any other reference mode are passed
                                        // over without a match attempt.
                                        if (Grpentry.iServerReferenceMode == GetTargetGroupAndServerDef.SRVREF_CLASS.SERVER_REFERENCE_MODE.SHARED_SEARCH)
                                        {
                                            PartsLog.Logger(DLevel.INFO, "SHARED_SEARCH: ElmGrp.WorkGroup = {0},ElmGrp.ModelGroup = {1}",
                                                Grpentry.WorkGroup.Name, Grpentry.ModelGroup.Name);

                                            // lockidPhysical is new for each model group and
                                            // collects only the physical server locks of this
                                            // pass. It is released at the end of the pass unless a
                                            // match was found.
                                            List<Guid> lockidPhysical = new List<Guid>();
                                            foreach (GetTargetGroupAndServerListElm Physicalentry in getGroupAndSrvUtil.GetLockedList(lisPhySrv, lockidPhysical))
                                            {
                                                PartsLog.Logger(DLevel.INFO, "SHARED_SEARCH: ElmSrv.ModelGroup = {0} Type = {1}", Physicalentry.PhysicalServer.Name, Physicalentry.PhysicalServer.Type.ToString());

                                                // ValidateSaveQueサーバ一覧お取得前にModelGroupの検査を行っているので
                                                // ここでの検査は冗長ではあるが念のため

                                                // サーバ台設定対象とサーバ台対象のグループ種別の組み合わせチェック

                                                if (Grpentry.ModelGroup.Type == ServerGroupType.VM_SERVER)
                                                {
                                                    // サーバグループ種別がVM_SERVERの場合はVM台のサーバ台指定があったら検出対象外
                                                    if ((Physicalentry.PhysicalServer.Type & MachineType.VIRTUAL_MACHINE) == MachineType.VIRTUAL_MACHINE)
                                                    {
                                                        //返却候補グループ種別がVMSなのにVM台が存在
                                                        PartsLog.Logger(DLevel.TRACE, "Candidate group's type is VMS but candidate machine's type is VirtualMachine, continue.");
                                                        // A VM_SERVER model group rejects any machine whose
                                                        // type includes the VIRTUAL_MACHINE bit.
                                                        continue;
                                                    }
                                                }
                                                else if (Grpentry.ModelGroup.Type == ServerGroupType.VIRTUAL_MACHINE)
                                                {
                                                    // サーバグループ種別がVMの場合はVM台以外のサーバ台指定があったら検出対象外
                                                    if ((Physicalentry.PhysicalServer.Type & MachineType.VIRTUAL_MACHINE) != MachineType.VIRTUAL_MACHINE)
                                                    {
                                                        // A VIRTUAL_MACHINE model group accepts only
                                                        // machines whose type includes the VIRTUAL_MACHINE
                                                        // bit.
                                                        continue;
                                                    }

                                                    // 割り当て可能リソースプールを取得
                                                    Dictionary<Guid, ResourcePoolCompound> compond;
                                                    if (resourcePools.ContainsKey(Grpentry.ModelGroup.Identifier))
                                                    {
                                                        compond = resourcePools[Grpentry.ModelGroup.Identifier];
                                                    }
                                                    else
                                                    {
                                                        compond = ZenvoNor.DataAccess.Machine.EnumerareVirtualMachineRelateResourcePool(Grpentry.ModelGroup);
                                                        resourcePools.Add(Grpentry.ModelGroup.Identifier, compond);
                                                    }

                                                    // OutResourcePoolCompound is written here, before
                                                    // CheckMatchedNonGrpServer and the condition checks.
                                                    // If this machine is rejected later, the written
                                                    // value stays until another virtual-machine
                                                    // candidate reaches this point.
                                                    if (compond != null && compond.Count > 0)
                                                    {

                                                        // 見つける候補であるサーバ台が現在ひもづいているリソースプールを取得
                                                        // 払い出し用のPoolが存在しない場合はエラー（入口チェックですでに判定されているから冗長だが念のため）
                                                        if (!compond.ContainsKey(Physicalentry.PhysicalServer.Identifier))
                                                        {
                                                            PartsLog.Logger(DLevel.NOTICE, "machine ({0}) is not exist on specified resource pool.", Physicalentry.PhysicalServer.Name);
                                                            // A machine absent from a non-empty pool map is
                                                            // skipped without a counter, unlike the pool phases.
                                                            continue;
                                                        }


                                                        // 見つけたサーバに対応するリソースプールをハードリソース割り当て要求用に確保しておく
                                                        ResourcePoolCompound poolCompound = compond[Physicalentry.PhysicalServer.Identifier];
                                                        if (poolCompound != null)
                                                        {
                                                            Logger(DLevel.DEBUG, "found resource pool compound.({0})", poolCompound.Name);
                                                        }
                                                        // リソースプールの情報を出力用領域に含める
                                                        SetReturnValue(OUTRESOURCEPOOLCOMPOUND, poolCompound);
                                                    }
                                                }
                                                else //通常論理
                                                {

                                                    // 通常論理グループ種別において物理と仮想を払い出しても困るので
                                                    // サーバグループ種別がMASTERの場合、仮想or論理(仮想と物理)のサーバ台指定があったら検出対象外
                                                    if (((Physicalentry.PhysicalServer.Type & MachineType.VIRTUAL_MACHINE) > 0) ||
                                                        ((Physicalentry.PhysicalServer.Type & MachineType.VM_SERVER) > 0))
                                                    {
                                                        // Any other group type rejects machines carrying
                                                        // either the VIRTUAL_MACHINE or the VM_SERVER bit.
                                                        // For example, a type with only VM_SERVER set gives
                                                        // a nonzero mask and the machine is skipped.
                                                        PartsLog.Logger(DLevel.TRACE, "Candidate group's type is Physical but candidate machine's type is VirtualMachine or VMServer, continue.");
                                                        continue;
                                                    }
                                                }
                                                // The logical server is looked up per physical entry
                                                // from the model group alone; a nonzero result
                                                // clears cohesionLgcSrv so that null is passed on.
                                                ret = getGroupAndSrvUtil.GetLogicalServerIDInGroup(Grpentry.ModelGroup, out cohesionLgcSrv);
                                                if (ret != 0)
                                                {
                                                    cohesionLgcSrv = null;
                                                }

                                                // CheckMatchedNonGrpServer compares the machine with
                                                // the model group, work group, logical server and
                                                // setdef. Only an exact 0 lets the entry go on; any
                                                // other value ends this iteration.
                                                ret = getGroupAndSrvUtil.CheckMatchedNonGrpServer(Physicalentry.PhysicalServer,
                                                                                        Grpentry.ModelGroup,
                                                                                        Grpentry.WorkGroup,
                                                                                        cohesionLgcSrv,
                                                                                        setdef);
                                                if (0 == ret)
                                                {
                                                    try
                                                    {
                                                        // The TYPE_C check catches FailOperationException as
                                                        // a whole, so every rejection it reports skips the
                                                        // entry without being counted.
                                                        ret = getGroupAndSrvUtil.CheckServerCondition(Physicalentry.PhysicalServer,
                                                                                                        Grpentry.ModelGroup,
                                                                                                        setdef,
                                                                                                        GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_C);
                                                    }
                                                    catch (FailOperationException)
                                                    {
                                                        continue;
                                                    }
                                                    if (MachCountLimit)
                                                    {
                                                        //状態チェック
                                                        if (Physicalentry.PhysicalServer.ExecuteStatus == ExecuteStatus.RUNNING)
                                                        {
                                                            // A RUNNING machine or an exhausted model group
                                                            // count rejects the entry only when the count limit
                                                            // is on.
                                                            continue;
                                                        }
                                                        bMachineCountCheck = getGroupAndSrvUtil.CheckMachineCount(dicSalesLimitCheck, Grpentry.ModelGroup, true);
                                                        if (!bMachineCountCheck)
                                                        {
                                                            continue; // 台数制限エラー
                                                        }
                                                    }

                                                    if (getGroupAndSrvUtil.IsEnoughStorageSetting(Physicalentry.PhysicalServer, setdef))
                                                    {
                                                        // After the storage check, only a TYPE_C result of 0
                                                        // accepts the pair: the group entry goes to listSrv2
                                                        // and the physical entry to listSrv3. A positive
                                                        // result is skipped explicitly, and a negative one
                                                        // reaches the end of the iteration with the same
                                                        // effect.
                                                        if (ret == 0)
                                                        {
                                                            //MATCHED
                                                            listSrv2 = Grpentry;
                                                            listSrv3 = Physicalentry;
                                                            ElmFlag = true;
                                                            break;
                                                        }
                                                        else if (ret > 0)
                                                        {
                                                            //MATCHED以外は無視する
                                                            continue;
                                                        }
                                                    }//HBA
                                                }
                                            }

                                            // A match leaves the group loop immediately, keeping
                                            // this pass's physical locks. Otherwise those locks
                                            // are released before the next model group is tried.
                                            if (ElmFlag) break;
                                            getGroupAndSrvUtil.Unlock(lockidPhysical);
                                        }
                                        #endregion
                                    }
                                    if (ElmFlag)
                                    {
                                        // The matched setdef is locked with CREATE_LOGSVR and
                                        // replaces srvdef in PartsParams. The three-argument
                                        // SetTableForAdd then combines group data from listSrv2
                                        // with the server from listSrv3.
                                        if (!getGroupAndSrvUtil.TryLock(setdef, ASLockManager.LockAction.CREATE_LOGSVR, out srvdef))
                                        {
                                            ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                        }

                                        PartsParams[SERVERDEFINITION] = srvdef;
                                        ret = SetTableForAdd(PartsParams, listSrv2, listSrv3);
                                        if (ret != 0)
                                        {
                                            PartsLog.Logger(DLevel.ERROR, "SetTableForAdd() is Error."); // ログレベル ERROR （LOG_008）
                                            ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                        }
                                        return;
                                    }
                                    // The last stage has no fallback: the collected locks are
                                    // released and Search_Error is reported.
                                    getGroupAndSrvUtil.Unlock(listSrvAll);
                                    ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                }
                                #endregion
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 部品間で受け渡す(集合)を作成する
        /// </summary>
        /// <param name="Data">格納するDictionary型</param>
        /// <param name="MatchedElm">条件と一致したGetTargetGroupAndServerListElm</param>
        /// <returns>処理正常時は0、それ以外は0以下</returns>
        private static int SetTableForAdd(Dictionary<string, object> Data, GetTargetGroupAndServerListElm MatchedElm)
        {
            // WorkGroup, ModelGroup and Server are overwritten unconditionally. A null member on
            // the element therefore replaces any earlier value in the dictionary with null.
            Data[WORKGROUP] = MatchedElm.WorkGroup;
            Data[MODELGROUP] = MatchedElm.ModelGroup;
            Data[SERVER] = MatchedElm.PhysicalServer;
            // iServerFrom is stored as text via ToString, so readers of SrvFrom must parse it back
            // if they need the original value.
            Data[SRVFROM] = MatchedElm.iServerFrom.ToString();
            bool IsChangeSrvFrom = true;
            Data[ISCHANGESRVFROM] = IsChangeSrvFrom;

            // Every path returns 0, so the nonzero branches at the call sites are not taken with
            // this body.
            return 0;
        }

        /// <summary>
        /// 部品間で受け渡す(集合)を作成する
        /// </summary>
        /// <param name="Data">格納するDictionary型</param>
        /// <param name="MatchedGrpElm">条件と一致したGetTargetGroupAndServerListElm(所属/移動グループ)</param>
        /// <param name="MatchedSrvElm">条件と一致したGetTargetGroupAndServerListElm(サーバ)</param>
        /// <returns>処理正常時は0、それ以外は0以下</returns>
        private static int SetTableForAdd(Dictionary<string, object> Data, GetTargetGroupAndServerListElm MatchedGrpElm, GetTargetGroupAndServerListElm MatchedSrvElm)
        {
            // The group element is written first; Server, SrvFrom and IsChangeSrvFrom are then
            // overwritten from the server element. For example, group element (W, M, P1) and
            // server element P2 leave W, M, P2 and P2's iServerFrom in the dictionary.
            int ret = SetTableForAdd(Data, MatchedGrpElm);
            if (ret != 0)
            {
                return ret;
            }
            // Only the server-related keys are replaced here, so WorkGroup and ModelGroup keep the
            // group element's values.
            Data[SERVER] = MatchedSrvElm.PhysicalServer;
            Data[SRVFROM] = MatchedSrvElm.iServerFrom.ToString();
            bool IsChangeSrvFrom = true;
            Data[ISCHANGESRVFROM] = IsChangeSrvFrom;

            // Like the one-argument overload, this returns 0 on every path.
            return 0;
        }
        #endregion
    }
}
