/*
 * Starts or stops a set of machines as a single job. The constructor only records the ids, the
 * modify type and the optional settings. InvokeImpl calls GetActionOrder, which validates the
 * Multiplicity and RunningInterval settings, reads the machines, skips any not in Managed status
 * and builds one numbered action per remaining machine. InvokeImpl reads back the thread limit,
 * interval and skipped names only after GetActionOrder has stored them, so that call has to come
 * first. The result is the job id, or the first action's exception when the job ran synchronously.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 仮想マシンの運転開（ReStart）.運転終了（Stop）命令処理を実行する。
    /// </summary>
    internal class ModifyRunningMachine : JobOperation<String>
    {
        #region 変数定義

        /// <summary>
        /// 引数：Modify対象仮想マシンIDリストを示すキー。
        /// </summary>
        private const string machineIdsParamKey = "machineIds";

        /// <summary>
        /// Modify処理
        /// </summary>
        private ModifyMachineType modifyType;

        /// <summary>
        /// Modify条件
        /// </summary>
        private Dictionary<string, int> information;

        /// <summary>
        /// Stored as given. TargetResourceIdList and GetActionOrder copy it into a new List, whose
        /// constructor throws ArgumentNullException if it is null.
        /// </summary>
        private IEnumerable<Guid> machineIds;

        /// <summary>
        /// UserLog記録用
        /// </summary>
        private string apiName;

        /// <summary>
        /// Jobの多重実行数
        /// </summary>
        private int threadCountLimit;

        /// <summary>
        /// Actionの実行間隔(秒)
        /// </summary>
        private int actionInterval;

        #endregion

        #region OperationsOfRole

        /// <summary>
        /// 役割単位の操作を行うための役割を表すEnum（列挙型）の値。
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                // A fixed role, not one supplied by the caller.
                return UserAccountType.UniversalConnectorUser;
            }
        }

        /// <summary>
        /// 役割単位操作のチェック実施有無のフラグ。
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// 役割単位操作の対象資源の識別子リスト。
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            // Returns a fresh copy on every read, so changes to the returned list do not reach the
            // stored ids.
            get { return new List<Guid>(machineIds); }
        }

        /// <summary>
        /// 役割単位操作の対象資源の種類。
        /// </summary>
        protected override ElementType TargetResourceType
        {
            get { return ElementType.Machine; }
        }

        #endregion

        /// <summary>
        /// Comma-separated names of machines skipped for not being Managed, for example "B, C". It
        /// feeds both the no-action exception and InvokeImpl's information log.
        /// </summary>
        private string noOperationMachine = "";

        /// <summary>
        /// Modify呼出しメソッド
        /// </summary>
        /// <param name="machineIds">変更対象物理サーバIDリスト</param>
        /// <param name="modifyType">Modify操作種類</param>
        /// <param name="info">任意の情報</param>
        public ModifyRunningMachine(IEnumerable<Guid> machineIds, ModifyMachineType modifyType, Dictionary<string, int> info)
        {
            // Registered under the machineIds key so the inherited parameter validation sees the
            // id list.
            this.ParameterList[machineIdsParamKey] = machineIds;
            this.machineIds = machineIds;
            this.information = info;
            this.modifyType = modifyType;

            apiName = Utility.GetMethodName(2); // 呼出しAPI名
        }

        /// <summary>
        /// Modifyメソッド
        /// </summary>
        protected override ActionOrder[] GetActionOrder()
        {
			var machines = new List<Guid>(machineIds);
            // A missing settings dictionary is treated as empty, so both settings keep their
            // default of 0.
            if (this.information == null)
            {
                this.information = new Dictionary<string, int>();
            }

            DLevel dLevel = DLevel.PROCESSING;


            // 引数パラメータチェック
            this.threadCountLimit = 0;
            this.actionInterval = 0;

            if (this.information.ContainsKey("Multiplicity"))
            {
                this.threadCountLimit = this.information["Multiplicity"];
                // Accepted range is 1 to 100; for example, 0 or 101 throws. If the key is absent
                // the limit stays 0.
                if ((this.threadCountLimit <= 0) || (this.threadCountLimit > 100))
                {
                    throw new ArgumentException(
                        string.Format(Resource.ArgumentExceptionMessageInputDataIsInvalid, "Multiplicity"));
                }
            }

            if (this.information.ContainsKey("RunningInterval"))
            {

                this.actionInterval = this.information["RunningInterval"];
                // Accepted range is 0 to 99999 seconds; unlike Multiplicity, 0 is allowed here.
                if ((this.actionInterval < 0) || (this.actionInterval > 99999))
                {
                    throw new ArgumentException(
                       string.Format(Resource.ArgumentExceptionMessageInputDataIsInvalid, "RunningInterval"));
                }
            }

            Logger.DebugLogging(dLevel, "ModifyType is           : " + this.modifyType.ToString());
            Logger.DebugLogging(dLevel, "Multiplicity is            : " + this.threadCountLimit.ToString());
            Logger.DebugLogging(dLevel, "RunningInterval is         : " + this.actionInterval.ToString());

            int sequence = 0;
            List<ActionOrder> actions = new List<ActionOrder>();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                var machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                var targetResources = machineDao.Enumerate(machines);
                List<Machine> modifyMachines = new List<Machine>();

                // For example, if A is managed and B and C are not, noOperationMachine becomes "B,
                // C" and only A gets an action, with sequence 0.
                foreach (var machine in targetResources)
                {
                    // Lostの場合は操作対象から除く
                    if (machine.ManagedStatus != ManagedStatus.Managed)
                    {
                        this.SetNoOperationMachineName(machine.Name);
                    }
                    else
                    {
                        modifyMachines.Add(machine);
                    }
                }


                foreach (var machine in modifyMachines)
                {
                    Logger.DebugLogging(DLevel.PROCESS, string.Format(CultureInfo.CurrentCulture, "ActionOrder.ModifyRunningMachine: {0}", machine.Name));

                    // The first two factory arguments are the empty Guid and a sequence counting
                    // from 0 in list order. Appending the machine name to the description lets
                    // each action be told apart.
                    ActionOrder action = ActionOrder.ModifyRunningMachineOrder(Guid.Empty, sequence, machine, modifyType);
                    action.Condition = PolicyActionCondition.Nothing.ToString();
                    action.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", machine.Name);
                    sequence++;
                    actions.Add(action);
                }
            }

            // Throws when every machine was skipped or the enumeration returned none; in the
            // second case the listed names are empty.
            if (actions.Count == 0)
            {
                Logger.DebugLogging(DLevel.PROCESS, "Target == null");
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                        Resource.ExecuteExceptionNotAction, this.noOperationMachine));
            }

            return actions.ToArray();
        }

        private void SetNoOperationMachineName(string addName)
        {
            if (string.IsNullOrEmpty(this.noOperationMachine))
            {
                this.noOperationMachine += addName;
            }
            else
            {
                this.noOperationMachine = this.noOperationMachine + ", " + addName;
            }
        }

        /// <summary>
        /// APIの実処理を行うメソッド
        /// </summary>
        protected override string InvokeImpl()
        {
            var events = new EventBase[] { this.EventData };

            // Constructing the Job runs GetActionOrder here, which fills noOperationMachine,
            // threadCountLimit and actionInterval before the lines below read them.
            var job = new Job(events, this.GetActionOrder());

            // Skipped machines are only logged as information; the job still runs for the managed
            // ones.
            if (!string.IsNullOrEmpty(this.noOperationMachine))
            {
                ManagementLog.InformationLog(
                    this.EventData.ID,
                    EventHistoryLevel.IgnoreLogging,
                    string.Format(CultureInfo.CurrentCulture,
                                    Resource.ExecuteExceptionNotAction,
                                    this.noOperationMachine));
            }

            this.OutputInformationLog();

            job.ThreadCountLimit = this.threadCountLimit;
            job.ActionInterval = this.actionInterval;
            job.ActionIntervalDisableTime = null;

            job.DoJob(this.IsSync);

            if (Logging)
            {
                Logger.DebugLogging(DLevel.PROCESS, "JobId : " + job.JobId);
            }

            return this.GetResult(job);
        }

        protected override string GetResult(Job job)
        {
            // Only the first action frame is checked, and only when this call waited for the job.
            // An asynchronous call returns the job id without looking at any exception.
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                Exception e;
                if ((e = job.GetActionFrame()[0].HappenedException) != null)
                {
                    throw e;
                }
            }

            // 実行したジョブの識別子を返す。
            return job.JobId;
        }
    }
}
