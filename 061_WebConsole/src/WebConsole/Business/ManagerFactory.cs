/*
 * Hands out one business manager object of each kind for the current browser session. Each manager
 * is created on first request and cached in ASP.NET session state. Every Create method reads the
 * session entry keyed by its interface's short type name and casts it with as. When that yields
 * null, the method builds the concrete class, stores it under the same key and returns it. The
 * session is the only shared state, so a manager lasts as long as its session and is rebuilt after
 * the session ends. Each call needs a running HTTP request whose handler has session state
 * enabled.
 */
using System.Web;
using System.Web.SessionState;

namespace WebConsole.Business
{
    /// <summary>
    /// Holds no fields of its own. All caching goes through HttpContext.Current.Session, so
    /// separate ManagerFactory instances used within one session return the managers stored in that
    /// session.
    /// </summary>
    public class ManagerFactory
    {
        /// <summary>
        /// Example: the first call in a new session finds no entry under "IUserManager", builds a
        /// UserManager, stores it and returns it. Later calls in that session find the stored
        /// object and skip construction.
        /// </summary>
        public IUserManager CreateUserManager()
        {
            // HttpContext.Current is null outside a request, and Session is null when the handler
            // has session state disabled. Either case makes the indexer access below throw a
            // NullReferenceException.
            HttpSessionState session = HttpContext.Current.Session;
            // The key is typeof(...).Name, the interface name without its namespace, e.g.
            // "IUserManager". The as cast yields null both when no entry exists and when the entry
            // holds an object that does not implement the interface.
            IUserManager manager =
                session[typeof(IUserManager).Name] as IUserManager;

            // A null result covers a missing entry, an expired session or a mismatched entry. In
            // each case a fresh manager replaces whatever was stored under the key.
            if (manager == null)
            {
                manager = new UserManager();
                // The manager is stored before it is returned, so the next call in this session
                // reuses this instance instead of constructing another one.
                session[typeof(IUserManager).Name] = manager;
            }

            // Callers get the reference held in the session, not a copy made here.
            return manager;
        }

        /// <summary>
        /// Uses the same lookup-or-create steps keyed by "ILicenseManager". A LicenseManager is
        /// built only when that entry is absent or holds another type.
        /// </summary>
        public ILicenseManager CreateLicenseManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            ILicenseManager manager =
                session[typeof(ILicenseManager).Name] as ILicenseManager;

            if (manager == null)
            {
                manager = new LicenseManager();
                session[typeof(ILicenseManager).Name] = manager;
            }

            return manager;
        }

        /// <summary>
        /// Keyed by "IGroupManager". This key differs from the PhysicalGroupManager and
        /// SmartGroupManager keys, so the three group managers are cached independently of one
        /// another.
        /// </summary>
        public IGroupManager CreateGroupManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IGroupManager manager =
                session[typeof(IGroupManager).Name] as IGroupManager;

            if (manager == null)
            {
                manager = new GroupManager();
                session[typeof(IGroupManager).Name] = manager;
            }

            return manager;
        }

        /// <summary>
        /// Keyed by "IMachineManager". A MachineManager is constructed at most once per session
        /// while the entry stays in place.
        /// </summary>
        public IMachineManager CreateMachineManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IMachineManager manager =
                session[typeof(IMachineManager).Name] as IMachineManager;

            if (manager == null)
            {
                manager = new MachineManager();
                session[typeof(IMachineManager).Name] = manager;
            }

            return manager;
        }

        public IPhysicalGroupManager CreatePhysicalGroupManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IPhysicalGroupManager manager =
                session[typeof(IPhysicalGroupManager).Name] as IPhysicalGroupManager;

            if (manager == null)
            {
                manager = new PhysicalGroupManager();
                session[typeof(IPhysicalGroupManager).Name] = manager;
            }

            return manager;
        }

        public IScenarioManager CreateScenarioManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IScenarioManager manager =
                session[typeof(IScenarioManager).Name] as IScenarioManager;

            if (manager == null)
            {
                manager = new ScenarioManager();
                session[typeof(IScenarioManager).Name] = manager;
            }

            return manager;
        }

        public ICustomObjectManager CreateCustomObjectManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            ICustomObjectManager manager =
                session[typeof(ICustomObjectManager).Name] as ICustomObjectManager;

            if (manager == null)
            {
                manager = new CustomObjectManager();
                session[typeof(ICustomObjectManager).Name] = manager;
            }

            return manager;
        }

        public IPartsManager CreatePartsManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IPartsManager manager =
                session[typeof(IPartsManager).Name] as IPartsManager;

            if (manager == null)
            {
                manager = new PartsManager();
                session[typeof(IPartsManager).Name] = manager;
            }

            return manager;
        }

        /// <summary>
        /// The key is the interface name exactly as written, "ILinkManagerManager".
        /// </summary>
        public ILinkManagerManager CreateLinkManagerManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            ILinkManagerManager manager =
                session[typeof(ILinkManagerManager).Name] as ILinkManagerManager;

            if (manager == null)
            {
                manager = new LinkManagerManager();
                session[typeof(ILinkManagerManager).Name] = manager;
            }

            return manager;
        }

        public INetworkDeviceManager CreateNetworkDeviceManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            INetworkDeviceManager manager =
                session[typeof(INetworkDeviceManager).Name] as INetworkDeviceManager;

            if (manager == null)
            {
                manager = new NetworkDeviceManager();
                session[typeof(INetworkDeviceManager).Name] = manager;
            }

            return manager;
        }

        public IJobLogManager CreateJobLogManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IJobLogManager manager =
                session[typeof(IJobLogManager).Name] as IJobLogManager;

            if (manager == null)
            {
                manager = new JobLogManager();
                session[typeof(IJobLogManager).Name] = manager;
            }

            return manager;
        }

        public IIntegratedTopologyManager CreateIntegratedTopologyManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IIntegratedTopologyManager manager =
                session[typeof(IIntegratedTopologyManager).Name] as IIntegratedTopologyManager;

            if (manager == null)
            {
                manager = new IntegratedTopologyManager();
                session[typeof(IIntegratedTopologyManager).Name] = manager;
            }

            return manager;
        }

        /// <summary>
        /// Keyed by "IVMManager". The rules are the same as above: a null lookup creates and stores
        /// a VMManager.
        /// </summary>
        public IVMManager CreateVMManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IVMManager manager =
                session[typeof(IVMManager).Name] as IVMManager;

            if (manager == null)
            {
                manager = new VMManager();
                session[typeof(IVMManager).Name] = manager;
            }

            return manager;
        }

        /// <summary>
        /// Keyed by "IPolicyManager". Missing and mismatched entries are both replaced by a new
        /// PolicyManager.
        /// </summary>
        public IPolicyManager CreatePolicyManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IPolicyManager manager =
                session[typeof(IPolicyManager).Name] as IPolicyManager;

            if(manager == null)
            {
                manager = new PolicyManager();
                session[typeof(IPolicyManager).Name] = manager;
            }

            return manager;
        }

        public IStorageManager CreateStorageManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IStorageManager manager =
                session[typeof(IStorageManager).Name] as IStorageManager;

            if (manager == null)
            {
                manager = new StorageManager();
                session[typeof(IStorageManager).Name] = manager;
            }

            return manager;
        }

        public ITreeProviderManager CreateTreeProviderManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            ITreeProviderManager manager =
                session[typeof(ITreeProviderManager).Name] as ITreeProviderManager;

            if (manager == null)
            {
                manager = new TreeProviderManager();
                session[typeof(ITreeProviderManager).Name] = manager;
            }

            return manager;
        }

        public IEnvironmentSettingManager CreateEnvironmentSettingManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IEnvironmentSettingManager manager =
                session[typeof(IEnvironmentSettingManager).Name] as IEnvironmentSettingManager;

            if (manager == null)
            {
                manager = new EnvironmentSettingManager();
                session[typeof(IEnvironmentSettingManager).Name] = manager;
            }

            return manager;
        }

        /// <summary>
        /// Keyed by "IManagementServerManager". The instance is shared by every caller in the same
        /// session.
        /// </summary>
        public IManagementServerManager CreateManagementServerManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IManagementServerManager manager =
                session[typeof(IManagementServerManager).Name] as IManagementServerManager;

            if (manager == null)
            {
                manager = new ManagementServerManager();
                session[typeof(IManagementServerManager).Name] = manager;
            }

            return manager;
        }

        public IViewSummaryManager CreateViewSummaryManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IViewSummaryManager manager =
                session[typeof(IViewSummaryManager).Name] as IViewSummaryManager;

            if (manager == null)
            {
                manager = new ViewSummaryManager();
                session[typeof(IViewSummaryManager).Name] = manager;
            }

            return manager;
        }

        public ISmartGroupManager CreateSmartGroupManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            ISmartGroupManager manager =
                session[typeof(ISmartGroupManager).Name] as ISmartGroupManager;

            if (manager == null)
            {
                manager = new SmartGroupManager();
                session[typeof(ISmartGroupManager).Name] = manager;
            }

            return manager;
        }

        public IIPMIManager CreateIPMIManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IIPMIManager manager =
                session[typeof(IIPMIManager).Name] as IIPMIManager;

            if (manager == null)
            {
                manager = new IPMIManager();
                session[typeof(IIPMIManager).Name] = manager;
            }

            return manager;
        }

        public ITagCloudManager CreateTagCloudManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            ITagCloudManager manager =
                session[typeof(ITagCloudManager).Name] as ITagCloudManager;

            if (manager == null)
            {
                manager = new TagCloudManager();
                session[typeof(ITagCloudManager).Name] = manager;
            }

            return manager;
        }

        /// <summary>
        /// The cached SysmonPfmManager forwards each call to WcfClient and rethrows FaultException
        /// as TALTANORException. One instance per session therefore serves all of its
        /// performance-data and graph-setting calls.
        /// </summary>
        public ISysmonPfmManager CreateSysmonPfmManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            ISysmonPfmManager manager =
                session[typeof(ISysmonPfmManager).Name] as ISysmonPfmManager;

            if (manager == null)
            {
                manager = new SysmonPfmManager();
                session[typeof(ISysmonPfmManager).Name] = manager;
            }

            return manager;
        }

        public IProfileManager CreateProfileManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IProfileManager manager =
                session[typeof(IProfileManager).Name] as IProfileManager;

            if (manager == null)
            {
                manager = new ProfileManager();
                session[typeof(IProfileManager).Name] = manager;
            }

            return manager;
        }

        /// <summary>
        /// Keyed by "IRestrictionManager". Like every method here, it ends with the manager present
        /// in the session under its interface name.
        /// </summary>
        public IRestrictionManager CreateRestrictionManager()
        {
            HttpSessionState session = HttpContext.Current.Session;
            IRestrictionManager manager =
                session[typeof(IRestrictionManager).Name] as IRestrictionManager;

            if (manager == null)
            {
                manager = new RestrictionManager();
                session[typeof(IRestrictionManager).Name] = manager;
            }

            return manager;
        }
    }
}
