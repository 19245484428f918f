/*
 * Builds the parts group for a Xen host or a VM, adding CPU, memory, NIC and HBA parts in that
 * order to PartsCollection. The host path adds one CPU part per host CPU, memory from host
 * metrics, physical NICs with eth0 first, and one HBA per disk SR. The VM path adds one CPU part
 * covering all virtual CPUs, memory, virtual NICs with device "0" first, and one HBA covering
 * every disk VBD. Session and cache entry points obtain a factory and forward; only the cache path
 * releases it.
 */
using System.Collections.Generic;
namespace ZenvoNor.Provider.VM.Xen {

    /// <summary>
    /// XenPartsGroupプロバイダクラス。
    /// </summary>
    public class XenPartsGroup : PartsGroupStructure {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="model">ファイルから初期化する構成項目。</param>
        private XenPartsGroup(Model.PartsGroup model)
            : base(model) {
        }

        /// <summary>
        /// XenAPIからコンバートします。
        /// </summary>
        /// <param name="session">セッション。</param>
        /// <param name="host">ホスト。</param>
        /// <returns>XenPartsGroupインスタンス。</returns>
        internal static XenPartsGroup Convert(XenAPI.Session session, XenAPI.Host host) {

            Logger.TraceAll.Log("Host start");

            XenApiFactory factory = XenApiFactory.GetInstance(session);

            return XenPartsGroup.Convert(factory, host);
        }

        /// <summary>
        /// XenAPIからコンバートします。
        /// </summary>
        /// <param name="cache">キャッシュ</param>
        /// <param name="host">ホスト。</param>
        /// <returns>XenPartsGroupインスタンス。</returns>
        internal static XenPartsGroup Convert(ApiCache cache, XenAPI.Host host) {

            Logger.TraceAll.Log("Host start");

            try {
                XenApiFactory factory = XenApiFactory.GetInstance(cache);
                return XenPartsGroup.Convert(factory, host);

            } finally {
                // Runs on both return and exception, pairing the GetInstance call above with
                // Releace.
                XenApiFactory.Releace(cache);
            }
        }

        /// <summary>
        /// XenAPIからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="host">ホスト。</param>
        /// <returns>XenPartsGroupインスタンス。</returns>
        internal static XenPartsGroup Convert(XenApiFactory factory, XenAPI.Host host) {

            XenPartsGroup convertResult = new XenPartsGroup(Converter.ToPartsGroup(host));

            int cpuIndex = 0;

            {
                // cpuIndex serves both as each CPU's zero-based index and, after the loop, as the
                // count of non-null CPUs. With 8 CPUs, the parts get indices 0 to 7 and cpuIndex
                // ends at 8.
                foreach (XenAPI.Host_cpu api in factory.HostCpu.GetApiList(host)) {
                    if (api != null) {
                        convertResult.PartsCollection.Add(XenCpu.Convert(factory, api, cpuIndex++));
                    }
                }

                // Threads and logical CPUs both equal that count, while sockets and cores are set
                // to 0 rather than derived.
                convertResult.Model.CpuThreads = cpuIndex;
                convertResult.Model.CpuSockets = 0;
                convertResult.Model.LogicalCpus = cpuIndex;
                convertResult.Model.CpuCores = 0;


                Logger.TraceAll.Log(string.Format("CPU Threads[{0}] Sockets[{1}] LogicalCpus[{2}] Cores[{3}]",
                    convertResult.Model.CpuThreads,
                    convertResult.Model.CpuSockets,
                    convertResult.Model.LogicalCpus,
                    convertResult.Model.CpuCores));
            }

            {
                XenAPI.Host_metrics metrics = factory.HostMetrics.GetApi(host);

                // Memory is added only when metrics are available; the VM path adds memory without
                // such a check.
                if (metrics != null) {
                    convertResult.PartsCollection.Add(XenMemory.Convert(factory, metrics));
                }

                {
                    System.Collections.Generic.SortedDictionary<string, XenAPI.PIF> pifDictionary = new System.Collections.Generic.SortedDictionary<string, XenAPI.PIF>();
                    foreach (XenAPI.PIF api in factory.PIF.GetApiList(host)) {
                        if (api != null) {
                            // PIFs with a VLAN tag other than -1 or 0 are left out, so only
                            // untagged interfaces become NICs. For a repeated device name, the
                            // first PIF seen is kept.
                            if (api.VLAN != -1L && api.VLAN != 0L) {
                                string msg = string.Format("VLAN is skipped. pif.device=[{0}]", api.device);
                                Logger.TraceAll.Log(msg);
                                continue;
                            }
                            if (pifDictionary.ContainsKey(api.device)) {
                                string msg = string.Format("Device has already existed and it skipped.  pif.device=[{0}]", api.device);
                                Logger.TraceAll.Log(msg);
                                continue;
                            }
                            pifDictionary.Add(api.device, api);
                        }
                    }

                    {
                        // NIC numbering starts at 1, unlike the zero-based CPU index.
                        int nicIndex = 1;

                        {
                            bool isEthernet0 = false;
                            {
                                List<XenAPI.PIF> laterAddPifList = new List<XenAPI.PIF>();
                                // The dictionary yields device names in sorted order, and names
                                // sorted before eth0 are deferred and appended after the rest, so
                                // eth0 gets index 1. Example: bond0, eth0, eth1 become eth0=1,
                                // eth1=2, bond0=3. Without eth0, every PIF is deferred and
                                // numbered in sorted order from 1.
                                foreach (System.Collections.Generic.KeyValuePair<string, XenAPI.PIF> pair in pifDictionary) {
                                    if (!isEthernet0) {
                                        if (pair.Key == "eth0") {
                                            isEthernet0 = true;
                                        } else {
                                            laterAddPifList.Add(pair.Value);
                                            continue;
                                        }
                                    }
                                    convertResult.PartsCollection.Add(XenNic.Convert(factory, pair.Value, nicIndex++));
                                }
                                foreach (XenAPI.PIF api in laterAddPifList) {
                                    convertResult.PartsCollection.Add(XenNic.Convert(factory, api, nicIndex++));
                                }
                            }
                        }

                    }
                }
            }

            // One HBA is added per non-null disk SR of the host, each built from that SR alone.
            foreach (XenAPI.SR api in factory.SR.GetApiListOnlyDisk(host))
            {
                if (api != null)
                {
                    convertResult.PartsCollection.Add(XenHba.Convert(factory, api));
                }
            }

            return convertResult;
        }

        /// <summary>
        /// XenAPIからコンバートします。
        /// </summary>
        /// <param name="session">セッション。</param>
        /// <param name="vm">VM。</param>
        /// <returns>XenPartsGroupインスタンス。</returns>
        internal static XenPartsGroup Convert(XenAPI.Session session, XenAPI.VM vm) {

            Logger.TraceAll.Log("VM start");

            XenApiFactory factory = XenApiFactory.GetInstance(session);

            return XenPartsGroup.Convert(factory, vm);
        }

        /// <summary>
        /// XenAPIからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="vm">VM。</param>
        /// <returns>XenPartsGroupインスタンス。</returns>
        internal static XenPartsGroup Convert(XenApiFactory factory, XenAPI.VM vm) {

            XenPartsGroup convertResult = new XenPartsGroup(Converter.ToPartsGroup(vm));

            // A single CPU part represents all virtual CPUs, and only when VCPUs_max is non-zero.
            // The counts below still come from VCPUs_max, cast to int.
            if (vm.VCPUs_max != 0L) {
                convertResult.PartsCollection.Add(XenCpu.Convert(factory, vm));
            }

            convertResult.Model.CpuThreads = (int)vm.VCPUs_max;
            convertResult.Model.CpuSockets = 0;
            convertResult.Model.LogicalCpus = (int)vm.VCPUs_max;
            convertResult.Model.CpuCores = 0;


            Logger.TraceAll.Log(string.Format("CPU Threads[{0}] Sockets[{1}] LogicalCpus[{2}] Cores[{3}]",
                        convertResult.Model.CpuThreads,
                        convertResult.Model.CpuSockets,
                        convertResult.Model.LogicalCpus,
                        convertResult.Model.CpuCores));

            {
                convertResult.PartsCollection.Add(XenMemory.Convert(factory, vm));
            }

            {
                // A repeated device name makes SortedDictionary.Add throw, because this path does
                // no duplicate screening as the host path does.
                System.Collections.Generic.SortedDictionary<string, XenAPI.VIF> vifDictionary = new System.Collections.Generic.SortedDictionary<string, XenAPI.VIF>();
                foreach (XenAPI.VIF api in factory.VIF.GetApiList(vm)) {
                    if (api != null) {
                        vifDictionary.Add(api.device, api);
                    }
                }

                {
                    int nicIndex = 1;

                    {
                        bool isEthernet0 = false;
                        {
                            List<XenAPI.VIF> laterAddVifList = new List<XenAPI.VIF>();
                            // Uses the same ordering as the host path, with "0" as the first
                            // device. Keys sort as strings, so devices 0, 1, 2, 10 are numbered
                            // 0=1, 1=2, 10=3, 2=4. Devices sorted before "0" would be appended
                            // last.
                            foreach (System.Collections.Generic.KeyValuePair<string, XenAPI.VIF> pair in vifDictionary) {
                                if (!isEthernet0) {
                                    if (pair.Key == "0") {
                                        isEthernet0 = true;
                                    } else {
                                        laterAddVifList.Add(pair.Value);
                                        continue;
                                    }
                                }
                                convertResult.PartsCollection.Add(XenNic.Convert(factory, pair.Value, nicIndex++));
                            }
                            foreach (XenAPI.VIF api in laterAddVifList) {
                                convertResult.PartsCollection.Add(XenNic.Convert(factory, api, nicIndex++));
                            }
                        }
                    }

                }
            }
            {
                // All disk VBDs go into one HBA, and XenDiskController turns each VBD with a
                // resolvable VDI into a volume.
                List<XenAPI.VBD> vbdList = factory.VBD.GetApiListOnlyDisk(vm);
                convertResult.PartsCollection.Add(XenHba.Convert(factory, vbdList));
            }

                return convertResult;
        }

    }
}
