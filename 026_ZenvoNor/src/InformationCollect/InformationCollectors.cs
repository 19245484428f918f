using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Globalization;
using System.IO;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.InformationCollect
{
    /// <summary>
    /// Runs the information collection operations that the providers offer (collect all, a
    /// manager, a group, software, switches, storage, load balancers, firewalls; refresh all, a
    /// hardware device or machines) one after another, relaying their messages and progress.
    /// An operation its provider does not support is passed over; when none of the operations
    /// succeeded, the last failure is thrown. Cancel stops the running operation and the rest.
    /// </summary>
    public class InformationCollectors : IDisposable
    {
        private static readonly DebugLogger logger = new DebugLogger("InformationCollect%d.log");

        private readonly object thisLock = new object();
        private IOperation currentOperation;
        private bool isCanceled;
        private int totalProgress;

        public event EventHandler ProgressChanged;
        public event EventHandler<MessageEventArgs> MessageNotified;

        /// <summary>Progress of the LDAP user sync (022 SyncLDAPUser), 0 to 100.</summary>
        public event EventHandler Sync_ProgressChanged;
        private int syncProgress;

        /// <summary>The job that runs the collection (for the log).</summary>
        public string JobId { get; set; }

        /// <summary>Whether the collection runs for an asynchronous job.</summary>
        public bool IsAsyncJob { get; set; }

        public bool IsCanceled
        {
            get { return isCanceled; }
        }

        /// <summary>Progress of the whole collection, 0 to 100.</summary>
        public int TotalProgress
        {
            get { return totalProgress; }
        }

        public void Cancel()
        {
            IOperation op;
            lock (thisLock)
            {
                isCanceled = true;
                op = currentOperation;
            }
            if (op != null && op.CancelSupported && op.IsBusy)
            {
                op.Cancel();
            }
        }

        public void Dispose()
        {
            ProgressChanged = null;
            MessageNotified = null;
            Sync_ProgressChanged = null;
        }

        public int SyncProgress
        {
            get { return syncProgress; }
        }

        public void Cancel_SyncLDAP()
        {
            Cancel();
        }

        /// <summary>
        /// Binds to the directory of the LDAP settings that 053's LogOn reads (LdapConfig.xml in the
        /// folder of the registry's base\LDAP ConfigFilePath, else the conf folder) as the given user,
        /// and brings the user's CMDB account (an LDAP-certified one) up to date as LogOn does after
        /// an LDAP log-on: distinguished name, certification date, password; with the entry's
        /// "mail" and "description" (this tree's own choice of the attributes the account keeps).
        /// A cancel between the steps returns with IsCanceled set.
        /// </summary>
        public void SyncLDAPUser(SyncLDAPLoginUserInfo info)
        {
            string folder = ZenvoNor.Utility.GetStringRegistryValue(@"SOFTWARE\CALTETIX\PVM\base\LDAP", "ConfigFilePath", ZenvoNor.Utility.GetConfDirectoryPath());
            LdapConfig config = LdapConfig.ReadXml(folder, "LdapConfig.xml");
            if (config == null || !config.LDAP.General.Enable)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "LDAP authentication is not enabled ({0}).", Path.Combine(folder, "LdapConfig.xml")));
            }
            SetSyncProgress(10);

            Connection conn = config.LDAP.Connection;
            string userDn = string.Format(conn.UserDnPattern, info.LoginUserName);
            string mail = null;
            string description = null;
            if (isCanceled) { return; }
            AuthenticationTypes authenticationType = conn.LDAPType == LDAPType.ActiveDirectory ? AuthenticationTypes.Secure : AuthenticationTypes.FastBind;
            OutputDebugLogForTrace(DLevel.INFO, "SyncLDAPUser: bind to LDAP://{0}:{1} as {2}", conn.Host, conn.Port, userDn);
            using (DirectoryEntry entry = new DirectoryEntry(string.Format("LDAP://{0}:{1}/{2}", conn.Host, conn.Port, userDn), userDn, info.LoginPassword, authenticationType))
            {
                // Reading the entry binds with the user's password (Mono's DirectoryEntry has no NativeObject).
                entry.RefreshCache();
                mail = entry.Properties["mail"].Value as string;
                description = entry.Properties["description"].Value as string;
            }
            SetSyncProgress(50);

            if (isCanceled) { return; }
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.UserAccount dao = tran.GetDao<ConfigurationManagement.Dao.UserAccount>();
                UserAccount user = dao.Read(info.LoginUserName, UserType.Web);
                if (user == null || user.CertificationType == CertificationType.Local)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The CMDB holds no LDAP account {0}.", info.LoginUserName));
                }
                user.DomainName = userDn;
                user.CertificatedDate = DateTime.UtcNow;
                user.Password = Encoding.Encode(info.LoginPassword);
                if (mail != null) { user.EmailAddress = mail; }
                if (description != null) { user.Description = description; }
                dao.Update(user, true);
                tran.Commit();
            }
            Notify(new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, "The account {0} took the LDAP user {1}.", info.LoginUserName, userDn), EventHistoryLevel.Normal, 100));
            SetSyncProgress(100);
        }

        public void CollectAll()
        {
            Run("CollectAll", OperationFactory.CollectAll());
        }

        public void CollectAllSwitch()
        {
            Run("CollectSwitch", OperationFactory.CollectSwitch());
        }

        public void CollectAllStorage()
        {
            Run("CollectStorage", OperationFactory.CollectStorage());
        }

        public void CollectAllLoadBalancer()
        {
            Run("CollectLoadBalancer", OperationFactory.CollectLoadBalancer());
        }

        public void CollectAllFirewall()
        {
            Run("CollectFirewall", OperationFactory.CollectFirewall());
        }

        public void CollectManager(ZenvoNor.Model.Manager manager)
        {
            Run("CollectManager", new IOperation[] { OperationFactory.CollectManager(manager) });
        }

        public void CollectSoftware(ScenarioType scenarioType)
        {
            Run("CollectSoftware", OperationFactory.CollectSoftware(scenarioType));
        }

        public void CollectGroup(PhysicalGroup group, CollectTargetMap collectTargetRequest, CollectPriority priority)
        {
            OutputDebugLogForTrace(DLevel.DEBUG, "CollectGroup {0} (request = {1}, priority = {2})", group.Name, collectTargetRequest, priority);
            Run("CollectGroup", OperationFactory.CollectGroup(group));
        }

        public void RefreshAll()
        {
            Run("RefreshAll", OperationFactory.RefreshAll());
        }

        public void RefreshHardware(ModelBase hardwareDevice)
        {
            Run("RefreshHardware", OperationFactory.RefreshHardware(hardwareDevice));
        }

        /// <summary>
        /// Refreshes the machines through the operations for several machines and those for one
        /// machine, and sums up which divisions each machine got.
        /// </summary>
        public MultiActionResult RefreshMachine(ZenvoNor.Model.Machine[] machines, CollectTargetMap collectTargetRequest, CollectPriority priority, bool reserveMachineRequest)
        {
            OutputDebugLogForTrace(DLevel.DEBUG, "RefreshMachine {0} (request = {1}, priority = {2})", Utility.GetMachineNamesForLog(machines), collectTargetRequest, priority);
            List<IOperation> operations = new List<IOperation>(OperationFactory.RefreshMachines(machines, collectTargetRequest, reserveMachineRequest));
            foreach (ZenvoNor.Model.Machine machine in machines)
            {
                operations.AddRange(OperationFactory.RefreshMachine(machine, collectTargetRequest, reserveMachineRequest));
            }

            CollectResultManager results = new CollectResultManager();
            results.DebugLogger = this;
            Run("RefreshMachine", operations, op =>
            {
                results.IsFunctionAvailable = true;
                results.SumUpCollectResult(op as ICollectOperation);
            });
            return results.CollectResult;
        }

        /// <summary>
        /// Reads the machine's power and OS status from the first operation that answers, keeps
        /// them in the machine, and tells whether both are on.
        /// </summary>
        public bool IsAlive(ZenvoNor.Model.Machine machine)
        {
            foreach (IGetPowerStatus op in OperationFactory.GetPowerStatus(machine))
            {
                if (Invoke(op))
                {
                    machine.PowerStatus = op.PowerStatus;
                    break;
                }
            }
            foreach (IGetOperatingSystemStatus op in OperationFactory.GetOperatingSystemStatus(machine))
            {
                if (Invoke(op))
                {
                    machine.OperatingSystemStatus = op.OperatingSystemStatus;
                    break;
                }
            }
            OutputDebugLogForTrace(DLevel.DEBUG, "IsAlive {0}: PowerStatus = {1}, OperatingSystemStatus = {2}", machine.Name, machine.PowerStatus, machine.OperatingSystemStatus);
            return machine.PowerStatus == PowerStatus.ON && machine.OperatingSystemStatus == OperatingSystemStatus.ON;
        }

        public void OutputDebugLogForTrace(DLevel level, string messageFormat, params object[] args)
        {
            string message = string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", JobId, string.Format(CultureInfo.InvariantCulture, messageFormat, args));
            if (level <= DLevel.TRACETHROW) { logger.Error("{0}", message); }
            else if (level <= DLevel.WARNING) { logger.Warning("{0}", message); }
            else if (level <= DLevel.INFO) { logger.Info("{0}", message); }
            else if (level <= DLevel.DEBUG5) { logger.Trace("{0}", message); }
            else { logger.Verbose("{0}", message); }
        }

        private void Run(string name, IEnumerable<IOperation> operations)
        {
            Run(name, operations, null);
        }

        private void Run(string name, IEnumerable<IOperation> operations, Action<IOperation> succeeded)
        {
            List<IOperation> list = new List<IOperation>(operations);
            OutputDebugLogForTrace(DLevel.INFO, "{0}: {1} operation(s) [{2}]", name, list.Count, Utility.GetOperationNamesString(list.ToArray()));

            Exception failure = null;
            bool anySucceeded = false;
            for (int i = 0; i < list.Count; i++)
            {
                if (isCanceled) { break; }
                IOperation op = list[i];
                int index = i;
                EventHandler progress = delegate { SetProgress((index * 100 + op.ProgressPercentage) / list.Count); };
                op.ProgressChanged += progress;
                bool ok;
                try
                {
                    ok = Invoke(op);
                }
                finally
                {
                    op.ProgressChanged -= progress;
                }
                if (ok)
                {
                    anySucceeded = true;
                    if (succeeded != null) { succeeded(op); }
                }
                else if (op.Exception != null && !(op.Exception is NotSupportedException))
                {
                    failure = op.Exception;
                    Notify(new MessageEventArgs(op.Exception.Message, EventHistoryLevel.Warning, totalProgress));
                }
                SetProgress((i + 1) * 100 / list.Count);
            }

            if (!isCanceled && !anySucceeded && failure != null)
            {
                throw failure;
            }
        }

        /// <summary>Runs one operation; true when it ended without exception and was not canceled.</summary>
        private bool Invoke(IOperation op)
        {
            lock (thisLock)
            {
                if (isCanceled) { return false; }
                currentOperation = op;
            }
            op.MessageNotified += OperationMessageNotified;
            try
            {
                op.Invoke();
            }
            finally
            {
                op.MessageNotified -= OperationMessageNotified;
                lock (thisLock) { currentOperation = null; }
            }
            if (op.Exception != null)
            {
                OutputDebugLogForTrace(DLevel.WARNING, "{0} ({1}) failed: {2}", Utility.GetOperationNameString(op), Utility.GetOperationTargetNames(op), op.Exception.Message);
            }
            return !op.Canceled && op.Exception == null;
        }

        private void OperationMessageNotified(object sender, MessageEventArgs args)
        {
            Notify(args);
        }

        private void Notify(MessageEventArgs args)
        {
            EventHandler<MessageEventArgs> handler = MessageNotified;
            if (handler != null && args != null) { handler(this, args); }
        }

        private void SetSyncProgress(int value)
        {
            syncProgress = value;
            EventHandler handler = Sync_ProgressChanged;
            if (handler != null) { handler(this, EventArgs.Empty); }
        }

        private void SetProgress(int value)
        {
            if (value == totalProgress) { return; }
            totalProgress = value;
            EventHandler handler = ProgressChanged;
            if (handler != null) { handler(this, EventArgs.Empty); }
        }
    }
}
