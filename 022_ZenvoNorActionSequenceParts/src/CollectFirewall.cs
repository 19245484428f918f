using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using ZenvoNor.ActionSequence;
using ZenvoNor.InformationCollect;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Network status information collector parts.
    /// </summary>
    [Accessible]
    public class CollectFirewall : PartBase, IDisposable
    {
        #region Constants
        /// <summary>
        /// Defines EventStart.
        /// </summary>
        private const int EVENT_START = 3328;

        /// <summary>
        /// Defines EventEnd.
        /// </summary>
        private const int EVENT_END = 3329;

        /// <summary>
        /// Defines EventCancel.
        /// </summary>
        private const int EVENT_CANCEL = 3330;

        /// <summary>
        /// Defines EventError.
        /// </summary>
        private const int EVENT_ERROR = 3331;
        #endregion

        #region Fields
        /// <summary>
        /// The information collectors.
        /// </summary>
        private InformationCollectors informationCollectors = new InformationCollectors();
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the CollectFirewall class.
        /// </summary>
        public CollectFirewall()
        {
            this.PartsDescription = Resource.CollectFirewall_PartsDescription;

            this.EventStart = EVENT_START;
            this.EventEnd = EVENT_END;
            this.EventCancel = EVENT_CANCEL;
            this.EventError = EVENT_ERROR;
        }

        #endregion

        #region IDisposable member

        /// <summary>
        /// Dispose of the information collectors.
        /// </summary>
        /// <param name="disposing">It specifies whether the process of destructor is called in case of true.
        /// And it specifies whether Finalize of the object is called in case of false.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The collectors are disposed only on an explicit Dispose call.
                this.informationCollectors.Dispose();

                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Releasing methods
        /// </summary>
        public void Dispose()
        {
            // Callers should dispose this part after use so that the collectors it holds are
            // released.
            this.Dispose(true);
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Executes the process.
        /// </summary>
        public override void Invoke()
        {
            try
            {
                // Handlers are added each time Invoke runs and are never removed, so running
                // Invoke again on the same instance adds them a second time.
                this.informationCollectors.ProgressChanged += this.ProgressChanged;
                this.informationCollectors.MessageNotified += this.MessageNotified;
                this.informationCollectors.CollectAllFirewall();

                // A cancelled collection can return without an error, so the flag is checked here
                // to report it as a cancellation.
                if (this.informationCollectors.IsCanceled)
                {
                    this.ThrowCancelException();
                }
            }
            catch (Exception ex)
            {
                // Every failure, cancellation included, is logged at error level and then rethrown
                // with its original stack trace.
                Logger(DLevel.ERROR, string.Format(CultureInfo.InvariantCulture, "Failed to collect firewall information. Detail : {0}", ex.Message));
                throw;
            }
        }

        /// <summary>
        /// Cancels the process.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            // The part forwards cancellation to the collectors, which are expected to stop and set
            // IsCanceled.
            if (this.informationCollectors != null)
            {
                this.informationCollectors.Cancel();
            }
        }

        #endregion

        #region private method

        /// <summary>
        /// Invoked when progress is changed.
        /// </summary>
        /// <param name="source">This instance is source.</param>
        /// <param name="args">Event arguments.</param>
        private void ProgressChanged(object source, EventArgs args)
        {
            Logger(DLevel.TRACETHROW, "ProgressChanged[{0}]", this.informationCollectors.TotalProgress);
            // The collectors' total progress is taken over as this part's progress without
            // scaling.
            this.Progress = this.informationCollectors.TotalProgress;
        }

        #endregion
    }
}
