/*
 * Removes, or for a replace cancel switches off monitoring of, a physical machine's registration
 * in the server-management service reached through EsmProvider, as one step of a job. Invoke
 * returns normally in each of these cases: a null machine, a virtual machine, the service not
 * installed, a machine not set up for entry, no job in the call context, or no usable monitoring
 * IP. A failed connection is reported as a status before Invoke logs out and returns.
 * CancelProcess takes one of two branches based on the job's request status, and it reports
 * failures as statuses instead of throwing them. The esm field is shared with Cancel and logged
 * out in a finally block.
 */
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Runtime.Remoting.Messaging;
using IpAddressDefinition = ZenvoNor.Model.IpAddressDefinition;

namespace ZenvoNor.ActionSequence.Parts
{
    public class CancelServerManager : PartBase
    {
        #region #define
        private const string KeyMachine = "machine";
        private const string KeyMappingRetryCount = "MappingRetryCount";
        private const string KeyMappingRetryWait = "MappingRetryWait";
        private const string KeyisForceRelease = "isForceRelease";
        private const string KeyModifyMachineType = "ModifyMachineType";
        #endregion #define

        /// <summary>
        /// Stays null until Invoke has passed all its early checks, so before that point Cancel
        /// skips cancelling agent discovery.
        /// </summary>
        private EsmProvider esm;

        #region Constructor
        #region constructor
        public CancelServerManager()
        {
            this.PartsDescription = string.Format(Resource.CancelServerManager_PartsDescription, Branding.Esmpro);
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyMachine, typeof(Model.Machine)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyMappingRetryCount, typeof(int)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyMappingRetryWait, typeof(int)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyisForceRelease, typeof(bool)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyModifyMachineType, typeof(ModifyMachineType)));
        }
        #endregion
        #endregion

        #region Invoke
        public override void Invoke()
        {
            // Progress is set before any check, so every status message below carries the value 2.
            this.Progress = 2;
            Model.Machine machine = this.PartsParams[KeyMachine] as Model.Machine;
            if (machine == null)
            {
                return;
            }
            // These values are unboxed directly: each must box exactly the registered type, and a
            // null value throws NullReferenceException while a different type throws
            // InvalidCastException.
            int mappingRetryCount = (int)this.PartsParams[KeyMappingRetryCount];
            int mappingRetryWait = (int)this.PartsParams[KeyMappingRetryWait];
            bool isForceRelease = (bool)this.PartsParams[KeyisForceRelease];
            ModifyMachineType modifyMachineType = (ModifyMachineType)this.PartsParams[KeyModifyMachineType];

            // Any overlap with the VirtualMachine bits, not only an exact match, ends the part
            // normally.
            if ((machine.Type & MachineType.VirtualMachine) > 0)
            {
                this.Logger(DLevel.ActionToDBLevel, "Since the machine type is VirtualMachine, a normal end is carried out.");
                return;
            }

            if (!EsmProvider.IsInstalledESM())
            {
                this.Logger(DLevel.ActionToDBLevel, "Not installed ESMPRO/SM.");
                return;
            }

            if (!EsmProvider.IsEntryServerManager(machine))
            {
                this.Logger(DLevel.ActionToDBLevel, "Do not delete a machine with ESMPRO/SM by setting.");
                return;
            }

            // The running job is taken from the logical call context under the key "Job"; its
            // RequestStatus later selects the branch in CancelProcess.
            IJob job = CallContext.GetData("Job") as IJob;
            if (job == null)
            {
                this.Logger(DLevel.Error, "Failed to get Job data.");
                return;
            }

            IpAddressDefinition ip = null;
            try
            {
                // A lookup exception is only logged; ip stays null and the check below ends the
                // part with a status message.
                ip = IPAddressDefinition.GetMonitoring(machine);
            }
            catch (Exception err)
            {
                this.Logger(DLevel.Error, string.Format("Failed GetMonitoring.({0})", err.Message));
            }
            // IPAddress.None also counts as missing. The status goes to the VM server history
            // level for ESXi hosts and is hidden otherwise, and the connection failure below
            // follows the same rule.
            if (ip == null || ip.IpAddress == null || ip.IpAddress == IPAddress.None)
            {
                this.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.CancelServerManager_NotFoundManagerIp, machine.Name, Branding.Esmpro), VMOperationUtil.IsESXiServer(machine) ? EventHistoryLevel.VMServer : EventHistoryLevel.NotDisplay, this.Progress));
                return;
            }

            this.esm = new EsmProvider(this);
            // This failure path logs out explicitly because the try/finally below has not yet been
            // entered.
            if (!this.esm.EsmproServerRest.IsConnect(false))
            {
                this.StatusDescriptionWithLevel(this, new MessageEventArgs(Resource.EsmPro_FailedConnect, VMOperationUtil.IsESXiServer(machine) ? EventHistoryLevel.VMServer : EventHistoryLevel.NotDisplay, this.Progress));
                this.Logger(DLevel.Error, "failed to connect ESMPRO/SM.");
                this.esm.EsmLogout();
                return;
            }

            try
            {
                // The finally block ensures logout whether CancelProcess returns early, completes,
                // or throws.
                this.CancelProcess(machine, isForceRelease, job, modifyMachineType, ip);
            }
            finally { 
                if (this.esm != null)
                {
                    this.esm.EsmLogout();
                }
            }
        }

        private void CancelProcess(Model.Machine machine, bool isForceRelease, IJob job, ModifyMachineType modifyMachineType, IpAddressDefinition ip)
        {
            // A replace cancel does not delete the agent instance; it only switches off OS status
            // monitoring, which needs the agent class, and an undefined class stops the branch
            // with a status message.
            if (job.RequestStatus == RequestType.ReplaceCancel)
            {
                try
                {
                    EsmProvider.AgentClass agentClass = esm.GetAgent(machine);
                    if (agentClass == EsmProvider.AgentClass.Undef)
                    {
                        this.StatusDescriptionWithLevel(this, new MessageEventArgs(Resource.CancelServerManager_Failed_Get_Agent, VMOperationUtil.IsESXiServer(machine) ? EventHistoryLevel.VMServer : EventHistoryLevel.NotDisplay, this.Progress));
                        this.Logger(DLevel.Error, "Could not get agent.");
                        return;
                    }

                    // The last argument tells the service whether the agent is of the SAS class.
                    if (this.esm.EsmproServerRest.ConnectionSettingOsStatusWatch(machine, false, false, agentClass == EsmProvider.AgentClass.SAS) == false)
                    {
                        this.StatusDescriptionWithLevel(this, new MessageEventArgs(Resource.EsmPro_FailedToSetMonitoringAliveOff, EventHistoryLevel.NotDisplay, this.Progress));
                        this.Logger(DLevel.Error, "Could not set monitoring alive off.");
                        return;
                    }
                }
                catch (Exception err)
                {
                    // Exceptions become a status message and a log line; the part still ends
                    // normally.
                    this.StatusDescriptionWithLevel(this, new MessageEventArgs(Resource.EsmPro_FailedToSetMonitoringAliveOff, EventHistoryLevel.NotDisplay, this.Progress));
                    this.Logger(DLevel.Error, string.Format("Failed CancelServerManager.({0})", err.Message));
                }
            }
            else
            {
                try
                {
                    Model.Machine physicalMachineAfterReplace = machine;
                    // Only a forced release of a replace operation on a VMServerHA machine looks
                    // up the physical machine after replacement; in every other case the same
                    // machine is passed as both arguments to AgentInstanceDelete.
                    if (isForceRelease && (modifyMachineType & ModifyMachineType.ReplaceInfo)== ModifyMachineType.ReplaceInfo && (machine.MachineSubType & MachineSubType.VMServerHA) == MachineSubType.VMServerHA)
                    {
                        try
                        {
                            using (Transaction tx = Cmdb.Default.GetTransaction())
                            {
                                ConfigurationManagement.Dao.Machine physical = tx.GetDao<ConfigurationManagement.Dao.Machine>();
                                physicalMachineAfterReplace = physical.ReadPhysical(machine);
                            }
                        }
                        catch (Exception)
                        {
                            this.Logger(DLevel.Error, "Failed to get physical machine from logical machine.");
                        }
                        // A read exception leaves the original machine assigned, so only a null
                        // from ReadPhysical skips the deletion with a warning status.
                        if (physicalMachineAfterReplace == null)
                        {
                            this.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.FailedToGetAfterUuidWarning, Branding.Esmpro), EventHistoryLevel.NotDisplay, this.Progress));
                            return;
                        }
                    }
                    // A false result is reported with the provider's progress message, when it has
                    // one, followed by a delete error naming the monitoring IP.
                    if (this.esm.AgentInstanceDelete(machine, physicalMachineAfterReplace) == false)
                    {
                        if (string.IsNullOrEmpty(this.esm.ProgressMessage) == false)
                        {
                            this.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(Resource.EsmPro_WarningPoint, this.esm.ProgressMessage), EventHistoryLevel.NotDisplay, this.Progress));
                        }
                        this.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.CancelServerManager_DeleteError, ip.IpAddress.ToString(), Branding.Esmpro), EventHistoryLevel.NotDisplay, this.Progress));
                    }
                }
                catch (Exception err)
                {
                    this.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.CancelServerManager_RegisterWarning, machine.Name, Branding.Esmpro), EventHistoryLevel.NotDisplay, this.Progress));
                    this.Logger(DLevel.Error, string.Format("Failed CancelServerManager.({0})", err.Message));
                }
            }
        }

        /// <summary>
        /// The base cancellation runs first; then, if Invoke has created the provider, its
        /// automatic agent discovery is cancelled.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (this.esm != null)
            {
                this.esm.AgentAutoDiscoverCancel();
            }
        }
        #endregion
    }
}
