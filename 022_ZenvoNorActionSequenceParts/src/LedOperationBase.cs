/*
 * Base class for parts that run LED operations on one or more machines. Subclasses supply
 * getOperationList. Invoke goes through each machine from ParamOfMachines and tries that machine's
 * operations in order until one succeeds, rethrowing only exact critical exception types.
 * Afterwards it fails the part if no machine succeeded, or if any machine ended with every
 * operation failing. When the SubAction parameter is true, any exception from this is written to
 * the status log instead of propagating.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System.Collections.ObjectModel;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// LED表示パーツの基底クラス
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling", Justification = "This class coupled a few classes cooperate.")]
    public abstract class LedOperationBase : PartBase
    {
        /// <summary>
        /// ASパーツの入力パラメタ識別名
        /// </summary>
        protected enum ASPartsParameter
        {
            /// <summary>
            /// 機器情報
            /// </summary>
            Machines = 1,

            /// <summary>
            /// 機器情報(単数)
            /// </summary>
            Machine = 2,

            /// <summary>
            ///  サブアクションのオペレーションを実行して良いか確認するフラグ
            /// </summary>
            SubAction = 3,
        }

        /// <summary>
        /// クリティカルエラー時 オペレーションを中断し JOB の状態を異常とし終了する
        /// </summary>
        private static readonly Type[] criticalExceptions = new Type[]
        {
            // cancel
            typeof(CancelException),
                   
            // 違う状態でオペレーション実行
            typeof(InvalidStateException),

            // プロバイダ側タイムアウト設定
            typeof(TimeoutException),

            //致命的なプロバイダ処理失敗。CMDBに記録中の例外を含む
            typeof(CmdbOperationException)
        };
            
        /// <summary>
        /// 対象機器に対し実行可能なオペレーションを返す
        /// </summary>
        /// <param name="machine">機器</param>
        /// <returns>
        /// 実行可能なオペレーション
        /// 対象機器に対して実行可能オペレーションがn件杏のときnullではなく長さゼロの配列を返す
        /// </returns>
        protected abstract IOperation[] getOperationList(Machine machine);

        /// <summary>
        /// 機器群
        /// </summary>
        protected Machine[] ParamOfMachines
        {
            // The Machines array wins when it is non-empty; otherwise the single Machine parameter
            // is required. The list is rebuilt on every access.
            get
            {
                List<Machine> machines = new List<Machine>();

                Machine[] paramMachines = PartsParams[ASPartsParameter.Machines.ToString()] as Machine[];

                // A null array and an empty array both fall through to the single Machine
                // parameter.
                if (paramMachines != null && paramMachines.Length > 0)
                {
                    machines.AddRange(paramMachines);
                }
                else
                {
                    Machine paramMachine = PartsParams[ASPartsParameter.Machine.ToString()] as Machine;
                    if (paramMachine == null)
                    {
                        // Raised when neither parameter supplies a machine.
                        base.ThrowArgumentException(Resource.ParamDescription_Machine);
                    }
                    machines.Add(paramMachine);
                }

                // Each call returns a new array, so callers that read it in a loop rebuild it on
                // every access.
                return machines.ToArray();
            }
        }

        /// <summary>
        /// 後続のサブアクションが実行可能か
        /// </summary>
        protected bool ParamOfSubAction
        {
            // A null value makes the unboxing cast throw NullReferenceException, including when it
            // is read inside Invoke's catch block.
            get { return (bool)PartsParams[ASPartsParameter.SubAction.ToString()]; }
        }

        /// <summary>
        /// オペレーション対象機器名称一覧
        /// </summary>
        protected string NamesOfTargetMachines
        {
            get
            {
                // At most six names are listed in full. With six machines all names are joined by
                // commas; with seven or more, the list stops after the sixth name and appends the
                // ellipsis marker.
                int maxNameNumber = 5;
                StringBuilder names = new StringBuilder();
                // ParamOfMachines is re-evaluated in the loop condition and body, rebuilding the
                // machine array on each access.
                for (int i = 0; i < ParamOfMachines.Length; i++)
                {
                    // 5個まで
                    names.Append(ParamOfMachines[i].Name);
                    // A comma is added after every name except the last.
                    if (i + 1 < ParamOfMachines.Length)
                    {
                        names.Append(",");
                    }
                    if (ParamOfMachines.Length > maxNameNumber + 1 && i == maxNameNumber)
                    {
                        names.Append(",‥‥");
                        break;
                    }
                }

                return names.ToString();
            }
        }

        /// <summary>
        /// 通常ログを出力する
        /// </summary>
        /// <param name="message">フォーマット</param>
        /// <param name="level">ログレベル</param>
        /// <param name="attachDatas">メッセージに付加する情報</param>
        protected void OutputUsualLog(string message, EventHistoryLevel level, params string[] attachDatas)
        {
            // The message is used as a format string with attachDatas, and the part's current
            // Progress travels with the event.
            this.StatusDescriptionWithLevel(
                this,
                new MessageEventArgs(
                    string.Format(message, attachDatas),
                    level,
                    this.Progress));
        }

        /// <summary>
        /// クリティカルな例外 操作ごとにcatch しPartを中断する
        /// </summary>
        protected static Collection<Type> CriticalExceptions
        {
            get
            {
                // A new collection is returned each time. Its Contains compares Type objects
                // exactly, so subclasses of the listed exceptions are not treated as critical.
                return new Collection<Type>(criticalExceptions);
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LedOperationBase()
        {
            // 入力パラメタ記述
            base.PartsParamsDescription.Add(
                ASPartsParameter.Machines.ToString(),
                new ParamsDescription(Resource.ParamDescription_Machine, true));
            // Both machine parameters share one description resource, since either one can supply
            // the targets.
            base.PartsParamsDescription.Add(
                ASPartsParameter.Machine.ToString(),
                new ParamsDescription(Resource.ParamDescription_Machine, true));
            base.PartsParamsDescription.Add(
                ASPartsParameter.SubAction.ToString(),
                new ParamsDescription(Resource.ParamDescription_SubAction));

            // パーツ入力キー定義
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(
                ASPartsParameter.Machines.ToString(),
                typeof(Machine[])));

            // Both a Machine[] key and a Machine key are declared; ParamOfMachines decides which
            // one is used.
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(
                ASPartsParameter.Machine.ToString(),
                typeof(Machine)));

            base.ParamKeyList.Add(new KeyValuePair<string, Type>(
                ASPartsParameter.SubAction.ToString(),
                typeof(bool)));
        }

        /// <summary>
        /// Invoke
        /// </summary>
        public override void Invoke()
        {
            // The whole loop is wrapped so the SubAction branch in the catch can turn any failure,
            // including the final ThrowFail calls, into a log entry.
            try
            {
                // １つのサーバにプロバイダからオペレーションを実行できたか
                // これが立たなければエラーとして終了
                bool allFail = true;
                // This holds only the failure of the last machine whose operations all failed;
                // earlier ones are overwritten.
                Exception operationLastError = null;

                //各サーバに対し、個数分のオペレーションを実行
                foreach (Machine machine in ParamOfMachines)
                {
                    // オペレーションを機器分リストアップ
                    List<IOperation> opList = new List<IOperation>(this.getOperationList(machine));

                    // A machine with no operations is logged at Normal level. It counts as neither
                    // a success nor a failure.
                    if (opList.Count == 0)
                    {
                        // 1機器にオペレーション一件するかしない
                        OutputUsualLog(Resource.NotFoundOperationForTarget,
                                       EventHistoryLevel.Normal,
                                       this.PartsDescription,
                                       machine.Name);
                    }

                    // 失敗したオペレーションを記録するオブジェクト
                    Exception operationFailed = null;
                    // The operations act as fallbacks: the first one that completes ends the loop
                    // for this machine.
                    foreach (IOperation op in opList)
                    {
                        try
                        {
                            // 演算を実行
                            this.Operation = op;
                            // ProviderOperationクラスインスタンス生成
                            ProviderOperation providerOperation = new ProviderOperation(this);

                            // A new ProviderOperation is created for each attempt, and Operation
                            // is set before it runs.
                            providerOperation.InvokeOperation(op);

                            // One success on any machine is enough to avoid the all-targets
                            // failure.
                            allFail = false;
                            // Clearing the failure means errors from earlier attempts on this
                            // machine are forgotten once a later operation succeeds.
                            operationFailed = null;
                            // 演算が失敗しなければ次の機器に
                            break;
                        }
                        catch (Exception e)
                        {
                            // クリティカルな場合のみ パーツを中断
                            if (CriticalExceptions.Contains(e.GetType()))
                            {
                                // A critical type ends the whole machine loop immediately, but it
                                // still reaches the outer catch.
                                throw;
                            }

                            // Only the most recent non-critical exception for this machine is
                            // kept.
                            operationFailed = e;

                            // 次のオペレーションを試す
                        }
                    }

                    // For example, if machine A succeeds and machine B has two operations that
                    // both fail, allFail is false and operationLastError is set, so the
                    // multiple-failure message is raised.
                    if (operationFailed != null)
                    {
                        // エラーの記録
                        operationLastError = operationFailed;
                    }
                }

                // allFail also stays true when every machine returned zero operations.
                if (allFail)
                {
                    // 上手く処理できなかった時はエラー終了させる
                    this.ThrowFailOperationException(
                        string.Format(
                            Resource.FailedOperationToAllTargets,
                            this.PartsDescription,
                            this.NamesOfTargetMachines));
                }
                else if (operationLastError != null)
                {
                    // エラー終了
                    this.ThrowFailOperationException(
                        string.Format(
                            Resource.PowerControlTarget_FailedMultiple,
                            this.PartsDescription));
                }
            }
            catch (Exception e)
            {
                // サブアクションの場合は変更しない
                if (!this.ParamOfSubAction)
                {
                    // Outside a sub-action, every failure propagates, including critical types
                    // such as CancelException.
                    throw;
                }

                // In a sub-action, the exception message is logged with level None and the part
                // ends normally.
                this.OutputUsualLog(e.Message, EventHistoryLevel.None);
            }
        }
    }
}
