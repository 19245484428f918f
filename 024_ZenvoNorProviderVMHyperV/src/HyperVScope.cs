/*
 * Connects to a Hyper-V host through several WMI namespaces, caches host facts such as OS, CPU,
 * memory, volumes, HBAs, virtual switches, MAC range and migration limits, and loads per-VM data.
 * The constructor connects the scopes and reads OS information. The heavier load runs in
 * Initialize, normally on the thread returned by GetInitializeThread. update() later refreshes the
 * host facts without rebuilding the VM table. SetSettingData groups WMI setting objects by VM
 * identifier and gives each VM's group to SettingResourcesByVM on a HyperVThread worker. Workers
 * report invalid UUIDs through the shared NullUUID flag and nullvmlist, which the caller checks
 * once all workers have finished.
 */
using System;
using System.Collections.Generic;
using System.Management;
using ZenvoNor.Model;
using System.Collections;
using System.Threading;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// WMIを取り扱うスコープ
    /// </summary>
    partial class HyperVScope : HyperVWMIBase, IHyperVMachine
    {
        /// <summary>
        /// Hyper-V の最大ライブマイグレーション可能数のデフォルト値。
        /// </summary>
        private const int maxParallelDefault = 1;

        /// <summary>
        /// V1 virtualization namespace scope. It is connected in the constructor on every host, but
        /// the Scope property only returns it up to Windows 2012.
        /// </summary>
        private ManagementScope scopeV1 = null;
        /// <summary>
        /// Created empty in Initialize, so it is null until the first successful Initialize has
        /// run.
        /// </summary>
        private Dictionary<Guid, Guid> vmtable;
        /// <summary>
        /// Also created in Initialize; nothing in this class reads it.
        /// </summary>
        private Queue<Guid> newVmQueue;
        private ManagementScope win32scope = null;
        private ManagementScope wmiscope = null;
        private ManagementScope scopeLBFO = null;
        private ManagementScope scopeV2 = null;
        private HyperVCluster cluster = null;
        private string hostname;
        private Guid uuid = Guid.Empty;
        private string productname;
        private string osname;
        private string osversion;
        private bool isDynamicMemoryEnabled;
        private string systemDrive;
        private DateTime lastBootUpTime = DateTime.MinValue;
        private DateTime localDateTime = DateTime.MinValue;
        private PhysicalNicInfo[] physicalniclist;
        private ulong macAddressRangeMax;
        private ulong macAddressRangeMin;
        private VolumeInfo createSettingVolumeInfo;
        private string CPUname;
        private int CPUnumberofphysicalprocessors;
        private int CPUnumberofcores;
        private int CPUnumberoflogicalprocessors;
        private uint maxclockspeed;
        private uint currentclockspeed;
        private string cpuversion;
        private ulong MEMsize;
        private string defaultVHDPath;
        private string defaultExternalDataRoot;
        private List<VolumeInfo> volumeList;
        private List<HBAInfo> hbaList;
        private List<VolumeInfo> rawDeviceMappingVolumeList;
        private ManagementObject ImageManagementService;
        private VirtualSwitchData[] virtualswitch;
        private Manager manager = null;
        private ZenvoNor.PowerStatus powerstatus;
        private ZenvoNor.OperatingSystemStatus osstatus;
        private HyperVSuperWatcher superwatcher;
        /// <summary>
        /// Set only at the end of a successful Initialize. GetInitializeThread and Initialize both
        /// test it to skip repeat work.
        /// </summary>
        private bool isInitialized = false;
        /// <summary>
        /// Holds the last exception Initialize swallowed; a later successful Initialize clears it.
        /// </summary>
        private Exception initException;
        /// <summary>
        /// Element names of VMs whose UUID was rejected. Several worker threads append to it, so
        /// every access locks on the list itself.
        /// </summary>
        private List<string> nullvmlist = new List<string>();
        /// <summary>
        /// Only these two WMI properties are listed, presumably for VLAN queries elsewhere in the
        /// class.
        /// </summary>
        private string[] VLANProperties = 
        { 
            "InstanceID",
            "AccessVLAN" 
        };
        private WindowsOSVersion currentOSVersion;

        /// <summary>
        /// 現在のマイグレーションの上限並列数。
        /// </summary>
        private int storageMigrationMaxParalle;

        /// <summary>
        /// 現在のマイグレーションの上限並列数。
        /// </summary>
        private int virtualSystemMigrationMaxParalle;

        /// <summary>
        /// ライブマイグレーションのセマフォ
        /// </summary>
        private SemaphoreSlim liveMigrationSemaphore;

        /// <summary>
        /// ストレージマイグレーションのセマフォ
        /// </summary>
        private SemaphoreSlim storageMigrationSemaphore;

        /// <summary>
        /// セマフォ待機時に使用する Timeout（秒）
        /// </summary>
        private int semaphoreTimeout;

        /// <summary>
        /// ActualSetting in ProcessorSettingData.
        /// </summary>
        private ProcessorMemorySettingDataInfo processorData;

        /// <summary>
        /// ActualSetting in MemorySettingData.
        /// </summary>
        private ProcessorMemorySettingDataInfo memoryData;

        /// <summary>
        /// Indicate retrieved empty of uuid.
        /// </summary>
        private bool NullUUID;


        /// <summary>
        /// The namespace for VM classes depends on the host OS. Up to Windows 2012 it is the lazily
        /// initialized V1 scope; newer hosts use ScopeV2. Because the enum is compared with &lt;=,
        /// Windows 2012 itself still uses V1 here, although the constructor also connects V2 on
        /// that version.
        /// </summary>
        internal ManagementScope Scope
        {
            // CurrentOSVersion must already be set when this getter runs. Otherwise the comparison
            // works on the enum's default value.
            get
            {
                if (CurrentOSVersion <= WindowsOSVersion.Windows2012)
                {
                    if (scopeV1 == null)
                    {
                        this.InitializeScope();
                    }
                    return scopeV1;
                }
                else
                {
                    return this.ScopeV2;
                }
            }
        }
        internal Dictionary<Guid, Guid> VmTable { get { return vmtable; } }
        /// <summary>
        /// The lazy getters from here down share one pattern: a null field calls InitializeScope,
        /// then the field is returned as it stands.
        /// </summary>
        internal ManagementScope Win32Scope
        {
            get
            {
                if (win32scope == null)
                {
                    this.InitializeScope();
                }
                return win32scope;
            }
        }
        internal ManagementScope WMIScope
        {
            get
            {
                if (wmiscope == null)
                {
                    this.InitializeScope();
                }
                return wmiscope;
            }
        }
        internal ManagementScope ScopeLBFO
        {
            get
            {
                if (scopeLBFO == null)
                {
                    this.InitializeScope();
                }
                return scopeLBFO;
            }
        }
        /// <summary>
        /// On hosts older than Windows 2012 the constructor sets scopeV2 back to null. Reading this
        /// property on such a host therefore runs InitializeScope again.
        /// </summary>
        internal ManagementScope ScopeV2
        {
            get
            {
                if (scopeV2 == null)
                {
                    this.InitializeScope();
                }
                return scopeV2;
            }
        }
        internal HyperVCluster Cluster
        {
            get { return cluster; }
            // Logging only: it uses the cached hostname once known, otherwise the manager's host
            // name, because hostname stays null until UpdateHostname runs in Initialize. A null
            // value is stored without logging.
            set 
            {
                if (value != null)
                {
                    if (hostname != null)
                    {
                        TraceAll.Log("Cluster Set: {0} -> {1}", hostname, value.ClusterName);
                    }
                    else
                    {
                        // During construction hostname is still null, so the manager must already
                        // be assigned, or this line dereferences a null manager.
                        TraceAll.Log("Cluster Set(init): {0} -> {1}", manager.HostName, value.ClusterName);
                    }
                }
                cluster = value; 
            }
        }
        internal string Hostname { get { return hostname; } }
        internal Guid Uuid { get { return uuid; } }
        internal string ProductName { get { return productname; } }
        public string OSName { get { return osname; } }
        public string OSVersion { get { return osversion; } }
        internal bool IsDynamicMemoryEnabled { get { return isDynamicMemoryEnabled; } }
        internal string SystemDrive { get { return systemDrive; } }
        public DateTime LastBootUpTime { get { return lastBootUpTime; } }
        internal PhysicalNicInfo[] PhysicalNicList { get { return physicalniclist; } }
        internal ulong MacAddressRangeMax { get { return macAddressRangeMax; } }
        internal ulong MacAddressRangeMin { get { return macAddressRangeMin; } }
        internal VolumeInfo CreateSettingVolumeInfo { get { return createSettingVolumeInfo; } }
        internal string CPUName { get { return CPUname; } }
        internal int CPUNumberOfPhysicalProcessors { get { return CPUnumberofphysicalprocessors; } }
        internal int CPUNumberOfCores { get { return CPUnumberofcores; } }
        internal int CPUNumberOfLogicalProcessors
        {
            get
            {
                return CPUnumberoflogicalprocessors;
            }
        }
        internal uint MaxClockSpeed { get { return maxclockspeed; } }
        internal uint CurrentClockSpeed { get { return currentclockspeed; } }
        internal string CPUVersion { get { return cpuversion; } }
        /// <summary>
        /// MEMsize is divided by 1024 twice before Converter.Parse; for example 17179869184 becomes
        /// 16384.
        /// </summary>
        public int MemorySize
        {
            get
            {
                return Converter.Parse(MEMsize / 1024 / 1024);
            }
        }
        internal string DefaultVirtualHardDiskPath { get { return defaultVHDPath; } }
        internal string DefaultExternalDataRoot { get { return defaultExternalDataRoot; } }
        internal List<VolumeInfo> VolumeList { get { return volumeList; } }
        internal List<HBAInfo> HBAList { get { return hbaList; } }
        internal List<VolumeInfo> RawDeviceMappingVolumeList { get { return rawDeviceMappingVolumeList; } }
        internal VirtualSwitchData[] VirtualSwitchData { get { return virtualswitch; } }
        internal Manager Manager
        {
            get { return manager; }
            set
            {
                manager = value;
            }
        }

        internal ZenvoNor.PowerStatus PowerStatus { get { return powerstatus; } }

        internal ZenvoNor.OperatingSystemStatus OperatingSystemStatus { get { return osstatus; } }

        internal HyperVSuperWatcher SuperWatcher
        {
            set { superwatcher = value; }
            get { return superwatcher; }
        }

        /// <summary>
        /// 初期化スレッドの状態を示します。
        /// true: 初期化済み、false: 初期化未了
        /// </summary>
        internal bool IsInitialized { get { return isInitialized; } }

        internal Exception InitException { get { return initException; } }

        /// <summary>
        /// These flags rely on the WindowsOSVersion enum being ordered by release, so &gt;= means
        /// "this release or later".
        /// </summary>
        internal bool IsLaterWS2012 { get { return CurrentOSVersion >= WindowsOSVersion.Windows2012; } }
        internal bool IsLaterWS2012R2 { get { return CurrentOSVersion >= WindowsOSVersion.Windows2012R2; } }
        internal bool IsLaterWS2016 { get { return CurrentOSVersion >= WindowsOSVersion.Windows2016; } }

        internal WindowsOSVersion CurrentOSVersion { get { return currentOSVersion; } }

        /// <summary>
        /// 現在のストレージマイグレーションの上限並列数。
        /// </summary>
        internal int StorageMigrationMaxParalle { get { return storageMigrationMaxParalle; } }

        /// <summary>
        /// 現在のライブマイグレーションの上限並列数。
        /// </summary>
        internal int VirtualSystemMigrationMaxParalle { get { return virtualSystemMigrationMaxParalle; } }

        /// <summary>
        /// ライブマイグレーションのセマフォ。
        /// </summary>
        internal SemaphoreSlim LiveMigrationSemaphore { get { return liveMigrationSemaphore; } }

        /// <summary>
        /// ストレージマイグレーションのセマフォ。
        /// </summary>
        internal SemaphoreSlim StorageMigrationSemaphore { get { return storageMigrationSemaphore; } }

        internal int SemaphoreTimeout { get { return semaphoreTimeout; } }

        /// <summary>
        /// ActualSetting in ProcessorSettingData.
        /// </summary>
        internal ProcessorMemorySettingDataInfo ProcessorData
        {
            get
            {
                // Throws instead of returning null, so callers either get the loaded ActualSetting
                // data or an OperationException.
                if (processorData == null)
                {
                    throw new ZenvoNor.Provider.OperationException(Resources.MSG_INVALID_PROCESSOR_DATA);
                }
                return processorData;
            }
        }

        /// <summary>
        /// ActualSetting in MemorySettingData.
        /// </summary>
        internal ProcessorMemorySettingDataInfo MemoryData
        {
            get
            {
                if (memoryData == null)
                {
                    throw new ZenvoNor.Provider.OperationException(Resources.MSG_INVALID_MEMORY_DATA);
                }
                return memoryData;
            }
        }

        /// <summary>
        /// スコープを初期化します。
        /// </summary>
        /// <param name="manager">新規マネージャのモデル</param>
        /// <returns>新規作成した HyperVScope オブジェクト</returns>
        internal HyperVScope(Manager manager)
        {
            // The manager must be stored before any catch block runs, because every error message
            // formats manager.HostName.
            this.manager = manager;
            // Creates the scope objects that the Connect calls below use directly, bypassing the
            // lazy getters.
            this.InitializeScope();
            try
            {
                // connect V1
                scopeV1.Connect();

                // connect win32
                win32scope.Connect();

                // Check OS Version
                this.UpdateOSInfo();

                // wmiコネクト
                wmiscope.Connect();

                // V2 is connected from Windows 2012 onward; older hosts keep scopeV2 null so the
                // check after the try skips it.
                if (this.IsLaterWS2012)
                {
                    // connect V2
                    scopeV2.Connect();
                }
                else
                {
                    scopeV2 = null;
                }
            }
            catch (ThreadAbortException)
            {
                // Thread aborts pass through unchanged, so the generic catch below never wraps
                // them as connection errors.
                throw;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Each failure path calls Clear before throwing, so a failed constructor does not
                // leave half-connected scopes behind.
                this.Clear();
                throw new ZenvoNor.Provider.ConnectionException(
                    string.Format(ZenvoNor.Provider.VM.HyperV.Resources.MSG_CONNECTION_ERROR_SERVER, manager.HostName));
            }
            catch (UnauthorizedAccessException e)
            {
                ZenvoNor.Provider.CertificationException e2 =
                    new ZenvoNor.Provider.CertificationException(
                    string.Format(ZenvoNor.Provider.VM.HyperV.Resources.MSG_ACCESS_DENIED, manager.HostName), e);
                this.Clear();
                throw e2;
            }
            catch (ManagementException e)
            {
                Error.Log("Error: ManagementException ErrorCode: {0}", e.ErrorCode);
                this.Clear();
                // InvalidNamespace means the host answered but the virtualization namespace is
                // missing. It gets the Hyper-V-specific message; other WMI codes get the generic
                // server message.
                if (e.ErrorCode == ManagementStatus.InvalidNamespace)
                {
                    throw new ZenvoNor.Provider.ConnectionException(
                        string.Format(ZenvoNor.Provider.VM.HyperV.Resources.MSG_CONNECTION_ERROR_HYPERV, manager.HostName), e);
                }
                else if (e.ErrorCode == ManagementStatus.LocalCredentials)
                {
                    // The LocalCredentials case goes through ManagementErrorException with the
                    // original exception, not through a direct throw here.
                    ManagementErrorException(ZenvoNor.Provider.VM.HyperV.Resources.MSG_LOCAL_CREDENTIALS, e);
                }
                else
                {
                    throw new ZenvoNor.Provider.ConnectionException(
                        string.Format(ZenvoNor.Provider.VM.HyperV.Resources.MSG_CONNECTION_ERROR_SERVER, manager.HostName), e);
                }
            }
            catch (Exception e) // 本来は無いはず
            {
                this.Clear();
                throw new ZenvoNor.Provider.ConnectionException(
                    string.Format(ZenvoNor.Provider.VM.HyperV.Resources.MSG_CONNECTION_ERROR_SERVER, manager.HostName), e);
            }
            // Connect can return without an exception and still leave a scope unconnected, so each
            // one is checked again here. Any unconnected scope gives the same connection error.
            if (!scopeV1.IsConnected || !win32scope.IsConnected || !wmiscope.IsConnected)
            {
                this.Clear();
                throw new ZenvoNor.Provider.ConnectionException(
                    string.Format(ZenvoNor.Provider.VM.HyperV.Resources.MSG_CONNECTION_ERROR_SERVER, manager.HostName));
            }
            // V2 is checked only when it was kept, which is Windows 2012 or later.
            if (scopeV2 != null && !scopeV2.IsConnected)
            {
                this.Clear();
                throw new ZenvoNor.Provider.ConnectionException(
                    string.Format(ZenvoNor.Provider.VM.HyperV.Resources.MSG_CONNECTION_ERROR_SERVER, manager.HostName));
            }
        }

        /// <summary>
        /// 初期化処理を別スレッドで開始します。
        /// </summary>
        /// <returns>開始した初期化スレッド。初期化済みの場合は null</returns>
        internal System.Threading.Thread GetInitializeThread()
        {
            System.Threading.Thread initThread = null;
            // The flag is read without the lock. Two callers may both start threads, but
            // Initialize checks the flag again inside its lock, and the second run only logs "Init
            // skipped!".
            if (!isInitialized)
            {
                initThread = new System.Threading.Thread(this.Initialize);
                initThread.Start();
                TraceAll.Log("Init Thread Started!");
            }

            // Null means nothing was started. Callers that join the thread must check for null.
            return initThread;
        }

        internal void Initialize()
        {
            try
            {
                // Serializes concurrent Initialize calls on this instance. Refreshes that run
                // under the same lock can't overlap a full initialization.
                lock (this)
                {
                    if (!isInitialized)
                    {
                        TraceAll.Log("Initialize start.");

                        // The hostname is fetched first so later log lines, and the Cluster
                        // setter, can use it.
                        this.UpdateHostname();

                        // CheckVersion throws OperationException for a host older than the
                        // required Hyper-V build. The catch below stores it, and isInitialized
                        // stays false.
                        this.CheckVersion();

                        // Semaphores and the timeout are set up before the VM list is read.
                        this.UpdateSemaphore();

                        this.UpdateUUID();

                        this.UpdateOSInfo();

                        this.UpdateCPUMem();

                        this.UpdateProcessorAndMemorySettingData();

                        this.UpdateVolumeList();

                        this.UpdateHBAInfo();

                        this.UpdateMacAddressRange();

                        this.UpdateVirtualSwitch();

                        // Fresh collections on each full initialization, so entries from a
                        // previous failed attempt are not kept.
                        vmtable = new Dictionary<Guid, Guid>();
                        newVmQueue = new Queue<Guid>();

                        // Only VM settings and NIC data are loaded at this point; OS info,
                        // heartbeat, CPU, memory and disk details are not requested.
                        GetVMList(RequiredVMInfo.Setting | RequiredVMInfo.NIC);

                        Debug.Log("OS Version: {0}", osversion);
                        Debug.Log("LastBootUpTime: {0} ({1})", lastBootUpTime, hostname);
                        Debug.Log("CPU Quantity: {0}, Memory Quantity: {1}.", CPUnumberoflogicalprocessors, MEMsize);
                        // The stored exception is cleared only after every step has succeeded,
                        // just before the flag is set.
                        this.initException = null;
                        isInitialized = true;

                        TraceAll.Log("Initialize end.");
                    }
                    else
                    {
                        TraceAll.Log("Init skipped!");
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are stored and logged rather than rethrown, because this usually runs as
                // a thread body. Callers must read InitException after the thread ends.
                initException = e;

                string exceptionMessage;
                if (e is ThreadAbortException)
                {
                    // ResetAbort cancels the pending abort, so the thread ends normally after
                    // logging instead of rethrowing the abort at the end of the catch.
                    System.Threading.Thread.ResetAbort();
                    exceptionMessage = e.Message;
                }
                else if (e is VMServerInitializingException)
                {
                    // For the expected exceptions, abort and host still initializing, only the
                    // message is logged; anything else logs the full ToString with its stack
                    // trace.
                    exceptionMessage = e.Message;
                }
                else
                {
                    exceptionMessage = e.ToString();
                }

                Debug.Log("Failed Initialization: {0}", exceptionMessage);
            }
        }

        /// <summary>
        /// CheckHyper-V version.
        /// If the version is bigger than or equal to 6.0.6002.18297, do nothing.
        /// If the version is 6.0.6002.16488 then throw OperationException.
        /// (cf: 6.0.6002.16488 is the RTM version of WindowsSever2008 with SP2.)
        /// </summary>
        private void CheckVersion()
        {
            // Stays null if the file query returns nothing. That case is logged and the host is
            // accepted.
            string version = null;
            try
            {
                using (ManagementObject os = HyperVWMI.GetOperatingSystem(this))
                {
                    // vmms.exe is looked up in the host's System32 directory as reported by WMI,
                    // so the path matches the remote machine, not the local one.
                    string system32 = GetString(os, PROPERTY_SYSTEM_DIRECTORY);
                    string vmms = system32 + "\\vmms.exe";
                    using (ManagementObjectCollection c = HyperVWMI.GetFile(Win32Scope, vmms))
                    {
                        foreach (ManagementObject o in c)
                        {
                            using (o)
                            {
                                version = (string)o[PROPERTY_VERSION];
                                // Only the first matching file object is read; the using block
                                // disposes it before break leaves the loop.
                                break;
                            }
                        }
                    }
                    if (version == null)
                    {
                        Warning.Log("{0} is missing.", vmms);
                        return;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Any failure while looking up the file, other than a thread abort, is logged and
                // the host is accepted without a version check.
                Debug.Log("Exception during version check: {0}", e);
                return;
            }

            Debug.Log("{0}: {1}", FILE_VMMS, version);

            // The version must have exactly four dot-separated parts. Anything else is logged and
            // accepted.
            string[] versions = version.Split('.');
            if (versions.Length != 4)
            {
                Warning.Log("Unknown Version Format: {0}", version);
                return;
            }

            // The four parts are compared in order against 6, 0, HYPERV_RTM_BUILD,
            // HYPERV_RTM_REVISION, like comparing version numbers.
            uint[] vs = new uint[4];
            uint[] rtms =
            {
                6, 0, HYPERV_RTM_BUILD, HYPERV_RTM_REVISION
            };
            for (int i = 0; i < rtms.Length; i++)
            {
                if (!uint.TryParse(versions[i], out vs[i]))
                {
                    Warning.Log("Unknown Version Format: {0}", version);
                    return;
                }
                // The first smaller part rejects the host. For example "5.2.x.y" throws at the
                // first part. The throw is outside the try above, so it reaches the caller.
                if (vs[i] < rtms[i])
                {
                    Warning.Log("Old Hyper-V detected: {0}", version);
                    throw new ZenvoNor.Provider.OperationException(
                        string.Format(ZenvoNor.Provider.VM.HyperV.Resources.MSG_VERSION_NOT_RTM, manager.HostName));
                }
                // The first larger part accepts the host without looking at later parts. For
                // example "6.1.x.y" returns at the second part. If all four parts are equal, the
                // loop ends and the host is also accepted.
                if (vs[i] > rtms[i])
                {
                    return;
                }
            }
        }

        private void CheckDynamicMemoryStatus()
        {
            // Reads osversion, so UpdateOSInfo must have filled it first; a null value would throw
            // here.
            string[] windowsVersion = osversion.Split('.');

            // Expects exactly three parts, such as "6.1.7601". Any other shape turns dynamic
            // memory off.
            if (windowsVersion.Length != 3)
            {
                Warning.Log("Unknown version format : {0}", osversion);
                isDynamicMemoryEnabled = false;
                return;
            }

            uint[] ws2008r2_vs = new uint[3];
            uint[] ws2008r2sp1Build = new uint[]
            {
                6, 1, HYPERV_R2SP1_BUILD
            };

            // Same ordered comparison as CheckVersion, against 6, 1, HYPERV_R2SP1_BUILD. For
            // example "6.2.9200" breaks at 2 > 1 and is enabled, while "6.0.6002" fails at 0 < 1
            // and is disabled.
            for (int i = 0; i < ws2008r2sp1Build.Length; i++)
            {
                if (!uint.TryParse(windowsVersion[i], out ws2008r2_vs[i]))
                {
                    Warning.Log("Unknown Version Format: {0}", osversion);
                    isDynamicMemoryEnabled = false;
                    return;
                }
                // A larger part means a newer OS, so the later parts are not compared.
                if (ws2008r2_vs[i] > ws2008r2sp1Build[i])
                {
                    break;
                }
                if (ws2008r2_vs[i] < ws2008r2sp1Build[i])
                {
                    Warning.Log("Dynamic memory is not supported. OS Version:{0}", osversion);
                    isDynamicMemoryEnabled = false;
                    return;
                }
            }

            // Reached after a break or when all three parts equal the threshold, so the exact
            // threshold build counts as supported.
            Debug.Log("Dynamic memory is supported. OS Version:{0}", osversion);
            isDynamicMemoryEnabled = true;
        }

        /// <summary>
        /// Update the status of 'Hyper-V Operating System'.
        /// </summary>
        private void SetOSInfo(Dictionary<string, HyperVVM> vmtmptable, RequiredVMInfo r)
        {
            HyperVVM vm = null;

            // Each requested flag adds one WMI class. If neither OSInfo nor OSStatus is set, no
            // query runs.
            List<string> classlist = new List<string>();
            if ((r & RequiredVMInfo.OSInfo) == RequiredVMInfo.OSInfo)
            {
                classlist.Add(CLASS_KVP_EXCHANGE);
            }
            if ((r & RequiredVMInfo.OSStatus) == RequiredVMInfo.OSStatus)
            {
                classlist.Add(CLASS_HEARTBEAT);
            }
            if (classlist.Count == 0)
            {
                return;
            }

            string[] classes = classlist.ToArray();
            // One query over CIM_LogicalDevice, restricted to the KVP exchange and/or heartbeat
            // classes, covers every VM at once. Rows are matched to VMs by SystemName.
            using (ManagementObjectCollection c = HyperVWMI.GetAllInstances(Scope, CLASS_CIM_LOGICAL_DEVICE, classes))
            {
                foreach (ManagementObject o in c)
                {
                    string vmelementname = null;
                    try
                    {
                        using (o)
                        {
                            vmelementname = (string)o[PROPERTY_SYSTEM_NAME];
                            // Devices of VMs not in the table passed in are skipped. The using
                            // block still disposes the object.
                            if (!vmtmptable.TryGetValue(vmelementname, out vm))
                            {
                                continue;
                            }
                            switch (o.ClassPath.ClassName)
                            {
                                case CLASS_KVP_EXCHANGE:
                                    {
                                        string[] itemexchange = (string[])o[PROPERTY_GUEST_INTRINSIC_EXCHANGE_ITEMS];
                                        // A KVP component with no guest items leaves the VM's KVP
                                        // data unchanged.
                                        if (itemexchange == null || itemexchange.Length == 0)
                                        {
                                            break;
                                        }

                                        vm.SetKVP(itemexchange);
                                    }
                                    break;
                                case CLASS_HEARTBEAT:
                                    {
                                        ushort[] os = (ushort[])o[PROPERTY_OPERATIONAL_STATUS];
                                        // Only the first OperationalStatus value is passed on as
                                        // the heartbeat state.
                                        vm.SetHeartbeatStatus(os[0]);
                                    }
                                    break;
                            }
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch (System.Runtime.InteropServices.COMException ce)
                    {
                        // A VM being deleted during enumeration raises this COM code; it is logged
                        // and skipped. Other COM errors end the whole method.
                        if (ce.ErrorCode == (int)ERROR_DELETE_PENDING)
                        {
                            Debug.Log("Failed to initialize VM({0}): {1}", vmelementname, ce);
                            continue;
                        }
                        throw;
                    }
                    catch (Exception e)
                    {
                        // Any other error is logged for that device only, and the loop goes on
                        // with the next object.
                        Debug.Log("Failed to initialize VM({0}): {1}", vmelementname, e);
                    }
                }
            }
            Debug.Log("Device finished.");
        }

        /// <summary>
        /// Update the information above. Guid, pathname, flags, notes and cpu.
        /// </summary>
        private void SetSettingData(Dictionary<string, HyperVVM> vmtmptable, RequiredVMInfo r)
        {
            List<string> classlist = new List<string>();
            NetInfo ni = null;

            // Disk data also needs the storage allocation class from Windows 2012 R2 onward.
            if ((r & RequiredVMInfo.Disk) == RequiredVMInfo.Disk)
            {
                classlist.Add(CLASS_RESOURCE_ALLOCATION_SETTING_DATA);
                if (this.IsLaterWS2012R2)
                {
                    classlist.Add(CLASS_MSVM_STORAGE_ALLOCATION_SETTING_DATA);
                }
            }
            if ((r & RequiredVMInfo.CPU) == RequiredVMInfo.CPU)
            {
                classlist.Add(CLASS_VM_PROCESSOR);
            }
            if ((r & RequiredVMInfo.Memory) == RequiredVMInfo.Memory)
            {
                classlist.Add(CLASS_VM_MEMORY);
            }
            if ((r & RequiredVMInfo.NIC) == RequiredVMInfo.NIC)
            {
                classlist.Add(CLASS_MSVM_SYNTHETIC_ETHERNET_PORT_SETTING_DATA);
                classlist.Add(CLASS_MSVM_EMULATED_ETHERNET_PORT_SETTING_DATA);

                // Switch and VLAN data are read once here and shared through one NetInfo by all
                // worker threads. Without the NIC flag, ni stays null.
                Dictionary<string, string> vsList = GetVirtualSwitchList();

                Dictionary<string, Dictionary<string, VlanInfo>> vlanList = GetVLANList();

                ni = new NetInfo(vsList, vlanList);
            }
            if ((r & RequiredVMInfo.Setting) == RequiredVMInfo.Setting)
            {
                classlist.Add(CLASS_SETTING_DATA);
            }
            if ((r & RequiredVMInfo.GlobalSetting) == RequiredVMInfo.GlobalSetting)
            {
                // From Windows 2012 R2 the global settings come from the same setting-data class
                // as Setting, instead of the separate global class.
                if (this.IsLaterWS2012R2)
                {
                    classlist.Add(CLASS_SETTING_DATA);
                }
                else
                {
                    classlist.Add(CLASS_GLOBAL_SETTING_DATA);
                }
            }
            Debug.Log("Flags: {0}, Count: {1}", r, classlist.Count);
            // No flags that map to a setting class: nothing is queried and no worker threads are
            // created.
            if (classlist.Count == 0)
            {
                Debug.Log("No information for setting.");
                return;
            }

            string[] classes = classlist.ToArray();

            // 收集スレッド count：registry 取得、else は default (1)
            int CollectionThreadCount = DefaultThreadCount;
            try
            {
                // A missing or unreadable registry value keeps DefaultThreadCount. The value sets
                // the worker count for the per-VM loop below.
                CollectionThreadCount = (int)registry.GetRegistryValue(KEY_COLLECTION_THREAD_COUNT, DefaultThreadCount);
            }
            catch (System.Exception e)
            {
                Debug.Log("Getting the count of muti-thread from registry is failure. error:{0}", e.Message);
            }
            HyperVThread hyperVThread = new HyperVThread(CollectionThreadCount);


            // One query returns the setting objects of all VMs. They are split by VM first, so
            // each worker gets only its own VM's objects.
            using (ManagementObjectCollection c = HyperVWMI.GetAllInstances(Scope, CLASS_CIM_SETTING_DATA, classes))
            {
                Hashtable vmIDtable = new Hashtable();
                string vmID, resourceInstanceID;
                foreach (ManagementObject o in c)
                {
                    try
                    {
                        vmID = "";
                        resourceInstanceID = GetString(o, PROPERTY_INSTANCEID);
                        if (string.IsNullOrEmpty(resourceInstanceID))
                        {
                            continue;
                        }

                        // Objects whose InstanceID starts with these prefixes are not per-VM
                        // settings and are left out of the grouping.
                        if (resourceInstanceID.StartsWith("Microsoft:Definition") ||
                                                    resourceInstanceID.StartsWith("Microsoft:Net"))
                        {
                            continue;
                        }

                        // The VM key is the InstanceID text before the first backslash. An ID
                        // without a backslash is used whole.
                        vmID = resourceInstanceID.Split('\\')[0]; // VMの識別子

                        List<ManagementObject> tmpList = new List<ManagementObject>();
                        // Objects of the same VM are appended to one list, so each VM ends up with
                        // one list in the table.
                        if (vmIDtable.ContainsKey(vmID))
                        {
                            tmpList = (List<ManagementObject>)(vmIDtable[vmID]);
                            tmpList.Add(o);
                        }
                        else
                        {
                            tmpList.Add(o);
                            vmIDtable.Add(vmID, tmpList);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Error is occured, when divied resource by vm id. error:{0}", e.Message);
                    }
                }

                // Only VMs in the table passed in get a worker. Grouped objects of other VMs are
                // never handed to any thread.
                foreach (KeyValuePair<string, HyperVVM> vmkv in vmtmptable)
                {
                    try
                    {
                        // The lookup key is built from the VM key with
                        // MICROSOFT_INSTANCE_ID_FORMAT so it matches the prefix taken from
                        // InstanceID. Hashtable returns null for a VM with no group, and the
                        // worker then logs the resulting error.
                        List<ManagementObject> resourcelist = (List<ManagementObject>)(vmIDtable[String.Format(MICROSOFT_INSTANCE_ID_FORMAT, vmkv.Key)]);

                        // Arguments are passed as an object array in the order
                        // SettingResourcesByVM unpacks them: table, flags, list, NetInfo, thread
                        // helper.
                        hyperVThread.StartThread(this.SettingResourcesByVM, new object[] { vmtmptable, r, resourcelist, ni, hyperVThread });
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Starting mulit-thread is failure. error:{0}", e.Message);
                    }
                }
            }
            // Waits without a timeout for all workers, so NullUUID and nullvmlist are complete
            // before they are checked below.
            hyperVThread.WaitForThreadComplete(Timeout.Infinite);

            // After a worker has rejected a UUID, CheckElapsedTime throws
            // VMServerInitializingException if the host booted only recently. Otherwise a cluster
            // with an offline disk throws. If neither throws, the affected VMs are only logged.
            if (NullUUID)
            {
                CheckElapsedTime();
                if ((cluster != null) && (cluster.IsOfflineDisk() == true))
                {
                    throw new ZenvoNor.Provider.OperationException(Resources.MSG_UUID_NULL_DISK);
                }
                // The list is locked here too, keeping the same lock the workers use.
                lock (nullvmlist)
                {
                    if (nullvmlist.Count != 0)
                    {
                        Debug.Log("UUID null VMs: {0}", string.Join(", ", nullvmlist.ToArray()));
                    }
                }
            }

            Debug.Log("Setting finished.");
        }

        /// <param name="parameterObj">{0:vmtmptable:Dictionary<string, HyperVVM>,
        ///                          1:RequiredVMInfo,
        ///                          2:resourcelist:List<ManagementObject>,
        ///                          3:NetInfo,
        ///                          4:hyperVThread:HyperVThread}</param>
        ///
        private void SettingResourcesByVM(object parameterObj)
        {
            HyperVThread hyperVThread = null;
            try
            {
                // Runs on a HyperVThread worker with the array built in SetSettingData. A wrong
                // cast here is logged by the outer catch.
                object[] objs = (object[])parameterObj;
                Dictionary<string, HyperVVM> vmtmptable = (Dictionary<string, HyperVVM>)objs[0];
                RequiredVMInfo r = (RequiredVMInfo)objs[1];
                List<ManagementObject> resourcelist = (List<ManagementObject>)objs[2];
                NetInfo ni = (NetInfo)objs[3];
                hyperVThread = (HyperVThread)objs[4];

                string vmousename = "";
                HyperVVM vm = null;
                foreach (ManagementObject o in resourcelist)
                {
                    string key = null;
                    try
                    {
                        using (o)
                        {
                            key = (string)o[PROPERTY_INSTANCEID];

                            string vmelementname = HyperVWMIBase.GetGuidFromWMIPath(key);
                            if (string.IsNullOrEmpty(vmelementname))
                            {
                                Debug.Log("The instance id is invalid. InstanceID : {0}", key);
                                continue;
                            }
                            // The VM lookup is cached while consecutive objects belong to the same
                            // VM. A new GUID, or an unknown one, triggers a fresh lookup.
                            if ((vm == null) || (vmousename != vmelementname))
                            {
                                if (!vmtmptable.TryGetValue(vmelementname, out vm))
                                {
                                    continue;
                                }
                                vmousename = vmelementname;
                            }
                            // Each setting object is applied to its VM with the same flags and
                            // shared NetInfo. The using block disposes the WMI object afterwards.
                            vm.SetResource(o, r, ni);
                        }
                    }
                    catch (System.Runtime.InteropServices.COMException ce)
                    {
                        if (ce.ErrorCode == (int)ERROR_DELETE_PENDING)
                        {
                            Debug.Log("Failed to initialize VM({0}): {1}", key, ce);
                        }
                        // Every COM error, pending delete or not, is rethrown. That stops the loop
                        // for this VM, and the outer catch logs it.
                        throw;
                    }
                    catch (ZenvoNor.Provider.InvalidVMException)
                    {
                        // The shared flag and list are how workers report an invalid UUID back to
                        // SetSettingData. The rethrow stops the rest of this VM's objects.
                        NullUUID = true;
                        if (vm != null)
                        {
                            lock (nullvmlist)
                            {
                                if (!nullvmlist.Contains(vm.ElementName))
                                {
                                    nullvmlist.Add(vm.ElementName);
                                }
                            }
                        }
                        Debug.Log("Uuid of virtual machine is invalid");
                        throw;
                    }
                    catch (Exception e)
                    {
                        // Other errors affect only this one object; the loop goes on with the next
                        // one.
                        Debug.Log("Failed to initialize VM({0}): {1}", key, e);
                    }
                }

            }
            catch (ThreadAbortException)
            {
                Debug.Log("The updating thread of vm is aborted.");
            }
            catch (Exception e)
            {
                Debug.Log("Exception is occured in multi thread. Error message:{0}", e.Message);
            }

            // Reached however the loop above ended, so the worker always sets threadSignal once it
            // has the HyperVThread reference.
            try
            {
                if (hyperVThread != null)
                {
                    hyperVThread.threadSignal.Set();
                }
            }
            catch (Exception e)
            {
                Debug.Log("Fail to call the function of AutoResetEvent.Set(). Error message:{0}", e.Message);
            }
        }


        /// <summary>
        /// ホスト起動からの経過時間を確認し、初期化待ち時間内であれば例外を送出します。
        /// </summary>
        private void CheckElapsedTime()
        {
            // OS information is refreshed first, so the elapsed-time check below works from the
            // latest boot time.
            this.UpdateOSInfo();

            int timing = GetIntFromRegistry(KEY_HOST_INITIALIZING_TIME, defaultHostInitializingTime);
            double elapsedTimeDouble = this.GetElapsedTime().TotalSeconds;
            Debug.Log("Elapsed Time: {0} seconds", elapsedTimeDouble);
            Debug.Log("Initializing time setting: {0}", timing);
            // Only a positive elapsed time below the registry threshold counts as still
            // initializing. For example, with a threshold of 600 and 120 seconds since boot, the
            // method waits 10 seconds and throws. At 900 seconds it returns and the caller goes on
            // to its other checks.
            if ((elapsedTimeDouble > 0) && (elapsedTimeDouble < timing))
            {
                Thread.Sleep(10 * 1000);
                throw new VMServerInitializingException(Resources.MSG_UUID_NULL_INIT);
            }
        }

        /// <summary>
        /// Refreshes host facts on an already connected scope. Unlike Initialize it does not take
        /// the lock, rebuild the VM table or reload the VM list, and it also refreshes NICs, the
        /// VHD path, power status and OS status.
        /// </summary>
        internal void update()
        {
            Debug.Log("Update Start: {0}", hostname);
            // The version is checked before anything else, so an old Hyper-V build fails before
            // any cached data is replaced.
            this.CheckVersion();
            this.UpdateHostname();
            this.UpdateSemaphore();
            this.UpdateUUID();
            this.UpdateOSInfo();
            this.UpdateCPUMem();
            this.UpdateProcessorAndMemorySettingData();
            this.UpdateNIC();
            this.UpdateVHDPath();
            this.powerstatus = this.GetPowerStatus();
            this.osstatus = this.GetOperatingSystemStatus();

            this.UpdateVolumeList();

            this.UpdateHBAInfo();

            this.UpdateMacAddressRange();

            this.UpdateVirtualSwitch();

            Debug.Log("Update finished: {0}", hostname);
        }

        internal void UpdateSemaphore()
        {
            // Read on every call. The semaphores below are replaced only when the configured limit
            // changes.
            semaphoreTimeout = GetSemaphoreTimeout();

            // 以下、マイグレーション数の反映

            // ライブマイグレーションの最大数
            int newMax = GetMigrationMaxParallel(KEY_VIRTUAL_SYSTEM_MIGRATION_MAX_PARALLEL);
            // The fields start at 0, so the first call with a positive limit always creates the
            // semaphore.
            if (this.VirtualSystemMigrationMaxParalle != newMax)
            {
                this.virtualSystemMigrationMaxParalle = newMax;
                // The new semaphore starts with every slot free. Threads still holding the old
                // instance release to that instance, not to this one.
                this.liveMigrationSemaphore = new SemaphoreSlim(newMax, newMax);

                Debug.Log("The max parallel of migration is updated. LiveMigration Max : {0}", newMax);
            }

            // ストレージマイグレーションの最大数
            newMax = GetMigrationMaxParallel(KEY_STORAGE_MIGRATION_MAX_PARALLEL);
            // Storage migration follows the same rule, with its own registry key and semaphore.
            if (this.StorageMigrationMaxParalle != newMax)
            {
                this.storageMigrationMaxParalle = newMax;
                this.storageMigrationSemaphore = new SemaphoreSlim(newMax, newMax);

                Debug.Log("The max parallel of migration is updated. StorageMigration Max : {0}", newMax);
            }
        }

        private void UpdateHostname()
        {
            string newHostname = HyperVWMI.GetHostname(this);
            // A null result keeps the previous name, and an unchanged name is not logged again.
            if (newHostname != null && hostname != newHostname)
            {
                if (hostname == null)
                {
                    Debug.Log("Hostname: {0}", newHostname);
                }
                else
                {
                    Debug.Log("Host name has been changed. New Name: {0}.", newHostname);
                }
                hostname = newHostname;
            }
        }
    }
}
