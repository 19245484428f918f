using System;
using System.Threading;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.DpmProvider;
using DpmMgr = ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// The class to collect the subsystem(Win/Linux DPM server).
    /// </summary>
    public class CollectManager : OperationBase, ICollectManager
    {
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
        /// Member variable to judge whether Management PC event occurs. If true, collect all information of Manegement PC event occurs.
        /// </summary>
        internal bool IsRefresh;

        /// <summary>
        /// The constructor of the CollectManager class.
        /// </summary>
        /// <param name="manager">The model object of subsystem(Win/Linux DPM Server).</param>
        public CollectManager(Model.Manager manager)
            : base(manager, true)
        {
        }

        /// <summary>
        /// The constructor of the CollectManager class.
        /// </summary>
        /// <param name="manager">The model object of subsystem(Win/Linux DPM Server).</param>
        /// <param name="monitorEvent">The data structure to monitor the collection of subsystems.</param>
        public CollectManager(Model.Manager manager, DpmMonitorEvent monitorEvent)
            : base(manager, true)
        {
            MonitorEvent = monitorEvent;
        }

        /// <summary>
        /// The delegate specified when notifying a message.
        /// </summary>
        /// <param name="level">The level of the collection log.</param>
        /// <param name="messageFormat">Message to notify.</param>
        /// <param name="args">Arguments to pass to the message.</param>
        internal delegate void NotifyMessageEventHandler(EventHistoryLevel level, string messageFormat, params object[] args);

        /// <summary>
        /// Collect the information of subsystem.
        /// </summary>
        protected override void Worker()
        {
            string className = Utility.GetClassName();
            try
            {
                DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, className);

                DpmProviderLog.Manager(DpmProviderLog.FunctionType.COLLECT, Manager, className);
                Collect(Manager, NotifyMessage);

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
                NotifyMessage(EventHistoryLevel.Error, Resources.PVM_DPM_COLLECT_MANAGER_LIST_ERR, Utility.GetManagerName(Manager), ex.Message);
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, ex, className);
                throw;
            }
        }

        /// <summary>
        /// Collect the contents of the specified subsystem DPM(Win/Linux).
        /// </summary>
        /// <param name="collectManager">Collection objective</param>
        /// <param name="notifyMessage">Delegate to notify the message</param>
        internal void Collect(Model.Manager collectManager, NotifyMessageEventHandler notifyMessage)
        {
            if (collectManager.Type != ManagerType.DpmWinLinux)
                return;

            // The reservation keeps this manager from being handled by another provider operation
            // at the same time; if it cannot be taken, collection of this manager is skipped with
            // a warning rather than waiting.
            using (Reservation mutex = new Reservation(MappedFileMode.ProviderAccess))
            {
                ZenvoNor.Model.Reservation reservation = new Model.Reservation(collectManager.Identifier, WinlinuxDpmProvider.ProviderName);
                if (!mutex.TryCreate(new ZenvoNor.Model.Reservation[] { reservation }))
                {
                    DpmProviderLog.Warning(DpmProviderLog.FunctionType.COLLECT, "Failed to get reservation manager:" + collectManager.IpAddress, "Collect");
                    return;
                }

                try
                {
                    //Collect of the subsystem
                    CollectDpmManager(collectManager, notifyMessage);

                    ManagerOperation dpmManager = new ManagerOperation(IsRefresh, MonitorEvent);

                    //Collect of the server list
                    try
                    {
                        dpmManager.CollectDpmServer(collectManager);
                    }
                    catch (OperationException ex)
                    {
                        notifyMessage.Invoke(EventHistoryLevel.Error, ex.Message);
                    }

                    //Collect of the scenario list
                    try
                    {
                        dpmManager.CollectScenario(collectManager);
                    }
                    catch (OperationException ex)
                    {
                        notifyMessage.Invoke(EventHistoryLevel.Error, ex.Message);
                    }
                }
                finally
                {
                    // The reservation is released in the finally block, so it is freed even when
                    // collection throws.
                    mutex.Delete(new ZenvoNor.Model.Reservation[] { reservation });
                }
            }
        }

        /// <summary>
        /// Get ProductName/Version from DPM server, update the information of the subsystem, and check the password.
        /// </summary>
        /// <param name="manager">Collection DPM server information</param>
        /// <param name="notifyMessage">Delegate for message notification</param>
        private void CollectDpmManager(Model.Manager manager, NotifyMessageEventHandler notifyMessage)
        {
            DpmMgr.WinlinuxDpmApi api = new DpmMgr.WinlinuxDpmApi();

            uint result = 0;
            string errmsgText = "";
            DpmMgr.DpmWebSvInfo[] dpmWebSvInfo = null;
            // A failed product query is only logged and skips the data update; the password check
            // below still runs.
            if (!api.GetWebSvInfo(manager.IpAddress.ToString(), ref dpmWebSvInfo, ref result, ref errmsgText))
            {
                DpmProviderLog.Error(DpmProviderLog.FunctionType.COLLECT, String.Format("ERROR Failed to GetWebSvInfo: {0} {1}", manager.IpAddress.ToString(), errmsgText), "CollectDpmManager");
            }
            else
            {
                try
                {
                    DpmProviderLog.DpmWebSvInfos(DpmProviderLog.FunctionType.COLLECT, dpmWebSvInfo, "CollectDpmManager");
                    // Only the first returned entry is used to refresh the product name and
                    // version.
                    Utility.SetManagerData(manager, false, dpmWebSvInfo[0].ProductName, dpmWebSvInfo[0].ProductVersion);
                }
                catch (Exception ex)
                {
                    DpmProviderLog.Error(DpmProviderLog.FunctionType.COLLECT, String.Format("ERROR Failed to register DPMServer in cmdb: {0} {1}", manager.IpAddress.ToString(), ex.Message), "CollectDpmManager");
                    notifyMessage(EventHistoryLevel.Error, String.Format(Resources.PVM_DPM_MANAGAER_MODIFY_ERR, manager.IpAddress.ToString(), ex.Message));
                }
            }

            string password = Encoding.Decode(manager.Password);
            // The password check runs on every collection, so a changed password on the server
            // shows up as an error event without stopping collection.
            bool resultpassword = api.CheckPassword(manager.IpAddress.ToString(), password, ref result, ref errmsgText);
            if (resultpassword == false || result != 0)
            {
                DpmProviderLog.Error(DpmProviderLog.FunctionType.COLLECT, String.Format("ERROR Failed to check pasword: {0} {1}", manager.IpAddress.ToString(), errmsgText), "CollectDpmManager");
                notifyMessage(EventHistoryLevel.Error, String.Format(Resources.PVM_DPM_PASSWORD_ERR, manager.IpAddress.ToString(), errmsgText));
            }
        }
    }
}
