/*
 * Checks or selects the machine for a power-on, shutdown or restart action. Lock() adds the
 * supplied machine and group as lock targets. In Invoke() a supplied machine ends the part at
 * once, and a machine array only triggers a minimum-running-count check on its first entry up the
 * group chain. Otherwise the servers under the group are listed and checked for the power
 * direction. An immediate match is returned, and otherwise deferred candidates are relocked one at
 * a time. If none remains, the skip counts are reported and the part fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 起動・停止・再起動用の対象取得サーバ部品
    /// </summary>
    public class GetTargetGroupAndServer_PowerControl : PartBase
    {
        #region IN：部品パラメータキー文字列

        /// <summary>
        /// サーバの検索タイプキー
        /// </summary>
        private const string SRVSEARCHTYPE = "SrvSearchType";

        /// <summary>
        /// サーバキー
        /// </summary>
        private const string SERVER = "targetMachine";

        /// <summary>
        /// サーバ群キー
        /// </summary>
        private const string SERVERS = "targetMachines";

        /// <summary>
        /// サーバグループキー
        /// </summary>
        private const string SERVERGROUP = "targetGroup";

        /// <summary>
        /// Dirty VM Sever を検索対象に含めるかどうかを示すキー
        /// </summary>
        private const string ENABLEDIRTYATSEARCH = "EnableDirtyAtSearch";

        /// <summary>
        /// 最大最少台数チェックキー
        /// </summary>
        private const string CHKMINMACHINE = "ChkMinMachine";

        #endregion

        /// <summary>
        /// 検索対象で起動を指定する定数
        /// </summary>
        private const string PowerOn_Type = "PowerOn";

        /// <summary>
        /// 検索対象で停止を指定する定数
        /// </summary>
        private const string ShutdownType = "Shutdown";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetTargetGroupAndServer_PowerControl()
        {
            #region 部品の説明
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.GetTargetGroupAndServer_PowerControl_PartsDescription;
            #endregion

            #region 部品パラメータ
            //サーバの検索タイプ
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SRVSEARCHTYPE, typeof(String)));

            //サーバ
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVER, typeof(ZenvoNor.Model.Machine)));

            //サーバ群
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERS, typeof(ZenvoNor.Model.Machine[])));

            //サーバグループ
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ZenvoNor.Model.ServerGroup)));

            //DirtyVMSeverを検索対象とするかを示すフラグ
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ENABLEDIRTYATSEARCH, typeof(Boolean)));

            //最大最少台数チェック
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(CHKMINMACHINE, typeof(Boolean)));
            #endregion
        }

        /// <summary>
        /// ロック処理（※基底にない処理はオーバーライドしない）
        /// </summary>
        public override void Lock()
        {
            // Both the machine and the group are optional here; each one present is added by
            // Identifier before base.Lock() runs.
            ZenvoNor.Model.Machine tampMachine = PartsParams[SERVER] as ZenvoNor.Model.Machine;
            if (tampMachine != null)
            {
                this.LockTarget.AddLockTargetId(tampMachine.Identifier, LockAction.Invoke, false);
            }
            ZenvoNor.Model.ServerGroup tempServergroup = PartsParams[SERVERGROUP] as ZenvoNor.Model.ServerGroup;
            if (tempServergroup != null)
            {
                this.LockTarget.AddLockTargetId(tempServergroup.Identifier, LockAction.Invoke, false);
            }
            base.Lock();
        }

        /// <summary>
        /// 処理内容（外部）
        /// </summary>
        public override void Invoke()
        {
            PartsLog.Logger(DLevel.TRACE, "Start InvokeForPowerControl.");

            //Dirty VM Sever を検索対象に含めるかどうかを示すフラグ
            Boolean inEnableDirtyAtSearch = (Boolean)PartsParams[ENABLEDIRTYATSEARCH];

            //最大最少台数チェックフラグ
            Boolean ChkMinMachine = (Boolean)PartsParams[CHKMINMACHINE];


            // The dirty-search flag is passed into the utility, so it affects every list and check
            // made through utl below.
            using (GetTargetGroupAndServerUtl utl = new GetTargetGroupAndServerUtl(this, inEnableDirtyAtSearch))
            {
                #region 部品の処理

                //サーバ → 有
                ZenvoNor.Model.Machine machineArgs = PartsParams[SERVER] as ZenvoNor.Model.Machine;
                // A supplied single machine is already the target, so the part returns without
                // checks or writes.
                if (machineArgs != null)
                {
                    return;
                }

                //サーバ群 → 有
                ZenvoNor.Model.Machine[] machineArgs_ary = PartsParams[SERVERS] as ZenvoNor.Model.Machine[];
                // The array path only checks counts and never selects a server; without
                // ChkMinMachine it does nothing.
                if (machineArgs_ary != null)
                {
                    // 最大最小台数チェックフラグが有効ではない場合には作業しないのでリターンする
                    if (!ChkMinMachine)
                    {
                        return;
                    }

                    // 台数チェックのためサーバ情報を再取得する
                    if (!Reload(ref machineArgs_ary[0]))
                    {
                        ThrowFailStatusException(String.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, machineArgs_ary[0].Name));
                    }

                    // 取得したサーバ情報から稼動数をカウントするかどうか（サーバの状態をチェックして、稼動数には反映しない場合はアウト）
                    int icount = 0;
                    // A machine that is not executing, in process, faulted, in maintenance, not
                    // powered on or dedicated does not add to the running count, so stopping it
                    // cannot lower that count and no check is needed.
                    if (machineArgs_ary[0].ExecuteStatus == ExecuteStatus.NotExecute ||
                        machineArgs_ary[0].ExecuteStatus == ExecuteStatus.InProcess ||
                        machineArgs_ary[0].HardwareStatus == HardwareStatus.Faulted ||
                        machineArgs_ary[0].MaintenanceStatus == MaintenanceStatus.InMaintenance ||
                        machineArgs_ary[0].PowerStatus != PowerStatus.PoweredOn ||
                        machineArgs_ary[0].DedicatedStatus == DedicatedStatus.Dedicated)
                    {
                        return;
                    }

                    // 取得したサーバ情報を稼動数でカウントするならチェックする
                    icount = 1;

                    // 台数チェックのためモデルグループを取得する
                    ZenvoNor.Model.ServerGroup servergroup = ZenvoNor.DataAccess.ServerGroup.GetRunning(machineArgs_ary[0]);
                    if (servergroup == null)
                    {
                        ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_FailedToGetModelGroup, machineArgs_ary[0].Name);
                    }

                    // 運用中サーバ台数をカウントするサーバグループを取得する処理
                    ZenvoNor.Model.ServerGroup CountRunningMachineGrp = ZenvoNor.DataAccess.ServerGroup.GetParent(servergroup);
                    if (CountRunningMachineGrp == null)
                    {
                        ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_FailedToGetModelGroup);
                    }

                    // 稼動数カウント用
                    int cntRunningServer = 0;

                    // 最小数
                    int iMinRunningCount = 0;

                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        // モデルグループから稼働中サーバ情報を取得する
                        ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                        cntRunningServer = machineDao.GetRunningMachineCount(CountRunningMachineGrp);
                    }

                    // Walks up from the running group through every ancestor, comparing the one
                    // running count against each ancestor's minimum; the loop ends when GetParent
                    // returns null.
                    ZenvoNor.Model.ServerGroup ServGroup = servergroup;

                    // 再帰的に台数管理設定を行うグループを参照し、台数カウント
                    while (true)
                    {
                        // 親のサーバグループを取得する
                        ZenvoNor.Model.ServerGroup ParentServGroup = DataAccess.ServerGroup.GetParent(ServGroup);
                        if (ParentServGroup == null)
                        {
                            break;
                        }

                        // 親のサーバグループの最小台数を取得する
                        iMinRunningCount = ParentServGroup.MinRunningCount;
                        // 台数管理設定期待値（最小 = 0）
                        if (iMinRunningCount == 0)
                        {
                            ServGroup = ParentServGroup;
                            ParentServGroup = null;

                            continue;
                        }

                        // 運用中サーバが最小台数を下回る
                        if (cntRunningServer - icount < iMinRunningCount)
                        {
                            ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_ErrorMin);
                        }

                        ServGroup = ParentServGroup;
                        ParentServGroup = null;
                    }
                    return;
                }

                // Without a machine or machine array the group must be supplied, since the search
                // runs over its servers.
                ZenvoNor.Model.ServerGroup servergroup_now = PartsParams[SERVERGROUP] as ZenvoNor.Model.ServerGroup;
                if (servergroup_now == null)
                {
                    PartsLog.Logger(DLevel.ERROR, "Servergroup is Null.");
                    this.ThrowFailStatusException(Resource.Search_Error);
                }

                string srvsearch = PartsParams[SRVSEARCHTYPE] as String;

                this.StatusDescription = Resource.Search_PowerPhase1;

                //検索タイプで動作を特定する
                //  起動の場合   - HIGHとTYPE_ON
                //  それ以外の場合 - LOWとTYPE_OFF
                GetTargetGroupAndServerDef.SRVREF_PRI_STEP pri;
                GetTargetGroupAndServerDef.SRVREF_COND_CHK cond;
                //起動の設定
                if (PowerOn_Type == srvsearch)
                {
                    pri = GetTargetGroupAndServerDef.SRVREF_PRI_STEP.HIGH;
                    cond = GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_ON;
                }
                //停止の設定
                else
                {
                    pri = GetTargetGroupAndServerDef.SRVREF_PRI_STEP.LOW;
                    cond = GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_OFF;
                }

                //配下サーバ一覧
                List<GetTargetGroupAndServerListElm> listServer = new List<GetTargetGroupAndServerListElm>();
                // ALL_GRP_L_SRV lists the servers under the group in the chosen priority order,
                // and this list is the only source of candidates.
                int retcode = utl.GetServerList(servergroup_now, pri, GetTargetGroupAndServerDef.SRVREF_LIST_KIND.ALL_GRP_L_SRV, listServer);
                if (retcode != 0)
                {
                    PartsLog.Logger(DLevel.ERROR, "LogicalServerList.   GetServerList() is Error");
                    this.ThrowFailStatusException(Resource.Search_ServerListError, servergroup_now.Name);
                }

                int cntServer = listServer.Count;
                int cntLockedServer = 0;
                int cntInProcess = 0;
                int cntFaulted = 0;
                int cntMaintenance = 0;
                int cntPowerOn = 0;
                int cntPowerOff = 0;
                int cntMinNum = 0;
                int cntAborted = 0;
                // Return code 2 and 3 servers are kept aside instead of accepted at once, and used
                // only if no code 0 server turns up.
                List<Guid> lockedIds = new List<Guid>();
                List<GetTargetGroupAndServerListElm> unlockedOffL_srvList = new List<GetTargetGroupAndServerListElm>();
                List<GetTargetGroupAndServerListElm> unlockedOnL_srvList = new List<GetTargetGroupAndServerListElm>();
                Dictionary<System.Guid, bool> tempModelGroups = new Dictionary<System.Guid, bool>();
                bool result = false;

                foreach (GetTargetGroupAndServerListElm findinfo in utl.GetLockedList(listServer, lockedIds))
                {
                    cntLockedServer++;

                    //サーバ状態チェック
                    try
                    {
                        // Each exception skips and tallies the server; DedicatedException is
                        // counted with in-process servers and AbortException as aborted.
                        retcode = utl.CheckServerCondition(findinfo.PhysicalServer, cond);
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
                    catch (PowerOnException)
                    {
                        cntPowerOn++;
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
                    catch (AbortException)
                    {
                        cntAborted++;
                        continue;
                    }

                    // The minimum-count checks run for both directions when ChkMinMachine is set,
                    // but their counts are reported below only for TYPE_OFF.
                    if (ChkMinMachine)
                    {
                        if (findinfo.PhysicalServer.ExecuteStatus == ExecuteStatus.InProcess)
                        {
                            //警告中
                            cntAborted++;
                            continue;
                        }

                        result = utl.CheckMachineCount(tempModelGroups, findinfo.ModelGroup, false);
                        if (!result)
                        {
                            //運用中サーバ台数がカウント中のものと同じでありかつ現在稼働中のサーバ台数が最小運用台数以下になる
                            cntMinNum++;
                            continue;
                        }
                    }

                    // The first code 0 server is written out at once, leaving the other locked ids
                    // held; codes other than 0, 2 and 3 are dropped.
                    if (retcode == 0)
                    {
                        PartsParams[SERVER] = findinfo.LogicalServer;
                        return;
                    }
                    else if (2 == retcode)
                    {
                        unlockedOffL_srvList.Add(findinfo);
                    }
                    else if (3 == retcode)
                    {
                        unlockedOnL_srvList.Add(findinfo);
                    }

                }

                // All locks from the loop are released first, so a deferred candidate must be
                // locked again on its own below.
                utl.Unlock(lockedIds);

                // Code 3 candidates are tried before code 2 ones, and only the first entry of the
                // chosen list; a failed lock does not move on to the next entry.
                if (0 < unlockedOnL_srvList.Count)
                {
                    // 先頭の候補をロックして対象とする
                    GetTargetGroupAndServerListElm findinfo = unlockedOnL_srvList[0];
                    ZenvoNor.Model.Machine tempMachine;
                    if (!utl.TryLock(findinfo.LogicalServer, LockAction.Invoke, out tempMachine))
                    {
                        ThrowFailStatusException(Resource.Search_Error);
                    }
                    findinfo.LogicalServer = tempMachine;
                    PartsParams[SERVER] = findinfo.LogicalServer;
                    return;
                }
                else if (0 < unlockedOffL_srvList.Count)
                {
                    // 先頭の候補をロックして対象とする
                    GetTargetGroupAndServerListElm findinfo = unlockedOffL_srvList[0];
                    ZenvoNor.Model.Machine tempMachine;
                    if (!utl.TryLock(findinfo.LogicalServer, LockAction.Invoke, out tempMachine))
                    {
                        ThrowFailStatusException(Resource.Search_Error);
                    }
                    // The machine returned by TryLock replaces the entry's logical server so the
                    // output holds the data read under the lock.
                    findinfo.LogicalServer = tempMachine;
                    PartsParams[SERVER] = findinfo.LogicalServer;
                    return;
                }

                PartsLog.Logger(DLevel.FATAL, "Target server doesn't exist");
                utl.Unlock(lockedIds);

                if (cond == GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_ON)
                {
                    // The second value is servers not locked plus in process, e.g. 4 listed, 2
                    // locked, 1 in process gives 4 - 2 + 1 = 3.
                    StatusDescription = String.Format(Resource.Search_CheckTypeOn, cntServer, cntServer - cntLockedServer + cntInProcess, cntFaulted, cntMaintenance, cntPowerOn);
                }
                else if (cond == GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_OFF)
                {
                    StatusDescription = String.Format(Resource.Search_CheckTypeOff, cntServer, cntServer - cntLockedServer + cntInProcess, cntFaulted, cntMaintenance, cntPowerOff);
                    if (ChkMinMachine)
                    {
                        StatusDescription = String.Format(Resource.Search_AbortCount, cntAborted);
                        StatusDescription = String.Format(Resource.Search_MinCount, cntMinNum);
                    }
                }
                this.ThrowFailStatusException(Resource.Search_Error);
                #endregion
            }
        }
    }
}
