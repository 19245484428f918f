/*
 * Removes one address translation rule from a firewall device and from the CMDB. InvokeApi runs
 * Worker, which logs the inputs, checks the rule's addresses, and looks for a CMDB rule for the
 * device with the same private and public addresses. Without one, both removal steps are skipped
 * and the operation ends normally, so repeating a delete succeeds. With one, the device is changed
 * over SSH first and the CMDB record is deleted afterwards. A device that reports no matching rule
 * only produces a warning, and the record is still removed.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.FirewallProvider.Operation.AddressTranslation
{
    /// <summary>
    /// アドレス変換を削除するビジネスロジック
    /// </summary>
    public class DeleteTranslationRule : FirewallOperationBase
    {
        #region プロパティ

        /// <summary>
        /// アドレス変換ルール
        /// </summary>
        public AddressTranslationRule Rule { get; private set; }

        /// <summary>
        /// リクエスト情報
        /// </summary>
        public ConfigureRequest Request { get; private set; }

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">マネージャインスタンス</param>
        /// <param name="device">ネットワークデバイスモデルクラス</param>
        /// <param name="rule">アドレス変換ルールモデルクラス</param>
        /// <param name="request">リクエスト情報</param>
        public DeleteTranslationRule(Manager manager, NetworkDevice device, AddressTranslationRule rule, ConfigureRequest request)
            : base(manager, device)
        {
            this.Rule = rule;
            this.Request = request;
        }
        #endregion

        #region パブリック メソッド

        /// <summary>
        /// Runs synchronously; an exception from any step skips the remaining steps and the end
        /// log.
        /// </summary>
        public void InvokeApi()
        {
            this.Worker();
        }
        #endregion パブリック メソッド

        #region オーバーライドメソッド

        /// <summary>
        /// 操作別のビジネスロジック
        /// </summary>
        protected override void Worker()
        {
            // -------- <<制御処理開始ログ出力処理>> ---------------
            ChoreProcess();

            // パラメータチェック
            CheckTranslationRule(Rule);

            // 処理履歴確認結果
            if (ContainsSameData())
            {
                // <<FWの削除処理>>
                DeleteTranslationRuleToFirewall();

                // <<CMBDの変更処理>>
                DeleteTranslationRuleToCmdb();
            }

            // -------- <<処理終了ログ出力処理>> ---------------
            ChoreProcessed();
        }

        #endregion オーバーライドメソッド

        #region privateメソッド

        /// <summary>
        /// FW側にアドレス変換ルールを削除する
        /// </summary>
        private void DeleteTranslationRuleToFirewall()
        {
            // SSH接続
            SSHOpen();

            // SSHOpen is outside this try, so a connection failure propagates without SSHClose.
            // The device change uses the same ConfigureAddressTranslationRule call as creation,
            // passing Rule and Request on to the adapter as they are.
            try
            {
                // アドレス変換の削除をする。
                ConfigureAddressTranslationRule(Rule, Request);
            }
            catch (NoMatchRuleException ex)
            {
                // NoMatchRuleException comes from CheckReturnCode on return code "1", after the
                // adapter call, so SaveConfigData is not reached; the rule is taken as already
                // gone, a warning is logged, and Worker goes on to the CMDB delete.
                Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.WARN, ex.Message);
            }
            catch (Exception ex)
            {
                // Other failures become an OperationException naming the rule, which stops Worker
                // before the CMDB delete, so the record stays.
                ThrowOperationException(String.Format(Resources.Error_Operation_DeleteTranslationRule
                    , ModelStringBuilder.GetTranslationRule(Rule)), ex);
            }
            finally
            {
                // SSH切断
                SSHClose();
            }
        }

        /// <summary>
        /// CMDBからアドレス変換ルールを削除を行う
        /// </summary>
        private void DeleteTranslationRuleToCmdb()
        {
            // アドレス変換ルールをCMDBから削除
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The delete takes only the rule, not the device; Commit runs only if it returns.
                CmdbUtility.DeleteTranslationRule(transaction, Rule);
                transaction.Commit();
            }
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.INFO,
                string.Format(Resources.Trace_Cmdb_DeleteTranslationRule, ModelStringBuilder.GetTranslationRule(Rule)));
        }

        /// <summary>
        /// 処理履歴を確認する。
        /// 管理テーブルに値が存在しない場合は、処理済みとして正常終了となる。
        /// </summary>
        private bool ContainsSameData()
        {
            // Matching uses only PrivateIpAddress and PublicIpAddress, so a stored rule with
            // another Number but the same two addresses counts as present; an empty list makes
            // Worker go straight to the end log.
            List<AddressTranslationRule> remainList = null;

            // 管理テーブルに設定されている値を取得
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The transaction only frames this read; nothing is committed.
                remainList = CmdbUtility.GetTranslationRules(transaction, NetworkDevice);
            }

            // 値を比較して、CMDBに設定されていない場合は、処理終了とする
            return ContainsTranslationRule(Rule, remainList);
        }
        #endregion privateメソッド

        // -------- <<制御処理開始メソッド>> ---------
        #region ChoreProcess

        /// <summary>
        /// 制御処理開始
        /// </summary>
        private void ChoreProcess()
        {
            // 開始ログ出力
            Logger.StartLog(FirewallUtility.GetMethodName()
                , string.Format(Resources.Trace_Operation_StartDeleteTranslationRule));

            // ** Modelログ出力 **
            // NetworkDevice
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.INFO
                , ModelStringBuilder.GetNetworkDeiviceString(NetworkDevice));
            // AddressTranslationRule
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.INFO
                , ModelStringBuilder.GetTranslationRule(Rule));
            // ConfigureRequest
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.INFO
                , ModelStringBuilder.GetConfigureRequest(Request));

            // ロギング用ストップウォッチ開始
            stopwatch.Start();
        }

        #endregion ChoreProcess

        // -------- <<処理終了メソッド>> ---------
        #region ChroeProcessed

        /// <summary>
        /// 制御処理終了
        /// </summary>
        private void ChoreProcessed()
        {
            // ロギング用ストップウォッチ
            stopwatch.Stop();
            // 終了ログ出力
            Logger.EndLog(FirewallUtility.GetMethodName()
                , string.Format(Resources.Trace_Operation_EndDeleteTranslationRule)
                , stopwatch.Elapsed.ToString());
        }

        #endregion ChroeProcessed
    }
}
