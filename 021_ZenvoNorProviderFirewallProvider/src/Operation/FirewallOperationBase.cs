/*
 * Base for the firewall operations: it owns one FirewallAdapter built from the device's
 * FunctionType and one ErrorAnalyzer loaded with IPTABLES_ERRORLIST, and subclasses override
 * Worker to call its helpers. A device change runs SSHOpen, a Configure call, then SSHClose, and
 * each Configure call sends the command, passes the adapter's result through CheckReturnCode and
 * only then saves. Check methods validate models through the analyzer and rethrow failures as
 * ArgumentException, while the Contains and IsSameNumber methods compare a rule or device against
 * CMDB lists. Every Throw helper logs, sends an API-level notification, then throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Provider.FirewallProvider.Adapter;
using System.Diagnostics;

namespace ZenvoNor.Provider.FirewallProvider.Operation
{
    /// <summary>
    /// Firewall設定プロバイダのビジネスロジック基底クラス
    /// </summary>
    public class FirewallOperationBase : OperationBase
    {
        #region プロパティ

        /// <summary>
        /// デバイスモデルを取得または設定する
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get
            {
                // The getter never returns null: a null device from the constructor is replaced by
                // a new empty NetworkDevice on first read, and the adapter is then built from that
                // object's FunctionType.
                if (m_device == null)
                {
                    m_device = new NetworkDevice();
                }
                return m_device;
            }
            private set
            {
                m_device = value;
            }
        }

        /// <summary>
        /// 操作同期オブジェクト
        /// </summary>
        public static object OperationLockObject
        {
            // One object shared by every operation instance in the process; this class only
            // exposes it and takes no lock on it itself.
            get
            {
                return operationLockObject;
            }
        }

        #endregion プロパティ

        #region フィールド

        protected const bool ON = true;
        protected const bool OFF = false;

        /// <summary>
        /// デバイスモデル
        /// </summary>
        private NetworkDevice m_device = null;

        /// <summary>
        /// FWへのアクセスを行うアダプタ
        /// </summary>
        private FirewallAdapter adapter;

        /// <summary>
        /// エラー解析コンポーネント
        /// </summary>
        private ErrorAnalyzer errorAnalyzer;

        /// <summary>
        /// 操作同期オブジェクト
        /// </summary>
        private static object operationLockObject = new object();

        // ロギング用ストップウォッチ
        protected Stopwatch stopwatch = new Stopwatch();

        // 製品名
        protected string productName;

        // バージョン
        protected string productVersion;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="device"></param>
        /// <remarks></remarks>
        public FirewallOperationBase(Manager manager, NetworkDevice device)
            : base(manager, true)
        {
            // Must come before the adapter line, which reads FunctionType through the
            // NetworkDevice getter.
            NetworkDevice = device;
            adapter = new FirewallAdapter(NetworkDevice.FunctionType);
            // Every operation uses the same error list, whose keys ErrorAnalyzer matches as
            // substrings of console lines.
            errorAnalyzer = new ErrorAnalyzer(ErrorCode.IPTABLES_ERRORLIST);

            // The operations here start the stopwatch in ChoreProcess and stop it in
            // ChoreProcessed, so the elapsed time covers validation, device and CMDB steps.
            stopwatch.Reset();
        }

        #endregion コンストラクタ

        #region protectedメソッド

        /// <summary>
        /// 操作別のビジネスロジック. 子クラスで実装を行う。
        /// </summary>
        protected override void Worker()
        {
        }

        /// <summary>
        /// SSH接続確立
        /// </summary>
        protected void SSHOpen()
        {
            try
            {
                adapter.Open(NetworkDevice);
            }
            catch (Exception ex)
            {
                // Any Open failure becomes a ConnectionException whose text includes the original
                // message, after being logged and notified.
                ThrowConnectionException(String.Format(CultureInfo.CurrentCulture, Resources.Error_Connection_SSH, ex.Message), ex);
            }
        }

        /// <summary>
        /// SSH接続解除
        /// </summary>
        protected void SSHClose()
        {
            // The callers shown close from a finally block, so the session ends even when
            // configuration throws.
            adapter.Close();
        }

        /// <summary>
        /// パケットフィルタリングを設定
        /// </summary>
        protected void ConfigurePacketFilteringRule(PacketFilteringRule rule, ConfigureRequest request)
        {
            try
            {
                adapter.ConfigureFilteringRule(rule, request);
            }
            catch (Exception ex)
            {
                // An exception from the adapter call itself is rethrown as OperationException, so
                // CheckReturnCode and SaveConfigData are skipped.
                ThrowOperationException(String.Format(Resources.Error_Console_ExcutedCommand), ex);
            }
            // The result is analyzed before saving: an OperationException or NoMatchRuleException
            // from here also skips SaveConfigData, so configuration is saved only after the
            // analyzer accepted the result.
            CheckReturnCode();

            adapter.SaveConfigData();
        }

        /// <summary>
        /// アドレス変換を設定
        /// </summary>
        protected void ConfigureAddressTranslationRule(AddressTranslationRule rule, ConfigureRequest request)
        {
            try
            {
                adapter.ConfigureTranslationRule(rule, request);
            }
            catch (Exception ex)
            {
                ThrowOperationException(String.Format(Resources.Error_Console_ExcutedCommand), ex);
            }
            // Same order as packet filtering: adapter call, result check, then save; a
            // NoMatchRuleException from this check is not wrapped and reaches the caller as it is.
            CheckReturnCode();

            
            adapter.SaveConfigData();
        }

        /// <summary>
        /// 存在チェック
        /// </summary>
        /// <param name="filePass"></param>
        protected bool FindFile(string filePass)
        {
            try
            {
                return adapter.Find(filePass);
            }
            catch (Exception ex)
            {
                ThrowOperationException(String.Format(Resources.Error_Console_ExcutedCommand), ex);
            }
            // ThrowOperationException always throws, so this return is never reached; it exists
            // because the compiler cannot see that.
            return false;
        }
        
        /// <summary>
        /// 操作確認用ファイルの実行
        /// </summary>
        /// <returns></returns>
        protected void CheckControlFile()
        {
            adapter.TestExcuteCommand();
            // The test command's result must pass the analyzer, otherwise OperationException or
            // NoMatchRuleException propagates.
            CheckReturnCode();
        }

        /// <summary>
        /// 製品情報を確認する。情報取得時にコマンドの実行に失敗する場合は例外
        /// </summary>
        /// <returns></returns>
        protected string GetProductData()
        {
            string productData = adapter.GetProductData();

            // The return code is checked before the data, so a failed command surfaces as the
            // analyzer's error rather than the not-a-firewall error.
            CheckReturnCode();

            // Productインフォメーションが存在しない場合は、対象装置が異なった場合
            if (string.IsNullOrEmpty(productData))
            {
                // Null or empty product data throws OperationException with
                // Error_Operation_NotFirewall.
                ThrowOperationException(Resources.Error_Operation_NotFirewall);
            }

            return productData;
        }

        /// <summary>
        /// アダプタから戻り値を受け取り、エラー解析コンポーネントを使用し解析を行う
        /// </summary>
        protected void CheckReturnCode()
        {
            string resultConsole = adapter.GetResultConsole();
            string resultCode = adapter.GetResultCode();
            // Reads the adapter's stored console and code and lets the analyzer throw on failure;
            // each caller in this class invokes it right after an adapter command.
            errorAnalyzer.AnalyzeErrorCode(resultCode, resultConsole);
        }

        /// <summary>
        /// ネットワーク単位のプロファイルリクエストを解析する。
        /// 不正な場合は例外がスローされる
        /// </summary>
        /// <param name="profile"></param>
        protected void CheckNetworkProfile(NetworkProfile profile)
        {
            try
            {
                errorAnalyzer.AnalyzeNetworkProfile(profile);
            }
            catch (Exception ex)
            {
                // Whatever the analyzer threw, the caller sees an ArgumentException with a fixed
                // message and the original as inner exception.
                ThrowArgumentException(
                    Resources.Error_Parameter_NetworkProfile, ex);
            }
        }
        /// <summary>
        /// ネットワーク単位のプロファイルリクエストを解析する。
        /// 不正な場合は例外がスローされる
        /// </summary>
        /// <param name="profiles"></param>
        protected void CheckNetworkProfiles(List<NetworkProfile> profiles)
        {
            // Stops at the first invalid profile; a null list throws NullReferenceException, which
            // is not wrapped.
            profiles.ForEach(profile =>
            {
                this.CheckNetworkProfile(profile);
            });
        }

        /// <summary>
        /// NetworkDeviceモデルの正当性をErrorAnalyzerにより解析する。
        /// </summary>
        /// <param name="device">正当性を調べるNetworkDeviceモデル</param>
        protected void CheckNetworkDevice(NetworkDevice device)
        {
            try
            {
                errorAnalyzer.AnalyzeNetworkDevice(device);
            }
            catch (Exception ex)
            {
                // Unlike the other checks, the analyzer's message is embedded in the new one, so
                // the device problem shows in the top-level text.
                ThrowArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resources.Error_Parameter_Firewall,
                    ex.Message), ex);
            }
        }

        /// <summary>
        /// PacketFilteringRuleモデルの正当性をErrorAnalyzerにより解析する。
        /// </summary>
        /// <param name="rule">正当性を調べるPacketFilteringRuleモデル</param>
        protected void CheckFilteringRule(PacketFilteringRule rule)
        {
            try
            {
                errorAnalyzer.AnalyzeFilteringRule(rule);
            }
            catch (Exception ex)
            {
                ThrowArgumentException(
                    Resources.Error_Parameter_PacketFilteringRule, ex);
            }
        }

        /// <summary>
        /// AddressTranslationRuleモデルの正当性をErrorAnalyzerにより解析する。
        /// </summary>
        /// <param name="rule">正当性を調べるAddressTranslationRuleモデル</param>
        protected void CheckTranslationRule(AddressTranslationRule rule)
        {
            try
            {
                errorAnalyzer.AnalyzeTranslationRule(rule);
            }
            catch (Exception ex)
            {
                ThrowArgumentException(
                    Resources.Error_Parameter_AddressTranslationRule, ex);
            }
        }

        /// <summary>
        /// 指定された装置を入力リストに含まれているか検索する
        /// </summary>
        /// <param name="device">検索対象を示す装置</param>
        /// <param name="remainList">検索先装置のリスト</param>
        /// <returns>含まれている場合はtrue、そうでない場合はfalse</returns>
        protected bool ContainsNetworkDevice(NetworkDevice device, List<NetworkDevice> remainList)
        {
            return remainList.Exists(remainDevice =>
            {
                // Devices match on IpAddress alone, using string Equals, which is ordinal and
                // case-sensitive; a null IpAddress on device throws.
                return device.IpAddress.Equals(remainDevice.IpAddress);
            });
        }

        /// <summary>
        /// 指定されたパケットフィルタリングルールを入力リストに含まれているか検索する
        /// </summary>
        /// <param name="rule">検索対象を示すルール</param>
        /// <param name="remainList">検索先装置のリスト</param>
        /// <returns>含まれている場合はtrue、そうでない場合はfalse</returns>
        protected bool ContainsFilteringRule(PacketFilteringRule rule, List<PacketFilteringRule> remainList)
        {
            return remainList.Exists(remainRule =>
            {
                return rule.Number == remainRule.Number
                    && rule.Protocol == remainRule.Protocol
                    && rule.IpVersion == remainRule.IpVersion
                    && rule.SourceIpAddress == remainRule.SourceIpAddress
                    && rule.SourcePort == remainRule.SourcePort
                    && rule.DestinationIpAddress == remainRule.DestinationIpAddress
                    && rule.DestinationPort == remainRule.DestinationPort
                    && rule.Handling == remainRule.Handling;
            });
        }

        /// <summary>
        /// 同じ番号のフィルタリングルールを入力リストに含まれているか検索する
        /// </summary>
        /// <param name="rule">検索対象を示すルール</param>
        /// <param name="remainList">検索先装置のリスト</param>
        /// <returns>含まれている場合はtrue、そうでない場合はfalse</returns>
        protected bool IsSameNumberFilteringRule(PacketFilteringRule rule, List<PacketFilteringRule> remainList)
        {
            return remainList.Exists(remainRule =>
            {
                // Only Number is compared; every other field is ignored.
                return rule.Number == remainRule.Number;
            });
        }

        /// <summary>
        /// 指定されたアドレス変換ルールを入力リストに含まれているか検索する
        /// </summary>
        /// <param name="rule">検索対象を示すルール</param>
        /// <param name="remainList">検索先装置のリスト</param>
        /// <returns>含まれている場合はtrue、そうでない場合はfalse</returns>
        protected bool ContainsTranslationRule(AddressTranslationRule rule, List<AddressTranslationRule> remainList)
        {
            return remainList.Exists(remainRule =>
            {
                // Only the two addresses are compared; Number is ignored, unlike
                // IsSameNumberTranslationRule.
                return rule.PrivateIpAddress == remainRule.PrivateIpAddress
                    && rule.PublicIpAddress == remainRule.PublicIpAddress;
            });
        }

        /// <summary>
        /// 同じ番号のアドレス変換ルールを入力リストに含まれているか検索する
        /// </summary>
        /// <param name="rule">検索対象を示すルール</param>
        /// <param name="remainList">検索先装置のリスト</param>
        /// <returns>含まれている場合はtrue、そうでない場合はfalse</returns>
        protected bool IsSameNumberTranslationRule(AddressTranslationRule rule, List<AddressTranslationRule> remainList)
        {
            return remainList.Exists(remainRule =>
            {
                return rule.Number == remainRule.Number;
            });
        }

        /// <summary>
        /// 操作進捗率を設定する
        /// </summary>
        /// <param name="method">操作メソッド</param>
        /// <param name="percentage">進捗率</param>
        protected void SetProgressPercentage(string method, int percentage)
        {
            // Example: percentage 50 is logged at VERBOSE as "----- " plus the formatted progress
            // text plus "% -----", before the base property is set.
            Logger.DebugLog(method, DLevel.VERBOSE, "----- " + string.Format(CultureInfo.CurrentCulture, Resources.Trace_System_Progress, percentage) + "% -----");
            base.ProgressPercentage = percentage;
        }

        /// <summary>
        /// 通知メッセージを通知する
        /// </summary>
        protected void NotifyMessage(string message)
        {
            // {}が含まれているとイベント履歴に正しく書き込まれない為
            message = message.Replace("{", "").Replace("}", "");

            // イベント履歴通知
            base.NotifyMessage(message);
        }

        /// <summary>
        /// 通知メッセージを通知する
        /// </summary>
        protected void NotifyMessage(EventHistoryLevel level, string message)
        {
            // {}が含まれているとイベント履歴に正しく書き込まれない為
            message = message.Replace("{", "").Replace("}", "");

            // イベント履歴通知（ログレベル指定）
            base.NotifyMessage(level, message);
        }

        /// <summary>
        /// 引数不正例外の発生
        /// </summary>
        /// <param name="msg">メッセージ</param>
        protected void ThrowArgumentException(string msg)
        {
            // Order is log, notify, throw. NotifyMessage here resolves to this class's overload,
            // so the notified text loses its braces while the log escapes them and the exception
            // keeps them: "rule {5}" is notified as "rule 5".
            Logger.DebugLog(FirewallUtility.GetCallMethodName(3), DLevel.FATAL_ERROR, msg);

            NotifyMessage(EventHistoryLevel.API, msg);

            throw new ArgumentException(msg);
        }

        /// <summary>
        /// 引数不正例外の発生
        /// </summary>
        /// <param name="msg">メッセージ</param>
        protected void ThrowArgumentException(string msg, Exception ex)
        {
            Logger.DebugLog(FirewallUtility.GetCallMethodName(3), DLevel.FATAL_ERROR, msg);
            // The inner exception is logged line by line through ExceptionLog after the summary
            // message.
            Logger.ExceptionLog(FirewallUtility.GetCallMethodName(3), DLevel.FATAL_ERROR, ex);

            NotifyMessage(EventHistoryLevel.API, msg);

            // The original exception is kept as InnerException.
            throw new ArgumentException(msg, ex);
        }

        /// <summary>
        /// 操作失敗例外の発生
        /// </summary>
        /// <param name="msg">メッセージ</param>
        protected void ThrowOperationException(string msg)
        {
            Logger.DebugLog(FirewallUtility.GetCallMethodName(3), DLevel.FATAL_ERROR, msg);

            NotifyMessage(EventHistoryLevel.API, msg);

            // Carries no inner exception, unlike the overload below.
            throw new OperationException(msg);
        }

        /// <summary>
        /// 操作失敗例外の発生
        /// </summary>
        /// <param name="msg">メッセージ</param>
        protected void ThrowOperationException(string msg, Exception ex)
        {
            Logger.DebugLog(FirewallUtility.GetCallMethodName(3), DLevel.FATAL_ERROR, msg);
            Logger.ExceptionLog(FirewallUtility.GetCallMethodName(3), DLevel.FATAL_ERROR, ex);

            NotifyMessage(EventHistoryLevel.API, msg);

            throw new OperationException(msg, ex);
        }

        /// <summary>
        /// 未サポート操作例外の発生
        /// </summary>
        /// <param name="msg">メッセージ</param>
        protected void ThrowNotSupportedException(string msg)
        {
            Logger.DebugLog(FirewallUtility.GetCallMethodName(3), DLevel.FATAL_ERROR, msg);

            NotifyMessage(EventHistoryLevel.API, msg);

            // Same log, notify, throw sequence, ending in NotSupportedException.
            throw new NotSupportedException(msg);
        }

        /// <summary>
        /// 接続失敗例外の発生
        /// </summary>
        /// <param name="msg">メッセージ</param>
        /// <param name="ex">内部例外</param>
        protected void ThrowConnectionException(string msg, Exception ex)
        {
            Logger.DebugLog(FirewallUtility.GetCallMethodName(3), DLevel.FATAL_ERROR, msg);
            Logger.ExceptionLog(FirewallUtility.GetCallMethodName(3), DLevel.FATAL_ERROR, ex);

            NotifyMessage(EventHistoryLevel.API, msg);

            // ConnectionException keeps the original exception as inner; SSHOpen is its caller in
            // this class.
            throw new ConnectionException(msg, ex);
        }

        #endregion protectedメソッド
    }
}
