/*
 * Updates a stored VMware manager record and rebuilds everything that depends on it.
 * InvalidateUnmodifiedColumns reports whether relevant columns changed. When they did, or when the
 * manager is a VMwareVCService or has a user ID or password, the live connection and the previous
 * event monitor are torn down before the record is written. The order matters: stale sessions
 * would otherwise survive the update. The record is then saved with CmdbUtility.UpdateManager,
 * monitoring is registered again for the edited model, and progress moves 10, 15, 20, 100.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// VMware 管理プログラムの情報を変更する操作を表します。
    /// </summary>
    public class ModifyManager : ManagerOperation, IModifyManager
    {
        /// <summary>
        /// Passed unchanged to CmdbUtility.UpdateManager, so the caller decides whether the
        /// password column is written.
        /// </summary>
        private bool updatePassword;

        public bool UpdatePassword { get { return updatePassword; } }

        /// <summary>
        /// <see cref="ModifyManager"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">変更対象 VMware 管理プログラム。</param>
        /// <exception cref="InvalidOperationException">
        /// プロバイダの種別が '<see cref="VMware"/>'と異なります。
        /// </exception>
        public ModifyManager(Manager manager, bool updatePassword)
            : base(manager, 3600)
        {
            this.updatePassword = updatePassword;
        }

        /// <summary>
        /// VMware 管理プログラムの情報を変更します。
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + ManagerString);

            // ユーザー ID、パスワード、または、管理者用 NIC の値が変更されている場合に限り、
            // 以前のキャッシュを削除する。
            bool modified = InvalidateUnmodifiedColumns(Manager);

            CheckNotAlreadyExists(Manager, Manager.Type);

            // 10%
            ProgressPercentage = 10;

            // 接続を削除する。実験してみたが、 DeleteVMManager() を呼んだとしても、
            // http セッションが残り続けるためか、古い接続情報が残ってしまう。
            // 従って、モデルの更新前に古い接続を削除する必要がある。
            if (Manager.Type == ManagerType.VMwareVCService || modified || !string.IsNullOrEmpty(Manager.UserId) ||
                !string.IsNullOrEmpty(Manager.Password))
            {
                Connection connectionOfModel = GetUnmanagedConnection(Manager, false);
                // Disconnect failures are ignored, so an unreachable or already closed session
                // does not stop the update.
                try
                {
                    connectionOfModel.Disconnect();
                }
                catch
                {
                }

                // 15%
                ProgressPercentage = 15;
                // Runs after the model's connection is closed and before the record is saved, so
                // both the edited and the stored connection are gone when UpdateManager runs.
                DisposeOldConnection();
            }

            // 20%
            ProgressPercentage = 20;

            // A Failed status is kept as is; any other status is saved as Succeeded.
            if (Manager.ConnectionStatus != ConnectionStatus.Failed)
            {
                Manager.ConnectionStatus = ConnectionStatus.Succeeded;
            }

            // 更新する。
            CmdbUtility.UpdateManager(Manager, updatePassword);

            //監視先DBを再構築
            EventManage.Instance.AddEventMonitor(Manager);

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + ManagerString);
        }

        /// <summary>
        /// Looks up the manager as currently stored by Identifier, which may differ from the edited
        /// Manager, removes its event monitor and releases its connection. Any exception is
        /// swallowed, so a missing record or connection leaves the modification running. WorkerImpl
        /// adds a monitor for the edited model afterwards.
        /// </summary>
        private void DisposeOldConnection()
        {
            try
            {
                Manager manager = GetManager(Manager.Identifier);
                EventManage.Instance.RemoveEventMonitor(manager);
                Connection oldConnection = GetConnection(manager);
                oldConnection.Release();
            }
            catch (Exception)
            {
            }
        }
    }
}
