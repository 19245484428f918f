/*
 * Diagnoses a VMware server machine in up to three stages and records the outcome in an
 * InvestigateResult. WorkerImpl first runs the manager check. It then runs the OS check, which
 * opens an ESX connection, and then the disk check, which reuses that connection to test write
 * access on each chosen datastore. A failed manager or OS stage ends the run early. The target
 * flags decide whether the OS and disk stages run, and the executedOs and executedDisk flags then
 * decide which hardware-part statuses are written back. Subclasses can replace each diagnosis
 * step, the datastore selection, the host-mount lookup and the alarm-based update.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public abstract class InvestigateVMServerOperation : EntityOperation, IInvestigateMachine
    {
        /// <summary>
        /// Registry value name read in the constructor. A value of 1, which is also the default
        /// when the value is absent, limits the disk check to shared and NFS datastores.
        /// </summary>
        private const string OnlySharedStorageDiag = "OnlySharedStorageDiag";

        protected Machine VMServerMachine;

        public Machine Machine
        {
            get
            {
                return VMServerMachine;
            }
        }

        /// <summary>
        /// Created by CheckManagerDiag and then filled in by the OS and disk stages, so
        /// CheckManagerDiag must run before either of them.
        /// </summary>
        protected InvestigateResult result;

        public InvestigateResult Result
        {
            get
            {
                return result;
            }
        }

        protected Manager VMServerManager;
        protected HostSystem Host;
        protected InvestigateTargetType targetType;

        /// <summary>
        /// Opened by CheckOsDiag and reused by CheckDiskDiag, which opens its own connection only
        /// when this is still null.
        /// </summary>
        protected Connection esxConn;

        /// <summary>
        /// Set by WorkerImpl just before the matching stage runs, so
        /// UpdateHardwarePartsStatusByResult writes only the statuses of stages that were
        /// attempted.
        /// </summary>
        private bool executedOs;
        private bool executedDisk;
        private string defaultPassword;
        protected int onlySharedStorageDiag;

        /// <summary>
        /// Always true, so WorkerImpl always runs CheckManagerDiag and result exists before the
        /// later stages write into it.
        /// </summary>
        protected bool CheckManager
        {
            get
            {
                return true;
            }
        }

        protected bool CheckOS
        {
            get
            {
                // True when targetType contains every bit of All or every bit of OperatingSystem.
                return ((this.targetType & InvestigateTargetType.All) == InvestigateTargetType.All)
                    || ((this.targetType & InvestigateTargetType.OperatingSystem) == InvestigateTargetType.OperatingSystem);
            }
        }

        protected bool CheckDisk
        {
            get
            {
                return ((this.targetType & InvestigateTargetType.All) == InvestigateTargetType.All)
                    || ((this.targetType & InvestigateTargetType.DiskReadWriteAccess) == InvestigateTargetType.DiskReadWriteAccess);
            }
        }


        public InvestigateVMServerOperation(Manager manager, Manager VMServerManager, Machine VMServerMachine, InvestigateTargetType targetType, int timeout)
            : base(manager, timeout)
        {
            this.VMServerManager = VMServerManager;
            this.VMServerMachine = VMServerMachine;
            this.targetType = targetType;

            // Password taken from the environment, or empty when unset. It is used together with
            // DEFAULT_USER for every host connection this class opens.
            this.defaultPassword = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");

            this.onlySharedStorageDiag = RegistryUtility.TryGetDword(OnlySharedStorageDiag, 1);
        }

        /// <summary>
        /// When the connection exposes exactly one host system, that host is taken directly. With
        /// none, several, or a null array, the host is searched for by the server machine through
        /// FindHostSystem.
        /// </summary>
        private HostSystem GetHostSystem()
        {
            HostSystem[] systems = HostSystem.FindAll(this.esxConn);
            if (systems != null && systems.Length == 1)
            {
                return systems[0];
            }

            return FindHostSystem(this.esxConn, this.VMServerMachine);
        }

        protected virtual VimApi.DatastoreHostMount GetHostMount(Datastore datastore)
        {
            return this.Host.GetHostMount(datastore);
        }

        /// <summary>
        /// Predicate for RemoveAll in GetCheckingDatastore. A datastore counts as read-only only
        /// when it still has a host after the refresh, a mount is found for this.Host, and the
        /// converted access mode is readOnly. A missing host or mount keeps the datastore in the
        /// check list.
        /// </summary>
        protected bool IsReadOnly(Datastore datastore)
        {
            // The host information is refreshed first so that the null test below reflects the
            // datastore's current mount state.
            datastore.RefreshHost();
            if (datastore.Host == null)
            {
                return false;
            }

            VimApi.DatastoreHostMount mount = this.GetHostMount(datastore);
            if (mount == null)
            {
                return false;
            }

            if (VMwareEnum.ConvertToHostMountMode(mount.mountInfo.accessMode) == HostMountMode.readOnly)
            {
                this.Logger.Trace1("{1} is read-only on {0}", this.VMServerMachine.Name, datastore.DatastoreInfo.name);
                return true;
            }
            return false;
        }

        protected virtual Datastore[] GetCheckingDatastore()
        {
            List<Datastore> ds = new List<Datastore>();

            SelectDataStoreSpec spec = null;
            // Registry flag u2Compatible: 0, the default, selects datastores by the host's
            // multipath info. Any other value selects them through the ESXi-managed spec, using
            // both the server machine and the host.
            if (RegistryUtility.TryGetDword("u2Compatible", 0) == 0)
            {
                spec = new SelectMultipathInfoDataStoreSpec(this.Host, false);
            }
            else
            {
                spec = new SelectEsxiManagedDataStoreSpec(this.VMServerMachine, this.Host, false);
            }
            // Shared and NFS datastores are always included. Non-shared ones are added only when
            // onlySharedStorageDiag is not 1; for example, a registry value of 0 adds them.
            ds.AddRange(spec.SharedDatastores);
            ds.AddRange(spec.NfsDatastores);

            if (this.onlySharedStorageDiag != 1)
            {
                ds.AddRange(spec.NotSharedDatastores);
            }
            // Read-only datastores are removed after all groups are collected, so no group can
            // bring one back into the write test.
            ds.RemoveAll(this.IsReadOnly);

            return ds.ToArray();
        }

        protected virtual void CheckManagerDiag()
        {
            // Passes true and the manager's product name. WorkerImpl reads IsManagerAvailable from
            // this object to decide whether to continue.
            this.result = new InvestigateResult(true, base.Manager.ProductName);
        }

        /// <summary>
        /// Connecting as DEFAULT_USER is the OS test itself. Success sets OK and keeps the
        /// connection in esxConn. A rejected login maps to AccountError, and any other exception
        /// maps to NG. Both failures set a message naming the server, and neither exception is
        /// rethrown.
        /// </summary>
        protected virtual void CheckOsDiag()
        {
            try
            {
                this.esxConn = TryGetConnection(this.VMServerManager, this.VMServerMachine, DEFAULT_USER, this.defaultPassword);
                this.result.OSStatusResult = ConnectionStatus.OK;
            }
            catch (VMwareInvalidLoginException exp)
            {
                VMwareOperation.Trace.Log(exp.Message);
                this.result.OSStatusResult = ConnectionStatus.AccountError;
                this.result.ErrorMessage = string.Format(Resource.DiagNotAuthenticateHost, this.VMServerMachine.Name);
            }
            catch (Exception exp)
            {
                VMwareOperation.Trace.Log(exp.Message);
                this.result.OSStatusResult = ConnectionStatus.NG;
                this.result.ErrorMessage = string.Format(Resource.DiagNotConnectedHost, this.VMServerMachine.Name);
            }
        }

        protected virtual void CheckDiskDiag()
        {
            // When the OS stage did not run, for example on a disk-only target, a new connection
            // is opened here. Exceptions from this call are not caught in this method.
            if (this.esxConn == null)
            {
                this.esxConn = TryGetConnection(this.VMServerManager, this.VMServerMachine, DEFAULT_USER, this.defaultPassword);
            }

            // Host must be set before GetCheckingDatastore, because the datastore specs and
            // GetHostMount read this.Host.
            this.Host = this.GetHostSystem();

            Host.RefreshName();
            Datastore[] datastores = GetCheckingDatastore();

            // When there is nothing to test, the result is Unknown rather than OK or NG, with a
            // message naming the server.
            if (datastores == null || datastores.Length == 0)
            {
                this.result.DiskResult = DiskAccessStatus.Unknown;
                this.result.ErrorMessage = string.Format(Resource.DiagNotCheckDatastore, this.VMServerMachine.Name);
                return;
            }

            // Registry value CheckDiskWebException, default 1, is passed on to CheckWritableDisk
            // as its web-exception handling flag.
            bool handleWebException = RegistryUtility.TryGetDword("CheckDiskWebException", 1) == 1;

            // The loop stops at the first datastore that is not writable and records NG together
            // with that datastore's name. A VMwareWebException counts as not writable. DiskResult
            // becomes OK only when every datastore returned Normal.
            foreach (Datastore datastore in datastores)
            {
                bool writable = false;
                try
                {
                    writable = this.Host.CheckWritableDisk(datastore, handleWebException) == GeneralStatus.Normal;
                }
                catch (VMwareWebException)
                {
                }

                if (writable)
                {
                    continue;
                }

                this.result.DiskResult = DiskAccessStatus.NG;
                this.result.ErrorMessage = string.Format(Resource.DiagFailedWriteDatastore, this.VMServerMachine.Name, datastore.DatastoreInfo.name);
                return;
            }
            this.result.DiskResult = DiskAccessStatus.OK;
        }

        /// <summary>
        /// Result-based statuses are written first, then the alarm-based hook runs; that hook does
        /// nothing in this class.
        /// </summary>
        private void UpdateHardwarePartsStatus()
        {
            UpdateHardwarePartsStatusByResult(this.Result);
            UpdateHardwarePartsStatusByAlarm();
        }

        private void UpdateHardwarePartsStatusByResult(InvestigateResult iResult)
        {
            if (this.executedOs)
            {
                DataAccessUtility.UpdateHardwarePartsStatus(this.Machine, HardwarePartsStatusName.OSStatus, DbUtil.Convert(iResult.OSStatusResult));
            }
            if (this.executedDisk)
            {
                DataAccessUtility.UpdateHardwarePartsStatus(this.Machine, HardwarePartsStatusName.DiskAccessStatus, DbUtil.Convert(iResult.DiskResult));
            }
        }

        protected virtual void UpdateHardwarePartsStatusByAlarm()
        {
        }

        /// <summary>
        /// Every exit path updates hardware statuses, sets progress to 100 and traces the four
        /// result fields, so callers see a finished run whichever stage stopped it. For example, a
        /// target that sets DiskReadWriteAccess but matches neither All nor OperatingSystem skips
        /// the OS stage, leaves executedOs false, and writes only the disk status.
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called");

            if (this.CheckManager)
            {
                this.CheckManagerDiag();
                if (!this.result.IsManagerAvailable)
                {
                    UpdateHardwarePartsStatus();
                    this.ProgressPercentage = 100;

                    VMwareOperation.Trace.Log("Manager : " + this.result.IsManagerAvailable);
                    VMwareOperation.Trace.Log("OS      : " + this.result.OSStatusResult);
                    VMwareOperation.Trace.Log("Disk    : " + this.result.DiskResult);
                    VMwareOperation.Trace.Log("Messege : " + this.result.ErrorMessage);
                    VMwareOperation.Trace.Log("ok");
                    return;
                }
            }

            if (this.CheckOS)
            {
                this.executedOs = true;
                this.CheckOsDiag();
                // Any OS status other than OK stops the run here, so the disk stage never runs
                // after a failed connection.
                if (this.result.OSStatusResult != ConnectionStatus.OK)
                {
                    UpdateHardwarePartsStatus();
                    this.ProgressPercentage = 100;

                    VMwareOperation.Trace.Log("Manager : " + this.result.IsManagerAvailable);
                    VMwareOperation.Trace.Log("OS      : " + this.result.OSStatusResult);
                    VMwareOperation.Trace.Log("Disk    : " + this.result.DiskResult);
                    VMwareOperation.Trace.Log("Messege : " + this.result.ErrorMessage);
                    VMwareOperation.Trace.Log("ok");
                    return;
                }
            }

            if (this.CheckDisk)
            {
                this.executedDisk = true;
                this.CheckDiskDiag();
            }

            UpdateHardwarePartsStatus();

            this.ProgressPercentage = 100;

            VMwareOperation.Trace.Log("Manager : " + this.result.IsManagerAvailable);
            VMwareOperation.Trace.Log("OS      : " + this.result.OSStatusResult);
            VMwareOperation.Trace.Log("Disk    : " + this.result.DiskResult);
            VMwareOperation.Trace.Log("Messege : " + this.result.ErrorMessage);
            VMwareOperation.Trace.Log("ok");
        }
    }
}
