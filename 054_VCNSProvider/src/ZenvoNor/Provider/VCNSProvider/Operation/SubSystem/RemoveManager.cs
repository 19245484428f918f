namespace ZenvoNor.Provider.VCNSProvider.Operation.SubSystem
{
    using System.Globalization;
    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;

    /// <summary>
    /// Represent to remove manager class.
    /// </summary>
    public class RemoveManager : VCNSOperationBase, IRemoveManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveManager"/> class.
        /// </summary>
        /// <param name="manager">Remove object.</param>
        public RemoveManager(Manager manager) : base(manager, true, Resources.OperationRemoveManager, false)
        {
        }

        /// <summary>
        /// Output logs at the start of the method.
        /// </summary>
        protected override void LoggingStart()
        {
            // The start trace names the manager being removed, so the log shows which record the
            // operation targets.
            Logger.StartLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, this.OperationName, ModelStringBuilder.GetManager(this.Manager)));
            base.LoggingStart();
        }

        /// <summary>
        /// Output logs at the end of the method.
        /// </summary>
        protected override void LoggingEnd()
        {
            base.LoggingEnd();
            Logger.EndLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, this.OperationName), this.Stopwatch.Elapsed);
        }

        /// <summary>
        /// Processing the operation.
        /// </summary>
        protected override void MainOperation()
        {
            // Progress is reported before the CMDB delete so a failure inside the transaction
            // leaves the operation at 50 percent.
            this.SetProgressPercentage(ProviderUtility.GetMethodName(), 50);

            // CMDB operation
            this.DeleteManager();

            this.SetProgressPercentage(ProviderUtility.GetMethodName(), 75);
        }

        /// <summary>
        /// This method removes Manager from CMDB.
        /// </summary>
        private void DeleteManager()
        {
            // The delete runs in its own transaction; leaving the using block without Commit
            // discards the change.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                CmdbUtility.DeleteManager(transaction, this.Manager);

                // Commit comes last, so the debug trace below is written only after the row is
                // gone.
                transaction.Commit();
            }

            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.DEBUG3, string.Format(Resources.TraceDataDeleteDB, ModelStringBuilder.GetManager(this.Manager)));
        }
    }
}
