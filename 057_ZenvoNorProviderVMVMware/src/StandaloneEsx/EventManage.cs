/*
 * Tracks VMware ESX event monitoring for standalone hosts. EventManage is a single module whose
 * Load reads tuning values from the registry, builds its event tables from an XML catalog and
 * starts the action workers. EventEnable(true) then starts one EventMonitor thread for each ESX
 * manager, and EventEnable(false) tears them all down again. The executeMonitor dictionary is
 * guarded by a lock on itself: the public Add/RemoveEventMonitor take that lock and call private
 * helpers that assume it is held, and recreateMonitor uses those helpers to replace a failed
 * monitor. EventInfoList is a lock-guarded list that holds no two entries with the same target and
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// Manage Information for ESX Event
    /// </summary>
    class EventInfo
    {
        /// <summary>
        /// Event Target
        /// </summary>
        private ManagedObject target;

        /// <summary>
        /// Event Type
        /// </summary>
        private VMwareEvnetCategoryType eventType;

        /// <summary>
        /// ops status.
        /// </summary>
        private GeneralStatus status;

        /// <summary>
        ///  Event Target
        /// </summary>
        internal ManagedObject Target
        {
            get
            {
                return target;
            }
        }

        /// <summary>
        /// Event Type
        /// </summary>
        internal VMwareEvnetCategoryType EventType
        {
            get
            {
                return eventType;
            }
        }

        /// <summary>
        /// ops status.
        /// </summary>
        internal GeneralStatus Status
        {
            get
            {
                return status;
            }

            set
            {
                status = value;
            }
        }

        /// <summary>
        /// Create EventInfo
        /// </summary>
        /// <param name="target">Event Target</param>
        /// <param name="eventType">Event Type</param>
        /// <param name="status">Event Info Status</param>
        internal EventInfo(ManagedObject target, VMwareEvnetCategoryType eventType, GeneralStatus status)
        {
            // Target and event type are fixed once the object is built and form the identity that
            // Equals compares; status is the only value that can change afterwards, through the
            // Status setter.
            this.target = target;
            this.eventType = eventType;
            this.status = status;
        }

        /// <summary>
        /// Equals EventInfo
        /// </summary>
        /// <param name="a">EventInfo A</param>
        /// <param name="b">EventInfo B</param>
        /// <returns>Equal or Not Equal</returns>
        internal static bool Equals(EventInfo a, EventInfo b)
        {
            // Both arguments and their Target values must be non-null, because no null check is
            // made here; a's target is compared against b's target's Self reference through
            // MorEquals.
            if (!a.Target.MorEquals(b.Target.Self))
            {
                return false;
            }
            if (!a.EventType.Equals(b.EventType))
            {
                return false;
            }
            // Status is not compared, so two entries that differ only in status count as equal.
            return true;
        }
    }

    /// <summary>
    /// List of management information of ESX Event
    /// </summary>
    class EventInfoList
    {
        /// <summary>
        /// List of management information
        /// </summary>
        private List<EventInfo> eventInfoList;

        /// <summary>
        /// Used to exclude at the time of change operation in this class.
        /// </summary>
        private Object LockObject = new Object();

        /// <summary>
        /// Create EventInfoList
        /// </summary>
        internal EventInfoList()
        {
            // The list starts empty, and every read or change goes through LockObject.
            eventInfoList = new List<EventInfo>();
        }

        /// <summary>
        /// Add as Event Information list
        /// </summary>
        /// <param name="info">Event Information</param>
        /// <returns>Add : true, Not Add : false</returns>
        internal bool Add(EventInfo info)
        {
            // A null entry is refused before the lock is taken.
            if (info == null)
            {
                return false;
            }

            // Find and Add run under one lock so the duplicate check and the insert are atomic;
            // Find takes the same lock again, which C# lock allows on the thread that already
            // holds it.
            lock (LockObject)
            {
                EventInfo find = this.Find(info);
                if (find != null)
                {
                    // A duplicate with the same target and type is refused and the stored entry is
                    // kept as is, including its Status.
                    return false;
                }
                else
                {
                    eventInfoList.Add(info);
                }
            }
            return true;
        }

        /// <summary>
        /// Remove as Event Information list
        /// </summary>
        /// <param name="info">Event Information</param>
        /// <returns>remove : true, Not remove : false</returns>
        internal bool Remove(EventInfo info)
        {
            if (info == null)
            {
                return false;
            }

            lock (LockObject)
            {
                // The stored entry is looked up by target and type and may be a different object
                // from info.
                EventInfo find = this.Find(info);
                if (find == null)
                {
                    return false;
                }
                else
                {
                    // The stored instance found above is removed rather than info itself, because
                    // List.Remove uses object equality, and EventInfo only adds a static
                    // two-argument Equals, so that comparison is by reference.
                    eventInfoList.Remove(find);
                }
            }
            return true;
        }

        /// <summary>
        /// Search for event information in the Event Information list
        /// </summary>
        /// <param name="info">Event Information</param>
        /// <returns>If find return EventInfo. If not find return null.</returns>
        internal EventInfo Find(EventInfo info)
        {
            EventInfo find;

            lock (LockObject)
            {
                // List.Find returns the first entry that matches by target and type, or null when
                // none does.
                find = eventInfoList.Find(delegate(EventInfo target)
                {
                    return EventInfo.Equals(target, info);
                }
                );
            }

            return find;
        }

        /// <summary>
        /// Find event information for specified type
        /// </summary>
        /// <param name="type">Event Type</param>
        /// <returns>If find return EventInfo array. If not find return null.</returns>
        internal EventInfo[] FindByType(VMwareEvnetCategoryType type)
        {
            List<EventInfo> FindList;
            EventInfo[] return_array;

            lock (LockObject)
            {
                // FindAll always returns a new list, so the method returns an empty array, not
                // null, when no entry has the given type.
                FindList = eventInfoList.FindAll(delegate(EventInfo target)
                {
                    return target.EventType.Equals(type);
                }
                );
                // The array is copied while the lock is held, so the caller gets a snapshot that
                // later Add or Remove calls do not change.
                return_array = FindList.ToArray();
            }
            return return_array;
        }
    }

    /// <summary>
    /// Manage ESX Status Event
    /// </summary>
    [ZenvoNor.Core.ModuleAttribute("StandaloneEsxProviderEventManage", RequiredLicenses = ZenvoNor.OptionLicenses.StandaloneEsxProvider)]
    public class EventManage : VMwareEventManageBase, ZenvoNor.Core.IResourceEventFilter, ZenvoNor.Core.IEventListener
    {
        /// <summary>
        /// Singltone
        /// </summary>
        private static EventManage vmwareProviderEvent = new EventManage();

        /// <summary>
        /// Enabled events, keyed by event id.
        /// </summary>
        private static Dictionary<string, ResourceEvent> enableEvents = new Dictionary<string, ResourceEvent>();

        /// <summary>
        /// Default Unload timeout.
        /// </summary>
        private const int DEFAULT_UNLOADTIMEOUT = 7;

        /// <summary>
        /// Registry Key Name For Unload timeout
        /// </summary>
        private const string UNLOADTIMEOUT = "UnloadTimeout";

        /// <summary>
        /// Default wait time for recreate Monitor.
        /// </summary>
        private const int DEFAULT_WAITFORRECREATE = 10;

        /// <summary>
        /// Registry Key Name For wait time for recreate Monitor.
        /// </summary>
        private const string WAITFORRECREATE = "WaitForRecreate";

        /// <summary>
        /// Default count of monitor connection checks.
        /// </summary>
        private const int DEFAULT_COUNTOFCONNECTIONCHECK = 1;

        /// <summary>
        /// Registry Key Name For count of monitor connection checks.
        /// </summary>
        private const string COUNTOFCONNECTIONCHECK = "CountOfConnectionCheck";

        /// <summary>
        /// Default capacity of EventCollector.
        /// </summary>
        private const int DEFAULT_MAXEVENTCOUNT = 1000;

        /// <summary>
        /// Registry Key Name For capacity of EventCollector.
        /// </summary>
        private const string MAXEVENTCOUNT = "MaxEventCount";

        /// <summary>
        /// Make sure this class initializes only once.
        /// </summary>
        private Boolean initialized = false;

        /// <summary>
        /// Unload timeout.
        /// </summary>
        private int UnloadTimeout;

        /// <summary>
        /// wait time for recreate Monitor.
        /// </summary>
        private int WaitForRecreate;

        /// <summary>
        /// count of monitor connection checks..
        /// </summary>
        private int CountOfConnectionCheck;

        /// <summary>
        /// capacity of EventCollector..
        /// </summary>
        internal int MaxEventCount;

        /// <summary>
        /// Event Enable Mode.
        /// </summary>
        private bool eventEnable = false;

        /// <summary>
        /// Manager Thread abort flag.
        /// </summary>
        internal System.Threading.ManualResetEvent removeAllMonitor = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// EventMonitor and running Thread list
        /// </summary>
        private Dictionary<EventMonitor, Thread> executeMonitor = new Dictionary<EventMonitor, Thread>();

        /// <summary>
        /// Count of Monitor.
        /// </summary>
        internal int CountOfMonitor = 0;

        /// <summary>
        /// Singleton pattern
        /// </summary>
        public static EventManage Instance
        {
            get
            {
                // The instance is created when the type is first used; enableEvents is static, so
                // it is shared whatever instance is used.
                return vmwareProviderEvent;
            }
        }

        /// <summary>
        /// Name of event class
        /// </summary>
        public override string Name
        {
            get
            {
                // For this class GetType().Name is "EventManage", giving
                // "StandaloneEsxProviderEventManage", the same name given in the ModuleAttribute;
                // a derived type would yield a different name.
                string name = string.Format("{0}{1}", "StandaloneEsxProvider", this.GetType().Name);
                return name;
            }
        }

        /// <summary>
        /// constractor
        /// </summary>
        public EventManage()
            : base(Logger.EsxEvent)
        {
        }

        /// <summary>
        /// Initialize EventManage
        /// </summary>
        /// <returns>true=succeeded,false=failure</returns>
        public override Boolean Load()
        {
            // The logger is registered on entry and unregistered before each return of this
            // method.
            Logger.Register(Logger.EsxEvent);
            Logger.Out.Trace1("in");
            // A second Load does nothing and still reports success, so the registry and the
            // catalog are read only once per load.
            if (initialized)
            {
                Logger.Out.Trace1("already called");
                Logger.Out.Trace1("out");
                Logger.Unregister();
                return true;
            }
            // The flag is set before the catalog is read, so the module counts as loaded even if
            // building the tables fails below.
            initialized = true;

            // getting registry of XML file 
            String RegPath_Config = "SOFTWARE\\CALTETIX\\PVM\\Provider\\VM\\VMware\\Event";
            // Each value falls back to its default when it is not found. UnloadTimeout and
            // WaitForRecreate are in seconds and are multiplied by 1000 where they are used, so
            // the defaults of 7 and 10 become 7000 ms and 10000 ms.
            UnloadTimeout = (int)EventUtil.GetRegistryValue(RegPath_Config, UNLOADTIMEOUT, DEFAULT_UNLOADTIMEOUT);
            WaitForRecreate = (int)EventUtil.GetRegistryValue(RegPath_Config, WAITFORRECREATE, DEFAULT_WAITFORRECREATE);
            CountOfConnectionCheck = (int)EventUtil.GetRegistryValue(RegPath_Config, COUNTOFCONNECTIONCHECK, DEFAULT_COUNTOFCONNECTIONCHECK);
            MaxEventCount = (int)EventUtil.GetRegistryValue(RegPath_Config, MAXEVENTCOUNT, DEFAULT_MAXEVENTCOUNT);

            // The catalog path is the configured directory, by default the product configuration
            // directory, combined with the configured file name, by default
            // StandaloneEsxEvents.xml.
            String dir = (String)regUtility.GetRegistryValue("StandaloneEsxEventXmlDir", ZenvoNor.Utility.GetConfDirectoryPath());
            String file = (String)regUtility.GetRegistryValue("StandaloneEsxEventXmlFile", "StandaloneEsxEvents.xml");
            String path = System.IO.Path.Combine(dir, file);
            
            // The catalog is read first and the tables are built from it in this order. An
            // exception in any step is logged and swallowed, which skips the steps after it while
            // Load still returns true.
            try
            {
                ReadEventCatalog(path);
                CreateEventTable();
                CreateMappingTable();
                CreatePostActionTable();
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
            }

            // The four asynchronous units start unless DisableAsyncAction is set to a non-zero
            // value; when the value is absent, the default of 0 starts them.
            if ((int)regUtility.GetRegistryValue("DisableAsyncAction", 0) == 0)
            {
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
        /// Uninitialize EventManage
        /// </summary>
        /// <returns>true=succeeded,false=failure</returns>
        public override Boolean Unload()
        {
            Logger.Out.Trace1("in");
            // Unload before Load, or a second Unload, returns at once.
            if (!initialized)
            {
                Logger.Out.Trace1("already called");
                Logger.Out.Trace1("out");
                return true;
            }
            // Clearing the flag first makes addEventMonitor return null, so a monitor being
            // recreated during shutdown is not started again.
            initialized = false;

            // Monitors are removed before the action units stop, and the units stop in the reverse
            // of the order in which Load started them.
            EventEnable(false);

            ConditionalUnit.Stop();
            ConditionalActionWorkerManager.Stop();
            ActionUnit.Stop();
            ActionWorkerManager.Stop();

            // When monitors are still counted, this waits for removeAllMonitor but returns after
            // at most UnloadTimeout seconds whether or not it was signalled; with the default of 7
            // that is 7000 ms.
            if (CountOfMonitor != 0)
            {
                Logger.Out.Trace1("closing Event Monitor Thread");
                removeAllMonitor.WaitOne(UnloadTimeout * 1000, false);
            }

            Logger.Out.Trace1("out");
            return true;
        }

        /// <summary>
        /// Return Reciprocal Listener Interface
        /// </summary>
        /// <returns>Array of Listener Interface</returns>
        public override Type[] GetListenerInterface()
        {
            // Only IResourceEventFilter is reported, although the class also implements
            // IEventListener.
            return new Type[] { typeof(ZenvoNor.Core.IResourceEventFilter) };
        }

        /// <summary>
        /// Set Event Enable Mode
        /// </summary>
        /// <param name="mode">trun=Enable, false=Disable</param>
        public void EventEnable(bool mode)
        {
            Logger.Register(Logger.EsxEvent);
            Logger.Out.Trace1("in");

            // Only a real change of mode acts; asking for the current mode again just logs "Not
            // Action".
            if (mode == true && eventEnable == false)
            {
                // eventEnable is set before monitors are added because addEventMonitor refuses to
                // start anything while it is false.
                List<Manager> managerList = EventUtil.getConnectInfo();
                eventEnable = mode;
                if (managerList != null)
                {
                    foreach (Manager manager in managerList)
                    {
                        // Managers that are not ESX servers, or that lack a URL, credentials or an
                        // identifier, are skipped inside the add path.
                        AddEventMonitor(manager);
                    }
                }
            }
            else if (mode == false && eventEnable == true)
            {
                // The flag is cleared first, so a recreateMonitor running at this moment cannot
                // add a monitor back while they are being removed.
                eventEnable = mode;
                EventMonitor[] emonitors;
                // The keys are copied under the lock because each removal changes the dictionary,
                // and changing it while enumerating it would throw InvalidOperationException.
                lock (executeMonitor)
                {
                    emonitors = new EventMonitor[executeMonitor.Count];
                    Dictionary<EventMonitor, Thread>.KeyCollection emk = executeMonitor.Keys;
                    emk.CopyTo(emonitors, 0);
                }

                foreach (EventMonitor emonitor in emonitors)
                {
                    // Each removal takes the executeMonitor lock on its own and finds the monitor
                    // again by its manager's Identifier.
                    RemoveEventMonitor(emonitor.Manager);
                }
            }
            else
            {
                Logger.Out.Trace1("Not Action");
            }

            Logger.Out.Trace1("out");
            Logger.Unregister();
        }

        /// <summary>
        /// Return Current Event Enable Mode
        /// </summary>
        /// <returns>true=Enable, false=Disable</returns>
        public bool EventEnable()
        {
            return eventEnable;
        }

        /// <summary>
        /// Delegate All Event of Monitoring targets.
        /// </summary>
        /// <returns>Array of Event Definition</returns>
        public ResourceEvent[] AllEvents()
        {
            Logger.Out.Trace5("in");
            List<ResourceEvent> followEvents = new List<ResourceEvent>();

            try
            {
                // Each catalog event with a resource event mapping and a non-blank mapping
                // identifier is converted; the others are skipped with a trace.
                foreach (KeyValuePair<VMwareEventIdentifier, VMwareEventDefinition> eventdef in EventTable)
                {
                    ResourceEventMappingDefinition eventMappingDef = eventdef.Value.ResourceEventMapping;

                    //ResourceEventが未定義の場合はスルー
                    if(eventMappingDef == null){
                        Logger.Out.Trace5("not define : " + eventdef.Value.Identifier.ToString());
                        continue;
                    }

                    //ResourceEventIDが未定義の場合はスルー
                    if (string.IsNullOrWhiteSpace(eventMappingDef.Identifier))
                    {
                        Logger.Out.Trace5("not define resource event id : " + eventdef.Value.Identifier.ToString());
                        continue;
                    }

                    // An exception from ConvertTo ends the loop, and the events collected up to
                    // that point are still returned.
                    ResourceEvent resourceEvent = eventMappingDef.ConvertTo(this);
                    followEvents.Add(resourceEvent);
                }
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
            }

            Logger.Out.Trace5("out");
            return followEvents.ToArray();
        }

        /// <summary>
        /// Delegate choosed event for Server which is used Resource Monitoring function.
        /// </summary>
        /// <returns>Array of Event Definition</returns>
        public ResourceEvent[] Filter()
        {
            Logger.Out.Trace5("in");

            ResourceEvent[] events = null;
            // The values are copied under the lock into an array sized from the count, so callers
            // never enumerate the live dictionary; if the copy throws, an array of the same length
            // holding nulls is returned.
            lock (enableEvents)
            {
                events = new ResourceEvent[enableEvents.Count];
                try
                {
                    enableEvents.Values.CopyTo(events, 0);
                }
                catch (Exception e)
                {
                    Logger.Out.Exception(e);
                }
            }
            Logger.Out.Trace5("out");
            return events;
        }

        /// <summary>
        /// Add the choices event for server, which is used Resource Monitoring function.
        /// </summary>
        /// <param name="items">Array of event</param>
        public void AddEnableEvents(ResourceEvent[] items)
        {
            Logger.Register(Logger.EsxEvent);
            Logger.Out.Trace5("in");

            // A null array changes nothing.
            if (items == null)
            {
                Logger.Out.Trace1("Argument is null");
                Logger.Out.Trace5("out");
                Logger.Unregister();
                return;
            }

            lock (enableEvents)
            {
                foreach (ResourceEvent item in items)
                {
                    try
                    {
                        // Dictionary.Add throws ArgumentNullException for a null id and
                        // ArgumentException for an id already present. Both are logged and the
                        // loop goes on, so the first event registered under an id is the one kept,
                        // and a null item is caught by the general handler.
                        enableEvents.Add(item.Detail.Id, item);
                        Logger.Out.Trace5(item.Detail.Id);
                    }
                    catch (ArgumentNullException)
                    {
                        Logger.Out.Trace1("ID is null");
                    }
                    catch (ArgumentException)
                    {
                        Logger.Out.Trace1("{0} is already exist", item.Detail.Id);
                    }
                    catch (Exception e)
                    {
                        Logger.Out.Exception(e);
                    }
                }
            }

            Logger.Out.Trace5("out");
            Logger.Unregister();
        }

        /// <summary>
        /// Remove the choices event for server, which is used Resource Monitoring function.
        /// </summary>
        /// <param name="items">Array of event</param>
        public void RemoveEnableEvents(ResourceEvent[] items)
        {
            Logger.Out.Trace5("in");

            // A null array changes nothing.
            if (items == null)
            {
                Logger.Out.Trace1("Argument is null");
                Logger.Out.Trace5("out");
                return;
            }

            lock (enableEvents)
            {
                foreach (ResourceEvent item in items)
                {
                    try
                    {
                        // Removing an id that is not present just returns false without throwing;
                        // only a null id throws, and that is logged.
                        enableEvents.Remove(item.Detail.Id);
                        Logger.Out.Trace5(item.Detail.Id);
                    }
                    catch (ArgumentNullException)
                    {
                        Logger.Out.Trace1("ID is null");
                    }
                    catch (Exception e)
                    {
                        Logger.Out.Exception(e);
                    }
                }
            }

            Logger.Out.Trace5("out");
        }

        /// <summary>
        /// Add comparison target ESXs.
        /// </summary>
        /// <param name="ESXs">array of Manager information</param>
        public void AddEventMonitor(ZenvoNor.Model.Manager ESX)
        {
            Logger.Out.Trace1("in");

            if (ESX == null)
            {
                Logger.Out.Trace1("Argument is Null");
                Logger.Out.Trace1("out");
                return;
            }

            // Only managers of type VmwareEsxServer get a monitor.
            if (ESX.Type != ManagerType.VmwareEsxServer)
            {
                Logger.Out.Trace1("Manager({0}) is not VMware ESX", ESX.Type.ToString());
                Logger.Out.Trace1("out");
                return;
            }

            lock (executeMonitor)
            {
                // A monitor added from outside starts with a recreate count of 0; the lock covers
                // the helper's search and insert.
                addEventMonitor(ESX, 0);
            }

            Logger.Out.Trace1("out");
        }

        /// <summary>
        /// Add comparison target ESXs.
        /// </summary>
        /// <param name="ESXs">array of Manager information</param>
        private EventMonitor addEventMonitor(ZenvoNor.Model.Manager ESX, int countOfRecreate)
        {
            Logger.Out.Trace1("in");

            // The caller must hold the executeMonitor lock. The method returns null when the
            // module is not loaded or events are disabled, and recreateMonitor relies on this.
            if (this.initialized == false)
            {
                Logger.Out.Trace1("Not Initialize");
                Logger.Out.Trace1("out");
                return null;
            }

            if (this.eventEnable == false)
            {
                Logger.Out.Trace1("Event Enable = false");
                Logger.Out.Trace1("out");
                return null;
            }

            Uri url = VMwareOperation.BuildUrl(ESX);
            // A monitor needs a buildable URL, a user id, a password and a non-empty Identifier;
            // otherwise nothing is started.
            if (url == null || ESX.UserId == null || ESX.Password == null || ESX.Identifier == Guid.Empty)
            {
                Logger.Out.Trace1("Invalid Argument");
                Logger.Out.Trace1("out");
                return null;
            }

            // At most one monitor exists per manager Identifier; an existing one is returned
            // unchanged, including its recreate count.
            foreach (EventMonitor emonitorbuff in executeMonitor.Keys)
            {
                if (emonitorbuff.Manager.Identifier == ESX.Identifier)
                {
                    Logger.Out.Trace1("Already Same Event Monitor for {0}", url.ToString());
                    return emonitorbuff;
                }
            }

            EventMonitor emonitor = new EventMonitor(ESX);
            // The count passed in records how many times in a row this host's monitor has been
            // recreated.
            emonitor.CountOfRecreate = countOfRecreate;
            bool init = false;
            try
            {
                // An exception from initialization is treated the same as a false result.
                init = emonitor.InitializeMonitor();
            }
            catch (Exception)
            {
                Logger.Out.Trace1("Exception : Initialize Event Monitor for {0}", url.ToString());
                init = false;
            }

            // A failed initialization is only logged: the monitor is still registered and its
            // thread is still started, so its Monitor method runs either way.
            if (!init)
            {
                Logger.Out.Trace1("failed : Initialize Event Monitor for {0}", url.ToString());
            }

            Thread thread = new Thread(new ThreadStart(emonitor.Monitor));
            thread.Start();
            // The thread is stored against its monitor so that removeEventMonitor can find it and
            // abort it.
            this.executeMonitor.Add(emonitor, thread);
            Logger.Out.Trace1("out");
            return emonitor;
        }

        /// <summary>
        ///  Remove providing esx form Monitor
        /// </summary>
        /// <param name="ESXs">Target host Information</param>
        public void RemoveEventMonitor(ZenvoNor.Model.Manager ESX)
        {
            Logger.Out.Trace1("in");

            if (ESX == null)
            {
                Logger.Out.Trace1("Argument is Null");
                Logger.Out.Trace1("out");
                return;
            }

            if (ESX.Type != ManagerType.VmwareEsxServer)
            {
                Logger.Out.Trace1("Manager({0}) is not VMware ESX", ESX.Type.ToString());
                Logger.Out.Trace1("out");
                return;
            }

            lock (executeMonitor)
            {
                removeEventMonitor(ESX);
            }

            Logger.Out.Trace1("out");
        }

        /// <summary>
        ///  Remove providing esx form Monitor
        /// </summary>
        /// <param name="ESXs">Target host Information</param>
        private bool removeEventMonitor(ZenvoNor.Model.Manager ESX)
        {
            Logger.Out.Trace1("in");

            // The caller must hold the executeMonitor lock. The same checks as in addEventMonitor
            // apply, so a manager that fails them returns false and nothing is removed.
            Uri url = VMwareOperation.BuildUrl(ESX);
            if (url == null || ESX.UserId == null || ESX.Password == null || ESX.Identifier == Guid.Empty)
            {
                Logger.Out.Trace1("Invalid Argument");
                Logger.Out.Trace1("out");
                return false;
            }

            EventMonitor emonitor = null;
            foreach (EventMonitor emonitorbuff in executeMonitor.Keys)
            {
                if (emonitorbuff.Manager.Identifier == ESX.Identifier)
                {
                    emonitor = emonitorbuff;
                    break;
                }
            }

            if (emonitor == null)
            {
                Logger.Out.Trace1("Not Running Event Monitor for {0}", url.ToString());
                Logger.Out.Trace1("out");
                return false;
            }
            else
            {
                // The monitor is finalized and removed before recreateEvent is set, so a
                // recreateMonitor waiting on that event wakes early instead of sleeping for the
                // full WaitForRecreate.
                emonitor.FinalizeMonitor();
                Thread thread = executeMonitor[emonitor];
                this.executeMonitor.Remove(emonitor);

                emonitor.recreateEvent.Set();
                if (thread.IsAlive)
                {
                    // If the monitored thread is the calling thread, Abort raises
                    // ThreadAbortException right here; ThreadAbort catches it and calls ResetAbort
                    // so the rest of the caller still runs.
                    ThreadAbort(thread);
                }
                Logger.Out.Trace1("out");
                return true;
            }
        }

        /// <summary>
        /// Recreate event monitor when it was failurered.
        /// </summary>
        /// <param name="eventMonitor">Event monitor's parts</param>
        internal void recreateMonitor(EventMonitor eventMonitor)
        {
            Logger.Out.Trace5("in");
            if (eventMonitor == null)
            {
                Logger.Out.Trace1("out");
                return;
            }

            Manager esxInfo = eventMonitor.Manager;

            // Red is sent once, when the count reaches CountOfConnectionCheck. With the default of
            // 1: a first failure (count 0) sends nothing, waits nothing and re-adds with count 1.
            // If that also fails, the next call (count 1) sends red, waits and re-adds with count
            // 2.
            if (eventMonitor.CountOfRecreate == CountOfConnectionCheck)
            {
                EventUtil.SendHostConnectionEvent(eventMonitor, ObjectDefinition.Color.red);
            }

            // The first retry runs at once; later retries wait up to WaitForRecreate seconds, and
            // the wait ends early when recreateEvent is set.
            if (eventMonitor.CountOfRecreate > 0)
            {
                Logger.Out.Trace1("waiting {0} second before recreate Montior : {1}, Recreate Counter : {2}",
                                                        this.WaitForRecreate, eventMonitor.Url.ToString(), eventMonitor.CountOfRecreate);
                eventMonitor.recreateEvent.WaitOne(WaitForRecreate * 1000, false);
            }

            EventMonitor emonitor;
            // Removal and re-adding run under one lock, so no other caller sees the host without a
            // monitor in between.
            lock (executeMonitor)
            {
                // If the monitor is no longer registered, for example because EventEnable(false)
                // removed it, nothing is re-added.
                if (removeEventMonitor(esxInfo))
                {
                    emonitor = addEventMonitor(esxInfo, eventMonitor.CountOfRecreate + 1);
                    if (emonitor != null && emonitor.Initialized)
                    {
                        // Green is sent only when the count passed the threshold, which means red
                        // was sent earlier. With the default of 1, success at count 2 sends green,
                        // while success at count 1 sends nothing.
                        if (emonitor.CountOfRecreate > CountOfConnectionCheck)
                        {
                            EventUtil.SendHostConnectionEvent(emonitor, ObjectDefinition.Color.green);
                        }

                        // The count is reset after a successful restart, so the next failure
                        // starts again at the first, immediate retry.
                        emonitor.CountOfRecreate = 0;
                        Logger.Out.Trace1("restarted Event Monitor for {0}", eventMonitor.Url.ToString());
                    }
                    else
                    {
                        // A monitor that failed to start stays registered with its raised count,
                        // and addEventMonitor still started its thread.
                        Logger.Out.Trace1("failed : restart Event Monitor for {0}", eventMonitor.Url.ToString());
                    }
                }
            }
            Logger.Out.Trace5("out");
        }

        /// <summary>
        /// Abort Thread.
        /// </summary>
        /// <param name="thread">Target Thread</param>
        private void ThreadAbort(Thread thread)
        {
            Logger.Out.Trace5("in");
            try
            {
                // Any exception from Abort other than ThreadAbortException is ignored by the empty
                // catch below.
                thread.Abort();
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
                Logger.Out.Trace1("Abort Recreate");
            }
            catch { }
            Logger.Out.Trace5("out");
        }

        /// <summary>
        /// Create ResourceEvent
        /// </summary>
        /// <returns>The Value of ResourceEvent data.</returns>
        internal override ResourceEvent CreateResourceEventBase()
        {
            // The provider id, provider name and system name use the same fixed string, and each
            // new event starts as an unsolved alert of Info severity.
            ResourceEvent info = new ResourceEvent();
            info.Detail = new ResourceEventDetail();
            info.ProviderId = "StandaloneEsxProvider";
            info.Detail.AlertType = AlertType.Alert;
            info.Detail.ProviderName = "StandaloneEsxProvider";
            info.Detail.Resulted = Resulted.Unsolved;
            info.Detail.Severity = Severity.Info;
            info.Detail.SystemName = "StandaloneEsxProvider";
            return info;
        }
    }
}
