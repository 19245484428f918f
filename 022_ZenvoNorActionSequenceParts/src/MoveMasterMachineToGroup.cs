/*
 * Attaches a managed, stopped machine to a server group and a server definition, then records
 * which deployment images it should carry. Invoke re-reads the ServerDefinition and Machine
 * records and stores them as return values. It rejects a definition already in use, and a machine
 * that is pending synchronous deletion, is not Managed, or is Active. One CMDB transaction moves a
 * blade's physical record to the shared pool and calls ToRunning, after which HardwareStatus is
 * set to intializing for the license and resource pool limit checks; a failure in either check
 * restores the status and pool placement before rethrowing. Finally it completes the definition's
 * request, registers image differences per deploy kind and sets PreviousPoolStatus to Running.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Remoting.Messaging;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.DataAccess;

namespace ZenvoNor.ActionSequence.Parts {
    using SystemProvisioning = ZenvoNor;
    /// <summary>
    /// 物理サーバの情報をマネージドからプール状態(マスターマシン状態)に移動して、起動するパーツ。
    /// </summary>
    public class MoveMasterMachineToGroup : PartBase {

        #region パラメータ名の定数

        private const string LOGICAL_SERVER_GROUP = "LogicalServerGroup";
        private const string MACHINE = "Machine";
        private const string SERVERDEFINITION = "ServerDefinition";
        private const string RESOURCEPOOLCOMPOUND = "ResourcePoolCompound";

        #endregion

        /// <summary>
        /// 物理サーバの情報をマネージドからプール状態に移動して、起動するパーツ
        /// </summary>
        public MoveMasterMachineToGroup() {
            PartsDescription = Resource.MoveMasterMachineToGroup_PartsDescription;
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(ZenvoNor.Model.ServerDefinition)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(LOGICAL_SERVER_GROUP, typeof(ZenvoNor.Model.ServerGroup)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(ZenvoNor.Model.Machine)));
            // 物理サーバは起動するためリソースプールの制限も確認する
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(RESOURCEPOOLCOMPOUND, typeof(ZenvoNor.Model.ResourcePoolCompound)));
            // DBから最新情報を参照するのでロックする。
            base.LockTarget.AddLockTargetKey(SERVERDEFINITION, ASLockManager.LockAction.StartMachine, true);
            // Only the definition and the machine are locked; the group and resource pool
            // parameters get no lock entry.
            base.LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.StartMachine, true);
        }

        /// <summary>
        /// 物理サーバの情報をプール状態に移動して、起動する処理。
        /// </summary>
        /// <exception cref="FaildOperationException">マシンがマネージド状態でない場合、または起動中の場合。</exception>
        /// <exception cref="ArgumentNullException">指定したパラメータがnullの場合。</exception>
        public override void Invoke() {

            ZenvoNor.Model.ServerGroup srvgrp = this.PartsParams[LOGICAL_SERVER_GROUP] as ZenvoNor.Model.ServerGroup;
            if (srvgrp == null) {
                this.ThrowArgumentNullException(LOGICAL_SERVER_GROUP);
            }

            ZenvoNor.Model.Machine mac = this.PartsParams[MACHINE] as ZenvoNor.Model.Machine;
            if (mac == null) {
                this.ThrowArgumentNullException(MACHINE);
            }

            ZenvoNor.Model.ServerDefinition netdef = null;
            ZenvoNor.Model.ServerDefinition netdef2 = this.PartsParams[SERVERDEFINITION] as ZenvoNor.Model.ServerDefinition;
            if (netdef2 == null) {
                this.ThrowArgumentNullException(SERVERDEFINITION);
            }

            // The resource pool is optional: it has no null check, ToRunning receives it as is,
            // and the limit check below runs only when it is supplied.
            ZenvoNor.Model.ResourcePoolCompound pool = this.PartsParams[RESOURCEPOOLCOMPOUND] as ZenvoNor.Model.ResourcePoolCompound;

            // 情報を取得する
            netdef = SystemProvisioning.DataAccess.ServerDefinition.Read(netdef2.Identifier);
            // The re-read value is stored as a return value before its null check, so a definition
            // that cannot be found is stored as null too.
            this.SetReturnValue(SERVERDEFINITION, netdef);
            if (netdef == null) {
                // 情報の取得に失敗しました。ServerDifinition。
                this.ThrowFailOperationException(string.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, SERVERDEFINITION));
            }

            if (netdef.UsedFlag == true) {
                // このサーバ定義はすでにサーバに割り当て済みです。
                this.ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.AlreadyUsedError, netdef.HostName));
            }

            // Replaces the caller's copy with the current database record; only the Identifier of
            // the parameter is used.
            mac = SystemProvisioning.DataAccess.Machine.Read(mac.Identifier);
            this.SetReturnValue(MACHINE, mac);
            if (mac == null) {
                // 情報の取得に失敗しました。Machine。
                this.ThrowFailOperationException(string.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, MACHINE));
            }

            //同期削除待ち状態だった場合は処理を失敗させる
            if ((mac.ManagedSubStatus & ManagedSubStatus.SynchronismDeletePending) == ManagedSubStatus.SynchronismDeletePending) {
                // ManagedSubStatus is a flag set; the bitwise test fails the part whenever
                // SynchronismDeletePending is set, whatever other flags are present.
                this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_DeletePending);
            }

            // プール状態のチェックを行う。
            if (mac.ManagedStatus != ManagedStatus.Managed) {
                this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.MoveMasterMachineToGroup_NotManagedStatus);
            }

            // マシンの状態チェックを行う。
            if (mac.RunningStatus == RunningStatus.Active) {
                this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.MoveMasterMachineToGroup_RunningStatus);
            }

            // リソースグループはプールか
            // 移動先リソースグループの移動前状態を取得
            bool isPool = false;
            // マシンはプールか
            // 移動元マシンの移動前情報を取得(新規資源は移動先と同じ)
            SystemProvisioning.Model.Machine fromMachine = null;
            // isPool and fromMachine are captured inside this block before anything moves, so the
            // failure handlers further down know what to undo.
            using (ConfigurationManagement.Transaction tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                ConfigurationManagement.Dao.Machine machineDao = tran.GetDao<ConfigurationManagement.Dao.Machine>();

                // For blades the physical record is read separately from mac, its pool state is
                // checked against the group, and it is moved to the shared pool; for other
                // machines mac itself is the record that is checked.
                if ((mac.MachineSubType & ZenvoNor.MachineSubType.Blade) == ZenvoNor.MachineSubType.Blade) {
                    // 資源の取得に失敗しました。
                    SystemProvisioning.Model.Machine p_machine = machineDao.ReadPhysical(mac);
                    if (p_machine == null) {
                        this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_FaildToGetPSFromLS);
                    }

                    fromMachine = p_machine;
                    // IsPool is evaluated before ToSharedPool, so it reflects the state prior to
                    // the move.
                    isPool = SystemProvisioning.DataAccess.Machine.IsPool(srvgrp, p_machine);
                    machineDao.ToSharedPool(p_machine, srvgrp);
                } else {
                    fromMachine = mac;
                    isPool = SystemProvisioning.DataAccess.Machine.IsPool(srvgrp, mac);
                }

                // Runs for both blades and other machines, inside the same transaction as the
                // blade's ToSharedPool.
                machineDao.ToRunning(mac, srvgrp, netdef, pool);
                // ロールバックされた場合はcommitされない。
                tran.Commit();
            }

            // HardwareStatusをInitializingに変更
            ZenvoNor.HardwareStatus orgHardwareStatus = mac.HardwareStatus;
            // The original value kept in orgHardwareStatus is written back on success after both
            // checks, and in each catch block on failure.
            mac.HardwareStatus = HardwareStatus.intializing;
            ZenvoNor.DataAccess.DataAccessBase<ZenvoNor.Model.Machine, ZenvoNor.Model.MachineCollection>.Update(mac);

            try {
                // アクティベートチェック
                LicenseUtility.Confirm(this, mac);
            } catch (Exception ex) {

                // Both catch blocks share the same undo. For example, a non-blade machine with
                // isPool false only gets ToSharedPool on mac, while a blade with isPool true gets
                // ToPool on its physical record and then ToSharedPool on mac.
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);

                mac.HardwareStatus = orgHardwareStatus;
                ZenvoNor.DataAccess.DataAccessBase<ZenvoNor.Model.Machine, ZenvoNor.Model.MachineCollection>.Update(mac);

                if (isPool) {
                    SystemProvisioning.DataAccess.Machine.ToPool(fromMachine, srvgrp);
                }
                // ブレードは移動していたら戻す(ブレードはすでに移動していると判定される)
                // 新規資源は移動していなかったら移動する
                if ((mac.MachineSubType & ZenvoNor.MachineSubType.Blade) == ZenvoNor.MachineSubType.Blade || !isPool) {
                    SystemProvisioning.DataAccess.Machine.ToSharedPool(mac, srvgrp);
                }
                throw;
            }

            // This second check uses the same rollback as the license check and is skipped
            // entirely when no resource pool was given.
            try {
                if (pool != null) {
                    // 台数制限を確認する
                    ZenvoNor.Provider.ResourceUtility.CheckResourcePoolLimit(pool, mac);
                }
            } catch (Exception ex) {

                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);

                mac.HardwareStatus = orgHardwareStatus;
                ZenvoNor.DataAccess.DataAccessBase<ZenvoNor.Model.Machine, ZenvoNor.Model.MachineCollection>.Update(mac);

                if (isPool) {
                    SystemProvisioning.DataAccess.Machine.ToPool(fromMachine, srvgrp);
                }
                // ブレードは移動していたら戻す(ブレードはすでに移動していると判定される)
                // 新規資源は移動していなかったら移動する
                if ((mac.MachineSubType & ZenvoNor.MachineSubType.Blade) == ZenvoNor.MachineSubType.Blade || !isPool) {
                    SystemProvisioning.DataAccess.Machine.ToSharedPool(mac, srvgrp);
                }
                throw;
            }
            // Reached only when both checks pass; the temporary intializing status is replaced by
            // the saved value.
            mac.HardwareStatus = orgHardwareStatus;
            ZenvoNor.DataAccess.DataAccessBase<ZenvoNor.Model.Machine, ZenvoNor.Model.MachineCollection>.Update(mac);

            #region RequestステータスをDB更新

            ConfigurationManagement.Dao.ServerDefinition netDao = null;
            // This is a separate transaction from the one above, whose machine changes are already
            // committed when it starts.
            using (ConfigurationManagement.Transaction tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                netDao = tran.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                netdef.RequestStatus = RequestStatus.completed;

                // 中断ライセンス指定があればそれを引き継ぐ
                ZenvoNor.IJob option =
                    CallContext.GetData("Job") as ZenvoNor.IJob;
                // The definition's RequestType takes the job's RequestStatus only when the call
                // context carries an IJob under "Job"; otherwise the stored RequestType is kept.
                if (option != null) {
                    netdef.RequestType = option.RequestStatus;
                }

                netDao.Update(netdef);

                tran.Commit();
            }

            Logger(DLevel.INFO, string.Format("Target Host is ({0}). RequestStatus is ({1}), RequestType is ({2})", netdef.HostName, netdef.RequestStatus.ToString(), netdef.RequestType.ToString()));

            #endregion


			#region スナップショット(スケジュールの設定)

			// The default order for line R decides which deploy kinds are examined and in what
			// sequence.
			List<AS_DEPLOY_KIND> priorityOrder = DeploymentUtl.GetDefaultKindOrder(AS_DEPLOY_LINE.R);
			bool diffServerGroup = false;

			ZenvoNor.Model.ServerGroup oldSrvgrp = null;
			ZenvoNor.Model.ServerGroup currentOldSrvgrp = null;
			using (GetTargetGroupAndServerUtl util = new GetTargetGroupAndServerUtl(this.JobId)) {
				ZenvoNor.Model.ServerGroup oldOldSrvgrp = null;
				// Of the three groups filled here, only currentOldSrvgrp and oldSrvgrp are used.
				// diffServerGroup is true only when a current group exists and its Identifier
				// differs from the target group's.
				util.GetGroupID(mac, out oldOldSrvgrp, out currentOldSrvgrp, out oldSrvgrp);
				if (currentOldSrvgrp != null && srvgrp.Identifier != currentOldSrvgrp.Identifier) {
					diffServerGroup = true;
				}
			}

			// 優先順位が高い登録情報から、実施するのかを確認する。
			foreach (AS_DEPLOY_KIND key in priorityOrder) {
				// detailList starts empty, so a kind that is skipped, such as
				// MachineRecoveryChangeSideA when diffServerGroup is false, registers nothing.
				List<SoftwareDetail> detailList = new List<SoftwareDetail>();
				switch (key) {
					case AS_DEPLOY_KIND.MachineScenarioAllocationRecovery:
						//マネージド復旧は役割を引き継いでいるので、ポートグループのシナリオを使用する
						detailList = DeploymentUtl.GetDeploymentAndImageFromGroup(oldSrvgrp, AS_DEPLOY_KIND.MachineScenarioAllocationChange);
						if (detailList == null) {
							this.ThrowFailOperationException(string.Format(CultureInfo.InvariantCulture, ZenvoNor.ActionSequence.Resource.MoveMasterMachineToGroup_NotFoundGroupScenario, oldSrvgrp.Identifier));
						}
						break;
					case AS_DEPLOY_KIND.MachineRecoveryChangeSideA:
						//ポートグループ間移動のマネージド側のみ実行する
						if (diffServerGroup) {
							detailList = DeploymentUtl.GetDeploymentAndImageFromGroup(currentOldSrvgrp, AS_DEPLOY_KIND.MachineScenarioAllocationChange);
							if (detailList == null) {
								this.ThrowFailOperationException(string.Format(CultureInfo.InvariantCulture, ZenvoNor.ActionSequence.Resource.MoveMasterMachineToGroup_NotFoundGroupScenario, currentOldSrvgrp.Identifier));
							}
						}
						break;
					case AS_DEPLOY_KIND.SchedulePowerOff:
						//スケジュール設定
						detailList = DeploymentUtl.GetDeploymentAndImageFromGroup(oldSrvgrp, key);
						if (detailList == null) {
							this.ThrowFailOperationException(string.Format(CultureInfo.InvariantCulture, ZenvoNor.ActionSequence.Resource.MoveMasterMachineToGroup_NotFoundGroupScenario, oldSrvgrp.Identifier));
						}
						break;
					case AS_DEPLOY_KIND.SchedulePowerOn:
						detailList = DeploymentUtl.GetDeploymentAndImageFromGroup(currentOldSrvgrp, key);
						if (detailList == null) {
							this.ThrowFailOperationException(string.Format(CultureInfo.InvariantCulture, ZenvoNor.ActionSequence.Resource.MoveMasterMachineToGroup_NotFoundGroupScenario, currentOldSrvgrp.Identifier));
						}
						break;
					case AS_DEPLOY_KIND.MachineImageChange:
					case AS_DEPLOY_KIND.MachineImageChangeRecovery:
						detailList = DeploymentUtl.GetDeploymentAndImageFromMachine(mac, key);
						if (detailList == null) {
							this.ThrowFailOperationException(string.Format(CultureInfo.InvariantCulture, ZenvoNor.ActionSequence.Resource.MoveMasterMachineToGroup_NotFoundMachineScenario, mac.Identifier));
						}
						break;
					case AS_DEPLOY_KIND.MachineImageAllocationNormal:
					case AS_DEPLOY_KIND.MachineImageAllocationReplace:
					case AS_DEPLOY_KIND.MachineImageAllocationNewPhysicalServer:
					case AS_DEPLOY_KIND.MachineImageChangeMachineVXinParts:
						detailList = DeploymentUtl.GetDeploymentAndImageFromNetDef(netdef, key);
						if (detailList == null) {
							this.ThrowFailOperationException(string.Format(CultureInfo.InvariantCulture, ZenvoNor.ActionSequence.Resource.MoveMasterMachineToGroup_NotFoundServerDefinitionScenario, netdef.Identifier));
						}
						break;
					default:
						// Any kind not handled above fails the part, so every kind the default
						// order can return needs its own case.
						this.ThrowFailOperationException(string.Format(CultureInfo.InvariantCulture, ZenvoNor.ActionSequence.Resource.MoveMasterMachineToGroup_NotDeployKind, key));
						break;
				}

				// An empty list means nothing to register for this kind; a null list has already
				// failed the part inside the switch.
				if (detailList.Count > 0) {
					List<ZenvoNor.Model.DeployHistory> imageInfoList =
						DeploymentUtl.GetIInfoDataDeploymentedImageListFromMachine(mac);

					List<SoftwareDetail> diffList;
					// diffList, filled through the out parameter, is what the loop below
					// registers; entries without a scenario image or whose image Identifier is
					// Guid.Empty are skipped.
					DeploymentUtl.CheckEnableDifferDeploy(
						detailList, imageInfoList, true, out diffList);

					ZenvoNor.Model.ScenarioImageCollection regList =
						new ZenvoNor.Model.ScenarioImageCollection();
					foreach (SoftwareDetail SD in diffList) {
						if (SD.ScenarioImage != null && SD.ScenarioImage.Identifier != Guid.Empty) {
							regList.Add(SD.ScenarioImage);
							//パーツ実行ログに記載しないとDebugで確認できない
							PartsLog.Logger(this.JobId, DLevel.INFO, "diffList {0}", SD.ScenarioImage.Name);
						}
					}
					//差分が無い場合登録をスキップする
					if (0 < regList.Count
						&& DeploymentUtl.RegDeploymentedImageListToMachine(mac, regList) == false) {
						// A registration failure for any kind stops the part; images registered
						// for earlier kinds in the loop are not undone here.
						this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.MoveMasterMachineToGroup_NotAssignScenario);
					}
				}
			}

			//プール状態の変更(スナップショット取得後に変更)
			mac.PreviousPoolStatus = PreviousPoolStatus.Running;
			// Written only after every deploy kind has been handled, so a failure in the loop
			// leaves PreviousPoolStatus unchanged.
			SystemProvisioning.DataAccess.DataAccessBase<ZenvoNor.Model.Machine, ZenvoNor.Model.MachineCollection>.Update(mac);

			#endregion スナップショット(スケジュールの設定)
        }
    }
}
