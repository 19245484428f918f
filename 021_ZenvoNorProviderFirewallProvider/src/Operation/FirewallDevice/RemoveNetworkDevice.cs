/*
 * Deletes a firewall device's record from the CMDB. It validates the device data, then deletes the
 * record inside one transaction that it commits. Start and end logging and timing surround these
 * steps. Unlike the add operation, it runs no duplicate or existence check against the CMDB first
 * and never connects to the device.
 */
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.FirewallProvider.Operation.FirewallDevice
{
    /// <summary>
    /// ファイアウォール機器削除操作クラス
    /// </summary>
    public class RemoveNetworkDevice : FirewallOperationBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理ホスト</param>
        /// <param name="device">機器情報</param>
        public RemoveNetworkDevice(Manager manager, NetworkDevice device)
            : base(manager, device)
        {
        }

        #region APIメソッド

        /// <summary>
        /// 実行
        /// </summary>
        public void InvokeApi()
        {
            // Runs Worker synchronously, so validation or CMDB errors propagate directly to the
            // caller.
            Worker();
        }
        #endregion

        #region 操作メソッド

        /// <summary>
        /// 操作処理実行
        /// </summary>
        protected override void Worker()
        {
            // Starts timing; the elapsed time is only logged if both validation and deletion
            // complete without throwing.
            StartOperation();

            // 設計書[処理詳細(新規ファイアウォール機器の登録) →(3)処理詳細を参照
            CheckNetworkDevice(NetworkDevice);

            // CMDB削除処理
            DeleteNetworkDeviceToCmdb();

            // Skipped when CheckNetworkDevice or the deletion throws, so a failed removal leaves
            // no end log entry.
            StopOperation();
        }

        /// <summary>
        /// CMDBからファイアウォール機器情報を削除する
        /// </summary>
        private void DeleteNetworkDeviceToCmdb()
        {
            //Cmdbクラスによるトランザクションの生成
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                //ファイアウォール機器を削除
                CmdbUtility.DeleteNetworkDevice(transaction, NetworkDevice);

                // 処理のコミット
                transaction.Commit();
            }

            // デバッグ情報
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.TEST,
              string.Format(Resources.Trace_Cmdb_DeleteNetworkDevice,
                ModelStringBuilder.GetNetworkDeiviceString(NetworkDevice)));

        }

        /// <summary>
        /// 操作開始共通処理
        /// </summary>
        private void StartOperation()
        {
            // 操作開始開始ログ 
            Logger.StartLog(FirewallUtility.GetMethodName(), string.Format(Resources.Trace_Operation_StartCollectFirewall));

            // インベントリ機器型追加入力へ
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.TEST, ModelStringBuilder.GetNetworkDeiviceString(NetworkDevice));

            // 時間計測開始
            stopwatch.Start();
        }

        /// <summary>
        /// 操作終了共通処理
        /// </summary>
        private void StopOperation()
        {
            // 時間計測終了
            stopwatch.Stop();

            // 操作終了開始ログ 
            Logger.EndLog(FirewallUtility.GetMethodName(), string.Format(Resources.Trace_Operation_EndCollectFirewall), stopwatch.Elapsed.ToString());
        }

        #endregion
    }
}
