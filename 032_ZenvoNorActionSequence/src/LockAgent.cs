/*
 * Holds the per-part state for taking AS-Locks and database reservations. Targets are registered
 * by GUID or by parameter key, then locked and released by the methods in the other partial
 * declarations of this class. Each instance owns a list of child LockAgent objects, one per
 * resource, and each child's isLock and isReserve flags record what it has taken. The static
 * OnReserve table counts database reservations per resource GUID and per job, and every instance
 * shares it. SetLockInfomation must run before locking so that the job and stage can be copied
 * onto each child.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ActionSequence
{
    /// <summary>
    /// AS,AS工程内で使用するクラス
    /// </summary>
    public partial class LockAgent
    {
        /// <summary>
        /// WSMANの予約名
        /// </summary>
        private const string ASWM = "ASWM";

        // lockResourceIdにつけるKeyとしたアクション
        private ASLockManager.LockAction lockActionMode;

        // データベースの予約を行うか
        private bool requestDataBase;

        // ロック対象
        private Guid lockResourceId;

        /// <summary>
        /// ログ出力用のパーツ情報
        /// </summary>
        private string partsName = "----";

        // ロックしているか
        private bool isLock;

        // 予約しているか
        private bool isReserve;

        // ロック対象の名前
        private string lockResourceName;

        // Jobの情報
        private string jobId;
        /// <summary>
        /// jobId and stageNumber are copied onto each child before locking or unlocking, so
        /// ASLockManager receives the owning job's values rather than the child's own empty ones.
        /// </summary>
        private int stageNumber;

        /// <summary>
        /// データベースの予約状態を蓄えるテーブル
        /// 何回でもロックできるがAS-Lockはアプリケーションスレッドで一つしかないが、
        /// DB予約はアプリケーションスレッドで複数になることがある。
        /// </summary>
        private static Dictionary<Guid, Dictionary<string, int>> OnReserve = new Dictionary<Guid, Dictionary<string, int>>();

        /// <summary>
        /// リトライ時はLogに記録を残さないためのフラグ
        /// </summary>
        private bool notLogWriteOnRetry;

        // 後述のASLockRequestへのInfoのListとして
        private List<ASLockRequest> lockRequest = new List<ASLockRequest>();

        // LockTargetのリスト
        private List<LockAgent> lockTargetList = new List<LockAgent>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LockAgent()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LockAgent(string name)
        {
            // The name prefixes every line written through LockAgentLogger; agents built with the
            // other constructors keep the default "----".
            this.partsName = name;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="action">ロックの予約条件</param>
        /// <param name="resourceId">ロック対象</param>
        /// <param name="requestDatabaseLock">TRUEの場合データベースの予約を行う。FALSEの場合データベースの予約は行わない</param>
        internal LockAgent(ASLockManager.LockAction action, Guid resourceId, bool requestDatabaseLock)
        {
            // This constructor builds child targets: one resource GUID, the lock mode, and whether
            // a database reservation is also wanted. The lock state starts false and is changed
            // only by the lock and reserve steps.
            this.lockActionMode = action;
            this.lockResourceId = resourceId;
            this.requestDataBase = requestDatabaseLock;
            this.lockResourceName = string.Empty;
        }

        /// <summary>
        /// パーツ用のログ関数
        /// </summary>
        /// <param name="jobId">jobId</param>
        /// <param name="level">ログレベル</param>
        /// <param name="messgage">ログメッセージ</param>
        /// <param name="args">引数</param>
        private void LockAgentLogger(string jobId, DLevel level, string messgage, params object[] args)
        {
            // This flag is set after a failed LockResource(Dictionary) call and cleared after a
            // successful one, so repeated attempts write no log lines in between.
            if (notLogWriteOnRetry)
            {
                return;
            }

            // The message is formatted with args first and then prefixed, e.g. partsName "Copy"
            // with "Guid:{0}" and a GUID gives "Copy - Guid:<guid>".
            string messageWithName = string.Format("{0} - {1}", partsName, string.Format(messgage, args));

            PartsLog.Logger(jobId, level, messageWithName);
        }

        #region LockAgent Method
        /// <summary>
        /// 実行するパーツの情報をプロパティにセット
        /// </summary>
        /// <param name="id">JOB ID</param>
        /// <param name="stage">STAGE NUMBER</param>
        public void SetLockInfomation(string id, int stage)
        {
            this.jobId = id;
            this.stageNumber = stage;
        }

        /// <summary>
        /// ロック対象と条件をセットする
        /// </summary>
        /// <param name="lockId">ロック対象</param>
        /// <param name="lockActionType">ロック条件</param>
        /// <param name="reserveMode">DB予約実行か否か</param>
        public void AddLockTargetId(Guid lockId, ASLockManager.LockAction lockActionType, bool reserveMode = true)
        {
            // An empty GUID is only traced and ignored; LockResource(Guid, ...) throws for the
            // same input.
            if (lockId == Guid.Empty)
            {
                LockAgentLogger(jobId, DLevel.TRCE, "lockId is empty.");
                return;
            }

            LockAgent agent = new LockAgent(lockActionType, lockId, reserveMode);

            // Adding a target only registers it; nothing is locked until LockResource(Dictionary)
            // runs over the list.
            lock (lockTargetList)
            {
                lockTargetList.Add(agent);
            }
        }

        /// <summary>
        /// ロック対象の条件をキーにセットする
        /// </summary>
        /// <param name="keyName">パーツの引数のキー名</param>
        /// <param name="lockActionType">ロック条件</param>
        /// <param name="reserveMode">DB予約実行か否か</param>
        public void AddLockTargetKey(string keyName, ASLockManager.LockAction lockActionType, bool reserveMode = true)
        {
            // Key requests stay unresolved until LockResource(Dictionary) looks the key up in the
            // part's parameters and turns each model GUID into a child agent.
            ASLockRequest request = new ASLockRequest(lockActionType, keyName, reserveMode);
            // The lockTargetList monitor also guards lockRequest, so one lock serialises changes
            // to both lists.
            lock (lockTargetList)
            {
                lockRequest.Add(request);
            }
        }
        #endregion

        /// <summary>
        /// パーツの引数のキーによるロック要求
        /// </summary>
        internal class ASLockRequest
        {
            internal ASLockManager.LockAction Action;
            internal Guid ResourceId;
            internal string KeyName;
            internal bool RequestDataBaseLock;

            internal ASLockRequest(ASLockManager.LockAction action, string name, bool requestDbLock)
            {
                this.Action = action;
                // ResourceId starts empty; ConvertASLockRequest resolves GUIDs from KeyName and
                // does not read this field.
                this.ResourceId = Guid.Empty;
                this.KeyName = name;
                this.RequestDataBaseLock = requestDbLock;
            }
        }
    }
}
