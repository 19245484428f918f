/*
 * Turns a machine predicted to fail into a shutdown workflow. ValidatePartsParams reads the target
 * machine and safe flag from the part parameters. GetWorkflow asks the shutdown engine for a
 * workflow when the target is a VM server, and otherwise schedules a plain optimized shutdown.
 * ValidateWorkflow rejects a null workflow.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 物理マシンが故障したときに、電源制御の代わりに、単場で、電源断する機能
    /// </summary>
    [AccessibleAttribute]
    public class PredictiveShutdown : ExecuteWorkflowParts
    {
        /// <summary>
        /// 故障が予測された物理マシンへのキー "TargetMachine"
        /// </summary>
        public const string keyTargetHost = "TargetMachine";

        /// <summary>
        /// 正常電源断かを示すキー "IsSafe"
        /// </summary>
        public const string keyIsSafe = "IsSafe";

        /// <summary>
        /// 故障が予測された物理マシン
        /// </summary>
        private Machine targetHost;

        /// <summary>
        /// 正常電源断(true or false)
        /// </summary>
        private bool isSafe;

        /// <summary>
        /// 単場の電源断処理を登録したEngie_Shutdownへの参照
        /// </summary>
        private IEngine_Shutdown engine;

        #region コンストラクタ

        public PredictiveShutdown()
        {
            PartsDescription = Resource.PartsDescription_PredictiveShutdown;

            // Declares the parameters with their expected types: the target Machine and the bool
            // safe flag.
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetHost, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyIsSafe, typeof(bool)));
        }

        #endregion //コンストラクタ

        #region メソッド

        /// <summary>
        /// PartsParams に格納されているパラメータが予測電源断の実行に適切かを確認する。
        /// 適切でない場合は、ArgumentException を送出する。
        /// </summary>
        protected sealed override void ValidatePartsParams()
        {
            // If the target parameter is absent, this throws an ArgumentException carrying the
            // key. GetWorkflow relies on targetHost being set here.
            if (!TryGetParameter<Machine>(keyTargetHost, out targetHost))
            {
                throw new ArgumentException(keyTargetHost);
            }

            // IsSafe is optional and defaults to false.
            TryGetValueParameter<bool>(keyIsSafe, out isSafe, false);
        }

        /// <summary>
        /// 予測停止ワークフローを作って返す。
        /// </summary>
        /// <returns></returns>
        protected override Workflow GetWorkflow()
        {
            Trace.Log("called");

            // Every bit of VMServerPM must be set in Type for the engine path.
            if ((targetHost.Type & MachineType.VMServerPM) == MachineType.VMServerPM)
            {
                SetupEngine();
                return engine.ImFeelingLucky();
            }
            else
            {
                Workflow workflow = new Workflow();

                Trace.Log("Target machine({0}) is not VM Server.", targetHost.Name);

                // Reported as information only; the target is still shut down below.
                NotifyMessageAndEvent(EventHistoryLevel.None, PlacementEventId.PredictiveShutdown_Info,
                    Resource.VMPlacement_SourceIsNotVMServer, targetHost.Name);

                workflow.Schedule(ActivityMaker.OptimizedShutdown(targetHost));

                return workflow;
            }
        }

        protected void SetupEngine()
        {
            // Each call creates a new engine with this target and flag and registers it for event
            // reporting.
            engine = EngineFactory.Shutdown();
            engine.AddTarget(targetHost);
            engine.IsSafe = isSafe;

            SetReportingEvent(engine);
        }

        /// <summary>
        /// PlacementManagerFacade から返された Workflow の中身が予測停止の実行に適切かを確認する。
        /// 適切でない場合は、FailedOperationException を送出する。
        /// </summary>
        /// <param name="workflow"></param>
        protected override void ValidateWorkflow(Workflow workflow)
        {
            // A null workflow, which only the engine path can produce, fails the operation with
            // the target's name.
            if (workflow == null)
            {
                ThrowFailOperationException(string.Format(Resource.PredictiveShutdown_NotAllowed, targetHost.Name));
            }
            else
            {
                // Otherwise the target name and safe flag are reported at Info level.
                NotifyMessage(EventHistoryLevel.Info, "shutdown({0},safe={1})", targetHost.Name, isSafe);
            }
        }
        #endregion //メソッド
    }
}
