/*
 * Removes a Xen manager: it first releases the manager's session through SessionManager, then
 * deletes the manager's records through CmdbUtility with NotifyMessage as the message callback,
 * reporting 40 and 100 percent progress.
 */
using CookComputing.XmlRpc;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// VMマネージャを削除する操作を行うクラスです。
	/// </summary>
    public class RemoveManager : XenManagerOperation, IRemoveManager
    {
		/// <summary>
		/// <see cref="RemoveManager"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="manager">マネージャオブジェクト</param>
        public RemoveManager( Manager manager )
            : base( manager, 3600000 )
        {
        }

        /// <summary>
        /// 操作の処理を実装します。
        /// </summary>
        protected override void WorkerImpl()
        {
            XenOperation.Debug.Log( "start." );

            // セッションを削除
            SessionManager.Instance.ReleaseSession( Manager );
            ProgressPercentage = 40;

            // 情報をDBから削除します。
            CmdbUtility.DeleteVMManager( Manager, new NotifyMessageDelegate( NotifyMessage ) );
            ProgressPercentage = 100;
            XenOperation.Debug.Log( "end." );
        }
    }
}
