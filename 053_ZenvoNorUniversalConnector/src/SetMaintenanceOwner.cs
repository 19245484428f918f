/*
 * Turns a list of machine IDs into a job that changes each machine's maintenance state, using the
 * owners and disk-move option from the spec. The constructor records the IDs under the machineIds
 * parameter key, and the same list becomes the Machine targets whose role permission is checked.
 * GetActionOrder looks each machine up in the configuration database and builds one order per
 * machine found. GetResult returns the job ID, or in synchronous mode rethrows the first action's
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Core;
using ZenvoNor.Model;
using Model = ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// SetMaintenanceOwner API実装クラス
    /// </summary>
    internal class SetMaintenanceOwner : JobOperation<string>
    {
        private const string MachineIdsKey = "machineIds";
        private readonly SetMaintenanceOwnerSpec spec;

        internal SetMaintenanceOwner(SetMaintenanceOwnerSpec spec)
        {
            this.spec = spec;
            this.ParameterList[MachineIdsKey] = this.spec.MachineIds;
        }

        protected sealed override UserAccountType Authority
        {
            get { return UserAccountType.OpeUserAuth; }
        }

        protected sealed override bool CheckRolePermission
        {
            get { return true; }
        }

        protected sealed override List<Guid> TargetResourceIdList
        {
            get { return this.spec.MachineIds.ToList(); }
        }

        protected sealed override ElementType TargetResourceType
        {
            get { return ElementType.Machine; }
        }

        protected sealed override ActionOrder[] GetActionOrder()
        {
            // Each owner key and its Set value become one MaintenanceOwnerSpec, and the same array
            // is passed to every machine's order.
            var ownerList = this.spec.Owner.Select(o => new Model.MaintenanceOwnerSpec() { Owner = o.Key, Set = o.Value }).ToArray();                // 指定された管理OSによる保守状態制御の設定
            List<ActionOrder> actionOrderList = new List<ActionOrder>();
            using (var tran = Cmdb.Default.GetTransaction())
            {
                // 対象となる装置の管理OSによる保守状態を制御する
                ConfigurationManagement.Dao.Machine eleDao = tran.GetDao<ConfigurationManagement.Dao.Machine>();
                foreach (Guid id in this.spec.MachineIds)
                {
                    Model.Machine target = eleDao.Read(id);
                    if (target == null)
                    {
                        // An ID with no stored machine gets no order, so the result can be shorter
                        // than MachineIds or even empty.
                        continue;
                    }
                    // Using actionOrderList.Count as the index keeps order numbers contiguous when
                    // IDs are skipped: IDs A, missing B and C give indexes 0 and 1.
                    ActionOrder ord = ActionOrder.SetMaintenanceStatusOrder(Guid.Empty, actionOrderList.Count, target, this.spec.Mode, ownerList, this.spec.DiskMoveOption);
                    actionOrderList.Add(ord);
                }
            }

            return actionOrderList.ToArray();
        }

        protected sealed override string GetResult(Job job)
        {
            // Only the first action frame is inspected, and an empty frame list skips the check,
            // so errors in later frames still return the job ID.
            if (this.IsSync && 0 < job.GetActionFrame().Length)
            {
                Exception ex = job.GetActionFrame()[0].HappenedException;
                if (ex != null)
                {
                    throw ex;
                }
            }

            Logger.DebugLogging(DLevel.API_INT, "JobId : " + job.JobId);
            return job.JobId;
        }
    }
}
