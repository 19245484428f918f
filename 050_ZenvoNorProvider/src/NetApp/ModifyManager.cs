/*
 * Writes a modified storage management server record to the configuration database as one
 * operation run through the base class's Worker hook. Worker opens a transaction from the default
 * CMDB, updates the Manager row with the UpdatePassword flag, commits, and brackets that step with
 * start and end debug logs.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    ///  ストレージ管理サーバ変更クラス。
    /// </summary>
    internal class ModifyManager : NetAppOperationBase, IModifyManager
    {
		/// <summary>
		///  認証パスワード更新フラグ
		/// </summary>
		/// <remarks>
		/// <para>このプロバイダはパスワード保持していないため、常に <c>false</c> を返す。</para>
		/// </remarks>
		public bool UpdatePassword { get { return false; } }

        /// <summary>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">登録要求を受けたストレージ管理サーバを示すオブジェクト。</param>
        public ModifyManager(Manager manager)
            : base(manager, false)
        {
        }

        /// <summary>
        ///  ストレージ管理サーバ変更処理として、プロバイダ情報を DB への反映を行います。
        /// </summary>
        protected override void Worker()
        {
            try
            {
                NetAppProviderLog.DebugLog(Name, DLevel.DEFAULT, String.Format(Resources.TraceModifyManager, Resources.Start));

                //変更したマネージャの情報をDBに登録する
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // UpdatePassword is always false in this class, so false is the only value
                    // ever passed here as the password flag.
                    transaction.GetDao<Dao.Manager>().Update(Manager, UpdatePassword);
                    transaction.Commit();
                }

                NetAppProviderLog.DebugLog(Name, DLevel.DEFAULT, String.Format(Resources.TraceModifyManager, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                NetAppProviderLog.DebugLog(Name, DLevel.DEFAULT, String.Format(Resources.TraceOperationCanceled, Name));
                // A thread abort is logged as a cancellation and then reported via
                // OperationCompleted with true and a null second argument, instead of going
                // through ParseException.
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }
    }
}
