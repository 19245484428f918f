/*
 * Defines the abstract base for job steps ("parts") that a sequence runs one after another. A
 * caller passes a job id, a stage number and a parameter dictionary to SetPartsParameter, which
 * checks it against the keys a subclass declared in ParamKeyList and then keeps that same
 * dictionary as the part's working state. Results are written back into it through SetReturnValue.
 * Locking goes through a LockAgent, with Lock and Unlock wrapped around Invoke. Progress and
 * status text changes are raised as events, and CallPart uses the same events to run a nested part
 * and relay its state and cancellation. Parameters are dumped to the log by reflection with
 * password values masked, and the Throw helpers log a message before throwing with Source set to
 * the part name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ZenvoNor.Provider;
using System.Net;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Each concrete part supplies Invoke and fills ParamKeyList, PartsParamsDescription and the
    /// constraint list in its own constructor; the base constructor runs first and names the part
    /// after its runtime type.
    /// </summary>
    public abstract class PartBase
    {
        /// <summary>
        /// ジョブのステータスが変更した際に通知するイベント
        /// </summary>
        public event EventHandler ProgressEventHandler
        {
            // The event stores its handlers in the private progressEventHandler field, so the
            // Progress setter can test that field for null and invoke it directly.
            add { progressEventHandler += value; }
            remove { progressEventHandler -= value; }
        }

        /// <summary>
        /// ジョブIDを取得する
        /// </summary>
        public string JobId
        {
            get { return jobId; }
            // JobId is assigned by SetPartsParameter; until then it is null, and log calls made
            // earlier pass a null job id.
            protected set { jobId = value; }
        }

        /// <summary>
        /// “ステージ番号”を取得する
        /// </summary>
        public int Stage
        {
            // Read-only from outside; the backing field is protected and is set only by
            // SetPartsParameter in this class.
            get { return stage; }
        }

        /// <summary>
        /// “進行度”を取得する。
        /// </summary>
        public virtual int Progress
        {
            get { return progress; }
            // The setter is protected internal, so code in this assembly can drive progress, as
            // CallPart does when it copies a child part's progress into its parent.
            protected internal set
            {
                bool rise = false;
                // An event is raised only on a real change: setting 40 when the value is 40 stores
                // it and stays silent, while 40 to 55 notifies subscribers once.
                if (progress != value)
                {
                    rise = true;
                }
                progress = value;

                // Exceptions thrown by a subscriber are caught and discarded, so a failing
                // listener does not interrupt the part that reported progress.
                try
                {
                    if (rise && progressEventHandler != null)
                    {
                        progressEventHandler(this, EventArgs.Empty);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// “Part重み”を取得する。
        /// </summary>
        public virtual int Weight
        {
            // Defaults to 1 through the field initializer; subclasses change it through the
            // protected setter or an override.
            get { return weight; }
            protected set { weight = value; }
        }

        /// <summary>
        /// “処理開始”イベント
        /// </summary>
        public virtual int EventStart
        {
            // Like the other event id properties below, this starts at 0 and is changed only by a
            // subclass through its protected setter or an override.
            get { return eventStart; }
            protected set { eventStart = value; }
        }

        /// <summary>
        /// “処理完了”イベント
        /// </summary>
        public virtual int EventEnd
        {
            get { return eventEnd; }
            protected set { eventEnd = value; }
        }

        /// <summary>
        /// “エラー発生時の処理”イベント
        /// </summary>
        public virtual int EventError
        {
            get { return eventError; }
            protected set { eventError = value; }
        }

        /// <summary>
        /// “キャンセル時の処理”イベント
        /// </summary>
        public virtual int EventCancel
        {
            get { return eventCancel; }
            protected set { eventCancel = value; }
        }

        /// <summary>
        /// “Stage説明”を変更した際に通知するイベント
        /// </summary>
        public event EventHandler StatusDescriptionEventHandler
        {
            add { statusDescriptionEventHandler += value; }
            remove { statusDescriptionEventHandler -= value; }
        }

        /// <summary>
        /// “Stage説明”を取得する
        /// </summary>
        public virtual string StatusDescription
        {
            get { return statusDescription; }
            // A change is written to the log even when nothing subscribes, and the log call runs
            // outside the try, so only exceptions from subscribers are discarded.
            set
            {
                bool rise = false;
                // Assigning the same text again neither logs nor notifies, which keeps repeated
                // status messages from flooding the log.
                if (statusDescription != value)
                {
                    rise = true;
                }
                statusDescription = value;
                if (rise)
                {
                    PartsLog.Logger(JobId, DLevel.INFO, PartMessageId, string.Format("{0} {1}", this.partsName, this.statusDescription));
                    if (statusDescriptionEventHandler != null)
                    {
                        try
                        {
                            statusDescriptionEventHandler(this, EventArgs.Empty);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// “Stage説明２”を変更した際に通知するイベント
        /// </summary>
        public event EventHandler StatusDescriptionWithLevelEventHandler
        {
            add { statusDescriptionWithLevelEventHandler += value; }
            remove { statusDescriptionWithLevelEventHandler -= value; }
        }

        /// <summary>
        /// “Stage説明２”を取得する
        /// </summary>
        public virtual void StatusDescriptionWithLevel(object source, MessageEventArgs args)
        {
            // Null args or a null message are ignored silently, so nothing is stored, logged or
            // raised.
            if (args == null)
            {
                return;
            }

            if (args.Message == null)
            {
                return;
            }

            // The field is written directly instead of through StatusDescription, so
            // StatusDescriptionEventHandler does not fire and there is no change check. Every call
            // is logged, even when the text repeats, and the level is appended to the log line.
            statusDescription = args.Message;
            PartsLog.Logger(JobId, DLevel.INFO, PartMessageId, string.Format("{0} {1} {2}", this.partsName, args.Message, args.Level.ToString()));
            if (statusDescriptionWithLevelEventHandler != null)
            {
                try
                {
                    // The original MessageEventArgs is passed on unchanged, so listeners receive
                    // the level and progress values the sender supplied.
                    statusDescriptionWithLevelEventHandler(this, args);
                }
                catch { }
            }
        }

        /// <summary>
        /// キャンセルの有無を取得する
        /// </summary>
        public bool IsCanceled
        {
            // Cancel sets this to true and nothing in this class sets it back, so a subclass reads
            // it to stop its own work.
            get { return isCanceled; }
            protected set { isCanceled = value; }
        }

        /// <summary>
        /// “Parts名称”を取得する
        /// </summary>
        public string PartsName
        {
            // Comes from GetType().Name in the constructor; a subclass named CopyPart reports
            // "CopyPart" with no namespace.
            get { return partsName; }
        }

        /// <summary>
        /// “Parts概要”を取得する
        /// </summary>
        public string PartsSummary
        {
            get { return partsSummary; }
            protected set { partsSummary = value; }
        }

        /// <summary>
        /// “要求種別”を取得する
        /// </summary>
        public RequestType RequestType
        {
            get { return requestType; }
        }

        /// <summary>
        /// “Parts説明”を取得する
        /// </summary>
        public string PartsDescription
        {
            get { return partsDescription; }
            protected set { partsDescription = value; }
        }
        /// <summary>
        /// “パラメータ“を保持するプロパティ
        /// </summary>
        protected Dictionary<string, object> PartsParams
        {
            // After SetPartsParameter this is the caller's dictionary object itself, so values
            // stored here, including those from SetReturnValue, are visible to whoever passed it
            // in.
            get { return partsParams; }
            set { partsParams = value; }
        }

        /// <summary>
        /// “処理結果情報”をセットする
        /// </summary>
        protected void SetReturnValue(string key, object param)
        {
            // Frame 1 is the method that called SetReturnValue, so the log label reads like
            // "CopyPart.Invoke[Result]".
            StackFrame stackFrame = new StackFrame(1);
            string methodName = stackFrame.GetMethod().DeclaringType.Name + "." + stackFrame.GetMethod().Name + "[" + key + "]";
            // The indexer adds the key or overwrites an existing entry, so writing the same key
            // twice keeps only the last value.
            this.partsParams[key] = param;
            // The method label, which ends with "[key]", becomes keyName in ModelLogger. A key
            // containing "Password" with a string value is therefore still masked.
            Logger(key, methodName, param);
        }

        /// <summary>
        /// モデルの再取得を行う
        /// </summary>
        protected bool Reload<T>(ref T model) where T : ModelBase
        {
            // The Throw helpers return void but always throw, so a null model or a null dao never
            // reaches the code that follows.
            if (model == null)
            {
                this.ThrowFailStatusException("Model is null");
            }

            StackFrame stackFrame = new StackFrame(1);
            bool result = true;
            // Produces a label such as "Reload CopyPart.Invoke. Target is Machine." for the single
            // INFO line written at the end.
            string methodName = "Reload " + stackFrame.GetMethod().DeclaringType.Name + "." + stackFrame.GetMethod().Name + ". Target is " + model.GetType().Name + ".";

            // The using block disposes the transaction on every path, including when the null-dao
            // check throws inside it.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                IReloadable<T> dao = tran.GetReloadableDaoFromModel<T>();
                if (dao == null)
                {
                    this.ThrowFailStatusException("Dao is null");
                }

                // Any exception from the dao's Reload is turned into a false result, and the
                // exception itself is not logged.
                try
                {
                    dao.Reload(model);
                }
                catch
                {
                    result = false;
                }
            }
            // This line is written after the transaction closes, whether or not the reload
            // succeeded.
            PartsLog.Logger(JobId, DLevel.INFO, methodName);

            return result;
        }

        /// <summary>
        /// パラメータを取得する
        /// </summary>
        public Dictionary<string, object> PartsParameters
        {
            // Returns the live dictionary rather than a copy, so callers see values a part adds
            // later through SetReturnValue.
            get { return this.partsParams; }
        }

        /// <summary>
        ///  Partsのパラメータキー（キー名称とデータ型）を保持します。
        /// </summary>
        protected List<KeyValuePair<string, Type>> ParamKeyList
        {
            // Each entry names a key the caller must supply. SetPartsParameter checks only that
            // the key is present, while the Type half is published through ParamKey.
            get { return paramKeyList; }
            set { paramKeyList = value; }
        }

        /// <summary>
        /// Partsのパラメータキー名称を取得する
        /// </summary>
        public ReadOnlyCollection<KeyValuePair<string, Type>> ParamKey
        {
            // AsReadOnly wraps the live list instead of copying it, so keys a subclass adds later
            // still appear in an earlier result.
            get { return this.paramKeyList.AsReadOnly(); }
        }

        /// <summary>
        /// Part使用時の制約条件の列挙型を定義する
        /// </summary>
        public enum ConstraintKind
        {
            /// <summary> </summary>
            None = 0,
            /// <summary> Machine(VM,VMServer).Identifierからまとめて排他する。 </summary>
            VM = 1,
            /// <summary> Machine(Physical).Identifierからまとめて排他する。 </summary>
            Physical = 2,
            /// <summary> Machine(VMServer).Identifierからまとめて排他する。 </summary>
            VMS = 3,
            /// <summary> Machine.Identifierからまとめて排他する。 </summary>
            Machine = 4,
            /// <summary> ServerGroup(VMServer), ServerGroup(VM), ServerGroup(Phi)のIdentifierからまとめて排他する。 </summary>
            VMSGroup = 5,
            /// <summary> ServerGroup(Physical).Identifierからまとめて排他する。 </summary>
            PhysicalGroup = 6,
            /// <summary> ServerGroup(VM, VMServer).Identifierからまとめて排他する。 </summary>
            VMGroup = 7,
            /// <summary> ServerGroup.Identifierからまとめて排他する。 </summary>
            Group = 8,
            /// <summary> ロック対象情報を付与しません。 </summary>
            NoLock = 9,
            // 022 parts: members of another version
            ConstraintReservePhysicalServerOrLogicalServer = 293,
        }

        /// <summary>
        /// Parts制約条件リスト
        /// </summary>
        List<ConstraintKind> constraint = new List<ConstraintKind>();

        /// <summary>
        /// Part使用時の制約条件を取得する。
        /// </summary>
        public ReadOnlyCollection<ConstraintKind> Constraint
        {
            // A read-only view over the list that AddConstraint fills; entries stay in the order
            // they were added.
            get { return this.constraint.AsReadOnly(); }
        }

        /// <summary>
        /// パラメータ毎の説明を定義するメンバ変数
        /// </summary>
        public class ParamsDescription
        {
            /// <summary>
            /// パラメータキーワード毎の説明
            /// </summary>
            public string Desctiption;

            /// <summary>
            /// パラメータで使用する対象
            /// </summary>
            public UseageKind Useage;

            /// <summary>
            /// ログをロックするためにマシン情報を検索
            /// </summary>
            public bool IsLogTarget { get; set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="description"></param>
            public ParamsDescription(string description)
            {
                // All four constructors pass through SetParamsDescription, and any argument left
                // out defaults to UseageKind.None and false.
                SetParamsDescription(description, UseageKind.None, false);
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="description"></param>
            public ParamsDescription(string description, UseageKind useakind)
            {
                SetParamsDescription(description, useakind, false);
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="description"></param>
            public ParamsDescription(string description, bool isLogTarget)
            {
                SetParamsDescription(description, UseageKind.None, isLogTarget);
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="description"></param>
            public ParamsDescription(string description, UseageKind useakind, bool isLogTarget)
            {
                SetParamsDescription(description, useakind, isLogTarget);
            }

            /// <summary>
            /// 以下コンストラクタの処理結果を書き込む
            /// </summary>
            /// <param name="description"></param>
            private void SetParamsDescription(string description, UseageKind useakind, bool isLogTarget)
            {
                // The public field name is spelled Desctiption, and code that reads it must use
                // that spelling.
                this.Desctiption = description;
                this.Useage = useakind;
                this.IsLogTarget = isLogTarget;
            }
            
            /// <summary>
            /// 使用用途を定義する列挙型
            /// </summary>
            public enum UseageKind
            {
                /// <summary>使用用途不明時</summary>
                None = 0,

                /// <summary>処理対象のObjectKind時</summary>
                Target = 1,

                /// <summary>処理対象の補助情報</summary>
                TargetSupplement = 2,

                /// <summary>Partsの動作オプション</summary>
                Option = 3,
            }
        }
        /// <summary>
        /// パラメータ毎の説明を取得する（使用しているキー全て取得できるようにする。）
        /// </summary>
        protected Dictionary<string, ParamsDescription> PartsParamsDescription
        {
            // Subclasses fill this with one entry per key they use; the public
            // PartsParametersDescription returns the same dictionary object.
            get { return partsParamsDescription; }
            set { partsParamsDescription = value; }
        }

        /// <summary>
        /// パラメータ毎の説明リストを取得する
        /// </summary>
        public Dictionary<string, ParamsDescription> PartsParametersDescription
        {
            // Returns the same instance as the protected property, not a copy.
            get { return this.partsParamsDescription; }
        }


        /// <summary>
        /// LockAgentのプロパティを取得する
        /// </summary>
        public LockAgent LockTarget
        {
            // The agent is created in the constructor and labeled with the part name;
            // SetPartsParameter and Unlock give it the job id and stage before it is used.
            get { return lockTarget; }
            protected set { lockTarget = value; }
        }

        /// <summary>
        /// ProviderのInstanceを保持
        /// </summary>
        protected IOperation Operation
        {
            // When a subclass stores its running provider operation here, Cancel can forward a
            // cancel request to it.
            get { return providerOperation; }
            set { providerOperation = value; }
        }

        /// <summary>
        /// 処理結果終了時のEventLogを予約する。
        /// </summary>
        protected void SetFailReturnEventLog(string message, EventLogEntryType logType, int logId)
        {
            // Nothing is written at this point; the values are held until WriteFailReutrnEventLog
            // runs, and a second call replaces the first.
            eventLogId = logId;
            eventLogMessage = message;
            eventLogType = logType;
        }

        /// <summary>
        /// ジョブのイベントログを省略できるキーを既定のログ辞書から取得する
        /// </summary>
        protected void PutEventLog(string message, EventLogEntryType logType, int logId)
        {
            // When the "PartEventLog" lookup returns true the entry is skipped; otherwise the job
            // id, formatted through Resource.JOB_ID, is appended to the message.
            if (PartsLog.GetEventLogKey("PartEventLog"))
            {
                return;
            }
            PartsLog.PutEventLog(message + " " + string.Format(Resource.JOB_ID, this.JobId), logType, logId);
        }

        /// <summary>
        /// Failで終了する場合に保存していたイベントログを発行する。
        /// </summary>
        public void WriteFailReutrnEventLog()
        {
            // An id of 0 means nothing was reserved, so a reservation made with logId 0 is never
            // written.
            if (eventLogId != 0)
            {
                PartsLog.PutEventLog(eventLogMessage, eventLogType, eventLogId);
            }
        }

        /// <summary>コンストラクタ</summary>
        protected PartBase()
        {
            // The part name and lock agent must exist before SetPartsParameter, which logs with
            // PartsName and writes lock information into the agent.
            this.partsName = this.GetType().Name;
            this.partsDescription = "";
            this.lockTarget = new LockAgent(partsName);
        }

        #region メソッド

        /// <summary>
        /// 抽象メソッド。Partsのメイン処理を実装する。
        /// </summary>
        public abstract void Invoke();

        /// <summary>
        /// Partsの重みを取得する。（ステータスのパーセンテージ計算に使用する。重みはPartsクラスで実装する。）
        /// </summary>
        private int weight = 1;

        /// <summary>
        /// “ステージ説明”メンバ変数。
        /// </summary>
        private string statusDescription = "";

        /// <summary>
        /// パラメータを保持する。
        /// </summary>
        private Dictionary<string, object> partsParams = new Dictionary<string, object>();

        /// <summary>
        /// ロックを行う。
        /// </summary>
        public virtual void Lock()
        {
            // isLocked is set only after LockResource succeeds, so the finalizer never tries to
            // release locks that were never taken.
            try
            {
                this.lockTarget.LockResource(this.partsParams);
                PartsLog.Logger(this.JobId, this.partsName + ".Lock", DLevel.INFO, Resource.LockResourceComplete);

                this.isLocked = true;
            }
            catch (Exception)
            {
                // On failure, Unlock releases whatever the agent may have acquired partway, and
                // the bare throw rethrows the original exception with its stack trace.
                this.Unlock();
                throw;
            }
        }

        /// <summary>
        /// ロックを開放する。
        /// </summary>
        public virtual void Unlock()
        {
            try
            {
                // The job id and stage are passed to the agent again just before releasing, so the
                // release uses the values SetPartsParameter set most recently.
                lockTarget.SetLockInfomation(JobId, stage);
                lockTarget.UnlockResource();
                // If UnlockResource throws, this line is skipped and isLocked stays true, so the
                // finalizer will try to unlock again; the exception itself is discarded.
                isLocked = false;
                PartsLog.Logger(this.JobId, this.partsName + ".Unlock", DLevel.INFO, Resource.UnLockResourceComplete);
            }
            catch { }
        }

        /// <summary>
        /// キャンセルを行う。
        /// </summary>
        public virtual void Cancel()
        {
            // The flag is set first, so a subclass polling IsCanceled sees the request even when
            // no provider or child part can be cancelled.
            this.IsCanceled = true;
            PartsLog.Logger(this.JobId, this.partsName + ".Cancel", DLevel.INFO, Resource.CancelReceiveInfomation);
            // The provider is asked to cancel only when one is stored, it supports cancellation
            // and it reports that it is busy.
            if (this.providerOperation != null && this.providerOperation.CancelSupported && this.providerOperation.IsBusy)
            {
                PartsLog.Logger(this.JobId, DLevel.INFO, "Requested cancel execution to provider.[{0}]", this.providerOperation.ToString());
                this.Operation.Cancel();
            }
            // The field is copied to a local first, so the CallPart finally block clearing it
            // cannot leave a null between the check and the Cancel call.
            var innerPart = this.innerPart;
            if (innerPart != null)
            {
                PartsLog.Logger(this.JobId, DLevel.INFO, "Requested cancel execution to parts.[{0}]", innerPart.ToString());
                innerPart.Cancel();
            }
        }

        /// <summary>
        /// パラメータをセットする
        /// </summary>
        public void SetPartsParameter(string jobId, int stageNumber, Dictionary<string, object> partsParam)
        {
            // The job id and stage are updated before validation, so they stay changed even when a
            // missing key causes an exception below.
            this.JobId = jobId;
            this.stage = stageNumber;
            this.lockTarget.SetLockInfomation(this.JobId, this.stage);
            PartsLog.Logger(jobId, DLevel.INFO, "{0} - SetPartsParameter( JobId:{1} / Stage:{2} / DataCount:{3} )", this.PartsName, jobId, stageNumber.ToString(), partsParam.Count.ToString());

            // Only declared keys are checked. A caller dictionary {"Target": m, "Extra": 1} passes
            // when ParamKeyList holds only "Target", while one without "Target" throws
            // ArgumentException and the previous dictionary is kept.
            for (int i = 0; i < this.ParamKeyList.Count; i++)
            {
                KeyValuePair<string, Type> keys = this.ParamKeyList[i];
                if (!partsParam.ContainsKey(keys.Key))
                {
                    string exceptionmsg = string.Format(Resource.NotSupportParameter, keys.Key);
                    PartsLog.Logger(this.JobId, DLevel.ERROR, exceptionmsg);
                    throw new ArgumentException(exceptionmsg);
                }

                // Parameters are logged only on the first call that completes the loop; later
                // calls on the same instance skip logging, and extra undeclared keys are never
                // logged here.
                if (this.paramLogged == false)
                {
                    if (partsParam[keys.Key] == null)
                    {
                        PartsLog.Logger(jobId, DLevel.DEBUG, "({0})ParameterKey:{1} / Data:", i, keys.Key);
                    }
                    else
                    {
                        // Passes the loop index as the prefix, so log lines for the first declared
                        // key begin with "(0)".
                        this.Logger(i.ToString(), keys.Key, partsParam);
                    }
                }
            }
            this.paramLogged = true;
            // The caller's dictionary is stored by reference, not copied, and it becomes the
            // target of SetReturnValue.
            this.partsParams = partsParam;
        }

        /// <summary>
        /// ログを出力する
        /// </summary>
        public void Logger(DLevel logKind, string msg, params object[] args)
        {
            // Every message from this overload carries PartMessageId and the current job id.
            PartsLog.Logger(this.JobId, logKind, PartMessageId, msg, args);
        }

        /// <summary>
        /// ログを出力する。日時とメッセージのみ。
        /// </summary>
        private void Logger(string prefix, string paramKey, Dictionary<string, object> partsParam)
        {
            // Looking the value up can throw, for example KeyNotFoundException; such failures are
            // logged at DEBUG and the caller carries on.
            int messageId = PartMessageId;
            try
            {
                string paramData = partsParam[paramKey].ToString();
                Type paramType = partsParam[paramKey].GetType();
                this.ModelLogger(prefix, paramKey, (partsParam[paramKey]), paramType);
            }
            catch (Exception e)
            {
                PartsLog.Logger(this.jobId, DLevel.DEBUG, messageId, "Can't write log data.[{0}]", e.ToString());
            }
        }

        /// <summary>
        /// ログを出力する。(自動登録、Option)
        /// </summary>
        public void Logger(string prefix, string keyName, object paramObject)
        {
            // A null value produces one DEBUG line; anything else goes to ModelLogger with the
            // runtime type of the value.
            if (paramObject == null)
            {
                string msg = string.Format("({0})ParameterKey:{1} / Data: null", keyName, prefix);
                PartsLog.Logger(this.jobId, DLevel.DEBUG, msg);
                return;
            }
            this.ModelLogger(prefix, keyName, paramObject, paramObject.GetType());
        }

        /// <summary>
        /// 指定された名前と値がパスワードを表すことが想定される形式かチェックする。
        /// </summary>
        /// <param name="name">チェック対象の名前</param>
        /// <param name="value">チェック対象の値</param>
        /// <returns>名前に"Password"が含まれ、値がStringクラスである場合にtrueを返す</returns>
        private bool IsPersonate(string name,object value)
        {
            // The match is case-sensitive and requires a string value: "AdminPassword" with "x" is
            // masked, while "password" or a "Password" key holding an int is not.
            return name.Contains("Password") && value is string;
        }

        /// <summary>
        /// ログを出力する。
        /// </summary>
        private void ModelLogger(string prefix, string keyName, object paramObject, Type paramType)
        {
            // The first line logs the whole value with ToString, masked when IsPersonate matches,
            // before any detail lines are written.
            int messageId = ModelLogMessageId;
            try
            {
                string paramData = !IsPersonate(keyName, paramObject) ? paramObject.ToString() : "*******";
                PartsLog.Logger(this.jobId, DLevel.DEBUG, messageId, "({0})ParameterKey:{1} / Type:{2} / Data:{3}", prefix, keyName, paramType.Name, paramData);

                object[] stdVariable = null;
                if (paramType.IsArray)
                {
                    // Arrays of System element types are listed element by element at TRACE. Only
                    // int, bool and string arrays are handled, so a Byte[] gets a single "Not
                    // support type" line, and the method returns.
                    if (paramType.Namespace == "System")
                    {
                        // 配列(出力したいのは配列として渡された値。)
                        switch (paramType.Name)
                        {
                            case "Int32[]":
                                int[] intVal = (int[])paramObject;
                                for (int i = 0; i < intVal.Length; i++)
                                {
                                    PartsLog.Logger(this.jobId, DLevel.TRACE, messageId, "({0}-{1}){2}", prefix, i, intVal[i].ToString());
                                }
                                break;
                            case "Boolean[]":
                                bool[] boolVal = (bool[])paramObject;
                                for (int i = 0; i < boolVal.Length; i++)
                                {
                                    PartsLog.Logger(this.jobId, DLevel.TRACE, messageId, "({0}-{1}){2}", prefix, i, boolVal[i].ToString());
                                }
                                break;
                            case "String[]":
                                string[] strVal = (string[])paramObject;
                                for (int i = 0; i < strVal.Length; i++)
                                {
                                    // For string arrays each element is masked separately, so
                                    // every element of a "Password" key prints as asterisks.
                                    PartsLog.Logger(this.jobId, DLevel.TRACE, messageId, "({0}-{1}){2}", prefix, i, IsPersonate(keyName, strVal[i]) ? "*******" : strVal[i].ToString());
                                }
                                break;
                            default:
                                PartsLog.Logger(this.jobId, DLevel.TRACE, messageId, "({0})Can't get parameter data.(Not support type)", prefix);
                                break;
                        }
                        return;
                    }
                    else
                    {
                        // Arrays of reference types from other namespaces can be cast to object[]
                        // because array covariance allows it; an array of value types would fail
                        // this cast, and the outer catch logs the failure.
                        stdVariable = (object[])paramObject;
                    }
                }
                else
                {
                    // Plain string, int and bool values were fully shown by the first line, so
                    // there is nothing further to list.
                    if (paramType.FullName == "System.String" || paramType.FullName == "System.Int32" || paramType.FullName == "System.Boolean")
                    {
                        return;
                    }
                    else
                    {
                        // Any other single value is wrapped in a one-element array, so the loop
                        // below handles arrays and single objects the same way.
                        stdVariable = new object[] { paramObject };
                    }

                }
                for (int i = 0; i < stdVariable.Length; i++)
                {
                    // object型にパラメータの値をいれてる。
                    object parameterValue = stdVariable[i];
                    // Only objects whose direct base class is named ModelBase are expanded; a
                    // class deriving from such a model one level further down is skipped.
                    if (parameterValue.GetType().BaseType.Name != "ModelBase")
                    {
                        continue;
                    }
                    // プロパティを全列挙
                    var properies = parameterValue.GetType().GetProperties();
                    // Each property is read in its own try, so one getter that throws costs only
                    // that property and the loop continues.
                    for (int j = 0; j < properies.Length; j++)
                    {
                        try
                        {
                            var name = properies[j].Name;
                            var val = parameterValue.GetType().GetProperty(name).GetValue(parameterValue, null);
                            if (val == null)
                            {
                                continue;
                            }

                            // A property whose name contains "Password" and whose value is a
                            // string is masked here as well, so passwords inside models are hidden
                            // too.
                            paramData = !IsPersonate(name,val)?val.ToString() : "*******";

                            DLevel logLevel = DLevel.VERBOSE;     // 既定はデバッグログ
                            // These three identifying properties are logged at NOTICE so they
                            // appear in less detailed logs, while every other property stays at
                            // VERBOSE.
                            if (name == "ElementId" || name == "Name" || name == "HostName")
                            {
                                logLevel = DLevel.NOTICE;         // 主要な項目はログレベルを上げる
                            }

                            // パラメータによりログ出力方法が異なる
                            if (paramType.IsArray)
                            {
                                PartsLog.Logger(this.jobId, logLevel, messageId, "({0}-{1}-{2}){3} = {4}", prefix, i, j, name, paramData);
                            }
                            else
                            {
                                PartsLog.Logger(this.jobId, logLevel, messageId, "({0}-{1}){2} = {3}", prefix, j, name, paramData);
                            }
                        }
                        catch (Exception e)
                        {
                            PartsLog.Logger(this.jobId, DLevel.TRACE, messageId, "Can't get log data.[{0}]", e.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PartsLog.Logger(this.jobId, DLevel.DEBUG, messageId, "Can't write log data.[{0}]", e.ToString());
            }

        }

        /// <summary>引数例外</summary>
        protected void ThrowArgumentException(string paramName)
        {
            // The Throw helpers all follow the same pattern: format a resource message, log it,
            // set Source to the part name, then throw. Argument errors are logged at DEBUG,
            // unsupported features and failures at ERROR, and cancellations at INFO.
            string message = string.Format(Resource.ArgumentException, paramName);
            PartsLog.Logger(JobId, DLevel.DEBUG, PartMessageId, message);

            ArgumentException ae = new ArgumentException(message);
            ae.Source = this.PartsName;
            throw ae;
        }

        /// <summary>引数例外</summary>
        protected void ThrowArgumentException(string paramName, string paramData)
        {
            string message = string.Format(Resource.ArgumentExceptionDetail, paramName, paramData);
            PartsLog.Logger(JobId, DLevel.DEBUG, PartMessageId, message);

            ArgumentException ae = new ArgumentException(message);
            ae.Source = this.PartsName;
            throw ae;
        }

        /// <summary>引数null時例外</summary>
        protected void ThrowArgumentNullException(string paramName)
        {
            // This helper logs the fixed resource text; paramName travels only inside the
            // exception.
            string message = Resource.ArgumentNullExceptionMessage;
            PartsLog.Logger(JobId, DLevel.DEBUG, PartMessageId, message);

            ArgumentNullException ane = new ArgumentNullException(paramName, message);
            ane.Source = this.PartsName;
            throw ane;
        }

        /// <summary>シンプルなサポートしていない機能を通知</summary>
        protected void ThrowNotSupportedException(string itemName)
        {
            string message = string.Format(Resource.NotSupportedExceptionSimpleType, itemName);
            PartsLog.Logger(JobId, DLevel.ERROR, PartMessageId, message);

            NotSupportedException ne = new NotSupportedException(message);
            ne.Source = this.PartsName;
            throw ne;
        }

        /// <summary>サポートしていない機能を通知</summary>
        protected void ThrowNotSupportedException(string itemName, string detail)
        {
            string message = string.Format(Resource.NotSupportedException, itemName, detail);
            PartsLog.Logger(JobId, DLevel.ERROR, PartMessageId, message);

            NotSupportedException ne = new NotSupportedException(message);
            ne.Source = this.PartsName;
            throw ne;
        }

        /// <summary>シンプルなキャンセル</summary>
        protected void ThrowCancelException()
        {
            string message = string.Format(Resource.CancelExceptionSimpleType);
            PartsLog.Logger(JobId, DLevel.INFO, PartMessageId, message);

            CancelException cancele = new CancelException(message);
            cancele.Source = this.PartsName;
            throw cancele;
        }

        /// <summary>キャンセル</summary>
        protected void ThrowCancelException(string message)
        {
            string msg = string.Format(Resource.CancelException, message);
            PartsLog.Logger(JobId, DLevel.INFO, PartMessageId, msg);

            CancelException cancele = new CancelException(msg);
            cancele.Source = this.PartsName;
            throw cancele;
        }

        /// <summary>簡単な失敗を通知(messageにフォーマット文字列が複数が含まれる場合は、第2引数以降にフョーマットの差し込みパラメータを記述する)</summary>
        protected void ThrowFailStatusException(string message, params object[] args)
        {
            string buildMessage = message;
            // The message is formatted only when arguments are given, so
            // ThrowFailStatusException("Dao is null") keeps its text as is, while ("Count {0}", 3)
            // gives "Count 3" before it is wrapped in Resource.FailStatusException.
            if (args != null && args.Length > 0)
            {
                buildMessage = string.Format(message, args);
            }
            string msg = string.Format(Resource.FailStatusException, buildMessage);
            PartsLog.Logger(JobId, DLevel.ERROR, PartMessageId, msg);

            FailStatusException statuse = new FailStatusException(msg);
            statuse.Source = this.PartsName;
            throw statuse;
        }

        /// <summary>失敗を通知</summary>
        protected void ThrowFailOperationException(string message)
        {
            // This overload fills the title slot with Resource.FailOperationExceptionDefaultTitle;
            // the next overload lets the caller choose the title.
            string msg = string.Format(Resource.FailOperationException, Resource.FailOperationExceptionDefaultTitle, message);
            PartsLog.Logger(JobId, DLevel.ERROR, PartMessageId, msg);

            FailOperationException operatione = new FailOperationException(msg);
            operatione.Source = this.PartsName;
            throw operatione;
        }

        /// <summary>失敗を通知（タイトル指定)</summary>
        protected void ThrowFailOperationException(string title, string message)
        {
            string msg = string.Format(Resource.FailOperationException, title, message);
            PartsLog.Logger(JobId, DLevel.ERROR, PartMessageId, msg);

            FailOperationException operatione = new FailOperationException(msg);
            operatione.Source = this.PartsName;
            throw operatione;
        }

        /// <summary>失敗を通知（ライセンスアラーム発生時向け)</summary>
        protected void ThrowLicenseException(string detail)
        {
            string msg = string.Format(Resource.LicenseException, detail);
            PartsLog.Logger(JobId, DLevel.ERROR, PartMessageId, msg);

            FailLicenseException licensee = new FailLicenseException(msg);
            licensee.Source = this.PartsName;
            throw licensee;
        }

        /// <summary>公開されているStringのパラメータチェックを行う簡易メソッド</summary>
        protected void CheckParameter(string param, string paramName)
        {
            // The Length check is never reached for null because the helper always throws. Null
            // gives ArgumentNullException, "" gives ArgumentException, and " " passes.
            if (param == null)
            {
                ThrowArgumentNullException(paramName);
            }

            if (param.Length == 0)
            {
                ThrowArgumentException(paramName);
            }
        }

        /// <summary>
        /// イベントをトリガとして呼び出される（一部、文字列の変更を通知してそれぞれのPartsで処理を行う。）
        /// </summary>
        protected void MessageNotified(object source, MessageEventArgs args)
        {
            // Suited to subscribing to a MessageEventArgs event of a provider or helper; null
            // input only writes a VERBOSE trace.
            if (args == null || args.Message == null)
            {
                Logger(DLevel.VERBOSE, "MessageNotified(value is null)");
                return;
            }
            Logger(DLevel.VERBOSE, "MessageNotified({0}/{1}/{2})", args.Message, args.ProgressPercentage, args.Level.ToString());
            // EventHistoryLevel.情報 messages go through the StatusDescription setter, which has a
            // change check and raises the plain status event. Every other level goes to
            // StatusDescriptionWithLevel, which always logs and forwards the level.
            if (args.Level == EventHistoryLevel.情報)
            {
                this.StatusDescription = args.Message;
                return;
            }
            this.StatusDescriptionWithLevel(source, args);
        }

        #endregion

        #region デストラクタ

        /// <summary>デストラクタ</summary>
        ~PartBase()
        {
            // The finalizer releases locks a part still holds when it is collected, and Unlock
            // catches every exception, which keeps exceptions off the finalizer thread.
            if ( this.isLocked == true )
            {
                this.Unlock();
            }
        }

        #endregion

        #region コンストラクタ相当のメソッド

        /// <summary>Parts使用時の制約条件を登録します。</summary>
        protected void AddConstraint(ConstraintKind constraintKind)
        {
            // Duplicates are not filtered, so adding the same kind twice lists it twice in
            // Constraint.
            this.constraint.Add(constraintKind);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Progress starts at 0, so the first report of any non-zero value raises
        /// ProgressEventHandler.
        /// </summary>
        private int progress = 0;
        /// <summary>
        /// Event ids start at 0 and keep that value unless a subclass sets them.
        /// </summary>
        private int eventStart = 0;
        private int eventEnd = 0;
        private int eventError = 0;
        private int eventCancel = 0;

        #endregion

        #region フィールド

        /// <summary>
        /// Message id passed with general part log lines, status changes and the Throw helpers.
        /// </summary>
        private const int PartMessageId = 2;       // Parts共通のトレースメッセージID
        /// <summary>
        /// Message id used only for the parameter dumps written by ModelLogger.
        /// </summary>
        private const int ModelLogMessageId = 3;   // パラメータ出力用のトレースメッセージID

        private string jobId;
        // 呼出し元からIDとステージの値も設定しなくてはならなくなった。
        private EventHandler progressEventHandler;
        /// <summary>
        /// Protected so subclasses can read the stage directly; SetPartsParameter is the only place
        /// in this class that assigns it.
        /// </summary>
        protected int stage;
        private EventHandler statusDescriptionEventHandler;
        private EventHandler statusDescriptionWithLevelEventHandler;
        private bool isCanceled;
        private string partsName;
        private string partsSummary;
        private RequestType requestType;
        private string partsDescription;
        private LockAgent lockTarget;
        private IOperation providerOperation;
        /// <summary>
        /// Non-null only while CallPart is running a child part; Cancel reads it to pass
        /// cancellation on to that child.
        /// </summary>
        private PartBase innerPart;
        private List<KeyValuePair<string, Type>> paramKeyList = new List<KeyValuePair<string, Type>>();
        private Dictionary<string, ParamsDescription> partsParamsDescription = new Dictionary<string, ParamsDescription>();
        private int eventLogId = 0;         // Failで終了する場合に発行するイベントログ情報
        private EventLogEntryType eventLogType;         // Failで終了する場合に発行するイベントログ情報
        private string eventLogMessage = "";  // Failで終了する場合に発行するイベントログ情報
        /// <summary>
        /// Becomes true after the first SetPartsParameter call that passes validation, and stays
        /// true for the life of the instance.
        /// </summary>
        private bool paramLogged = false;
        /// <summary>
        /// Subkey opened under HKEY_LOCAL_MACHINE, read-only, by GetRegistryValue.
        /// </summary>
        const string AsRegistryPath = @"SOFTWARE\CALTETIX\PVM\ActionSequence";    // レジストリのパス
        /// <summary>
        /// Set after a successful Lock, cleared after a successful Unlock, and checked by the
        /// finalizer.
        /// </summary>
        private bool isLocked = false;// ロック状況

        #endregion

        /// <summary>
        /// Part内呼出し時のCreateDescriptionLogTarget通知用eventHandler
        /// </summary>
        private event EventHandler<MachineLogTargetEventArgs> createDescriptionLogTargetEventHandler;
        /// <summary>
        /// Part内呼出し時のCreateDescriptionLogTarget通知用eventHandler
        /// </summary>
        public event EventHandler<MachineLogTargetEventArgs> CreateDescriptionLogTargetEventHandler
        {
            // Like the other events, this one is backed by a private delegate so
            // CreateDescriptionLogTarget can test for subscribers before invoking it.
            add { createDescriptionLogTargetEventHandler += value; }
            remove { createDescriptionLogTargetEventHandler -= value; }
        }

        /// <summary>
        /// CreateDescriptionLogTarget通知時にHandlerを呼び出せるようにする。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        public virtual void CreateDescriptionLogTarget(object source, MachineLogTargetEventArgs args)
        {
            // Returns silently when args, its machine list or any subscriber is missing, or when
            // the list is empty; otherwise it forwards the original source and args unchanged.
            if (args == null)
            {
                return;
            }

            if (args.Machines == null)
            {
                return;
            }

            if (args.Machines.Count <= 0)
            {
                return;
            }

            if (createDescriptionLogTargetEventHandler == null)
            {
                return;
            }

            createDescriptionLogTargetEventHandler(source, args);
        }
        /// <summary>
        /// サーバのDPM未設定時、上位ServerGroupの設定を返却します。
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public static IPAddress GetRegisterDPMSetting(Model.ServerGroup group)
        {
            // Walks up the group tree recursively and returns the first address that is set. A
            // group whose own address is null or IPAddress.None returns its parent's address, and
            // a chain with no address returns null.
            if (group == null)
            {
                return null;
            }

            if (group.DpmManagerIpAddress != null && group.DpmManagerIpAddress != IPAddress.None)
            {
                return group.DpmManagerIpAddress;
            }

            if (group.ParentGroupId != Guid.Empty)
            {
                // A parent lookup that returns null ends the walk at the null check above, so the
                // result is null.
                Model.ServerGroup parent = DataAccess.ServerGroup.GetParent(group);
                return GetRegisterDPMSetting(parent);
            }

            return null;
        }

        /// <summary>
        /// ManagedVmを指定されたときに、所属VMサーバのステータスが切り替わってしまうため再度更新する。
        /// </summary>
        protected void UpdateManagedVmVMServerStatus(Model.Machine machine, Model.Machine relationMachine)
        {
            DataAccess.Machine.UpdateManagedVmVMServerStatus(machine);
            // The related machine is updated only when it is present and is a different machine,
            // so the same identifier is never updated twice.
            if (relationMachine != null && machine.Identifier != relationMachine.Identifier)
            {
                DataAccess.Machine.UpdateManagedVmVMServerStatus(relationMachine);
            }
        }

        /// <summary>
        /// レジストリから値を取得する
        /// </summary>
        private T GetRegistryValue<T>(string key, T defaultValue)
        {
            try
            {
                // OpenSubKey returns null when the subkey does not exist; the following GetValue
                // call then throws and the catch returns defaultValue.
                using (Microsoft.Win32.RegistryKey registKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                    AsRegistryPath, false))
                {
                    // A stored value of another type, such as a string read as int, fails this
                    // cast and also falls back to defaultValue.
                    return (T)registKey.GetValue(key, defaultValue);
                }
            }
            catch
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// レジストリからDWORD値を取得する
        /// </summary>
        /// <param name="key">キー名</param>
        /// <param name="defaultValue">既定値</param>
        /// <returns>値が見つからない場合は既定値を返す</returns>
        protected int GetDwordValue(string key, int defaultValue)
        {
            // A registry DWORD comes back as a boxed int, so it matches this cast directly.
            return this.GetRegistryValue<int>(key, defaultValue);
        }

        /// <summary>
        /// 一時作業フォルダのパスを返却する。
        /// 環境変数TEMPを既定値とする
        /// </summary>
        /// <param name="folderName">作業フォルダ名</param>
        /// <returns>一時作業フォルダのパス</returns>
        protected string GetTempWorkingDir(string folderName)
        {
            string regPath = null;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
                // The "TempWorkingDir" general parameter takes precedence; "%TEMP%" is used only
                // when that entry is missing.
                Model.GeneralParameter model = dao.Read("TempWorkingDir");

                // GeneralParameterに設定がある場合はその値、ない場合は環境変数TEMPを使用する。
                if (model != null)
                {
                    regPath = model.Value;
                }
                else
                {
                    regPath = "%TEMP%";
                }
            }
            // Environment variables are expanded in either value, so a configured "%TEMP%\\jobs"
            // and folder "work" give the expanded temp path followed by jobs\\work.
            return Path.Combine(Environment.ExpandEnvironmentVariables(regPath), folderName);
        }

        /// <summary>
        /// 子Partを実行する。パラメータは、SetReturnValueで設定した値（PartBaseのPartParamsの値）が渡される。
        /// </summary>
        protected void CallPart<PartT>(Dictionary<string, object> param, bool locked = false) where PartT : PartBase, new()
        {
            // A fresh child is created for each call, and the field lets Cancel reach it while it
            // runs.
            this.innerPart = new PartT();
            try
            {
                bool relock = false;
                // Each relay copies the child's state into this part through the normal setters,
                // so the parent raises its own events only when the value actually changes.
                this.innerPart.CreateDescriptionLogTargetEventHandler += (o, a) =>
                {
                    this.CreateDescriptionLogTarget(o, a);
                };
                this.innerPart.ProgressEventHandler += (o, a) =>
                {
                    this.Progress = this.innerPart.Progress;
                };
                this.innerPart.StatusDescriptionEventHandler += (o, a) =>
                {
                    this.StatusDescription = this.innerPart.StatusDescription;
                };
                this.innerPart.StatusDescriptionWithLevelEventHandler += (o, a) =>
                {
                    // If the args are not a MessageEventArgs, the cast gives null and
                    // StatusDescriptionWithLevel ignores the notification.
                    this.StatusDescriptionWithLevel(o, a as MessageEventArgs);
                };

                // The child reuses this part's job id and stage, so its log lines and lock
                // information belong to the same job step.
                this.innerPart.SetPartsParameter(this.JobId, this.stage, param);
                try
                {
                    // When locked is true the caller already holds the needed locks and the child
                    // runs without locking; otherwise the child takes its own locks.
                    if (!locked)
                    {
                        this.innerPart.Lock();
                        // relock is set only after Lock succeeds; a failed Lock has already
                        // unlocked itself, so the finally block does not unlock again.
                        relock = true;
                    }
                    this.innerPart.Invoke();
                }
                finally
                {
                    // The child's locks are released even when Invoke throws, before the exception
                    // leaves CallPart.
                    if (relock)
                    {
                        this.innerPart.Unlock();
                        relock = false;
                    }
                }
            }
            finally
            {
                // The field is cleared on every exit path, including a failed SetPartsParameter,
                // so a later Cancel no longer reaches this child.
                this.innerPart = null;
            }
        }

    }
}
