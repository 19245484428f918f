/*
 * Runs diagnostics for a host managed through vCenter: the manager connection, the host's
 * connection state, the datastores to check, and hardware status taken from triggered alarms. The
 * vCenter connection and host object are cached in fields and created on demand, so the methods
 * share them. CheckManagerDiag opens the connection, CheckOsDiag looks the host up again, and
 * GetCheckingDatastore and UpdateHardwarePartsStatusByAlarm reuse what exists. GetHostMount
 * dereferences HostFromVc directly, so one of those methods must have set it first.
 */
using System;
using System.Collections.Generic;
using VimApi;

using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using ZenvoNor.ConfigurationManagement.Dao;


namespace ZenvoNor.Provider.VM.VMware
{
    public class InvestigateVMServer : InvestigateVMServerOperation
    {
        /// <summary>
        /// Cached vCenter connection, reused by later diagnostic steps once set.
        /// </summary>
        private Connection vcConn;
        private HostSystem HostFromVc;

        public InvestigateVMServer( Manager manager, Manager VMServerManager, Machine VMServerMachine, InvestigateTargetType TargetType)
            : base(manager, VMServerManager, VMServerMachine, TargetType, 3600)
        {
        }

        protected override DatastoreHostMount GetHostMount(Datastore datastore)
        {
            return HostFromVc.GetHostMount(datastore);
        }

        protected override Datastore[] GetCheckingDatastore()
        {
            List<Datastore> dsList = new List<Datastore>();

            // The connection and the host are created only if no earlier diagnostic step has set
            // them.
            if (vcConn == null)
            {
                vcConn = GetConnection(Manager);
            }

            if (HostFromVc == null)
            {
                HostFromVc = FindHostSystem(vcConn, VMServerMachine);
            }

            SelectDataStoreSpec DSSpec = null;

            // A u2Compatible registry value of 0, or its absence (default 0), selects the
            // multipath-based selection; any other value selects the vCenter-managed one.
            if (RegistryUtility.TryGetDword("u2Compatible", 0) == 0)
            {
                DSSpec = new SelectMultipathInfoDataStoreSpec(HostFromVc, false);
            }
            else
            {
                DSSpec = new SelectVcManagedDataStoreSpec(HostFromVc, false);
            }

            dsList.AddRange(DSSpec.SharedDatastores);
            dsList.AddRange(DSSpec.NfsDatastores);

            // Shared and NFS datastores are always checked; non-shared ones are added unless
            // onlySharedStorageDiag is 1.
            if (onlySharedStorageDiag != 1)
            {
                dsList.AddRange(DSSpec.NotSharedDatastores);
            }
            
            // reject read only disk
            dsList.RemoveAll(IsReadOnly);
            // The RemoveAll above has already dropped read-only datastores from all three groups
            // before the array is built.
            return dsList.ToArray();
        }

        protected override void CheckManagerDiag()
        {
            try
            {
                vcConn = GetConnection(Manager);
                result = new InvestigateResult(true, Manager.ProductName);
            }
            catch (Exception e)
            {
                VMwareOperation.Trace.Log(e.Message);
                result = new InvestigateResult(false, Manager.ProductName);

                // The error names the manager by the first of host name, IP address and URL that
                // is available; with none of them, the resource string is used unformatted.
                if (!String.IsNullOrEmpty(Manager.HostName))
                {
                    result.ErrorMessage = String.Format(Resource.DiagNotConnectedSubsystem, Manager.HostName);
                }
                else if (Manager.IpAddress != null)
                {
                    result.ErrorMessage = String.Format(Resource.DiagNotConnectedSubsystem, Manager.IpAddress.ToString());
                }
                else if (Manager.Url != null)
                {
                    result.ErrorMessage = String.Format(Resource.DiagNotConnectedSubsystem, Manager.Url.ToString());
                }
                else
                {
                    result.ErrorMessage = Resource.DiagNotConnectedSubsystem;
                }
            }
        }

        protected override void CheckOsDiag()
        {
            if (vcConn == null)
            {
                vcConn = GetConnection(Manager);
            }
            // The host is looked up again even if cached, so the state check below uses a fresh
            // object.
            HostFromVc = FindHostSystem(vcConn, VMServerMachine);

            // A host that is not connected has its state recorded and skips the base OS checks;
            // e.g. a host vCenter reports as disconnected yields DISCONNECTED with the
            // DiagDisconnectedHost message.
            if (HostFromVc.RefreshConnectionState() != HostSystemConnectionState.connected)
            {
                ConnectionStatus connState = VMwareHostMachine.ConvertConnectionState(HostFromVc.ConnectionState);
                result.OSStatusResult = connState;

                if (connState == ConnectionStatus.DISCONNECTED)
                {
                    result.OSStatusResult = ConnectionStatus.DISCONNECTED;
                    result.ErrorMessage = String.Format(Resource.DiagDisconnectedHost, VMServerMachine.Name);
                }
                else if (connState == ConnectionStatus.NOT_RESPONDING)
                {
                    result.OSStatusResult = ConnectionStatus.NOT_RESPONDING;
                    result.ErrorMessage = String.Format(Resource.DiagNotConnectedHost, VMServerMachine.Name);
                }
                else
                {
                    result.OSStatusResult = ConnectionStatus.UNKNOWN;
                    result.ErrorMessage = "internal Error : " + VMServerMachine.Name;
                }
                return;
            }
            base.CheckOsDiag();
        }

        protected override void UpdateHardwarePartsStatusByAlarm()
        {
            // Without a host object from an earlier step, hardware status is left unchanged.
            if (HostFromVc == null)
            {
                return;
            }
            HostFromVc.RefreshTriggeredAlarmState();

            // With no triggered alarms, CPU, memory and environment are all set to idle directly.
            if (HostFromVc.TriggeredAlarmState == null || HostFromVc.TriggeredAlarmState.Length == 0)
            {
                DataAccessUtility.UpdateHardwarePartsStatus(Machine,
                    HardwarePartsStatusName.HardwarePartsStatusNameHardwarePartsCPU,
                    HardwarePartsState.HardwarePartsStateIdle);
                DataAccessUtility.UpdateHardwarePartsStatus(Machine,
                    HardwarePartsStatusName.HardwarePartsStatusNameHardwarePartsMemory,
                    HardwarePartsState.HardwarePartsStateIdle);
                DataAccessUtility.UpdateHardwarePartsStatus(Machine,
                    HardwarePartsStatusName.HardwarePartsStatusNameHardwarePartsEnvironment,
                    HardwarePartsState.HardwarePartsStateIdle);
                return;
            }
            // If there is no event monitor for this manager, or its alarm table is empty, nothing
            // is updated.
            EventMonitor monitor = EventManage.Instance.GetEventMonitor(Manager.Identifier);
            if (monitor == null)
            {
                return;
            }

            if (monitor.AlarmTable == null || monitor.AlarmTable.Count == 0)
            {
                return;
            }
            // Working table keyed by the three alarm identifiers this method handles; each entry
            // starts idle.
            Dictionary<string, HardwarePartsState> alarmTable = new Dictionary<string, HardwarePartsState>();
            alarmTable.Add("HostConnectionStateAlarm", HardwarePartsState.HardwarePartsStateIdle);
            alarmTable.Add("HostCpuUsageAlarm", HardwarePartsState.HardwarePartsStateIdle);
            alarmTable.Add("HostMemoryUsageAlarm", HardwarePartsState.HardwarePartsStateIdle);

            AlarmMappingDefinition mapping;
            // Each triggered alarm's key is looked up in the monitor's table; if it maps to one of
            // the three identifiers above, that entry becomes unknown. Alarms missing from the
            // monitor's table, or mapping to other identifiers, are ignored.
            foreach (AlarmState state in HostFromVc.TriggeredAlarmState)
            {
                if (state.alarm != null && !String.IsNullOrEmpty(state.alarm.Value))
                {
                    if (monitor.AlarmTable.ContainsKey(state.alarm.Value))
                    {
                        mapping = monitor.AlarmTable[state.alarm.Value];
                        if (alarmTable.ContainsKey(mapping.Identifier))
                        {
                            alarmTable[mapping.Identifier] = HardwarePartsState.HardwarePartsStateUnknown;
                        }
                    }
                }
            }

            HardwarePartsStatusName osName;
            foreach (KeyValuePair<string, HardwarePartsState> kvp in alarmTable)
            {
                // Only entries still idle are written; an entry marked unknown is traced and its
                // database status is left as it was. E.g. a triggered CPU usage alarm leaves the
                // CPU status untouched while memory is still written as idle.
                if (kvp.Value != HardwarePartsState.HardwarePartsStateIdle)
                {
                    VMwareOperation.Trace.Log(kvp.Key + " : " + kvp.Value);
                    continue;
                }
                // Identifiers that DbUtil.Convert maps to Unknown are skipped.
                osName = DbUtil.Convert(kvp.Key);
                if (osName == HardwarePartsStatusName.Unknown)
                {
                    continue;
                }
                DataAccessUtility.UpdateHardwarePartsStatus(Machine, osName, kvp.Value);
            }
        }
    }
}
