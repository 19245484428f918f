/*
 * Three operations pass group and machine moves on to a remote management server through
 * WinlinuxDpmApi, then refresh the local machine data. Each Worker runs the same steps: it logs
 * the start, works out the destination path, calls the remote API with the manager's IP address
 * and decoded password, handles a failed result, refreshes the affected machines, and logs the
 * end. A failed refresh is only reported as an event-history message, so it never undoes a move
 * that has already succeeded. Any other exception is logged and rethrown unchanged to the
 * OperationBase caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;
using ZenvoNor.Provider;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor;
using System.Diagnostics;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    /// <summary>
    /// Move group under the parent group of the specified server group.
    /// </summary>
    internal class MoveGroup : OperationBase, IMoveGroup
    {
        /// <summary>
        /// GroupPath.
        /// </summary>
        private string groupPath;

        /// <summary>
        /// [Property] GroupPath (read only).
        /// </summary>
        public string GroupPath
        {
            get { return this.groupPath; }
        }

        /// <summary>
        /// ServerGroup.
        /// </summary>
        private ServerGroup serverGroup;

        /// <summary>
        /// [Property] ServerGroup (read only).
        /// </summary>
        public ServerGroup ServerGroup
        {
            get { return this.serverGroup; }
        }

        /// <summary>
        /// MoveGroup
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <param name="groupPath">Group path</param>
        /// <param name="serverGroup">Server Group</param>
        public MoveGroup(Manager manager, string groupPath, ServerGroup serverGroup) : base(manager, true)
        {
            this.groupPath = groupPath;
            this.serverGroup = serverGroup;
        }

        /// <summary>
        /// Worker
        /// </summary>
        protected override void Worker()
        {
            string method = Utility.GetClassName();

            try
            {
                DpmProviderLog.Begin(method);
                DpmProviderLog.Manager(method, this.Manager);

                //Get the parent group path of destination group.
                string groupPathDest = null;
                // The transaction is used only to read the configuration database's full path for
                // the server group, and it is disposed before the remote call so it is not held
                // open during network work.
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    ServerGroupDao serverGroupDao =
                        t.GetDao<ServerGroupDao>();
                    groupPathDest = serverGroupDao.GetFullPath(serverGroup);
                }
                // Keeps the parent of the group's full path, because the move targets the parent
                // group. For example, "/A/B" gives "/A", while "/B" (slash at index 0) and "B" (no
                // slash) both give an empty string.
                int pos = groupPathDest.LastIndexOf('/');
                if (pos < 0)
                {
                    groupPathDest = string.Empty;
                }
                else
                {
                    groupPathDest = groupPathDest.Substring(0, pos);
                }

                DpmProviderLog.Trace(method, string.Format("IN GroupPath: {0}, GroupPathDest: {1}", this.groupPath, groupPathDest));
                WinlinuxDpmApi api = new WinlinuxDpmApi(); //#312
                uint errorCode = 0u;
                string errorMessage = "";
                // errorCode and errorMessage are filled by reference only when the call reports
                // failure, and the message text is put into the localized error that is both
                // notified and thrown.
                if (!api.MoveComputerGroup(this.Manager.IpAddress.ToString(), Encoding.Decode(this.Manager.Password), this.groupPath, groupPathDest, ref errorCode, ref errorMessage)) //#312
                {
                    string message = string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_MOVE_GROUP_ERR, this.groupPath, groupPathDest, Utility.GetManagerName(this.Manager), errorMessage);
                    this.NotifyMessage(EventHistoryLevel.Error, message);
                    throw new OperationException(message);
                }

                // update manager
                try
                {
                    // This refresh runs only after the remote move succeeded. Its failure is
                    // notified but swallowed, so the operation still completes normally.
                    DpmProvider.TargetOperation.RefreshMachines(this.Manager, this.serverGroup);//#312
                }
                catch (Exception e)
                {
                    this.NotifyMessage(EventHistoryLevel.Error, e.Message);
                }

                DpmProviderLog.End(method);
            }
            catch (Exception e)
            {
                DpmProviderLog.Exception(method, e);
                // A bare throw keeps the original exception and stack trace after logging,
                // including the OperationException raised above.
                throw;
            }
        }
    }

    /// <summary>
    /// Move machine to the specified group
    /// </summary>
    internal class MoveMachine : OperationBase, IMoveMachine
    {
        /// <summary>
        /// Machine.
        /// </summary>
        private Machine machine;

        /// <summary>
        /// [Property] Machine (read only).
        /// </summary>
        public Machine Machine
        {
            get { return this.machine; }
        }

        /// <summary>
        /// MoveMachine
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <param name="machine">Machine</param>
        public MoveMachine(Manager manager, Machine machine)
            : base(manager, true)
        {
            this.machine = machine;
        }

        /// <summary>
        /// Worker
        /// </summary>
        protected override void Worker()
        {
            string method = Utility.GetClassName();

            try
            {
                DpmProviderLog.Begin(method);
                DpmProviderLog.Manager(method, this.Manager);

                string groupPath = null;
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    ServerGroupDao serverGroupDao =
                        t.GetDao<ServerGroupDao>();
                    // Reads the machine's group path from the configuration database. That path
                    // becomes the destination sent to the remote server.
                    groupPath = serverGroupDao.GetFullPath(this.machine, true);
                }//#221のため修正

                // Builds a batch of exactly one move entry holding exactly one target, which is
                // why the error branch below can index [0] on both arrays.
                List<DpmTgtSnr> tgtList = new List<DpmTgtSnr>();
                tgtList.Add(Utility.ConvertToDpmTgtSnr(this.machine));

                List<DpmComputerMoveInfo> computerMoveInfos = new List<DpmComputerMoveInfo>();

                DpmComputerMoveInfo c = new DpmComputerMoveInfo();
                c.GroupPath = groupPath;
                c.TgtList = tgtList.ToArray();
                computerMoveInfos.Add(c);

                WinlinuxDpmApi api = new WinlinuxDpmApi(); //#312
                if (!api.MoveComputer(this.Manager.IpAddress.ToString(), Encoding.Decode(this.Manager.Password), computerMoveInfos.ToArray(), true)) //#312
                {
                    // The error text comes from the target element inside the array passed to
                    // MoveComputer, so it depends on the API writing ErrMsg back into that same
                    // object.
                    string message = string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_MOVE_MACHINE_ERR,
                        this.machine.Name, groupPath, Utility.GetManagerName(this.Manager), computerMoveInfos[0].TgtList[0].ErrMsg);
                    throw new OperationException(message);
                }//#312

                // update manager
                try
                {
                    // Unlike the failed move, which throws, a failed refresh only produces an
                    // error event and the move still counts as done.
                    DpmProvider.TargetOperation.RefreshMachine(this.Manager, this.machine);//#312
                }
                catch (Exception e)
                {
                    this.NotifyMessage(EventHistoryLevel.Error, e.Message);
                }

                DpmProviderLog.End(method);
            }
            catch (Exception e)
            {
                DpmProviderLog.Exception(method, e);
                throw;
            }
        }
    }

    /// <summary>
    /// Notify machine location changed
    /// </summary>
    internal class NotifyMachineLocation : OperationBase, INotifyMachineLocation
    {
        /// <summary>
        /// { Group path, List<Machine> }
        /// </summary>
        private Dictionary<string, List<Machine>> machines;

        /// <summary>
        /// [Property] Machines (read only)
        /// </summary>
        public Dictionary<string, List<Machine>> Machines
        {
            get { return this.machines; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <param name="machines">{ "/New Group", List<Machine> }, { "", List<Machine> }</param>
        public NotifyMachineLocation(Manager manager, Dictionary<string, List<Machine>> machines)
            : base(manager, true)
        {
            // Keeps the caller's dictionary itself, not a copy. Each key is a destination group
            // path and its list holds the machines to move there.
            this.machines = machines;
        }

        #region implements OperationBase

        /// <summary>
        /// テンプレートメソッド。Worker の実処理を実現します。
        /// 派生クラスでは、このメソッドをオーバーライドして、処理を実装してください。
        /// </summary>
        /// <exception cref="OperationException">処理に失敗</exception>
        /// <exception cref="OperationCanceled">処理がキャンセル</exception>
        protected override void Worker()
        {
            string method = Utility.GetClassName();

            try
            {
                DpmProviderLog.Begin(method);
                DpmProviderLog.Manager(method, this.Manager);

                // All groups go to the server in one MoveComputer call. succeededMachines begins
                // with every machine and is trimmed down after a failed result.
                List<DpmComputerMoveInfo> computerMoveInfos = Utility.ConvertToDpmComputerMoveInfo(machines);
                List<Machine> succeededMachines = GetMachineList(machines);

                WinlinuxDpmApi api = new WinlinuxDpmApi(); //#312
                if (!api.MoveComputer(this.Manager.IpAddress.ToString(), Encoding.Decode(this.Manager.Password), computerMoveInfos.ToArray(), true)) //#312
                {
                    string message;
                    // After a false result, only targets with a nonzero ErrCode are treated as
                    // failed: each is reported and removed from the success list. Targets with
                    // ErrCode 0 stay, so a partial failure still refreshes the machines that
                    // moved.
                    foreach (var computerMoveInfo in computerMoveInfos)
                    {
                        foreach (var target in computerMoveInfo.TgtList)
                        {
                            if (target.ErrCode != 0)
                            {
                                message = string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_MOVE_MACHINE_ERR,
                                       Utility.GetMachineInfo(target),
                                       computerMoveInfo.GroupPath,
                                       Utility.GetManagerName(this.Manager),
                                       target.ErrMsg);
                                this.NotifyMessage(EventHistoryLevel.Error, message);
                                // Failed targets are matched to machines by TgtKey against the
                                // machine UUID when a key is present, and otherwise by MAC
                                // address.
                                if (!string.IsNullOrEmpty(target.TgtKey))
                                {
                                    // Both sides are uppercased so the comparison ignores case.
                                    // For example, TgtKey "abcd-…" matches a UUID string "ABCD-…".
                                    // Every machine that matches is removed.
                                    succeededMachines.RemoveAll(machine => machine.Uuid.ToString().ToUpper() == target.TgtKey.ToUpper());
                                }
                                else
                                {
                                    succeededMachines.RemoveAll(machine => Utility.GetMacAddress(machine).ToUpper() == target.MacAddress.ToUpper());
                                }
                            }
                        }
                    }
                }

                // No exception is raised for failed targets, even if all of them fail. The
                // operation ends normally after the error events, and the refresh is skipped only
                // when no machine is left.
                if (succeededMachines.Count > 0)
                {
                    try
                    {
                        // A refresh failure here is reported the same way as in the other
                        // operations and does not stop the operation.
                        DpmProvider.TargetOperation.RefreshMachines(this.Manager, succeededMachines);//#312
                    }
                    catch (Exception e)
                    {
                        this.NotifyMessage(EventHistoryLevel.Error, e.Message);
                    }

                }

                DpmProviderLog.End(method);
            }
            catch (Exception e)
            {
                DpmProviderLog.Exception(method, e);
                throw;
            }
        }

        /// <summary>
        /// Flattens every group's list into one new list in dictionary enumeration order. A machine
        /// listed under two paths appears twice, and removing failed targets above clears all
        /// copies of it.
        /// </summary>
        private List<Machine> GetMachineList(Dictionary<string, List<Machine>> machines)
        {
            List<Machine> succeededMachines = new List<Machine>();
            foreach (var group in machines)
            {
                succeededMachines.AddRange(group.Value);
            }
            return succeededMachines;
        }

        #endregion
    }
}
