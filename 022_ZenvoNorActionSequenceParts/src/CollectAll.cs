using System;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.InformationCollect;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Collection of all information AsParts.
    /// </summary>
    [AccessibleAttribute]
    public class CollectAll : PartBase, IDisposable
    {
        /// <summary>
        /// Instance creation of InformationCollectors.
        /// </summary>
        InformationCollectors collectObj = new InformationCollectors();

        /// <summary>
        /// Constructor.
        /// </summary>
        public CollectAll()
        {
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.CollectAll_PartsDescription; 

            // Event.
            this.EventStart = (int)EventID.CollectAllStart;
            this.EventEnd = (int)EventID.CollectAllEnd;
            this.EventCancel = (int)EventID.CollectAllCancel;
            this.EventError = (int)EventID.CollectAllError;
        }

        /// <summary>
        /// Release the unmanaged resource, and release the managed resource.
        /// </summary>
        /// <param name="disposing">If true, release both managed resource and unmanaged resource, if false, only release managed resource. </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                collectObj.Dispose();
                // Finalization is suppressed only on an explicit Dispose, since this type has no
                // finalizer of its own.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Release resource.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Invoke the AsPart logic.
        /// </summary>
        public override void Invoke()
        {
            try
            {
                // Register the events.
                collectObj.ProgressChanged += new EventHandler(ProgressChanged);
                collectObj.MessageNotified += new EventHandler<MessageEventArgs>(this.MessageNotified);

                // Execute all information collection.
                collectObj.CollectAll();

                // A cancelled collection is turned into a cancel exception, so the workflow does
                // not treat it as a success.
                if (collectObj.IsCanceled)
                {
                    ThrowCancelException();
                }
            }
            catch (Exception ex)
            {
                // Output error log.
                Logger(DLevel.ERROR, string.Format(CultureInfo.InvariantCulture, "Failed to collect all information. Detail : {0}", ex.Message));
                // Rethrown after logging; any failure of the main collection fails the part, and
                // the custom-object step below is skipped.
                throw;
            }

            // Update CustomObject.
            try
            {
                // CustomObjectを更新
                Core.CustomObjectManagement.Collect();
            }
            catch (Exception ex)
            {
                // Output error log.
                Logger(DLevel.ERROR, string.Format(CultureInfo.InvariantCulture, "Failed to collect CustomObject. Detail : {0}", ex.Message));
            }
        }

        /// <summary>
        /// Cancel of the AsPart processing.
        /// </summary>
        public override void Cancel()
        {
            // The base cancel runs first, and the collector is then told to stop its own work.
            base.Cancel();
            if (collectObj != null)
            {
                collectObj.Cancel();
            }
        }

        /// <summary>
        /// Event processing of output of the progress information.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="args">Event information.</param>
        private void ProgressChanged(object source, EventArgs args)
        {
            Logger(DLevel.VERBOSE, "ProgressChanged[{0}]", collectObj.TotalProgress);
            Progress = collectObj.TotalProgress;
        }
    }
}
