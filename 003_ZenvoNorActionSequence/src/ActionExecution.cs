/*
 * Wraps one Action element of an action sequence, drives a PartsFrameWork instance through its
 * lifecycle, and relays that instance's events to the caller. The caller calls Initialize before
 * LockConfig or InvokeAction, because Initialize creates the PFW, reads its weight and attaches
 * the event forwarding. It then calls UnLockConfig or UnLockClean to release the lock. Condition
 * actions create no PFW at initialization: InvokeAction either runs a LOOP body through a
 * "LoopProcess" part or compares two arguments and sets JumpLabel and IsJump for the caller.
 * ActionSequenceConfig reads a configured path from the registry and logs and rethrows any
 * failure.
 */
#pragma warning disable 1591

using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.Threading;
using System.Text.RegularExpressions;

using ZenvoNor.ActionSequence;
using ZenvoNor;
using ZenvoNor.ActionSequence.Xsd;
using Action = ZenvoNor.ActionSequence.Xsd.Action;

namespace ZenvoNor.ActionSequence
{
    #region Action Executions
    /// <summary>
    /// ActionSequenceファイルのAction要素に対応する処理を実装。
    /// クライアント (ActionSequenceManager) から処理完了時イベントを受ける Completedイベントを宣言。
    /// </summary>
    public class ActionExecution
    {
        /// <summary>
        /// 処理完了イベント name
        /// </summary>
        private event EventHandler completed;

        /// <summary>
        /// メソッド完了イベント
        /// </summary>
        public event EventHandler Completed
        {
            add { completed += value; }
            remove { completed -= value; }
        }

        /// <summary>
        /// メソッド進捗更新イベント name
        /// </summary>
        private event EventHandler progressChanged;

        /// <summary>
        /// メソッド進捗更新イベント
        /// </summary>
        public event EventHandler ProgressChanged
        {
            add { progressChanged += value; }
            remove { progressChanged -= value; }
        }

        private event EventHandler descriptionChanged;
	
        /// <summary>
        /// メソッド進捗メッセージ更新イベント
        /// </summary>
        public event EventHandler DescriptionChanged
        {
            add { descriptionChanged += value; }
            remove { descriptionChanged -= value; }
        }

        private event EventHandler descriptionWithLevelChanged;

        /// <summary>
        /// メソッド進捗メッセージ更新イベント(イベント引数によってレベルが判断できるもの)
        /// </summary>
        public event EventHandler DescriptionWithLevelChanged
        {
            add { descriptionWithLevelChanged += value; }
            remove { descriptionWithLevelChanged -= value; }
        }
        /// <summary>
        /// Description メソッド進捗メッセージ
        /// </summary>
        public string Description
        {
            get 
            {
                // Once a PFW exists, the text comes from the part; before that, or for condition
                // actions that never get one, the start message the field was initialised with is
                // returned.
                if (PFW != null) 
                {
                    return PFW.StatusDescription;
                }
                else
                {
                    return description;
                }
            }
        }
        /// <summary>
        /// Progress メソッド進捗(0-100)
        /// </summary>
        public int Progress
        {
            get
            {
                // Only the upper end is clamped: a part reporting 130 yields 100, but a negative
                // value passes through. Non-loop condition actions have no PFW, so they report the
                // progress field that InvokeAction sets to 100.
                if (PFW == null) return progress;
                else if (PFW.StatusProgress >= 100) return 100;
                else return PFW.StatusProgress;
            }
        }


        public Exception HappenedException
        {
            get { return this.happenedException; }
            private set
            { 
                happenedException = value;
                progressChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Weight 重み
        /// </summary>
        public int Weight
        {
            get{return weight;}
        }
        /// <summary>
        /// StageNo 階層番号
        /// </summary>
        public int StageNo
        {
            get{return stageNo;}
        }

        /// <summary>
        /// 機番更新等の付加情報の型
        /// </summary>
        public ModifyMachineType RequiredModifyMachineType { get; set; }

        /// <summary>
        /// ActionExecutions をインスタンス化するコンストラクタ。
        /// </summary>
        /// <param name="action">Action 要素</param>
        /// <param name="summary">コマンド提供バージョン情報</param>
        /// <param name="argumentList">引数リスト</param>
        internal ActionExecution(Action action, ActionSequenceSummary summary, Dictionary<string, Argument> argumentList)
        {
            this.argumentList = argumentList;
            this.targetAction = action;
            this.summary = summary;
            // The stage number is fixed at construction and is what UnLockConfig compares against.
            this.stageNo = Convert.ToInt32(action.Stage);
            this.label = action.Label;
        }

        internal string Label { get { return label; } }
        internal string JumpLabel { get { return jumpLabel; } }
        internal bool IsJump { get { return isJump; } }

        /// <summary>
        /// PFWの初期化、StatusWeightの取得を行います。
        /// </summary>
        internal void Initialize(string jobId)
        {
            // Every public step in this class follows the same pattern: on failure the exception
            // is stored in happenedException, then rethrown unchanged with throw; so the stack
            // trace is kept.
            try
            {
                this.JobID = jobId;
                // JobID is stored before this guard, so a repeated call still updates the id but
                // does not rebuild or re-subscribe the part.
                if (this.InitStatus) { return; } // 初期化済みの場合、処理無し

                // 更新の必要が無ければ何もしない。
                if (!string.IsNullOrEmpty(targetAction.ModifyMachineType))
                {
                    // Enum.IsDefined with a string matches member names exactly, including case;
                    // an unknown name is only logged and leaves modifyMachineType at its default
                    // of 0.
                    if (Enum.IsDefined(typeof(ModifyMachineType), targetAction.ModifyMachineType))
                    {
                        modifyMachineType = (ModifyMachineType)Enum.Parse(typeof(ModifyMachineType), targetAction.ModifyMachineType);
                    }
                    else
                    {
                        PartsLog.Logger(DLevel.DEBUG, @"{0} is not defined.", new string[] { targetAction.ModifyMachineType });
                    }
                }

                // An action runs only if every flag it needs is in the required set. Example:
                // required 1, action 3 gives 1 & 3 = 1, which is not 3, so the action is skipped;
                // required 3, action 1 gives 1, so it runs. An action with type 0 always passes.
                if ((this.RequiredModifyMachineType & this.modifyMachineType) != this.modifyMachineType)
                {
                    PartsLog.Logger(DLevel.DEBUG, @"skip {0}({1}). required:{2}", new string[] { CleanInpuALL(targetAction.Function.Value), this.modifyMachineType.ToString(), this.RequiredModifyMachineType.ToString() });
                    // Skipped actions are still marked initialized, so LockConfig and InvokeAction
                    // return early and CancelAction finds no PFW; weight keeps its default of 1.
                    isSkipAction = true;
                    this.InitStatus = true;
                    return;
                }

                // 条件分岐の必要があれば何もしない。
                if (targetAction.Condition != null)
                {
                    // Condition actions get no PFW here; InvokeAction builds one only for LOOP and
                    // otherwise evaluates the comparison itself.
                    this.InitStatus = true;
                    return;
                }

                // 場合分け
                if (targetAction.Method.ToLower() == "ActionSequence".ToLower())
                {
                    // PVMマニュアル以外 サブアクションシーケンスの場合、動的にパーツファイルを呼び出す。
                    PFW = new PartsFrameWork("CallActionSequence"); // ダミーPFW
                }
                // For the ActionSequence method this value is passed to the CallActionSequence
                // part as a parameter; for any other method it names the part to load.
                string FunctionValue = CleanInpuALL(targetAction.Function.Value);

                // パーツのweightを取得
                if (PFW == null)
                {
                    PFW = new PartsFrameWork(FunctionValue); // 取得目的のためにダミーPFWを生成。
                }
                // Weight is read before any parameters are set, so it depends only on the part,
                // not on the argument values.
                this.weight = PFW.StatusWeight; // パーツが保持するweightを取得。

                PFW.ProgressChanged += new EventHandler(UpdateProgress); // 進捗の通知を受けるイベントハンドラを登録。
                PFW.DescriptionChanged += new EventHandler(UpdateDescription); // 進捗メッセージの通知を受けるイベントハンドラを登録。
                PFW.DescriptionWithLevelChanged += new EventHandler(UpdateDescriptionWithLevel); // 進捗(レベル付き)メッセージの通知を受けるイベントハンドラを登録。
                PFW.CreateDescriptionLogTargetEventHandler += new EventHandler<MachineLogTargetEventArgs>(CreateDescriptionLogTarget);
                // This adds the delegate value of completed at this moment, so only handlers
                // subscribed to Completed before Initialize are called when the part completes; if
                // there are none, nothing is added.
                PFW.Completed += completed; // Completed イベントのフックエンド設定。
                PFW.MachineStarted += new EventHandler<MachineActionEventArgs>(UpdateMachineStarted);
                PFW.MachineProgressChanged += new EventHandler<MachineActionEventArgs>(UpdateMachineProgress);
                PFW.MachineCompleted += new EventHandler<MachineActionEventArgs>(UpdateMachineCompleted);
                // Parameters are applied here, again in LockConfig and again in InvokeAction, so
                // the argument values are re-read at each stage.
                if (targetAction.Method.ToLower() == "ActionSequence".ToLower())
                {
                    // ActionSequenceの場合は、（引数でPFW以外の型が来るので）項目数は不問とする
                    PFW.SetParameterWithoutCheck(this.JobID, this.StageNo, targetAction, FunctionValue, argumentList);
                }
                else
                {
                    // ActionSequence以外は、パーツファイル側の設定が引数の数の基準となる。
                    PFW.SetParameterFromArgument(this.JobID, this.StageNo, targetAction, argumentList);
                }
                InitStatus = true; // 初期化済みとする。
            }
            catch (Exception exp) { happenedException = exp; throw; }
        }

        /// <summary>
        /// Skipped and condition actions never lock, so their LockStatus stays false and the unlock
        /// methods return early for them.
        /// </summary>
        internal void LockConfig()
        {
            // skip判定
            if (this.isSkipAction) return;

            try
            {
                // 条件分岐の必要があれば何もしない。
                if (targetAction.Condition != null)
                {
                    return;
                }

                // The parameters are re-applied before Lock so the part locks against the current
                // argument values, not those seen at initialization.
                if (this.LockStatus) { return; } // 既にロック済みの場合、処理無し

                if (targetAction.Method.ToLower() == "ActionSequence".ToLower())
                {
                    // PVMマニュアル以外 サブアクションシーケンスの場合、動的にパーツファイルを呼び出す。
                    string FunctionValue = CleanInpuALL(targetAction.Function.Value);
                    PFW.SetParameterWithoutCheck(this.JobID, this.StageNo, targetAction, FunctionValue, argumentList);
                }
                else
                {
                    PFW.SetParameterFromArgument(this.JobID, this.StageNo, targetAction, argumentList);
                }
                PFW.Lock(); // ロックメソッドを呼び出し。
                LockStatus = true; // ロック済みとする。
            }
            catch (Exception exp) { happenedException = exp; throw; }
        }

        /// <summary>
        /// Unlocks only actions of the given stage. Example: UnLockConfig(2) releases stage-2
        /// actions and leaves stage-1 actions locked.
        /// </summary>
        internal void UnLockConfig(int stage)
        {
            try
            {
                if (!this.LockStatus) { return; } // ロック状態でなければ、処理無し
                if (this.StageNo != stage) { return; } // 異なる階層(Stage)の場合には、処理無し
                // LockStatus is cleared only after Unlock returns; if Unlock throws, the action
                // still counts as locked.
                PFW.Unlock(); // ロック解除メソッドを呼び出し。
                LockStatus = false; // ロックされていないとする。
            }
            catch (Exception exp) { happenedException = exp; throw; }
        }

        /// <summary>
        /// ロックを解除し、初期化済み状態をクリアします。
        /// </summary>

        internal void UnLockClean()
        {
            // Unlike UnLockConfig, this ignores the stage. Clearing InitStatus lets the next
            // Initialize run its full setup again.
            try
            {
                if (!this.InitStatus) { return; }

                if (this.LockStatus)
                {
                    PFW.Unlock(); // ロック解除メソッドを呼び出し。
                    LockStatus = false; // ロックされていないとする。
                }

                InitStatus = false;
            }
            catch (Exception exp) { happenedException = exp; throw; }
        }

        /// <summary>
        /// ActionSequenceに編集されたメソッドを呼び出します。
        /// </summary>
        internal void InvokeAction()
        {
            // skip判定
            if (this.isSkipAction) return;

            try
            {
                if (targetAction.Condition != null)
                {
                    // LOOP is matched case-insensitively, while the comparison branch below checks
                    // its logic value case-sensitively.
                    if (targetAction.Condition.logic.ToUpper() == "LOOP")
                    {
                        List<object> prm = new List<object>();

                        foreach (var data in targetAction.Condition.Parameter)
                        {
                            // Each condition parameter is a key into argumentList; a missing name
                            // throws KeyNotFoundException, which is recorded and rethrown.
                            prm.Add(argumentList[data].Data);
                        }

                        // The nested Action under TrueAction is the loop body; the collected
                        // argument values go to the LoopProcess part as extra parameters.
                        var loop = targetAction.TrueAction.Action;

                        string strFunction = CleanInpuALL(loop.Function.Value);
                        // A fresh LoopProcess part replaces any previous PFW on each call. It is
                        // locked and invoked here directly, bypassing LockConfig, so LockStatus
                        // stays false. Machine events are not attached to this part.
                        PFW = new PartsFrameWork("LoopProcess");
                        PFW.ProgressChanged += new EventHandler(UpdateProgress); // 進捗の通知を受けるイベントハンドラを登録。
                        PFW.DescriptionChanged += new EventHandler(UpdateDescription); // 進捗メッセージの通知を受けるイベントハンドラを登録。
                        PFW.DescriptionWithLevelChanged += new EventHandler(UpdateDescriptionWithLevel); // 進捗(レベル付き)メッセージの通知を受けるイベントハンドラを登録。
                        PFW.CreateDescriptionLogTargetEventHandler += new EventHandler<MachineLogTargetEventArgs>(CreateDescriptionLogTarget);
                        PFW.Completed += completed; // Completed イベントのフックエンド設定。
                        PFW.SetParameterWithoutCheck(this.JobID, this.StageNo, loop, strFunction, argumentList, prm.ToArray());
                        PFW.Lock();
                        PFW.Invoke();
                        progress = 100; // 進捗状況を完了

                        return;
                    }
                    else
                    {
                        isJump = false;

                        // A comparison condition needs at least two parameter names: the left and
                        // right operands.
                        var lParam = argumentList[targetAction.Condition.Parameter[0]].Data;
                        var rParam = argumentList[targetAction.Condition.Parameter[1]].Data;
                        // Whitespace is stripped before "goto" is removed, so "goto  L2" becomes
                        // "gotoL2" and then "L2"; a missing True or False value yields an empty
                        // label.
                        var trueAction = CleanInpuALL(targetAction.True).Replace("goto", ""); ;

                        bool judge = false;
                        jumpLabel = CleanInpuALL(targetAction.False).Replace("goto", ""); ;

                        // Only pairs of the same supported kind are compared: ModelBase by
                        // ElementId, and string, int or bool by value. Any other pairing leaves
                        // judge false; for example, int 3 against string "3" is false.
                        if (lParam is ZenvoNor.Model.ModelBase && rParam is ZenvoNor.Model.ModelBase)
                        {
                            judge = ((ZenvoNor.Model.ModelBase)lParam).ElementId == ((ZenvoNor.Model.ModelBase)rParam).ElementId;
                        }
                        else if(lParam is string && rParam is string)
                        {
                            judge = (string)lParam == (string)rParam;
                        }
                        else if (lParam is int && rParam is int)
                        {
                            judge = (int)lParam == (int)rParam;
                        }
                        else if (lParam is bool && rParam is bool)
                        {
                            judge = (bool)lParam == (bool)rParam;
                        }

                        // Only the exact string "EQ" keeps the result. Any other logic value,
                        // including "eq", negates it, so the mismatched pair above becomes true.
                        if (targetAction.Condition.logic != "EQ")
                        {
                            judge = !judge;
                        }

                        // A true result selects the True label; otherwise the False label stored
                        // above stays in jumpLabel.
                        if (judge)
                        {
                            jumpLabel = trueAction;
                        }

                        // An empty chosen label means no jump is requested, and IsJump stays
                        // false.
                        if (jumpLabel != "")
                        {
                            isJump = true;
                        }

                        progress = 100; // 進捗状況を完了
                        return;
                    }
                }

                // ActionSequenceの場合は、（引数でPFW以外の型が来るので）項目数は不問とする
                if (targetAction.Method.ToLower() == "ActionSequence".ToLower())
                {
                    string strFunction = CleanInpuALL(targetAction.Function.Value);
                    PFW.SetParameterWithoutCheck(this.JobID, this.StageNo, targetAction, strFunction, argumentList);
                }
                else
                {
                    PFW.SetParameterFromArgument(this.JobID, this.StageNo, targetAction, argumentList);
                }

                PFW.Invoke();
            }
            catch (Exception exp) { happenedException = exp; throw; }
        }

        internal void CancelAction()
        {
            try
            {
                // Condition actions are marked initialized but have no PFW unless a LOOP has run,
                // so for them this returns at the next check.
                if (!this.InitStatus) { return; } // 実行していない場合、処理無し
                if (PFW == null) { return; } // パーツ通知クラスか無い場合、処理無し
                PFW.Cancel(); // キャンセルメソッド呼び出し
            }
            catch (Exception exp) { happenedException = exp; throw; }
        }

        /// <summary>
        /// Forwards with this object as sender and empty args; listeners read Progress and
        /// Description back from here instead of from the part's arguments.
        /// </summary>
        private void UpdateProgress(object sender, EventArgs args)
        {
            if (progressChanged == null) { return; }
            progressChanged(this, EventArgs.Empty);
        }

        private void UpdateDescription(object sender, EventArgs args)
        {
            if (descriptionChanged == null) { return; }
            descriptionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The level travels in the event arguments, so these are forwarded unchanged and
        /// notifications with null args are dropped.
        /// </summary>
        private void UpdateDescriptionWithLevel(object sender, EventArgs args)
        {
            if (args == null) return;
            if (descriptionWithLevelChanged == null) { return; }
            descriptionWithLevelChanged(this, args);
        }

        /// <summary>
        /// Removes tabs, line feeds, carriage returns and spaces entirely rather than replacing
        /// them. Example: " Foo\r\n Bar" becomes "FooBar". Null and empty input both return an
        /// empty string.
        /// </summary>
        private string CleanInpuALL(string strIn)
        {
            // \t \n \r =" "
            if (strIn == null || string.Empty == strIn)
                return string.Empty;

            strIn = Regex.Replace(strIn, @"\t", "");
            strIn = Regex.Replace(strIn, @"\n", "");
            strIn = Regex.Replace(strIn, @"\r", "");
            strIn = Regex.Replace(strIn, @" ", "");

            return strIn;
        }

        private event EventHandler<MachineActionEventArgs> machineStarted;
        public event EventHandler<MachineActionEventArgs> MachineStarted
        {
            add { this.machineStarted += value; }
            remove { this.machineStarted -= value; }
        }
        /// <summary>
        /// Unlike the progress and description relays, the machine events pass the part's own
        /// sender through.
        /// </summary>
        private void UpdateMachineStarted(object sender, MachineActionEventArgs args)
        {
            if (this.machineStarted == null) return;
            this.machineStarted(sender, args);
        }

        private event EventHandler<MachineActionEventArgs> machineProgressChanged;
        public event EventHandler<MachineActionEventArgs> MachineProgressChanged
        {
            add { this.machineProgressChanged += value; }
            remove { this.machineProgressChanged -= value; }
        }
        private void UpdateMachineProgress(object sender, MachineActionEventArgs args)
        {
            if (this.machineProgressChanged == null) return;
            this.machineProgressChanged(sender, args);
        }

        private event EventHandler<MachineActionEventArgs> machineCompleted;
        public event EventHandler<MachineActionEventArgs> MachineCompleted
        {
            add { this.machineCompleted += value; }
            remove { this.machineCompleted -= value; }
        }
        private void UpdateMachineCompleted(object sender, MachineActionEventArgs args)
        {
            if (this.machineCompleted == null) return;
            this.machineCompleted(sender, args);
        }

        private event EventHandler<MachineLogTargetEventArgs> createDescriptionLogTargetEventHandler;
        public event EventHandler<MachineLogTargetEventArgs> CreateDescriptionLogTargetEventHandler
        {
            add { this.createDescriptionLogTargetEventHandler += value; }
            remove { this.createDescriptionLogTargetEventHandler -= value; }
        }
        /// <summary>
        /// Notifications with no machines in their arguments are dropped before reaching
        /// subscribers.
        /// </summary>
        private void CreateDescriptionLogTarget(object source, MachineLogTargetEventArgs args)
        {
            if (args == null) return;
            if (args.Machines == null) return;
            if (args.Machines.Count <= 0) return;
            if (this.createDescriptionLogTargetEventHandler == null) return;
            this.createDescriptionLogTargetEventHandler(source, args);
        }

        // 変数宣言

        private Exception happenedException; // 処理実行時に発生した例外
        /// <summary>
        /// Exposed as a public field; this class neither reads nor writes it.
        /// </summary>
        public ActSeqTask ActionTask;
        // ----------------------------

        private PartsFrameWork PFW;
        private string JobID;              // PVM の JobID

        private int stageNo; // 階層番号
        private string label; // ラベル
        private string description = Resource.AS_INTERNAL_PROGRESS_START; // 進捗メッセージ
        private int progress = 0; // 進捗状況
        /// <summary>
        /// Stays at 1 for skipped and condition actions, because Initialize returns before reading
        /// StatusWeight for them.
        /// </summary>
        private int weight = 1; // Weights。パーツファイル情報から、指定されたAction ID に対する Weights を解析したもので設定される。
        /// <summary>
        /// Set only by LockConfig and cleared only by the unlock methods; the LOOP path locks its
        /// part without touching this flag.
        /// </summary>
        private bool LockStatus = false; // Action 分から設定された Parameter 値で、PartsFrameWork がロックされている状態であるか。
        private bool InitStatus = false; // Action 分から設定された Parameter 値で、PartsFrameWork が初期化されている状態であるか。
        private ActionSequenceSummary summary;

        private Action targetAction; // 対象とするAction要素
        private string jumpLabel; // ジャンプLabel
        private bool isJump = false; // ジャンプ

        private Dictionary<string, Argument> argumentList; // 引数リスト

        /// <summary>
        /// Keeps its default of 0 unless Initialize parses a defined name, and 0 passes the flag
        /// test for any required set.
        /// </summary>
        private ModifyMachineType modifyMachineType;

        private bool isSkipAction = false; // 実行せずにスキップする場合 true
		
        /// <summary>
        /// The values are explicit, so casting 0, 1 or 2 to or from int maps to these names.
        /// </summary>
        public enum InvokeRtn
        {
            NORMAL = 0,
            CANCELED = 1,
            ERROR = 2,
        }
    }
    #endregion

    /// <summary>
    /// ActionSequenceConfigクラス
    /// </summary>
    public class ActionSequenceConfig
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ActionSequenceConfig()
        {
        }

        /// <summary>
        /// 永続データ取得
        /// </summary>

        public static string GetPathActionSequence()
        {
            // A registry value of a non-string kind makes the cast throw InvalidCastException,
            // which the catch below also handles.
            try
            {
                // The key is opened for reading. If the key does not exist, OpenSubKey
                // returns null and the GetValue call throws, which is handled by the catch below.
                // A missing value returns null.
                using (var keyAS = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence"))
                {
                    // サブキー値を取得する
                    string checkValue1 = (string)keyAS.GetValue("ASPath");
                    return checkValue1;
                }
            }
            catch (Exception e)
            {
                // The exception message is logged first, then a generic registry-failure entry
                // goes to the event log.
                if (e.Message != null)
                {
                    PartsLog.Logger(DLevel.ERR, Resource.COMMON_EXCEPTION, new string[] { e.Message });
                }
                string logMsg = string.Format(Resource.COMMON_EXCEPTION, Resource.REGISTRY_EXCEPTION);
                PartsLog.PutEventLog(logMsg, EventLogEntryType.Error, 2010);
                // Rethrowing after both logs means callers still receive the original exception
                // and must handle it.
                throw;
            }           
        }
    }
}
