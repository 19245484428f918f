/*
 * Builds a job that reverts a virtual machine to a named snapshot. The constructor records the
 * machine ID (also kept in a field that serves as the permission target), the snapshot name, an
 * options dictionary and an API name. ValidateParameter derives sync mode from the options.
 * GetActionOrder confirms that the machine exists and is virtual, looks up the snapshot through
 * SnapshotUtility, and returns one revert action whose description carries the snapshot name.
 * GetResult returns the job ID, or in sync mode rethrows the first action frame's exception.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// スナップショットへ復元処理の根本をなすクラス
    /// </summary>
    internal class RevertToSnapshot : JobOperation<string>
    {
        /// <summary>
        /// ユーザーの権限
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Operators; } }

        /// <summary>
        /// API名称を取得する
        /// </summary>
        protected override string Name
        {
            // Returns the name captured in the constructor by Utility.GetMethodName(2). Before the
            // constructor runs, the field is an empty string.
            get
            {
                return apiName;
            }
        }

        /// <summary>
        /// ロール権限をチェックするかどうか
        /// </summary>
        protected override bool CheckRolePermission { get { return true; } }

        /// <summary>
        /// 対象リソースIDリスト
        /// </summary>
        protected override System.Collections.Generic.List<System.Guid> TargetResourceIdList { get { return new System.Collections.Generic.List<System.Guid>() { machineId }; } }

        /// <summary>
        /// 対象リソースの種類
        /// </summary>
        protected override ElementType TargetResourceType { get { return ElementType.Machine; } }

        /// <summary>
        /// スナップショットへ制御情報へ使用する項目名称
        /// </summary>
        private const string machineIdParamKey = "machineId";

        /// <summary>
        /// スナップショットへ制御情報へ使用する項目名称
        /// </summary>
        private const string snapshotNameParamKey = "snapshotName";

        /// <summary>
        /// マシンID
        /// </summary>
        private System.Guid machineId = System.Guid.Empty;

        /// <summary>
        /// API名称
        /// </summary>
        private string apiName = "";

        /// <summary>
        /// 情報のリスト
        /// </summary>
        private System.Collections.Generic.Dictionary<string, int> information;

        /// <summary>
        /// 制御情報へスナップショット情報を格納する
        /// </summary>
        /// <param name="machineId">マシンID</param>
        /// <param name="snapshotName">スナップショット名</param>
        /// <param name="info">情報のリスト</param>
        public RevertToSnapshot(System.Guid machineId, string snapshotName, System.Collections.Generic.Dictionary<string, int> info)
        {
            // The machine ID is kept in a field as well, because TargetResourceIdList reads the
            // field and not ParameterList.
            ParameterList[machineIdParamKey] = this.machineId = machineId;
            ParameterList[snapshotNameParamKey] = snapshotName;
            information = info;
            apiName = Utility.GetMethodName(2);
        }

        /// <summary>
        /// 格納の情報のチェックを行う
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();
            // A null options dictionary is replaced by an empty one, which gives the default of
            // synchronous. For example, {"Sync": 0} or a negative value means asynchronous,
            // {"Sync": 1} means synchronous, and no Sync entry means synchronous.
            if (information == null)
            { 
                information = new System.Collections.Generic.Dictionary<string, int>(); 
            }
            if (information.ContainsKey("Sync"))
            {
                IsSync = information["Sync"] > 0;
            }
            else
            {
                IsSync = true;
            }
        }

        /// <summary>
        /// ActionOrderを生成します。
        /// </summary>
        /// <returns>生成したActionOrder</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // The ID is read from ParameterList rather than from the field; both hold the value
            // set in the constructor.
            Guid machineId = (Guid)ParameterList[machineIdParamKey];
            string targetSnapshotName = (string)ParameterList[snapshotNameParamKey];
            List<ActionOrder> orderList = new List<ActionOrder>();

            int implementOrder = 0;

            Machine machine = null;

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var machineDao = transaction.GetDao<Dao.Machine>();
                machine = machineDao.Read(machineId);

                // A missing machine and a non-virtual machine each raise an ArgumentException. The
                // transaction is only read from.
                if (machine == null)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                }
                if ((machine.Type & MachineType.Virtual) != MachineType.Virtual)
                {
                    // VMではない場合
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotVM));
                }
            }

            {
                using (new DataAccess.ReserveResource(machine))
                {
                }

                // Snapshot listing runs outside the transaction. An empty name and a name that
                // matches no snapshot (compared case-insensitively) both end in the not-found
                // ArgumentException below.
                IEnumerable<Snapshot> snapshotList = SnapshotUtility.GetSnapshotList(machine);
                Snapshot snapshot = SnapshotUtility.GetSnapshotBySnapshotName(snapshotList, targetSnapshotName);

                if (snapshot == null)
                    { throw new System.ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, targetSnapshotName)); }

                // For example, a snapshot named daily gets " (daily)" appended to the order's
                // description.
                var actiOrder = ActionOrder.RevertSnapshotOrder(System.Guid.Empty, implementOrder, machine, snapshot);
                actiOrder.Description += string.Format(System.Globalization.CultureInfo.CurrentCulture, " ({0})", snapshot.Name);
                orderList.Add(actiOrder);
                // logParameter is set only on success and names the machine, for example "Machine
                // : web01".
                logParameter = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Machine : {0}", machine.Name);
                return orderList.ToArray();
            }
        }

        /// <summary>
        /// 結果取得を行う
        /// </summary>
        /// <param name="job">JOBの管理情報</param>
        /// <returns>読み取った結果</returns>
        protected override string GetResult(Job job)
        {
            // In synchronous mode, a failure recorded on the first action frame is rethrown
            // instead of returning the job ID.
            if (IsSync && job.GetActionFrame().Length > 0)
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
