/*
 * Builds a job that mounts a datastore, described by a storage profile, on one VM server.
 * MachineId and StorageProfile are read from ParameterList on each access, so they return what the
 * constructor stored. GetActionOrder verifies in the CMDB that the machine exists and is a VM
 * host, then creates a single mount order that may run only while the VM server is booting.
 * GetResult returns the job's ID or, for synchronous runs, rethrows the failure recorded in the
 * first frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using CMDao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;


namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// データストア割当て処理規定クラス
    /// </summary>
    class MountDatastore : JobOperation<string>
    {
        #region Constants

        /// <summary>仮想マシンサーバのID格納キー</summary>
        private const string machineIdParamKey = "machineId";

        /// <summary>ストレージプロファイル情報格納キー</summary>
        private const string storageProfileParamKey = "StorageProfile";

        #endregion

        #region Work Values

        /// <summary>仮想マシンサーバのIDを格納</summary>
        internal Guid MachineId { get { return (Guid)ParameterList[machineIdParamKey]; } }

        /// <summary>ストレージプロファイル情報を格納</summary>
        internal Model.StorageProfile StorageProfile { get { return (Model.StorageProfile)ParameterList[storageProfileParamKey]; } }

        #endregion

        /// <summary>
        /// 要求ユーザ権限を返却します。
        /// </summary>
        protected override UserAccountType Authority
        {
            // Mounting changes a server, so Operators authority is required rather than Viewer.
            get { return UserAccountType.Operators; }
        }

        /// <summary>
        /// DataStore割当てコンストラクタ
        /// </summary>
        /// <param name="vmsMachineId">仮想マシンサーバのマシンID</param>
        /// <param name="storageProfile">ストレージプロファイル情報</param>
        public MountDatastore(Guid vmsMachineId, Model.StorageProfile storageProfile)
        {
            // シリアライズ対象のパラメータ群を格納します。
            ParameterList[machineIdParamKey] = vmsMachineId;
            // No values are checked here; all checks happen in GetActionOrder against the CMDB.
            ParameterList[storageProfileParamKey] = storageProfile;
        }

        /// <summary>
        /// 実処理内容を定義します。
        /// </summary>
        /// <returns>フレーム区画またはメモリ、アクション発行順</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            //フレーム区画
            List<ActionOrder> orders = new List<ActionOrder>();

            // トランザクション開始
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                // 該当VMサーバの状態取得
                CMDao.Machine daoMachine = tx.GetDao<CMDao.Machine>();
                // A missing machine and a machine without the VMHost flag raise different
                // ArgumentException messages.
                Model.Machine vms = daoMachine.Read(MachineId);
                if (null == vms)
                {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageVMServerNotFound));
                }

                // 操作対象がVMサーバであることを確認する
                if ((vms.Type
                     & MachineType.VMHost)
                    != MachineType.VMHost)
                {
                    // Type is tested as a flag set: a machine with VMHost plus other flags passes,
                    // while one lacking VMHost is refused with its name.
                    throw new ArgumentException(
                        string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, vms.Name));
                }

                // The single order runs first, at execution order 0.
                int executionOrder = 0;

                // MountDatastoreOrder receives Guid.Empty, the machine record and the profile. Its
                // description is then extended with "(server - profile)", for example "(vms01 -
                // gold)", and its condition is set to the VmServerBooting name as a string.
                ActionOrder order =
                    ActionOrder.MountDatastoreOrder(
                        Guid.Empty,
                        executionOrder,
                        vms,
                        StorageProfile);

                // ログパラメータ付与（VMサーバ名と、ストレージプロファイル名）
                order.Description += string.Format("({0} - {1})", vms.Name, StorageProfile.Name);
                // 実行条件：VMサーバ起動中
                order.Condition = PolicyActionCondition.VmServerBooting.ToString();
                orders.Add(order);
            }
            return orders.ToArray();
        }

        /// <summary>
        /// 操作の結果を返却します。
        /// </summary>
        /// <param name="job">処理したジョブ</param>
        /// <returns>必要に応じ処理結果を埋め込んだジョブのジョブID</returns>
        protected override string GetResult(Job job)
        {
            // IsSync is not overridden in this class, so whether failures are rethrown depends on
            // the inherited setting.
            if (this.IsSync)
            {
                if (job.GetActionFrame().Length > 0)
                {
                    // Only the first frame's exception is examined; when there is none, or the run
                    // is not synchronous, the job ID is returned.
                    Exception exception = job.GetActionFrame()[0].HappenedException;
                    if (exception != null)
                    {
                        // 処理が異常終了した場合は、例外を発行する
                        throw exception; //同期処理
                    }
                }
            }
            // 正常終了ジョブのIDを返却する
            return job.JobId;
        }
    }
}
