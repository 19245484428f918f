using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;
using ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware
{
    [Module("VMwareProviderEventManage",
            RequiredLicenses = (
                OptionLicenses.VirtualMachineManagement
            )
    )]
    public class EventManage : VMwareEventManageBase, IResourceEventFilter
	{
        /// <summary>
        /// EventManage instance
        /// </summary>
        private static EventManage vmwareProviderEvent = new EventManage();

		/// <summary>
        /// Get EventManage instance
		/// </summary>
        /// <value>EventManage instance</value>
		public static EventManage Instance {
            get {
                return vmwareProviderEvent;
            }
        }

        /// <summary>
        ///   Event Plugin management default value : in seconds
        /// </summary>
        private const int DEFAULT_UNLOADTIMEOUT = 7;

        /// <summary>
        ///   Event Plugin management UnloadTimeout
        /// </summary>
        private const string UNLOADTIMEOUT = "UnloadTimeout";

        /// <summary>
        ///   VMHeartbeat default value : in seconds
        /// </summary>
        private const int DEFAULT_VMHEARTBEATFREQUENCY = 0;

        /// <summary>
        ///   VMHeartbeatFrequency
        /// </summary>
        private const string VMHEARTBEATFREQUENCY = "VMHeartbeatFrequency";

        /// <summary>
        ///   VMHeartbeatTolerance default value : in count
        /// </summary>
        private const int DEFAULT_VMHEARTBEATTOLERANCE = 0;

        /// <summary>
        ///   VMHeartbeatTolerance
        /// </summary>
        private const string VMHEARTBEATTOLERANCE = "VMHeartbeatTolerance";

        /// <summary>
        ///   VMHeartbeatAlarmThreshold default value : in minites
        /// </summary>
        private const int DEFAULT_VMHEARTBEATALARMTHRESHOLD = 5;

        /// <summary>
        ///   VMHeartbeatAlarmThreshold
        /// </summary>
        private const string VMHEARTBEATALARMTHRESHOLD = "VMHeartbeatAlarmThreshold";

        /// <summary>
        ///   MaxEventCount default value : in count
        /// </summary>
        private const int DEFAULT_MAXEVENTCOUNT = 1000;

        /// <summary>
        ///   MaxEventCount
        /// </summary>
        private const string MAXEVENTCOUNT = "MaxEventCount";

        /// <summary>
        ///   DisableHeartbeatEvent default value : DisableHeartbeatEvent != 0  : Disable Heartbeat Event
        /// </summary>
        private const int DEFAULT_DISABLEHEARTBEAT = 1;

        /// <summary>
        ///   DisableHeartbeatEvent
        /// </summary>
        private const string DISABLEHEARTBEAT = "DisableHeartbeatEvent";

        /// <summary>
        ///   DatastoreProvisionRed default value :  Datastore Provisioned Size Red Alert Value
        /// </summary>
        private const int DEFAULT_DATASTORE_PROVISION_RED = 70000;

        /// <summary>
        ///   DatastoreProvisionRed
        /// </summary>
        private const string DATASTORE_PROVISION_RED = "DatastoreProvisionRed";

        /// <summary>
        ///   DatastoreProvisionYellow default value : Datastore Provisioned Size Yellow Alert Value
        /// </summary>
        private const int DEFAULT_DATASTORE_PROVISION_YELLOW = 40000;

        /// <summary>
        ///   DatastoreProvisionYellow
        /// </summary>
        private const string DATASTORE_PROVISION_YELLOW = "DatastoreProvisionYellow";

        /// <summary>
        ///   DisableDatastore default value : DisableDatastore != 0 : Disable Datastore Capacity Alarm
        /// </summary>
        private const int DEFAULT_DISABLEDATASTORE = 1;

        /// <summary>
        ///   DisableDatastore
        /// </summary>
        private const string DISABLEDATASTORE = "DisableDatastore";

        /// <summary>
        ///   initialized
        /// </summary>
        private bool initialized = false;

        /// <summary>
        ///   Event Plugin Management UnloadTimeout Value
        /// </summary>
        private int UnloadTimeout;

        /// <summary>
        ///   VM Heartbeat Setting Value
        /// </summary>
        internal int VMHeartbeatFrequency;

        /// <summary>
        ///   VM Heartbeat Setting Value
        /// </summary>
        internal int VMHeartbeatTolerance;

        /// <summary>
        ///   VM Heartbeat Setting Value
        /// </summary>
        internal int VMHeartbeatAlarmThreshold;

        /// <summary>
        ///   MaxEventCount Setting Value
        /// </summary>
        internal int MaxEventCount;

        /// <summary>
        ///   DisableHeartbeat Setting Value
        /// </summary>
        internal int DisableHeartbeat;

        /// <summary>
        ///   Datastore_Provision_Red Setting Value
        /// </summary>
        internal int Datastore_Provision_Red;

        /// <summary>
        ///   Datastore_Provision_Yellow Setting Value
        /// </summary>
        internal int Datastore_Provision_Yellow;

        /// <summary>
        ///   DisableDatastore Setting Value
        /// </summary>
        internal int DisableDatastore;

        /// <summary>
        ///  Event Monitor instances and their threads
        /// </summary>
        private Dictionary<EventMonitor, Thread> executeMonitor = new Dictionary<EventMonitor, Thread>();

        /// <summary>
        ///   event thread status(true : alive)
        /// </summary>
        private bool eventEnable = false;

        /// <summary>
        ///   Max value during retry (in miniute)
        /// </summary>
        private const int MaxRecreateTimeSpan = 60;

        /// <summary>
        ///   count of running Monitor
        /// </summary>
        internal int CountOfMonitor = 0;

        /// <summary>
        ///   Manual Event for event thread
        /// </summary>
        internal ManualResetEvent removeAllMonitor = new ManualResetEvent(false);

        /// <summary>
        ///   Collection Enabled Resource Event
        /// </summary>
        private static Dictionary<string, ResourceEvent> enableEvents = new Dictionary<string, ResourceEvent>();

        /// <summary>
        /// Name
        /// </summary>
        public override string Name
        {
            get {
                // Assembly name and type name are joined with no separator.
                string name = string.Format("{0}{1}", this.GetType().Assembly.GetName().Name, this.GetType().Name);
                return name;
            }
        }

        /// <summary>
        ///   Constructor
        /// </summary>
        /// <remarks>--</remarks>
        public EventManage() : base(Logger.Event)
        {
        }
        
        /// <summary>
        ///   load
        /// </summary>
        /// <returns>true fixed</returns>
        /// <remarks>--</remarks>
        public override bool Load()
        {
            // Registers the Event logger for this call; every return path must call
            // Logger.Unregister to keep registration balanced.
            Logger.Register(Logger.Event);
            Logger.Out.Trace1("in");

            // A second Load is a no-op so the registry is not re-read and the worker managers are
            // not started twice.
            if (initialized)
            {
                Logger.Out.Trace1("already called");
                Logger.Out.Trace1("out");
                Logger.Unregister();
                return true;
            }
            
            initialized = true;

            // get registry
            string KEY = @"SOFTWARE\CALTETIX\PVM\Provider\VM\VMware\Event";
            UnloadTimeout = (int)EventUtil.GetRegistryValue(KEY, UNLOADTIMEOUT, DEFAULT_UNLOADTIMEOUT);
            VMHeartbeatFrequency = (int)EventUtil.GetRegistryValue(KEY, VMHEARTBEATFREQUENCY, DEFAULT_VMHEARTBEATFREQUENCY);
            VMHeartbeatTolerance = (int)EventUtil.GetRegistryValue(KEY, VMHEARTBEATTOLERANCE, DEFAULT_VMHEARTBEATTOLERANCE);
            VMHeartbeatAlarmThreshold = (int)EventUtil.GetRegistryValue(KEY, VMHEARTBEATALARMTHRESHOLD, DEFAULT_VMHEARTBEATALARMTHRESHOLD);
            MaxEventCount = (int)EventUtil.GetRegistryValue(KEY, MAXEVENTCOUNT, DEFAULT_MAXEVENTCOUNT);
            DisableHeartbeat = (int)EventUtil.GetRegistryValue(KEY, DISABLEHEARTBEAT, DEFAULT_DISABLEHEARTBEAT);
            Datastore_Provision_Red = (int)EventUtil.GetRegistryValue(KEY, DATASTORE_PROVISION_RED, DEFAULT_DATASTORE_PROVISION_RED);
            Datastore_Provision_Yellow = (int)EventUtil.GetRegistryValue(KEY, DATASTORE_PROVISION_YELLOW, DEFAULT_DATASTORE_PROVISION_YELLOW);
            DisableDatastore = (int)EventUtil.GetRegistryValue(KEY, DISABLEDATASTORE, DEFAULT_DISABLEDATASTORE);

            // The event catalog directory defaults to the configuration directory and the file
            // name to VMwareEvents.xml when the registry values are absent.
            string dirName = (string)regUtility.GetRegistryValue("VMwareEventXmlDir", ZenvoNor.Utility.GetConfDirectoryPath());
            string fileName = (string)regUtility.GetRegistryValue("VMwareEventXmlFile", "VMwareEvents.xml");
            string fileFullPath = System.IO.Path.Combine(dirName, fileName);

            // A missing or bad catalog is only logged; Load still returns true and the tables stay
            // as far as they got.
            try {
                ReadEventCatalog(fileFullPath);
                CreateEventTable();
                CreateMappingTable();
                CreatePostActionTable();
            } catch (Exception e) {
                Logger.Out.Exception(e);
            }

            // Any nonzero DisableAsyncAction leaves all four action workers stopped.
            int disableAction = (int)regUtility.GetRegistryValue("DisableAsyncAction", 0);
            if (disableAction == 0) {
                ActionWorkerManager.Start();
                ActionUnit.Start();
                ConditionalActionWorkerManager.Start();
                ConditionalUnit.Start();
            }

            Logger.Out.Trace1("out");
            Logger.Unregister();
            return true;
        }

        /// <summary>
        ///   unload
        /// </summary>
        /// <returns>true fixed</returns>
        /// <remarks>--</remarks>
        public override bool Unload()
        {
            Logger.Out.Trace1("in");

            if(!initialized)
            {
                Logger.Out.Trace1("already called");
                Logger.Out.Trace1("out");
                return true;
            }

            // end of EventManage initial flag 
            initialized = false;

            // event catch off
            EventEnable(false);

            // Workers are stopped in the reverse order of their start in Load.
            ConditionalUnit.Stop();
            ConditionalActionWorkerManager.Stop();

            ActionUnit.Stop();
            ActionWorkerManager.Stop();

            // Waits at most UnloadTimeout seconds (default 7) for the last monitor thread to set
            // removeAllMonitor; Unload returns true even if the wait times out.
            if (CountOfMonitor != 0)
            {
                // waiting timeout(usually fixed value)
                Logger.Out.Trace1("closing Event Monitor Thread");
                removeAllMonitor.WaitOne(UnloadTimeout * 1000, false);
            }
            Logger.Out.Trace1("out");
            return true;
        }

        /// <summary>
        ///   IResourceEventFilter Interface
        /// </summary>
        /// <returns>Array of settings target interface event</returns>
        public override Type[] GetListenerInterface()
        {
            return new Type[] { typeof(IResourceEventFilter) };
        }

        /// <summary>
        ///   Event On or Off
        ///    (Need release for connection information change)
        /// </summary>
        /// <param name="mode">"true" : Event on, "false" : Event off</param>
        public void EventEnable(bool mode)
        {
            Logger.Register(Logger.Event);
            Logger.Out.Trace1("in");

            // Only a real change of state acts; repeated calls with the same mode just log "Not
            // Action".
            if (mode && !eventEnable)
            {
                List<Manager> managerList = EventUtil.getConnectInfo();
                // eventEnable must be set before AddEventMonitor, because addEventMonitor refuses
                // to start a monitor while it is false.
                eventEnable = mode;

                if (managerList != null) {
                    foreach (Manager manager in managerList) {
                        AddEventMonitor(manager);
                    }
                }

            } else if (!mode && eventEnable) {
                // Cleared before removal so a recreate running concurrently cannot add a monitor
                // back.
                eventEnable = mode;

                // Get all the monitors registered
                EventMonitor[] monitors;
                // Keys are copied under the lock because RemoveEventMonitor changes the dictionary
                // and takes the same lock for each monitor.
                lock (this.executeMonitor){
                    monitors = new EventMonitor[this.executeMonitor.Count];
                    Dictionary<EventMonitor, Thread>.KeyCollection monitorKeys = this.executeMonitor.Keys;
                    monitorKeys.CopyTo(monitors, 0);
                }

                // Remove all the monitors registered
                foreach (EventMonitor monitor in monitors) {    
                    RemoveEventMonitor(monitor.Manager);
                }
            } else {
                Logger.Out.Trace1("Not Action");
            }

            Logger.Out.Trace1("out");
            Logger.Unregister();
        }

        /// <summary>
        ///   get event on off
        /// </summary>
        /// <returns>mode</returns>
        public bool EventEnable()
        {
            return eventEnable;
        }


        /// <summary>
        ///   return array of available &lt;ResourceEvent&gt;
        /// </summary>
        /// <returns>array of <see cref="ResourceEvent"/></returns>
        public ResourceEvent[] AllEvents()
        {
            Logger.Out.Trace5("in");
            
            List<ResourceEvent> result = new List<ResourceEvent>();
            
            try 
            {
                // Catalog entries without a mapping or with a blank resource event id are skipped;
                // an exception stops the scan and returns the events collected so far.
                foreach(KeyValuePair<VMwareEventIdentifier, VMwareEventDefinition> pair in EventTable)
                {
					ResourceEventMappingDefinition mapping = pair.Value.ResourceEventMapping;
					
					if(mapping == null)
					{
						Logger.Out.Trace5("not define : " + pair.Value.Identifier.ToString());
					} 
					else if (String.IsNullOrWhiteSpace(mapping.Identifier))
					{
						Logger.Out.Trace5("not define resource event id : " + pair.Value.Identifier.ToString());
					} 
					else 
					{
						ResourceEvent resourceEvent = mapping.ConvertTo(this);
						result.Add(resourceEvent);
					}
                }
            } catch (Exception e) {
				Logger.Out.Exception(e);
            }

            Logger.Out.Trace5("out");
			return result.ToArray();
        }

        /// <summary>
        /// Get an array of your listening events
        /// </summary>
        /// <returns>An array of resource event</returns>
        public ResourceEvent[] Filter()
        {
            Logger.Out.Trace5("in");

            ResourceEvent[] result = null;

            // Returns a snapshot so callers can enumerate it without holding the enableEvents
            // lock.
            lock (enableEvents) {
                result = new ResourceEvent[enableEvents.Count];
                try {
                    enableEvents.Values.CopyTo(result, 0);
                } catch (Exception e) {
                    Logger.Out.Exception(e);
                }
            }

            Logger.Out.Trace5("out");
            return result;
        }

        /// <summary>
        ///   Add an event to the list of listening for events
        /// </summary>
        /// <param name="items">event detail</param>
        public void AddEnableEvents(ResourceEvent[] items)
        {
            Logger.Register(Logger.Event);
            Logger.Out.Trace5("in");

            if(items == null)
			{
                Logger.Out.Trace1("Argument is null");
				Logger.Out.Trace5("out");
                Logger.Unregister();
				return;
			}

            lock (enableEvents) {
                foreach (ResourceEvent eve in items) {
                    try {
                        // Keyed by Detail.Id; a duplicate id keeps the first event and only logs,
                        // and a null id is skipped.
                        enableEvents.Add(eve.Detail.Id, eve);
                        Logger.Out.Trace5(eve.Detail.Id);
                    } catch (ArgumentNullException) {
                        Logger.Out.Trace1("ID is null");
                    } catch (ArgumentException) {
                        Logger.Out.Trace1("{0} is already exist", eve.Detail.Id);
                    } catch (Exception e) {
                        Logger.Out.Exception(e);
                    }
                }
            }
            
            Logger.Out.Trace5("out");
            Logger.Unregister();
        }

        /// <summary>
        ///   Remove an event from the list of listening for events
        /// </summary>
        /// <param name="items">event detail</param>
        public void RemoveEnableEvents(ResourceEvent[] items)
        {
            Logger.Out.Trace5("in");

            if(items == null)
			{
                Logger.Out.Trace1("Argument is null");
				Logger.Out.Trace5("out");
				return;
			}

            lock (enableEvents) {
                foreach (ResourceEvent eve in items) {
                    try {
                        // Removing an id that is not present does nothing.
                        enableEvents.Remove(eve.Detail.Id);
                        Logger.Out.Trace5(eve.Detail.Id);
                    } catch (ArgumentNullException) {
                        Logger.Out.Trace1("ID is null");
                    } catch (Exception e) {
                        Logger.Out.Exception(e);
                    }
                }
            }
            
            Logger.Out.Trace5("out");
        }

        /// <summary>
        ///   add new thread for new VC
        /// </summary>
        /// <param name="VC">Virtual Center</param>
		/// <remarks>--</remarks>
        public void AddEventMonitor(Manager VC)
        {
            Logger.Out.Trace1("in");

            // 1. Argument validation
            if (VC == null) {
                Logger.Out.Trace1("Argument is Null");
                Logger.Out.Trace1("out");
                return;
            }
            if (VC.Type != ManagerType.VirtualCenter) {
                Logger.Out.Trace1("Manager({0}) is not Virtual Center", VC.Type.ToString());
                Logger.Out.Trace1("out");
                return;
            }

            // casn't execute when doing monitoring create/remove
            lock (this.executeMonitor) {
                this.addEventMonitor(VC, 0);
            }
			
			Logger.Out.Trace1("out");
        }

        /// <summary>
        /// Caller must hold the executeMonitor lock. Returns the existing monitor for the same
        /// Identifier instead of starting a second one, and null when not loaded, events are off or
        /// the connection data is incomplete.
        /// </summary>
        private EventMonitor addEventMonitor(Manager VC, int countOfRecreate)
        {
            Logger.Out.Trace1("in");

            // 2. own setting valid
            if (!this.initialized) {
                Logger.Out.Trace1("Not Initialize");
                Logger.Out.Trace1("out");
                return null;
            }
            if (!this.eventEnable) {
                Logger.Out.Trace1("Event Enable = false");
                Logger.Out.Trace1("out");
                return null;
            }

            // 3. Argument Validate
            Uri uri = VMwareOperation.BuildUrl(VC);
            if (uri == null || VC.UserId == null || VC.Password == null || VC.Identifier == Guid.Empty) {
                Logger.Out.Trace1("Invalid Argument");
                Logger.Out.Trace1("out");
                return null;
            }

            // 4. same VC monitoring
            foreach (EventMonitor mon in executeMonitor.Keys) {
                if (mon.Manager.Identifier == VC.Identifier) {
                    Logger.Out.Trace1("Already Same Event Monitor for {0}", uri.ToString());
                    return mon;
                }
            }

            // create instance
            EventMonitor monitor = new EventMonitor(VC);
            monitor.CountOfRecreate = countOfRecreate;

            // initial processing
			bool retVal = false;
			try {
                retVal = monitor.InitializeMonitor(); // include actual setting
			} catch (Exception) {
                Logger.Out.Trace1("Exception : Initialize Event Monitor for {0}", uri.ToString());
                retVal = false;
            }
            // A monitor that failed to initialize is still started and registered; its thread sees
            // Initialized false and goes into recreateMonitor, which is how retries happen.
            if (!retVal) {
                Logger.Out.Trace1("failed : Initialize Event Monitor for {0}", uri.ToString());
            }

            // start thread
            Thread thread = new Thread(monitor.Monitor);
            thread.Start();
            // The thread is started before it is added to the dictionary; because the caller holds
            // the lock, a recreate from the new thread blocks until this add completes.
            this.executeMonitor.Add(monitor, thread);

            Logger.Out.Trace1("out");
            return monitor;
        }

        /// <summary>
        ///   remove thread from Hashtable for need not VC
        /// </summary>
        /// <param name="VC">Virtual Center</param>
		/// <remarks>--</remarks>
        public void RemoveEventMonitor(Manager VC)
        {
            Logger.Out.Trace1("in");

            // 1. Argument validation
            if (VC == null) {
                Logger.Out.Trace1("Argument is Null");
                Logger.Out.Trace1("out");
                return;
            }
            if (VC.Type != ManagerType.VirtualCenter) {
                Logger.Out.Trace1("Manager({0}) is not Virtual Center", VC.Type.ToString());
                Logger.Out.Trace1("out");
                return;
            }

            // casn't execute when doing monitoring create/remove
            lock (this.executeMonitor){
                this.removeEventMonitor(VC);
            }

            Logger.Out.Trace1("out");
        }

        /// <summary>
        /// Caller must hold the executeMonitor lock. Returns true only when a running monitor for
        /// this Identifier was found and removed.
        /// </summary>
        private bool removeEventMonitor(Manager VC)
        {
            Logger.Out.Trace1("in");
            
            // 2. Argument Validate
            Uri uri = VMwareOperation.BuildUrl(VC);
            if (uri == null || VC.UserId == null || VC.Password == null || VC.Identifier == Guid.Empty) {
                Logger.Out.Trace1("Invalid Argument");
                Logger.Out.Trace1("out");
                return false;
            }

            // 3. same VC execution confirmed
            EventMonitor execMonitor = null;
            foreach(EventMonitor mon in executeMonitor.Keys) {
                if (mon.Manager.Identifier == VC.Identifier) {
                    execMonitor = mon;
                    break;
                }
            }
            if (execMonitor == null) {
                Logger.Out.Trace1("Not Running Event Monitor for {0}", uri.ToString());
                Logger.Out.Trace1("out");
                return false;
            }

            // 4. stop & unregist
            // stop Event Thread
            // hashtable from getting object
            execMonitor.FinalizeMonitor(); // includeActualStop
            Thread thread = this.executeMonitor[execMonitor];
            this.executeMonitor.Remove(execMonitor);

            // Releases a thread that is waiting in recreateMonitor's back-off so it can reach the
            // lock and find its monitor gone.
            execMonitor.recreateEvent.Set();

            // When this runs on the monitor's own thread during recreate, the abort hits the
            // caller itself; ThreadAbort catches it and resets it so the recreate path can
            // continue.
            if (thread.IsAlive) {
                // thread 
                ThreadAbort(thread);
            }

            Logger.Out.Trace1("out");
            return true;
        }

        /// <summary>
        /// retry Event Monitoring
        /// </summary>
        /// <param name="eventMonitor">Event Monitor</param>
        internal void recreateMonitor(EventMonitor eventMonitor)
        {
            Logger.Out.Trace1("in");

            if (eventMonitor == null) {
                Logger.Out.Trace1("out");
                return;
            }

            Manager VC = eventMonitor.Manager;
            // Back-off grows by two minutes per failed recreate: count 0 retries at once, count 3
            // waits 6 minutes, count 30 or more is capped at MaxRecreateTimeSpan (60 minutes).
            int sleep_minutes = eventMonitor.CountOfRecreate * 2; // count * 2 minutes
            if (sleep_minutes > MaxRecreateTimeSpan) {
                sleep_minutes = MaxRecreateTimeSpan;
            }
            Logger.Out.Trace1("waiting {0} minites before recreate Montior : {1}", sleep_minutes, eventMonitor.Url.ToString());
            // waiting after - end method in order to different thread will be able to stop
            eventMonitor.recreateEvent.WaitOne(sleep_minutes * 60 * 1000, false);

            // Removal and re-adding run under the executeMonitor lock so AddEventMonitor,
            // RemoveEventMonitor and EventEnable cannot interleave with the swap.
            lock (this.executeMonitor) {

                // 1. remove 
                if (removeEventMonitor(VC)) {

                    // 2. recreate
                    EventMonitor newMonitor = addEventMonitor(VC, eventMonitor.CountOfRecreate + 1);
                    if (newMonitor != null && newMonitor.Initialized) {
                        // Only a monitor whose InitializeMonitor succeeded gets its count cleared;
                        // a failed one keeps the count and its own thread will call recreate
                        // again.
                        newMonitor.CountOfRecreate = 0; // suceeded, so zero setting
                        Logger.Out.Trace1("restarted Event Monitor for {0}", eventMonitor.Url.ToString());
                    }
                    else {
                        Logger.Out.Trace1("failed : restart Event Monitor for {0}", eventMonitor.Url.ToString());
                    }
                }

            }

            Logger.Out.Trace1("out");
        }

        /// <summary>
        ///   Shutting Down thread using the ThreadAbortException
        /// </summary>
        /// <param name="thread">Thread(Event Monitor class)</param>
        /// <remarks>
        ///   --
        /// </remarks>
        private void ThreadAbort(Thread thread)
        {
            Logger.Out.Trace5("in");

            // Thread.Abort on the current thread throws ThreadAbortException at once; it is reset
            // here so recreateMonitor can go on to add the replacement monitor.
            try{
                thread.Abort();
            } catch (System.Threading.ThreadAbortException) {
                Thread.ResetAbort();
                Logger.Out.Trace1("Abort Recreate");
            } catch {
            }
 
            Logger.Out.Trace5("out");
        }

        internal override ResourceEvent CreateResourceEventBase()
        {
            ResourceEvent wkre = new ResourceEvent();
            wkre.Detail = new ResourceEventDetail();
            wkre.ProviderId = "VMwareProvider";
            wkre.Detail.AlertType = AlertType.NetworkStorage;
            wkre.Detail.ProviderName = "VMwareProvider";
            wkre.Detail.Resulted = Resulted.NotResult;
            wkre.Detail.Severity = Severity.Information;
            wkre.Detail.SystemName = "VMwareProvider";
            return wkre;
        }
        
        internal EventMonitor GetEventMonitor(Guid identifier)
        {
            lock (this.executeMonitor)
            {
                foreach (EventMonitor monitor in this.executeMonitor.Keys)
                {
                    if (monitor.Manager.Identifier == identifier)
                    {
                        return monitor;
                    }
                }
            }
            return null;
        }
    }
}
