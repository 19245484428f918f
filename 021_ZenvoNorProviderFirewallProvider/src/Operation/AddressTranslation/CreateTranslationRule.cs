/*
 * Adds one address translation rule to a firewall device and records it in the CMDB. InvokeApi
 * runs Worker, which logs the inputs and starts the stopwatch, checks the rule's addresses, and
 * rejects the request if the CMDB already holds a rule with the same Number for the device. It
 * then applies the rule over SSH and writes it to the CMDB. The CMDB write happens only after the
 * device accepted the rule, and any failing step throws and skips the end log.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.FirewallProvider.Operation.AddressTranslation
{
    /// <summary>
    /// アドレス変換を設定するビジネスロジック
    /// </summary>
    public class CreateTranslationRule : FirewallOperationBase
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
        public CreateTranslationRule(Manager manager, NetworkDevice device, AddressTranslationRule rule, ConfigureRequest request)
            : base(manager, device)
        {
            // Stored as given; the addresses are checked later in Worker through
            // CheckTranslationRule.
            this.Rule = rule;
            this.Request = request;
        }
        #endregion

        #region パブリック メソッド

        /// <summary>
        /// Runs the whole operation on the caller's thread; an exception from any step leaves
        /// Worker at that step, so the stopwatch stop and end log are skipped.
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

            // 処理履歴チェック
            CheckSameData();

            // <<FWの設定処理>>
            CreateTranslationRuleToFirewall();

            // <<CMDBの設定処理>>
            CreateTranslationRuleToCmdb();

            // -------- <<処理終了ログ出力処理>> ---------------
            ChoreProcessed();
        }

        /// <summary>
        /// FW側にアドレス変換ルールを設定を行う
        /// </summary>
        private void CreateTranslationRuleToFirewall()
        {
            // SSH接続
            SSHOpen();

            // SSHOpen runs before this try, so a failed connection throws ConnectionException
            // without calling SSHClose; once the session is open, the finally closes it on every
            // path, including the rethrow below.
            try
            {
                try
                {
                    // アドレス変換の設定をして、設定チェックをする。
                    ConfigureAddressTranslationRule(Rule, Request);
                }
                catch (Exception ex)
                {
                    // Any failure from configuring, including NoMatchRuleException or an
                    // OperationException from the return-code check, is rethrown as an
                    // OperationException naming the rule, so creation never treats a no-match
                    // result as success.
                    ThrowOperationException(String.Format(Resources.Error_Operation_CreateTranslationRule
                        , ModelStringBuilder.GetTranslationRule(Rule)), ex);
                }
            }
            finally
            {
                // SSH切断
                SSHClose();
            }
        }

        /// <summary>
        /// CMDBにアドレス変換ルールを設定を行う
        /// </summary>
        private void CreateTranslationRuleToCmdb()
        {
            // アドレス変換ルールをCMDB書込
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                CmdbUtility.CreateTranslationRule(transaction, Rule, NetworkDevice);
                // Commit is reached only when the write returned; an exception leaves the using
                // block without committing.
                transaction.Commit();
            }
            // Written only after the commit succeeds.
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.INFO,
                string.Format(Resources.Trace_Cmdb_CreateTranslationRule, ModelStringBuilder.GetTranslationRule(Rule)));
        }

        /// <summary>
        /// 処理履歴を確認する。
        /// 管理テーブルに同一番号のルールが存在する場合は、例外となる。
        /// </summary>
        private void CheckSameData()
        {
            List<AddressTranslationRule> remainList = null;

            // 管理テーブルに設定されている値を取得
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The transaction only frames this read; nothing is committed.
                remainList = CmdbUtility.GetTranslationRules(transaction, NetworkDevice);
            }

            // 同一番号のルール上書きを行わない。
            // 同一番号のルールが存在する場合はError
            if (IsSameNumberTranslationRule(Rule, remainList))
            {
                // Matching is on Number alone: with a stored rule Number 5, a new rule Number 5 is
                // rejected even if its addresses differ, and this happens before SSH, so the
                // device is not touched.
                ThrowOperationException(string.Format(Resources.Error_Parameter_SameNumberRule, Rule.Number));
            }
        }

        #endregion オーバーライドメソッド

        #region privateメソッド

        // -------- <<制御処理開始メソッド>> ---------
        #region ChoreProcess

        /// <summary>
        /// 制御処理開始
        /// </summary>
        private void ChoreProcess()
        {
            // 開始ログ出力
            Logger.StartLog(FirewallUtility.GetMethodName()
                , string.Format(Resources.Trace_Operation_StartCreateTranslationRule));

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
                , string.Format(Resources.Trace_Operation_EndCreateTranslationRule)
                , stopwatch.Elapsed.ToString());
        }

        #endregion ChroeProcessed

        #endregion privateメソッド
    }
}
