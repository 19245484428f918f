using System;
using System.Text.RegularExpressions;
using System.Threading;
using ZenvoNor.DataAccess;
using ZenvoNor.InformationCollect;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Abstract class of the information collection AsPart base.
    /// </summary>
    public abstract class InformationCollectPartsBase : PartBase, IDisposable
    {
        /// <summary>
        /// Parameter name of the collection target.
        /// </summary>
        protected const string COLLECTTARGETREQUEST = "CollectTargetRequest";

        /// <summary>
        /// Parameter name of the priority collection.
        /// </summary>
        protected const string COLLECTPRIORITY = "CollectPriority";

        /// <summary>
        /// Object of information collection execution.
        /// </summary>
        protected InformationCollectors CollectObj = null;

        /// <summary>
        /// Cancel of the AsPart processing..
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (CollectObj != null)
            {
                CollectObj.Cancel();
            }
        }

        /// <summary>
        /// Release all resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Release the unmanaged resource, and release the managed resource.
        /// </summary>
        /// <param name="disposing">If true, release both managed resource and unmanaged resource, if false, only release managed resource. </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // CollectObj is created in the constructor, so it is not null here unless a
                // derived class clears it.
                CollectObj.Dispose();
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Events processing of output of progress information.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="args">Event informaiton.</param>
        private void ProgressChanged(object source, EventArgs args)
        {
            Logger(DLevel.VERBOSE, "ProgressChanged[{0}]", CollectObj.TotalProgress);
            Progress = CollectObj.TotalProgress;
        }

        /// <summary>
        /// Return the parameter of the collection target.
        /// </summary>
        protected CollectTargetMap ParamOfCollectTargetRequest
        {
            get
            {
                // A missing parameter gives an empty map, meaning no targets.
                if (PartsParams[COLLECTTARGETREQUEST] == null)
                {
                    return 0;
                }

                if (PartsParams[COLLECTTARGETREQUEST] is CollectTargetMap)
                {
                    Logger(DLevel.DEBUG, "CollectTargetRequest is type of CollectTargetMap! This asparts is called from UC.");
                    return (CollectTargetMap)PartsParams[COLLECTTARGETREQUEST];
                }

                if (PartsParams[COLLECTTARGETREQUEST] is string)
                {
                    Logger(DLevel.DEBUG, "CollectTargetRequest is type of string! This asparts is called from AS(XML).");

                    // Divide the comma separated value.
                    string param = PartsParams[COLLECTTARGETREQUEST] as string;

                    CollectTargetMap result = 0;
                    // Names that are not defined in the enum are skipped silently. The match is
                    // case-sensitive and spaces are not trimmed, so "A, B" keeps only A.
                    foreach (string s in Regex.Split(param, ","))
                    {
                        // Converting a string in an enumeration type.
                        if (Enum.IsDefined(typeof(CollectTargetMap), s))
                        {
                            // The values are OR-ed together, so the map is meant to act as a flag
                            // set.
                            result |= (CollectTargetMap)Enum.Parse(typeof(CollectTargetMap), s);
                        }
                    }
                    return result;
                }

                return 0;
            }
        }

        /// <summary>
        /// Return the parameter of priority collection.
        /// </summary>
        protected CollectPriority ParamOfPriority
        {
            get
            {
                if (PartsParams[COLLECTPRIORITY] == null)
                {
                    return 0;
                }

                if (PartsParams[COLLECTPRIORITY] is CollectPriority)
                {
                    Logger(DLevel.DEBUG, "CollectPriority is type of CollectPriority! This asparts is called from UC.");
                    return (CollectPriority)PartsParams[COLLECTPRIORITY];
                }

                if (PartsParams[COLLECTPRIORITY] is string)
                {
                    Logger(DLevel.DEBUG, "CollectPriority is type of string! This asparts is called from AS(XML).");

                    string param = PartsParams[COLLECTPRIORITY] as string;
                    // IsDefined is case-sensitive even though Parse below ignores case, so a name
                    // written in a different case falls back to 0.
                    if (param != null && Enum.IsDefined(typeof(CollectPriority), param))
                    {
                        return (CollectPriority)Enum.Parse(typeof(CollectPriority), param, true);
                    }
                    return 0;
                }

                return 0;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public InformationCollectPartsBase()
        {
            // Handlers are attached once, here, so derived parts must not attach them again or
            // progress will be reported twice.
            CollectObj = new InformationCollectors();
            CollectObj.ProgressChanged += new EventHandler(this.ProgressChanged);
            CollectObj.MessageNotified += new EventHandler<MessageEventArgs>(this.MessageNotified);
        }

        /// <summary>
        /// Check whether AsPart is to process with an asynchronous job.
        /// </summary>
        protected void CheckAsyncJob()
        {
            Logger(DLevel.INFO, "Start InformationCollectPartsBase.CheckAsyncJob()!");
            Logger(DLevel.TRACE, "Try BlackBoard Lock for check AsyncJob!");
            // The check and the delete happen under the same lock, so only one job can consume a
            // given async-job report.
            lock (BlackBoardManager.BlackBoard)
            {
                Logger(DLevel.TRACE, "Success BlackBoard Lock!");
                // The report is looked up by the parent job id, because the async marker is posted
                // for the parent job, not this one.
                RunningAsyncJobReport report = new RunningAsyncJobReport(RunningAsyncJobReport.GetParentJobId(this.JobId));
                BlackBoardMessage msg = BlackBoardManager.GetMessageData(report);
                if (msg != null)
                {
                    // The message is removed once it is read, so it marks only one collection as
                    // asynchronous.
                    BlackBoardManager.DeleteMessage(msg);
                    CollectObj.IsAsyncJob = true;
                    Logger(DLevel.DEBUG, "This asParts was called as an asynchronous job.");
                }
                else
                {
                    Logger(DLevel.DEBUG, "This asParts was called as a synchronous job.");
                }
            }

            Logger(DLevel.TRACE, "Release BlackBoard Lock!");
            Logger(DLevel.INFO, "End InformationCollectPartsBase.CheckAsyncJob()!");
        }
    }
}
