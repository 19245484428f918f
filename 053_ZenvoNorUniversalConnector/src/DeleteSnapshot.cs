/*
 * Builds snapshot-deletion job orders for one virtual machine, either for named snapshots or as a
 * single order that names no snapshot. GetActionOrder checks in a transaction that the machine
 * exists and is a VM. It then either emits one order with a null snapshot or matches the requested
 * names against the machine's current snapshots. GetResult returns the job id, or rethrows the
 * first frame's error in sync mode. The base class checks role permission against the single
 * machine id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.UniversalConnector
{
    internal class DeleteSnapshot : JobOperation<string>
    {
        protected override UserAccountType Authority
        {
            get{ return UserAccountType.System;}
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

        //ParameterList用
        private const string machineIdParamKey = "machineId";
        /// <summary>
        /// This field holds the requested snapshot names, and null selects the single-order path.
        /// </summary>
        private List<string> snapshotNamesParamKey ;

        private Guid machineId = Guid.Empty;

        public DeleteSnapshot(Guid machineId, List<string> snapshotNameList )
        {
            // The machine id is kept both in ParameterList, which GetActionOrder reads, and in the
            // field behind TargetResourceIdList, so both hold the same value.
            this.ParameterList[machineIdParamKey] = this.machineId = machineId;
            this.snapshotNamesParamKey = snapshotNameList;
        }

        protected override ActionOrder[] GetActionOrder()
        {
            Guid paramMachineId = (Guid)this.ParameterList[machineIdParamKey];
            List<ActionOrder> result = new List<ActionOrder>();
            Machine info = null;
            int index = 0; //ActionOrderのID

            //対象のマシンが存在するかチェック
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                // The machine lookup and the VM check happen before the reservation, and either
                // failure throws before any order is built.
                info = machineDao.Read(paramMachineId);

                if (info == null)
                {   // 対象マシンが存在しない場合
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                }

                if ((info.Type & MachineType.VirtualMachine) != MachineType.VirtualMachine)
                {   //VMコンテナじゃない場合は、エラーにする
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotVM));
                }
            }

            using (new ReserveResource(info))
            { } // マシンを予約中ロックする

            // With no names, the machine's snapshot list is not read. One order is built with a
            // null snapshot and the flag set to true, and logParameter is not set on this path.
            if (snapshotNamesParamKey == null)
            {
                //パフォーマンス向上のため、この場合スナップショットの存否チェックを実施しません。

                ActionOrder order = ActionOrder.DeleteSnapshotOrder(Guid.Empty, index, info, null, true);
                order.Condition = PolicyActionCondition.DoNotCare.ToString();
                Logger.DebugLogging(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DeleteSnapshotOrder: Machine is {0}", info.Name));
                result.Add(order);
            }
            else
            {

                //スナップショットが存在するかチェック
                IEnumerable<Snapshot> snapShotList = SnapshotUtility.GetSnapshotList(info);

                foreach (Snapshot target in snapShotList )
                {
                    //CollectionがSnapshotのName
                    if (snapshotNamesParamKey.Contains(target.Name , StringComparer.CurrentCultureIgnoreCase) == true )
                    {
                        ActionOrder order = ActionOrder.DeleteSnapshotOrder(Guid.Empty, index, info, target, false );
                        order.Condition = PolicyActionCondition.DoNotCare.ToString();
                        order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", target.Name);
                        result.Add(order);
                        index++;
                    }
                }

                // The request fails only when no requested name matches, and the error lists all
                // requested names.
                if (result.Count == 0)
                {   // NameTagで指定されたスナップショットが1件も見つからなかった場合
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, string.Join(", ", snapshotNamesParamKey.ToArray() )));
                }

                //ログ用メッセージを設定する
                this.logParameter = string.Format(CultureInfo.CurrentCulture, "Machine : {0}", info.Name);

            }
            return result.ToArray();
        }

        protected override string GetResult(Job job)
        {
            if (this.IsSync == true && job.GetActionFrame().Length > 0)
            {
                Exception happendException = job.GetActionFrame()[0].HappenedException;
                if (happendException != null)
                {
                    throw happendException;
                }
            }
            return job.JobId;
        }
    }
}
