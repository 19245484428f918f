/*
 * Builds and runs a job that issues one reconstruct order per selected virtual machine, returning
 * the job id. GetActionOrder reads option values from the info dictionary, validates their ranges
 * and filters the requested machines. A machine is dropped if it lacks role permission, is not an
 * operative, activated virtual machine, or, when options require it, fails power-state or
 * thin-pool usage checks from a machine summary. The names of skipped machines go into two
 * comma-separated fields that InvokeImpl later writes to the management log. GetActionOrder must
 * run before the job is configured, because it also sets the thread limit and action interval
 * copied onto the job.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.ServiceModel;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.UniversalConnector
{
    internal class ReconstructMachine : JobOperation<string>
    {
        /// <summary>
        /// Set in the constructor from Utility.GetMethodName(2) and exposed through Name.
        /// </summary>
        private string apiName = string.Empty;
        private const string machineIdsParamKey = "machineIds";
        private const string infoParamKey = "info";
        /// <summary>
        /// Starts as the constructor's request type; an ApplyProfileWithShutdown entry in the info
        /// dictionary replaces it.
        /// </summary>
        private ReconstructRequestType type;
        private IEnumerable<Guid> machineIds;
        /// <summary>
        /// Filled by GetActionOrder and copied onto the Job in InvokeImpl; 0 when the option is
        /// absent.
        /// </summary>
        private int threadCountLimit;
        private int actionInterval;
        /// <summary>
        /// Names skipped for state or summary reasons, joined with ", " by
        /// SetNoOperationMachineName; used in the "no action" exception and log message.
        /// </summary>
        private string noOperationMachine = "";
        /// <summary>
        /// Names absent from VerifiedTargetResourceIdList, logged separately with the "cannot act
        /// in role" message.
        /// </summary>
        private string noAuthorityMachine = string.Empty;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Role; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// Returns a new list copied from the constructor's machine ids, to be checked against the
        /// "reconfigure" privilege for machine resources.
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                return new List<Guid>(this.machineIds);
            }
        }

        protected override ElementType TargetResourceType
        {
            get { return ElementType.Machine; }
        }

        protected override string PrivilegeKeyword
        {
            get { return "reconfigure"; }
        }

        /// <summary>
        /// The machines rejected by permission are gathered into noAuthorityMachine during
        /// GetActionOrder.
        /// </summary>
        protected override bool ThrowExceptionNoAuthority
        {
            get { return false; }
        }

        protected override string Name
        {
            get
            {
                return this.apiName;
            }
        }


        /// <summary>
        /// The info dictionary is not checked here; it must be non-null, because GetActionOrder
        /// calls ContainsKey on it.
        /// </summary>
        public ReconstructMachine(ReconstructRequestType requestType, IEnumerable<Guid> machineIds, Dictionary<string, int> info)
        {
            this.ParameterList[machineIdsParamKey] = this.machineIds = machineIds;
            this.ParameterList[infoParamKey] = info;
            this.type = requestType;
            this.apiName = Utility.GetMethodName(2);
        }
        /// <summary>
        /// Turns options and machine ids into ordered ActionOrders, throwing ArgumentException on
        /// out-of-range options or when no machine remains.
        /// </summary>
        protected override ActionOrder[] GetActionOrder()
        {
            var targets = (IEnumerable<Guid>)this.ParameterList[machineIdsParamKey];
            var infoDic = (Dictionary<string, int>)this.ParameterList[infoParamKey];
            DLevel dominantLv = DLevel.WARNING;
            int excuteDiskSize = 0;
            bool forceStatus = false;
            // Reset on each call, so an option missing from the dictionary yields 0, not a value
            // from an earlier call.
            threadCountLimit = 0;
            actionInterval = 0;

            //実行オプションの受け取り
            bool executeOption = false;
            // TurnOff=1 gives forceStatus false and enables summary checks; any other value gives
            // forceStatus true, which skips the power-on check later. Without the key, both stay
            // false.
            if (infoDic.ContainsKey("TurnOff"))
            {
                if (infoDic["TurnOff"] == 1)
                {
                    //強制電源OFF
                    forceStatus = false;
                    executeOption = true;
                }
                else
                {
                    //強制電源OFF適用しない
                    forceStatus = true;
                    executeOption = false;
                }
            }

            // A DiskSize of 0 means no disk check; any other value must lie between 10 and
            // 99999999 inclusive (5 throws). A nonzero size also turns summary checks on, even if
            // TurnOff had switched them off.
            if (infoDic.ContainsKey("DiskSize"))
            {
                excuteDiskSize = infoDic["DiskSize"];
                if (excuteDiskSize != 0)
                {
                    if (excuteDiskSize < 10 || excuteDiskSize > 99999999)
                    {
                        throw new ArgumentException(string.Format(
                            Resource.ArgumentExceptionMessageInputDataIsInvalid, excuteDiskSize));
                    }
                    //グループリソースの空容量を指定した場合、配備先リソースの情報は必ず判定する
                    executeOption = true;
                }
            }

            // Multiplicity must be 1 to 100 when present; for example, 0 or 101 throws.
            if (infoDic.ContainsKey("Multiplicity"))
            {
                threadCountLimit = infoDic["Multiplicity"];
                if (threadCountLimit <= 0 || 100 < threadCountLimit)
                {
                    throw new ArgumentException(string.Format(
                        Resource.ArgumentExceptionMessageInputDataIsInvalid, threadCountLimit));
                }
            }
            // RunningInterval must be 0 to 99999 when present.
            if (infoDic.ContainsKey("RunningInterval"))
            {
                actionInterval = infoDic["RunningInterval"];
                if (actionInterval < 0 || 99999 < actionInterval)
                {
                    throw new ArgumentException(string.Format(
                        Resource.ArgumentExceptionMessageInputDataIsInvalid, actionInterval));
                }
            }

            // The value 1 selects ReconstructWithShutdown and any other value selects Reconstruct,
            // whatever type the constructor received.
            if (infoDic.ContainsKey("ApplyProfileWithShutdown"))
            {
                if (infoDic["ApplyProfileWithShutdown"] == 1)
                {
                    this.type = ReconstructRequestType.ReconstructWithShutdown;
                    Logger.DebugLogging(dominantLv, "ApplyProfileWithShutdown is: " + true.ToString());
                }
                else
                {
                    this.type = ReconstructRequestType.Reconstruct;
                    Logger.DebugLogging(dominantLv, "ApplyProfileWithShutdown is: " + false.ToString());
                }
            }

            Logger.DebugLogging(dominantLv, "Multiplicity is            : " + threadCountLimit.ToString());
            Logger.DebugLogging(dominantLv, "RunningInterval is         : " + actionInterval.ToString());
            Logger.DebugLogging(dominantLv, "Turn Off is                : " + forceStatus.ToString());
            Logger.DebugLogging(dominantLv, "DiskSize is                : " + excuteDiskSize.ToString());
            Logger.DebugLogging(dominantLv, "Execution Option is        : " + executeOption);

            //フローを生成
            int sequenceNo = 0;

            var actions = new List<ActionOrder>();

            // トランザクションを開始
            var tran = Cmdb.Default.GetTransaction();
            // The transaction is disposed in finally, so it is released when a summary query or an
            // order creation throws.
            try
            {
                var machineDao = tran.GetDao<ConfigurationManagement.Dao.Machine>();

                // 起動指定された仮想マシンのモデルを作る
                var targetTmp = new List<Machine>();

                // The permission check runs before the state check, so a machine appears in at
                // most one of the two skip lists.
                foreach (var machine in machineDao.Enumerate(targets))
                {
                    //権限のチェック
                    if (!VerifiedTargetResourceIdList.Contains(machine.Identifier))
                    {
                        SetNoOperationMachineName(machine.Name, ref this.noAuthorityMachine);
                        continue;
                    }

                    // 対象は稼働中の仮想マシンに限定する
                    if (machine.ManagedStatus != ManagedStatus.Operative ||
                        (machine.Type & MachineType.VirtualMachine) != MachineType.VirtualMachine ||
                        machine.RunningStatus != RunningStatus.Activated)
                    {
                        SetNoOperationMachineName(machine.Name, ref this.noOperationMachine);
                        continue;
                    }

                    targetTmp.Add(machine);
                }
                // Summaries are fetched only when executeOption is set; otherwise the empty
                // dictionary is never read.
                var machineSummary = new Dictionary<Guid, MachineSummary>();
                if (executeOption)
                {
                    //ディスクサイズ指定 or 状態判定をする場合は配備先リソースの情報取得
                    machineSummary = this.EnumerateMachineSummary(targetTmp);
                }
                foreach (Machine machine in targetTmp)
                {
                    // With executeOption false, the && stops before isCheckMachineSummary, so
                    // every remaining machine gets an order.
                    if (executeOption && !this.isCheckMachineSummary(machine, machineSummary, forceStatus, excuteDiskSize))
                    {
                        continue;
                    }
                    Logger.DebugLogging(
                        DLevel.INFO,
                        string.Format(CultureInfo.CurrentCulture,
                                      "ActionOrder.ReconstructVirtualMachineOrder: {0}",
                                      machine.Name));

                    // sequenceNo grows only for machines that receive an order, so three accepted
                    // machines get 0, 1 and 2.
                    var action = ActionOrder.ReconstructVirtualMachineOrder(Guid.Empty, sequenceNo, machine, this.type, forceStatus);
                    action.Condition = PolicyActionCondition.FREE.ToString();
                    action.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", machine.Name);
                    sequenceNo++;
                    actions.Add(action);
                }
            }
            finally
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
            }

            // Names in noAuthorityMachine are not part of this message; only noOperationMachine is
            // formatted into it.
            if (actions.Count == 0)
            {
                Logger.DebugLogging(DLevel.INFO, "Target == null");
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, 
                                                          Resource.ExecuteExceptionNotAction, noOperationMachine));
            }

            return actions.ToArray();
        }

        /// <summary>
        /// 指定した配備先リソースの情報を取得
        /// </summary>
        /// <param name="machineList"></param>
        /// <returns></returns>
        private Dictionary<Guid, MachineSummary> EnumerateMachineSummary(List<Machine> machineList)
        {
            // Runs every summary operation in turn, stops at the first operation exception by
            // rethrowing it, and keeps the first summary seen for each machine id.
            var retList = new Dictionary<System.Guid, Model.MachineSummary>();
            MachineSummaryScope targetScope = MachineSummaryScope.Boot | MachineSummaryScope.Current;//インテグレートする情報
            IGetMachineSummary[] operations = OperationFactory.GetMachineSummary(machineList, targetScope);
            // A null or empty operation array is treated as an error, not as "no summaries".
            if (operations == null || operations.Length == 0)
            {
                Logger.DebugLogging(DLevel.INFO, "operations == null");
                throw new ArgumentException(string.Format(Resource.ExecuteExceptionNotUsed));
            }

            foreach (IGetMachineSummary operation in operations)
            {
                operation.Invoke();
                if (operation.Exception != null)
                {
                    throw operation.Exception;
                }
                if (operation.MachineSummary != null)
                {
                    foreach (var machineinfo in operation.MachineSummary)
                    {
                        if (!retList.ContainsKey(machineinfo.Key))
                        {
                            retList.Add(machineinfo.Key, machineinfo.Value);
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// 情報からフローを流す対象かをチェック
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        private bool isCheckMachineSummary(Machine machine, Dictionary<Guid, MachineSummary> machineSummaryList, bool forceStatus, int excuteDiskSize)
        {
            // Returns false and records the name when the machine has no summary, when it is not
            // powered on (unless forceStatus), or when its thin-pool usage total is below the
            // requested size.
            if (!machineSummaryList.ContainsKey(machine.Identifier))
            {
                //戻り値無し
                this.SetNoOperationMachineName(machine.Name, ref this.noOperationMachine);
                return false;
            }
            if (!forceStatus && machineSummaryList[machine.Identifier].MachineBasic.PowerStatus != PowerStatus.PowerOn)
            {
                //戻り値非対象
                this.SetNoOperationMachineName(machine.Name, ref this.noOperationMachine);
                return false;
            }
            //ストレージの値は1つのリソースに対して複数
            if (excuteDiskSize != 0)
            {
                // Only storages flagged as both ThinPoolVolume and ThinProvisioning count, and NaN
                // usages are skipped; for example, usages 40 and 50 against a size of 100 sum to
                // 90, so the machine is skipped.
                float diskSizeTotal = 0;
                foreach (var storage in machineSummaryList[machine.Identifier].Storages)
                {
                    if ((storage.DiskType & DiskType.ThinPoolVolume) == DiskType.ThinPoolVolume &&
                        (storage.DiskType & DiskType.ThinProvisioning) == DiskType.ThinProvisioning &&
                        !float.IsNaN(storage.Usage))
                    {
                        diskSizeTotal += storage.Usage;
                    }
                }
                if (diskSizeTotal < excuteDiskSize)
                {
                    //戻り値非対象
                    this.SetNoOperationMachineName(machine.Name, ref this.noOperationMachine);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 文字列を組み合わせて、OperationWarningの代入文字列を作成
        /// </summary>
        /// <param name="addName"></param>
        private void SetNoOperationMachineName(string addName, ref string noOperationMachine)
        {
            // A null or empty list takes the name with no separator; after "vm1", adding "vm2"
            // gives "vm1, vm2".
            if (String.IsNullOrEmpty(noOperationMachine))
            {
                noOperationMachine = noOperationMachine + addName;
            }
            else
            {
                noOperationMachine = noOperationMachine + ", " + addName;
            }
        }

        protected override string InvokeImpl()
        {
            // Must come first, since it fills the skip lists and the thread and interval fields
            // read below.
            ActionOrder[] actions = this.GetActionOrder();

            // Jobの作成
            var events = new EventBase[] { this.EventData };
            var job = new Job(events, actions);

            //メッセージが設定されていれば書き出す
            if (!String.IsNullOrEmpty(this.noOperationMachine))
            {
                ManagementLog.InformationLog(this.EventData.ID, EventHistoryLevel.None,
                                string.Format(CultureInfo.CurrentCulture,
                                              Resource.ExecuteExceptionNotAction, this.noOperationMachine));
            }

            if (!String.IsNullOrEmpty(this.noAuthorityMachine))
            {
                ManagementLog.InformationLog(this.EventData.ID, EventHistoryLevel.None,
                                string.Format(CultureInfo.CurrentCulture,
                                              Resource.ExecuteExceptionCannotActInRole, this.noAuthorityMachine));
            }

            //重複部分のログの出力
            OutputInformationLog();

            // Values of 0 are passed through unchanged when Multiplicity or RunningInterval was
            // absent.
            job.ThreadCountLimit = threadCountLimit;
            job.ActionInterval = actionInterval;
            job.ActionIntervalDisableTime = null;
            job.DoJob(this.IsSync); // Job実行
            if (this.Logging) Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);

            return this.GetResult(job);
        }
		
		
        /// <summary>
        /// In synchronous mode, an exception recorded on the first action frame is rethrown;
        /// exceptions on later frames are not examined here. Otherwise the job id is returned.
        /// </summary>
        protected override string GetResult(Job job)
        {
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                var exception = job.GetActionFrame()[0].HappenedException;

                if (exception != null)
                {
                    throw exception;
                }
            }

            return job.JobId;
        }


    }
}
