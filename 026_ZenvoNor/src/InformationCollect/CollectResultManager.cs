/*
 * Accumulates the outcome of information-collection operations across machines and turns it into
 * one overall result. SumUpCollectResult works out, per operation, which requested divisions were
 * not completed. It passes each affected machine and its failed bitmap to AddCollectFailedTargets,
 * which ORs them into a map keyed by ElementId and raises the used and success flags.
 * AllCollectFailedInfomation merges the stored bitmaps, and CollectResult turns the flags and the
 * map into PermissionDenied, Succeeded, Failed or Warned. The failure maps are updated under a
 * lock so several threads can report into one instance, and trace output goes to DebugLogger when
 * it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.InformationCollect
{
    /// <summary>
    /// 情報収集結果管理クラスです。
    /// </summary>
    /// <remarks>
    /// 本クラスでは情報収集処理が失敗した、
    /// および情報情報を行っていない対象マシンを保持します。
    /// </remarks>
    public class CollectResultManager
    {
        #region [Constants]

        /// <summary>
        /// ログ出力メッセージ(SingleTarget, 「{0} = 対象操作名」, 「{1} = 失敗ビットマップ」, 「{2} = 対象マシン名」)
        /// </summary>
        protected const string logMsgOfFailedUpdateSomeDivisionsForSingleTarget = "Failed to update some divisions in {0}. (FailedDivisions = {1}, Target = {2})";

        /// <summary>
        /// ログ出力メッセージ(MultiTarget, 「{0} = 対象操作名」, 「{1} = 失敗ビットマップ」, 「{2} = 対象マシン名(カンマ区切りのリスト)」, 「{3} = 対象マシン数」)
        /// </summary>
        protected const string logMsgOfFailedUpdateSomeDivisionsForMultiTarget = "Failed to update some divisions in {0}. (FailedDivisions = {1}, Target = {2}[Count = {3}])";

        #endregion

        #region [Private Variable]

        /// <summary>スレッドロック用オブジェクト</summary>
        private object thisLock = new object();

        /// <summary>
        /// レスポンスで返すCollectFialedTargetsを生成する過程で取得する
        /// 全ての情報収集失敗Modelを保持するコレクションです。
        /// </summary>
        /// <remarks>
        /// このコレクションはログ出力にのみ使用します。
        /// </remarks>
        private Dictionary<Guid, ModelBase> allCollectFailedTargetModels = new Dictionary<Guid, ModelBase>();

        /// <summary>
        /// 情報収集失敗対象マシン情報を保持するコレクションです。
        /// </summary>
        private Dictionary<Guid, CollectTargetMap> collectFailedTargets = new Dictionary<Guid, CollectTargetMap>();

        /// <summary>true = 1つでも情報収集に成功した対象がいた(Python側では情報の取得に失敗しても、「情報収集成功」扱いすることがあるので、これで管理する。false = また情報収集は実行していない)</summary>
        private bool isOneCollectTargetSuccess;

        /// <summary>true = 一度でも情報収集を操作が実行された（情報収集処理を行っていない＝false）</summary>
        private bool isUsed;

        #endregion

        #region [Property]

        /// <summary>
        /// Receives trace output from DebugLog and SumUpCollectResult; when it is null every
        /// logging call here is skipped and nothing else changes.
        /// </summary>
        public InformationCollectors DebugLogger { get; set; }

        /// <summary>
        /// 情報収集失敗情報(情報収集失敗対象情報のそれぞれのフラグ情報をOrでつないだBitMapが返る)
        /// </summary>
        public CollectTargetMap AllCollectFailedInfomation
        {
            get
            {
                // Starts from None and ORs in each machine's bitmap, so a bit is set when any
                // machine failed that division; with no stored failures the result stays None.
                var allFailedInfarmation = CollectTargetMap.None;
                foreach (var failedInfomation in this.collectFailedTargets.Values)
                {
                    allFailedInfarmation = allFailedInfarmation | failedInfomation;

                    // Once every bit of All is set, further ORs cannot change the result, so the
                    // loop stops early.
                    if (allFailedInfarmation == CollectTargetMap.All)
                    {
                        break;
                    }
                }
                return allFailedInfarmation;
            }
        }

        /// <summary>
        /// 情報収集失敗対象情報
        /// </summary>
        public Dictionary<Guid/* Target Machine ID（Network、DeployServerが対象の場合は、持を問わず固定ID） */, CollectTargetMap> CollectFailedTargets
        {
            // Returns the field itself, so callers see later additions, and any changes they make
            // affect CollectResult.
            get { return this.collectFailedTargets; }
        }

        /// <summary>
        /// 情報収集処理成功結果
        /// </summary>
        /// <remarks>（情報収集処理が行われていない場合の返値：MultiActionResult.Succeeded(※Pythonの返値は未定義)）</remarks>
        public MultiActionResult CollectResult
        {
            get
            {
                // The checks run in a fixed order: an unavailable function yields PermissionDenied
                // even if nothing was collected, and an unused manager reports Succeeded before
                // the success flag is consulted.
                if (!this.IsFunctionAvailable)
                {
                    return MultiActionResult.PermissionDenied;
                }
                else if (!this.isUsed)
                {
                    return MultiActionResult.Succeeded;
                }
                else if (!this.isOneCollectTargetSuccess)          // 一つでも情報収集に成功すれば失敗ではない
                {
                    // Reached when collection ran but no target reported any completed division,
                    // whatever the failure map holds.
                    return MultiActionResult.Failed;
                }
                else if (this.CollectFailedTargets.Keys.Count > 0) // 一つでも情報収集が失敗したマシンがいれば「部分成功」
                {
                    // One success plus at least one failed machine gives Warned, e.g. machine A
                    // completes every division while machine B misses one.
                    return MultiActionResult.Warned;
                }
                else
                {
                    return MultiActionResult.Succeeded;
                }
            }
        }

        /// <summary>
        /// 実行結果
        /// </summary>
        /// <value>
        ///     true : 成功
        ///     false : 失敗
        /// </value>
        public bool IsFunctionAvailable { get; set; }

        #endregion

        #region [Protected Method]

        /// <summary>デバッグログを出力します。</summary>
        /// <param name="logMessage">ログメッセージ</param>
        /// <param name="attachDatas">追加情報リスト</param>
        protected void DebugLog(string logMessage, params string[] attachDatas)
        {
            // Without a logger the message is not even formatted.
            if (this.DebugLogger == null)
            {
                return;
            }

            // attachDatas fill the {n} placeholders of logMessage through string.Format.
            this.DebugLogger.OutputDebugLogForTrace
                (DLevel.DEBUG, string.Format(logMessage, attachDatas));
        }

        #endregion

        #region [Public Method]

        /// <summary>
        /// 情報収集の失敗対象を追加します。
        /// </summary>
        /// <param name="target">対象Model</param>
        /// <param name="failedTarget">失敗している対象</param>
        public void AddCollectFailedTargets(ZenvoNor.Model.ModelBase target, CollectTargetMap failedTarget)
        {
            try
            {
                this.DebugLog("Start CollectResultManager.AddCollectFailedTargets");
                                
                // Set before the null check, so even a call with a null target stops CollectResult
                // from returning the unused Succeeded.
                this.isUsed = true;

                if (target == null)
                {
                    return;
                }

                // 無効な値である情報を落とし、下位のみを見るようにする
                failedTarget = failedTarget & CollectTargetMap.All;

                // Bits outside All were cleared just above; a bitmap with no remaining bits counts
                // as a success and leaves the failure maps untouched.
                if (failedTarget == CollectTargetMap.None)
                {
                    this.isOneCollectTargetSuccess = true;
                }
                else
                {
                    // lockで複数スレッドでこの処理が走って、競合しないように
                    lock (this.thisLock)
                    {
                        this.DebugLog("lock success!");

                        // Keyed by ElementId, so a repeated report for the same target replaces
                        // the stored model instead of adding an entry.
                        this.allCollectFailedTargetModels[target.ElementId] = target;
                        if (this.collectFailedTargets.ContainsKey(target.ElementId))
                        {
                            // Repeated failures for one target accumulate: stored A plus new B
                            // gives A|B, and no bit is ever cleared here.
                            this.collectFailedTargets[target.ElementId] = this.collectFailedTargets[target.ElementId] | failedTarget;
                        }
                        else
                        {
                            this.collectFailedTargets.Add(target.ElementId, failedTarget);
                        }
                    }
                }
            }
            finally
            {
                this.DebugLog("End CollectResultManager.AddCollectFailedTargets");
            }
        }

        /// <summary>
        /// 情報収集処理の集計
        /// </summary>
        /// <remarks>
        /// 情報収集結果成功失敗判断、失敗した対象の保持、処理対象外情報収集対象情報の更新を行います。
        /// </remarks>
        /// <param name="operation">IOperation</param>
        public void SumUpCollectResult(ICollectOperation operation)
        {
            // A null operation leaves all state unchanged, including the used flag.
            if (operation == null)
            {
                return;
            }

            this.isUsed = true;

            // 情報収集要求対象の検査はOperation.Validateで行っているためCollectTargetRequestに含まれる値はすべて正常値
            var collectTargetRequest = operation.CollectTargetRequest & CollectTargetMap.All;
            var collectTargetCompleted = operation.CollectTargetCompleted & CollectTargetMap.All;

            // Any completed division marks the run as having at least one success, even if other
            // divisions fail.
            if (collectTargetCompleted != CollectTargetMap.None)
            {
                this.isOneCollectTargetSuccess = true;
            }

            // Failed divisions are those requested but not completed: request A|B|C with completed
            // A gives B|C, and completed bits that were not requested are dropped.
            var collectTargetFailed = collectTargetRequest & ~collectTargetCompleted;

            // 単体情報収集対象操作
            var singleOperation = operation as ISingleMachineOperation;
            if (singleOperation != null)
            {
                // 失敗した情報だけ、更新する、Machineは、どちらにしろ含まれている
                if (collectTargetFailed != CollectTargetMap.None)
                {
                    // Only the failed divisions are recorded for the machine; when nothing failed
                    // the machine is not passed on, so success depends solely on the completed
                    // check above.
                    this.AddCollectFailedTargets(singleOperation.Machine, collectTargetFailed);

                    // ログ出力
                    if (this.DebugLogger != null)
                    {
                        this.DebugLogger.OutputDebugLogForTrace
                            (DLevel.WARN, logMsgOfFailedUpdateSomeDivisionsForSingleTarget
                            , Utility.GetOperationNameString(operation)
                            , collectTargetFailed.ToString()
                            , singleOperation.Machine.Name);
                    }
                }
            }
            else
            {
                // 対象が複数ある場合の情報収集対象操作
                var multiOperation = operation as IMultiMachineOperation;
                if (multiOperation != null)
                {
                    var operationTargetMachines = new List<Machine>(multiOperation.TargetMachines);
                    var completedMachines = new List<Machine>(multiOperation.CollectCompletedMachines);

                    if (collectTargetFailed != CollectTargetMap.None)           // 情報収集失敗対象が存在する場合
                    {
                        // Each machine that finished collection gets the same failed bitmap,
                        // because the operation carries one request map and one completion map for
                        // all of its machines.
                        completedMachines.ForEach(m => AddCollectFailedTargets(m, collectTargetFailed));

                        // Logged only when at least one machine was actually recorded.
                        if (completedMachines.Count > 0 && this.DebugLogger != null)
                        {
                            this.DebugLogger.OutputDebugLogForTrace
                            (DLevel.WARN, logMsgOfFailedUpdateSomeDivisionsForMultiTarget
                            , Utility.GetOperationNameString(operation)
                            , collectTargetFailed.ToString()
                            , Utility.GetMachineNamesForLog(completedMachines.ToArray())
                            , completedMachines.Count.ToString());
                        }
                    }

                    // operation.TargetMachinesから情報収集終了マシンリストに含まれないマシンを
                    // 引く＝情報収集完了操作に指定されたが処理が実行されていないマシンを
                    // CollectFailedTargetsに加える（このケースはコアで想定されていないので、プロビジョニング層で対応）
                    var informationCollectIncompletedMachines = operationTargetMachines.FindAll(
                        targetMachine =>
                        {
                            // Uses List.Contains, so membership follows Machine's equality;
                            // machines absent from the completed list are kept.
                            if (completedMachines.Contains(targetMachine))
                            {
                                return false;
                            }

                            return true;
                        });

                    if (informationCollectIncompletedMachines.Count > 0)
                    {
                        // Machines that never finished are charged with the whole requested
                        // bitmap, not only the failed part; with a None request nothing is
                        // recorded for them and the success flag is set instead.
                        informationCollectIncompletedMachines.ForEach(m => AddCollectFailedTargets(m, collectTargetRequest));

                        if (this.DebugLogger != null)
                        {
                            this.DebugLogger.OutputDebugLogForTrace
                            (DLevel.WARN, logMsgOfFailedUpdateSomeDivisionsForMultiTarget
                            , Utility.GetOperationNameString(operation)
                            , collectTargetRequest.ToString()
                            , Utility.GetMachineNamesForLog(informationCollectIncompletedMachines.ToArray())
                            , informationCollectIncompletedMachines.Count.ToString());
                        }
                    }
                }
            }
        }
        #endregion
    }
}
