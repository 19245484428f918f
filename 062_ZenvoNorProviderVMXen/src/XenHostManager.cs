/*
 * Builds the VM server manager tree for one Xen host: the host model with its metrics and one
 * virtual switch per network the factory lists. When a VM list is given, it also adds the
 * templates and VMs that belong to that host. Running VMs are assigned by the host they reside on.
 * Halted VMs and templates are placed by affinity, then by whether their non-shared disks live on
 * this host, then by configuration database records, and otherwise on the host for which
 * factory.Host.IsMaster is true. Session and cache entry points obtain a XenApiFactory and forward
 * to the shared overload; only the cache path releases it.
 */
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.Xen {

    /// <summary>
    /// XenHostMangerプロバイダクラス。
    /// </summary>
    public class XenHostManager : VMServerManagerStructure {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="model">ファイルから初期化する構成項目。</param>
        private XenHostManager(Model.Manager model)
            : base(model) {
        }

        /// <summary>
        /// XenAPIからコンバートします。
        /// </summary>
        /// <param name="session">セッション。</param>
        /// <param name="host">ホスト。</param>
        /// <param name="vms">VM一覧。</param>
        /// <returns>XenHostMangerインスタンス。</returns>
        internal static XenHostManager Convert(XenAPI.Session session, XenAPI.Host host, List<XenAPI.VM> vms) {

            Logger.TraceAll.Log("start");

            XenApiFactory factory = XenApiFactory.GetInstance(session);

            return Convert(factory, host, vms);
        }

        /// <summary>
        /// XenAPIからコンバートします。
        /// </summary>
        /// <param name="cache">キャッシュ</param>
        /// <param name="host">ホスト。</param>
        /// <param name="vms">VM一覧。</param>
        /// <returns>XenHostMangerインスタンス。</returns>
        internal static XenHostManager Convert(ApiCache cache, XenAPI.Host host, List<XenAPI.VM> vms) {

            Logger.TraceAll.Log("start");

            try {

                XenApiFactory factory = XenApiFactory.GetInstance(cache);

                return Convert(factory, host, vms);

            } finally {
                // Runs on both return and exception, so each cache-based call pairs GetInstance
                // with Releace.
                XenApiFactory.Releace(cache);
            }
        }

        /// <summary>
        /// XenAPIからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="host">ホスト。</param>
        /// <returns>XenHostMangerインスタンス。</returns>
        internal static XenHostManager Convert(XenApiFactory factory, XenAPI.Host host) {

            // A null VM list makes the main overload return right after adding virtual switches,
            // leaving the template and VM collections empty.
            return Convert(factory, host, null);
        }

        /// <summary>
        /// ホストからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="host">ホスト。</param>
        /// <param name="vms">VM一覧。</param>
        /// <returns>XenHostMangerインスタンス。</returns>
        internal static XenHostManager Convert(XenApiFactory factory, XenAPI.Host host, List<XenAPI.VM> vms) {
            XenAPI.Host_metrics hostMetrics = factory.HostMetrics.GetApi(host);

            XenHostManager convertResult = new XenHostManager(Converter.ToManager(host, hostMetrics));

            //  Add VirtualSwitch.
            {
                List<XenAPI.Network> apiList = factory.Network.GetApiList();

                foreach (XenAPI.Network api in apiList) {
                    convertResult.VirtualSwitchCollection.Add(XenVirtualSwitch.Convert(factory, api));
                }
            }

            // Switches are added before this check, so the host-only result still carries every
            // network.
            if (vms == null) {
                Logger.Debug.Log("Url [" + convertResult.Model.Url + "]\n");
                Logger.Debug.Log("HostName [" + convertResult.Model.HostName + "]\n");
                Logger.Debug.Log("IpAddress [" + convertResult.Model.IpAddress + "]\n");
                Logger.Debug.Log("Version [" + convertResult.Model.Version + "]\n");
                Logger.Debug.Log("ConnectionStatus [" + convertResult.Model.ConnectionStatus + "]\n");

                return convertResult;
            }

            // Add Template.
            {
                foreach (XenAPI.VM api in factory.VM.GetApiListOnlyTemplate()) {
                    // A template is kept unless it is marked default_template "true" and also
                    // marked either xensource_internal "true" or grant_api_access "internal". For
                    // example, default_template true with xensource_internal true is dropped,
                    // while default_template true with neither internal flag is kept.
                    if (api != null &&
                        (!(api.other_config.ContainsKey("default_template") &&
                        api.other_config["default_template"] == "true")
                        ||
                        (!(api.other_config.ContainsKey("xensource_internal") &&
                        api.other_config["xensource_internal"] == "true") &&
                        !(api.other_config.ContainsKey("grant_api_access") &&
                        api.other_config["grant_api_access"] == "internal")))) {

                        // For kept templates, affinity to this host decides first. Otherwise
                        // non-shared disks decide, and a template with no such disks is listed
                        // only for the master host.
                        if (api.affinity == factory.Host.GetReference(host)) {
                            convertResult.TemplateCollection.Add(XenTemplate.Convert(factory, api));
                        } else {

                            List<XenAPI.SR> srs = GetDisk(factory, api);

                            if (srs.Count > 0) {
                                // When local disks exist, the template is listed only if at least
                                // one of those SRs is among this host's own non-shared disk SRs.
                                if (HasLocalDiskWithHost(factory, host, srs)) {
                                    convertResult.TemplateCollection.Add(XenTemplate.Convert(factory, api));
                                }

                            } else {
                                if (factory.Host.IsMaster(host)) {
                                    convertResult.TemplateCollection.Add(XenTemplate.Convert(factory, api));
                                }
                            }
                        }
                    }       
                }
            }

            // Add VM.
            {
                List<XenAPI.VM> localVMs = new List<XenAPI.VM>();
                List<XenAPI.VM> controlDomains = new List<XenAPI.VM>();

                XenAPI.XenRef<XenAPI.Host> hostRef = factory.Host.GetReference(host);

                // vms is non-null here and control-domain VMs are skipped. A VM with no resident
                // host goes to controlDomains for placement below, and one resident on this host
                // (compared by opaque reference) goes to localVMs. VMs running on another host are
                // dropped.
                foreach (XenAPI.VM api in vms) {
                    if (!api.is_control_domain) {
                        if (!XenApiUtility.IsNotEmptyReference(api.resident_on)) {
                            controlDomains.Add(api);
                        } else if (api.resident_on.ServerOpaqueRef == hostRef.ServerOpaqueRef) {
                            localVMs.Add(api);
                        }
                    }
                }
                {
                    foreach (XenAPI.VM api in localVMs) {
                        if (api != null) {
                            convertResult.VMCollection.Add(XenVMMachine.Convert(factory, api));
                        }
                    }
                }

                {
                    // These are configuration database records of machines per host, keyed by
                    // upper-case UUID. The current host's set is fetched once and reused when the
                    // loop over all hosts reaches the same uuid.
                    Dictionary<string, ZenvoNor.Model.Machine> thisHostMachines = GetMachines(host);

                    Dictionary<string, ZenvoNor.Model.Machine> machines = new Dictionary<string, ZenvoNor.Model.Machine>();

                    foreach (XenAPI.Host oneHost in factory.Host.GetApiList()) {
                        // The merge keeps the first record for a UUID, so when two hosts list the
                        // same machine, the one from the earlier host in GetApiList wins.
                        machines = AddDictionary(machines, (host.uuid == oneHost.uuid ? thisHostMachines : GetMachines(oneHost)));
                    }

                    foreach (XenAPI.VM api in controlDomains) {
                        if (api != null) {
                            if (!api.is_control_domain) {
                                if (!XenApiUtility.IsNotEmptyReference(api.resident_on)) {
                                    // A non-resident VM with an affinity is listed only under that
                                    // host; its disks and records are not consulted.
                                    if (XenApiUtility.IsNotEmptyReference(api.affinity)) {
                                        if (api.affinity.ServerOpaqueRef == factory.Host.GetReference(host.uuid).ServerOpaqueRef) {
                                            convertResult.VMCollection.Add(XenVMMachine.Convert(factory, api));
                                        }
                                    } else {

                                        List<XenAPI.SR> srs = GetDisk(factory, api);

                                        if (srs.Count > 0) {
                                            if (HasLocalDiskWithHost(factory, host, srs)) {
                                                convertResult.VMCollection.Add(XenVMMachine.Convert(factory, api));
                                            }
                                        } else {

                                            // Without affinity or local disks, earlier records
                                            // decide. If any host's set has the UUID, the VM is
                                            // listed only when this host's set has it, and a VM
                                            // unknown to every host goes to the master host.
                                            // Example: a halted VM recorded under host B is
                                            // skipped when converting host A and listed for host
                                            // B.
                                            if (machines.ContainsKey(api.uuid.ToUpper())) {
                                                if (thisHostMachines.ContainsKey(api.uuid.ToUpper())) {
                                                    convertResult.VMCollection.Add(XenVMMachine.Convert(factory, api));
                                                }
                                            } else {
                                                if (factory.Host.IsMaster(host)) {
                                                    convertResult.VMCollection.Add(XenVMMachine.Convert(factory, api));
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }

                    }
                    Logger.Debug.Log("Url [" + convertResult.Model.Url + "]\n");
                    Logger.Debug.Log("HostName [" + convertResult.Model.HostName + "]\n");
                    Logger.Debug.Log("IpAddress [" + convertResult.Model.IpAddress + "]\n");
                    Logger.Debug.Log("Version [" + convertResult.Model.Version + "]\n");
                    Logger.Debug.Log("ConnectionStatus [" + convertResult.Model.ConnectionStatus + "]\n");

                    return convertResult;
                }
            }
        }

        /// <summary>
        /// Copies each pair of addDictionary into addedDictionary and returns that same instance. A
        /// key already present makes Add throw, which the empty catch absorbs, so existing entries
        /// are never overwritten.
        /// </summary>
        private static Dictionary<string, ZenvoNor.Model.Machine> AddDictionary(Dictionary<string, ZenvoNor.Model.Machine> addedDictionary, Dictionary<string, ZenvoNor.Model.Machine> addDictionary) {

            foreach (KeyValuePair<string, ZenvoNor.Model.Machine> pair in addDictionary) {
                try {
                    addedDictionary.Add(pair.Key, pair.Value);
                }
                catch {
                }
            }

            return addedDictionary;

        }

        /// <summary>
        /// Returns the non-shared SRs among those that factory.SR.GetApiListOnlyDisk gives for the
        /// VM. An empty result means no local storage ties the VM to a host.
        /// </summary>
        private static List<XenAPI.SR> GetDisk(XenApiFactory factory, XenAPI.VM vm) {

            List<XenAPI.SR> localSrs = new List<XenAPI.SR>();

            foreach (XenAPI.SR sr in factory.SR.GetApiListOnlyDisk(vm)) {
                if (sr.shared == false) {
                    localSrs.Add(sr);
                }
            }

            return localSrs;
        }

        /// <summary>
        /// Returns true as soon as any non-shared SR in srs has a uuid among the host's non-shared
        /// disk SRs, and false for an empty list.
        /// </summary>
        private static bool HasLocalDiskWithHost(XenApiFactory factory, XenAPI.Host host, List<XenAPI.SR> srs) {

            List<string> hostDisks = GetLocalStorageis(host, factory);

           foreach (XenAPI.SR sr in srs) {

                if (sr.shared == false) {
                    if (hostDisks.Contains(sr.uuid)) {
                        return true;
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// Collects the uuids of the host's non-shared disk SRs, skipping nulls, for the uuid
        /// matching in HasLocalDiskWithHost.
        /// </summary>
        private static List<string> GetLocalStorageis(XenAPI.Host host, XenApiFactory factory) {
            List<string> disks = new List<string>();

            foreach (XenAPI.SR apiSr in factory.SR.GetApiListOnlyDisk(host)) {
                if ((apiSr != null) && (apiSr.shared == false)) {
                    disks.Add(apiSr.uuid);
                }
            }

            return disks;
        }

        /// <summary>
        /// Reads the configuration database inside a transaction that the using block disposes. The
        /// manager is found by host.hostname and ResourceType.VmServer, and if there is none an
        /// empty dictionary is returned. Keys are machine UUIDs upper-cased, matching the ToUpper
        /// lookups in Convert.
        /// </summary>
        private static Dictionary<string, ZenvoNor.Model.Machine> GetMachines(XenAPI.Host host) {
            
            Dictionary<string, ZenvoNor.Model.Machine> machines = new Dictionary<string, ZenvoNor.Model.Machine>();

            using (ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                ConfigurationManagement.Dao.Manager managerDao = tran.GetDao<ConfigurationManagement.Dao.Manager>();
                ConfigurationManagement.Dao.Machine machineDao = tran.GetDao<ConfigurationManagement.Dao.Machine>();

                ZenvoNor.Model.Manager manager = managerDao.Find(host.hostname, ResourceType.VmServer);

                if (manager != null) {

                    foreach (ZenvoNor.Model.Machine machine in machineDao.Enumerate(manager)) {
                        machines.Add(machine.Uuid.ToString().ToUpper(), machine);
                    }

                }

            }

            return machines;
        }
    }
}
