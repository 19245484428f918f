/*
 * Drives the recommendation template for optimal-placement parts. InvokeImpl calls
 * CollectEngineParams and PrepareEngineProcess, then SetupEngine and the engine run if
 * IsExecutable is set, and then PostEngineProcess. A non-null workflow is stored in
 * RecommendationHistory under JobId, and JobId is written back as the RecommendationID parameter,
 * which matches the key AcceptRecommendation looks up. Cleanup removes the job's placement
 * registration, and Unlock releases the group lock taken during PrepareEngineProcess.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    public abstract class RecommendationParts : OptimalPlacementParts
    {
        public const string keyAutoMode = "AutoMode";
        public const string keyRecommendationID = "RecommendationID";

        /// <summary>
        /// True when the AutoMode parameter is absent.
        /// </summary>
        private bool autoMode;

        private string RecommendationID
        {
                get { return PartsParams[keyRecommendationID] as string; }
                // Writing here exposes the stored workflow's key through the part's parameters.
                set { this.PartsParams[keyRecommendationID] = value; }
        }

        protected abstract IEngine SetupEngine();
        protected OptimalPlacementType PlacementType { get; set; }
        protected bool IsExecutable { get; set; }

        public RecommendationParts()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyAutoMode, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyRecommendationID, typeof(string)));
            // A derived part that sets this to false skips the engine, so wf stays null and
            // OnNoRecommendation runs.
            IsExecutable = true;
        }

        protected override void ValidatePartsParams()
        {
            base.ValidatePartsParams();

            // set default value if parameter does not exist
            this.TryGetValueParameter(keyAutoMode, out autoMode, true);
        }

        protected override void InvokeImpl()
        {
            Trace.Log("called : {0}", TypeName);

            CollectEngineParams();
            Workflow wf = null;

            PrepareEngineProcess();
            if (IsExecutable)
            {
                IEngine engine = SetupEngine();
                SetReportingEvent(engine);
                // The progress target is raised to 98 before the engine run.
                TargetProgress = 98;
                wf = engine.ImFeelingLucky();
            }

            // Also called with null, so a run that produced no workflow can still record its
            // outcome.
            PostEngineProcess(wf);

            // The base OnNoRecommendation fails the operation. Recommend_VMPlacement only
            // notifies, so with it nothing is stored and RecommendationID is left unchanged.
            if (wf == null)
            {
                OnNoRecommendation();
                return;
            }

            // Stored under the same JobId that is written to RecommendationID below, so the two
            // keys match.
            RecommendationHistory.Instance.Add(JobId, wf);
            RecommendationID = JobId;
            Trace.Log("end : {0}", TypeName);
        }

        protected virtual void PrepareEngineProcess()
        {
        }

        protected virtual void PostEngineProcess(Workflow wf)
        {
        }

        protected virtual void OnNoRecommendation()
        {
            ThrowFailOperationException("no recommendation");
        }

        protected override void Cleanup()
        {
            // Removes the registration made in Recommend_VMPlacement.PrepareEngineProcess.
            OptimalPlacementRegistry.Instance.Unregister(JobId);
            base.Cleanup();
        }

        protected virtual void CollectEngineParams()
        {
        }

        public override void Unlock()
        {
            base.Unlock();
            Trace.Log("unlock for lock registry");
            // Releases the group lock that LockForServerGroup took under this JobId.
            LockStateRegistry.Instance.Unlock(JobId);
        }
    }
}
