/*
 * Lists the snapshots of one virtual machine by looking it up in the CMDB and then running a
 * snapshot operation against it synchronously. The transaction covers only the lookup: the machine
 * found is carried out in targetMachine, and the operation is built and run after the transaction
 * is disposed. Each path that cannot produce snapshots logs at INFO and returns an empty list
 * instead of throwing. These paths are an unknown machine, a machine without the Virtual flag, no
 * operation, an operation exception and a null snapshot list.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 機器に関するスナップショットのリストを返す
    /// </summary>
    class EnumerateSnapshotByMachineId : OperationContract<IEnumerable<Snapshot>>
    {
        protected override UserAccountType Authority { get { return UserAccountType.LimitedReadWrite; } }

        private const String machineInfo = "machineId";

        #region constructor

        public EnumerateSnapshotByMachineId(Guid machineId)
        {
            ParameterList[machineInfo] = machineId;
        }

        #endregion

        /// <summary>機器に関するスナップショットのリストを返す</summary>
        ///<remarks>
        ///  <para>
        ///  機器不明、物理管理対象機器の場合、空の配列を返却する
        ///  </para>
        ///</remarks>
        protected override IEnumerable<Snapshot> InvokeImpl()
        {
            Guid paramMachineId = (Guid)ParameterList[machineInfo];
            // Returned on each early exit and when the operation yields null, so this method never
            // returns null.
            List<Snapshot> snapshotList = new List<Snapshot>();
            Machine targetMachine = null;

            //バリデートはしなくていい
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();

                Machine machine = machineDao.Read(paramMachineId);
                if (machine == null)
                {
                    Logger.DebugLogging( DLevel.INFO, "Machine is null");
                    return snapshotList;
                }

                // 外部管理(holon)機器以外はもっていないはず
                if ((machine.Type & MachineType.Virtual) != MachineType.Virtual)
                {
                    // Reached when the Virtual bit is not set in the machine's type flags; other
                    // bits do not matter.
                    Logger.DebugLogging(DLevel.INFO, "Machine is not virtualmachine : " + machine.Name);
                    return snapshotList;
                }

                targetMachine = machine;
            }

            IGetSnapshots operation = OperationFactory.GetSnapshots(targetMachine);
            if (operation == null)
            {
               Logger.DebugLogging(DLevel.INFO, "operation = null");
               return snapshotList;
            }
            //同期処理として実行
            operation.Invoke();
            //例外が発生していればここで返却
            if (operation.Exception != null)
            {
                // Only a fixed marker is logged, not the exception's message, and no snapshot list
                // is read from the failed operation.
                Logger.DebugLogging(DLevel.INFO, "operation.Exception");
                return snapshotList;
            }

            IEnumerable<Snapshot>  list = operation.Snapshots;
            return (list == null) ? snapshotList : list;
        }
    }
}
