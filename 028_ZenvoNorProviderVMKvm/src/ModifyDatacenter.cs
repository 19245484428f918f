/*
 * Validates a datacenter's new name and writes the datacenter to the CMDB under the CMDB lock,
 * rejecting a missing, empty or duplicate name before any update.
 */
using System;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// Datacenterを更新するオペレーション
    /// </summary>
    public class ModifyDatacenter : KvmManagerOperation, IModifyDatacenter
    {
        // 変更後のデータセンタ
        private PhysicalGroup datacenter;

        public PhysicalGroup Datacenter
        {
            get { return datacenter; }
        }

        public ModifyDatacenter(Manager manager, PhysicalGroup datacenter)
            : base(manager)
        {
            this.datacenter = datacenter;
        }

        /// <summary>
        /// 処理を実行する
        /// </summary>
        protected override void WorkerImpl()
        {
            // The duplicate-name check and the update share this lock, so another operation taking
            // it cannot add the same name between them.
            lock (KvmMutex.Cmdb)
            {
                //データセンタの情報を更新する
                PreCheck();
                CheckDuplicateDataceterName(datacenter);
                // Set only after validation passes, so an exception from the checks leaves
                // progress at its earlier value.
                ProgressPercentage = 30;

                CmdbUtility.UpdatePhysicalGroup(Datacenter);
            }
        }

        // パラメータが不正な場合
        private void PreCheck()
        {
            // 物理ドメインが指定されていない場合
            if (datacenter.Name == null)
            {
                // Null and empty are tested separately so each gets its own message; a name made
                // only of whitespace passes both tests.
                throw new OperationException(
                    String.Format(Resources.MSG_PARAMETER_NULL, "Datacenter"));
            }

            // 物理ドメインが空文字の場合
            if (datacenter.Name == String.Empty)
            {
                throw new OperationException(
                    String.Format(Resources.MSG_PARAMETER_EMPTY, "Datacenter"));
            }
        }
    }
}
