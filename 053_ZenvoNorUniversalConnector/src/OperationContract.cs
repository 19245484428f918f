/*
 * Runs one service operation as a fixed sequence. Invoke starts logging, then CheckCondition
 * confirms a logged-on account, creates the event data and checks account-type permission.
 * ValidateParameter then checks the entries in ParameterList. When CheckRolePermission is true,
 * CheckApiAuthority runs next. After that the subclass's InvokeImpl produces the result, which
 * RoleUtility can filter. Any exception becomes a FaultException, and the finally block closes the
 * event and the log. LockResource and UnlockResource reserve and release resource Guids through a
 * reservation store opened in GlobalOpenOrCreate mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.Text;
using System.Threading;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 即時操作要求IFを実装するクラス
    /// </summary>
    /// <typeparam name="T">
    /// 処理結果の型を指定する。
    /// </typeparam>
    internal abstract class OperationContract<T> : IOperationContract<T>
    {
        /// <summary>
        /// 未検出エラー用リソースキー
        /// </summary>
        private const string AccountNotFoundResourceKey = "ArgumentExceptionMessageAccountNotFound";
        /// <summary>
        /// 予約失敗エラー用リソースキー
        /// </summary>
        private const string InvalidOperationResourceKey = "ExecuteExceptionInvalidOperation";
        /// <summary>
        /// 引数チェック失敗エラーキー
        /// </summary>
        protected const string ArgumentExceptionResourceKey = "ArgumentExceptionMessage";

        /// <summary>
        /// このメソッドの実行に必要な権限を取得する
        /// </summary>
        protected abstract UserAccountType Authority
        {
            // The account type this operation requires. CheckCondition wraps it in an Authority
            // object, and CheckApiAuthority passes it to RoleUtility.
            get;
        }

        /// <summary>
        /// メソッド実行の本体
        /// </summary>
        /// <returns>
        /// 処理結果
        /// </returns>
        protected abstract T InvokeImpl();

        /// <summary>
        /// 処理名を取得する
        /// </summary>
        /// <returns>処理名</returns>
        protected virtual string Name
        {
            get
            {
                // Uses the runtime type, so the name comes from the concrete subclass. A subclass
                // named GetFoo logs as "GetFoo", and PrivilegeKeyword also defaults to "GetFoo".
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// 実行ログの採取フラグを取得する
        /// </summary>
        protected virtual bool Logging
        {
            get
            {
                // When false, Invoke skips the start and complete log calls, and CheckCondition
                // skips its thread and session debug line.
                return true;
            }
        }

        /// <summary>
        /// イベント登録の有無を取得する
        /// </summary>
        protected virtual bool UseEvent
        {
            get
            {
                // Even when false, CheckCondition still creates EventData. With false,
                // SetEventInfo, CreateEventHistory and EndEvent are skipped, and InformationLog
                // writes nothing.
                return false;
            }
        }

        /// <summary>
        /// パラメータリストを取得する
        /// </summary>
        protected Dictionary<string, object> ParameterList
        {
            get
            {
                // Returns the one stored dictionary, so entries added through this property are
                // the ones ValidateParameter checks.
                return this.parameterList;
            }
        }

        /// <summary>
        /// イベントデータを取得する
        /// </summary>
        protected UniversalConnectorEvent EventData
        {
            // Assigned only in CheckCondition. It stays null if that method throws on a missing
            // account first, which is why the finally block checks for null.
            get;
            private set;
        }

        /// <summary>
        /// カルチャー情報を取得する
        /// </summary>
        protected CultureInfo Culture
        {
            get
            {
                return CultureInfo.CurrentCulture;
            }
        }

        /// <summary>
        /// RoleManagementプロパティチェックの有無を取得する
        /// </summary>
        protected virtual bool CheckRolePermission
        {
            get
            {
                // Chooses between two permission checks. When false, CheckCondition runs the
                // account-type check. When true, that check is skipped and Invoke calls
                // CheckApiAuthority instead.
                return false;
            }
        }

        /// <summary>
        /// 該当するリソースの取得を許可するかどうかを取得する
        /// </summary>
        protected virtual bool RoleFilterResource
        {
            get
            {
                // When true, Invoke passes the InvokeImpl result through
                // RoleUtility.CheckAccessAuthorityToResources before returning it.
                return true;
            }
        }

        /// <summary>
        /// API権限違反の場合、例外をスローするかどうかを取得する
        /// </summary>
        protected virtual bool ThrowExceptionNoAuthority
        {
            get
            {
                // Passed unchanged as the last argument of RoleUtility.CheckApiExecutionAuthority.
                return true;
            }
        }

        /// <summary>
        /// 含まれているリソース権限チェック処理の場合、権限キーワードを取得する
        /// </summary>
        protected virtual string PrivilegeKeyword
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// 対象リソースIDの配列を取得する
        /// </summary>
        protected virtual List<Guid> TargetResourceIdList
        {
            get
            {
                // The default returns a fresh empty list, so CheckApiAuthority exits early without
                // calling RoleUtility.
                return new List<Guid>();
            }
        }

        /// <summary>
        /// 対象リソースIDをチェックする
        /// </summary>
        protected virtual ElementType TargetResourceType
        {
            get
            {
                return new ElementType();
            }
        }

        /// <summary>
        /// 処理内で使用する対象リソースIDの配列
        /// </summary>
        protected virtual List<Guid> VerifiedTargetResourceIdList
        {
            get
            {
                // A null backing field yields a new empty list each time. That list is not stored,
                // so anything added to it is lost.
                if (this.m_VerifiedTargetResourceIdList == null)
                {
                    return new List<Guid>();
                }

                return this.m_VerifiedTargetResourceIdList;
            }
            set
            {
                // Written by CheckApiAuthority, which can store null when TargetResourceIdList
                // returns null.
                this.m_VerifiedTargetResourceIdList = value;
            }
        }

        /// <summary>
        /// 操作を実行する
        /// </summary>
        /// <returns>実行結果(成功/失敗)</returns>
        public T Invoke()
        {
            // ログ採取(開始)
            if (this.Logging)
            {
                // This call sits outside the try, so the CompleteLogging in finally runs only
                // after StartLogging has returned.
                Logger.StartLogging(this.Name);
            }

            try
            {
                // 妥当性, 権限のチェック
                this.CheckCondition();
                // Order matters here. Account and authority failures surface before parameter
                // errors. Both checks complete before InvokeImpl runs.
                this.ValidateParameter();

                // ロールIF権威加入チェック
                if (this.CheckRolePermission)
                {
                    // Fills VerifiedTargetResourceIdList before InvokeImpl, so the body can read
                    // the verified IDs.
                    this.CheckApiAuthority();
                }

                if (!this.RoleFilterResource)
                {
                    // 結果取得
                    return this.InvokeImpl();
                }
                else
                {
                    T ret;

                    // 結果取得
                    ret=this.InvokeImpl();

                    //返却可能なリソースのみ抽出する
                    return RoleUtility.CheckAccessAuthorityToResources(ret);
                }                
            }
            catch (ArgumentNullException ane)
            {
                // This catch must precede the ArgumentException catch because
                // ArgumentNullException derives from it. The detail becomes a plain
                // ArgumentException with the same message, while the fault code keeps
                // "ArgumentNullException".
                Logger.DebugLogging(DLevel.UNEXPECTED, "--- MethodName : " + Name);
                Logger.ExceptionDetailLogging(ane);

                ArgumentException exception = new ArgumentException(
                    ane.Message);

                throw new FaultException<ArgumentException>(
                    exception,
                    new FaultReason(exception.Message),
                    new FaultCode(ane.GetType().Name));
            }
            catch (ArgumentException ae)
            {
                // Handles validation and account-not-found errors. The original exception is the
                // fault detail, and its runtime type name is the fault code.
                Logger.DebugLogging(DLevel.UNEXPECTED, "--- MethodName : " + Name);
                Logger.ExceptionDetailLogging(ae);

                throw new FaultException<ArgumentException>(
                    ae,
                    new FaultReason(ae.Message),
                    new FaultCode(ae.GetType().Name));
            }
            catch (Exception e)
            {
                // Handles everything else, such as InvalidOperationException from LockResource or
                // a FaultException thrown by InvokeImpl. Only the message is carried into an
                // ExecuteException, and the original type name becomes the fault code.
                Logger.DebugLogging(DLevel.UNEXPECTED, "--- MethodName : " + Name);
                Logger.ExceptionDetailLogging(e);

                ExecuteException exception = new ExecuteException(e.Message);

                throw new FaultException<ExecuteException>(
                    exception,
                    new FaultReason(exception.Message),
                    new FaultCode(e.GetType().Name));
            }
            finally
            {
                // イベントログ出力
                if (this.EventData != null && this.UseEvent)
                {
                    // Runs on both success and failure, but only once CheckCondition has created
                    // EventData and events are enabled.
                    this.EventData.EndEvent();
                }

                // ログ採取(終了)
                if (this.Logging)
                {
                    Logger.CompleteLogging(this.Name);
                }
            }
        }

        /// <summary>
        /// メソッドの実行前にアカウントの妥当性や権限をチェックする
        /// </summary>
        protected virtual void CheckCondition()
        {
            // セッションIDを取得
            string sessionId = UserManagement.CurrentSessionId;

            // 実行対象アカウント情報を取得
            UserAccount account = UserManagement.GetLogOnUser();

            // 情報取得に失敗した場合は例外
            if (account == null)
            {
                // Invoke turns this ArgumentException into a FaultException<ArgumentException>.
                throw new ArgumentException(this.GetLocalizedMessage(AccountNotFoundResourceKey));
            }

            // リソース情報
            int resourceId = Thread.CurrentThread.ManagedThreadId;
            // Builds a line such as "Thread Id [ 7 ]". When a session ID exists, it appends " :
            // SessionId = " and the ID.
            if (this.Logging)
            {
                string resourceInfo = "Thread Id [ " + resourceId.ToString() + " ]";
                if (!string.IsNullOrEmpty(sessionId))
                {
                    resourceInfo += " : SessionId = " + sessionId;
                }
                Logger.DebugLogging(DLevel.INFO, resourceInfo);
            }

            // イベントデータ作成
            this.EventData = new UniversalConnectorEvent();
            // EventData is assigned a new object before this check, whether or not events are
            // enabled.
            if (this.UseEvent)
            {
                this.EventData.SetEventInfo();
                this.EventData.CreateEventHistory(account.Name, Utility.GetJobHistoryOutline(this.Name), account.LoginIPAddress);
            }

            // 操作権限のチェック
            if (!this.CheckRolePermission)
            {
                // Runs only when CheckRolePermission is false, so exactly one of this check or
                // CheckApiAuthority applies to an operation.
                Authority authority = new Authority(this.Authority);
                authority.CheckPermission(account.Authority);
            }
        }

        /// <summary>
        /// API権限チェックを行う
        /// </summary>
        protected virtual void CheckApiAuthority()
        {
            // A null or empty target list is copied as it is, without a RoleUtility call.
            if (this.TargetResourceIdList == null
                || this.TargetResourceIdList.Count == 0)
            {
                this.VerifiedTargetResourceIdList = this.TargetResourceIdList;
                return;
            }

            // The returned list replaces the verified IDs. ThrowExceptionNoAuthority is passed
            // through to RoleUtility.
            this.VerifiedTargetResourceIdList = RoleUtility.CheckApiExecutionAuthority(
                this.PrivilegeKeyword,
                this.TargetResourceIdList,
                this.TargetResourceType,
                this.Authority,
                this.ThrowExceptionNoAuthority);
        }

        /// <summary>
        /// 指定値のチェックを行う
        /// </summary>
        protected virtual void ValidateParameter()
        {
            // Rejects an entry that is null, Guid.Empty, an empty array, or an empty generic
            // collection. For example, "targetId" mapped to Guid.Empty gives the localized message
            // formatted with "targetId". Empty strings and other values pass.
            foreach (string name in this.ParameterList.Keys)
            {
                object parameter = this.ParameterList[name];

                if (parameter == null)
                {
                    throw new ArgumentException(string.Format(this.GetLocalizedMessage(ArgumentExceptionResourceKey), name));
                }

                Type type = parameter.GetType();

                if (type == typeof(Guid)
                    && ((Guid)parameter) == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(this.GetLocalizedMessage(ArgumentExceptionResourceKey), name));
                }

                if (type.IsArray
                    && ((Array)parameter).Length <= 0)
                {
                    throw new ArgumentException(string.Format(this.GetLocalizedMessage(ArgumentExceptionResourceKey), name));
                }

                // GetInterface matches the non-generic ICollection by name. So only generic types
                // that also implement it, such as List<T> or Dictionary<K,V>, get the count check.
                if (type.IsGenericType
                    && type.GetInterface("ICollection") != null)
                {
                    System.Collections.ICollection collection = parameter as System.Collections.ICollection;

                    if (collection.Count <= 0)
                    {
                        throw new ArgumentException(string.Format(this.GetLocalizedMessage(ArgumentExceptionResourceKey), name));
                    }
                }
            }
        }

        /// <summary>
        /// 資源にロックをかける
        /// </summary>
        /// <param name="targets">ロックをかける対象</param>
        /// <returns>予約に成功した情報の配列</returns>
        protected ZenvoNor.Model.Reservation[] LockResource(params Guid[] targets)
        {
            // Each target gets one reservation, with the current managed thread ID as its owner
            // string.
            List<ZenvoNor.Model.Reservation> token = new List<ZenvoNor.Model.Reservation>();

            // Null or no targets return an empty array without opening the reservation store.
            if (targets == null || targets.Length == 0)
            {
                return token.ToArray();
            }

            foreach (Guid target in targets)
            {
                ZenvoNor.Model.Reservation lockInfo = new ZenvoNor.Model.Reservation(
                    target,
                    Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.CurrentCulture));

                token.Add(lockInfo);
            }

            // All tokens go to a single TryCreate call. A false result throws
            // InvalidOperationException, which Invoke reports as an ExecuteException fault.
            using (ZenvoNor.Reservation lockCmd = new ZenvoNor.Reservation(MappedFileMode.GlobalOpenOrCreate))
            {
                if (!lockCmd.TryCreate(token.ToArray()))
                {
                    throw new InvalidOperationException(
                        this.GetLocalizedMessage(InvalidOperationResourceKey));
                }
            }

            // Returns the created tokens. These are what UnlockResource expects in order to
            // release the same reservations.
            return token.ToArray();
        }

        /// <summary>
        /// 資源にかけたロックを解除する
        /// </summary>
        /// <param name="reserved">ロックを解除する情報</param>
        protected void UnlockResource(params ZenvoNor.Model.Reservation[] reserved)
        {
            // Null or empty input returns without opening the reservation store.
            if (reserved == null || reserved.Length == 0)
            {
                return;
            }

            using (ZenvoNor.Reservation lockCmd = new ZenvoNor.Reservation(MappedFileMode.GlobalOpenOrCreate))
            {
                lockCmd.Delete(reserved);
            }
        }

        /// <summary>
        /// イベントログ出力を行う
        /// </summary>
        /// <param name="level">重要度</param>
        /// <param name="message">メッセージ</param>
        protected void InformationLog(EventHistoryLevel level, string message)
        {
            // Uses the EventData created by CheckCondition, so calls made before it runs pass null
            // and write nothing.
            this.InformationLog(this.EventData, level, message);
        }

        /// <summary>
        /// イベントログ出力を行う
        /// </summary>
        /// <param name="ucEvent">イベントデータ</param>
        /// <param name="level">重要度</param>
        /// <param name="message">メッセージ</param>
        protected void InformationLog(UniversalConnectorEvent ucEvent, EventHistoryLevel level, string message)
        {
            // Output needs both events enabled and a non-null event, because the log entry is
            // keyed by ucEvent.ID.
            if (!this.UseEvent
                || ucEvent == null)
            {
                return;
            }

            // イベントログ出力
            ManagementLog.InformationLog(ucEvent.ID, level, message);
        }

        /// <summary>
        /// リソース文字列をローカライズ済み文字列に変換する
        /// </summary>
        /// <param name="name">リソース名</param>
        /// <returns>ローカライズ後の文字列</returns>
        protected string GetLocalizedMessage(string name)
        {
            // Looks up the key in the generated resource class using the thread's current culture.
            return Resource.ResourceManager.GetString(name, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// パラメータリスト格納先
        /// </summary>
        private Dictionary<string, object> parameterList = new Dictionary<string, object>();

        /// <summary>
        /// 検証済み対象リソースIDの配列
        /// </summary>
        private List<Guid> m_VerifiedTargetResourceIdList = new List<Guid>();
    }
}
