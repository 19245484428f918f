/*
 * Decides whether a machine may be added to a server group, and as a side effect can tear down a
 * VM server that holds nothing. IsAdd runs three checks in order and returns false only when the
 * machine is a VM server, the group has an install scenario, and the VM server still has VMs or
 * templates; if any check fails, it returns true. The last check refreshes the VM server's child
 * information. If the server has neither VMs nor templates, that check calls the
 * DisconnectDVSwitch and DeleteVirtualMachineServer parts with this object's job id and stage
 * number, so those must come from the five-argument constructor. A null machine, group or
 * definition raises ArgumentNullException when the check that uses it runs.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.InformationCollect;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// VMServerの登録可否判定ロジックを格納するクラス
    /// The VMServer registrationpossibility decision logic class
    /// </summary>
    internal class CanMachineRegisterToVMServerGroup
    {
        private ZenvoNor.Model.Machine machine;
        /// <summary>
        /// [取得]マシン
        /// [Acquisition] Machine
        /// </summary>
        public ZenvoNor.Model.Machine Machine { get { return machine; } }

        private ZenvoNor.Model.ServerGroup serverGroup;
        /// <summary>
        /// [取得]サーバグループ
        /// [Acquisition] Server group
        /// </summary>
        public ZenvoNor.Model.ServerGroup ServerGroup { get { return serverGroup; } }

        private ZenvoNor.Model.ServerDefinition serverDefinition;
        /// <summary>
        /// [取得]サーバ定義
        /// [Acquisition] server definition
        /// </summary>
        public ZenvoNor.Model.ServerDefinition ServerDefinition { get { return serverDefinition; } }

        /// <summary>
        /// Job id and stage number remain null and 0 when the three-argument constructor is used;
        /// the part calls below reject exactly those values.
        /// </summary>
        private string jobId;
        /// <summary>
        /// [取得]ジョブID
        /// [Acquisition] jobId
        /// </summary>
        public string JobId
        {
            get { return jobId; }
        }

        private int stageNumber;
        /// <summary>
        /// [取得]ステージ番号
        /// [Acquisition] stageNumber
        /// </summary>
        public int StageNumber
        {
            get { return stageNumber; }
        }

        /// <summary>
        /// [コンストラクタ]
        /// [constructor]
        /// </summary>
        /// <param name="machine"> マシン Machine</param>
        /// <param name="serverGroup"> サーバグループ Server group</param>
        /// <param name="serverDefinition"> サーバ定義 server definition</param>
        public CanMachineRegisterToVMServerGroup(ZenvoNor.Model.Machine machine,
                                                 ZenvoNor.Model.ServerGroup serverGroup,
                                                 ZenvoNor.Model.ServerDefinition serverDefinition)
        {
            // This constructor leaves jobId null and stageNumber 0, so IsAdd works only while the
            // teardown path is not reached; reaching it throws FailOperationException.
            this.machine = machine;
            this.serverGroup = serverGroup;
            this.serverDefinition = serverDefinition;
        }

        /// <summary>
        /// [コンストラクタ]
        /// [constructor]
        /// </summary>
        /// <param name="machine"> マシン Machine</param>
        /// <param name="serverGroup"> サーバグループ Server group</param>
        /// <param name="serverDefinition"> サーバ定義 server definition</param>
        /// <param name="jobId"> ジョブID jobId</param>
        /// <param name="stageNumber"> ステージ番号 stageNumber</param>
        public CanMachineRegisterToVMServerGroup(ZenvoNor.Model.Machine machine,
                                                 ZenvoNor.Model.ServerGroup serverGroup,
                                                 ZenvoNor.Model.ServerDefinition serverDefinition,
                                                 string jobId, int stageNumber)
        {
            // These values are passed to the disconnect and delete parts; a stage number of 0 is
            // treated as invalid even when a job id is given.
            this.machine = machine;
            this.serverGroup = serverGroup;
            this.serverDefinition = serverDefinition;
            this.jobId = jobId;
            this.stageNumber = stageNumber;
        }

        /// <summary>
        /// [判定メソッド]
        /// [判定をする]
        /// [judgment method]
        /// [make judgement]
        /// </summary>
        /// <returns>[TRUE]サーバグループに所属できる・[FALSE]サーバグループに所属できない
        /// [TRUE]can belong to the server group, [FALSE]cant belong to the server group</returns>
        public bool IsAdd()
        {

            // VMServer
            if (IsVMServer() == false)

            {
                PartsLog.Logger(DLevel.VerboseLevel, "Machine is not VMServer");
                // A machine that is not a VM server faces no restriction here, so it may be added.
                return true;
            }

            // Scenario
            if (IsInstallScenario() == false)
            {
                PartsLog.Logger(DLevel.VerboseLevel, "scenario is not Install");
                // Without an install scenario, the group sets no condition on the VM server's
                // contents.
                return true;
            }

            // 対象情報の存在チェック
            if (IsMachineOrTemplateExist() == false)
            {
                PartsLog.Logger(DLevel.VerboseLevel, "machine and template is not exist");
                // Reached when the machine has no manager record, or when it had neither VMs nor
                // templates and has just been disconnected and deleted as a VM server.
                return true;
            }

            // All three conditions held: a VM server that still has VMs or templates cannot be
            // added to a group with an install scenario.
            return false;
        }

        /// <summary>
        /// [判定メソッド] VMServerか判定する
        /// [judgment method] Checking VMServer
        /// </summary>
        private bool IsVMServer()
        {
            if (machine == null)
            {
                PartsLog.Logger(DLevel.Error, "IsVMServer Error");
                string sMsg = string.Format(Resource.Part_ArgumentException, Resource.Part_MachineInfo);
                throw new ArgumentNullException(sMsg);
            }
            PartsLog.Logger(DLevel.TraceLevel, String.Format("MachineType:{0}", machine.Type.ToString()));
            // Every bit of VMServerOnly must be set; a type that shares only some of those bits
            // counts as not a VM server.
            return ((machine.Type & MachineType.VMServerOnly) == MachineType.VMServerOnly);
        }

        /// <summary>
        /// [判定メソッド] Installの実行シナリオ存在チェック
        /// [judgment method] Checking Install execution scenario exist
        /// </summary>
        internal bool IsInstallScenario()
        {
            //　パラメータチェック
            if (serverGroup == null)
            {
                PartsLog.Logger(DLevel.Error, "IsScenarioRelationOnServerGroup Error");
                string sMsg = string.Format(Resource.Part_ArgumentException, Resource.Part_ServerGroupInfo);
                throw new ArgumentNullException(sMsg);
            }
            if (serverDefinition == null)
            {
                PartsLog.Logger(DLevel.Error, "IsScenarioRelationOnServerDefinition Error");
                string sMsg = string.Format(Resource.Part_ArgumentException, Resource.Part_ServerDefinitionInfo);
                throw new ArgumentNullException(sMsg);
            }
            if (machine == null)
            {
                PartsLog.Logger(DLevel.Error, "IsScenarioRelationOnMachine Error");
                string sMsg = string.Format(Resource.Part_ArgumentException, Resource.Part_MachineInfo);
                throw new ArgumentNullException(sMsg);
            }

            // SG情報から親情報を取得する
            ZenvoNor.Model.ServerGroup parentSG = null;
            bool isVirtualServerGroup = false;
            // A parent is looked up only for a non-empty ParentGroupId; finding one marks the
            // group as virtual for the scenario lookup.
            if (serverGroup.ParentGroupId != Guid.Empty)
            {
                parentSG = ZenvoNor.DataAccess.ServerGroup.GetParent(serverGroup);
            }
            // 親SG情報が存在した時はtrue
            if (parentSG != null)
            {
                isVirtualServerGroup = true;
            }

            // シナリオ取得
            List<SoftwareDetail> scenarioList = DeploymentUtl.GetScenarioListFromServerGroup(machine, serverGroup, parentSG, serverDefinition, AS_DEPLOY_LINE.AS_DEPLOY_LINE_isVM, isVirtualServerGroup, false, true);
            // A null list is treated the same as a list with no install scenario.
            if (scenarioList == null)
            {
                PartsLog.Logger(DLevel.Action, "IsInstallScenario : false");
                return false;
            }
            foreach (SoftwareDetail sd in scenarioList)
            {
                // The scenario type must contain every bit of Any_Install; the first matching
                // scenario ends the search with true.
                if ((sd.Type & ScenarioType.Any_Install) == ScenarioType.Any_Install)
                {
                    PartsLog.Logger(DLevel.Action, "IsInstallScenario : true");
                    return true;
                }
            }
            PartsLog.Logger(DLevel.Action, "IsInstallScenario : false");
            return false;
        }

        /// <summary>
        /// ターゲットの情報が [template][VM管理対象] に登録されているかをチェックする
        /// Check that the target information is registered in [template] [VM management target]
        /// </summary>
        private bool IsMachineOrTemplateExist()
        {
            // 元マシン情報からVMServer情報を取得する
            if (machine == null)
            {
                PartsLog.Logger(DLevel.Error, "IsMachineOrTemplateExist Error");
                string sMsg = string.Format(Resource.Part_ArgumentException, Resource.Part_MachineInfo);
                throw new ArgumentNullException(sMsg);
            }

            ZenvoNor.Model.Manager manager = null;
            // If no manager is found for the machine, there is no VM server data to inspect, so
            // the check returns false with no side effects.
            manager = ZenvoNor.DataAccess.Manager.Find(machine);

            if (manager == null)
            {
                PartsLog.Logger(DLevel.TraceLevel, String.Format("Machine is not VMServer:{0}", machine.Name));
                return false;
            }

            // 子情報を収集する
            InformationCollectors infocollector = new InformationCollectors();
            try
            {
                // Collection refreshes the manager's child data before the counts below; a failure
                // is logged and rethrown, which aborts IsAdd.
                infocollector.CollectManager(manager);
            }
            catch (Exception e)
            {
                PartsLog.Logger(DLevel.Error, e.GetType().Name);
                PartsLog.Logger(DLevel.Error, e.Message);
                throw;
            }

            // VM or テンプレート情報が存在していた場合
            if (ZenvoNor.DataAccess.Scenario.Enumerate(manager).Count > 0 || ZenvoNor.DataAccess.Machine.Enumerate(manager).Count > 0)
            {
                // Any scenario or machine counted under the manager keeps the VM server in place,
                // and nothing is torn down.
                PartsLog.Logger(DLevel.TraceLevel, "VM or Template exist");
                return true;
            }
            // VM or テンプレート情報がどちらも存在していない場合

            CallDisconnectDVSwitchParts(machine);
            CallDeleteVirtualMachineServerParts(manager, machine);
            return false;
        }

        /// <summary>
        /// DVスイッチ切断Partsの呼び出し
        /// </summary>
        private void CallDisconnectDVSwitchParts(ZenvoNor.Model.Machine machine)
        {
            DisconnectDVSwitch disconnectDVSwitch = new DisconnectDVSwitch();
            Dictionary<string, Object> partsParameter = new Dictionary<string, Object>();
            partsParameter.Add("VMServerMachine", machine);
            partsParameter.Add("isForceRelease", true);
            // Both parts need the job context: a null jobId or a stageNumber of 0 fails here,
            // before any parameters are handed to the part.
            if (this.jobId == null || this.stageNumber == 0)
            {
                PartsLog.Logger(DLevel.Error, "JodId or stageNumber is Invalid");
                throw new FailOperationException(String.Format(Resource.DisconnectDVSwitch_Fail, machine.Name));
            }
            disconnectDVSwitch.SetPartsParameter(jobId, stageNumber, partsParameter);
            try
            {
                // Lock is inside the try so that its failure is converted as well; Unlock in
                // finally runs even when Lock or Invoke threw.
                disconnectDVSwitch.Lock();
                disconnectDVSwitch.Invoke();
            }
            catch (Exception e)
            {
                PartsLog.Logger(DLevel.Error, e.GetType().Name);
                PartsLog.Logger(DLevel.Error, e.Message);
                // Any failure is logged and replaced by a FailOperationException naming the
                // machine; the original exception is not attached.
                throw new FailOperationException(String.Format(Resource.DisconnectDVSwitch_Fail, machine.Name));
            }
            finally
            {
                disconnectDVSwitch.Unlock();
            }
        }

        /// <summary>
        ///  VMS削除Partsの呼び出し
        /// </summary>
        private void CallDeleteVirtualMachineServerParts(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine machine)
        {
            DeleteVirtualMachineServer deleteVM = new DeleteVirtualMachineServer();
            Dictionary<string, Object> partsParameter = new Dictionary<string, Object>();
            partsParameter.Add("vmServerManager", manager);
            partsParameter.Add("vmServerMachine", machine);
            if (this.jobId == null || this.stageNumber == 0)
            {
                PartsLog.Logger(DLevel.Error, "JodId or stageNumber is Invalid");
                // Same job-context precondition as the disconnect call; here the error message
                // names the host resolved from the manager.
                throw new FailOperationException(String.Format(Resource.DeleteVirtualMachineServer_Fail, VMOperationUtil.GetHostName(manager)));
            }
            deleteVM.SetPartsParameter(jobId, stageNumber, partsParameter);
            try
            {
                // As with the disconnect part, lock failures are converted too, and Unlock always
                // runs.
                deleteVM.Lock();
                deleteVM.Invoke();
            }
            catch (Exception e)
            {
                PartsLog.Logger(DLevel.Error, e.GetType().Name);
                PartsLog.Logger(DLevel.Error, e.Message);
                throw new FailOperationException(String.Format(Resource.DeleteVirtualMachineServer_Fail, VMOperationUtil.GetHostName(manager)));
            }
            finally
            {
                deleteVM.Unlock();
            }
        }
    }
}
