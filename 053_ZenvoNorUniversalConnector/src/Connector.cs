/*
 * Defines server-side operations. Several derive from a generic operation base that takes an
 * authority level and optional logging and event flags, and calls InvokeImpl to build a result.
 * Two plain classes read product version data from the local machine registry and an installed
 * configuration file. The job listing operation gathers live action frames per job; when a
 * requested job has no live frames, it rebuilds that job's entries from the management log. The
 * database operations each open a transaction from the default store and work through DAOs taken
 * from it. The two that lock resources release those locks in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;

using Microsoft.Win32;

using ZenvoNor.Model;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;

using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using NetworkSettingDao = ZenvoNor.ConfigurationManagement.Dao.NetworkSetting;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using NetworkDao = ZenvoNor.ConfigurationManagement.Dao.Network;
using VlanDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.VlanDefinition;
using NetworkDeviceDao = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;
using TagDao = ZenvoNor.ConfigurationManagement.Dao.Tag;

namespace ZenvoNor.UniversalConnector {
    using Manager = ZenvoNor.Model.Manager;
    using Machine = ZenvoNor.Model.Machine;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    using Reservation = ZenvoNor.Model.Reservation;
    /// <summary>
    /// Returns job information keyed by parent job id. A null or empty job id lists only unfinished
    /// actions of every job in memory, while a given id restricts output to that job and includes
    /// its finished actions too.
    /// </summary>
    internal class GetJobList : OperationContract<Dictionary<string, JobInfo[]>> {

        /// <summary>
        /// Filter set once in the constructor. Null or empty means no filter, and the value also
        /// changes which frames GetJobInfoFromActionFrame keeps and whether GetJobListLogger logs
        /// anything.
        /// </summary>
        private string jobId;
        /// <summary>
        /// Authority
        /// </summary>
        protected override UserAccountType Authority {
            get {
                return UserAccountType.Operators;
            }
        }
        /// <summary>
        /// Logging
        /// </summary>
        protected override bool Logging {
            get {
                return false; // no log
            }
        }

        /// <summary>
        /// GetJobList
        /// </summary>
        /// <param name="jobId">string</param>
        public GetJobList(string jobId) {
            this.jobId = jobId;
        }

        /// <summary>
        /// InvokeImpl
        /// </summary>
        /// <return>Job information by parent job id</return>
        protected override Dictionary<string, JobInfo[]> InvokeImpl() {
            // Result map; each key is a job id taken from Job.JobList, or the requested id on the
            // log path, and appears at most once.
            Dictionary<string, JobInfo[]> jobList = new Dictionary<string, JobInfo[]>();
            List<JobInfo> jobInfoList;

            // Walks the in-memory job list. A job whose id differs from a non-empty filter is
            // skipped, and so is one with no frames left after filtering, so the map holds only
            // jobs with at least one entry.
            foreach (Job job in Job.JobList) {
                string parentJobId = job.JobId;
                if (!string.IsNullOrEmpty(jobId) && jobId != parentJobId) {
                    continue;
                }
                jobInfoList = GetJobInfoFromActionFrame(job);
                if (jobInfoList.Count < 1) {
                    continue;
                }
                // A duplicate parent id is logged and dropped, keeping the first job's entries
                // instead of letting Add throw.
                if (jobList.ContainsKey(parentJobId)) {
                    Logger.DebugLogging(DLevel.ERROR, "parentJobId already exists.");
                } else {
                    jobList.Add(parentJobId, jobInfoList.ToArray());
                }
            }

            // the job is no longer running: read it from the management log
            if (jobList.Count == 0 && !string.IsNullOrEmpty(jobId)) {
                // Reached only for a specific id with no live frames, e.g. a job "J1" that is gone
                // from Job.JobList. The log rows are then stored under the requested id itself.
                jobInfoList = GetJobInfoFromEventAction();
                if (jobInfoList.Count >= 1) {
                    jobList.Add(jobId, jobInfoList.ToArray());
                }
            }

            // Logging runs on the final map, so it sees both live and log-derived results.
            GetJobListLogger(jobList);
            return jobList;
        }

        #region private method
        /// <summary>
        /// Converts each action frame of one job into a JobInfo, flattening the action's parameters
        /// into a dictionary keyed by subindex.
        /// </summary>
        private List<JobInfo> GetJobInfoFromActionFrame(Job job) {
            List<JobInfo> jobInfoList = new List<JobInfo>();

            foreach (ActionFrame frame in job.GetActionFrame()) {
                // without a job id only unfinished actions are listed
                if (string.IsNullOrEmpty(jobId) && frame.Resulted) {
                    continue;
                }
                // Frames without an action or parameter collection are dropped entirely rather
                // than emitted with empty parameters.
                if (frame.Action == null || frame.Action.Parameters == null) {
                    continue;
                }

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                foreach (ActionParameter actionParameter in frame.Action.Parameters) {
                    if (actionParameter.Parameter == null) {
                        continue;
                    }
                    // The first parameter for each subindex wins; later duplicates are only
                    // logged.
                    if (parameters.ContainsKey(actionParameter.Subindex)) {
                        Logger.DebugLogging(DLevel.ERROR, "ActionParameter already exists.");
                    } else {
                        // GetParameterValue reduces each parameter to a string, so the dictionary
                        // values are strings even though they are typed as object.
                        parameters.Add(actionParameter.Subindex, GetParameterValue(actionParameter.Parameter));
                    }
                }

                JobInfo jobInfo = new JobInfo(parameters);
                jobInfo.JobId = frame.JobId;
                jobInfo.Name = frame.Action.Action;
                jobInfo.Type = true;
                // Frame start time is converted to local time here, while the log path in
                // GetJobInfoFromEventAction copies StartDate as it is.
                jobInfo.StartTime = frame.StartTime.ToLocalTime();
                jobInfo.Phase = frame.Phase;
                jobInfo.Summary = frame.Action.Description;
                jobInfo.Progress = frame.Progress;
                jobInfo.HappenedException = null;
                if (frame.HappenedException != null) {
                    jobInfo.HappenedException = frame.HappenedException.Message;
                }
                jobInfo.Resulted = frame.Resulted;
                // Every live-frame entry reports Running, even when Resulted is true.
                // GetJobListLogger treats Running as unfinished, so live frames never trigger its
                // summary log.
                jobInfo.Status = EventActionStatus.Running;
                jobInfoList.Add(jobInfo);
            }
            return jobInfoList;
        }

        /// <summary>
        /// Rebuilds entries for the filtered job id from the management log. Each entry gets an
        /// empty parameter dictionary because the log rows supply none here.
        /// </summary>
        private List<JobInfo> GetJobInfoFromEventAction() {
            EventActionCollection eventActions = ManagementLog.EnumerateActionOfJob(jobId);
            List<JobInfo> jobInfoList = new List<JobInfo>();

            foreach (EventAction eventAction in eventActions) {
                JobInfo jobInfo = new JobInfo(new Dictionary<string, object>());
                jobInfo.JobId = eventAction.JobNumber;
                jobInfo.Name = eventAction.ActionName;
                jobInfo.Type = true;
                jobInfo.StartTime = eventAction.StartDate;
                jobInfo.Phase = eventAction.Information;
                jobInfo.Summary = eventAction.Summary;
                jobInfo.Progress = eventAction.ProgressRate;
                jobInfo.Status = eventAction.ActionStatus;
                jobInfo.HappenedException = eventAction.ExceptionMessage;
                // A recorded exception type with no message becomes an empty string, so the entry
                // still shows an exception. For Failed or Canceled rows, the switch below then
                // replaces that empty text with the phase text.
                if (eventAction.ExceptionMessage == null && eventAction.ExceptionType != null) {
                    jobInfo.HappenedException = "";
                }

                // Status decides Resulted. Failed and Canceled rows are finished with error text,
                // falling back to Phase when empty. Completed rows, with or without a warning, are
                // finished with the exception cleared. Any other status counts as unfinished.
                switch (eventAction.ActionStatus) {
                    case EventActionStatus.Failed:
                    case EventActionStatus.Canceled:
                        if (string.IsNullOrEmpty(jobInfo.HappenedException)) {
                            jobInfo.HappenedException = jobInfo.Phase;
                        }
                        jobInfo.Resulted = true;
                        break;
                    case EventActionStatus.Completed:
                    case EventActionStatus.CompletedWithWarning:
                        jobInfo.HappenedException = null;
                        jobInfo.Resulted = true;
                        break;
                    default:
                        jobInfo.Resulted = false;
                        break;
                }
                jobInfoList.Add(jobInfo);
            }
            return jobInfoList;
        }

        /// <summary>
        /// Maps a parameter to a string: model objects by ElementId, strings as they are, and int
        /// and bool through ToString. Null and any other type become an empty string; for example,
        /// int 5 gives "5" and true gives "True".
        /// </summary>
        private string GetParameterValue(object parameter) {
            if (parameter == null) {
                return "";
            }
            ModelBase model = parameter as ModelBase;
            if (model != null) {
                return model.ElementId.ToString();
            }
            string text = parameter as string;
            if (text != null) {
                return text;
            }
            if (parameter is int) {
                return ((int)parameter).ToString();
            }
            if (parameter is bool) {
                return ((bool)parameter).ToString();
            }
            return "";
        }

        /// <summary>
        /// Writes a short debug summary for each job whose matching entries are all finished.
        /// Nothing is logged when there is no job id filter or the map is empty.
        /// </summary>
        private void GetJobListLogger(Dictionary<string, JobInfo[]> jobList) {
            if (jobList == null || jobList.Count == 0) {
                return;
            }
            if (string.IsNullOrEmpty(jobId)) {
                return;
            }

            foreach (KeyValuePair<string, JobInfo[]> entry in jobList) {
                if (entry.Value == null || entry.Value.Length == 0) {
                    continue;
                }
                bool allFinished = true;
                bool targetFound = false;
                foreach (JobInfo jobInfo in entry.Value) {
                    // An entry matches when its id is empty or begins with the filter, so filter
                    // "J1" also matches "J10" and "J1-2".
                    if (string.IsNullOrEmpty(jobInfo.JobId) || jobInfo.JobId.StartsWith(jobId)) {
                        targetFound = true;
                        if (!jobInfo.Resulted || jobInfo.Status == EventActionStatus.Running) {
                            allFinished = false;
                        }
                    }
                }
                // A job is logged only if at least one entry matched and every matched entry is
                // Resulted and not Running. Since live frames always report Running, only
                // log-derived entries can qualify.
                if (!allFinished || !targetFound) {
                    continue;
                }

                // Only the job's first entry is summarized. A non-null HappenedException, even an
                // empty string, is reported as an exception message instead of success.
                JobInfo firstJob = entry.Value[0];
                Logger.StartLogging("GetJobListLogger");
                Logger.DebugLogging(DLevel.DEBUG, "JobInfo jobId     : " + firstJob.JobId);
                Logger.DebugLogging(DLevel.DEBUG, "JobInfo Name      : " + firstJob.Name);
                if (firstJob.HappenedException != null) {
                    Logger.DebugLogging(DLevel.DEBUG, "Exception Message : " + firstJob.HappenedException);
                } else {
                    Logger.DebugLogging(DLevel.DEBUG, "Job Result        : Success");
                }
                Logger.CompleteLogging("GetJobListLogger");
            }
        }
        #endregion
    }


    /// <summary>
    /// GetProductVersion
    /// </summary>
    internal class GetProductVersion {

        /// <summary>
        /// Registry subkey path under HKEY_LOCAL_MACHINE, opened read-only to fetch the InstallDir
        /// value.
        /// </summary>
        private readonly string regRootPath = @"SOFTWARE\CALTETIX\PVM";


        /// <summary>
        /// Constructor
        /// </summary>
        public GetProductVersion() {
        }

        /// <summary>
        /// Invoke
        /// </summary>
        /// <returns>VersionInfo value</returns>
        public string Invoke() {
            // Stays empty if no matching attribute is found, and becomes the localized failure
            // text if any step throws.
            string productVersion = "";
            string methodName = "GetProductVersion";
            System.IO.FileStream fileStream = null;
            System.Xml.XmlTextReader reader = null;
            try {
                Logger.StartLogging(methodName);

                // ReadRegistrature
                string installDir = "";
                // OpenSubKey returns null when the key is missing. Calling GetValue on it then
                // throws, which the catch below turns into the failure text.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regRootPath)) {
                    installDir = ((string)key.GetValue("InstallDir"));
                }

                //Connecter from Web.Config to Copyright tag is reading
                string filePath = installDir + "\\Provisioning\\web.config";
                // The configuration file path is built from the install directory. A missing file
                // or directory makes this constructor throw, which is handled by the same catch.
                fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                reader = new XmlTextReader(fileStream);
                // With a null resolver, the reader does not fetch external DTDs or entities while
                // parsing.
                reader.XmlResolver = null;
                while (reader.Read()) {
                    reader.MoveToContent();

                    if (reader.NodeType == System.Xml.XmlNodeType.Element
                        && reader.HasAttributes) {
                        bool copyrightFound = false;
                        while (reader.MoveToNextAttribute()) {
                            // for attribute="copyright"
                            if (copyrightFound == false
                                && reader.Value.ToLower() == "copyright") {
                                copyrightFound = true;
                            } else if (copyrightFound) {
                                productVersion = reader.Value;
                                break;
                            }
                        }
                        if (!String.IsNullOrEmpty(productVersion)) {
                            break;
                        }
                    }
                }
            } catch (System.Exception e) {
                // catch all exceptions
                Logger.ExceptionLogging(e);
                productVersion = Resource.FailedToGetVersion;
            } finally {
                // Reader and stream are closed in finally, so the file handle is released whether
                // reading succeeded or failed.
                if (reader != null) {
                    reader.Close();
                }
                if (fileStream != null) {
                    fileStream.Close();
                }
                Logger.CompleteLogging(methodName);
            }

            return productVersion;
        }
    }

    /// <summary>
    /// GetPvmProductVersion
    /// </summary>
    internal class GetPvmProductVersion {
        private readonly string regRootPath = @"SOFTWARE\CALTETIX\PVM";

        /// <summary>
        /// Constructor
        /// </summary>
        public GetPvmProductVersion() {
        }

        /// <summary>
        /// Invoke
        /// </summary>
        /// <returns>Pvm Product Version</returns>
        public string Invoke() {

            // Returned empty when reading fails, because the catch only logs. If the key exists
            // but the value is absent, the cast of null leaves it null instead.
            string PVMVersion = "";
            string MethodName = "GetPvmProductVersion";

            try {
                Logger.StartLogging(MethodName);

                // ReadRegistrature
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regRootPath)) {
                    // Reads the Version value from the same registry key whose InstallDir
                    // GetProductVersion uses, rather than parsing a file.
                    PVMVersion = (string)key.GetValue("Version");
                    Logger.DebugLogging(DLevel.INFO, "--- PVMVersion : " + PVMVersion);
                }

            } catch (System.Exception e) {
                // catch all exceptions
                Logger.ExceptionLogging(e);
            } finally {
                Logger.CompleteLogging(MethodName);
            }

            return PVMVersion;
        }
    }

    /// <summary>
    /// Enumerate Manager for all failure
    /// </summary>
    internal class EnumerateFailureManager : OperationContract<IEnumerable<Manager>> {

        /// <summary>
        /// Authority
        /// </summary>
        protected override UserAccountType Authority {
            get {
                return UserAccountType.ReadOnlyUser;
            }
        }

        /// <summary>
        /// Logging
        /// </summary>
        protected override bool Logging {
            get {
                return false;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public EnumerateFailureManager()
            : base() {
        }

        /// <summary>
        /// InvokeImpl
        /// </summary>
        /// <return>Manager array</return>
        protected override IEnumerable<Manager> InvokeImpl() {
            // Collects managers whose connection is neither running nor retrying, except VM server
            // managers that are filtered out below.
            List<Manager> failureManager = new List<Manager>();
            // This transaction is only read from and is never committed.
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                ManagerDao managerdao = session.GetDao<ManagerDao>();
                MachineDao machineDao = session.GetDao<MachineDao>();
                // Running and RetryRunning count as healthy and are skipped; every other
                // connection status is a candidate for the failure list.
                foreach (Manager manager in managerdao.Enumerate()) {
                    if (manager.ConnectionStatus == ConnectionStatus.Running || manager.ConnectionStatus == ConnectionStatus.RetryRunning) {
                        continue;
                    }
                    // A VM server manager is excluded when its host machine record is missing, or
                    // when it is Connecting while the host's event policy status is anything but
                    // Invalid. For example, Connecting with an Invalid policy is still reported as
                    // a failure.
                    if (ManagerUtility.IsVMServerManager(manager)) {
                        Machine installedMachine = machineDao.Read(manager.InstalledMachineId);
                        if (installedMachine == null
                            || (installedMachine.EventPolicyStatus != EventPolicyStatus.Invalid
                                && manager.ConnectionStatus == ConnectionStatus.Connecting)) {
                            continue;
                        }
                    }
                    failureManager.Add(manager);
                }
            }
            return failureManager;
        }
    }

    /// <summary>
    /// Update detect others manager.
    /// </summary>
    internal class UpdateRefreshAllTarget : OperationContract<object> {

        /// <summary>
        /// Key under which the input map is stored in ParameterList.
        /// </summary>
        private string keywords = "managerRefreshInfo";

        /// <summary>
        /// Maps each manager id to its wanted RefreshAllTarget flag; the same keys are the ids that
        /// get locked.
        /// </summary>
        Dictionary<Guid, bool> refreshInfoList;

        /// <summary>
        /// Authority
        /// </summary>
        protected override UserAccountType Authority {
            get {
                return UserAccountType.Administrators;
            }
        }

        /// <summary>
        /// Constructor for EnableAllManager
        /// </summary>
        internal UpdateRefreshAllTarget(Dictionary<Guid, bool> managerRefreshInfo) {
            // The same map is stored in ParameterList and kept in the field that InvokeImpl reads.
            ParameterList[keywords] = managerRefreshInfo;
            refreshInfoList = managerRefreshInfo;
        }

        /// <summary>
        /// InvokeImpl
        /// </summary>
        /// <return>Result</return>
        protected override object InvokeImpl() {
            // Lock Resource
            Reservation[] manageResource =
                LockResource(refreshInfoList.Keys.ToArray<Guid>());

            // Every requested manager is locked before the transaction opens. The finally releases
            // those locks even when a read throws or Commit fails.
            try {
                using (Transaction session = Cmdb.Default.GetTransaction()) {
                    ManagerDao daomanager = session.GetDao<ManagerDao>();

                    foreach (Guid objId in refreshInfoList.Keys) {

                        Manager updateManager = daomanager.Read(objId);

                        // A missing manager throws before Commit is reached, so this call never
                        // commits a partial set of updates.
                        if (updateManager == null) {
                            throw new ArgumentNullException(
                                string.Format(CultureInfo.InvariantCulture,
                                    Resource.ArgumentExceptionMessage, "manager"));
                        }
                        // Managers that already hold the wanted flag are skipped, so only real
                        // changes reach Update.
                        if (updateManager.RefreshAllTarget == refreshInfoList[objId]) {
                            continue;
                        }
                        // Update
                        updateManager.RefreshAllTarget = refreshInfoList[objId];
                        daomanager.Update(updateManager);
                    }
                    session.Commit();
                }
            } finally {
                UnlockResource(manageResource);
            }
            // The operation has no result value; callers receive null.
            return null;
        }
    }

    /// <summary>
    /// Add NetworkSetting to VmGroup.
    /// </summary>
    internal class ConnectNetworkSettingToGroup : OperationContract<object> {

        /// <summary>
        /// Group id captured in the constructor so that TargetResourceIdList can report it with
        /// ServerGroup as the target resource type.
        /// </summary>
        private Guid targetGroupId = Guid.Empty;

        private const string groupIdParamKey = "groupId";
        private const string networkSettingListParamKey = "networkSettings";

        /// <summary>
        /// Authority
        /// </summary>
        protected override UserAccountType Authority {
            get {
                return UserAccountType.Administrators;
            }
        }

        /// <summary>
        /// CheckRolePermission
        /// </summary>
        protected override bool CheckRolePermission {
            get {
                return true;
            }
        }

        /// <summary>
        /// Privilege Keyword
        /// </summary>
        protected override string PrivilegeKeyword {
            get {
                return "propertynetworksettingtogroup";
            }
        }

        /// <summary>
        /// TargetResourceIdList
        /// </summary>
        protected override List<Guid> TargetResourceIdList {
            get {
                return new List<Guid> { targetGroupId };
            }
        }

        /// <summary>
        /// TargetResourceType
        /// </summary>
        protected override ElementType TargetResourceType {
            get {
                return ElementType.ServerGroup;
            }
        }

        /// <summary>
        /// UseEvent
        /// </summary>
        protected override bool UseEvent {
            get {
                return true;
            }
        }

        /// <summary>
        /// Constructor for ConnectNetworkSettingToGroup
        /// </summary>
        public ConnectNetworkSettingToGroup(Guid groupId, List<NetworkSetting> networkSettings) {
            // Chained assignment stores the group id in both the field and ParameterList.
            ParameterList[groupIdParamKey] = targetGroupId = groupId;
            ParameterList[networkSettingListParamKey] = networkSettings;
        }

        /// <summary>
        /// InvokeImpl
        /// </summary>
        /// <return>Result</return>
        protected override object InvokeImpl() {
            List<NetworkSetting> networkSetting = ParameterList[networkSettingListParamKey]
                as List<NetworkSetting>;

            string serverGroupName = string.Empty;
            Reservation[] manageResourceInfo = null;
            // Locking on the server type object serializes this operation with any other code in
            // the process that locks the same object. As a result, two connects cannot interleave
            // their duplicate checks and creates.
            lock (typeof(UniversalConnectorServer)) {
                try {
                    // Create Session
                    using (Transaction session = Cmdb.Default.GetTransaction()) {
                        NetworkSettingDao networkSettingDao = session.GetDao<NetworkSettingDao>();
                        ServerGroupDao serverGroupDao = session.GetDao<ServerGroupDao>();
                        NetworkDao networkDao = session.GetDao<NetworkDao>();
                        VlanDefinitionDao vlanDao = session.GetDao<VlanDefinitionDao>();

                        Dictionary<int, List<NetworkSetting>> beforeNetworkSettingDic = new Dictionary<int, List<NetworkSetting>>();
                        // This first read only supplies the identifier to lock. The group is read
                        // again after locking, so the later checks use its state at lock time.
                        ServerGroup tenantGroupLogger = serverGroupDao.Read((Guid)ParameterList[groupIdParamKey]);
                        if (tenantGroupLogger == null) {
                            throw new ArgumentException(
                                string.Format(Culture, Resource.ArgumentExceptionMessageServerNotFound));
                        }
                        manageResourceInfo = LockResource(new Guid[] { tenantGroupLogger.Identifier });
                        ServerGroup tenantGroup = serverGroupDao.Read((Guid)ParameterList[groupIdParamKey]);
                        if (tenantGroup == null) {
                            throw new ArgumentException(
                                string.Format(Culture, Resource.ArgumentExceptionMessageServerNotFound));
                        }
                        // Name is kept outside the transaction for the event history message
                        // written after the lock is released.
                        serverGroupName = tenantGroup.Name;
                        // (this version's general group and its models take networks where another version's tenant groups did)
                        if (tenantGroup.Type != ServerGroupType.TenantRootGroup && tenantGroup.Type != ServerGroupType.TenantGroup && tenantGroup.Type != ServerGroupType.VirtualTenant
                            && tenantGroup.Type != ServerGroupType.General && !ZenvoNor.Utility.IsModel(tenantGroup.Type)) {
                            // Only tenant root, tenant, virtual tenant, general and model groups
                            // may take network settings; other group types are rejected by name.
                            throw new ArgumentException(
                                string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, tenantGroup.Name));
                        }
                        // Check TenantGroup
                        bool isVirtualTenant = tenantGroup.Type == ServerGroupType.VirtualTenant;
                        // A tenant root with a plain ServerGroup child is rejected. A
                        // VirtualTenant child makes the whole root count as a virtual tenant and
                        // ends the scan, so children after it are not checked.
                        if (tenantGroup.Type == ServerGroupType.TenantRootGroup) {
                            foreach (ServerGroup childGroup in serverGroupDao.Enumerate(tenantGroup)) {
                                if (childGroup.Type == ServerGroupType.ServerGroup) {
                                    throw new ArgumentException(
                                        string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, tenantGroup.Name));
                                }
                                if (childGroup.Type == ServerGroupType.VirtualTenant) {
                                    isVirtualTenant = true;
                                    break;
                                }
                            }
                        }
                        // The group's existing settings are bucketed by NIC number for the per-NIC
                        // conflict checks below.
                        foreach (NetworkSetting currentNetworkSetting in networkSettingDao.Enumerate(tenantGroup)) {
                            if (!beforeNetworkSettingDic.ContainsKey(currentNetworkSetting.NicNumber)) {
                                beforeNetworkSettingDic.Add(currentNetworkSetting.NicNumber, new List<NetworkSetting>());
                            }
                            beforeNetworkSettingDic[currentNetworkSetting.NicNumber].Add(currentNetworkSetting);
                        }

                        // Each requested setting is checked only against the settings that already
                        // existed on the same NIC. Settings within one request are not compared
                        // with each other here.
                        foreach (NetworkSetting registerNetworkSetting in networkSetting) {
                            Network logger = null;
                            bool newFlag = false;
                            List<string> switchNameList = new List<string>();
                            // An empty network id means a direct connection. A new network and its
                            // single VLAN are created from the request instead of referencing an
                            // existing network.
                            if (registerNetworkSetting.Network.Identifier == Guid.Empty) {
                                newFlag = true;
                                //direct connection
                                CheackAvailableSwitch(session, registerNetworkSetting);
                            } else {
                                logger = networkDao.Read(registerNetworkSetting.Network.Identifier);
                                if (logger == null) {
                                    throw new ArgumentException(
                                        string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Network"));
                                }
                                // For virtual tenants, collects the distinct lowercased names of
                                // physical or virtual switches used by the chosen network's VLANs.
                                // isAvailableNetwork then compares existing settings against this
                                // list.
                                if (isVirtualTenant) {
                                    foreach (VlanDefinition vlanLogger in vlanDao.Enumerate(logger)) {
                                        if (vlanLogger.SwitchType == NetworkDeviceType.PhysicalSwitchDevice || vlanLogger.SwitchType == NetworkDeviceType.VirtualSwitchDevice) {
                                            if (!string.IsNullOrEmpty(vlanLogger.SwitchName)
                                                && !switchNameList.Contains(vlanLogger.SwitchName.ToLower())) {
                                                switchNameList.Add(vlanLogger.SwitchName.ToLower());
                                            }
                                        }
                                    }
                                }
                            }

                            if (beforeNetworkSettingDic.ContainsKey(registerNetworkSetting.NicNumber)) {
                                foreach (NetworkSetting beforeNetworkSetting in beforeNetworkSettingDic[registerNetworkSetting.NicNumber]) {
                                    // The same existing network on the same NIC is rejected as a
                                    // duplicate. New direct networks skip this test because their
                                    // id is still empty.
                                    if (!newFlag && beforeNetworkSetting.Network.Identifier == registerNetworkSetting.Network.Identifier) {
                                        throw new ArgumentException(
                                            string.Format(Culture, Resource.ExecuteExceptionNotUnique));
                                    }
                                    // An existing setting on this NIC that uses a switch outside
                                    // the collected list blocks the request. With an empty list,
                                    // as for non-virtual tenants or new direct networks, this
                                    // check always passes.
                                    if (!isAvailableNetwork(switchNameList, beforeNetworkSetting)) {
                                        throw new ArgumentException(
                                            string.Format(Culture, Resource.ExecuteExceptionAlreadyRegisteredNicToNetworkName, registerNetworkSetting.NicNumber));
                                    }
                                    // Check connecting phisical nic
                                    if (newFlag
                                        && beforeNetworkSetting.Network.DirectFlag
                                        && (registerNetworkSetting.VlanDefinitions[0].SwitchName == beforeNetworkSetting.VlanDefinitions[0].SwitchName)) {
                                        // When both are direct networks on the same switch, an
                                        // equal primary VLAN id is a duplicate. Otherwise both
                                        // settings must have TagType set; e.g., VLAN ids 10 and 20
                                        // on one switch pass only if both are tagged.
                                        if (registerNetworkSetting.VlanDefinitions[0].PrimaryId == beforeNetworkSetting.VlanDefinitions[0].PrimaryId) {
                                            throw new ArgumentException(
                                                string.Format(Culture, Resource.ExecuteExceptionNotUnique));
                                        }
                                        if (!registerNetworkSetting.TagType || !beforeNetworkSetting.TagType) {
                                            throw new ArgumentException(
                                                string.Format(Culture, Resource.ErrorTagTypeSetting));
                                        }
                                    }
                                }
                            }

                            // The new network is forced to direct, and its first VLAN definition
                            // is linked to the new network id before being stored.
                            // CheackAvailableSwitch has already ensured exactly one definition
                            // exists.
                            if (newFlag) {
                                logger = registerNetworkSetting.Network;
                                logger.DirectFlag = newFlag;
                                networkDao.Create(logger);

                                registerNetworkSetting.VlanDefinitions[0].NetworkId = logger.Identifier;
                                vlanDao.Create(registerNetworkSetting.VlanDefinitions[0]);
                            }

                            // Every setting, new or existing, is connected to the group on its NIC
                            // number with its own tag type.
                            networkDao.Connect(tenantGroup, logger, registerNetworkSetting.NicNumber, registerNetworkSetting.TagType);
                        }
                        // Commit is reached only after every requested setting has passed its
                        // checks and been connected.
                        session.Commit();
                    }
                } finally {
                    // manageResourceInfo is still null here if an exception occurred before
                    // LockResource ran.
                    UnlockResource(manageResourceInfo);
                }
            }
            // The history event is written after the lock is released, and only on success because
            // any exception skips it.
            InformationLog(EventHistoryLevel.INFO, 
                           ActionLog.GetMessageWithTarget(EventData.EventHistory, 
                                                          Resource.TargetNetworkSetting, serverGroupName, 
                                                          Resource.ActionUpdate));
            return null;
        }

        #region private method
        /// <summary>
        /// Validates a direct-connection request. It must carry exactly one VLAN definition, and
        /// that definition's switch must match a managed network device of the same type and exact
        /// name whose sub-status is not marked lost.
        /// </summary>
        private void CheackAvailableSwitch(Transaction session, NetworkSetting networkSetting) {
            NetworkDeviceDao networkDeviceDao = session.GetDao<NetworkDeviceDao>();

            NetworkDevice networkDeviceLogger = null;
            if (networkSetting.VlanDefinitions == null || networkSetting.VlanDefinitions.Count != 1) {
                throw new ArgumentException(
                    string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Vlan"));
            }
            foreach (NetworkDevice currentNetworkDevice in networkDeviceDao.Enumerate()) {
                if (currentNetworkDevice.ManagedStatus == ManagedStatus.Managed
                    && currentNetworkDevice.Type == networkSetting.VlanDefinitions[0].SwitchType
                    && currentNetworkDevice.Name == networkSetting.VlanDefinitions[0].SwitchName) {
                    networkDeviceLogger = currentNetworkDevice;
                    break;
                }
            }
            if (networkDeviceLogger == null) {
                throw new ArgumentException(
                    string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Switch"));
            }
            // Bitwise test of the sub-status flags: the device is refused when all
            // ConfirmationNecessaryLost bits are set, whatever the other bits hold.
            if ((networkDeviceLogger.ManagedSubStatus & ManagedSubStatus.ConfirmationNecessaryLost) == ManagedSubStatus.ConfirmationNecessaryLost) {
                throw new ArgumentException(
                    string.Format(Culture, Resource.ArgumentExceptionMessageLostOrDeletePending, networkDeviceLogger.Name));
            }
        }
        
        /// <summary>
        /// Returns true when the switch list is empty. Otherwise it returns false if any physical
        /// or virtual switch VLAN of the existing setting names a switch, compared in lowercase,
        /// that is absent from the list. Empty switch names and other switch types are ignored.
        /// </summary>
        private bool isAvailableNetwork(List<string> switchNameList, NetworkSetting currentNetworkSetting) {
            if (currentNetworkSetting == null) {
                throw new ArgumentException(
                    string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Network"));
            }
            if (switchNameList == null || switchNameList.Count == 0) {
                return true;
            }
            foreach (VlanDefinition vlan in currentNetworkSetting.VlanDefinitions) {
                if (vlan.SwitchType == NetworkDeviceType.PhysicalSwitchDevice || vlan.SwitchType == NetworkDeviceType.VirtualSwitchDevice) {
                    if (!string.IsNullOrEmpty(vlan.SwitchName) && !switchNameList.Contains(vlan.SwitchName.ToLower())) {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion
    }


    /// <summary>
    /// Create NetworkSetting.
    /// </summary>
    internal class CreateNetworkSetting : OperationContract<NetworkSetting> {

        /// <summary>
        /// Caller's setting. Its Network object is reused in the stored copy, so the DirectFlag
        /// cleared below also shows on the value returned.
        /// </summary>
        private NetworkSetting networkSetting;
        /// <summary>
        /// Tag keyword text; null or empty means no tags are created.
        /// </summary>
        private string keyword;

        /// <summary>
        /// Authority
        /// </summary>
        protected override UserAccountType Authority {
            get {
                return UserAccountType.Administrators;
            }
        }

        /// <summary>
        /// UseEvent
        /// </summary>
        protected override bool UseEvent {
            get {
                return true;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="networkSetting">NetworkSetting</param>
        /// <param name="tag">keyword</param>
        public CreateNetworkSetting(NetworkSetting networkSetting, string tag) {
            this.networkSetting = networkSetting;
            this.keyword = tag;
        }

        /// <summary>
        /// Validate Parameters.
        /// </summary>
        protected override void ValidateParameter() {

            if (networkSetting == null) {
                throw new ArgumentException(
                    string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "NetworkSetting"));
            }
            if (networkSetting.Network == null) {
                throw new ArgumentException(
                    string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Network"));
            }
            
            // The name is checked against the network name rules; a null or empty name is reported
            // as Name in the message.
            if (!Utility.StringChecke(Utility.StringCheckType.NetworkName, networkSetting.Network.Name)) {
                throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageDataIsTooLong,
                    String.IsNullOrEmpty(networkSetting.Network.Name) ? "Name" : networkSetting.Network.Name));
            }

            // チェック追加
            if (networkSetting.ExistVTNSetting
                && String.IsNullOrEmpty(networkSetting.VirtualTenantNetworkSetting.VirtualTenantNetworkName) 
                && !Utility.StringChecke(Utility.StringCheckType.VtnName, networkSetting.Network.Name)) {
                    // When a VTN setting lacks its own VTN name, the network name must also pass
                    // the VTN name rule.
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageDataIsTooLong,
                    String.IsNullOrEmpty(networkSetting.Network.Name) ? "Name" : networkSetting.Network.Name));
            }
        }

        /// <summary>
        /// InvokeImpl
        /// </summary>
        /// <return>NetworkSetting</return>
        protected override NetworkSetting InvokeImpl() {
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                TagDao tagDao = session.GetDao<TagDao>();
                var networkDao = session.GetDao<NetworkDao>();
                var networkSettingDao = session.GetDao<NetworkSettingDao>();
                var serverGroupDao = session.GetDao<ServerGroupDao>();

                // Network names must be unique, ignoring case, among non-direct networks. Direct
                // networks are ignored, so a new name may match one of them.
                foreach (Network networkLogger in networkDao.Enumerate()) {
                    if (!networkLogger.DirectFlag && networkLogger.Name.ToLower() == networkSetting.Network.Name.ToLower()) {
                        throw new ArgumentException(
                            string.Format(Culture, Resource.ArgumentExceptionMessageAlreadyRegistered, networkSetting.Network.Name));
                    }
                }

                ServerGroup tenant = null;
                // A tenant id, when given, must resolve to a tenant group, which is attached to
                // the new network after creation.
                if (!string.IsNullOrEmpty(networkSetting.Network.TenantId)) {
                    tenant = ProfileUtility.GetTenant(session, networkSetting.Network.TenantId);
                    if (tenant == null) {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                    }
                }

                var generateNetworkSetting = new NetworkSetting();
                generateNetworkSetting.Network = networkSetting.Network;
                // Networks created here are never direct, unlike those created by
                // ConnectNetworkSettingToGroup.
                generateNetworkSetting.Network.DirectFlag = false;

                // VLAN, firewall and router entries are rebuilt through NetworkUtility rather than
                // copied, and firewall entries without a name are dropped.
                foreach (VlanDefinition vlan in NetworkUtility.GenerateVLANDefinition(session, networkSetting.VlanDefinitions)) {
                    generateNetworkSetting.VlanDefinitions.Add(vlan);
                }
                foreach (FirewallSetting firewalSetting in NetworkUtility.GenerateFirewallSetting(session, networkSetting.FirewallSettings)) {
                    if (!string.IsNullOrEmpty(firewalSetting.FirewallName)) {
                        generateNetworkSetting.FirewallSettings.Add(firewalSetting);
                    }
                }

                generateNetworkSetting.VirtualTenantNetworkSetting = NetworkUtility.GenerateVirtualTenantNetworkSetting(networkSetting.VirtualTenantNetworkSetting);
                foreach (RouterDefinition routerDefinition in NetworkUtility.GenerateRouterDefinitions(session, networkSetting.RouterDefinitions, networkSetting.ExistVTNSetting)) {
                    generateNetworkSetting.RouterDefinitions.Add(routerDefinition);
                }
                
                // The setting is stored first; the IP pools, tenant attach and tags that follow
                // all use the network identifier.
                networkSettingDao.Create(generateNetworkSetting);

                NetworkUtility.GenarateIpAddressPool(session, generateNetworkSetting.Network, networkSetting.IpAddressPools);

                if (tenant != null) {
                    serverGroupDao.Attach(tenant, generateNetworkSetting.Network.Identifier);
                }

                //tag
                if (!string.IsNullOrEmpty(keyword)) {
                    // Tags are created from the keyword text against the new network's identifier
                    // with the Network element type.
                    var tags = Tag.CreateFromKeywords(this.keyword, generateNetworkSetting.Network.Identifier,
                                                      ElementType.Network);
                    foreach (Tag item in tags) {
                        tagDao.Create(item);
                    }
                }

                // Commit is reached only after every create, attach and tag step has succeeded.
                session.Commit();

            }
            // The event is logged after the transaction closes, and the method returns the
            // caller's object, not generateNetworkSetting.
            InformationLog(EventHistoryLevel.INFO, 
                           ActionLog.GetMessageWithTarget(EventData.EventHistory, 
                                                          Resource.TargetLogicalNetwork, 
                                                          networkSetting.Network.Name, 
                                                          Resource.ActionCreate));
            return networkSetting;
        }
    }
}
