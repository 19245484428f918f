/*
 * Collects host and hypervisor facts through a LibvirtWrapper connection and keeps them in fields
 * for later reads. Update takes a RequiredNodeInfo flag set and runs only the refresh steps whose
 * flags are set. Each step queries the connection and overwrites its own group of fields, so data
 * that was not requested keeps its previous value. Most properties only return stored fields, but
 * LibVersion fetches on first read and CpuSockets scales by node count. Usage figures depend on
 * UpdateStats: GetCpuUsage compares the two latest cumulative CPU samples, while GetMemoryUsage
 * reads only the latest memory sample.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
    /// <summary>
    /// LibvirtライブラリのNode(物理ホスト)・Hypervisorの基本情報をカプセル化したクラスです。<br/>
    /// このインスタンスは接続に成功した状態でのみ生成されます。<br/>
    /// </summary>
    internal class LibvirtNode : LibvirtWrapperBase
    {
        #region フィールド
        /// <summary>Libvirtハンドル。</summary>
        private LibvirtWrapper connection;
        /// <summary>バージョン。</summary>
        private string version;
        /// <summary>ライブラリバージョン。</summary>
        private string libVersion;
        /// <summary>NodeInfo。</summary>
        private VirNodeInfo nodeinfo;
        /// <summary>hostname。</summary>
        private string name;
        /// <summary>プロダクト名。</summary>
        private string productName;
        /// <summary>CPUモデル。</summary>
        private string cpuModel;
        /// <summary>CPU周波数。</summary>
        private uint cpuFrequency;
        /// <summary>論理CPU数。</summary>
        private uint cpuNum;
        /// <summary>CPUノード数。</summary>
        private uint cpuNodes;
        /// <summary>CPUソケット数。</summary>
        private uint cpuSockets;
        /// <summary>物理CPUコア数。</summary>
        private uint cpuCores;
        /// <summary>物理CPUスレッド数。</summary>
        private uint cpuThreads;
        /// <summary>CPUシグネチャ。</summary>
        private string[] cpuSignatures;
        /// <summary>CPUバージョン。</summary>
        private string[] cpuVersions;
        /// <summary>CPU周波数。</summary>
        private float[] cpuRatedFrequency;
        /// <summary>メモリサイズ(MB)。</summary>
        private uint memory;
        /// <summary>アクティブプール毎のプール情報リスト。</summary>
        private List<LibvirtStoragePool> poolList;
        /// <summary>非アクティブプール毎のプール情報リスト。</summary>
        private List<LibvirtStoragePool> inactivePoolList;
        /// <summary>ボリューム情報リスト。</summary>
        private Dictionary<string, LibvirtStorageVolume> volumeList;
        /// <summary>ノードデバイスリスト。</summary>
        private List<LibvirtNodeDevice> nodeDeviceList;
        /// <summary>ネットワークリスト。</summary>
        private List<LibvirtNetwork> networkList;
        /// <summary>非アクティブネットワークリスト。</summary>
        private List<LibvirtNetwork> inactiveNetworkList;
        /// <summary>インターフェースリスト。</summary>
        private List<LibvirtInterface> interfaceList;
        /// <summary>非アクティブインターフェースリスト。</summary>
        private List<LibvirtInterface> inactiveInterfaceList;
        /// <summary> 統計情報が取得された時刻。(毎回更新) </summary>
        private DateTime statsUpdated;
        /// <summary> ひとつ前の統計情報が取得された時刻。(毎回更新) </summary>
        private DateTime statsUpdatedPrevious;
        /// <summary> 提供者から見たCPU統計資料(累積値)。(毎回更新) </summary>
        private VirNodeCPUStats[] cpuStats;
        /// <summary> 提供者から見たひとつ前のCPU統計資料(累積値)。</summary>
        private VirNodeCPUStats[] cpuStatsPrevious;
        /// <summary> 提供者から見たメモリ統計資料。(毎回更新) </summary>
        private VirNodeMemoryStats[] memoryStats;
        #endregion

        #region プロパティ
        /// <summary>
        /// ホストのUUIDを提示します。
        /// </summary>
        internal Guid Uuid
        {
            get { return uuid; }
        }

        /// <summary>
        /// Hypervisorのバージョンを提示します。
        /// </summary>
        internal string Version
        {
            get { return version; }
        }

        /// <summary>
        /// Libvirtのライブラリバージョンを提示します。
        /// </summary>
        internal string LibVersion
        {
            get
            {
                // Fetched lazily on first read when Update has not already filled it through
                // UpdateLibVersion; later reads return the cached string.
                if (libVersion == null)
                {
                    libVersion = connection.GetLibVersion();
                    Debug.Log("Libvirt version:{0}", libVersion);
                }
                return libVersion;
            }
        }

        /// <summary>
        /// NodeInfoを提示します。
        /// </summary>
        internal VirNodeInfo NodeInfo
        {
            get { return nodeinfo; }
        }

        /// <summary>
        /// hostnameを提示します。
        /// </summary>
        internal string Name
        {
            get { return name; }
        }

        /// <summary>
        /// 製品名を提示します。
        /// </summary>
        internal string ProductName
        {
            get { return productName; }
        }

        /// <summary>
        /// CPUモデルを提示します。
        /// </summary>
        internal string CpuModel
        {
            get { return cpuModel; }
        }

        /// <summary>
        /// CPU周波数を提示します。
        /// </summary>
        internal uint CpuFrequency
        {
            get { return cpuFrequency; }
        }

        /// <summary>
        /// 論理CPU数を提示します。
        /// </summary>
        internal uint CpuNum
        {
            get { return cpuNum; }
        }

        /// <summary>
        /// 物理CPUソケット(パッケージ)数を提示します。
        /// </summary>
        internal uint CpuSockets
        {
            get
            {
                // When the connection reports sockets for the whole system, the stored value is
                // already the total. Otherwise it is a per-node count and is multiplied by the
                // node count, e.g. 1 socket × 2 nodes = 2. With no connection the multiplied form
                // is used.
                if (connection != null && connection.IsCpuSocketsPerSystem())
                {
                    return cpuSockets;
                }
                return cpuSockets * cpuNodes;
            }
        }

        /// <summary>
        /// 物理CPUコア数を提示します。
        /// </summary>
        internal uint CpuCores
        {
            get { return cpuCores; }
        }

        /// <summary>
        /// 論理CPU数を提示します。
        /// </summary>
        internal uint CpuThreads
        {
            get { return cpuThreads; }
        }

        /// <summary>
        /// CPUシグネチャのリストを提示します。
        /// </summary>
        internal string[] CpuSignatures
        {
            get { return cpuSignatures; }
        }

        /// <summary>
        /// CPUバージョンのリストを提示します。
        /// </summary>
        internal string[] CpuVersions
        {
            get { return cpuVersions; }
        }

        /// <summary>
        /// CPU定格周波数のリストを提示します。
        /// </summary>
        internal float[] CpuRatedFrequency
        {
            get { return cpuRatedFrequency; }
        }

        /// <summary>
        /// メモリサイズを提示します。(単位：MB)
        /// </summary>
        internal uint Memory
        {
            get { return memory; }
        }

        /// <summary>
        /// LibvirtStoragePool情報リストを提示します。
        /// </summary>
        internal List<LibvirtStoragePool> PoolList
        {
            get { return poolList; }
        }

        /// <summary>
        /// 非アクティブLibvirtStoragePool情報リストを提示します。
        /// </summary>
        internal List<LibvirtStoragePool> InactivePoolList
        {
            get { return inactivePoolList; }
        }

        /// <summary>
        /// LibvirtStorageVolume情報リストを提示します。
        /// </summary>
        internal Dictionary<string, LibvirtStorageVolume> VolumeList
        {
            get { return volumeList; }
        }

        /// <summary>
        /// LibvirtNodeDevice情報リストを提示します。
        /// </summary>
        internal List<LibvirtNodeDevice> NodeDeviceList
        {
            get { return nodeDeviceList; }
        }

        /// <summary>
        /// LibvirtNetwork情報リストを提示します。
        /// </summary>
        internal List<LibvirtNetwork> NetworkList
        {
            get { return networkList; }
        }

        /// <summary>
        /// 非アクティブLibvirtNetwork情報リストを提示します。
        /// </summary>
        internal List<LibvirtNetwork> InactiveNetworkList
        {
            get { return inactiveNetworkList; }
        }

        /// <summary>
        /// LibvirtInterface情報リストを提示します。
        /// </summary>
        internal List<LibvirtInterface> InterfaceList
        {
            get { return interfaceList; }
        }

        /// <summary>
        /// 非アクティブLibvirtInterface情報リストを提示します。
        /// </summary>
        internal List<LibvirtInterface> InactiveInterfaceList
        {
            get { return inactiveInterfaceList; }
        }
        #endregion

        #region グローバル変数
        /// <summary>
        /// Stays Guid.Empty until UpdateCapabilities finds a uuid element in the capabilities XML.
        /// </summary>
        private Guid uuid = Guid.Empty;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// connection情報で初期化を行います。
        /// </summary>
        /// <param name="connection">Libvirtハンドル</param>
        internal LibvirtNode(LibvirtWrapper connection)
        {
            // The connection is kept for every later query, and the constructor fetches nothing
            // itself; all fields stay at their defaults until Update or an individual UpdateDisk
            // call runs.
            this.connection = connection;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 物理ホストの情報を取得します。
        /// </summary>
        internal void Update(RequiredNodeInfo r)
        {
            TraceAll.Log("Required Info Level:{0}", r);

            // Base is tested for any shared bit, while NodeInfo and Stats below require all of
            // their bits. DiskAll and NetworkAll only gate the sub-methods, which then check the
            // finer flags themselves.
            if ((r & RequiredNodeInfo.Base) != 0)
            {
                // Capabilities run first so the host UUID is set alongside the version, library
                // version, hostname and sysinfo data.
                UpdateCapabilities();
                UpdateVersion();
                UpdateLibVersion();

                UpdateHostname();
                UpdateSysinfo();
            }

            // Other fields derived from NodeInfo, such as memory and CPU counts, are only
            // refreshed here.
            if ((r & RequiredNodeInfo.NodeInfo) == RequiredNodeInfo.NodeInfo)
            {
                UpdateNodeInfo();
            }

            // UpdateDisk(r) looks again at Disk and DiskInactive separately, so either one alone
            // is enough to pass this gate.
            if ((r & RequiredNodeInfo.DiskAll) != 0)
            {
                UpdateDisk(r);
            }

            if ((r & RequiredNodeInfo.NetworkAll) != 0)
            {
                UpdateNetwork(r);
            }

            // Each Stats refresh shifts the previous CPU sample back one step, so usage is
            // measured between the last two Update calls that included Stats.
            if ((r & RequiredNodeInfo.Stats) == RequiredNodeInfo.Stats)
            {
                UpdateStats();
            }
        }

        /// <summary>
        /// NodeInfoを更新する。
        /// </summary>
        private void UpdateNodeInfo()
        {
            // When the connection returns null, every CPU and memory field keeps its earlier
            // value.
            nodeinfo = connection.GetNodeInfo();
            if (nodeinfo == null)
            {
                return;
            }
            Trace.Log("NodeInfo updated:{0}", this.nodeinfo.ToString());

            cpuModel = nodeinfo.model;
            cpuFrequency = nodeinfo.mhz;
            cpuNum = nodeinfo.cpus;
            // Nodes and sockets must be stored before the CpuSockets property is read on the next
            // lines, because that property combines the two.
            cpuNodes = nodeinfo.nodes;
            cpuSockets = nodeinfo.sockets;
            // Totals are built upward from sockets. Example: 2 sockets, 8 cores per socket and 2
            // threads per core give cpuCores = 16 and cpuThreads = 32.
            cpuCores = CpuSockets * nodeinfo.cores;
            cpuThreads = cpuCores * nodeinfo.threads;
            memory = nodeinfo.memory;
        }

        /// <summary>
        /// Capabilityを更新する。
        /// </summary>
        private void UpdateCapabilities()
        {
            // An empty string marks a failed query; the UUID is then left unchanged.
            string strcap = connection.GetCapabilities();
            if (strcap.Equals(string.Empty))
            {
                Warning.Log("Failed to get Capability.");
                return;
            }

            try
            {
                XElement xelement = XElement.Parse(strcap);

                // Each uuid element found anywhere in the document overwrites the field, so the
                // last one in document order is the one kept.
                foreach (XElement u in xelement.Descendants("uuid"))
                {
                    uuid = new Guid(u.Value);
                    Trace.Log("UUID:{0}", uuid);
                }
            }
            catch (XmlException e)
            {
                Warning.Log("Parsing capability string failed. {0}", e);
            }
        }

        /// <summary>
        /// Sysinfoを更新する。
        /// </summary>
        private void UpdateSysinfo()
        {
            // Hosts without sysinfo support keep productName and the CPU arrays as they were,
            // which may be null.
            if (!connection.IsSysinfoSupported())
            {
                return;
            }

            string syscap = connection.GetSysinfo();
            if (syscap.Equals(string.Empty))
            {
                Warning.Log("Failed to get Sysinfo.");
                return;
            }

            try
            {
                XElement xelement = XElement.Parse(syscap);

                XElement xsys = xelement.Element("system");
                if (xsys != null)
                {
                    // The product name is the first entry under the system element whose name
                    // attribute equals the product key; entries without a name attribute are
                    // skipped.
                    IEnumerable<XElement> descendants = xsys.Descendants(XML_SYSINFO_ENTRY)
                        .Where(x => (x.Attribute("name") != null)
                            && ((string)(x.Attribute("name"))) == XML_SYSINFO_PRODUCT);

                    if (descendants.Count() >= 1)
                    {
                        productName = descendants.ElementAt(0).Value;
                        TraceAll.Log("Product Name:{0}", productName);
                    }
                }

                // The three CPU arrays are recreated with one slot per processor element, so index
                // i in each array refers to the same processor. Slots whose entries are missing
                // stay null or 0.
                IEnumerable<XElement> query = xelement.Descendants(XML_SYSINFO_PROCESSOR);
                cpuSignatures = new string[query.Count()];
                cpuVersions = new string[query.Count()];
                cpuRatedFrequency = new float[query.Count()];

                for (int i = 0; i < query.Count(); i++)
                {
                    foreach (XElement o in query.ElementAt(i).Descendants(XML_SYSINFO_ENTRY))
                    {
                        if (o.Attribute("name") != null)
                        {
                            // An entry can fill only one slot: the signature entry sets
                            // cpuSignatures, and the version entry sets both cpuVersions and the
                            // rated frequency parsed from that same text.
                            if ((string)(o.Attribute("name")) == XML_SYSINFO_SIGNATURE)
                            {
                                cpuSignatures[i] = o.Value;
                            }
                            else if ((string)(o.Attribute("name")) == XML_SYSINFO_VERSION)
                            {
                                cpuVersions[i] = o.Value;
                                cpuRatedFrequency[i] = ParseCpuFrequency(o.Value);
                            }
                        }
                    }
                }
            }
            catch (XmlException e)
            {
                Warning.Log("Parsing sysinfo string failed. {0}", e);
            }
        }

        /// <summary>
        /// CPU周波数を取得する。<br />
        /// 取得出来なかった場合、0fが戻り値となる。
        /// </summary>
        /// <param name="version">バージョン</param>
        /// <returns>CPU周波数(GHz)</returns>
        private float ParseCpuFrequency(string version)
        {
            // Null or empty text yields 0, the same value the summary gives for any text from
            // which no frequency can be read.
            if (string.IsNullOrEmpty(version))
            {
                return 0;
            }

            // The regex takes a decimal number directly before "GHz", with optional spaces and in
            // any letter case. For example "... @ 2.10GHz" yields 2.10 and "3 GHz" yields 3; the
            // first match wins.
            Regex regex = new Regex(@"(?<spec>\d+(\.\d+)?)\s*GHz", RegexOptions.IgnoreCase);
            Match m = regex.Match(version);
            if (m.Success)
            {
                string detail = m.Groups["spec"].Value;
                float frequency;
                if (float.TryParse(detail, out frequency))
                {
                    // A parsed value of 0 or below is treated the same as no match.
                    if (frequency > 0)
                    {
                        return frequency;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// バージョンを更新する。
        /// </summary>
        private void UpdateVersion()
        {
            version = connection.GetVersion();
            if (version != null)
            {
                Debug.Log("Hypervisor Version:{0}", version);
            }
        }

        /// <summary>
        /// ライブラリのバージョンを更新する。
        /// </summary>
        private void UpdateLibVersion()
        {
            // The string is also parsed into a Version object and stored on the connection. A
            // string that Version cannot parse is logged as an error rather than thrown, and the
            // connection's value is left unchanged.
            libVersion = connection.GetLibVersion();

            if (version != null)
            {
                Debug.Log("Libvirt Version:{0}", libVersion);

                try
                {
                    connection.LibVersion = new Version(libVersion);
                }
                catch (Exception)
                {
                    Error.Log("Failed to set libvirt version. {0}", libVersion);
                }
            }
        }

        /// <summary>
        /// Hostnameを更新する。
        /// </summary>
        private void UpdateHostname()
        {
            name = connection.GetHostname();
        }

        /// <summary>
        /// ストレージプールとボリュームの情報を更新します。
        /// </summary>
        /// <param name="r">RequiredNodeInfo</param>
        internal void UpdateDisk(RequiredNodeInfo r)
        {
            if ((r & RequiredNodeInfo.Disk) == RequiredNodeInfo.Disk)
            {
                try
                {
                    // Both the pool list and a new empty volume dictionary replace the previous
                    // ones, so pools or volumes that no longer exist are dropped.
                    poolList = connection.GetStoragePoolList();
                    volumeList = new Dictionary<string, LibvirtStorageVolume>();

                    foreach (LibvirtStoragePool pool in poolList)
                    {
                        Trace.Log("Pool[{0}] added.", pool.Name);

                        // A null name list means the pool has no volumes or its listing failed;
                        // such a pool adds no entries but stays in poolList.
                        List<string> volumeNameList = pool.GetVolumeNameList();
                        if (volumeNameList == null)
                        {
                            continue;
                        }
                        foreach (string volumeName in volumeNameList)
                        {
                            // VolumeInfoの登録
                            LibvirtStorageVolume volume = pool.GetVolumeByName(volumeName);
                            if (volume != null)
                            {
                                try
                                {
                                    // Volumes are keyed by path across all pools. A second volume
                                    // with an existing path makes Add throw, which is rethrown as
                                    // LibvirtOperationException naming the pool's path and ends
                                    // the scan.
                                    volumeList.Add(volume.Path, volume);
                                    Trace.Log("Volume[{0}] added.", volumeName);
                                }
                                catch (ArgumentException)
                                {
                                    throw new LibvirtOperationException(string.Format(
                                        Resources.MSG_DUPLICATE_VOLUME_PATH, pool.Path));
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Free runs on every pool once the scan ends, even after an exception. From
                    // then on the listed pools serve only through their already parsed fields.
                    poolList.ForEach(x => x.Free());
                }
            }

            if ((r & RequiredNodeInfo.DiskInactive) == RequiredNodeInfo.DiskInactive)
            {
                try
                {
                    // Inactive pools are only listed, with no volume lookup, and are freed right
                    // after logging just like the active ones.
                    inactivePoolList = connection.GetInactiveStoragePoolList();
                    foreach (LibvirtStoragePool pool in inactivePoolList)
                    {
                        Trace.Log("Pool[{0}] added.", pool.Name);
                    }
                }
                finally
                {
                    inactivePoolList.ForEach(x => x.Free());
                }
            }
        }

        /// <summary>
        /// Storageプールを指定して、Volumeの更新を行います。
        /// </summary>
        /// <param name="poolName">ストレージプール名</param>
        internal void UpdateDisk(string poolName)
        {
            LibvirtStoragePool pool = null;
            try
            {
                // This relies on volumeList already having been filled by UpdateDisk(r) with the
                // Disk flag, because the stale entries are removed from that dictionary.
                pool = connection.ToPool(poolName);
                if (pool == null)
                {
                    // An unknown pool name is reported as an exception rather than a silent no-op;
                    // the finally block skips Free when pool is null.
                    throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_FOUND_POOL, poolName));
                }
                TraceAll.Log("Updating Pool[{0}].", pool.Name);

                List<string> volumeNameList = pool.GetVolumeNameList();
                // Only entries whose PoolName matches this pool are removed and reloaded, so
                // volumes of other pools remain. When the name list is null, the old entries for
                // this pool are left as they were.
                if (volumeNameList != null)
                {
                    // 古いデータはPoolに所属しているものを削除
                    volumeList
                        .Where(x => x.Value.PoolName.Equals(pool.Name))
                        .ToList()
                        .ForEach(y => volumeList.Remove(y.Key));

                    foreach (string volumeName in volumeNameList)
                    {
                        // VolumeInfoの登録
                        LibvirtStorageVolume volume = pool.GetVolumeByName(volumeName);
                        if (volume != null)
                        {
                            try
                            {
                                // The duplicate-path check is the same as in the full scan: a path
                                // already held by any pool, including another one, aborts with
                                // LibvirtOperationException.
                                volumeList.Add(volume.Path, volume);
                                TraceAll.Log("Volume[{0}] added.", volumeName);
                            }
                            catch (ArgumentException)
                            {
                                throw new LibvirtOperationException(string.Format(
                                    Resources.MSG_DUPLICATE_VOLUME_PATH, pool.Path));
                            }
                        }
                    }
                }
            }
            finally
            {
                // This pool handle is freed here whether the update succeeds or throws.
                if (pool != null)
                {
                    pool.Free();
                }
            }
        }

        /// <summary>
        /// ネットワーク関連の情報を更新します。
        /// </summary>
        /// <param name="r">RequiredNodeInfo</param>
        private void UpdateNetwork(RequiredNodeInfo r)
        {
            Verbose.LogOption("Start Updating Network Information");

            // Node devices, networks and interfaces are replaced together; a list not covered by
            // the given flags keeps its earlier contents.
            if ((r & RequiredNodeInfo.Network) == RequiredNodeInfo.Network)
            {
                nodeDeviceList = connection.GetNodeDevices();
                networkList = connection.GetNetworks();
                interfaceList = connection.GetInterfaces();
            }

            if ((r & RequiredNodeInfo.NetworkInactive) == RequiredNodeInfo.NetworkInactive)
            {
                inactiveNetworkList = connection.GetInactiveNetworks();
                inactiveInterfaceList = connection.GetInactiveInterfaces();
            }

            Verbose.LogOption("End Updating Network Information");
        }

        /// <summary>
        /// 資源使用量(統計情報)を取得
        /// </summary>
        private void UpdateStats()
        {
            // Without node stats support, cpuStats and memoryStats are not touched, so the usage
            // methods return NaN until some sample exists.
            if (!connection.IsNodeStatsSupported())
            {
                return;
            }

            // The current CPU sample and its time are moved to the previous slots before the new
            // fetch, giving GetCpuUsage a pair of cumulative samples to subtract.
            cpuStatsPrevious = cpuStats;
            statsUpdatedPrevious = statsUpdated;

            cpuStats = connection.GetCpuStats();
            statsUpdated = DateTime.Now;

            // Memory is stored without a previous copy because GetMemoryUsage uses the current
            // figures directly instead of a difference.
            memoryStats = connection.GetMemoryStats();
        }

        /// <summary>
        /// CPU使用率に関して、前回取得した統計情報(の累積値)と、今回取得した統計情報(の累積値)の差分から得る。<br />
        /// 取得できない場合 "NAN" を返す。
        /// </summary>
        /// <returns>CPU使用率</returns>
        internal float GetCpuUsage()
        {
            // NaN means no CPU sample has been taken yet.
            if (cpuStats == null)
            {
                return float.NaN;
            }

            ulong kernelTime = 0;
            ulong userTime = 0;
            ulong idleTime = 0;
            ulong iowaitTime = 0;

            foreach (VirNodeCPUStats stat in cpuStats)
            {
                // Entries without a field name cannot be matched to a category and are ignored.
                if (stat.field == null)
                {
                    continue;
                }

                // Each of the four categories becomes the time spent since the previous sample, or
                // the raw cumulative value when no previous sample exists.
                switch (stat.field)
                {
                    case VIR_NODE_CPU_STATS_KERNEL:
                        kernelTime = GetCpuTimeDiff(stat, cpuStatsPrevious);
                        break;

                    case VIR_NODE_CPU_STATS_USER:
                        userTime = GetCpuTimeDiff(stat, cpuStatsPrevious);
                        break;

                    case VIR_NODE_CPU_STATS_IDLE:
                        idleTime = GetCpuTimeDiff(stat, cpuStatsPrevious);
                        break;

                    case VIR_NODE_CPU_STATS_IOWAIT:
                        iowaitTime = GetCpuTimeDiff(stat, cpuStatsPrevious);
                        break;

                    default:
                        continue; // 上記以外は無視
                }
            }

            ulong totalSpanNanoSec = kernelTime + userTime + idleTime + iowaitTime;
            // A zero total, such as two identical samples or no matching fields, returns NaN
            // instead of dividing by zero.
            if (totalSpanNanoSec == 0)
            {
                return float.NaN;
            }
            // Usage is busy time (kernel plus user) over all four categories. Example: kernel 200,
            // user 300, idle 1400 and iowait 100 ns give 500 / 2000 × 100 = 25%.
            float usage = (kernelTime + userTime) / (float)totalSpanNanoSec * 100f;
            // The logged span is the wall time between samples. With no earlier sample it is
            // estimated from the CPU nanoseconds divided by 100, since one TimeSpan tick is 100
            // ns.
            Debug.Log("CPU Usage:{0:F1}% over the timespan:{1}.",
                usage,
                statsUpdatedPrevious == default(DateTime)
                    ? new TimeSpan((long)totalSpanNanoSec / 100)
                    : statsUpdated - statsUpdatedPrevious);
            return usage;
        }

        /// <summary>
        /// CPU統計資料の差分の導出
        /// </summary>
        /// <param name="current">新しい統計資料</param>
        /// <param name="previous">古い統計資料</param>
        /// <returns>指定項目の差分、前回の値が無ければ今回の値が返される</returns>
        private ulong GetCpuTimeDiff(VirNodeCPUStats current, VirNodeCPUStats[] previous)
        {
            // On the first sample there is nothing to subtract, so the cumulative counter itself
            // is returned.
            if (previous == null)
            {
                return current.value;
            }

            // The previous sample is matched by field name; an entry with a null field marks that
            // no earlier value exists for this category.
            VirNodeCPUStats stat = previous.FirstOrDefault(x => x.field.Equals(current.field));
            if (stat.field == null)
            {
                return current.value; // 前回取得分存在なし
            }

            // This is the counter's growth between the two samples, e.g. 5,000,300 − 5,000,000 =
            // 300.
            return current.value - stat.value;
        }

        /// <summary>
        /// メモリ使用率の導出。使用率と使用量を得る。<br />
        /// 取得できない場合 "NAN" を返す。
        /// </summary>
        /// <param name="usageKB">使用容量 [単位：KiB]</param>
        /// <returns>メモリ使用率</returns>
        internal float GetMemoryUsage(out ulong usageKB)
        {
            // usageKB stays 0 on every NaN return.
            usageKB = 0;
            if (memoryStats == null)
            {
                return float.NaN;
            }

            ulong total = 0;
            ulong free = 0;
            ulong buffers = 0;
            ulong cached = 0;

            // Only the four listed fields are read; if a field appears more than once, its last
            // value wins.
            foreach (VirNodeMemoryStats stat in memoryStats)
            {
                if (stat.field == null)
                {
                    continue;
                }

                switch (stat.field)
                {
                    case VIR_NODE_MEMORY_STATS_TOTAL:
                        total = stat.value;
                        break;

                    case VIR_NODE_MEMORY_STATS_FREE:
                        free = stat.value;
                        break;

                    case VIR_NODE_MEMORY_STATS_BUFFERS:
                        buffers = stat.value;
                        break;

                    case VIR_NODE_MEMORY_STATS_CACHED:
                        cached = stat.value;
                        break;

                    default:
                        continue; // 上記以外は無視
                }
            }

            // Without a total there is nothing to divide by, so NaN is returned and usageKB stays
            // 0.
            if (total == 0)
            {
                return float.NaN;
            }
            // Buffers and cache count as available. Example: total 16,000,000 KiB, free 4,000,000,
            // buffers 1,000,000 and cached 3,000,000 give usageKB 8,000,000 and 50%.
            usageKB = total - (free + buffers + cached);
            Debug.Log("total:{0} free:{1} buffers:{2} cached:{3}",
                total, free, buffers, cached); // [単位：KiB]
            return (float)usageKB / total * 100f;
        }
        #endregion
    }
}
