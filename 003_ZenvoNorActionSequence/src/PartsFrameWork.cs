/*
 * Wraps a single action-sequence part, chosen by name, and runs it within a sequence. The
 * constructor creates the part through a constructor looked up via PartsMother. A caller then
 * fills the part's parameters with one of the three SetParameter methods, which also keep the
 * action definition and argument list, and then calls Invoke. Invoke subscribes to the part's
 * progress, description and log-target events and runs the part. On success it copies the part's
 * parameter values back into the Argument entries of the argument list, reports 100 percent and
 * raises Completed. For IMultipleMachinesParts parts without a single Machine parameter,
 * per-machine start and completion events also persist each machine's execute status and its
 * server definition's request status before being passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using ZenvoNor;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ActionSequence.Xsd;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.ActionSequence
{
    //---アクション部品管理クラス
    /// <summary>
    /// アクション部品管理クラス
    /// </summary>
    public class PartsFrameWork
    {
        //---アクション部品アクセス用定義
        /// <summary>
        /// SetStatus
        /// </summary>
        private const string SETSTATUS = "SetStatus";

        /// <summary>
        /// Machines
        /// </summary>
        private const string MACHINES = "Machines";

        /// <summary>
        /// Machine
        /// </summary>
        private const string MACHINE = "Machine";

        /// <summary>
        /// Mode
        /// </summary>
        private const string MODE = "Mode";

        /// <summary>
        /// ExecuteStatus
        /// </summary>
        private const string EXECUTESTATUS = "ExecuteStatus";

        /// <summary>
        /// Status
        /// </summary>
        private const string STATUS = "Status";

        //---LoopProcess用定義
        /// <summary>
        /// as名キー
        /// </summary>
        public const string ASNAME = "asname";

        /// <summary>
        /// パラメータリストキー
        /// </summary>
        public const string PARAMLIST = "paramlist";

        /// <summary>
        /// ループ条件キー
        /// </summary>
        public const string LOOPCONDITION = "loopcondition";

        /// <summary>
        /// スレッド最大数キー
        /// </summary>
        public const string THREADCOUNTLIMIT = "threadCountLimit";

        /// <summary>
        /// 置換え対象パラメータキー
        /// </summary>
        public const string REPLACEPARAMETERNAME = "ReplaceParameterName";

        /// <summary>
        /// 呼出AS例外キー
        /// </summary>
        public const string ISTHROWEXCEPTION = "isThrowException";

        /// <summary>
        /// エラー件数キー
        /// </summary>
        public const string ERRORCOUNT = "ErrorCount";

        /// <summary>
        /// 取消件数キー
        /// </summary>
        public const string CANCELCOUNT = "CancelCount";

        /// <summary>
        /// ActionSequenceメソッド定義
        /// </summary>
        public const string ACTIONSEQUENCE = "ActionSequence";

        /// <summary>
        /// 部品処理完了イベント
        /// </summary>
        private event EventHandler completed;

        /// <summary>
        /// 部品進捗イベント
        /// </summary>
        private event EventHandler progressChanged;

        /// <summary>
        /// 部品説明文イベント
        /// </summary>
        private event EventHandler descriptionChanged;
        
        /// <summary>
        /// 部品説明文イベント
        /// </summary>
        private event EventHandler descriptionWithLevelChanged;

        /// <summary>
        /// 進捗更新用ロック
        /// </summary>
        private readonly object progressLock = new object();

        /// <summary>
        /// 部品名
        /// </summary>
        private readonly string partsName;

        /// <summary>
        /// 部品説明文
        /// </summary>
        private string statusDescription = Resource.AS_INTERNAL_PROGRESS_START;

        /// <summary>
        /// 進捗状況
        /// </summary>
        private int statusProgress;

        /// <summary>
        /// 部品の重み
        /// </summary>
        private int statusWeight = 1;

        /// <summary>
        /// 実行ジョブID
        /// </summary>
        protected internal string PartsJobId;

        /// <summary>
        /// 実行する部品インスタンス
        /// </summary>
        protected internal object methodInstance;

        /// <summary>
        /// パラメータリスト
        /// </summary>
        private Dictionary<string, object> parameterList = new Dictionary<string, object>();

        /// <summary>
        /// 部品クラス
        /// </summary>
        private PartBase parts;

        #region アクションシーケンス部品との入出力定義
        /// <summary>
        /// 引数リスト
        /// </summary>
        private Dictionary<string, Argument> argumentList;

        /// <summary>
        /// ActionのAction定義
        /// </summary>
        private Xsd.Action targetAction;

        #endregion

        /// <summary>
        /// Set only at the end of a successful Invoke. Together with isCanceled it makes Cancel a
        /// no-op once the part has finished.
        /// </summary>
        private bool isCompleted;
        /// <summary>
        /// Set when the part throws CancelException, so a later Cancel call is not forwarded to the
        /// part a second time.
        /// </summary>
        private bool isCanceled;

        // 複数台対象の部品呼出かどうか
        private bool isMaltipleTarget = false;

        /// <summary>
        /// These per-machine events fire only if Invoke registered the multiple-machine handlers on
        /// the part; otherwise nothing raises them.
        /// </summary>
        private event EventHandler<MachineActionEventArgs> machineStarted;
        private event EventHandler<MachineActionEventArgs> machineProgressChanged;
        private event EventHandler<MachineActionEventArgs> machineCompleted;
        /// <summary>
        /// Raised by CreateDescriptionLogTarget both when the part requests a log target and when
        /// SetExecuteStatus records a machine status change.
        /// </summary>
        private event EventHandler<MachineLogTargetEventArgs> createDescriptionLogTargetEventHandler;

        /// <summary>
        /// 部品処理完了イベント
        /// </summary>
        public event EventHandler Completed
        {
            add
            {
                completed += value;
            }

            remove
            {
                completed -= value;
            }
        }

        /// <summary>
        /// 部品進捗イベント
        /// </summary>
        public event EventHandler ProgressChanged
        {
            add
            {
                progressChanged += value;
            }

            remove
            {
                progressChanged -= value;
            }
        }

        /// <summary>
        /// 部品説明文イベント
        /// </summary>
        public event EventHandler DescriptionChanged
        {
            add
            {
                descriptionChanged += value;
            }

            remove
            {
                descriptionChanged -= value;
            }
        }

        /// <summary>
        /// 部品説明文イベント
        /// </summary>
        public event EventHandler DescriptionWithLevelChanged
        {
            add
            {
                descriptionWithLevelChanged += value;
            }

            remove
            {
                descriptionWithLevelChanged -= value;
            }
        }

        /// <summary>
        /// Gets 部品名
        /// </summary>
        public string PartsName
        {
            get { return partsName; }
        }

        /// <summary>
        /// Gets or sets 進捗説明
        /// </summary>
        public string StatusDescription
        {
            get
            {
                return statusDescription;
            }

            protected internal set
            {
                // Strings compare by value, so setting the same text twice raises
                // DescriptionChanged only once.
                if (statusDescription == value)
                {
                    return;
                }

                statusDescription = value;

                if (descriptionChanged == null)
                {
                    return;
                }

                // Handlers run synchronously on the thread that set the value; through
                // UpdateDescription this is the part's own reporting thread.
                descriptionChanged.Invoke(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// 進捗/履歴情報を
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        private void StatusDescriptionWithLevel(object source, MessageEventArgs args)
        {
            // Ignores null args and null messages. The field is written directly rather than
            // through the StatusDescription setter, so DescriptionChanged is not raised and there
            // is no duplicate check: every message, even a repeat, reaches
            // DescriptionWithLevelChanged subscribers with the original MessageEventArgs.
            if (args == null)
            {
                return;
            }

            if (args.Message == null)
            {
                return;
            }

            statusDescription = args.Message;

            if (descriptionWithLevelChanged == null)
            {
                return;
            }

            descriptionWithLevelChanged.Invoke(this, args);
        }

        /// <summary>
        /// Gets or sets 進捗状況
        /// </summary>
        public int StatusProgress
        {
            get
            {
                return statusProgress;
            }

            protected internal set
            {
                // The equality check runs before the lock is taken. The lock serializes the
                // assignment together with its notification when several threads report progress.
                if (statusProgress == value)
                {
                    return;
                }

                lock (progressLock)
                {
                    statusProgress = value;

                    if (progressChanged == null)
                    {
                        return;
                    }

                    // The handler runs while progressLock is held, so a slow subscriber delays
                    // every other progress update on this wrapper.
                    progressChanged.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 部品の重み
        /// </summary>
        public int StatusWeight
        {
            get
            {
                // 部品には重みが定義されている
                if (parts != null)
                {
                    return parts.Weight;
                }
                
                // 部品に重みが定義されていない(IF/ELSEガードなど)の場合
                return statusWeight;
            }

            // While a part is attached, the getter returns parts.Weight, so a value stored here
            // only matters when Parts is null.
            protected internal set
            {
                if (statusWeight == value)
                {
                    return;
                }

                statusWeight = value;
            }
        }

        /// <summary>
        /// Gets or sets パラメータリスト
        /// </summary>
        public Dictionary<string, object> ParameterList
        {
            get
            {
                return parameterList;
            }

            set
            {
                // Replaces the whole dictionary. The SetParameter methods write into whichever
                // dictionary is current and hand that same instance to the part.
                parameterList = value;
            }
        }

        /// <summary>
        /// 部品
        /// </summary>
        public PartBase Parts
        {
            get
            {
                return parts;
            }

            set
            {
                parts = value;
            }
        }

        /// <summary>
        /// __Constructor__<para />
        /// Function name(呼出部品名) to be constructed
        /// </summary>
        /// <param name="function">呼出部品名</param>
        public PartsFrameWork(string function)
        {
            // Remembers the requested name before creating the part, so PartsName reports the name
            // as the caller gave it.
            partsName = function;
            // The part is created at once. If the constructed object is not a PartBase, the 'as'
            // cast leaves Parts null, and any later call that uses Parts throws
            // NullReferenceException.
            this.CreatePartsInstance(function);
        }

        /// <summary>
        /// 引数リストよりパラメータを設定する
        /// </summary>
        /// <param name="CurrentJobID">現在処理ID</param>
        /// <param name="stageNo">stageNo</param>
        /// <param name="targetAction">Action</param>
        /// <param name="argumentList">引数リスト</param>
        public void SetParameterFromArgument(string CurrentJobID, int stageNo, Xsd.Action targetAction, Dictionary<string, Argument> argumentList)
        {
            // Pairs the j-th entry of Parts.ParamKey with the argument named by
            // targetAction.Parameter[j]. For example, with ParamKey keys {"Target","Timeout"} and
            // Parameter {"m1","t"}, argument "m1" is renamed "Target" and its Data stored under
            // "Target", and "t" becomes "Timeout". A name missing from argumentList throws
            // ArgumentException before the part is called, but entries already written stay in
            // ParameterList.
            this.argumentList = argumentList;
            this.targetAction = targetAction;
            this.PartsJobId = CurrentJobID;
            int j = 0;
            foreach (var entry in this.Parts.ParamKey)
            {
                // 引数リスト数が不正な場合
                if (!argumentList.ContainsKey(targetAction.Parameter[j]))
                {
                    throw new ArgumentException(string.Format(Resource.INVALID_XML_PARAMETER, targetAction.Parameter[j]), targetAction.Parameter[j]);
                }
                // パラメータ設定
                Argument arg = argumentList[targetAction.Parameter[j]];
                // The key name is written onto the Argument object itself, not onto a copy kept
                // only here.
                arg.KeyName = entry.Key;
                this.ParameterList[arg.KeyName] = arg.Data;
                // 対象マシンの配列が存在し、対象の配列数が1以上かつArgumentugeが"Target"の場合、引数に対象を多く指定した部品呼出
                if (arg.Usage != null && arg.Usage.ToUpper() == "TARGET")
                {
                    // Only an argument whose Usage is "target" in any case and whose Data is a
                    // Machine[] with two or more elements sets the flag. A one-element array or a
                    // lone Machine does not. Nothing here resets the flag to false.
                    Machine[] machines = arg.Data as Machine[];
                    if (machines != null && machines.Length > 1)
                    {
                        isMaltipleTarget = true;
                    }
                }
                j++;
            }
            // The part receives the whole dictionary, including any keys left over from earlier
            // calls on this wrapper.
            this.Parts.SetPartsParameter(this.PartsJobId, stageNo, this.ParameterList);
        }

        /// <summary>
        /// 引数リストに引数をチェックせず、パラメータを設定する
        /// </summary>
        /// <param name="CurrentJobID">現在処理ID</param>
        /// <param name="stageNo">stageNo</param>
        /// <param name="targetAction">Action</param>
        /// <param name="functionName">呼出部品名</param>
        /// <param name="argumentList">引数リスト</param>
        /// <param name="parameter">パラメータ</param>
        public void SetParameterWithoutCheck(string CurrentJobID, int stageNo, Xsd.Action targetAction, string functionName,  Dictionary<string, Argument> argumentList, params object[] parameter)
        {
            // Used for parts that take a whole argument list. Every action parameter is packed, in
            // order, into one object[] stored under PARAMLIST. A name missing from argumentList
            // makes the Dictionary indexer throw KeyNotFoundException. A null Argument leaves its
            // slot null.
            this.argumentList = argumentList;
            this.targetAction = targetAction;
            this.PartsJobId = CurrentJobID;
            // The called function's name is handed to the part under ASNAME.
            this.ParameterList[ASNAME] = functionName;

            object[] args = new object[targetAction.Parameter.Length];

            // 引数
            for (int index = 0; index < targetAction.Parameter.Length; index++)
            {
                Argument param = argumentList[targetAction.Parameter[index]];
                if (param != null)
                {
                    args[index] = param.Data;
                }
            }

            this.ParameterList[PARAMLIST] = args;

            // ループ条件
            if (parameter != null && parameter.Length > 0)
            {
                // The optional trailing values are positional: 0 loop condition, 1 thread limit, 2
                // parameter name to replace, 3 throw flag, 4 error count, 5 cancel count. Every
                // key but the loop condition is first reset to a default, so with two values the
                // part gets those two, an empty replace name, false, 0 and 0. With no values, any
                // earlier LOOPCONDITION entry stays unchanged.
                this.ParameterList[LOOPCONDITION] = parameter[0];
            }

            // 最大スレッド数
            this.ParameterList[THREADCOUNTLIMIT] = 0;
            // A limit of 0 is stored when no second value is passed.
            if (parameter != null && parameter.Length > 1)
            {
                this.ParameterList[THREADCOUNTLIMIT] = parameter[1];
            }

            // 置換対象引数名
            this.ParameterList[REPLACEPARAMETERNAME] = string.Empty;
            if (parameter != null && parameter.Length > 2)
            {
                this.ParameterList[REPLACEPARAMETERNAME] = parameter[2];
            }

            // 例外発生可否フラグ
            this.ParameterList[ISTHROWEXCEPTION] = false;
            if (parameter != null && parameter.Length > 3)
            {
                this.ParameterList[ISTHROWEXCEPTION] = parameter[3];
            }

            // エラー件数
            this.ParameterList[ERRORCOUNT] = 0;
            if (parameter != null && parameter.Length > 4)
            {
                this.ParameterList[ERRORCOUNT] = parameter[4];
            }

            // 取消件数
            this.ParameterList[CANCELCOUNT] = 0;
            if (parameter != null && parameter.Length > 5)
            {
                this.ParameterList[CANCELCOUNT] = parameter[5];
            }

            // The part receives the dictionary only after every default and override above has
            // been applied.
            this.Parts.SetPartsParameter(this.PartsJobId, stageNo, this.ParameterList);
        }

        /// <summary>
        /// パラメータを設定する
        /// </summary>
        /// <param name="CurrentJobID">jobId</param>
        /// <param name="stageNo">stageNo</param>
        /// <param name="parameter">パラメータ</param>
        public void SetParameter(string CurrentJobID, int stageNo, Dictionary<string, object> parameter)
        {
            // Copies only the keys the part declares in ParamKey from the caller's dictionary.
            // Extra keys are ignored, and a missing key throws KeyNotFoundException. argumentList
            // and targetAction are not touched, so if they were never set, Invoke finishes without
            // writing results back.
            this.PartsJobId = CurrentJobID;

            object obj;
            foreach (var entry in this.Parts.ParamKey)
            {
                obj = parameter[entry.Key];
                this.ParameterList[entry.Key] = obj;
            }
            this.Parts.SetPartsParameter(this.PartsJobId, stageNo, this.ParameterList);
        }

        /// <summary>
        /// ロックをかける
        /// </summary>
        public void Lock()
        {
            // Lock and Unlock pass straight through to the part; this wrapper keeps no lock state
            // of its own.
            this.Parts.Lock();
        }

        /// <summary>
        /// 一台以上対象の部品を実行しているか
        /// </summary>
        public bool IsMaltipleTarget
        {
            // True only after SetParameterFromArgument found a multi-machine target argument, or
            // after a caller set it.
            get
            {
                return isMaltipleTarget;
            }

            set
            {
                isMaltipleTarget = value;
            }
        }

        /// <summary>
        /// ロックを外す
        /// </summary>
        public void Unlock()
        {
            this.Parts.Unlock();
        }

        /// <summary>
        /// 部品呼出
        /// </summary>
        public void Invoke()
        {
            // The handlers are attached here rather than in the constructor, so the part's
            // progress and descriptions reach this wrapper only once Invoke has started.
            this.Parts.ProgressEventHandler += new EventHandler(UpdateProgress);
            this.Parts.StatusDescriptionEventHandler += new EventHandler(UpdateDescription);
            this.Parts.StatusDescriptionWithLevelEventHandler += new EventHandler(UpdateDescriptionWithLevel);
            this.Parts.CreateDescriptionLogTargetEventHandler += new EventHandler<MachineLogTargetEventArgs>(CreateDescriptionLogTarget);

            // if this parts is IMultipleMachinesParts and doesn't have Machine parameter 
            // register machines started handler.
            if (this.Parts is IMultipleMachinesParts)
            {
                // Any parameter whose value is a single Machine turns off the per-machine
                // handlers. A Machine[] does not count, because 'as Machine' yields null for an
                // array. For example, {"Target": Machine[3]} registers the handlers, while
                // {"Target": Machine} does not.
                bool createMachineProgress = true;
                foreach (var paramPair in this.Parts.PartsParameters)
                {
                    Machine machine = paramPair.Value as Machine;
                    if (machine != null)
                    {
                        createMachineProgress = false;
                    }
                }

                if (createMachineProgress)
                {
                    ((IMultipleMachinesParts)this.Parts).MachineStarted += new EventHandler<MachineActionEventArgs>(UpdateMachineStarted);
                    ((IMultipleMachinesParts)this.Parts).MachineProgressChanged += new EventHandler<MachineActionEventArgs>(UpdateMachineProgress);
                    ((IMultipleMachinesParts)this.Parts).MachineCompleted += new EventHandler<MachineActionEventArgs>(UpdateMachineCompleted);
                }
            }

            // The start text is set on the part, not on this wrapper. It reaches this wrapper's
            // StatusDescription through the part's StatusDescriptionEventHandler subscription made
            // above.
            this.Parts.StatusDescription = string.Format(Resource.INVOKE_START, this.Parts.PartsDescription);

            try
            {
                // パーツ呼び出し
                this.Parts.Invoke();
            }
            catch (CancelException e)
            {
                // The cancellation is rethrown as CancelActionException carrying only the original
                // message. isCanceled is set first so that a later Cancel call returns at once.
                this.isCanceled = true;
                this.Parts.StatusDescription = string.Format(Resource.INVOKE_CANCEL, this.Parts.PartsDescription);

                throw new CancelActionException(e.Message);
            }
            catch
            {
                // Any other exception is rethrown with 'throw;'. Progress stays below 100,
                // isCompleted stays false and Completed is not raised.
                this.Parts.StatusDescription = string.Format(Resource.INVOKE_FAILED, this.Parts.PartsDescription);
                throw;
            }

            // No argument list means parameters came from SetParameter, so the run completes
            // without writing any results back.
            if (argumentList == null)
            {
                this.StatusProgress = 100;
                this.Parts.StatusDescription = string.Format(Resource.INVOKE_COMPLETE, this.Parts.PartsDescription);
                this.isCompleted = true;
                if (completed == null)
                {
                    return;
                }
                this.completed.Invoke(this, EventArgs.Empty);
                return;
            }

            int index = 0;

            // 当該処理がLoopProcessの場合
            if (this.parts.PartsName == "LoopProcess")
            {
                foreach (var entry in this.Parts.ParamKey)
                {
                    if (argumentList.ContainsKey(entry.Key))
                    {
                        Argument arg = argumentList[entry.Key];
                        arg.Data = this.parts.PartsParameters[entry.Key];
                    }
                }
            }
            else
            {
                // 当該処理がActionSequenceの場合
                if (targetAction.Method.ToLower() == ACTIONSEQUENCE.ToLower())
                {
                    // 引数リスト数が不正な場合
                    if (!argumentList.ContainsKey(targetAction.Parameter[index]))
                    {
                        throw new ArgumentException(string.Format(Resource.INVALID_XML_PARAMETER, targetAction.Parameter[index]), targetAction.Parameter[index]);
                    }

                    Argument arg = argumentList[targetAction.Parameter[index]];
                    arg.Data = ((object[])this.parts.PartsParameters[PARAMLIST])[index];
                    index++;
                }
                else if (targetAction.TrueAction != null)
                {
                    // Trueの場合
                    // 引数リスト数が不正な場合
                    if (!argumentList.ContainsKey(targetAction.TrueAction.Action.Parameter[index]))
                    {
                        throw new ArgumentException(string.Format(Resource.INVALID_XML_PARAMETER, targetAction.Parameter[index]), targetAction.Parameter[index]);
                    }

                    Argument arg = argumentList[targetAction.TrueAction.Action.Parameter[index]];
                    arg.Data = ((object[])this.parts.PartsParameters[PARAMLIST])[index];
                    index++;
                }
                else
                {
                    // Positional write-back that mirrors SetParameterFromArgument: the value under
                    // the j-th ParamKey key goes to the argument named by Parameter[j].
                    foreach (var entry in this.Parts.ParamKey)
                    {
                        // 引数リスト数が不正な場合
                        if (!argumentList.ContainsKey(targetAction.Parameter[index]))
                        {
                            throw new ArgumentException(string.Format(Resource.INVALID_XML_PARAMETER, targetAction.Parameter[index]), targetAction.Parameter[index]);
                        }

                        Argument arg = argumentList[targetAction.Parameter[index]];
                        arg.Data = this.parts.PartsParameters[entry.Key];
                        index++;
                    }
                }
            }

            // Completion is reported only after every write-back has succeeded. An
            // ArgumentException above leaves the part's run done but not marked complete.
            this.StatusProgress = 100;
            this.Parts.StatusDescription = string.Format(Resource.INVOKE_COMPLETE, this.Parts.PartsDescription);
            this.isCompleted = true;
            if (completed == null)
            {
                return;
            }

            this.completed.Invoke(this, EventArgs.Empty);
        }
        //---部品処理完了イベント処理
        /// <summary>
        /// UpdateProgress
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">args</param>
        private void UpdateProgress(object sender, EventArgs args)
        {
            // Events from senders that are not a PartBase are ignored. The value goes through the
            // setter, so the lock and duplicate check apply.
            PartBase source = sender as PartBase;
            if (source == null)
            {
                return;
            }

            this.StatusProgress = source.Progress;
        }

        /// <summary>
        /// UpdateDescription
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">args</param>
        private void UpdateDescription(object sender, EventArgs args)
        {
            // Protectedメンバにアクセスする場合はここで作成したインスタンスを経由して呼びだす必要がある
            PartBase source = sender as PartBase;
            if (source == null)
            {
                return;
            }

            // Goes through the setter, so an unchanged description raises no event.
            this.StatusDescription = source.StatusDescription;
        }

        /// <summary>
        /// Update the progress of the state with multiple machines started.
        /// </summary>
        /// <param name="sender">created instance</param>
        /// <param name="args">MachineActionEventArgs</param>
        private void UpdateMachineStarted(object sender, MachineActionEventArgs args)
        {
            // Marks the machine Running and passes the event on. Every exception, including those
            // thrown by subscribers, is caught and only its stack trace is logged, so none of it
            // reaches the part that raised the event.
            try
            {
                PartBase source = sender as PartBase;
                if (source == null)
                {
                    return;
                }

                PartsLog.Logger(source.JobId, DLevel.INFO, "UpdateMachineStarted machine is {0}", args.Machine.Name);

                if (!this.SetExecuteStatus(source.JobId, source.Stage, args.Machine, ExecuteStatus.Running))
                {
                    // When the status update failed, a one-space MessageEventArgs goes through the
                    // with-level path, so DescriptionWithLevelChanged fires with that text.
                    this.UpdateDescriptionWithLevel(sender, new MessageEventArgs(" "));
                }

                if (this.machineStarted == null)
                {
                    return;
                }
                // OperationName is filled in only when someone is subscribed, just before the
                // event is passed on with this wrapper as sender.
                args.OperationName = this.Parts.PartsDescription;
                this.machineStarted.Invoke(this, args);
            }
            catch (Exception e)
            {
                string stackTrace = "";
                if (e.StackTrace != null)
                {
                    stackTrace = e.StackTrace;
                }

                // .NET stack trace frames start with three spaces, so splitting on them logs each
                // frame as its own entry.
                string[] sp = stackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string ss in sp)
                {
                    PartsLog.Logger(DLevel.ERROR, "      stacktrace: " + ss);
                }
            }
        }

        /// <summary>
        /// 対象マシンのステータスを更新する
        /// </summary>
        /// <param name="jobId">JobID</param>
        /// <param name="stageNum">stageNum</param>
        /// <param name="machine">更新する対象マシン</param>
        /// <param name="status">ステータス</param>
        /// <returns>ステータス更新成否</returns>
        private bool SetExecuteStatus(string jobId, int stageNum, Machine machine, ExecuteStatus status)
        {
            // Steps run in order: set the status on the machine object, save it, raise the
            // log-target event, then update the machine's server definition. Running maps to
            // Processing, Completed to Completed and Failed to Failed; any other status saves the
            // definition with its request status unchanged. An exception at any step returns
            // false, and the steps already done are not undone.
            try
            {
                machine.ExecuteStatus = status;

                // 実行ステータスを更新する。
                DataAccessBase<Model.Machine, Model.MachineCollection>.Update(machine);

                var mechineLogEvent = new MachineLogTargetEventArgs(machine, StatusType.ExecuteStatus);
                // The event args are built from this machine with StatusType.ExecuteStatus.
                // CreateDescriptionLogTarget drops them if they hold no machines or there are no
                // subscribers.
                this.CreateDescriptionLogTarget(this, mechineLogEvent);

                Model.ServerDefinition serverDefinition = DataAccess.ServerDefinition.Read(machine);
                if (serverDefinition != null)
                {
                    if (status == ExecuteStatus.Running)
                    {
                        serverDefinition.RequestStatus = RequestStatus.Processing;

                        // The job is read from the logical call context under "Job". If it is
                        // missing or not an IJob, RequestType keeps its stored value.
                        IJob job = CallContext.GetData("Job") as IJob;
                        if (job != null)
                        {
                            serverDefinition.RequestType = job.RequestStatus;
                        }
                    }
                    else if (status == ExecuteStatus.Completed)
                    {
                        serverDefinition.RequestStatus = RequestStatus.Completed;
                    }
                    else if (status == ExecuteStatus.Failed)
                    {
                        serverDefinition.RequestStatus = RequestStatus.Failed;
                    }

                    // 実行ステータスを更新する。
                    DataAccessBase<Model.ServerDefinition, Model.ServerDefinitionCollection>.Update(serverDefinition);

                    PartsLog.Logger(DLevel.TRACE, string.Format("Target Host is ({0}). RequestStatus is ({1}), RequestType({2})", serverDefinition.HostName, (serverDefinition.RequestStatus).ToString(), (serverDefinition.RequestType).ToString()));
                }
            }
            catch
            {
                // Any failure, in the data access or in a log-target subscriber, is reported only
                // as false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Update the progress of the state with level.
        /// </summary>
        /// <param name="sender">created instance</param>
        /// <param name="args">MessageEventArgs</param>
        private void UpdateDescriptionWithLevel(object sender, EventArgs args)
        {
            // Requires both a MessageEventArgs and a PartBase sender. The machine handlers pass
            // their own sender through, and they have already checked that it is a PartBase.
            MessageEventArgs e = args as MessageEventArgs;

            if (e == null)
            {
                return;
            }

            // Protectedメンバにアクセスする場合はここで作成したインスタンスを経由して呼びだす必要がある
            PartBase source = sender as PartBase;

            if (source == null)
            {
                return;
            }

            this.StatusDescriptionWithLevel(sender, e);
        }

        /// <summary>
        /// 部品処理を中断する
        /// </summary>
        public void Cancel()
        {
            // Does nothing once the part has been cancelled or has completed. Before Invoke, and
            // after a failure that was not a cancellation, the request still goes to the part.
            if (this.isCanceled)
            {
                return;
            }

            if (this.isCompleted)
            {
                return;
            }
            
            this.Parts.Cancel();
        }

        private bool CreatePartsInstance(string function)
        {
            // Looks up a constructor for the part name and keeps it in methodInstance. It then
            // calls that constructor with an empty argument array, that is, as a parameterless
            // constructor. The method returns true whenever it returns at all; failures surface as
            // exceptions.
            PartsMother parts = PartsMother.GetInstance();
            this.methodInstance = parts.GetConstructorInfo(function);
            object[] dummyArgments = new object[0];
            this.Parts = ((ConstructorInfo)this.methodInstance).Invoke(dummyArgments) as PartBase;
            return true;
        }

        /// <summary>
        /// Subscribers receive this wrapper as sender, with OperationName set to the part's
        /// description.
        /// </summary>
        public event EventHandler<MachineActionEventArgs> MachineStarted
        {
            add
            {
                machineStarted += value;
            }

            remove
            {
                machineStarted -= value;
            }
        }

        /// <summary>
        /// Passed on unchanged, with this wrapper as sender. Unlike start and completion, progress
        /// neither saves a status nor sets OperationName.
        /// </summary>
        public event EventHandler<MachineActionEventArgs> MachineProgressChanged
        {
            add
            {
                machineProgressChanged += value;
            }

            remove
            {
                machineProgressChanged -= value;
            }
        }

        /// <summary>
        /// Update the progress of the state with multiple machines progress.
        /// </summary>
        /// <param name="sender">created instance</param>
        /// <param name="args">MachineActionEventArgs</param>
        private void UpdateMachineProgress(object sender, MachineActionEventArgs args)
        {
            // Exceptions from subscribers are logged frame by frame and are not passed back to the
            // part.
            try
            {
                if (this.machineProgressChanged == null)
                {
                    return;
                }
                this.machineProgressChanged.Invoke(this, args);
            }
            catch(Exception e)
            {
                string stackTrace = "";
                if (e.StackTrace != null)
                {
                    stackTrace = e.StackTrace;
                }

                string[] sp = stackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string ss in sp)
                {
                    PartsLog.Logger(DLevel.ERROR, "      stacktrace: " + ss);
                }
            }
        }
        /// <summary>
        /// Update the progress of the state with multiple machines completed.
        /// </summary>
        /// <param name="sender">created instance</param>
        /// <param name="args">MachineActionEventArgs</param>
        private void UpdateMachineCompleted(object sender, MachineActionEventArgs args)
        {
            // Works out the final status from the event. It starts as Running; Completed makes it
            // Completed, and Canceled or an exception makes it Failed, because the later checks
            // win. For example, Completed set together with an Exception gives Failed. With no
            // flags it stays Running.
            try
            {
                PartBase source = sender as PartBase;
                if (source == null)
                {
                    return;
                }

                PartsLog.Logger(source.JobId, DLevel.INFO, "UpdateMachineCompleted machine is {0}", args.Machine.Name);

                ExecuteStatus retStats = ExecuteStatus.Running;
                if (args.Completed)
                {
                    retStats = ExecuteStatus.Completed;
                }

                if (args.Canceled)
                {
                    retStats = ExecuteStatus.Failed;
                }

                if (args.Exception != null)
                {
                    retStats = ExecuteStatus.Failed;
                }

                // The status is saved only while the machine is still Running, so a machine that
                // never started or has already finished is left as it is.
                if (args.Machine != null)
                {
                    if (args.Machine.ExecuteStatus == ExecuteStatus.Running)
                    {
                        if (!this.SetExecuteStatus(source.JobId, source.Stage, args.Machine, retStats))
                        {
                            this.UpdateDescriptionWithLevel(sender, new MessageEventArgs(" "));
                        }
                    }
                }

                if (this.machineCompleted == null)
                {
                    return;
                }
                args.OperationName = this.Parts.PartsDescription;
                // Unlike MachineStarted, this event is passed on with the part, not this wrapper,
                // as sender.
                this.machineCompleted.Invoke(sender, args);
            }
            catch (Exception e)
            {
                string stackTrace = "";
                if (e.StackTrace != null)
                {
                    stackTrace = e.StackTrace;
                }

                string[] sp = stackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string ss in sp)
                {
                    PartsLog.Logger(DLevel.ERROR, "      stacktrace: " + ss);
                }
            }
        }

        public event EventHandler<MachineActionEventArgs> MachineCompleted
        {
            add
            {
                machineCompleted += value;
            }

            remove
            {
                machineCompleted -= value;
            }
        }

        /// <summary>
        /// Subscribers receive the log-target requests filtered by CreateDescriptionLogTarget.
        /// </summary>
        public event EventHandler<MachineLogTargetEventArgs> CreateDescriptionLogTargetEventHandler
        {
            add
            {
                createDescriptionLogTargetEventHandler += value;
            }

            remove
            {
                createDescriptionLogTargetEventHandler -= value;
            }
        }

        /// <summary>
        /// Drops null args, a null or empty Machines collection, and calls with no subscribers. The
        /// source is passed through unchanged: the part when the part raises the request, and this
        /// wrapper when SetExecuteStatus does.
        /// </summary>
        private void CreateDescriptionLogTarget(object source, MachineLogTargetEventArgs args)
        {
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

            if (this.createDescriptionLogTargetEventHandler == null)
            {
                return;
            }

            this.createDescriptionLogTargetEventHandler.Invoke(source, args);
        }
    }
}
