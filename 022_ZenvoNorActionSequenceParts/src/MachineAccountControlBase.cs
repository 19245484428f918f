/*
 * Changes a machine's connection account and the status of its protocols, as the common core for
 * account-editing parts. Invoke opens one DB transaction and reads the stored account for
 * lockAccountGuid. It then merges the parameter account over that stored account through
 * NewAccount and chooses candidate protocols for the TargetRange parameter. Each candidate gets a
 * connection check through provider operations, and the results decide through CancelNewAccount
 * whether the new account is kept. The virtual WriteAccount and WriteProtocols are called next,
 * followed by the commit and then the deferred log lines. Progress moves through three phases
 * capped by MaxProgress (20, 70, 100), and a debug-log stack pairs each start message with its end
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ZenvoNor;
using static ZenvoNor.ActionSequence.ASLockManager;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;
using Transaction = ZenvoNor.ConfigurationManagement.Transaction;
using ZenvoNor.InformationCollect;
using System.Collections.ObjectModel;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 接続先情報変更に関するパーツの基底クラスです。
    /// </summary>
    public abstract class MachineAccountControlBase : PartBase
    {
        /// <summary>
        /// 機器を指定するためのキッド名です。
        /// </summary>
        public const string MACHINE = "Machine";

        /// <summary>
        /// 接続先情報を指定するためのキー名です。
        /// </summary>
        public const string ACCOUNT = "Account";

        /// <summary>
        /// 変更対象となるプロトコル情報を指定するためのキー名です。
        /// </summary>
        public const string TARGET = "TargetRange";

        /// <summary>
        /// プロトコルリストを指定するためのキー名です。
        /// </summary>
        public const string PROTOCOLS = "Protocols";

        /// <summary>
        /// プロトコルの接続チェックを疎通可能にするか
        /// </summary>
        public const string ISFORCE = "IsForce";

        /// <summary>
        /// 初回のDBに登録されている接続先情報です。
        /// </summary>
        protected KeyValuePair<MachineAccount, bool> DbAccount;

        /// <summary>
        /// 変更後の接続先情報です。
        /// </summary>
        MachineAccount newAccount = null;

        /// <summary>
        /// DBトランザクションを保持します。
        /// </summary>
        protected Transaction Session;

        /// <summary>
        /// 接続情報の参照クラスです。
        /// </summary>
        protected Dao.MachineAccount AccountDao;

        /// <summary>
        /// プロトコルの参照クラスです。
        /// </summary>
        protected Dao.Protocol ProtocolDao;

        /// <summary>
        /// 新しい接続先情報を破棄するかどうかを示します。
        /// </summary>
        protected bool CancelNewAccount;

        /// <summary>
        /// 情報収集の実行オブジェクトです。
        /// </summary>
        InformationCollectors collectObj;

        /// <summary>
        /// DBに登録されているプロトコルリストです。
        /// </summary>
        protected List<Protocol> DbProtocols = new List<Protocol>();

        /// <summary>
        /// DB更新後に出力する通常のログを保持します。
        /// </summary>
        List<KeyValuePair<string, EventHistoryLevel>> UsualLogMessagesAfterDbCommit = new List<KeyValuePair<string, EventHistoryLevel>>();

        /// <summary>
        /// 最大処理数です。
        /// </summary>
        protected int MaxProgress = 100;

        /// <summary>
        /// DEBUGログの処理説明保持用スタックです。
        /// </summary>
        Stack<string> processExplanationStack = new Stack<string>();

        /// <summary>
        /// パラメータに指定された機器情報を取得します。
        /// </summary>
        protected Machine ParamOfMachine
        {
            get
            {
                // The `as` cast gives null when the stored value is not a Machine, and the log
                // helpers and NewAccount then dereference it.
                return PartsParams[MACHINE] as Machine;
            }
        }

        /// <summary>
        /// パラメータに指定された新しい接続先情報を取得します。
        /// </summary>
        protected MachineAccount ParamOfAccount
        {
            get
            {
                // The account parameter is optional; a null result makes IsAccountChanged report
                // no change whenever a DB account exists.
                if (PartsParams.ContainsKey(ACCOUNT))
                {
                    return PartsParams[ACCOUNT] as MachineAccount;
                }

                return null;
            }
        }

        /// <summary>
        /// パラメータに指定されたターゲットレンジを取得します。
        /// </summary>
        protected TargetRange ParamOfTarget
        {
            get
            {
                return (TargetRange)PartsParams[TARGET];
            }
        }

        /// <summary>
        /// パラメータに指定されたプロトコルリストを取得します。
        /// </summary>
        protected virtual List<Protocol> ParamOfProtocols
        {
            get
            {
                // Subclasses used with TargetRange.Specification must override this, because that
                // path calls AddRange and Find on the returned list.
                return null;
            }
        }

        /// <summary>
        /// パラメータに指定された接続チェックを強制するかを取得します。
        /// </summary>
        protected bool ParamOfIsForce
        {
            get
            {
                // The value is unboxed directly, so the IsForce parameter must be present and must
                // hold a bool.
                return (bool)PartsParams[ISFORCE];
            }
        }



        /// <summary>
        /// 新たに設定する接続先情報を取得します。
        /// DBへの更新は行いません。
        /// </summary>
        protected MachineAccount NewAccount
        {
            get
            {
                // A default KeyValuePair has Value false, and Invoke sets it to true only after
                // reading the DB. Before that point this property yields null, so nothing that
                // uses NewAccount may run before Invoke's DB read.
                if (!DbAccount.Value)
                {
                    return null;
                }

                // The merged account is computed once and cached in newAccount. Later changes to
                // DbAccount or to the parameters are not picked up.
                if (newAccount == null)
                {
                    if (IsAccountChanged)
                    {
                        // With no stored account, the parameter object itself becomes the new
                        // account without a copy, so the ParentId assignment below also changes
                        // the parameter instance.
                        if (DbAccount.Key == null)
                        {
                            newAccount = ParamOfAccount;
                        }
                        else
                        {
                            // Start from a copy of the stored account and overlay only the fields
                            // the parameter supplies. For example, if the DB UserName is "a" and
                            // the parameter has UserName null and Password "p", the result keeps
                            // "a" and takes "p".
                            newAccount = clone<MachineAccount>(DbAccount.Key);
                            newAccount.UserName = (ParamOfAccount.UserName == null) ? DbAccount.Key.UserName : ParamOfAccount.UserName;
                            newAccount.Password = (ParamOfAccount.Password == null) ? DbAccount.Key.Password : ParamOfAccount.Password;
                            newAccount.Hostname = (ParamOfAccount.Hostname == null) ? DbAccount.Key.Hostname : ParamOfAccount.Hostname;
                            // HostnameType.None plays the same role as null for the string fields:
                            // it means the value was not given.
                            newAccount.HostnameType = (ParamOfAccount.HostnameType == HostnameType.None) ? DbAccount.Key.HostnameType : ParamOfAccount.HostnameType;
                        }

                        // Binds the new or changed account to the machine being edited.
                        newAccount.ParentId = ParamOfMachine.ElementId;
                    }
                    else
                    {
                        // With no change, a copy is still used so that later edits never touch
                        // DbAccount.Key. The copy is shallow, so reference-type property values
                        // are shared.
                        newAccount = clone<MachineAccount>(DbAccount.Key);
                    }
                }

                return newAccount;
            }
        }

        /// <summary>
        /// すべてのプロバイダ操作声酒井の前に発生することを許可しない、例外クラスのリストを取得します。
        /// </summary>
        protected static Collection<Type> CriticalExceptions
        {
            get
            {
                // Wraps the static array of exception types that the provider loops rethrow
                // instead of swallowing. Callers only use Contains on it.
                return new Collection<Type>(criticalExceptions);
            }
        }

        /// <summary>
        /// DBの接続情報に対して変更を加える必要があるかどうかを示します。
        /// </summary>
        protected virtual bool IsAccountChanged
        {
            get
            {
                if (DbAccount.Key == null)
                {
                    // No stored account means the account must be created, so it always counts as
                    // changed.
                    return true;
                }

                if (ParamOfAccount == null)
                {
                    //値が指定されていない場合はDB更新なし
                    return false;
                }

                //全く値が設定されていないケースはDB更新なし
                if (
                ((ParamOfAccount.HostnameType != DbAccount.Key.HostnameType) && ParamOfAccount.HostnameType != HostnameType.None) ||
                ((ParamOfAccount.UserName != DbAccount.Key.UserName) && (ParamOfAccount.UserName != null)) ||
                ((Encoding.Decode(ParamOfAccount.Password) != Encoding.Decode(DbAccount.Key.Password)) && ParamOfAccount.Password != null) ||
                ((ParamOfAccount.Hostname != DbAccount.Key.Hostname) && (ParamOfAccount.Hostname != null)))
                {
                    // A field counts as changed only when it is supplied (non-null, or not None)
                    // and differs from the stored one. Passwords are compared after
                    // Encoding.Decode on both sides. For example, a parameter with the same
                    // UserName, null Password and Hostname, and HostnameType None yields false.
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 接続先情報のパーツが、機器の状態を状態ありと判断するか、状態なしと判断するか
        /// </summary>
        /// <param name="connectResult">接続先情報のパーツで使われる接続診断の結果を含むプロトコル情報</param>
        /// <returns>状態ありの場合はTrue、状態なしの場合はFalse</returns>
        bool isStatusFail(Protocol connectResult)
        {
            // Maps a check result to reject (true) or accept (false). Only Connected is always
            // accepted; every other status is rejected except UnResponsible.
            switch (connectResult.ConnectStatus)
            {
                case ConnectionStatus.Connected:
                {
                    return false;
                }
                case ConnectionStatus.UnResponsible:
                {
                    // IsForce lets an unresponsive protocol be accepted, but it does not help
                    // UnAuthenticated, Invalid or UnKnown.
                    if (ParamOfIsForce)
                    {
                        return false;
                    }
                    return true;
                }
                case ConnectionStatus.UnKnown:
                case ConnectionStatus.Invalid:
                case ConnectionStatus.UnAuthenticated:
                default:
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 変更処理で仕様するメッセージの種類を取得します。
        /// </summary>
        protected virtual string LogOfPurpose
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// ログ出力用の機器名情報を取得します。
        /// </summary>
        protected string LogOfMachine
        {
            get
            {
                // Formats the machine-name fragment used in the start and result messages.
                return string.Format(Resource.MachineAccountControl_machine, ParamOfMachine.Name);
            }
        }

        /// <summary>
        /// アカウントの種類を表すログを取得します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <returns>アカウントの接続方法種別情報が表示されたログ</returns>
        protected string LogOfAccountType(MachineAccount account)
        {
            return string.Format(Resource.MachineAccountControl_accountType, ParamOfMachine.Name, account.Type);
        }

        /// <summary>
        /// アカウントのデータを表すログを取得します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <returns>アカウントのデータが表示されたログ</returns>
        protected string LogOfAccountData(MachineAccount account)
        {
            return string.Format(Resource.MachineAccountControl_accountData, ParamOfMachine.Name, 
                account.Type, account.Hostname, account.UserName);
        }

        /// <summary>
        /// プロトコルの種類を表すログを取得します。
        /// </summary>
        /// <param name="protocol">プロトコル</param>
        /// <returns>プロトコルの種類が表示されたログ</returns>
        protected string LogOfProtocolType(Protocol protocol)
        {
            // Reads NewAccount.Type, so it is valid only after Invoke has set DbAccount.
            return string.Format(Resource.MachineAccountControl_protocolType, ParamOfMachine.Name, NewAccount.Type, protocol.AccountProtocol); 
        }

        /// <summary>
        /// 指定された接続状態に対応するログを取得します。
        /// </summary>
        /// <param name="status">接続状態</param>
        /// <returns>接続状態</returns>
        protected string LogOfConnectionStatus(ConnectionStatus status)
        {
            string logOfConnectionStatus = string.Empty;
            // The default label comes first in the source, but that does not change matching: any
            // status without its own case gets the "unknown" text.
            switch (status)
            {
                // 未知
                default:
                    logOfConnectionStatus = Resource.MachineAccountControl_statusUnknown;
                    break;
                // 接続確立
                case ConnectionStatus.Connected:
                    logOfConnectionStatus = Resource.MachineAccountControl_statusConnected;
                    break;
                // 応答なし
                case ConnectionStatus.UnResponsible:
                    logOfConnectionStatus = Resource.MachineAccountControl_statusNotResponding;
                    break;
                // 無効
                case ConnectionStatus.Invalid:
                    logOfConnectionStatus = Resource.MachineAccountControl_statusInvalid;
                    break;
                // 認証不備
                case ConnectionStatus.UnAuthenticated:
                    logOfConnectionStatus = Resource.MachineAccountControl_statusNotAuthenticate;
                    break;
            }

            return logOfConnectionStatus;
        }

        /// <summary>
        /// 指定された固定文字列に.NET Frameworkの複合書式指定機能を使用して指定された
        /// オブジェクトの値を挿入した通常のログを出力します。
        /// </summary>
        /// <param name="message">複合書式指定文字列。</param>
        /// <param name="level">イベントログのレベル</param>
        /// <param name="attachDatas">指定された書式設定文字列に含まれている書式項目と同じ数のオブジェクトの配列。</param>
        protected void OutputUsualLog(string message, EventHistoryLevel level, params string[] attachDatas)
        {
            // 通常ログ通知
            StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(message, attachDatas), level, Progress));
        }

        /// <summary>
        /// 指定された固定文字列に.NET Frameworkの複合書式指定機能を使用して指定された
        /// オブジェクトの値を挿入した通常のログをリストに追加します。このメソッドは、DB変更のtransaction commit実行後に
        /// OutputUsualLogAfterDbCommitメソッドを実行することで、実際にログに出力されます。
        /// </summary>
        /// <param name="message">複合書式指定文字列。</param>
        /// <param name="level">イベントログのレベル</param>
        /// <param name="attachDatas">指定された書式設定文字列に含まれている書式項目と同じ数のオブジェクトの配列。</param>
        protected void RegistUsualLogAfterDbCommit(string message, EventHistoryLevel level, params string[] attachDatas)
        {
            // The message is formatted now, so the values are captured at registration time rather
            // than at output time.
            UsualLogMessagesAfterDbCommit.Add(new KeyValuePair<string,EventHistoryLevel>(string.Format(message, attachDatas), level));
        }

        /// <summary>
        /// RegistUsualLogAfterDbCommitメソッドに登録されたメッセージをログに出力します。
        /// </summary>
        protected void OutputUsualLogAfterDbCommit()
        {
            // Messages come out in list order. Invoke can insert an entry at index 0, which puts
            // the check-result summary ahead of port-change messages registered earlier.
            foreach(KeyValuePair<string, EventHistoryLevel> item in UsualLogMessagesAfterDbCommit)
            {
                // No attachDatas are passed, so the already formatted text goes through
                // string.Format a second time with an empty argument list.
                OutputUsualLog(item.Key, item.Value);
            }
        }

        /// <summary>
        /// 現状の進捗状態を0～100で取得・設定します。
        /// </summary>
        /// <remarks>
        /// 設定値が現状の進捗値よりも小さい場合、現在の進捗値は更新されません。
        /// </remarks>
        public override int Progress
        {
            get
            {
                return base.Progress;
            }
            protected internal set
            {
                // Progress never moves backwards. For example, with Progress at 40, setting 30
                // leaves it at 40.
                if (Progress > value)
                {
                    // 現状の値が設定値よりも大きい場合は更新しない
                    base.Progress = Progress;
                    return;
                }

                base.Progress = value;
            }
        }

        /// <summary>
        /// オプションの合計オペレーション数から、プロバイダ操作動作を実行するオブジェクトを作成します。
        /// </summary>
        /// <param name="totalOperationCount">このパーツ内で実行するプロバイダ操作の合計オペレーション数</param>
        /// <returns>ProviderOperationクラスのインスタンス</returns>
        protected ProviderOperation CreateProviderOperation(int totalOperationCount)
        {
            ProviderOperation providerOperation = new ProviderOperation(this);
            // The share of the 0–100 scale still open to this phase is the current cap minus what
            // has already been reached.
            int remainProgress = MaxProgress - Progress;
            // The guard stops a divide by zero when there are no operations or no progress share
            // left. If the share is smaller than the operation count, each operation still gets
            // at least 1 point. Example: a share of 3 across 5 operations.
            if (totalOperationCount > 0 && remainProgress > 0)
            {
                // パーツに割り当てられた残りの進捗数をオペレーション数で分割した進捗数が、
                // このオペレーションに充てられた進捗数
                int operationProgress = Math.Max(1, remainProgress / totalOperationCount);
                // The operation's total is expressed in units of operationProgress over the full
                // 0–100 range. For example, Progress 20, MaxProgress 70 and 5 operations give
                // remain 50 and operationProgress 10, so TotalOperationCount is 10 and
                // CompletedOperationCount starts at 2. After 5 more operations it reaches 7 of 10,
                // which matches the cap of 70.
                providerOperation.TotalOperationCount = 100 / operationProgress;
                if (Progress > 0)
                {
                    // At Progress 0 the completed count is left at the value the new
                    // ProviderOperation already has.
                    providerOperation.CompletedOperationCount = Progress / operationProgress;
                }
            }

            return providerOperation;
        }

        /// <summary>
        /// 指定されたプロバイダ処理を１増やします。
        /// パーツから指定できる値を超えた場合は指定できる最大値を超えないように制御します。
        /// </summary>
        /// <param name="providerOperation">プロバイダ操作実行用オブジェクト</param>
        /// <param name="totalOperationCount">合計プロバイダ操作実行数</param>
        protected void CountUpCompletedOperationCount(ProviderOperation providerOperation, int totalOperationCount)
        {
            // Increments only while the new count stays below totalOperationCount. For example, 3
            // with a total of 5 becomes 4, and 4 stays at 4.
            if (providerOperation.CompletedOperationCount + 1 < totalOperationCount)
            {
                providerOperation.CompletedOperationCount++;
            }
        }

        /// <summary>
        /// 指定された、処理の説明を書式化しプロバイダ開始のデバッグログを記録します。
        /// </summary>
        /// <param name="processExplanation">処理説明</param>
        /// <param name="attachDatas">処理説明に添付する情報</param>
        protected void OutputDebugLogForStart(string processExplanation, params string[] attachDatas)
        {
            // An empty explanation is neither logged nor pushed, so callers must pass a non-empty
            // one or the matching OutputDebugLogForEnd will pop an outer entry.
            if (string.IsNullOrEmpty(processExplanation))
            {
                return;
            }
            string formatedProcessExplanation = string.Format(processExplanation, attachDatas);
            Logger(DLevel.INFO, "Do! {0}", formatedProcessExplanation);

            // Each pushed explanation is popped by the next OutputDebugLogForEnd, so nested start
            // and end calls pair up last-in first-out. For example, Invoke wraps
            // getTargetProtocolsForCheck, which wraps GetProtocolsForTargetRange.
            processExplanationStack.Push(formatedProcessExplanation);
        }

        /// <summary>
        /// 指定された、発生した例外を書式化しプロバイダ例外発生のデバッグログを記録します。
        /// </summary>
        /// <param name="e">例外オブジェクト</param>
        protected void OutputDebugLogForException(Exception e)
        {
            // Only the exception type name is logged; the message and stack trace are not.
            Logger(DLevel.ERROR, "{0} occured!", e.GetType().Name);
        }

        /// <summary>
        /// プロバイダ終了のデバッグログを記録します。
        /// </summary>
        protected void OutputDebugLogForEnd()
        {
            OutputDebugLogForEnd(null);
        }

        /// <summary>
        /// プロバイダ終了のデバッグログを記録します。
        /// null以外のメッセージが与えられた場合は、上記メッセージにオプションとして追加記録されます。
        /// </summary>
        /// <param name="optionMessage">メッセージに付加する任意メッセージ</param>
        /// <param name="attachDatas">メッセージに添付する情報</param>
        protected void OutputDebugLogForEnd(string optionMessage, params string[] attachDatas)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // An end call with no pending start writes nothing.
            if (processExplanationStack.Count == 0)
            {
                return;
            }

            stringBuilder.Append(string.Format("Done! {0}", processExplanationStack.Pop()));
            if (optionMessage != null)
            {
                // The optional text is appended in parentheses. For example, "Done! X" becomes
                // "Done! X(result=IPMI,)".
                stringBuilder.Append(string.Format("({0})", string.Format(optionMessage, attachDatas)));
            }
            Logger(DLevel.INFO, stringBuilder.ToString());
        }

        /// <summary>
        /// 引数で指定されたオブジェクトの既知の型ヴァージョンを作成します。
        /// </summary>
        /// <typeparam name="T">オブジェクトの型</typeparam>
        /// <param name="original">クローン元のオブジェクト</param>
        /// <returns>引数で指定されたオブジェクトの既知の型ヴァージョン</returns>
        protected T clone<T>(T original) where T : new()
        {
            // The new() constraint allows an empty instance to be created before its properties
            // are copied.
            T cloneObj = new T();

            PropertyInfo[] properies = typeof(T).GetProperties();
            foreach (PropertyInfo propInfo in properies)
            {
                MethodInfo getMethodInfo = propInfo.GetGetMethod();
                MethodInfo setMethodInfo = propInfo.GetSetMethod();

                // Properties that lack either a public getter or a public setter are skipped, so
                // they keep the default values of the new instance.
                if (getMethodInfo == null || setMethodInfo == null)
                {
                    continue;
                }

                // This is a shallow, property-by-property copy: reference-type values end up
                // shared between the original and the clone.
                setMethodInfo.Invoke(cloneObj, new object[] { getMethodInfo.Invoke(original, null) });
            }

            return cloneObj;
        }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        protected MachineAccountControlBase()
        {
            // パーツ引数と必要なパーツの情報を追加
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            // Machine is the one required parameter registered here, and the machine is also
            // registered as a lock target for update. Subclasses add their own keys, such as
            // Account, TargetRange, Protocols and IsForce.
            PartsParamsDescription.Add(MACHINE, new ParamsDescription(Resource.MachineAccountControl_ParamDescription_Machine));

            // パーツの排他制御対象の情報を追加
            LockTarget.AddLockTargetKey(MACHINE, LockAction.Update, true);
        }

        /// <summary>
        /// パラメータに指定されたAssetIdを保持するロック対象リソースGUIDです。
        /// </summary>
        protected Guid lockAccountGuid = Guid.Empty;

        /// <summary>
        /// ユーザーが、エラーや例外が発生した際に処理を中断できるメカニズムを実装します。
        /// このメソッドを呼び出すとき、スレッドは呼び出し時にブロックされていてはいけません。
        /// </summary>
        public override void Cancel()
        {
            // collectObj is set only during Invoke's refresh step, so a cancel can reach a machine
            // refresh that is already running.
            if (collectObj != null)
            {
                collectObj.Cancel();
            }

            base.Cancel();
        }



        /// <summary>
        /// 必要な処理を実際に含んだメソッドです。
        /// 本メソッド内で、パーツの実際の処理を実装します。
        /// </summary>
        public override void Invoke()
        {
            // This start entry is paired with the OutputDebugLogForEnd near the end of Invoke.
            OutputDebugLogForStart("{0}.{1}", GetType().Name, MethodInfo.GetCurrentMethod().Name);

            // Holds the check results, each paired with a flag saying whether that protocol
            // already exists in the DB. This list is what WriteProtocols receives when the new
            // account is kept.
            List<KeyValuePair<Protocol, bool>> connectCheckedProtocols = new List<KeyValuePair<Protocol, bool>>();

            // Commit is reached only at the end of this block. An exception or a cancellation
            // anywhere before it leaves the block without a Commit call.
            using (Session = Cmdb.Default.GetTransaction())
            {
                // Phase 1 (DB read and protocol selection) may raise progress up to 20. Phase 2
                // (connection checks) goes up to 70, and phase 3 (writes) goes up to 100.
                MaxProgress = 20;
                // The DAOs come from the same Session, so subclass writes in WriteAccount,
                // WriteProtocols and UpdateProtocol join this transaction.
                AccountDao = Session.GetDao<Dao.MachineAccount>();
                ProtocolDao = Session.GetDao<Dao.Protocol>();

                // Cancellation is polled between steps and turns into an exception that skips the
                // commit.
                if (IsCanceled) ThrowCancelException();

                OutputDebugLogForStart("Read DB Account.");
                MachineAccount dbAccount = null;
                // With no lock GUID, nothing is read, and the account is treated as new
                // (IsAccountChanged returns true).
                if (lockAccountGuid != Guid.Empty)
                {
                    dbAccount = AccountDao.Read(lockAccountGuid);
                }

                // Setting Value to true is what enables NewAccount from here on.
                DbAccount = new KeyValuePair<MachineAccount, bool>(dbAccount, true);

                if (dbAccount != null)
                {
                    Logger(DLevel.INFO, "Found DbAccount! ({0})", LogOfAccountData(dbAccount));
                    // DbProtocols now refers to the stored account's own protocol list.
                    // UpdateProtocol compares against it, and getTargetProtocolsForCheck copies
                    // from it.
                    DbProtocols = dbAccount.Protocols;
                }
                OutputDebugLogForEnd();

                if (IsCanceled) ThrowCancelException();

                string logOfAccount;
                // When an existing account is changed, the log shows old --> parameter values,
                // with unsupplied parameter fields shown as they are. Otherwise it shows the
                // merged NewAccount.
                if (dbAccount != null && IsAccountChanged)
                {
                    logOfAccount = string.Format("({0}) --> ({1})", LogOfAccountData(dbAccount), LogOfAccountData(ParamOfAccount));
                }
                else
                {
                    logOfAccount = LogOfAccountData(NewAccount);
                }

                // LogOfPurpose is lower-cased here, so subclasses must override it with a non-null
                // value.
                OutputUsualLog(Resource.MachineAccountControl_Start, EventHistoryLevel.NORMAL, LogOfPurpose.ToLower(), logOfAccount);

                Logger(DLevel.INFO, "IsForce = " + ParamOfIsForce.ToString());
                Logger(DLevel.INFO, "IsAccountChanged = " + IsAccountChanged.ToString());
                string errDetail;
                // A subclass can veto the operation. Its message uses {0} for the machine name.
                if (IsFunctionContradiction(out errDetail))
                {
                    ThrowFailOperationException(string.Format(errDetail, ParamOfMachine.Name));
                }

                if (IsCanceled) ThrowCancelException();

                // Each entry pairs a protocol (a DB copy or a fresh candidate) with whether it is
                // already in the DB. Every entry has its status reset to UnKnown.
                List<KeyValuePair<Protocol, bool>> targetProtocols 
                    = new List<KeyValuePair<Protocol, bool>>(getTargetProtocolsForCheck());

                if (IsCanceled) ThrowCancelException();
                
                // Closes phase 1 at 20 and opens phase 2 with a cap of 70.
                Progress = MaxProgress;
                MaxProgress = 70;

                foreach (KeyValuePair<Protocol, bool> targetProtocol in targetProtocols)
                {
                    OutputDebugLogForStart("Connection check of {0}", targetProtocol.Key.AccountProtocol.ToString());

                    // Checks run on a copy, so targetProtocol.Key stays available as the fallback
                    // when a port change fails.
                    Protocol connectResult = clone<Protocol>(targetProtocol.Key);
                    {
                        //プロトコルのポートが変更になっていないか確認
                        bool isChangedPort = false;
                        // Port changes and parameter monitoring flags apply only in Specification
                        // mode, and only to protocols already stored in the DB.
                        if (ParamOfTarget == TargetRange.Specification && targetProtocol.Value)
                        {
                            Protocol paramProtocol = ParamOfProtocols.Find(p => connectResult.AccountProtocol == p.AccountProtocol);
                            
                            // A port of 0 in the parameter means "not given", and a port equal to
                            // the stored one means no change.
                            if (paramProtocol != null && paramProtocol.PortNo != connectResult.PortNo && paramProtocol.PortNo != 0)
                            {
                                Logger(DLevel.INFO, "PortNo change! (Old={0})", connectResult.PortNo);
                                isChangedPort = true;
                                
                                // 負でないポート番号が指定された場合は、そのポート番号ヲしようする
                                //（負のポート番号はデフォルトポートを意味する）
                                if (paramProtocol.PortNo < 0)
                                {
                                    // A negative port asks for the default port, taken from a
                                    // freshly constructed Protocol of the same type. For example,
                                    // -1 becomes new Protocol(type).PortNo.
                                    connectResult.PortNo = new Protocol(paramProtocol.AccountProtocol).PortNo;
                                }
                                else
                                {
                                    connectResult.PortNo = paramProtocol.PortNo;
                                }

                                OutputUsualLog(Resource.MachineAccountControl_DetectPortChange, EventHistoryLevel.NORMAL, connectResult.AccountProtocol.ToString(), connectResult.PortNo.ToString());
                            }

                            //指定されたMoolingEnableを反映
                            if (paramProtocol != null)
                            {
                                // The parameter's monitoring flag is applied whether or not the
                                // port changed.
                                connectResult.MonitoringEnable = paramProtocol.MonitoringEnable;
                            }
                        }

                        // The returned object may be connectResult with a new status, or a
                        // protocol object produced by a check operation.
                        connectResult = checkProtocol(connectResult);

                        //タスク実行時は接続診断の結果の成否を持って、UPDATEを実施するか判断する
                        //ただし、ポート番号変更で接続診断がFailのときは旧ポートを使用するようにする
                        if (IsAccountChanged)
                        {
                            // When the account is being changed, one rejected check is enough to
                            // discard the new account.
                            CancelNewAccount = isStatusFail(connectResult);
                        }
                        else
                        {
                            CancelNewAccount = false;
                            // When the account is unchanged and a port change fails its check, the
                            // entry reverts to the DB copy. That copy has the old port, and its
                            // status was reset to UnKnown.
                            if (isStatusFail(connectResult) && isChangedPort != false)
                            {
                                connectResult = targetProtocol.Key;
                                RegistUsualLogAfterDbCommit(Resource.MachineAccountControl_FailedChangePort, EventHistoryLevel.NORMAL, connectResult.AccountProtocol.ToString());
                            }
                            else if (isChangedPort)
                            {
                                // A successful port change is reported only after the commit, as
                                // old port to new port.
                                RegistUsualLogAfterDbCommit(Resource.MachineAccountControl_ChangePort, EventHistoryLevel.NORMAL, connectResult.AccountProtocol.ToString(), targetProtocol.Key.PortNo.ToString(), connectResult.PortNo.ToString());
                            }
                        }
                        
                        //DBにプロトコルステータスの変更しなかったプロトコルも 
                        //接続結果に登録しておく
                        connectCheckedProtocols.Add(new KeyValuePair<Protocol, bool>(connectResult, targetProtocol.Value));
                    }

                    // Pops the per-protocol entry pushed at the start of this iteration.
                    OutputDebugLogForEnd();

                    //一つでも認証失敗したら、次の接続診断は行わず、操作失敗で終わる
                    if (CancelNewAccount)
                    {
                        // Protocols after the rejected one are not checked.
                        Logger(DLevel.INFO, "NewAccount is invalid! Checking protocol is stop.");
                        break;
                    }
                }

                if (IsCanceled) ThrowCancelException();

                // Closes phase 2 at 70 and opens phase 3 with a cap of 100.
                Progress = MaxProgress;
                MaxProgress = 100;
                // When the new account is rejected, WriteProtocols receives the unchecked
                // targetProtocols, whose statuses are all UnKnown, instead of the partial check
                // results.
                if (!CancelNewAccount)
                {
                    //接続先情報の更新
                    WriteAccount();

                    // The success message is deferred, so it appears only once the commit has
                    // succeeded.
                    RegistUsualLogAfterDbCommit(Resource.MachineAccountControl_Success, EventHistoryLevel.NORMAL, LogOfPurpose, LogOfAccountType(NewAccount));

                    if (IsCanceled) ThrowCancelException();

                    //プロトコルステータスの更新
                    WriteProtocols(connectCheckedProtocols.ToArray());

                    // The check-result summary goes to the front of the deferred list, ahead of
                    // any port messages registered during the checks.
                    if (targetProtocols.Count > 0)
                    {
                        //接続チェック結果ログを先頭に追加
                        UsualLogMessagesAfterDbCommit.Insert(0, new KeyValuePair<string, EventHistoryLevel>(string.Format(Resource.MachineAccountControl_ReflectCheckResult, LogOfAccountType(NewAccount)), EventHistoryLevel.ADVISORY));
                    }
                }
                else
                {
                    //プロトコルステータスの更新
                    WriteProtocols(targetProtocols.ToArray());
                }

                if (IsCanceled) ThrowCancelException();

                // Deferred messages are written only after Commit returns, so they describe
                // changes that are stored in the DB.
                Session.Commit();
                OutputUsualLogAfterDbCommit();
            }

            // This runs after the transaction block, so the protocol statuses written for a
            // rejected account are committed before the failure is raised.
            if (CancelNewAccount)
            {
                ThrowFailOperationException(string.Format(Resource.MachineAccountControl_Fail, LogOfPurpose.ToLower(), LogOfAccountType(NewAccount)));
            }
            else
            {
                // The machine is refreshed only when an IPMI protocol was checked and found
                // Connected.
                if (connectCheckedProtocols.Exists(pair => pair.Key.AccountProtocol == AccountProtocolType.IPMI && pair.Key.ConnectStatus == ConnectionStatus.Connected))
                {
                    // 操作成功時は操作機器ロックを解除した上で情報収集を実行して、機器の最終情報を確定させる
                    if (lockAccountGuid != Guid.Empty)
                    {
                        // The lock on the account GUID is released before the refresh starts.
                        LockTarget.UnlockResource(lockAccountGuid);
                    }

                    OutputUsualLog(Resource.MachineAccountControl_RunRefreshMachine, EventHistoryLevel.NORMAL);

                    collectObj = new InformationCollectors();
                    MultiActionResult collectResult = collectObj.RefreshMachine(new Machine[] { ParamOfMachine }, CollectTargetMap.BiosCmosInfo | CollectTargetMap.IloBmcInfo | CollectTargetMap.Inventory, CollectPriority.FastFirst, false);
                    // A failed refresh is logged as critical but does not fail the part. Only a
                    // cancelled refresh raises an exception.
                    if (collectObj.IsCanceled || collectResult != MultiActionResult.Success)
                    {
                        OutputUsualLog(Resource.MachineAccountControl_FailedRefreshMachine, EventHistoryLevel.CRITICAL);
                        if (collectObj.IsCanceled)
                        {
                            ThrowCancelException();
                        }
                    }
                }
            }
            OutputDebugLogForEnd();

            // Marks the part as complete at 100.
            Progress = MaxProgress;
        }

        /// <summary>
        /// 機能矛盾がないかをチェックします。
        /// 機能矛盾判定時のエラー内容部分は、呼び元で利用される場合は{0}で機器名を参照するフォーマットで扱う必要があります。
        /// </summary>
        protected virtual bool IsFunctionContradiction(out string errDetail)
        {
            errDetail = null;
            // The base class reports no contradiction.
            return false;
        }

        /// <summary>
        /// 接続チェック対象となるプロトコルリストを取得します。
        /// </summary>
        /// <returns>接続チェック対象となるプロトコルおよびDBに登録済みかどうかのキーバリュー型リスト</returns>
        KeyValuePair<Protocol, bool>[] getTargetProtocolsForCheck()
        {
            OutputDebugLogForStart("{0}.{1}", GetType().Name, MethodInfo.GetCurrentMethod().Name);

            // The result can contain the same protocol type more than once, for example when two
            // provider operations both report IPMI.
            List<Protocol> targetProtocols = GetProtocolsForTargetRange(ParamOfTarget);

            List<Protocol> targetRangeProtocols = new List<Protocol>();
            foreach (Protocol protocol in targetProtocols)
            {
                // Duplicates are removed by AccountProtocol, and the first occurrence is kept.
                if (!targetRangeProtocols.Exists(p => p.AccountProtocol == protocol.AccountProtocol))
                {
                    targetRangeProtocols.Add(protocol);
                }
            }

            List<KeyValuePair<Protocol, bool>> targetProtocolsForCheck = new List<KeyValuePair<Protocol, bool>>();
            // DBに登録済みのプロトコルは、DBの情報のクローンを対象とする
            foreach (Protocol targetProtocol in targetRangeProtocols)
            {
                // A protocol not in the DB is used as-is, not copied, so the status reset below
                // changes that candidate object, for example a parameter protocol in Specification
                // mode.
                KeyValuePair<Protocol, bool> checkProtocol = new KeyValuePair<Protocol, bool>(targetProtocol, false);

                Protocol dbProtocol = DbProtocols.Find(p => p.AccountProtocol == targetProtocol.AccountProtocol);
                if (dbProtocol != null)
                {
                    // A stored protocol is replaced by a copy, so DbProtocols keeps the original
                    // values that UpdateProtocol compares against.
                    checkProtocol = new KeyValuePair<Protocol, bool>(clone<Protocol>(dbProtocol), true);
                }

                targetProtocolsForCheck.Add(checkProtocol);
                Logger(DLevel.INFO, "TargetProtocol set ={0}", checkProtocol.Key.AccountProtocol.ToString());
            }

            foreach (KeyValuePair<Protocol, bool> checkProtocol in targetProtocolsForCheck)
            {
                // Every check starts from UnKnown. This is also the status that is written if the
                // new account is rejected before a given protocol is checked.
                checkProtocol.Key.ConnectStatus = ConnectionStatus.UnKnown;
            }
            
            OutputDebugLogForEnd();

            return targetProtocolsForCheck.ToArray();
        }

        /// <summary>
        /// ターゲットレンジ（指定された値）に応じたプロトコルリストを取得します。
        /// </summary>
        /// <param name="targetRange">ターゲットレンジ（変更対象となるプロトコルの指定）</param>
        /// <returns>ターゲットレンジに応じたプロトコルのリスト</returns>
        protected virtual List<Protocol> GetProtocolsForTargetRange(TargetRange targetRange)
        {
            // This start entry is paired with the end call after the switch. Each provider
            // operation in the All case pushes and pops its own entry inside it.
            OutputDebugLogForStart("{0}.{1}", GetType().Name, MethodInfo.GetCurrentMethod().Name);

            Logger(DLevel.INFO, "TargetRange = {0}", targetRange.ToString());
            List<Protocol> result = new List<Protocol>();

            switch (targetRange)
            {
                // Auto
                case TargetRange.Auto:
                {
                    // Auto picks default protocols from the merged account's connect type.
                    result.AddRange(GetDefaultRangeProtocolsForMachine(ParamOfMachine, NewAccount.Type));
                    break;
                }
                // All
                case TargetRange.All:
                {
                    // All asks each provider operation for the protocols it supports, and collects
                    // the results into one list.
                    List<IGetProtocols> operationList = new List<IGetProtocols>(OperationFactory.GetProtcols(ParamOfMachine, NewAccount.Type));
                    // Progress for these operations is spread over the part's remaining phase-1
                    // share.
                    ProviderOperation providerOperation = CreateProviderOperation(operationList.Count);

                    foreach (IGetProtocols operation in operationList)
                    {
                        try
                        {
                            OutputDebugLogForStart(operation.GetType().FullName);
                            Operation = operation;
                            providerOperation.InvokeOperation<IGetProtocols>(operation);
                            CountUpCompletedOperationCount(providerOperation, operationList.Count);
                            // Protocols are added before deduplication, which happens in
                            // getTargetProtocolsForCheck.
                            result.AddRange(operation.SupportProtocols);

                            //取得結果のプロトコルリストをロギング
                            StringBuilder getProtocolResult = new StringBuilder();
                            foreach (Protocol protocol in operation.SupportProtocols)
                            {
                                getProtocolResult.Append(protocol.AccountProtocol.ToString() + ",");
                            }
                            OutputDebugLogForEnd("result={0}", getProtocolResult.ToString());
                        }
                        catch (Exception e)
                        {
                            OutputDebugLogForException(e);

                            // Critical exception types propagate. Any other failure is logged, and
                            // that operation simply contributes no protocols.
                            if (CriticalExceptions.Contains(e.GetType()))
                            {
                                throw;
                            }

                            // Pops the entry pushed at the start of this operation, because the
                            // end call in the try block was skipped.
                            OutputDebugLogForEnd();
                        }
                    }
                    break;
                }
                // Current
                case TargetRange.Current:
                {
                    // Current re-checks exactly the protocols already stored for the account.
                    result.AddRange(DbProtocols);
                    break;
                }
                // Specification
                case TargetRange.Specification:
                {
                    result.AddRange(ParamOfProtocols);
                    break;
                }
                // Middleware
                case TargetRange.Middleware:
                // Middleware and unknown ranges return an empty list, so no checks run, and
                // WriteProtocols gets an empty set.
                default:
                {
                    break;
                }
            }

            OutputDebugLogForEnd();
            return result;
        }

        /// <summary>
        /// TargetRangeにAutoが指定されたときに必要な、機器デフォルトのプロトコルリストを取得します。
        /// </summary>
        /// <param name="machine">対象機器</param>
        /// <param name="type">目標の接続情報の種類</param>
        /// <returns>機器デフォルトのプロトコルリスト</returns>
        List<Protocol> GetDefaultRangeProtocolsForMachine(Machine machine, ConnectType type)
        {
            List<Protocol> targetProtocols = new List<Protocol>();

            switch (type)
            {
                //BMCの接続の場合
                case ConnectType.IpmiOrSsh:
                {
                    // 対象外の種別の機器でなければ、IPMIのプロトコルを付加する。
                    if (((int)machine.Type & 0x30000) == 0)
                    {
                        // IPMI is added only when the machine type has none of the masked bits
                        // set.
                        Protocol ipmiProtocol =new Protocol(AccountProtocolType.IPMI);
                        // The monitoring default is read in its own short transaction, separate
                        // from Session.
                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            Dao.GeneralParameter generalParameter = session.GetDao<Dao.GeneralParameter>();
                            BmcAliveMonitoringConfiguration bmcAlive = new BmcAliveMonitoringConfiguration();
                            bmcAlive.BmcDefaultEnableMonitor = generalParameter.GetParameter(BmcAliveMonitoringConfiguration.GetName(()=>bmcAlive.BmcDefaultEnableMonitor), true);
                            ipmiProtocol.MonitoringEnable = bmcAlive.BmcDefaultEnableMonitor;
                        }
                        targetProtocols.Add(ipmiProtocol);
                    }
                    break;
                }
                //ESMPROの場合
                case ConnectType.EsmProOrWindows:
                {
                    // 管理対象OSを持たない種別の機器でなければ、ESMPROのプロトコルを付加する。
                    if (((int)machine.Type & 0x20000) == 0)
                    {
                        // The second connect type adds its own protocol only when the single
                        // masked bit is clear.
                        Protocol esmProProtocol = new Protocol(AccountProtocolType.ESMPRO);
                        targetProtocols.Add(esmProProtocol);
                    }

                    break;
                }
                //それ以外の場合は何も返さない
                default:
                {
                    break;
                }
            }

            // Connect types not listed in the switch get an empty list.
            return targetProtocols;
        }

        /// <summary>
        /// 接続チェックを行います。
        /// </summary>
        /// <param name="targetProtocol">接続チェック対象となるプロトコル情報</param>
        /// <returns>接続チェックを実行してステータスを反映したプロトコル情報</returns>
        Protocol checkProtocol(Protocol targetProtocol)
        {
            OutputDebugLogForStart("{0}.{1}", GetType().Name, MethodInfo.GetCurrentMethod().Name);
            OutputUsualLog(Resource.MachineAccountControl_CheckProtocolStart, EventHistoryLevel.ADVISORY, LogOfProtocolType(targetProtocol));

            // The check is a chain of provider operations built for this machine, merged account
            // and protocol.
            List<ICheckProtocol> operationList = new List<ICheckProtocol>(OperationFactory.CheckProtocol(ParamOfMachine, NewAccount, targetProtocol));
                
            // 接続チェックで例外が発生した場合は、targetProtocolのステータスを書き換えて結果とする
            Protocol result = targetProtocol;
            // If the list is empty, no operation runs, and the input is returned with its UnKnown
            // status, which isStatusFail treats as a failure.
            ProviderOperation providerOperation = CreateProviderOperation(operationList.Count);
            foreach (ICheckProtocol operation in operationList)
            {
                OutputDebugLogForStart(operation.GetType().FullName);
                try
                {
                    Operation = operation;
                    providerOperation.InvokeOperation<ICheckProtocol>(operation);
                    CountUpCompletedOperationCount(providerOperation, operationList.Count);
                    // Each operation's protocol becomes the current result. For example, if the
                    // second of three returns UnAuthenticated, the third never runs and the result
                    // is UnAuthenticated.
                    result = operation.Protocol;
                    Logger(DLevel.DEBUG, "result={0}", result.ConnectStatus.ToString());

                    //終了判定
                    //接続できなかった時点で状態値を確定する
                    if (result.ConnectStatus != ConnectionStatus.Connected)
                    {
                        break;
                    }
                }
                catch (InvalidStateException e)
                {
                    OutputDebugLogForException(e);
                    // The failure status is written onto the caller's object, which is the copy
                    // made in Invoke.
                    result = targetProtocol;
                    result.ConnectStatus = ConnectionStatus.Invalid; //[Note] 前提条件チェックの結果、操作不可発覚時
                    break; // タイムアウトはしないのでスリープ無し
                }
                catch (Exception e)
                {
                    OutputDebugLogForException(e);
                    // A critical exception type propagates, but the finally block still pops this
                    // operation's debug entry.
                    if (CriticalExceptions.Contains(e.GetType()))
                    {
                        throw;
                    }

                    result = targetProtocol;
                    // Any other exception ends the chain with UnKnown, which counts as a
                    // rejection.
                    result.ConnectStatus = ConnectionStatus.UnKnown;
                    break;
                }
                finally
                {
                    // Runs on success, on break and on rethrow, so each start pushed in this loop
                    // is popped.
                    OutputDebugLogForEnd();
                }
            }

            // Logs the final status of the protocol, whichever object holds it.
            OutputUsualLog(Resource.MachineAccountControl_CheckProtocolEnd, EventHistoryLevel.ADVISORY, LogOfProtocolType(result), LogOfConnectionStatus(result.ConnectStatus));
            OutputDebugLogForEnd();

            return result;
        }

        /// <summary>
        /// 接続先情報を作成または更新します。
        /// </summary>
        protected virtual void WriteAccount()
        {
        }

        /// <summary>
        /// プロトコルステータスを更新します。
        /// </summary>
        /// <param name="newProtocols">接続チェックによって発覚したProtocol情報が格納されたパラメータ</param>
        protected virtual void WriteProtocols(KeyValuePair<Protocol, bool>[] newProtocols)
        {
        }

        /// <summary>
        /// DBのプロトコルデータを更新します。
        /// </summary>
        /// <param name="newProtocol">更新するプロトコルデータ</param>
        /// <returns>更新した場合はtrue</returns>
        protected bool UpdateProtocol(Protocol newProtocol)
        {
            // The stored counterpart is matched by protocol type only.
            Protocol dbProtocol = DbProtocols.Find(p => p.AccountProtocol == newProtocol.AccountProtocol);

            if (dbProtocol != null)
            {
                // The identities must match, too. When they don't, no update happens, and the
                // method falls through to the "isn't updated" log and returns false.
                if (dbProtocol.ParentId == newProtocol.ParentId &&
                    dbProtocol.ElementId == newProtocol.ElementId)
                {
                    // Any difference in these fields triggers an update. For example, a change in
                    // ConnectStatus alone from Connected to UnKnown is enough.
                    if (dbProtocol.AuthType != newProtocol.AuthType ||
                        dbProtocol.ConnectStatus != newProtocol.ConnectStatus ||
                        dbProtocol.Enable != newProtocol.Enable ||
                        dbProtocol.Encryption != newProtocol.Encryption ||
                        dbProtocol.EndPointType != newProtocol.EndPointType ||
                        dbProtocol.PortNo != newProtocol.PortNo ||
                        dbProtocol.ProtocolOption != newProtocol.ProtocolOption ||
                        dbProtocol.Secure != newProtocol.Secure ||
                        dbProtocol.Version != newProtocol.Version ||
                        dbProtocol.MonitoringEnable != newProtocol.MonitoringEnable)
                    {
                        //プロトコルの更新が必要
                        ProtocolDao.Update(newProtocol);
                        Logger(DLevel.INFO, "Protocol is updated! ({0}, OldStatus = {1}, NewStatus = {2})", newProtocol.AccountProtocol.ToString(), dbProtocol.ConnectStatus.ToString(), newProtocol.ConnectStatus.ToString());
                        // true means a DB update was issued through ProtocolDao in the current
                        // Session.
                        return true; //・・・※1
                    }
                }
            }
            else
            {
                // プロトコルステータスは更新しない
                return false;
            }
            // ※1のときはtrueで返しているので、falseはprot値変更なし
            Logger(DLevel.INFO, "Protocol isn't updated! ({0}, Status = {1})", newProtocol.AccountProtocol.ToString(), dbProtocol.ConnectStatus.ToString());
            // false here means the protocol was found but was either unchanged or had a different
            // identity.
            return false;
        }

        // すべてのプロバイダ操作声酒井の前に発生することを許可しない、例外クラスのリスト
        private static readonly Type[] criticalExceptions = new Type[] { 
            typeof(System.TimeoutException), 
            typeof(CmdbOperationException), 
            typeof(ZenvoNor.ActionSequence.CancelException) 
        };
    }
}
