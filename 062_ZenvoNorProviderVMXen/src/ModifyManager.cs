/*
 * Applies edits to a registered Xen manager and saves them to the database. WorkerImpl rejects
 * duplicates, copies changed network fields onto Manager, opens a session that is not cached to
 * read the pool master and refresh the manager's parameters, then writes through CmdbUtility.
 * Progress moves through 10, 40, 90. The session is released and logged out in a finally block
 * whose errors are swallowed.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using CookComputing.XmlRpc;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// VMマネージャの情報を変更する操作を行うクラスです。
	/// </summary>
    public class ModifyManager : XenManagerOperation, IModifyManager
    {
        /// <summary>
        /// 資格情報とセッション情報を最新の情報に更新するか判定するフラグを取得します。
        /// </summary>
        private bool updatePassword;
        public bool UpdatePassword
        {
            get { return updatePassword; }
        }


		/// <summary>
		/// <see cref="ModifyManager"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="manager">マネージャオブジェクト</param>
		/// <param name="updatePassword">資格情報とセッション情報を更新するか判定するフラグ</param>
        public ModifyManager( Manager manager, bool updatePassword )
            : base( manager, 3600000 )
        {
            // Forwarded to CmdbUtility.UpdateManager at the end of WorkerImpl.
            this.updatePassword = updatePassword;
        }

        /// <summary>
        /// 操作の処理を実装します。
        /// </summary>
       protected override void WorkerImpl()
        {
            XenOperation.Debug.Log( "start." );

            // 同一マネージャの存在チェック
            CheckNotAlreadyExists( Manager );

            // Manager情報の更新
            ProgressPercentage = 10;

            // ネットワーク情報が変更された場合は、変更前のManagerを取得
            Manager beforeManager = null;
            // Any failure while loading the stored manager or comparing it is swallowed, so
            // Manager keeps the network fields it was given.
            try
            {
                beforeManager = GetManager( Manager.Identifier );

                // ネットワーク情報の変更
                ModifyNetworkInfo( beforeManager );
            }
            catch
            {
            }

            XenSession session = null;
            try
            {
                // セッション作成
                session = SessionManager.Instance.CreateUnManagedSession( Manager, false, CancelLock );
                // Set only after session creation succeeds; if creation throws, the status stays
                // unchanged and the database is not updated.
                Manager.ConnectionStatus = ZenvoNor.ConnectionStatus.Connected;

                // ファクトリ作成
                XenApiFactory factory = XenApiFactory.GetInstance( session );

                // Master取得
                XenAPI.Host master = factory.Host.GetMaster();
                ProgressPercentage = 40;

                // Managerのパラメータ更新
                UpdateManagerParameters( master, false );
            }
            finally
            {
                if ( session != null )
                {
                    try
                    {
                        XenApiFactory.Releace( session );
                        session.logout( CancelLock );
                    }
                    catch
                    {
                    }
                }
            }

            ProgressPercentage = 90;

            // データベース情報の更新
            CmdbUtility.UpdateManager( Manager, updatePassword );

            XenOperation.Debug.Log( "end." );
        }

        /// <summary>
        /// ネットワーク情報に変更があった場合、更新する情報を付加します。
        /// </summary>
        /// <param name="oldManager">変更前のマネージャオブジェクト</param>
        private void ModifyNetworkInfo( Manager oldManager )
        {
            XenOperation.Trace.Log( "start." );

            // ネットワーク情報の判定
            System.Net.IPAddress modifiedIpAddress = null;
            // A field counts as changed only when the new value is present and differs from the
            // stored one; a null or empty new value never counts.
            if ( Manager.IpAddress != null && !Manager.IpAddress.Equals( oldManager.IpAddress ) )
            {
                modifiedIpAddress = Manager.IpAddress;
            }

            string modifiedHostName = null;
            if ( !string.IsNullOrEmpty( Manager.HostName ) && Manager.HostName != oldManager.HostName )
            {
                modifiedHostName = Manager.HostName;
            }
            Uri modifiedUrl = null;
            if ( Manager.Url != null && !Manager.Url.Equals( oldManager.Url ) )
            {
                modifiedUrl = Manager.Url;
            }
            // With no differences, Manager is left exactly as passed in.
            if ( modifiedIpAddress == null && modifiedHostName == null && modifiedUrl == null)
            {
                XenOperation.Trace.Log( "difference was not detected." );
                return;
            }

            // ネットワーク情報をセット
            Manager.IpAddress = modifiedIpAddress;
            Manager.HostName = modifiedHostName;
            Manager.Url = modifiedUrl;

            XenOperation.Trace.Log( "end." );
        }
    }
}
