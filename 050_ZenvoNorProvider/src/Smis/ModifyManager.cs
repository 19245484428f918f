/*
 * Updates a stored SMI-S manager definition after checking it: under the provider-wide operation
 * lock, the protocol, duplicate and connection checks run inside one database transaction, and
 * only if all pass is the Manager written and committed. UpdatePassword decides which Update
 * overload is used, that is, whether the password is written as well.
 */
namespace ZenvoNor.Provider.Smis
{
    using System;
    using System.Threading;

    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using ZenvoNor.WBEM;
    using ZenvoNor.WBEM.Storage;

    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using Resources = ZenvoNor.Provider.Resources;

    /// <summary>
    /// IModifyManager操作インタフェースの実装クラス。
    /// </summary>
    public class ModifyManager : SmisOperationBase, IModifyManager
    {
        /// <summary>
        /// パスワードを更新するか否かを取得します。
        /// </summary>
        public bool UpdatePassword
        {
            get;
            set;
        }
        
        /// <summary>
        /// クラス 「ManagerのModify処理」のインスタンスを生成します。 
        /// </summary>
        /// <param name="manager">SMIS で管理しているネットワークサブシステムを表すManagerクラスのインスタンス</param>
        /// <param name="updatePassword">パスワードを更新するか否か</param>
        public ModifyManager(Manager manager, bool updatePassword)
            : base(manager, false)
        {
            // The flag is kept and passed to dao.Update unchanged.
            UpdatePassword = updatePassword;
        }

        /// <summary>
        /// オペレーション処理を実装します。
        /// </summary>
        protected override void Worker()
        {
            object lockId = null;

            try
            {
                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceModifyManager, Resources.Start));

                // Same lock object as the other SMI-S operations, so a manager change never
                // overlaps them.
                lock ((lockId = SmisProvider.OpeLockObj))
                {
                    SmisProviderLog.DebugLog(
                        Name,
                        DLevel.INFO,
                        string.Format(">>>> Get the lock, and began '{0}'. [{1}]", Name, Manager.Url));

                    using (Transaction t = Cmdb.Default.GetTransaction())
                    {
                        Dao.Manager dao = t.GetDao<Dao.Manager>();

                        // The checks run in this order before any write; an exception from any of
                        // them skips Update and Commit, and the transaction is disposed
                        // uncommitted.
                        ProtocolCheck();
                        DuplicateCheck(t);
                        ConnectionCheck();
                        // The overload with the flag lets a change leave the stored password as it
                        // is when UpdatePassword is false.
                        dao.Update(Manager, UpdatePassword);

                        t.Commit();
                    }
                }

                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceModifyManager, Resources.End));
            }
            catch (ThreadAbortException)
            {
                // キャンセル（強制終了）時の後処理
                // ログだけ残す。
                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceOperationCanceled, Name));

                // A forced abort is recorded as cancelled with no exception instead of surfacing
                // as an error.
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }
    }
}
