/*
 * Registers a physical machine with an external server-management manager through EsmProvider. The
 * constructor declares four typed parameters that Invoke reads back by the same keys. Invoke
 * reloads both machine records and then passes a chain of guards, each of which ends the part
 * early with only a log or status warning. Only after every guard does it create the provider,
 * check the connection, run agent auto-discovery against the monitoring address, read the agent
 * class and apply default settings. The esm field is shared with Cancel, which can stop a running
 * auto-discovery, and the finally block logs out whenever a provider exists.
 */
#region using
using System;
using System.Collections.Generic;
using System.Net;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using Machine = ZenvoNor.Model.Machine;
#endregion


namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// ESMPRO/SMマネージャへのサーバ登録を行うパーツです。
    /// サーバタイプが仮想サーバ、ESXiの場合、ESMPRO/SMマネージャへのサーバ登録を行いません。
    /// </summary>
    public class EntryServerManager : PartBase
    {
        /// <summary>
        /// Parameter keys are registered with their types in the constructor and read from
        /// PartsParams in Invoke, so renaming one means changing both places.
        /// </summary>
        private const string KeyMachine = "machine";
        private const string KeyBeforeMachine = "beforeMachine";
        private const string KeyMappingRetryCount = "MappingRetryCount";
        private const string KeyMappingRetryWait = "MappingRetryWait";

        /// <summary>
        /// Stays null until Invoke reaches the connection stage; Cancel and the finally block test
        /// it before use.
        /// </summary>
        private EsmProvider esm;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public EntryServerManager() :
            base()
        {
            base.PartsDescription = string.Format(ZenvoNor.ActionSequence.Resource.EntryServerManager_PartsDescription, Branding.Esmpro);
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyMachine, typeof(Machine)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyBeforeMachine, typeof(Machine)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyMappingRetryCount, typeof(int)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyMappingRetryWait, typeof(int)));
        }

        /// <summary>
        /// パーツを実行します
        /// </summary>
        public override void Invoke()
        {
            // This Progress value is attached to every status message raised below.
            Progress = 2;

            // A null or non-Machine value ends the part normally with only a log entry, not an
            // error event.
            Machine machine = PartsParams[KeyMachine] as Machine;
            if (machine == null)
            {
                base.Logger(DLevel.WARN, "Since the machine data is null , a normal end is carried out.");
                return;
            }

            // Reload replaces the reference with fresh data; false means the record could not be
            // read, reported as a warning naming the machine.
            if (!Reload(ref machine))
            {
                StatusDescriptionWithLevel(
                    this,
                    new MessageEventArgs(
                        string.Format(Resource.DataRead_InformationNotFound, machine.Name),
                        (EventHistoryLevel)EventHistoryLevel.Warning,
                        Progress));
                return;
            }

            Machine beforeMachine = PartsParams[KeyBeforeMachine] as Machine;
            if (beforeMachine == null)
            {
                base.Logger(DLevel.WARN, "Since the machine data is null , a normal end is carried out.");
                return;
            }

            if (!Reload(ref beforeMachine))
            {
                StatusDescriptionWithLevel(
                    this,
                    new MessageEventArgs(
                        string.Format(Resource.DataRead_InformationNotFound, beforeMachine.Name),
                        (EventHistoryLevel)EventHistoryLevel.Warning,
                        Progress));
                return;
            }

            // These casts sit outside the try block, so a null or non-int value throws out of
            // Invoke instead of becoming a warning.
            int mappingRetryCount = (int)PartsParams[KeyMappingRetryCount];
            int mappingRetryWait = (int)PartsParams[KeyMappingRetryWait];

            // The log text treats machines with this Type bit set as virtual machines, and they
            // are skipped without registration.
            if (((int)machine.Type & 0x10000) > 0)
            {
                base.Logger(DLevel.WARN, "Since the machine type is VirtualMachine, a normal end is carried out.");
                return;
            }

            if (VMOperationUtil.IsESXiServer(machine))
            {
                base.Logger(DLevel.WARN, "It doesn't register to ESM because type of machine is ESXi.");
                return;
            }

            // These two guards run in order: the manager must be installed, then the machine's own
            // setting must allow registration. Each skip only writes a log.
            if (!EsmProvider.IsInstalledESM())
            {
                base.Logger(DLevel.WARN, "Not installed ESMPRO/SM.");
                return;
            }

            if (!EsmProvider.IsEntryServerManager(machine))
            {
                base.Logger(DLevel.WARN, "Do not entry a machine with ESMPRO/SM by setting.");
                return;
            }

            // From here on, any exception becomes a registration warning plus an error log, and
            // the finally block logs out.
            try
            {
                // The monitoring address is the discovery target. A null definition, a null
                // address or IPAddress.None all count as missing.
                IpAddressDefinition managerIp = IPAddressDefinition.GetMonitoring(machine);
                if (managerIp == null || managerIp.IpAddress == null || managerIp.IpAddress == IPAddress.None)
                {
                    StatusDescriptionWithLevel(
                        this,
                        new MessageEventArgs(
                            string.Format(Resource.EntryServerManager_NotFoundManagerIp, machine.Name, Branding.Esmpro),
                            (EventHistoryLevel)EventHistoryLevel.Warning,
                            Progress));
                    return;
                }

                // The retry count and wait go to the provider together with the current and
                // previous machine records.
                esm = new EsmProvider(mappingRetryCount, mappingRetryWait, this, machine, beforeMachine);
                if (!esm.EsmproServerRest.IsConnect(false))
                {
                    StatusDescriptionWithLevel(
                        this,
                        new MessageEventArgs(
                            Resource.EsmPro_FailedConnect,
                            (EventHistoryLevel)(VMOperationUtil.IsESXiServer(machine) ? EventHistoryLevel.Failure
                                                                                      : EventHistoryLevel.Warning),
                            Progress));

                    base.Logger(DLevel.ERR, "failed to connect ESMPRO/SM.");
                    return;
                }

                // On failure, any ProgressMessage is raised first as a detail warning, then the
                // register error naming the address.
                if (!esm.AgentAutoDiscover(managerIp))
                {
                    if (!string.IsNullOrEmpty(esm.ProgressMessage))
                    {
                        StatusDescriptionWithLevel(this, new MessageEventArgs(
                            string.Format(Resource.EsmPro_WarningPoint, esm.ProgressMessage),
                            (EventHistoryLevel)EventHistoryLevel.Warning,
                            Progress));
                    }
                    StatusDescriptionWithLevel(
                        this,
                        new MessageEventArgs(
                            string.Format(Resource.EntryServerManager_RegisterError, managerIp.IpAddress.ToString(), Branding.Esmpro),
                            (EventHistoryLevel)EventHistoryLevel.Warning,
                            Progress));
                    return;
                }
                // An Unknown agent class skips the default settings entirely; otherwise a failed
                // SetTaltanorDefaultSetting is reported with the same detail-then-summary pattern.
                EsmProvider.AgentClass agentClass = esm.GetAgent(machine);
                if (agentClass == EsmProvider.AgentClass.Unknown)
                {
                    base.Logger(DLevel.ERR, "Failed to get agent.");
                    StatusDescriptionWithLevel(this, new MessageEventArgs(
                                                        Resource.EsmPro_InitializeError,
                                                        (EventHistoryLevel)EventHistoryLevel.Warning,
                                                        Progress));
                }
                else if (!esm.SetTaltanorDefaultSetting(agentClass))
                {
                    if (!string.IsNullOrEmpty(esm.ProgressMessage))
                    {
                        StatusDescriptionWithLevel(this, new MessageEventArgs(
                            string.Format(ZenvoNor.ActionSequence.Resource.EsmPro_WarningPoint, esm.ProgressMessage),
                            (EventHistoryLevel)EventHistoryLevel.Warning,
                            Progress));
                    }
                    base.Logger(DLevel.ERR, "SetTaltanorDefaultSetting is false.");
                    StatusDescriptionWithLevel(this, new MessageEventArgs(
                                                        Resource.EsmPro_InitializeError,
                                                        (EventHistoryLevel)EventHistoryLevel.Warning,
                                                        Progress));
                }
                // Even after an initialization warning the part returns normally, and logout still
                // happens in the finally block.
                return;
            }
            catch (Exception ex)
            {
                StatusDescriptionWithLevel(
                    this,
                    new MessageEventArgs(
                        string.Format(Resource.EntryServerManager_RegisterWarning, machine.Name, Branding.Esmpro),
                        (EventHistoryLevel)EventHistoryLevel.Warning,
                        Progress));

                base.Logger(DLevel.ERR, string.Format("Failed EntryServerManager.({0})", ex.Message));
            }
            finally
            {
                // This runs on every exit from the try block once a provider was created,
                // including the early returns.
                if (esm != null) esm.EsmLogout();
            }
        }

        /// <summary>
        /// キャンセルが要求されたときに呼ばれます
        /// </summary>
        public override void Cancel()
        {
            // The base cancellation runs first; then only auto-discovery is stopped, and only if a
            // provider already exists.
            base.Cancel();

            if (esm != null)
            {
                esm.AgentAutoDiscoverCancel();
            }
        }
    }
}
