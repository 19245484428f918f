/*
 * Renames a virtual machine's snapshot and changes its description by running a synchronous job.
 * The constructor keeps the machine id and old name in ParameterList and the new snapshot in a
 * field. ValidateParameter rejects a null snapshot. GetActionOrder checks that the machine exists
 * and is a virtual machine, finds the snapshot by its old name and builds one modify-snapshot
 * order. GetResult rethrows the first action frame's exception, if any, and otherwise returns the
 * job id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using Machine = ZenvoNor.Model.Machine;


namespace ZenvoNor.UniversalConnector
{
    internal class UpdateSnapshot : JobOperation<string>
    {
        private const string machineIdParamKey = "machineId";
        private const string oldSnapshotNameParamKey = "oldSnapshotName";
        /// <summary>
        /// Only Name and Description are taken from this object; the path comes from the existing
        /// snapshot.
        /// </summary>
        private readonly Snapshot snapshot;

        protected override bool IsSync
        {
            get { return true; }
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get { return new List<Guid>() { machineId }; }
        }

        protected override ElementType TargetResourceType
        {
            get { return ElementType.Machine; }
        }

        /// <summary>
        /// Set in the constructor and read by TargetResourceIdList.
        /// </summary>
        private Guid machineId = Guid.Empty;

        /// <summary>
        /// スナップショットの更新（SSCから直接更新する場合）
        /// </summary>
        /// <param name="machineId">con_admin_id(SSCから連携された場合）</param>
        /// <param name="oldSnapshotName"></param>
        /// <param name="newSnapshot"></param>
        public UpdateSnapshot(Guid machineId, string oldSnapshotName, Snapshot newSnapshot)
        {
            ParameterList[UpdateSnapshot.machineIdParamKey] = this.machineId = machineId;
            ParameterList[UpdateSnapshot.oldSnapshotNameParamKey] = oldSnapshotName;
            this.snapshot = newSnapshot;
        }

        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            if (snapshot == null)
            {
                // A null snapshot is reported as an invalid SnapshotName argument before any
                // machine lookup.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                          Resource.ArgumentExceptionMessage, "SnapshotName"));
            }

            // スナップショット全体から絞り込む時に使用する文字列
            SnapshotUtility.IsSnapshotString(snapshot.Name);
            return;
        }

        protected override ActionOrder[] GetActionOrder()
        {
            Guid id = (Guid)ParameterList[UpdateSnapshot.machineIdParamKey];
            string oldSnapshotName = (string)ParameterList[UpdateSnapshot.oldSnapshotNameParamKey];
            List<ActionOrder> orders = new List<ActionOrder>();
            int level = 0;
            Machine machine = null;


            // machine取得
            using (ZenvoNor.ConfigurationManagement.Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                machine = machineDao.Read(id);
                if (machine == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                }
                // The VirtualMachine bit must be set in the type flags; any other combined bits
                // are allowed.
                if ((machine.Type & MachineType.VirtualMachine) != MachineType.VirtualMachine)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotVM));
                }

                Logger.DebugLogging(DLevel.Trace, "Machine Name : " + machine.Name);
            }

            using (new ReserveResource(machine))
            {
            }

            // スナップショットの取得
            IEnumerable<Snapshot> snapshotRange = SnapshotUtility.GetSnapshotList(machine);
            // The snapshot is looked up by the old name among the snapshots that SnapshotUtility
            // lists for the machine.
            Snapshot targetSnapshot = SnapshotUtility.GetSnapshotBySnapshotName(snapshotRange, oldSnapshotName);
            Snapshot newSnapshot;

            // スナップショットが存在しない場合はエラー
            if (targetSnapshot == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                          Resource.ArgumentExceptionMessageSpecifyNotFound,
                                                          oldSnapshotName));
            }

            newSnapshot = new Snapshot();
            newSnapshot.Name = snapshot.Name;
            // Keeping the existing path makes the order change name and description only, not
            // which snapshot it targets.
            newSnapshot.Path = targetSnapshot.Path;
            newSnapshot.Description = snapshot.Description;

            // 仮想マシンの更新
            ActionOrder actionOrder = ActionOrder.ModifySnapshotOrder(Guid.Empty, level, machine, targetSnapshot,
                                                                      newSnapshot);

            // The old name is appended, so the description shows which snapshot was renamed.
            actionOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", targetSnapshot.Name);

            Logger.DebugLogging(DLevel.Trace,
                                string.Format(CultureInfo.CurrentCulture,
                                              "ActionOrder.ModifySnapshot: {0}",
                                              targetSnapshot.Name));
            orders.Add(actionOrder);

            // Sets the logParameter field to the machine name.
            logParameter =
                string.Format(CultureInfo.CurrentCulture, "Machine : {0}", machine.Name);

            return orders.ToArray();
        }

        protected override string GetResult(Job job)
        {
            // Only the first action frame is checked, which matches the single order built in
            // GetActionOrder.
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                Exception ex = job.GetActionFrame()[0].HappenedException;
                if (ex != null)
                {
                    throw ex;
                }
            }
            return job.JobId;
        }
    }
}
