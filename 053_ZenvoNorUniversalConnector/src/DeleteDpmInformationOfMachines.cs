/*
 * Builds and starts a job that runs one delete-information action for each selected machine.
 * InvokeImpl calls GetActionOrder, which does three things: it validates the Multiplicity and
 * RunningInterval settings, loads the machines in one CMDB transaction, and turns the accepted
 * machines into ActionOrders. Without the force flag, running machines are skipped and their names
 * are collected, while stopped shared-hardware machines abort the whole call. The thread limit and
 * interval that GetActionOrder stores in fields are then copied onto the Job. GetResult either
 * rethrows the first action's exception (synchronous calls only) or returns the job ID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ManagementLog = ZenvoNor.DataAccess.ManagementLog;

namespace ZenvoNor.UniversalConnector
{
    internal class DeleteDpmInformationOfMachines : JobOperation<string>
    {
        private const string machineIdsParamKey = "machineIds";
        private const string clearParamKey = "isClear";
        private const string forceParamKey = "isForce";

        /// <summary>
        /// Caller-supplied settings; GetActionOrder reads only the keys "Multiplicity" and
        /// "RunningInterval", and it replaces a null dictionary with an empty one.
        /// </summary>
        private Dictionary<string, int> information;
        private string apiName;
        /// <summary>
        /// Both values are set by GetActionOrder and copied onto the job in InvokeImpl, so
        /// GetActionOrder must run first. Each stays 0 when its key is absent.
        /// </summary>
        private int threadCountLimit;
        private int actionInterval;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        protected override String Name
        {
            get { return apiName; }
        }

        /// <summary>
        /// Comma-separated names of machines skipped because they were running.
        /// SetNoOperationMachineName builds it and InvokeImpl logs it.
        /// </summary>
        private string noOperationMachine = "";

        public DeleteDpmInformationOfMachines(IEnumerable<Guid> machineIds, bool isClear, bool isForce, Dictionary<string, int> info)
        {
            ParameterList[machineIdsParamKey] = machineIds;
            ParameterList[clearParamKey] = isClear;
            ParameterList[forceParamKey] = isForce;

            this.information = info;
            // 取消しイベント用
            this.apiName = Utility.GetMethodName(2);
        }

        protected override ActionOrder[] GetActionOrder()
        {

            IEnumerable<Guid> targetMachineIds = (IEnumerable<Guid>)ParameterList[machineIdsParamKey];

            if (this.information == null)
            {
                this.information = new Dictionary<string, int>();
            }

            bool isClear = (bool)ParameterList[clearParamKey];
            bool isForce = (bool)ParameterList[forceParamKey];

            DLevel dmdDlevel = DLevel.Code;

            this.threadCountLimit = 0;
            this.actionInterval = 0;

            // The accepted range is 1 to 100: {"Multiplicity": 5} gives 5, while 0 or 101 throws
            // before any machine is read.
            if (information.ContainsKey("Multiplicity"))
            {
                this.threadCountLimit = information["Multiplicity"];
                if (threadCountLimit <= 0 || threadCountLimit > 100)
                {
                    throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageInputDataIsInvalid, this.threadCountLimit));
                }
            }
            
            // The accepted range is 0 to 99999; unlike Multiplicity, 0 is allowed here.
            if (information.ContainsKey("RunningInterval"))
            {
                this.actionInterval = information["RunningInterval"];
                if (actionInterval < 0 || actionInterval > 99999)
                {
                    throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageInputDataIsInvalid, this.actionInterval));
                }
            }

            // デバッグログ出力
            Logger.DebugLogging(dmdDlevel, "Multiplicity is            : " + threadCountLimit.ToString());
            Logger.DebugLogging(dmdDlevel, "RunningInterval is         : " + actionInterval.ToString());
            Logger.DebugLogging(dmdDlevel, "clear is                   : " + isClear.ToString());
            Logger.DebugLogging(dmdDlevel, "force is                   : " + isForce.ToString());


            int actionIndex = 0;
            List<ActionOrder> orderList = new List<ActionOrder>();

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                List<Machine> machines = new List<Machine>();

                // 指定された物理マシンを取得し、指定解除処理対象のリストを作成する
                foreach (Machine machine in machineDao.Enumerate(targetMachineIds))
                {
                    // Without force, the running check comes first, so a running shared-hardware
                    // machine is skipped and recorded rather than failing the call. A stopped
                    // shared-hardware machine throws, and no orders are returned.
                    if (!isForce && machine.RunningStatus == RunningStatus.Running)
                    {
                        this.SetNoOperationMachineName(machine.Name);
                        continue;
                    }
                    else if (!isForce && ((machine.Type & MachineType.SharedHardware) == MachineType.SharedHardware))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNotSpecifyShadareAndRelease, !String.IsNullOrEmpty(machine.UnitName) ? machine.UnitName : machine.Name));
                    }

                    // マシンに紐づく論理マシンが存在する場合は、エラー判定する
                    MachineUtility.CheckExistLogicalMachine(tran,machine);
                    machines.Add(machine);
                }

                // ActionOrder の作成
                ActionOrder order;

                // Orders are indexed 0, 1, 2 and so on, in the order Enumerate returned the
                // machines after filtering; skipped machines take no index.
                foreach (Machine machine in machines)
                {
                    Logger.DebugLogging(DLevel.Trace, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DeleteInformation: {0}", !String.IsNullOrEmpty(machine.UnitName) ? machine.UnitName : machine.Name));

                    order = ActionOrder.DeleteInformationOrder(Guid.Empty, actionIndex, machine, isClear, isForce);
                    order.Condition = PolicyActionCondition.InternalOperation.ToString();
                    // The description suffix prefers the unit name and falls back to the machine
                    // name when the unit name is null or empty.
                    order.Description = (order.Description + String.Format(CultureInfo.CurrentCulture, " ({0})", !String.IsNullOrEmpty(machine.UnitName) ? machine.UnitName : machine.Name));

                    actionIndex++;

                    orderList.Add(order);
                }
            }

            return orderList.ToArray();
        }

        private void SetNoOperationMachineName(string addName)
        {
            // The first name is stored alone and later ones are joined with ", ", so adding A and
            // then B yields "A, B".
            if (String.IsNullOrEmpty(this.noOperationMachine))
            {
                this.noOperationMachine += addName;
                return;
            }
            this.noOperationMachine = this.noOperationMachine + ", " + addName;
        }

        protected override string InvokeImpl()
        {
            EventBase[] eventList = new EventBase[] { EventData };
            // This call must come before the noOperationMachine check and before threadCountLimit
            // and actionInterval are copied onto the job, because it sets all three.
            ActionOrder[] actionList = this.GetActionOrder();

            Job job = new Job(eventList, actionList);

            if (!string.IsNullOrEmpty(this.noOperationMachine))
            {
                ManagementLog.InformationLog(EventData.ID, EventHistoryLevel.Nothing, string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotAction, noOperationMachine));
            }
            this.OutputInformationLog();

            // Skipped machines are logged before this check, so the log entry is still written
            // when every machine was skipped and the call then throws.
            if (actionList.Length == 0)
            {
                Logger.DebugLogging(DLevel.Trace, "Target == null");
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotUsed));
            }

            job.ThreadCountLimit = this.threadCountLimit;
            job.ActionInterval = this.actionInterval;
            job.ActionIntervalDisableTime = null;
            job.DoJob(this.IsSync);

            if (this.Logging)
            {
                Logger.DebugLogging(DLevel.Trace, "JobId : " + job.JobId);
            }
            return this.GetResult(job);
        }

        protected override string GetResult(Job job)
        {
            // Only the first action frame's HappenedException is checked, and only in synchronous
            // mode; an asynchronous call returns the job ID without inspecting any results.
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                Exception ex = job.GetActionFrame()[0].HappenedException;
                // バッチ処理中にPVMが落ちた場合、ActionFrame.開始日時,ActionFrame.終了日時が設定されないという確認がとれたため
                // HappenedException以外での例外発生チェックは行わないようにした。
                if (ex != null)
                {
                    throw ex;
                }
            }

            return job.JobId;
        }
    }
}
