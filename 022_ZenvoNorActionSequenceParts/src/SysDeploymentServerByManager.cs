/*
 * Runs a list of deployment scenarios against one target machine and reports which ones were
 * distributed. Invoke validates the parameters that the constructor declares. It then builds the
 * scenario list from explicitly passed scenarios, or else from the machine's server group and
 * server definition through DeploymentUtl, picking the list by the OS image and data LUN flags.
 * Each entry not already distributed becomes an operation from OperationFactory, is filtered by
 * include/exclude manager types, and is run through one ProviderOperation that counts progress.
 * The deploy line decides whether a failure stops the run or is tolerated. The identifiers that
 * were run are returned under DistributedSoftware, and when a registry value is "1" a virtual
 * machine is rebooted through a RebootTarget part, which Cancel also reaches.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Resources;
using Scenario = ZenvoNor.Model.Scenario;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 物理サーバアドバンスドコピーパーツ
    /// </summary>
    public class SysDeploymentServerByManager : PartBase
    {
        /// <summary>
        /// Parameter keys read from PartsParams in Invoke; the constructor registers each key with
        /// its expected type.
        /// </summary>
        const string MACHINE = "Machine";
       
        const string SERVERGROUP = "ServerGroup";
        const string SERVERDEFINITION = "ServerDefinition";
        const string OPTION = "Option";
        const string SCENARIO = "Scenario";
        const string DEPLOYLINE = "DeployLine";
        const string DEPLOYKIND = "DeployKind";

        /// <summary>
        /// These two flags choose which server-group list is built; when both are false Invoke ends
        /// without deploying anything.
        /// </summary>
        const string ISOSIMAGE = "IsOSImage";
        const string ISDATALUNEXIST = "IsDataLunExist";

        /// <summary>
        /// Public keys: DistributedSoftware is both an input (identifiers to skip) and the name of
        /// the return value set at the end of Invoke.
        /// </summary>
        public const string INCLUDEMANAGERTYPE = "IncludeManagerType";
        public const string EXCLUDEMANAGERTYPE = "ExcludeManagerType";
        public const string DISTRIBUTEDSOFTWARE = "DistributedSoftware";

        /// <summary>
        /// 再設定するかどうかのフラグ
        /// </summary>
        private bool isSetDHCP;

        /// <summary>
        /// VMかどうかのフラグ
        /// </summary>
        private bool isVM;

        /// <summary>
        /// デプロイ対象の物理サーバ
        /// </summary>
        private Model.Machine targetMachine;

        /// <summary>
        /// 全配布のフラグ
        /// </summary>
        private bool isAllDeploy;

        /// <summary>
        /// 配布対象のサーバグループ
        /// </summary>
        private ServerGroup targetServerGroup;

        /// <summary>
        /// 配布対象のサーバグループの親のサーバグループ
        /// </summary>
        private ServerGroup targetParentGroup;

        /// <summary>
        /// Server group passed in as a parameter and handed unchanged to
        /// OperationFactory.RunScenario, unlike targetServerGroup, which is looked up from the
        /// machine's running group.
        /// </summary>
        private ServerGroup serverGroup;

        /// <summary>
        /// 親のサーバグループがあるかどうかのフラグ
        /// </summary>
        private bool withParentGroup;

        /// <summary>
        /// 配布対象のサーバ定義
        /// </summary>
        private ServerDefinition targetServerDefinition;

        /// <summary>
        /// DPMシナリオ配布を行うフラグ
        /// </summary>
        private bool withDPMScenario;

        /// <summary>
        /// DPMシナリオ配布の対象シナリオ一覧
        /// </summary>
        private ScenarioCollection deployScenarioList;

        /// <summary>
        /// デプロイ先の選択状態
        /// </summary>
        private AS_DEPLOY_KIND dpmScenarioDeployKind = AS_DEPLOY_KIND.Unknown;

        /// <summary>
        /// 配布方法
        /// </summary>
        private AS_DEPLOY_LINE deployLine = AS_DEPLOY_LINE.Unknown;

        /// <summary>
        /// Held in a field so that Cancel can forward cancellation to the reboot part while it
        /// runs.
        /// </summary>
        private RebootTarget rebootOperation;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SysDeploymentServerByManager()
            : base()
        {
            // Declares the parameter keys and types this part expects, takes a write lock keyed on
            // the Machine parameter, and sets Weight to 10.
            this.PartsDescription = Resource.SysDeploymentServer_PartsDescription;

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SysDeploymentServerByManager.MACHINE, typeof(Model.Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SysDeploymentServerByManager.SERVERGROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SysDeploymentServerByManager.SERVERDEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SysDeploymentServerByManager.OPTION, typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SysDeploymentServerByManager.SCENARIO, typeof(ScenarioCollection)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SysDeploymentServerByManager.DEPLOYLINE, typeof(string)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SysDeploymentServerByManager.DEPLOYKIND, typeof(string)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SysDeploymentServerByManager.ISOSIMAGE, typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SysDeploymentServerByManager.ISDATALUNEXIST, typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SysDeploymentServerByManager.INCLUDEMANAGERTYPE, typeof(string)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SysDeploymentServerByManager.EXCLUDEMANAGERTYPE, typeof(string)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(DISTRIBUTEDSOFTWARE, typeof(Guid[])));

            // The Machine entry is registered as a write lock target, so this part holds the
            // target machine under a write lock.
            this.LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.Write, true);

            this.Weight = 10;
        }

        /// <summary>
        /// コアの実行を行う
        /// </summary>
        public override void Invoke()
        {
            // パラメータの取得
            this.targetMachine = this.PartsParams[SysDeploymentServerByManager.MACHINE] as Model.Machine;
            // A missing or non-Machine value under Machine is reported through
            // ThrowArgumentNullException before any other parameter is read.
            if (this.targetMachine == null)
            {
                this.ThrowArgumentNullException(SysDeploymentServerByManager.MACHINE);
            }

            // The lost-VM check comes before the other parameters are read, so a lost virtual
            // machine ends normally even if the remaining parameters are invalid.
            Logger(DLevel.DEBUG, string.Format("targetMachine RunningStatus : {0}", targetMachine.RunningStatus.ToString()));
            //LosStateの場合は終了 Refs #277325
            if ((targetMachine.Type & MachineType.LostVirtualMachine) == MachineType.LostVirtualMachine)
            {
                Logger(DLevel.INFO, "Since the machine type is LostVirtualMachine, a normal end is carried out.");
                return;
            }

            // Both may be null here; a null server definition is looked up later only for a
            // StandBy machine, and serverGroup is passed on as is.
            this.targetServerDefinition = this.PartsParams[SysDeploymentServerByManager.SERVERDEFINITION] as ServerDefinition;
            this.serverGroup = this.PartsParams[SysDeploymentServerByManager.SERVERGROUP] as ServerGroup;
            //全配布のフラグ
            this.isAllDeploy = (bool)this.PartsParams[SysDeploymentServerByManager.OPTION];

            // Only scenarios that are worth running are kept. An entry with an empty identifier is
            // kept without a lookup, and any other entry is kept only if DataAccess.Scenario.Read
            // finds it. For example, [empty id, existing, deleted] keeps two entries and turns on
            // withDPMScenario. If every entry is dropped, withDPMScenario stays false and the
            // server-group lists are used instead.
            var scenarioList = this.PartsParams[SysDeploymentServerByManager.SCENARIO] as ScenarioCollection;
            if (scenarioList != null && scenarioList.Count > 0)
            {
                this.deployScenarioList = new ScenarioCollection();
                // IDemptyと存在しないものは除外する。
                foreach (var scenario in scenarioList)
                {
                    if (scenario.Identifier == Guid.Empty)
                    {
                        this.deployScenarioList.Add(scenario);
                    }
                    else
                    {
                        var tempScenario = ZenvoNor.DataAccess.Scenario.Read(scenario.Identifier);
                        if (tempScenario != null)
                        {
                            this.deployScenarioList.Add(scenario);
                        }
                    }
                }
                if (this.deployScenarioList.Count > 0)
                {
                    this.withDPMScenario = true;
                }
            }

            // Enum.IsDefined with a string matches member names case-sensitively, so a numeric
            // string such as "1" is rejected, and a null value makes IsDefined throw
            // ArgumentNullException.
            if ((Enum.IsDefined(typeof(AS_DEPLOY_LINE), (this.PartsParams[SysDeploymentServerByManager.DEPLOYLINE] as string)) == false))
            {
                this.ThrowArgumentException(SysDeploymentServerByManager.DEPLOYLINE);
            }
            this.deployLine
                = (AS_DEPLOY_LINE)Enum.Parse(typeof(AS_DEPLOY_LINE), this.PartsParams[SysDeploymentServerByManager.DEPLOYLINE] as string);

            // Unknown is a defined name, so it passes the IsDefined check and has to be rejected
            // on its own here.
            if (this.deployLine == AS_DEPLOY_LINE.Unknown)
            {
                this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.SysDeploymentServer_deploylineUnknown);
            }

            // デプロイ種別
            this.dpmScenarioDeployKind = DeploymentUtl.ConvertStringToDeployKind(this.PartsParams[SysDeploymentServerByManager.DEPLOYKIND] as string);

            //デプロイ対象
            bool isOSImage = (bool)this.PartsParams[SysDeploymentServerByManager.ISOSIMAGE];
            // Like Option, both flags are unboxed directly and must be present as booleans.
            bool isDataLunExist = (bool)this.PartsParams[SysDeploymentServerByManager.ISDATALUNEXIST];

            // デプロイ対象がない場合は、終了する。（通常起動への配布を行う。）
            if (isOSImage == false && isDataLunExist == false)
            {
                this.Logger(DLevel.INFO, "Not execute SysDeploymentServer. Because IsOSImage=false, IsDataLunExist=false");
                return;
            }

            // DPMシナリオが存在しない場合、配布先が通常起動になっている場合は、解釈しない
            if (this.withDPMScenario == false && this.deployLine == AS_DEPLOY_LINE.Active)
            {
                this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.SysDeploymentServer_NoScenarioDeploylineNothingConcerned);
            }

            // DPMシナリオがあるのに、Online Distributionでない場合は、エラーとする
            if (this.withDPMScenario)
            {
                // With explicit scenarios the deploy kind must be one of the seven listed kinds.
                // Any other value, including one that ConvertStringToDeployKind could not map, is
                // reported with the kind formatted into the message.
                switch (this.dpmScenarioDeployKind)
                {
                    case AS_DEPLOY_KIND.ALL:
                    case AS_DEPLOY_KIND.RAID:
                    case AS_DEPLOY_KIND.OSUpdate:
                    case AS_DEPLOY_KIND.OSImage:
                    case AS_DEPLOY_KIND.DataLUN:
                    case AS_DEPLOY_KIND.DeployColoring:
                    case AS_DEPLOY_KIND.Module:
                        // OnlineDistributionの場合は、継続
                        break;
                    default:
                        this.ThrowFailStatusException(string.Format(CultureInfo.InvariantCulture, ZenvoNor.ActionSequence.Resource.SysDeploymentServer_DeploykindNotOnline, this.dpmScenarioDeployKind));
                        break;
                }
            }

            // 稼動しているマシンか
            bool isActive = (!(targetMachine.RunningStatus == RunningStatus.StandBy));
            // Any machine whose RunningStatus is not StandBy counts as active. isVM is tested on
            // the VirtualMachine flag bit, so other flags may be set as well.
            isVM = (this.targetMachine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine;
            // IsSetDHCPのチェック
            if (this.deployLine == AS_DEPLOY_LINE.DHCP && isVM == false)
            {
                // The DHCP setting is queried only for physical machines on the DHCP deploy line;
                // in every other case isSetDHCP stays false.
                this.isSetDHCP = DeploymentUtl.IsSetDHCP();
            }

            // サーバ定義
            if (!isActive)
            {
                // For a StandBy machine a server definition is required: a passed-in one is used,
                // otherwise one is read for the machine, and if none is found it is reported as
                // not found.
                if (targetServerDefinition == null)
                {
                    this.targetServerDefinition = ZenvoNor.DataAccess.ServerDefinition.Read(targetMachine);
                }
                if (targetServerDefinition == null)
                {
                    this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.SysDeploymentServer_NotFoundServerDefinition);
                }

                // サーバグループ
                targetServerGroup = ZenvoNor.DataAccess.ServerGroup.GetRunning(targetMachine);
                // The running group of the machine is the group the scenario list is built from; a
                // missing group is reported as a failure.
                if (targetServerGroup == null)
                {
                    this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.SysDeploymentServer_NotFoundGroup);
                }

                // The helper works out the related groups for this job and is disposed at the end
                // of the block. Of its three outputs only the grandparent-level group (ppGroup) is
                // used. It becomes the parent group only when it exists and differs from the
                // running group itself.
                using (GetTargetGroupAndServerUtl tmpGetTargetGroupAndServerUtl = new GetTargetGroupAndServerUtl(base.JobId))
                {
                    ServerGroup pGroup = null, ppGroup = null, nextGroup = null;
                    //RIの配下の親グループを求める
                    tmpGetTargetGroupAndServerUtl.GetGroupID(targetServerGroup, out pGroup, out ppGroup, out nextGroup);
                    if (ppGroup != null && targetServerGroup.Identifier != ppGroup.Identifier)
                    {
                        //parentGroupの指定
                        this.withParentGroup = true;
                        this.targetParentGroup = ppGroup;
                    }
                }
            }
            else
            {
                // Active machines have no group lookup: explicit scenarios are required, and an
                // empty ServerDefinition is used, so targetParentGroup and targetServerGroup stay
                // null.
                Logger(DLevel.TRACE, "Deploy to non-running machine");
                // シナリオ指定がない場合はここで終了とする。
                if (!this.withDPMScenario)
                {
                    this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.SysDeploymentServer_SoftwareIsNotSpecified);
                }
                this.targetServerDefinition = new ServerDefinition();
            }

            // 実行対象一覧の作成
            List<SoftwareDetail> DeploymentList = null;
            bool DpmNonRegistered = false;
            Logger(DLevel.TRACE, "withDPMScenario : {0}", this.withDPMScenario.ToString());
            if (this.withDPMScenario)
            {
                // Explicit scenarios take priority over the server-group lists whenever any
                // survived the existence filter.
                DeploymentList = GetScenarioListFromParameter();
            }
            else
            {
                try
                {
                    // When only the OS image flag is set the OS-image-only list is used; when only the data
                    // LUN flag is set, the list without the OS image is used.
                    if (isOSImage == true && isDataLunExist == false)
                    {
                        // All three list builders get the same machine, group, parent, definition
                        // and flags; only the full list in the else branch also reports
                        // DpmNonRegistered.
                        DeploymentList = DeploymentUtl.GetScenarioListFromServerGroupOnlyOSImage(
                            this.targetMachine,
                            this.targetServerGroup,
                            this.targetParentGroup,
                            this.targetServerDefinition,
                            this.deployLine,
                            this.withParentGroup,
                            this.isSetDHCP,
                            this.isAllDeploy);
                    }
                    else if (isOSImage == false && isDataLunExist == true)
                    {
                        DeploymentList = DeploymentUtl.GetScenarioListFromServerGroupWithoutOSImage(
                            this.targetMachine,
                            this.targetServerGroup,
                            this.targetParentGroup,
                            this.targetServerDefinition,
                            this.deployLine,
                            this.withParentGroup,
                            this.isSetDHCP,
                            this.isAllDeploy);
                    }
                    else
                    {
                        // Reached when both flags are true, because the both-false case already
                        // returned earlier.
                        DeploymentList = DeploymentUtl.GetScenarioListFromServerGroup(
                            this.targetMachine,
                            this.targetServerGroup,
                            this.targetParentGroup,
                            this.targetServerDefinition,
                            this.deployLine,
                            this.withParentGroup,
                            this.isSetDHCP,
                            this.isAllDeploy,
                            out DpmNonRegistered);
                    }
                }
                catch (Exception exp)
                {
                    // Any exception from the list builders is reported as a failed operation
                    // carrying only the original message.
                    this.ThrowFailOperationException(exp.Message);
                }
            }

            // An empty or null list ends the part without setting the DistributedSoftware return
            // value and without the reboot check. When the full list reported unregistered
            // scenarios, a status message naming the machine is raised first.
            if (DeploymentList == null || DeploymentList.Count <= 0)
            {
                this.Logger(DLevel.DEBUG, "deployment list doesn't exist.");
                if (DpmNonRegistered == true)
                {
                    ///データ収集マネージャからの送信に失敗しましたが、
                    ///配付可能シナリオが未登録のため配付前資源退避・退避健全性確認のみを行いました。
                    ///データ収集マネージャからの送信に失敗しましたが、
                    ///配付可能シナリオが未登録のため配付を行わず、配付時資源退避・退避健全性確認のみ行いました。
                    this.StatusDescriptionWithLevel(
                        this,
                        new MessageEventArgs(
                            string.Format(CultureInfo.InvariantCulture, ZenvoNor.ActionSequence.Resource.SysDeploymentServer_DpmNonRegistered, targetMachine.Name),
                            EventHistoryLevel.Unspecified,
                            Progress));
                }


                return;
            }

            // 配布数の取得
            ProviderOperation provOperation = new ProviderOperation(this, true, true);
            // The total is the whole list, including entries that are skipped later. For example,
            // with 3 entries of which one is already distributed, CompletedOperationCount reaches
            // 2 of 3.
            provOperation.TotalOperationCount = DeploymentList.Count;

            //対象サーバ定義OSカスタマイズ情報の取得
            ZenvoNor.Model.CustomProfile customProfile = null;
            if (targetServerDefinition != null)
            {
                // The custom profile of the server definition is read once inside a transaction
                // and then passed to every RunScenario call in the loop.
                using (Transaction transactionManager = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.CustomProfile customDao = transactionManager.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomProfile>();
                    customProfile = customDao.GetCustomProfile(null, this.targetServerDefinition);
                }
            }

            //配布対象OSタイプ
            ManagerType[] includeManagerType = new ManagerType[0];
            // The comma-separated names are trimmed, blanks are dropped and each name is parsed
            // case-insensitively. For example, " x , ,y " yields the two names x and y. An unknown
            // name makes Enum.Parse throw ArgumentException.
            string strIncludeManagerType = this.PartsParams[INCLUDEMANAGERTYPE] as string;
            if (strIncludeManagerType != null)
            {
                includeManagerType = strIncludeManagerType.Split(',').Select(s => s.Trim())
                                                .Where(s => !string.IsNullOrWhiteSpace(s))
                                                .Select(s => (ManagerType)Enum.Parse(typeof(ManagerType), s, true))
                                                .ToArray();
            }

            //配布除外OSタイプ
            ManagerType[] excludeManagerType = new ManagerType[0];
            // Parsed the same way as the include list; a null parameter leaves an empty array, and
            // an empty array disables that filter.
            string strExcludeManagerType = this.PartsParams[EXCLUDEMANAGERTYPE] as string;
            if (strExcludeManagerType != null)
            {
                excludeManagerType = strExcludeManagerType.Split(',').Select(s => s.Trim())
                                                .Where(s => !string.IsNullOrWhiteSpace(s))
                                                .Select(s => (ManagerType)Enum.Parse(typeof(ManagerType), s, true))
                                                .ToArray();
            }

            // 配布対象と配布除外の両方に指定されている場合は、エラーとする
            foreach (var includeType in includeManagerType)
            {
                // A manager type listed in both arrays makes the include/exclude choice
                // contradictory, so an ArgumentException with the IncludeManagerType key is thrown
                // before any scenario runs.
                if (Array.Exists(excludeManagerType, e => e == includeType))
                {
                    throw new ArgumentException(INCLUDEMANAGERTYPE);
                }
            }

            // Starts from identifiers passed in from an earlier run, so those scenarios are
            // skipped here and stay in the returned array.
            List<Guid> distributedList = new List<Guid>();
            var applierList = this.PartsParams[DISTRIBUTEDSOFTWARE] as Guid[];
            if (applierList != null)
            {
                distributedList.AddRange(applierList);
            }

            foreach (var depScenario in DeploymentList)
            {
                // Already-distributed entries are skipped before the cancel check and before any
                // progress count is added.
                if (distributedList.Contains(depScenario.Identifier))
                {
                    continue;
                }

                // Cancellation is checked once per entry, between scenarios, and not during a
                // running operation.
                if (this.IsCanceled)
                {
                    ThrowCancelException();
                }

                try
                {
                    this.Logger(DLevel.DEBUG, "Execute Scenario -> {0} ({1})", depScenario.Name, depScenario.Type.ToString());

                    // FileTransfer等の場合、ScenarioのDestinationを自マシンに設定する
                    if (DeploymentUtl.IsDeployFile(depScenario) == true)
                    {
                        // The returned destination path is only logged here.
                        string setDestPath = DeploymentUtl.SetFileDestinationPath(depScenario);
                        this.Logger(DLevel.DEBUG, "DestinationPath -> {0}", setDestPath);
                    }

                    // The manager-type filters can only be applied after this call, because the
                    // manager type comes from the created operation. A filtered entry therefore
                    // still leaves this.Operation set.
                    this.Operation = OperationFactory.RunScenario(this.targetMachine, depScenario, customProfile, serverGroup);
                    if (this.Operation == null)
                    {
                        // The informational 2500 event is written here too, before the operation
                        // is reported as not supported for a file deployment or for a scenario.
                        var msg = DeploymentUtl.IsDeployFile(depScenario) ? Resource.DeployFile_NotSupport : Resource.RunScenario_NotSupport;

                        PartsLog.PutEventLog(
                            string.Format(
                                Resource.EventLog_2500_Info_SysDeploymentServer,
                                this.targetMachine.Name,
                                depScenario.Name),
                                EventLogEntryType.Information,
                                2500);

                        this.ThrowNotSupportedException(msg);
                    }

                    // Exclusion is checked first; an entry whose operation manager type is in the
                    // exclude list is skipped without counting progress.
                    if (excludeManagerType.Length != 0
                        && Array.Exists(excludeManagerType, i => i == this.Operation.Manager.Type))
                    {
                        Logger(DLevel.INFO, "Skip (in exclude) -> {0}", depScenario.Name);
                        // Only this entry is skipped; later entries in DeploymentList are still
                        // checked and run.
                        continue;
                    }

                    if (includeManagerType.Length != 0
                        && Array.Exists(includeManagerType, i => i == this.Operation.Manager.Type) == false)
                    {
                        Logger(DLevel.INFO, "Skip (not include) -> {0}", depScenario.Name);
                        // As with the exclude filter, only an entry whose manager type is not in
                        // the include list is skipped.
                        continue;
                    }

                    ((IRunScenario)this.Operation).ActiveStarted = getTargetActiveStatus();
                    // The current power state is queried again for each scenario and passed to the
                    // operation as ActiveStarted. The status text is updated only when the
                    // scenario has a name or a managed name.
                    if (string.IsNullOrEmpty(depScenario.Name) == false || string.IsNullOrEmpty(depScenario.ManagedName) == false)
                    {
                        this.StatusDescription =
                            string.Format(
                                CultureInfo.InvariantCulture,
                                ZenvoNor.ActionSequence.Resource.SysDeploymentServer_StatusDescription_StartDistribute,
                                depScenario.Name,
                                depScenario.ManagedName);
                    }

                    // Event 2500 marks the start of a distribution and 2502 its successful end;
                    // failures write 2501.
                    PartsLog.PutEventLog(
                        string.Format(
                            Resource.EventLog_2500_Info_SysDeploymentServer,
                            this.targetMachine.Name,
                            depScenario.Name),
                            EventLogEntryType.Information,
                            2500);

                    // The identifier is recorded before the operation runs, so an entry whose
                    // failure is tolerated below still ends up in the returned array.
                    distributedList.Add(depScenario.Identifier);
                    // Runs the operation synchronously through the shared ProviderOperation, which
                    // tracks progress against TotalOperationCount.
                    provOperation.InvokeOperation((IRunScenario)this.Operation);
                    PartsLog.PutEventLog(
                        string.Format(
                            Resource.EventLog_2502_Info_SysDeploymentServer,
                            this.targetMachine.Name,
                            depScenario.Name),
                            EventLogEntryType.Information,
                            2502);
               
                }
                catch (NotSupportedException)
                {
                    // Not-supported and cancel exceptions are always logged as 2501 and rethrown,
                    // so they stop the whole loop.
                    PartsLog.PutEventLog(
                        string.Format(
                            Resource.EventLog_2501_Error_SysDeploymentServer,
                            this.targetMachine.Name,
                            depScenario.Name),
                            EventLogEntryType.Error,
                            2501);
                    throw;
                }
                catch (CancelException)
                {
                    PartsLog.PutEventLog(
                        string.Format(
                            Resource.EventLog_2501_Error_SysDeploymentServer,
                            this.targetMachine.Name,
                            depScenario.Name),
                            EventLogEntryType.Error,
                            2501);
                    throw;
                }
                catch (Exception exp)
                {
                    // An application update whose result analysis already completed is treated as
                    // a real failure and rethrown on any deploy line.
                    if (DeploymentUtl.IsApplicationUpdate(depScenario) && (this.Operation != null) && ((IRunScenario)this.Operation).ResultAnalysisCompleted)
                    {
                        this.Logger(DLevel.WARN, "Command execute result failed.");
                        PartsLog.PutEventLog(
                            string.Format(
                                Resource.EventLog_2501_Error_SysDeploymentServer,
                                this.targetMachine.Name,
                                depScenario.Name),
                                EventLogEntryType.Error,
                                2501);
                        throw;
                    }
                    if (string.IsNullOrEmpty(depScenario.Name) == false || string.IsNullOrEmpty(depScenario.ManagedName) == false)
                    {
                        this.StatusDescriptionWithLevel(
                            this,
                            new MessageEventArgs(
                                string.Format(
                                    CultureInfo.InvariantCulture,
                                    ZenvoNor.ActionSequence.Resource.SysDeploymentServer_StatusDescription_FailDistribute,
                                    depScenario.Name,
                                    depScenario.ManagedName),
                                EventHistoryLevel.Unspecified,
                                this.Progress));
                    }
                    // On the Passive and Active deploy lines any other failure stops the part;
                    // only other lines, such as DHCP, continue to the next scenario.
                    if ((this.deployLine == AS_DEPLOY_LINE.Passive) || (this.deployLine == AS_DEPLOY_LINE.Active))
                    {
                        PartsLog.PutEventLog(
                            string.Format(
                                Resource.EventLog_2501_Error_SysDeploymentServer,
                                this.targetMachine.Name,
                                depScenario.Name),
                                EventLogEntryType.Error,
                                2501);
                        throw;
                    }
                    // A tolerated failure raises the exception message and a fail-and-continue
                    // status, and counts as completed so that progress still reaches the total.
                    this.StatusDescriptionWithLevel(
                        this,
                        new MessageEventArgs(
                            exp.Message,
                            EventHistoryLevel.Unspecified,
                            this.Progress));

                    if (string.IsNullOrEmpty(depScenario.Name) == false || string.IsNullOrEmpty(depScenario.ManagedName) == false)
                    {
                        this.StatusDescriptionWithLevel(
                            this,
                            new MessageEventArgs(
                                string.Format(
                                    CultureInfo.InvariantCulture,
                                    ZenvoNor.ActionSequence.Resource.SysDeploymentServer_StatusDescription_FailDistributeAndContinue,
                                    targetMachine.Name,
                                    depScenario.Name,
                                    depScenario.ManagedName),
                                EventHistoryLevel.Unspecified,
                                this.Progress));
                    }
                    provOperation.CompletedOperationCount++;
                    continue;
                }


                // Image registration runs only after a successful operation and outside the try
                // block, so a registration failure is reported as a failed operation on every
                // deploy line.
                Logger(DLevel.DEBUG, "DeployHistory: before RegSingleDeploymentedImageToMachine");
                //個別シナリオの配布完了時にイメージとマシンの関連付き
                if (depScenario.ScenarioImage != null
                    && !DeploymentUtl.RegSingleDeploymentedImageToMachine(this.targetMachine, depScenario.ScenarioImage))
                {
                    this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.SysDeploymentServer_FailedToRegisterMachineToImage);
                }
                Logger(DLevel.DEBUG, "DeployHistory: after RegSingleDeploymentedImageToMachine");

                // Counted after registration; a tolerated failure counts at its own increment
                // above.
                provOperation.CompletedOperationCount++;

                if (string.IsNullOrEmpty(depScenario.Name) == false || string.IsNullOrEmpty(depScenario.ManagedName) == false)
                {
                    this.StatusDescription =
                        string.Format(
                            CultureInfo.InvariantCulture,
                            ZenvoNor.ActionSequence.Resource.SysDeploymentServer_StatusDescription_EndDistribute,
                            depScenario.Name,
                            depScenario.ManagedName);
                }
            }

            // Contains the passed-in identifiers plus every entry started in this run; this line
            // is reached only if the loop ends without an exception.
            this.SetReturnValue(DISTRIBUTEDSOFTWARE, distributedList.ToArray());

            // 仮想でOS配布し終えたら再起動する
            if (GetRegistryValue() == "1")
            {
                CallRebootParts(targetMachine, DeploymentList);
            }
        }

        /// <summary>
        /// Reboots the virtual machine after deployment unless the list says otherwise. A non-VM is
        /// logged with any "Unknown," text removed from its type string and left alone. A scenario
        /// whose type has the DeployOS, Component and Patch flags all set stops the reboot.
        /// Otherwise a RebootTarget part is built with TargetMachine set to the VM, no
        /// TargetMachines, and RequestOnly and IsQuick false, and it is invoked synchronously. An
        /// invoke failure is logged in three lines (parts, exception type, message) and rethrown.
        /// </summary>
        private void CallRebootParts(Model.Machine vm, List<SoftwareDetail> DeploymentList)
        {
            if ((vm.Type & MachineType.VirtualMachine) != MachineType.VirtualMachine)
            {
                Logger(DLevel.DEBUG, "MachineType is {0}, do not reboot.", Convert.ToString(vm.Type).Replace("Unknown,", ""));
                return;
            }

            foreach (SoftwareDetail deploySoftware in DeploymentList)
            {
                if ((((Model.Scenario)deploySoftware).Type & ScenarioType.DeployOS) == ScenarioType.DeployOS &&
                    (((Model.Scenario)deploySoftware).Type & ScenarioType.Component) == ScenarioType.Component &&
                    (((Model.Scenario)deploySoftware).Type & ScenarioType.Patch) == ScenarioType.Patch)
                {
                    Logger(DLevel.DEBUG, "ScenarioType is {0}, do not reboot.", ((Model.Scenario)deploySoftware).Type.ToString());
                    return;
                }
            }
            // Rebootに必要なPartsParamを作る
            rebootOperation = new RebootTarget();
            {
                var partsParam = new Dictionary<string, object>();
                partsParam.Add("TargetMachines", null);
                partsParam.Add("TargetMachine", vm);
                partsParam.Add("RequestOnly", false);
                partsParam.Add("IsQuick", false);
                rebootOperation.SetPartsParameter(this.JobId, this.stage, partsParam);
                try
                {
                    rebootOperation.Invoke();

                }
                catch (Exception e)
                {
                    Logger(DLevel.ERROR, string.Format("{0}->{1} : {2} cannnot invoke reboot.", this.PartsName, rebootOperation.PartsName, vm.Name));
                    Logger(DLevel.ERROR, e.GetType().Name);
                    Logger(DLevel.ERROR, e.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Converts the filtered explicit scenarios into SoftwareDetail entries. Entries with an
        /// empty identifier pass through unchanged, with no image, deploy kind or scenario point.
        /// Every other entry gets a new scenario image and the single deploy kind of this part,
        /// plus the scenario point derived from that kind, so all such entries share one kind.
        /// </summary>
        private List<SoftwareDetail> GetScenarioListFromParameter()
        {
            List<SoftwareDetail> deployScenarioList = new List<SoftwareDetail>();
            foreach (Scenario depScenario in this.deployScenarioList)
            {
                var newDepScenario = new SoftwareDetail(depScenario);
                if (newDepScenario.Identifier == Guid.Empty)
                {
                    deployScenarioList.Add(newDepScenario);
                    continue;
                }
                newDepScenario.ScenarioImage = DeploymentUtl.GetNewScenarioImage(depScenario);

                newDepScenario.DeployKind = this.dpmScenarioDeployKind;
                newDepScenario.ScenarioPoint = DeploymentUtl.ConvertDeployKindToScenarioType(this.dpmScenarioDeployKind);

                deployScenarioList.Add(newDepScenario);
            }
            return deployScenarioList;
        }

        /// <summary>
        /// 稼動状態の取得を行う
        /// </summary>
        /// <returns></returns>
        private bool getTargetActiveStatus()
        {
            // Runs a GetPowerStatusFromMachine part with "machine" and "IsActive" entries and then
            // reads IsActive from the same dictionary. If the invoke throws, the error is logged
            // and the initial value true is returned, so a failed query counts as active.
            var param = new Dictionary<string, object>();
            var isActive = true;
            param.Add("machine", targetMachine);
            param.Add("IsActive", isActive);
            GetPowerStatusFromMachine partsGetPowerStatusFromMachine = new GetPowerStatusFromMachine();
            partsGetPowerStatusFromMachine.SetPartsParameter(this.JobId, this.stage, param);
            try
            {
                partsGetPowerStatusFromMachine.Invoke();
                return (bool)param["IsActive"];
            }
            catch (Exception)
            {
                Logger(DLevel.ERROR, string.Format("{0}->{1} : {2} cannot invoke GetPowerStatusFromMachine.", this.PartsName, partsGetPowerStatusFromMachine.PartsName, targetMachine.Name));
            }
            return isActive;
        }

        public override void Cancel()
        {
            // Cancels this part first, then forwards to the reboot part if CallRebootParts has
            // created one.
            base.Cancel();
            if (rebootOperation != null)
            {
                rebootOperation.Cancel();
            }
        }
        private string GetRegistryValue()
        {
            // Reads RebootPatchedMachine under HKLM. Any failure gives string.Empty: a missing key
            // makes regkey null and the call on it throws, and a value that is not a string fails
            // the cast. Both are caught here, while a missing value with a present key returns
            // null.
            string check;
            try
            {
                using (var regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence"))
                {
                    check = (string)regkey.GetValue("RebootPatchedMachine");

                    return check;
                }
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
