/*
 * Hands a previously computed workflow to the workflow-execution base, looked up by the job ID
 * passed as the Accepted parameter. RecommendationHistory is one shared dictionary keyed by job
 * ID. Add stores a workflow with its time, after dropping entries older than LIFETIME. Get removes
 * the entry it returns, so each stored workflow can be taken once. GetWorkflow looks up whatever
 * ValidatePartsParams stored; if nothing was stored, the lookup yields null and the part reports
 * that the recommendation was not found.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.ActionSequence.Parts
{    
    [Accessible]
    public class AcceptRecommendation : ExecuteWorkflowParts
    {
        public const string keyAccepted = "Accepted";

        /// <summary>
        /// Stays null when the Accepted parameter is absent, because the result of TryGetParameter
        /// is not checked.
        /// </summary>
        private string acceptedId;

        public AcceptRecommendation()
        {
            this.PartsDescription = Resource.PartsDescription_Accept;
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyAccepted, typeof(String)));
        }

        protected override void ValidatePartsParams()
        {
            base.ValidatePartsParams();
            TryGetParameter(keyAccepted, out acceptedId);
        }

        protected override sealed Workflow GetWorkflow()
        {
            Trace.Log("called : AcceptedId = {0}",
                acceptedId == null ? "(null)" : acceptedId);
            // Get removes the entry, so accepting the same ID a second time reaches the not-found
            // branch.
            Recommendation recommendation = RecommendationHistory.Instance.Get(acceptedId);
            if ((recommendation == null) || (recommendation.Workflow == null))
            {
                this.StatusDescription = Resource.Accept_RecommendationNotFound;
                Trace.Log("recommendation is not found.");
                return null;
            }

            return recommendation.Workflow;
        }

        /// <summary>
        /// The empty body means no workflow check runs in this part.
        /// </summary>
        protected override void ValidateWorkflow(Workflow workflow)
        {
        }
    }

    /// <summary>
    /// Holds one stored workflow, with the time it was stored, which is used for expiry.
    /// </summary>
    public class Recommendation
    {
        public string JobId;
        public DateTime DateTime;
        public Workflow Workflow;
    }

    public class RecommendationHistory
    {
        /// <summary>
        /// 21600 s is 6 h; an entry stored at 10:00:00 is dropped by the first Add after 16:00:00.
        /// </summary>
        private const int LIFETIME = 21600; /* sec (6 hours) */

        private static RecommendationHistory _instance = new RecommendationHistory();
        public static RecommendationHistory Instance { get { return _instance; } }

        /// <summary>
        /// Keyed by job ID, so a second Add with the same ID replaces the earlier entry.
        /// </summary>
        private Dictionary<string, Recommendation> history = new Dictionary<string, Recommendation>();

        private RecommendationHistory()
        {
        }

        public void Add(string jobId, Workflow workflow)
        {
            lock (this)
            {
                // Expiry runs only here; Get does not check age, so an expired entry is still
                // returned if no Add has happened since it expired.
                GC();

                Recommendation recommebdation = new Recommendation();
                recommebdation.JobId = jobId;
                recommebdation.DateTime = DateTime.Now;
                recommebdation.Workflow = workflow;
                history[jobId] = recommebdation;
            }
        }

        /// <summary>
        /// Must be called under the lock. IDs are collected first because removing from a
        /// Dictionary while enumerating its Values throws.
        /// </summary>
        private void GC()
        {
            DateTime now = DateTime.Now;
            List<string> delIds = new List<string>();
            foreach (Recommendation recommendation in history.Values)
            {
                if (now > recommendation.DateTime.AddSeconds(LIFETIME))
                {
                    delIds.Add(recommendation.JobId);
                }
            }

            foreach (string delId in delIds)
            {
                history.Remove(delId);
            }
        }

        public Recommendation Get(string jobId)
        {
            // Checked before the dictionary is touched, because a null key makes Dictionary throw.
            if (jobId == null) { return null; }

            lock(this)
            {
                if (history.ContainsKey(jobId))
                {
                    Recommendation recommendation = history[jobId];
                    history.Remove(jobId);
                    return recommendation;
                }
                return null;
            }
        }
    }
}
