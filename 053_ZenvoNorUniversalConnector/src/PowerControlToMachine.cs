/*
 * Powers machines on or off, reboots them or suspends them, all in a single job. The constructor
 * stores the machine ids, an option dictionary and the power mode, and takes apiName from
 * Utility.GetMethodName(2). InvokeImpl calls GetActionOrder first. That call validates the
 * Multiplicity, RunningInterval and Quick options into fields, checks role authority for each
 * machine under a name built from its type, and records the names of skipped machines. It then
 * builds one ActionOrder that covers every authorized machine. InvokeImpl then logs warnings for
 * skipped machines, applies the options to the job, runs it and returns GetResult.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using System.Globalization;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.UniversalConnector
{
    class PowerControlToMachine : JobOperation<string>
    {
        /// <summary>マシンID一覧用キー。</summary>
        const string machineIdsParamKey = "machineIds";

        //電源制御用情報
        Dictionary<String, int> information;
        // 電源制御モード
        TALTANORSupportFeatures actionMode;

        /// <summary>
        /// Returned as Name, and used as the prefix of the per-type names for the role checks.
        /// </summary>
        private string apiName;

        /// <summary>
        /// These three are set in GetActionOrder and read back in InvokeImpl when the job is
        /// configured.
        /// </summary>
        private int threadCountLimit;
        private int actionInterval;
        private bool isQuick;

        protected override UserAccountType Authority
        {
            get
            {
                return (UserAccountType.Operators);
            }
        }

        protected override string Name
        {
            get
            {
                return apiName;
            }
        }

        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Left empty here; authority is checked for each machine inside GetActionOrder instead.
        /// </summary>
        protected override void CheckApiAuthority()
        {
        }

        /// <summary>
        /// 電源制御API constractor
        /// </summary>
        public PowerControlToMachine(TALTANORSupportFeatures powerMode, Guid[] machineIds, Dictionary<String, int> info)
        {
            this.ParameterList[machineIdsParamKey] = machineIds;
            this.information = info;
            this.actionMode = powerMode;
            this.apiName = Utility.GetMethodName(2);
        }
        private string noOperationMachine = "";
        /// <summary>
        /// A comma-separated list of machines skipped for lack of role authority, used in the error
        /// text and in the warning log.
        /// </summary>
        private string noAuthorityMachine = string.Empty;

        /// <summary>
        /// 対象ノードの指定以外に
        /// アクション内部実行用のパラメータを用意
        /// </summary>
        protected override ActionOrder[] GetActionOrder()
        {
            List<Guid> machineIds =
                    new List<Guid>((Guid[])ParameterList[machineIdsParamKey]);

            // A null dictionary is treated as no options, so every option keeps its default below.
            if (information == null)
            {
                information = new Dictionary<string, int>();
            }

            DLevel debugLevel = DLevel.DETAIL;

            // 多重度
            threadCountLimit = 0;
            // 電源制御間隔
            actionInterval = 0;
            // クイック起動
            isQuick = false;

            // Multiplicity must be between 1 and 100 inclusive; both 0 and 101 are rejected. When
            // it is absent the limit stays 0.
            if (information.ContainsKey("Multiplicity"))
            {
                threadCountLimit = information["Multiplicity"];
                if (threadCountLimit <= 0 || threadCountLimit > 100)
                {
                    throw new System.ArgumentException(string.Format(Resource.ArgumentExceptionMessageInputDataIsInvalid, "Multiplicity"));
                }
            }
            // RunningInterval may be between 0 and 99999 inclusive; when it is absent the interval
            // stays 0.
            if (information.ContainsKey("RunningInterval"))
            {
                actionInterval = information["RunningInterval"];
                if (actionInterval < 0 || actionInterval > 99999)
                {
                    throw new System.ArgumentException(string.Format(Resource.ArgumentExceptionMessageInputDataIsInvalid, "RunningInterval"));
                }
            }
            // Any positive value turns on quick mode; 0 or a negative value leaves it off.
            if (information.ContainsKey("Quick"))
            {
                isQuick = information["Quick"] > 0;
            }

            Logger.DebugLogging(debugLevel, "Multiplicity is            : " + threadCountLimit.ToString());
            Logger.DebugLogging(debugLevel, "RunningInterval is         : " + actionInterval.ToString());
            Logger.DebugLogging(debugLevel, "Quick is                   : " + isQuick.ToString());

            // ノードごとに番号が振られる
            int num = 0;
            //ジョブを実行するノード一覧
            List<Machine> targetMachines = new List<Machine>();
            // アクションオーダ管理変数
            List<ActionOrder> actionArray = new List<ActionOrder>();

            // Groups machine ids by role name; for example, two VMs and one physical machine give
            // apiName + "_vm" with two ids and apiName + "_physical" with one.
            Dictionary<string, List<System.Guid>> checkRoleIdList = new Dictionary<string, List<Guid>>();
            string apiNameApp = apiName;
            //ジョブを実行するノードの内、情報を持っているノードを抽出
            using (var tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                List<Machine> entry = new List<Machine>(dao.Enumerate(machineIds));

                foreach (Machine entr in entry)
                {
                    // Reset on each pass so suffixes don't pile up from earlier machines.
                    apiNameApp = apiName;
                    // The Vm flag is tested first, so a machine that also has the
                    // VirtualMachineSystem flag counts as "_vm".
                    if ((entr.Type & MachineType.Vm) == MachineType.Vm)
                        {
                            apiNameApp += "_vm";
                        }
                else if ((entr.Type & MachineType.VirtualMachineSystem) == MachineType.VirtualMachineSystem)
                        {
                            apiNameApp += "_vms";
                        }
                        else { apiNameApp += "_physical"; }
                    if (checkRoleIdList.ContainsKey(apiNameApp))
                    {
                        checkRoleIdList[apiNameApp].Add(entr.Identifier);
                    }
                    else
                    {
                        checkRoleIdList.Add(apiNameApp, new List<Guid>() { entr.Identifier });
                    }
                }

                // The result is the list of permitted ids; when it is null, the loop below filters
                // no machine out.
                List<System.Guid> roleOKmachines = RoleUtility.CheckApiExecutionAuthority(checkRoleIdList, ElementType.Machine, UserAccountType.Operators, false);

                foreach (Machine entr in entry)
                {
                    MachineUtility.CheckExistLogicalMachine(tran, entr);

                    // Unauthorized machines are skipped rather than failing the call; only their
                    // names are kept for the warning.
                    if (roleOKmachines != null && !roleOKmachines.Contains(entr.Identifier))
                    {
                        SetNoOperationMachineName(entr.Name, ref noAuthorityMachine);
                        continue;
                    }

                    //サスペンドの場合は、仮想マシン以外を操作したら実行例外
                    if (actionMode == TALTANORSupportFeatures.SUSPEND)
                    {
                        // Only authorized machines reach this check, but a single non-VM among
                        // them aborts the whole suspend request.
                        if ((entr.Type & MachineType.Vm) != MachineType.Vm)
                        {
                            throw new ExecuteException(Resource.ExecuteExceptionNotUsed);
                        }
                    }
                    Logger.DebugLogging(DLevel.INFORM,
                            String.Format(CultureInfo.CurrentCulture, "Target Machine: {0}",
                            entr.Name));

                    //対象のノードで実行する
                    targetMachines.Add(entr);
                }

                // Raised when every machine was filtered out; the message lists the machines that
                // lacked authority.
                if (targetMachines.Count == 0)
                {
                    Logger.DebugLogging(DLevel.INFORM, "Target == null");
                    throw new System.ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotAction, noAuthorityMachine));
                }

                //アクションオーダの生成
                ActionOrder actionOrder = null;
                // One order covers all targets. isQuick is passed to start and reboot, while
                // shutdown and suspend always get false.
                if (actionMode == TALTANORSupportFeatures.POWERON)
                {
                    actionOrder = ActionOrder.StartupMachineOrder(Guid.Empty, num, targetMachines.ToArray(), null, isQuick);
                }
                else if (actionMode == TALTANORSupportFeatures.POWEROFF)
                {
                    actionOrder = ActionOrder.ShutdownMachineOrder(
                        Guid.Empty, num, targetMachines.ToArray(), null, false);
                }
                else if (actionMode == TALTANORSupportFeatures.REBOOT)
                {
                    actionOrder = ActionOrder.RebootMachineOrder(
                        Guid.Empty, num, targetMachines.ToArray(), null, isQuick);
                }
                else if (actionMode == TALTANORSupportFeatures.SUSPEND)
                {
                    actionOrder = ActionOrder.SuspendMachineOrder(
                        Guid.Empty, num, targetMachines.ToArray(), null, false);
                }
                // actionOrder stays null when the mode is none of the four handled values.
                if (actionOrder == null)
                {
                    Logger.DebugLogging(DLevel.INFORM, "actionOrder == null");
                    throw new System.ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotAction, noOperationMachine));
                }
                actionOrder.Condition = PolicyActionCondition.Safe.ToString();

                //アクションオーダ管理変数に追加
                actionArray.Add(actionOrder);

                num++;
            }
            return actionArray.ToArray();
        }

        /// <summary>
        /// The ref parameter shadows the field of the same name, so the caller chooses which list
        /// grows. For example, "" plus "a" gives "a", and then adding "b" gives "a, b".
        /// </summary>
        private void SetNoOperationMachineName(string addName, ref string noOperationMachine)
        {
            if (string.IsNullOrEmpty(noOperationMachine))
            {
                noOperationMachine = noOperationMachine + addName;
            }
            else
            {
                noOperationMachine = noOperationMachine + ", " + addName;
            }
        }

        /// <summary>
        /// Jobを実行し、処理結果を出力する。
        /// </summary>
        /// <returns>処理結果</returns>
        protected override string InvokeImpl()
        {
            EventBase[] ids = { EventData };
            // GetActionOrder runs here, before the warnings and job settings below, because it
            // fills the skip lists and the option fields.
            Job job = new Job(ids, this.GetActionOrder());

            if (!string.IsNullOrEmpty(noOperationMachine))
            {
                ManagementLog.InformationLog(this.EventData.ID, EventHistoryLevel.Warn,
                    string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotAction, noOperationMachine));
            }
            if (!string.IsNullOrEmpty(noAuthorityMachine))
            {
                ManagementLog.InformationLog(this.EventData.ID, EventHistoryLevel.Warn,
                    string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotActInRole, noAuthorityMachine));
            }


            OutputInformationLog();

            // These carry the validated options, or 0 when an option was not given.
            job.ThreadCountLimit = threadCountLimit;
            job.ActionInterval = actionInterval;
            job.ActionIntervalDisableTime = null;

            job.DoJob(this.IsSync);
            if (this.Logging)
            {
                Logger.DebugLogging(DLevel.INFORM, "JobId : " + job.JobId);
            }

            return this.GetResult(job);
        }
        /// <summary>
        /// アクションの実行結果から、コネクタの返却値を返す。
        /// </summary>
        /// <param name="job">ActionJob</param>
        protected override String GetResult(Job job)
        {
            // Only a synchronous run with at least one frame is checked; the first frame's
            // exception is rethrown, otherwise the job id is returned.
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                var e = job.GetActionFrame()[0].HappenedException;
                if (e != null)
                {
                    throw e;
                }
            }

            return job.JobId;
        }
    }
}
