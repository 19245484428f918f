using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor;
using ZenvoNor.Provider;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// The class to collect all subsystems.
    /// </summary>
    public class CollectAll : OperationBase, ICollectAll
    {
        /// <summary>
        /// Parameter key of notification instruction of the server location. 
        /// </summary>
        private const string generalParameterKey = "NotifyMachineLocationToDpm";

        /// <summary>
        /// The member variable to store the data structure to monitor the collection of subsystems.
        /// </summary>
        private DpmMonitorEvent monitorEvent;

        /// <summary>
        /// Property to acquire or set Member Variable monitorEvent
        /// </summary>
        private DpmMonitorEvent MonitorEvent
        {
            get { return monitorEvent; }
            set { monitorEvent = value; }
        }

        /// <summary>
        /// The constructor of the CollectAll class.
        /// </summary>
        public CollectAll()
            : base(null, true)
        {
        }

        /// <summary>
        /// The constructor of the CollectAll class.
        /// </summary>
        /// <param name="monitorEvent">The data structure to monitor the collection of subsystems.</param>
        public CollectAll(DpmMonitorEvent monitorEvent) : base(null, true)
        {
            MonitorEvent = monitorEvent;
        }

        /// <summary>
        /// Collect the information all subsystems.
        /// </summary>
        protected override void Worker()
        {
            string className = Utility.GetClassName();
            try
            {
                DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, className);

                using (Transaction tx = Cmdb.Default.GetTransaction())
                {
                    Manager manager = tx.GetDao<Manager>();
                    // Each manager is collected in turn; a manager whose reservation is held
                    // elsewhere is skipped without stopping the loop.
                    foreach (Model.Manager collectManager in manager.Enumerate(ManagerType.DpmWinLinux))
                    {

                        CollectManager collect = new CollectManager(collectManager, MonitorEvent);
                        collect.Collect(collectManager, NotifyMessage);
                    }
                }
                //Notify notification instruction of the server location.
                NotifyMachineLocationToDpm();

                DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, className);
            }
            catch (ThreadAbortException ex)
            {
                OperationCompleted(true, null);
                NotifyMessage(Resources.PVM_DPM_OPERATION_CANCELED);
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, ex, className);
            }
            catch (Exception ex)
            {
                NotifyMessage(EventHistoryLevel.Error, Resources.PVM_DPM_COLLECT_ALL_WIN_ERR, ex.Message);
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, ex, className);
                throw;
            }
        }

        /// <summary>
        /// Notify notification instruction of the server location.
        /// </summary>
        private void NotifyMachineLocationToDpm()
        {
            //Get data for instruction of the server location. 
            Dictionary<Model.Manager, Dictionary<string, List<Model.Machine>>> dpmLocationInfo = null;
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                //Acquisition of General parameter "NotifyMachineLocationToDpm"
                string notify = Utility.GetGeneralParameter(tx, generalParameterKey);
                // A missing parameter or the text "False" means there is nothing to send, so the
                // location query is skipped entirely.
                if (notify == null || notify == false.ToString())
                {
                    return;
                }
                BatchCollector collector = tx.GetDao<BatchCollector>();
                dpmLocationInfo = collector.GetMachinesInDpmLocation();
            }

            // With no machines to report, the flag is still reset to "False", so the next run does
            // not query again.
            if (dpmLocationInfo.Count == 0)
            {
                Utility.UpdateGeneralParameter(generalParameterKey, false.ToString());
                return;
            }
            foreach (var locationInfo in dpmLocationInfo)
            {
                // A failure for one manager is only logged, so the remaining managers are still
                // notified.
                try
                {
                    NotifyMachineLocation dpmNtfCloudMgr = new NotifyMachineLocation(locationInfo.Key, locationInfo.Value);
                    dpmNtfCloudMgr.Invoke();
                }
                catch (Exception ex)
                {
                    DpmProviderLog.Error(DpmProviderLog.FunctionType.COLLECT, ex.Message, generalParameterKey);
                }
            }
            // The flag is reset even when some notifications failed; failed ones are not retried
            // unless the flag is set again.
            Utility.UpdateGeneralParameter(generalParameterKey, false.ToString());
        }
    }
}
