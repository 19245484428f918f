/*
 * Finds where a virtual machine can be created under a given virtual host server group and writes
 * the choice back into PartsParams for later steps. Invoke locks the target group first. When
 * PowerFlag is set, it looks for a powered-off physical server to switch on. It tries entries with
 * the MY_GRP_WORK status first, then DUP_GRP_WORK entries. If one qualifies, it stores that server
 * and returns early with OutPowerFlag true. Otherwise it locks any supplied server definition,
 * resolves the VM server manager and disk partition, lists model groups, and takes the first
 * candidate that passes the server definition, machine count and template checks. Lock() adds the
 * supplied server definition to the lock set before the base lock runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;


using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;

namespace ZenvoNor.ActionSequence.Parts
{
    using Machine = ZenvoNor.Model.Machine;
    using MachineProfile = ZenvoNor.Model.MachineProfile;
    using Manager = ZenvoNor.Model.Manager;
    using Scenario = ZenvoNor.Model.Scenario;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ScenarioImage = ZenvoNor.Model.ScenarioImage;
    /// <summary>
    /// 仮想サーバ作成向けターゲットグループ／サーバ検索
    /// </summary>
    public class GetTargetGroupAndServer_CreateVM : PartBase
    {
        //定数の宣言
        /// <summary>作業グループ使用用途を使用済にする指定</summary>
        private const string SRVSEARCHTYPE = "SrvSearchType";
        /// <summary>サーバグループオブジェクト</summary>
        private const string SERVERGROUP = "ServerGroup"; 
        /// <summary>作業グループオブジェクト</summary>
        private const string WORKGROUP = "WorkGroup";
        /// <summary>モデルグループオブジェクト</summary>
        private const string MODELGROUP = "ModelGroup";
        /// <summary>サーバ定義オブジェクト</summary>
        private const string SERVERDEFINITION = "ServerDefinition";
        /// <summary>仮想サーバ</summary>
        private const string TARGETVM = "TargetVM";
        /// <summary>VM格納サーバ</summary>
        private const string VMSID = "VmsId";
        /// <summary>VM格納ボリューム</summary>
        private const string VMFSID = "VmfsId";
        /// <summary>DPM用シナリオ存在フラグ</summary>
        private const string DPMSCENARIOFLAG = "DPMScenarioFlag";
        /// <summary>mode2と3で指定するシナリオ</summary>
        private const string TEMPLATE = "template";
        /// <summary>VMS管理情報</summary>
        private const string VMSMANAGER = "vmsManager";
        /// <summary>VMサーバ指定有無</summary>
        private const string ISVMS = "isVMServer";
        /// <summary>使用イメージ一覧</summary>
        private const string IMAGE = "Image";
        /// <summary>最大台数チェック有無フラグ</summary>
        private const string CHKMAXMACHINE = "ChkMaxMachine";
        /// <summary>PowerON対象检索処理フラグ</summary>
        private const string POWERFLAG = "PowerFlag";
        /// <summary>PowerON出力フラグ</summary>
        private const string OUTPOWERFLAG = "OutPowerFlag";
        /// <summary>テンプレート有無チェック有無フラグ</summary>
        private const string CHKTEMPLATE = "ChkTemplate";

        /// <summary>
        /// 仮想サーバ作成向けターゲットグループ／サーバ検索処理[Constructor]
        /// </summary>
        public GetTargetGroupAndServer_CreateVM()
        {
            // ユーザー情報をセットする
            PartsDescription = ZenvoNor.ActionSequence.Resource.GetTargetGroupAndServer_CreateVM_PartsDescription;
            // The types paired with the keys match what Invoke casts or stores. For example,
            // TARGETVM holds a Machine, VMFSID holds a DiskPartition, and the three check flags
            // must be bool because Invoke unboxes them directly.
            ParamKeyList.Add(new KeyValuePair<string, Type>(SRVSEARCHTYPE, typeof(string)    ));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP,   typeof(ServerGroup)  ));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(ServerDefinition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TARGETVM, typeof(Machine)  ));
            ParamKeyList.Add(new KeyValuePair<string, Type>(CHKMAXMACHINE, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(POWERFLAG, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(CHKTEMPLATE, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(WORKGROUP, typeof(ServerGroup)  ));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MODELGROUP, typeof(ServerGroup)  ));
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMSID, typeof(Machine)  ));
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMFSID, typeof(DiskPartition)  ));
            ParamKeyList.Add(new KeyValuePair<string, Type>(DPMSCENARIOFLAG, typeof(bool)));
            // TEMPLATE is registered as Scenario[] and IMAGE as ScenarioImage[]. This is why
            // SetTableForVMCreate copies the ScenarioCollection and the List into arrays before
            // storing them.
            ParamKeyList.Add(new KeyValuePair<string, Type>(TEMPLATE, typeof(Scenario[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMSMANAGER, typeof(Manager)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISVMS, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(IMAGE, typeof(ScenarioImage[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(OUTPOWERFLAG, typeof(bool)));

            // 排他ロック
            this.LockTarget.AddLockTargetKey(ZenvoNor.ActionSequence.Parts.GetTargetGroupAndServer_CreateVM.SERVERGROUP, ASLockManager.LockAction.Write);
        }

        /// <summary>
        /// ロック定義をセットする。
        /// </summary>
        public override void Lock()
        {

            // 入力パラメータ取得
            ServerDefinition srvdef = this.PartsParams[GetTargetGroupAndServer_CreateVM.SERVERDEFINITION] as ServerDefinition;
            // NotNull?
            if (srvdef != null)
            {
                // The server definition's identifier is added as a write lock target before the
                // base lock runs. It joins the SERVERGROUP key lock registered in the constructor.
                // A null input simply skips this step.
                this.LockTarget.AddLockTargetId(srvdef.Identifier, ASLockManager.LockAction.Write);
            }
            // Runs after the identifier has been added, so the base lock sees both the group key
            // and the definition ID.
            base.Lock();
        }


        /// <summary>
        /// 仮想サーバ作成向けターゲットグループ／サーバ検索
        /// </summary>
        /// <exception cref="ZenvoNor.ActionSequence.Parts.FailStatusException">予期せぬ例外が発生した場合</exception>
        /// <exception cref="ZenvoNor.ActionSequence.Parts.ArgumentNullException">外部からの入力必須パラメータが未設定または不正な場合</exception>
        /// <remarks>
        /// (a) 入力情報
        ///     0. ターゲットグループ
        ///     1. 作業用グループ（COMMIT時のみ）
        /// 
        /// (b) 出力情報
        ///     3. モデルグループ
        /// 
        /// (c) 入出力情報
        ///     2. サーバ定義情報
        /// </remarks>
        public override void Invoke()
        {
            // TARGETVM works as both input and output. If it is missing, an empty Machine is
            // created and returned. The power-on path later overwrites TARGETVM with the chosen
            // physical server.
            Machine outMachine = this.PartsParams[GetTargetGroupAndServer_CreateVM.TARGETVM] as Machine;
            if (outMachine == null)
            {
                outMachine = new Machine();
                this.SetReturnValue(GetTargetGroupAndServer_CreateVM.TARGETVM, outMachine);
            }

            // _util is disposed when this block ends, on every exit path: the early power-on
            // return, the normal return, and any thrown exception.
            using (GetTargetGroupAndServerUtl _util = new GetTargetGroupAndServerUtl(this))
            {
                ServerGroup targetGrp = null;                                                   //入力パラメータ:仮想ホストサーバグループ
                GetTargetGroupAndServerListElm matchedGrpElm = new GetTargetGroupAndServerListElm();        //一致グループ要素
                // Collects the server definition, VM server, its manager, templates, image list
                // and DPM flag. SetTableForVMCreate copies all of these into PartsParams.
                GetTargetGroupAndServerVMElm matchedVMData = new GetTargetGroupAndServerVMElm();            //一致情報（サーバ定義，シナリオ，状態）

                List<GetTargetGroupAndServerListElm> wrkGrpList = new List<GetTargetGroupAndServerListElm>();   // 該当ターゲットグループ一覧
                int ret = 0;
                // Set only when the caller supplied a server definition and it was locked. In the
                // candidate loop it chooses between checking each work group against that
                // definition and picking and locking a new definition from the group.
                bool bLockServerDefinitionFlg = false;                                          // DPM向けサーバ定義情報排他フラグ
                bool bMatch = false;                                                            // 一致結果フラグ

                PartsLog.Logger(DLevel.DEBUG, "Start InvokeForVMCreate.");

                // ターゲットグループを取得
                StatusDescription = ZenvoNor.ActionSequence.Resource.Search_CreateVMPhase1;
                // The target group is mandatory. A null value is logged and raised as
                // ArgumentNullException under the SERVERGROUP key.
                targetGrp = this.PartsParams[SERVERGROUP] as ServerGroup;
                if (targetGrp == null)
                {
                    PartsLog.Logger(DLevel.ERROR, "ServerGroup is null");
                    this.ThrowArgumentNullException(GetTargetGroupAndServer_CreateVM.SERVERGROUP);
                }
                ServerGroup lockedgrp = null;
                // If the group cannot be write-locked, the part fails with the group name.
                if (!_util.TryLock(targetGrp, ASLockManager.LockAction.Write, out lockedgrp))
                {
                    ThrowFailStatusException(string.Format(Resource.Search_LockFail, targetGrp.Name));
                }
                // When TryLock hands back an instance, that instance replaces the input. It is
                // then written back to PartsParams so later steps use the locked object. A null
                // result keeps the original.
                if (lockedgrp != null)
                {
                    targetGrp = lockedgrp;
                }
                // サーバグループをセットします。
                this.PartsParams[SERVERGROUP] = targetGrp;  

                //仮想サーバ作成条件
                bool isChkMaxMachine = (bool)this.PartsParams[CHKMAXMACHINE];
                // The flags are unboxed directly. A null entry cannot be unboxed to bool and
                // throws instead of being read as false.
                bool isPowerFlag = (bool)this.PartsParams[POWERFLAG];
                bool isChkTemplate = (bool)this.PartsParams[CHKTEMPLATE];
                // Starts true and is recomputed for each candidate that reaches the profile check.
                // After the loop it holds the value from the last such candidate.
                bool isTemplateNull = true;

                //次処理の為に、検索済み物理サーバIDの一覧を確保しておく
                // ※自G又は他・検索済みとなったサーバの内、
                //   無条件電源済み又は仮想サーバ作成条件を満たせなかった（最大台数を超えていた）サーバのIDを格納しておく
                List<Guid> sonotaSrvIdList = new List<Guid>();
                // ※検索済みとなった物理サーバIDと、サーバ定義確保済み（Trueは言えないFalseは言える）サーバ定義のIDを格納するハッシュ
                //   モデルGで最大台数を超える一歩手前で、該当した際にその物理サーバに紐づいているサーバ定義が、
                //   サーバ定義の状態（割り当て状態、NW設定状態）でNGだった際に、
                //   次の候補物理サーバのチェック前に、この情報を元にHasIpAddressを再設定する。
                Dictionary<Guid,bool> chkedSrvDefinitionHash = new Dictionary<Guid,bool>();
                // Holds the most recent CheckMachineCount result. After the candidate loop,
                // together with isChkMaxMachine, it decides whether the max-count error is raised.
                bool isAssignHostNameSet = false;

                // 無条件電源ONを行う物理サーバを検索
                if (isPowerFlag){
                    // ----- 検索フェーズ１
                    //
                    // ・自グループ
                    //   稼動サーバカテゴリの、処理中で無い、障害で無い、保守で無い、電源OFF
                    //   ※代行フラグは考慮しない、除外設定は考慮する
                    //
                    StatusDescription = Resource.Search_PoweronOwnGroup;
                    List<GetTargetGroupAndServerListElm> targetOwnGrp =  new List<GetTargetGroupAndServerListElm> ();
                    // Lists the own group's servers at HIGH priority with the GRP_L_SRV kind into
                    // targetOwnGrp.
                    ret = _util.GetServerList(
                                targetGrp,
                                GetTargetGroupAndServerDef.SRVREF_PRI_STEP.HIGH,
                                GetTargetGroupAndServerDef.SRVREF_LIST_KIND.GRP_L_SRV,
                                targetOwnGrp );

                    List<GetTargetGroupAndServerListElm> hiWorkGrp =  new List<GetTargetGroupAndServerListElm> ();
                    List<GetTargetGroupAndServerListElm> myWorkGrp =  new List<GetTargetGroupAndServerListElm> ();
                    // Sorts the listed entries by status. MY_GRP_WORK entries are tried in the
                    // first pass and DUP_GRP_WORK entries in the second. Entries with any other
                    // status are not considered.
                    foreach(GetTargetGroupAndServerListElm elem in targetOwnGrp){
                        if(GetTargetGroupAndServerDef.SRVREF_SRV_STS.MY_GRP_WORK == elem.eServerStatus) {
                            myWorkGrp.Add(elem);
                        }else if(GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_WORK == elem.eServerStatus){
                            hiWorkGrp.Add(elem);
                        }
                    }
                    List<Guid> myGrpShikanZumiList = new List<Guid>();
                    // serverCount is the number of candidates for the current pass and is used
                    // only in the status text.
                    int serverCount = myWorkGrp.Count;
                    int isInProcessCount = 0;
                    int isFaultCount = 0;      // 故障が発生していることによる理由の件数
                    int isMaintenanceCount = 0;// 保守中であることによる理由の件数
                    int isPowerOnCount = 0;    // 電源がONであることによる理由の件数
                    int isLockExCount = 0;     // 排他ロックが取れなかった件数
                    int isAbnormalStop = 0;    // 正常に電源を一度Offにして仕方無い理由の件数
                    int isMaxOver = 0;         // 電源ONすると、最大台数を超える理由の件数
                    bool after_isLocked = false;
                    // A second utility, built with the extra true argument, is used only for
                    // CheckServerCondition. It is disposed in the finally block below, including
                    // on the early return.
                    GetTargetGroupAndServerUtl util = new GetTargetGroupAndServerUtl(this, true);
                    try
                    {
                        // GetLockedList yields candidates from myWorkGrp. sonotaSrvIdList is
                        // handed to it, and the same list is later passed to Unlock on every
                        // failure path.
                        foreach (GetTargetGroupAndServerListElm tmpElem in _util.GetLockedList(myWorkGrp, sonotaSrvIdList))
                        {
                            // Counts every candidate the enumeration yields. The status text
                            // reports serverCount - isLockExCount + isInProcessCount. For example,
                            // 5 servers with 3 yielded and 1 in process gives 5 - 3 + 1 = 3.
                            ++isLockExCount;
                            ret = 0;
                            try
                            {
                                // CheckServerCondition rejects a server by throwing. Each caught
                                // exception type increments its counter and moves on to the next
                                // candidate. DedicatedException is counted as in-process. Any
                                // other exception propagates out, and the finally block still
                                // disposes util.
                                ret = util.CheckServerCondition(tmpElem.PhysicalServer, GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_ON);
                            }
                            catch(InProcessException)
                            {
                                ++isInProcessCount;
                                continue;
                            }
                            catch(FaultedException)
                            {
                                ++isFaultCount;
                                continue;
                            }
                            catch (MaintenanceException)
                            {
                                ++isMaintenanceCount;
                                continue;
                            }
                            catch(PowerOnException)
                            {
                                ++isPowerOnCount;
                                continue;
                            }
                            catch (DedicatedException)
                            {
                                ++isInProcessCount;
                                continue;
                            }
                            //仮想サーバ作成条件を指定し、できない場合は次の候補を検索する。
                            //最大台数をチェック
                            if (isChkMaxMachine)
                            {
                                //最大台数未満確認：最大サーバ台数を見るので、待機系、コールドスタンバイ系も
                                if (tmpElem.PhysicalServer.ExecuteStatus == ExecuteStatus.Operating)
                                {
                                    // Under the max check, a server whose ExecuteStatus is
                                    // Operating is counted as isAbnormalStop and skipped before
                                    // the machine count is checked.
                                    ++isAbnormalStop;
                                    continue;
                                }
                                // CheckMachineCount checks the candidate's model group and shares
                                // chkedSrvDefinitionHash across all phases. A false result counts
                                // as max-over and skips the candidate.
                                isAssignHostNameSet = _util.CheckMachineCount(chkedSrvDefinitionHash, tmpElem.ModelGroup, true);
                                if (!isAssignHostNameSet)
                                {
                                    ++isMaxOver;
                                    continue;
                                }
                            }
                            // Only return values 0, 2 or 3 accept the candidate. Any other value
                            // leaves after_isLocked false and the loop moves to the next
                            // candidate.
                            switch(ret){
                                case 0:
                                case 2:
                                case 3:
                                    after_isLocked = true;
                                    matchedGrpElm = tmpElem;
                                    break;
                                default:
                                    break;
                            }
                            // Stops at the first accepted candidate, which stays in matchedGrpElm.
                            if (after_isLocked) break;
                        }
                        // やろうとして、目的を果たせなかった場合はUnlockして次の検索フェーズの準備
                        if(!after_isLocked){
                            // The own-group pass found nothing, so the collected IDs are released
                            // before the second pass.
                            _util.Unlock(sonotaSrvIdList);
                            StatusDescription = Resource.Search_ErrorPoweronOwnGroup;
                            // StatusDescription is set several times in a row: first the phase
                            // failure, then the rejection breakdown, and, under the max check, the
                            // Operating and max-over counts.
                            StatusDescription = string.Format(Resource.Search_CheckTypeOn, serverCount,serverCount-isLockExCount+isInProcessCount,isFaultCount,isMaintenanceCount,isPowerOnCount);
                            if(isChkMaxMachine){
                                StatusDescription = string.Format(Resource.Search_AbortCount, isAbnormalStop);
                                StatusDescription = string.Format(Resource.Search_MaxCount, isMaxOver);
                            }
                        }
                        // ・他・割り当て済みの場合
                        //  稼動サーバカテゴリの、処理中で無い、障害で無い、保守で無い、電源OFF
                        //  ※代行フラグは考慮しない、除外設定は考慮する
                        if(!after_isLocked){
                            //ロックされない場合、次のターゲットグループを検索
                            StatusDescription = Resource.Search_PoweronMultiGroup;
                            // The counters are reset so the second pass reports only its own
                            // candidates. chkedSrvDefinitionHash is not reset, so entries from the
                            // first pass carry over.
                            isMaxOver = 0;
                            serverCount = hiWorkGrp.Count;
                            isLockExCount = 0;
                            isAbnormalStop = 0;
                            isInProcessCount = 0;
                            isFaultCount = 0;      // 故障が発生していることによる理由の件数
                            isPowerOnCount = 0;    // 電源がONであることによる理由の件数
                            isMaintenanceCount = 0;// 保守中であることによる理由の件数
                            isLockExCount = 0;     // 排他ロックが取れなかった件数
                            isAbnormalStop = 0;    // 正常に電源を一度Offにして仕方無い理由の件数
                            // Runs the same checks and acceptance rules as the first pass, this
                            // time over the DUP_GRP_WORK entries.
                            foreach (GetTargetGroupAndServerListElm tmpElem in _util.GetLockedList(hiWorkGrp, sonotaSrvIdList))
                            {
                                ++isLockExCount;
                                ret      = 0;
                                try
                                {
                                    ret = util.CheckServerCondition(tmpElem.PhysicalServer, GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_ON);
                                }
                                catch(InProcessException)
                                {
                                    ++isInProcessCount;
                                    continue;
                                }
                                catch(FaultedException)
                                {
                                    ++isFaultCount;
                                    continue;
                                }
                                catch (MaintenanceException)
                                {
                                    ++isMaintenanceCount;
                                    continue;
                                }
                                catch(PowerOnException)
                                {
                                    ++isPowerOnCount;
                                    continue;
                                }
                                catch (DedicatedException)
                                {
                                    ++isInProcessCount;
                                    continue;
                                }
                                //仮想サーバ作成条件を指定し、できない場合は次の候補を検索する。
                                //最大台数チェック
                                if(isChkMaxMachine)
                                { 
                                        //最大台数未満確認：最大サーバ台数を見るので、待機系、コールドスタンバイ系も
                                        if (tmpElem.PhysicalServer.ExecuteStatus == ExecuteStatus.Operating)
                                        {
                                            ++isAbnormalStop;
                                            continue;
                                        }
                                        isAssignHostNameSet = _util.CheckMachineCount(chkedSrvDefinitionHash, tmpElem.ModelGroup, true);
                                        if (!isAssignHostNameSet)
                                        {
                                            ++isMaxOver;
                                            continue;
                                        }
                                }
                                switch (ret)
                                {
                                    case 0:
                                    case 2:
                                    case 3:
                                        after_isLocked = true;
                                        matchedGrpElm = tmpElem;
                                        break;
                                    default:
                                        break;
                                }
                                if (after_isLocked) break;
                            }
                        }
                        // OWN,多グループ、両方やって目的が果たせなかった場合はUnlockしてエラーにして終わり。
                        if(!after_isLocked){
                            // Neither pass found a server. IDs are unlocked and a status is set,
                            // but no exception is thrown here. Control leaves the finally block
                            // and continues into the VM-creation search below.
                            _util.Unlock(sonotaSrvIdList);
                            StatusDescription = Resource.Search_ErrorPoweronMultiGroup;
                            StatusDescription = string.Format(Resource.Search_CheckTypeOn, serverCount,serverCount-isLockExCount+isInProcessCount,isFaultCount,isMaintenanceCount,isPowerOnCount);
                            if(isChkMaxMachine){
                                StatusDescription = string.Format(Resource.Search_AbortCount, isAbnormalStop);
                                StatusDescription = string.Format(Resource.Search_MaxCount, isMaxOver);
                            }
                        }else{
                            // On a match, the physical server's server definition is read into
                            // SERVERDEFINITION. SetTableForPowerOn then stores the work group, the
                            // model group and the physical server as TARGETVM.
                            this.PartsParams[SERVERDEFINITION] = DataAccess.ServerDefinition.Read(matchedGrpElm.PhysicalServer);
                            ret = SetTableForPowerOn(this.PartsParams, matchedGrpElm);
                            if (ret != 0)
                            {
                                _util.Unlock(myGrpShikanZumiList);
                                PartsLog.Logger(DLevel.ERROR, "SetTableForPowerOn() is Error.");
                                ThrowFailStatusException(Resource.Search_FailedToStore);
                            }
                            this.SetReturnValue(GetTargetGroupAndServer_CreateVM.OUTPOWERFLAG, true);
                            // Returning here skips the whole VM-creation search. The finally block
                            // still disposes util, and the using block disposes _util.
                            return;
                        }
                    }
                    finally
                    {
                        // Runs on the early return and on exceptions alike.
                        if(util!=null){
                            util.Dispose();
                        }
                    }
                }

                // NW設定の整合をチェックし、整合がとれていなければサーバ定義を再割当して、サーバ定義情報を取得する。
                matchedVMData.ServerDefinition = this.PartsParams[SERVERDEFINITION] as ServerDefinition;
                // A caller-supplied definition is locked with ParamSetAndPowerOn. Failing that
                // lock aborts with the definition's host name.
                if (matchedVMData.ServerDefinition != null)
                {
                    bLockServerDefinitionFlg = true;
                    ServerDefinition serverDef;
                    if (!_util.TryLock(matchedVMData.ServerDefinition, ASLockManager.LockAction.ParamSetAndPowerOn, out serverDef))
                    {
                        ThrowFailStatusException(string.Format(Resource.Search_LockFail, matchedVMData.ServerDefinition.HostName ));
                    }
                    // Later checks and updates use the instance TryLock returned.
                    matchedVMData.ServerDefinition = serverDef;

                    // Marks the definition as VMMaking. When a job is stored in the call context
                    // under "Job", the job's RequestStatus is copied into RequestType. Both
                    // changes are committed in this transaction.
                    using (Transaction t = Cmdb.Default.GetTransaction())
                    {
                        ServerDefinitionDao dao = t.GetDao<ServerDefinitionDao>();
                        matchedVMData.ServerDefinition.RequestStatus = RequestStatus.VMMaking;
                        IJob job = CallContext.GetData("Job") as IJob;
                        if (job != null)
                        {
                            matchedVMData.ServerDefinition.RequestType = job.RequestStatus;
                        }
                        dao.Update(matchedVMData.ServerDefinition);
                        t.Commit();
                    }
                }

                // VMSIDがあれば、VMS管理情報を取得
                matchedVMData.VMS = this.PartsParams[GetTargetGroupAndServer_CreateVM.VMSID] as Machine;
                // The VM server manager is looked up only when a VMSID machine was supplied.
                // SetTableForVMCreate sets ISVMS from whether a manager was found.
                if (matchedVMData.VMS != null)
                {
                    Manager tmpVmsManager;
                    _util.GetVmsManager(matchedVMData.VMS, out tmpVmsManager);
                    matchedVMData.VmsManager = tmpVmsManager;
                }

                //vmfsの設定
                DiskPartition dp = this.PartsParams[GetTargetGroupAndServer_CreateVM.VMFSID] as DiskPartition;
                if (dp != null)
                {
                    // The partition is re-read by identifier so the stored record replaces the
                    // input object. If no record is found, the part fails with an
                    // ArgumentNullException.
                    dp = DataAccess.DiskPartition.Read(dp.Identifier);
                    //NotNull?
                    if (dp == null)
                    {
                        PartsLog.Logger(DLevel.ERROR, "DiskPartition is null");
                        this.ThrowArgumentNullException("VMFSID");
                    }
                    this.PartsParams[GetTargetGroupAndServer_CreateVM.VMFSID] = dp;
                }

                //モードに従ってグループ種別を決定して、そのグループ種別で以下の処理をします。
                //（１）該当仮想ホストグループのグループ一覧作成
                ret = _util.GetServerList(
                        targetGrp,
                        GetTargetGroupAndServerDef.SRVREF_PRI_STEP.HIGH,
                        GetTargetGroupAndServerDef.SRVREF_LIST_KIND.VM_MODEL_GRP,
                        wrkGrpList);
                // A nonzero result from listing the VM_MODEL_GRP entries fails the part. A zero
                // result leaves the candidates in wrkGrpList.
                if (ret != 0)
                {
                    PartsLog.Logger(DLevel.INFO, "VM_MODEL_GROUP.  GetServerList() is Error.");
                    this.ThrowFailStatusException(Resource.Search_Error);
                }


                //(２)仮想サーバイメージ作成条件確認
                //　（２－１）盤石なモデルグループの場合、ＩＰアドレスが足りない->ＩＰアドレスの再割当する。
                //  （２－２）テンプレートを検索してセット
                ScenarioCollection tmpScenarios = null;
                List<ScenarioImage> tmpImageList = null;
                ServerDefinition serviceDef = null;
                // Tries each lockable candidate in order. The first one that passes every check is
                // taken and the loop stops.
                foreach(GetTargetGroupAndServerListElm elem in _util.GetLockedList(wrkGrpList, sonotaSrvIdList))
                {
                    // Reset for every candidate. After the loop, null means no candidate got a
                    // server definition, and that is what drives the first error below.
                    serviceDef = null;

                    if (bLockServerDefinitionFlg)
                    {
                        // With a locked supplied definition, each work group is checked against it
                        // in MATCHED mode, which yields serviceDef. Otherwise a definition is
                        // picked from the work group and locked.
                        ret = _util.CheckGroupNetworkSetting(GetTargetGroupAndServerDef.SRVREF_NET_CHKMODE.MATCHED,
                            elem.WorkGroup, matchedVMData.ServerDefinition, out serviceDef);
                    }
                    else
                    {
                        ret = _util.GetServerDefinitionAndLock(elem.WorkGroup, out serviceDef);
                    }
                    //（２－２）モードに従ってグループのNW全量チェック
                    //グループのNW全件チェック
                    if (0 >= ret)
                    {
                        //次の候補を検索
                        serviceDef = null;
                        // Here a positive ret means success. Zero or below drops the candidate.
                        // This differs from GetServerList and the template lookup, where 0 is
                        // success.
                        continue;
                    }

                    //最大台数チェック
                    if(isChkMaxMachine){ 
                        // A false result skips the candidate but keeps serviceDef set. If this was
                        // the last candidate tried, the max-count error below is raised rather
                        // than the missing-definition error.
                        isAssignHostNameSet = _util.CheckMachineCount(chkedSrvDefinitionHash, elem.ModelGroup, true);
                        if(!isAssignHostNameSet){
                            PartsLog.Logger(DLevel.SYSDEBUG, "Cannot create a new virtual machine on target group({0}),because CheckMachineCount result false",elem.ModelGroup.Name );
                            continue;
                        }
                    }

                    // The profile comes from the chosen definition and the model group.
                    // isTemplateNull is true when the profile has no specified existing disk, and
                    // only then is a template searched for.
                    MachineProfile mp=VMOperationUtil.GetMachineProfile(serviceDef, elem.ModelGroup);
                    isTemplateNull = (VMOperationUtil.GetSpecifiedExistDisk(mp) == null);
                    if (isChkTemplate)
                    {
                        //無指定ディスクがない場合はチェック実施
                        if (isTemplateNull)
                        {
                            //テンプレートとイメージの指定
                            ret = _util.GetTemplateIDInGroupWithScenarioImage(elem.ModelGroup, serviceDef, out tmpScenarios, out tmpImageList);
                            // A failed template lookup moves on to the next candidate, leaving
                            // serviceDef set.
                            if (ret != 0)
                            {
                                continue;
                            }
                            matchedVMData.Template = tmpScenarios;
                            matchedVMData.ImageList = tmpImageList;
                            // The DPM flag starts false for each candidate. It is set true when
                            // the model group has a DPM scenario or, failing that, when the
                            // definition's network definition selects one.
                            matchedVMData.ScenarioOfDPM = false;
                            //グループの中にDPM型DPM型シナリオがあるかどうか
                            Scenario dpmScenario = DeploymentUtl.CheckExistsDPMScenarioInGroup(elem.ModelGroup);
                            if (dpmScenario != null)
                            {
                                matchedVMData.ScenarioOfDPM = true;
                            }
                            else
                            {
                                //的確サーバ定義に紐づいている、ネットワーク定義にDPM型のシナリオが選ばれているかどうか
                                dpmScenario = DeploymentUtl.CheckExistsDPMScenarioInNetDef(serviceDef);
                                if (dpmScenario != null)
                                {
                                    matchedVMData.ScenarioOfDPM = true;
                                }
                            }
                        }
                    }
                    //NW設定の整合を問わない場合は全ての結果を返却
                    //NW設定の整合をチェックして、正しくない場合は代表サーバ定義の取得ができていないので、
                    //再割り当してからサーバ定義を取得する。
                    matchedGrpElm = elem;
                    // bMatch is the only sign of success. A loop that ends by exhausting
                    // candidates leaves it false even when serviceDef is non-null.
                    bMatch = true;

                    // Stops here, so the locks taken for this candidate are kept.
                    break;

                }

                // Unlock
                if (serviceDef == null)
                {
                    // Reached when wrkGrpList was empty or no candidate produced a server
                    // definition. IDs are unlocked and the part fails.
                    _util.Unlock(sonotaSrvIdList);
                    ThrowFailStatusException(Resource.Search_NotExistUnsedSrvdef);
                }
                if (isChkMaxMachine &&
                    !isAssignHostNameSet)
                {
                    // Reached when the last candidate checked failed the machine count, because
                    // isAssignHostNameSet still holds that false result.
                    _util.Unlock(sonotaSrvIdList);
                    ThrowFailStatusException(Resource.Search_ErrorMaxForVM);
                }

                //仮想サーバ作成条件を指定する場合で、無指定ディスク番号に既存ディスク構成定義が無い場合
                if (isChkTemplate && isTemplateNull)
                {
                    //テンプレートが取得できない場合は作成できない。
                    if (matchedVMData.Template == null || matchedVMData.Template.Count == 0)
                    {
                        // With template checking on and no existing disk, a missing or empty
                        // template collection means the VM cannot be built.
                        _util.Unlock(sonotaSrvIdList);
                        this.ThrowFailStatusException(Resource.Search_NotExistTemplate);
                    }
                    //ハードウェアライセンスチェック(対象情報：テンプレートの格納サーバ=VIOS,テンプレートのDPM型以外)
                    if (matchedVMData.Template[0] != null
                        && (matchedVMData.Template[0].Type & ScenarioType.ImageOfVmServer)
                        == ScenarioType.ImageOfVmServer)
                    {
                        // The hardware license check runs only when the first template's Type
                        // includes the ImageOfVmServer bit. Any exception is logged by type name
                        // and message, then rethrown with its stack intact.
                        try
                        {
                            LicenseUtility.PreConfirm(HardwareLicense.VmServer);
                        }
                        catch (Exception e)
                        {
                            this.Logger(DLevel.ERROR, e.GetType().Name);
                            this.Logger(DLevel.ERROR, e.Message);
                            throw;
                        }
                    }
                }

                //(４)返却値作成
                if (bMatch)
                {
                    //一致したサーバ定義は排他済みであることを保証する。
                    matchedVMData.ServerDefinition = serviceDef;

                    // IP assignment runs in its own transaction. An IPAddressAssignException is
                    // reported as a warning and logged, and the transaction still commits, so the
                    // match goes ahead without the address.
                    using (Transaction t = Cmdb.Default.GetTransaction())
                    {
                        ServerDefinitionDao dao = t.GetDao<ServerDefinitionDao>();
                        try
                        {
                            dao.AssignIPAddress(serviceDef, matchedGrpElm.ModelGroup);
                        }
                        catch (IPAddressAssignException ipe)
                        {
                            StatusDescriptionWithLevel(this, new MessageEventArgs(ipe.Message, EventHistoryLevel.WARNING, this.Progress));
                            NetworkOperationUtl.OutPutExceotionLog(ipe);
                        }
                        t.Commit();
                    }
                    // Marks the chosen definition as VMMaking in a separate transaction, copying
                    // the job's RequestStatus into RequestType the same way as for a supplied
                    // definition.
                    using (Transaction t = Cmdb.Default.GetTransaction())
                    {
                        ServerDefinitionDao dao = t.GetDao<ServerDefinitionDao>();
                        serviceDef.RequestStatus = RequestStatus.VMMaking;
                        IJob job = CallContext.GetData("Job") as IJob;
                        if (job != null)
                        {
                            serviceDef.RequestType = job.RequestStatus;
                        }
                        dao.Update(serviceDef);
                        t.Commit();
                    }

                    // Logs the host name and the stored request fields after the update.
                    this.Logger(DLevel.SYSDEBUG,
                        String.Format("Target Host is ({0}). RequestStatus is ({1}), RequestType is ({2})"
                        ,serviceDef.HostName
                        ,(serviceDef.RequestStatus).ToString()
                        ,(serviceDef.RequestType).ToString()
                        ));

                    PartsLog.Logger(DLevel.SYSDEBUG, "Matched");

                    // Writes the match into PartsParams. This success path returns without calling
                    // Unlock.
                    ret = SetTableForVMCreate(this.PartsParams,
                        matchedGrpElm, matchedVMData);
                    if (ret != 0)
                    {
                        PartsLog.Logger(DLevel.ERROR, "SetTableForVMCreate() is Error");
                        _util.Unlock(sonotaSrvIdList);
                        ThrowFailStatusException(Resource.Search_FailedToStore);
                    }
                    return;
                }
                else
                {
                    // Reached when candidates remained with a definition but none was accepted,
                    // for example when the last one failed the template lookup while the machine
                    // count passed.
                    _util.Unlock(sonotaSrvIdList);
                    StatusDescription = Resource.Search_NotExistUnsedSrvdef;
                    ThrowFailStatusException(Resource.Search_Error);
                }
            }
        }

        /// <summary>
        /// 仮想サーバ作成向けターゲットグループ／サーバ検索における任方情報設定
        /// </summary>
        /// <param name="Data">設定対象のハッシュテーブル</param>
        /// <param name="MatchedGrpElm">一致したグループ要素</param>
        /// <param name="MatchedVMData">一致したVM作成のための設定データ</param>
        /// <returns>成否フラグ</returns>
        private static int SetTableForVMCreate(Dictionary<string, object> Data
                                            , GetTargetGroupAndServerListElm MatchedGrpElm
                                            , GetTargetGroupAndServerVMElm MatchedVMData
                                            )
        {

            // 作業グループをテーブルにセット
            Data[GetTargetGroupAndServer_CreateVM.WORKGROUP] = MatchedGrpElm.WorkGroup;
            // モデルグループをテーブルにセット
            Data[GetTargetGroupAndServer_CreateVM.MODELGROUP] = MatchedGrpElm.ModelGroup;
            // サーバ定義をセット
            Data[GetTargetGroupAndServer_CreateVM.SERVERDEFINITION] = MatchedVMData.ServerDefinition;
            // DPM用シナリオが存在するかを格納
            Data[GetTargetGroupAndServer_CreateVM.DPMSCENARIOFLAG] = MatchedVMData.ScenarioOfDPM;
            //テンプレートをセット
            if (MatchedVMData.Template != null)
            {
                // Copies the collection element by element into an array, matching the Scenario[]
                // type registered for TEMPLATE.
                Scenario[] templates = new Scenario[MatchedVMData.Template.Count];
                for (int inc = 0; inc < MatchedVMData.Template.Count; inc++)
                {
                    templates[inc] = MatchedVMData.Template[inc];
                }
                Data[GetTargetGroupAndServer_CreateVM.TEMPLATE] = templates;
            }
            else
            {
                // Storing null explicitly replaces any template array already in the table.
                Data[GetTargetGroupAndServer_CreateVM.TEMPLATE] = null;
            }
            //ImageList
            if (MatchedVMData.ImageList != null)
            {
                // Stored as an array to match the ScenarioImage[] registration.
                Data[GetTargetGroupAndServer_CreateVM.IMAGE] = MatchedVMData.ImageList.ToArray();
            }
            else
            {
                Data[GetTargetGroupAndServer_CreateVM.IMAGE] = null;
            }

            // ISVMS is true only when a manager was found. Without one, VMSMANAGER is left as it
            // was and only ISVMS is set to false.
            if (MatchedVMData.VmsManager!=null)
            {
                //VMS管理情報をセット
                Data[GetTargetGroupAndServer_CreateVM.VMSMANAGER] = MatchedVMData.VmsManager;
                //VMサーバ指定有をセット
                Data[GetTargetGroupAndServer_CreateVM.ISVMS] = true;
                // VMSMANAGER and ISVMS are both written only on this branch.
                PartsLog.Logger(DLevel.SYSDEBUG, "VMServer is specified.");
            }
            else
            {
                //VMサーバ指定無をセット
                Data[GetTargetGroupAndServer_CreateVM.ISVMS] = false;
                PartsLog.Logger(DLevel.SYSDEBUG, "VMServer is not specified.");
            }
            // Every path in this method returns 0.
            return 0;
        }

        /// <summary>
        /// 無条件電源ＯＮ対象物理サーバ検索における任方情報設定
        /// </summary>
        /// <param name="Data">設定対象のハッシュテーブル</param>
        /// <param name="MatchedElm">一致したグループ要素</param>
        /// <returns>成否フラグ</returns>
        private static int SetTableForPowerOn(Dictionary<string, object> Data
                                            , GetTargetGroupAndServerListElm MatchedElm
                                            )
        {

            // 作業グループをテーブルにセット
            Data[GetTargetGroupAndServer_CreateVM.WORKGROUP] = MatchedElm.WorkGroup;
            // モデルグループをテーブルにセット
            Data[GetTargetGroupAndServer_CreateVM.MODELGROUP] = MatchedElm.ModelGroup;
            // 対象物理サーバをテーブルにセット
            Data[GetTargetGroupAndServer_CreateVM.TARGETVM] = MatchedElm.PhysicalServer;

            // TARGETVM is replaced with the matched physical server, overwriting any Machine that
            // Invoke created. Every path in this method returns 0.
            return 0;
        }
    }
}
