/*
 * Looks up one snapshot of a virtual machine by name. The constructor puts the machine ID and
 * snapshot name into ParameterList. InvokeImpl reads them back and confirms in a CMDB transaction
 * that the machine exists and carries the Virtual type flag. After the transaction closes, it asks
 * SnapshotUtility for the machine's snapshot list and picks the entry whose name matches.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Snapshotの取得の処理の根幹をなすクラス
    /// </summary>
    internal class QuerySnapshot : OperationContract<Snapshot>
    {
        /// <summary>
        /// ユーザーの権限
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Restricted; } }

        /// <summary>
        /// 格納するキーの名称
        /// </summary>
        private const string machineInfo = "MachineId";

        /// <summary>
        /// 格納するキーの名称
        /// </summary>
        private const string snapshotInfo = "SnapshotName";

        /// <summary>
        /// Snapshot の取得
        /// </summary>
        /// <param name="machineId">機器 ID</param>
        /// <param name="snapshotName">スナップショット名</param>
        public QuerySnapshot(Guid machineId, string snapshotName)
        {
            ParameterList[machineInfo] = machineId;
            ParameterList[snapshotInfo] = snapshotName;
        }

        /// <summary> 
        /// 操作の根本
        /// </summary>
        /// <returns>処理結果</returns>
        protected override Snapshot InvokeImpl()
        {
            Guid machineId = (Guid)ParameterList[machineInfo];
            string targetSnapshotName = (string)ParameterList[snapshotInfo];

            Machine machine = null;

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var machineDao = transaction.GetDao<Dao.Machine>();
                var targetMachine = machineDao.Read(machineId);

                // An unknown machine ID and a non-virtual machine each raise an ArgumentException
                // before any provider call is made.
                if (targetMachine == null)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                }
                // Type is a flag set, so a machine counts as virtual whenever the Virtual bit is
                // present, whatever other bits are also set.
                if ((targetMachine.Type & MachineType.Virtual) != MachineType.Virtual)
                {
                    // VMではない場合
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotVM));
                }

                machine = targetMachine;
            }

            {
                // This runs outside the transaction. Provider failures from GetSnapshotList
                // propagate to the caller, while an empty name or an unmatched name makes the
                // result null rather than an error.
                IEnumerable<Snapshot> snapshotList = SnapshotUtility.GetSnapshotList(machine);
                Snapshot snapshot = SnapshotUtility.GetSnapshotBySnapshotName(snapshotList, targetSnapshotName);
                return snapshot;
            }
        }
    }
}
