using System;
using System.Collections.Generic;
using System.Net;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// A logged-in session to a vCenter server or an ESX host (the vim25 web service at Url). It holds
    /// the VimService client and the ServiceContent, reads properties through the property
    /// collector and makes the provider's managed-object wrappers. Get shares one session a URL and
    /// user (counted, given back by Release); GetUnmanagedConnection opens a session of its own.
    /// </summary>
    public class Connection
    {
        private static readonly Dictionary<string, Connection> managed = new Dictionary<string, Connection>();
        private int refCount;
        private bool isManaged;

        public VimService VimService { get; private set; }
        public ServiceContent ServiceContent { get; private set; }
        public UserSession VmSession { get; private set; }
        public Uri Url { get; private set; }

        /// <summary>
        /// The SHA-1 thumbprint of the server's SSL certificate as vSphere writes it ("AA:BB:..."),
        /// read from the connection's service point; empty when no certificate was seen.
        /// </summary>
        public string Thumbprint
        {
            get
            {
                var cert = ServicePointManager.FindServicePoint(Url).Certificate;
                if (cert == null)
                {
                    return string.Empty;
                }
                string hex = cert.GetCertHashString();
                var pairs = new List<string>();
                for (int i = 0; i + 1 < hex.Length; i += 2)
                {
                    pairs.Add(hex.Substring(i, 2));
                }
                return string.Join(":", pairs);
            }
        }
        public string User { get; private set; }
        public string Pass { get; private set; }

        /// <summary>True once the session was logged out or the server no longer knows it.</summary>
        public bool IsExpired { get; private set; }

        private Connection(Uri url, string user, string pass, int timeout)
        {
            Url = url;
            User = user;
            Pass = pass;
            VimService = new VimService();
            VimService.Url = url.ToString();
            VimService.CookieContainer = new CookieContainer();
            if (timeout > 0) VimService.Timeout = timeout;
            ManagedObjectReference si = new ManagedObjectReference { type = "ServiceInstance", Value = "ServiceInstance" };
            ServiceContent = VimService.RetrieveServiceContent(si);
            try
            {
                VmSession = VimService.Login(ServiceContent.sessionManager, user, pass, null);
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw new VMwareInvalidLoginException(ex.Message);
            }
        }

        /// <summary>The shared session for url and user, opened when there is none or it expired.</summary>
        public static Connection Get(Uri url, string user, string pass, int timeout)
        {
            string key = url + "|" + user;
            lock (managed)
            {
                Connection conn;
                if (!managed.TryGetValue(key, out conn) || conn.IsExpired || conn.Pass != pass)
                {
                    conn = new Connection(url, user, pass, timeout);
                    conn.isManaged = true;
                    managed[key] = conn;
                }
                conn.refCount++;
                return conn;
            }
        }

        public static Connection GetUnmanagedConnection(Uri url, string user, string pass, int timeout)
        {
            return new Connection(url, user, pass, timeout);
        }

        public static Connection GetUnmanagedConnection(Uri url, string user, string pass)
        {
            return GetUnmanagedConnection(url, user, pass, 0);
        }

        /// <summary>Logs in and out once, so a wrong address or account throws.</summary>
        public static void CheckConnectivity(Uri url, string user, string pass)
        {
            GetUnmanagedConnection(url, user, pass).Disconnect();
        }

        /// <summary>Logs out every shared session.</summary>
        public static void DisconnectAll()
        {
            List<Connection> all;
            lock (managed)
            {
                all = new List<Connection>(managed.Values);
                managed.Clear();
            }
            foreach (Connection conn in all) conn.Logout();
        }

        /// <summary>Gives back a shared session; the last holder logs it out. An unmanaged one is logged out.</summary>
        public void Release()
        {
            if (isManaged)
            {
                lock (managed)
                {
                    if (--refCount > 0) return;
                    string key = Url + "|" + User;
                    Connection conn;
                    if (managed.TryGetValue(key, out conn) && conn == this) managed.Remove(key);
                }
            }
            Logout();
        }

        public void Disconnect()
        {
            if (isManaged)
            {
                lock (managed)
                {
                    string key = Url + "|" + User;
                    Connection conn;
                    if (managed.TryGetValue(key, out conn) && conn == this) managed.Remove(key);
                }
            }
            Logout();
        }

        private void Logout()
        {
            if (IsExpired) return;
            IsExpired = true;
            try
            {
                VimService.Logout(ServiceContent.sessionManager);
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("Logout failed : " + ex);
            }
        }

        /// <summary>Asks the server for its time; a session the server dropped is marked expired and the fault thrown.</summary>
        public void HealthCheck()
        {
            try
            {
                VimService.CurrentTime(new ManagedObjectReference { type = "ServiceInstance", Value = "ServiceInstance" });
            }
            catch (Exception)
            {
                IsExpired = true;
                throw;
            }
        }

        /// <summary>An ESX host answering for itself (apiType HostAgent).</summary>
        public bool IsHostAgentType { get { return ServiceContent.about.apiType == "HostAgent"; } }

        /// <summary>A vCenter server (apiType VirtualCenter).</summary>
        public bool IsVirtualCenterType { get { return ServiceContent.about.apiType == "VirtualCenter"; } }

        public LicenseManager LicenseManager { get { return new LicenseManager(this, ServiceContent.licenseManager); } }

        public bool ValidateManagerVersion25Under(AboutInfo about) { return VersionUnder(about.version, 2, 5); }
        public bool ValidateManagerVersion40Under(AboutInfo about) { return VersionUnder(about.version, 4, 0); }
        public bool ValidateManagerVersion50Under(AboutInfo about) { return VersionUnder(about.version, 5, 0); }
        public bool ValidateManagerVersion51Under(AboutInfo about) { return VersionUnder(about.version, 5, 1); }
        public bool ValidateManagerVersion55Under(AboutInfo about) { return VersionUnder(about.version, 5, 5); }
        public bool ValidateManagerVersion60Under(AboutInfo about) { return VersionUnder(about.version, 6, 0); }

        /// <summary>True when version (such as "5.5.0") is major.minor or lower.</summary>
        private static bool VersionUnder(string version, int major, int minor)
        {
            string[] parts = (version ?? "").Split('.');
            int vMajor, vMinor = 0;
            if (!int.TryParse(parts[0], out vMajor)) return false;
            if (parts.Length > 1) int.TryParse(parts[1], out vMinor);
            return vMajor < major || (vMajor == major && vMinor <= minor);
        }

        public ObjectContent[] RetrieveProperties(PropertyFilterSpec[] specSet)
        {
            return VimService.RetrieveProperties(ServiceContent.propertyCollector, specSet) ?? new ObjectContent[0];
        }

        public ObjectContent[] RetrieveProperties(PropertySpec propSet, ObjectSpec objectSet)
        {
            return RetrieveProperties(new PropertySpec[] { propSet }, new ObjectSpec[] { objectSet });
        }

        public ObjectContent[] RetrieveProperties(PropertySpec[] propSet, ObjectSpec[] objectSet)
        {
            return RetrieveProperties(new PropertyFilterSpec[] { new PropertyFilterSpec { propSet = propSet, objectSet = objectSet } });
        }

        /// <summary>The named properties of one object.</summary>
        public ObjectContent[] RetrieveProperties(ManagedObjectReference mor, string[] properties)
        {
            PropertySpec ps = new PropertySpec { type = mor.type, all = false, pathSet = properties };
            return RetrieveProperties(new PropertySpec[] { ps }, new ObjectSpec[] { new ObjectSpec { obj = mor } });
        }

        /// <summary>Every object of type in the inventory under the root folder, with the named properties.</summary>
        private ObjectContent[] RetrieveInventory(string type, string[] properties)
        {
            SelectionSpec visitFolders = new SelectionSpec { name = "visitFolders" };
            SelectionSpec[] next = new SelectionSpec[] { visitFolders };
            TraversalSpec[] steps = new TraversalSpec[]
            {
                new TraversalSpec { name = "visitFolders", type = "Folder", path = "childEntity", skip = false, skipSpecified = true, selectSet = null },
                new TraversalSpec { name = "dcToHf", type = "Datacenter", path = "hostFolder", skip = false, skipSpecified = true, selectSet = next },
                new TraversalSpec { name = "dcToVmf", type = "Datacenter", path = "vmFolder", skip = false, skipSpecified = true, selectSet = next },
                new TraversalSpec { name = "dcToDs", type = "Datacenter", path = "datastore", skip = false, skipSpecified = true },
                new TraversalSpec { name = "dcToNf", type = "Datacenter", path = "networkFolder", skip = false, skipSpecified = true, selectSet = next },
                new TraversalSpec { name = "crToH", type = "ComputeResource", path = "host", skip = false, skipSpecified = true },
                new TraversalSpec { name = "crToRp", type = "ComputeResource", path = "resourcePool", skip = false, skipSpecified = true, selectSet = new SelectionSpec[] { new SelectionSpec { name = "rpToRp" } } },
                new TraversalSpec { name = "rpToRp", type = "ResourcePool", path = "resourcePool", skip = false, skipSpecified = true, selectSet = new SelectionSpec[] { new SelectionSpec { name = "rpToRp" } } },
            };
            List<SelectionSpec> fromFolder = new List<SelectionSpec>();
            foreach (TraversalSpec step in steps) fromFolder.Add(new SelectionSpec { name = step.name });
            steps[0].selectSet = fromFolder.ToArray();

            PropertySpec ps = new PropertySpec { type = type, all = false, pathSet = properties };
            ObjectSpec os = new ObjectSpec { obj = ServiceContent.rootFolder, skip = false, skipSpecified = true, selectSet = steps };
            return RetrieveProperties(new PropertySpec[] { ps }, new ObjectSpec[] { os });
        }

        internal ObjectContent[] RetrieveClusterComputeResource(params string[] properties) { return RetrieveInventory("ClusterComputeResource", properties); }
        internal ObjectContent[] RetrieveComputeResource(params string[] properties) { return RetrieveInventory("ComputeResource", properties); }
        internal ObjectContent[] RetrieveDatacenter(params string[] properties) { return RetrieveInventory("Datacenter", properties); }
        internal ObjectContent[] RetrieveDatastore(params string[] properties) { return RetrieveInventory("Datastore", properties); }
        internal ObjectContent[] RetrieveDistributedVirtualPortgroup(params string[] properties) { return RetrieveInventory("DistributedVirtualPortgroup", properties); }
        internal ObjectContent[] RetrieveDistributedVirtualSwitch(params string[] properties) { return RetrieveInventory("DistributedVirtualSwitch", properties); }
        internal ObjectContent[] RetrieveHostSystem(params string[] properties) { return RetrieveInventory("HostSystem", properties); }
        internal ObjectContent[] RetrieveNetwork(params string[] properties) { return RetrieveInventory("Network", properties); }
        internal ObjectContent[] RetrieveVMwareDistributedVirtualSwitch(params string[] properties) { return RetrieveInventory("VmwareDistributedVirtualSwitch", properties); }
        internal ObjectContent[] RetrieveVirtualMachine(params string[] properties) { return RetrieveInventory("VirtualMachine", properties); }

        internal AlarmManager CreateAlarmManager(ManagedObjectReference mor) { return new AlarmManager(this, mor); }
        internal AlarmManager CreateAlarmManager(ObjectContent oc) { return new AlarmManager(this, oc); }
        internal AuthorizationManager CreateAuthorizationManager(ManagedObjectReference mor) { return new AuthorizationManager(this, mor); }
        internal AuthorizationManager CreateAuthorizationManager(ObjectContent oc) { return new AuthorizationManager(this, oc); }
        internal ClusterComputeResource CreateClusterComputeResource(ManagedObjectReference mor) { return new ClusterComputeResource(this, mor); }
        internal ClusterComputeResource CreateClusterComputeResource(ObjectContent oc) { return new ClusterComputeResource(this, oc); }
        internal ComputeResource CreateComputeResource(ManagedObjectReference mor) { return new ComputeResource(this, mor); }
        internal ComputeResource CreateComputeResource(ObjectContent oc) { return new ComputeResource(this, oc); }
        internal Datacenter CreateDatacenter(ManagedObjectReference mor) { return new Datacenter(this, mor); }
        internal Datacenter CreateDatacenter(ObjectContent oc) { return new Datacenter(this, oc); }
        internal Datastore CreateDatastore(ManagedObjectReference mor) { return new Datastore(this, mor); }
        internal Datastore CreateDatastore(ObjectContent oc) { return new Datastore(this, oc); }
        internal DistributedVirtualPortgroup CreateDistributedVirtualPortgroup(ManagedObjectReference mor) { return new DistributedVirtualPortgroup(this, mor); }
        internal DistributedVirtualPortgroup CreateDistributedVirtualPortgroup(ObjectContent oc) { return new DistributedVirtualPortgroup(this, oc); }
        internal DistributedVirtualSwitch CreateDistributedVirtualSwitch(ManagedObjectReference mor) { return new DistributedVirtualSwitch(this, mor); }
        internal DistributedVirtualSwitch CreateDistributedVirtualSwitch(ObjectContent oc) { return new DistributedVirtualSwitch(this, oc); }
        internal EnvironmentBrowser CreateEnvironmentBrowser(ManagedObjectReference mor) { return new EnvironmentBrowser(this, mor); }
        internal EnvironmentBrowser CreateEnvironmentBrowser(ObjectContent oc) { return new EnvironmentBrowser(this, oc); }
        internal FileManager CreateFileManager(ManagedObjectReference mor) { return new FileManager(this, mor); }
        internal FileManager CreateFileManager(ObjectContent oc) { return new FileManager(this, oc); }
        internal Folder CreateFolder(ManagedObjectReference mor) { return new Folder(this, mor); }
        internal Folder CreateFolder(ObjectContent oc) { return new Folder(this, oc); }
        internal GuestAuthManager CreateGuestAuthManager(ManagedObjectReference mor) { return new GuestAuthManager(this, mor); }
        internal GuestAuthManager CreateGuestAuthManager(ObjectContent oc) { return new GuestAuthManager(this, oc); }
        internal GuestFileManager CreateGuestFileManager(ManagedObjectReference mor) { return new GuestFileManager(this, mor); }
        internal GuestFileManager CreateGuestFileManager(ObjectContent oc) { return new GuestFileManager(this, oc); }
        internal GuestOperationsManager CreateGuestOperationsManager(ManagedObjectReference mor) { return new GuestOperationsManager(this, mor); }
        internal GuestOperationsManager CreateGuestOperationsManager(ObjectContent oc) { return new GuestOperationsManager(this, oc); }
        internal GuestProcessManager CreateGuestProcessManager(ManagedObjectReference mor) { return new GuestProcessManager(this, mor); }
        internal GuestProcessManager CreateGuestProcessManager(ObjectContent oc) { return new GuestProcessManager(this, oc); }
        internal HostAutoStartManager CreateHostAutoStartManager(ManagedObjectReference mor) { return new HostAutoStartManager(this, mor); }
        internal HostAutoStartManager CreateHostAutoStartManager(ObjectContent oc) { return new HostAutoStartManager(this, oc); }
        internal HostDatastoreBrowser CreateHostDatastoreBrowser(ManagedObjectReference mor) { return new HostDatastoreBrowser(this, mor); }
        internal HostDatastoreBrowser CreateHostDatastoreBrowser(ObjectContent oc) { return new HostDatastoreBrowser(this, oc); }
        internal HostDatastoreSystem CreateHostDatastoreSystem(ManagedObjectReference mor) { return new HostDatastoreSystem(this, mor); }
        internal HostDatastoreSystem CreateHostDatastoreSystem(ObjectContent oc) { return new HostDatastoreSystem(this, oc); }
        internal HostNetworkSystem CreateHostNetworkSystem(ManagedObjectReference mor) { return new HostNetworkSystem(this, mor); }
        internal HostNetworkSystem CreateHostNetworkSystem(ObjectContent oc) { return new HostNetworkSystem(this, oc); }
        internal HostStorageSystem CreateHostStorageSystem(ManagedObjectReference mor) { return new HostStorageSystem(this, mor); }
        internal HostStorageSystem CreateHostStorageSystem(ObjectContent oc) { return new HostStorageSystem(this, oc); }
        internal HostSystem CreateHostSystem(ManagedObjectReference mor) { return new HostSystem(this, mor); }
        internal HostSystem CreateHostSystem(ObjectContent oc) { return new HostSystem(this, oc); }
        internal HostVMotionSystem CreateHostVMotionSystem(ManagedObjectReference mor) { return new HostVMotionSystem(this, mor); }
        internal HostVMotionSystem CreateHostVMotionSystem(ObjectContent oc) { return new HostVMotionSystem(this, oc); }
        internal HostVsanSystem CreateHostVsanSystem(ManagedObjectReference mor) { return new HostVsanSystem(this, mor); }
        internal HostVsanSystem CreateHostVsanSystem(ObjectContent oc) { return new HostVsanSystem(this, oc); }
        internal HttpNfcLease CreateHttpNfcLease(ManagedObjectReference mor) { return new HttpNfcLease(this, mor); }
        internal HttpNfcLease CreateHttpNfcLease(ObjectContent oc) { return new HttpNfcLease(this, oc); }
        internal LicenseAssignmentManager CreateLicenseAssignmentManager(ManagedObjectReference mor) { return new LicenseAssignmentManager(this, mor); }
        internal LicenseAssignmentManager CreateLicenseAssignmentManager(ObjectContent oc) { return new LicenseAssignmentManager(this, oc); }
        internal LicenseManager CreateLicenseManager(ManagedObjectReference mor) { return new LicenseManager(this, mor); }
        internal LicenseManager CreateLicenseManager(ObjectContent oc) { return new LicenseManager(this, oc); }
        internal Network CreateNetwork(ManagedObjectReference mor) { return new Network(this, mor); }
        internal Network CreateNetwork(ObjectContent oc) { return new Network(this, oc); }
        internal OvfManager CreateOvfManager(ManagedObjectReference mor) { return new OvfManager(this, mor); }
        internal OvfManager CreateOvfManager(ObjectContent oc) { return new OvfManager(this, oc); }
        internal PerformanceManager CreatePerformanceManager(ManagedObjectReference mor) { return new PerformanceManager(this, mor); }
        internal PerformanceManager CreatePerformanceManager(ObjectContent oc) { return new PerformanceManager(this, oc); }
        internal ResourcePool CreateResourcePool(ManagedObjectReference mor) { return new ResourcePool(this, mor); }
        internal ResourcePool CreateResourcePool(ObjectContent oc) { return new ResourcePool(this, oc); }
        internal ServiceInstance CreateServiceInstance(ManagedObjectReference mor) { return new ServiceInstance(this, mor); }
        internal ServiceInstance CreateServiceInstance(ObjectContent oc) { return new ServiceInstance(this, oc); }
        internal SessionManager CreateSessionManager(ManagedObjectReference mor) { return new SessionManager(this, mor); }
        internal SessionManager CreateSessionManager(ObjectContent oc) { return new SessionManager(this, oc); }
        internal StorageResourceManager CreateStorageResourceManager(ManagedObjectReference mor) { return new StorageResourceManager(this, mor); }
        internal StorageResourceManager CreateStorageResourceManager(ObjectContent oc) { return new StorageResourceManager(this, oc); }
        internal Task CreateTask(ManagedObjectReference mor) { return new Task(this, mor); }
        internal Task CreateTask(ObjectContent oc) { return new Task(this, oc); }
        internal VirtualDiskManager CreateVirtualDiskManager(ManagedObjectReference mor) { return new VirtualDiskManager(this, mor); }
        internal VirtualDiskManager CreateVirtualDiskManager(ObjectContent oc) { return new VirtualDiskManager(this, oc); }
        internal VirtualMachine CreateVirtualMachine(ManagedObjectReference mor) { return new VirtualMachine(this, mor); }
        internal VirtualMachine CreateVirtualMachine(ObjectContent oc) { return new VirtualMachine(this, oc); }
        internal VirtualMachineSnapshot CreateVirtualMachineSnapshot(ManagedObjectReference mor) { return new VirtualMachineSnapshot(this, mor); }
        internal VirtualMachineSnapshot CreateVirtualMachineSnapshot(ObjectContent oc) { return new VirtualMachineSnapshot(this, oc); }
        internal VmwareDistributedVirtualSwitch CreateVmwareDistributedVirtualSwitch(ManagedObjectReference mor) { return new VmwareDistributedVirtualSwitch(this, mor); }
        internal VmwareDistributedVirtualSwitch CreateVmwareDistributedVirtualSwitch(ObjectContent oc) { return new VmwareDistributedVirtualSwitch(this, oc); }
        internal Alarm CreateAlarm(ManagedObjectReference mor) { return new Alarm(this, mor); }
        internal Alarm CreateAlarm(ObjectContent oc) { return new Alarm(this, oc); }
    }
}
