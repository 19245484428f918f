/*
 * Registers a new Xen resource manager. It confirms the manager is not yet registered, gets a
 * session, checks the master server and reads the host into the manager's parameters. It then
 * marks the manager managed and connected and creates its record through CmdbUtility. The timeout
 * is fixed at 3600 * 1000 ms, one hour.
 */
using v65 = ZenvoNor.Model;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// リソース管理情報追加
    /// </summary>
    public class AddManager : XenManagerOperation, IAddManager
    {
        /// <summary>
        /// リソース管理情報を指定して初期化します。
        /// </summary>
        /// <param name="manager">リソース管理情報</param>
        public AddManager(v65.Manager manager)
            : base(manager, 3600 * 1000)
        {
            // 処理なし
        }

        /// <summary>
        /// Worker Threadで作動する処理
        /// </summary>
        protected override void WorkerImpl()
        {
            XenOperation.Debug.Log("start.");

            //リソース管理情報の存在チェック
            this.CheckNotAlreadyExists(this.Manager);

            this.ProgressPercentage = 20;

            //セッションを再取得する
            SessionManager sessionManager = SessionManager.Instance;
            // Releasing first means the GetSession call below returns a newly obtained session
            // rather than one already held for this manager.
            sessionManager.ReleaseSession(this.Manager, null);
            Session session = sessionManager.GetSession(this.Manager, false, this.CancelLock);

            //Masterサーバを確認する
            CheckMasterServer(session);

            //Hostの情報を取得する
            Host hostApi = GetHost(this.Manager, session);

            this.ProgressPercentage = 50;

            //リソース管理情報を更新
            this.UpdateManagerParameters(hostApi, true);

            //リソース管理情報の監視状態と稼働状態の更新
            this.Manager.ManagedStatus = ZenvoNor.ManagedStatus.Managed;
            this.Manager.ConnectionStatus = ZenvoNor.ConnectionStatus.Normal;

            // The structure is built only after both status fields are set, so the record
            // CreateVMManager writes carries Managed and Normal.
            VMManagerStructure structure = new VMManagerStructure(this.Manager);

            this.ProgressPercentage = 70;

            CmdbUtility.CreateVMManager(structure, this.NotifyMessage);

            XenOperation.Debug.Log("end.");
        }
    }
}
