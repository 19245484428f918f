/*
 * Runs a set of built-in OS customization scenarios (host name, IP address, password) on a virtual
 * machine through a DPM manager. Invoke drives the order: ValidateParameter reloads the inputs and
 * reads the custom profile, IsDeployTarget decides whether to skip and finds the DPM manager,
 * ValidateBuiltInScenario fills deployScenarioList, and DeployScenario then runs each entry. These
 * steps share state through instance fields, so they must run in that order; for example,
 * GetScenarioName reads customProfile and ValidateBuiltInScenario reads dpmMangaer. Progress is
 * reported through a ProviderOperation, counting one unit per scenario type.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// This parts is characteristic in executes only a task of the distribution of a program.
    /// </summary>
    public class OSCustomizationBySoftware : PartBase
    {
        /// <summary>
        /// Each value's ToString() is used as a registry value name, and its declared order (0, 1,
        /// 2) is the key order of the SortedDictionary. That order makes scenarios run as host
        /// name, then IP address, then password.
        /// </summary>
        private enum DeployScenarioType { DefaultChgHostNameScenarioName, DefaultChgIPAddressScenarioName, DefaultChgPasswordScenarioName }

        #region === Constant Definitions ===

        /// <summary>
        /// Keys into PartsParams, checked by the constructor's ParamKeyList; IS_CHGHOSTNAME is also
        /// used as the return value key.
        /// </summary>
        private const string MACHINE = "Machine";
        private const string SERVERGROUP = "ServerGroup";
        private const string SERVERDEFINITION = "ServerDefinition";
        private const string VMSERVER = "VMServer";
        private const string IS_CHGHOSTNAME = "isChgHostName";

        /// <summary>
        /// Event IDs handed to the base class and reused directly in PartsLog.PutEventLog inside
        /// DeployScenario.
        /// </summary>
        private const int EVENT_START = 3364;
        private const int EVENT_END = 3365;
        private const int EVENT_CANCEL = 3366;
        private const int EVENT_ERROR = 3367;

        /// <summary>
        /// Default managed scenario names, picked by OS family in GetScenarioName when the registry
        /// has no override.
        /// </summary>
        private const string LINUX_CHG_HOSTNAME = "System_LinuxChgHostName";
        private const string LINUX_CHG_IPADDRESS = "System_LinuxChgIP";
        private const string LINUX_CHG_PASSWORD = "System_LinuxChgPassword";
        private const string WINDOWS_CHG_HOSTNAME = "System_WindowsChgHostName";
        private const string WINDOWS_CHG_IPADDRESS = "System_WindowsChgIP";
        private const string WINDOWS_CHG_PASSWORD = "System_WindowsChgPassword";
        /// <summary>
        /// Extended parameter key and value added to every prepared scenario, including the per-NIC
        /// copies.
        /// </summary>
        private const string REFLECT_RESULT_OPTION = "IsReflectResult";
        private const string IS_REFLECT_RESULT = "false";
        #endregion

        /// <summary>
        /// Filled by ValidateParameter with fresh copies read from the data store, not the objects
        /// passed in.
        /// </summary>
        private Machine machine;
        private ServerGroup serverGroup;
        private ServerDefinition serverDefinition;
        private CustomProfile customProfile;
        /// <summary>
        /// Either the VMSERVER parameter after reload or the result of GetVMServer; may remain
        /// null.
        /// </summary>
        private Manager vmsManager;

        /// <summary>
        /// Set by IsDeployTarget and later used by ValidateBuiltInScenario to list the DPM's
        /// scenarios.
        /// </summary>
        private Manager dpmMangaer;

        /// <summary>
        /// One entry per DeployScenarioType after ValidateBuiltInScenario; a null value means that
        /// type is skipped.
        /// </summary>
        private SortedDictionary<DeployScenarioType, List<SoftwareDetail>> deployScenarioList = new SortedDictionary<DeployScenarioType, List<SoftwareDetail>>();

        public OSCustomizationBySoftware()
        {
            // Declares the expected parameters, event IDs, a read lock on the machine parameter
            // and the progress weight.
            this.PartsDescription = Resource.SysDeploymentServer_PartsDescription;
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVER, typeof(Manager)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(IS_CHGHOSTNAME, typeof(bool)));

            this.EventStart = EVENT_START;
            this.EventEnd = EVENT_END;
            this.EventCancel = EVENT_CANCEL;
            this.EventError = EVENT_ERROR;

            LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.ReadLock, true);
            Weight = 10; // for RunScenario
        }

        /// <summary>
        /// Perform task of the distribution of Software.
        /// </summary>
        public override void Invoke()
        {
            // Set to false first, so an early return or a failure before preparation leaves the
            // flag false.
            SetReturnValue(IS_CHGHOSTNAME, false);
            ValidateParameter();
            // A machine that is not a target ends the part quietly, with no error.
            if (!IsDeployTarget())
            {
                return;
            }
            // Any missing built-in scenario or scenario image throws here, before anything is
            // deployed.
            ValidateBuiltInScenario();

            // The total always equals the three enum types, because ValidateBuiltInScenario adds a
            // key for each one, even when its list is null.
            ProviderOperation op = new ProviderOperation(this, true, true);
            op.TotalOperationCount = deployScenarioList.Count;
            foreach (KeyValuePair<DeployScenarioType, List<SoftwareDetail>> pair in deployScenarioList)
            {
                // Only the password type can be null (no default password); it still counts as
                // completed so progress reaches the total.
                if(pair.Value == null)
                {
                    Logger(ZenvoNor.DLevel.INFO, "skip deploy. Scenario type {0}", pair.Key);
                    op.CompletedOperationCount += 1;
                    continue;
                }
                // The IP address type can hold several entries, one per NIC address, and they run
                // in list order. An empty list deploys nothing but still counts as one step.
                pair.Value.ForEach(scenario => DeployScenario(op, scenario));
                op.CompletedOperationCount += 1;
            }
        }

        private void ValidateParameter()
        {
            // A missing or wrongly typed parameter throws; the machine is then reloaded so flags
            // and names are current.
            this.machine = this.PartsParams[MACHINE] as Machine;
            if (this.machine == null)
            {
                ThrowArgumentNullException(MACHINE);
            }
            this.machine = ZenvoNor.DataAccess.Machine.Reload(this.machine);

            this.serverGroup = this.PartsParams[SERVERGROUP] as ServerGroup;
            if (this.serverGroup == null)
            {
                ThrowArgumentNullException(SERVERGROUP);
            }
            // Re-read by Identifier; the second null check covers a group that no longer exists in
            // the store.
            this.serverGroup = ZenvoNor.DataAccess.ServerGroup.Read(this.serverGroup.Identifier);
            if (this.serverGroup == null)
            {
                ThrowArgumentNullException(SERVERGROUP);
            }

            this.serverDefinition = this.PartsParams[SERVERDEFINITION] as ServerDefinition;
            if (this.serverDefinition == null)
            {
                ThrowArgumentNullException(SERVERDEFINITION);
            }
            this.serverDefinition = ZenvoNor.DataAccess.ServerDefinition.Read(this.serverDefinition.Identifier);
            if (this.serverDefinition == null)
            {
                ThrowArgumentNullException(SERVERDEFINITION);
            }

            // The custom profile is looked up by server definition alone; it supplies the OS type,
            // password and network settings used later.
            using (Transaction trn = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.CustomProfile dao = trn.GetDao<ConfigurationManagement.Dao.CustomProfile>();
                this.customProfile = dao.GetCustomProfile(null, this.serverDefinition);
            }
            // The VM server parameter is optional; without it, one is found among the machine's
            // own managers.
            this.vmsManager = this.PartsParams[VMSERVER] as Manager;
            if (this.vmsManager == null)
            {
                this.vmsManager = GetVMServer();
            }
            else
            {
                this.vmsManager = ZenvoNor.DataAccess.Manager.Reload(this.vmsManager);
            }
        }

        /// <summary>
        /// Returns the first of the machine's managers whose type is VCS, RCVM, RHEV_M or KVM, in
        /// enumeration order. If none matches, it logs an error and returns null, and
        /// IsDeployTarget then skips its VCENTER check.
        /// </summary>
        private Manager GetVMServer()
        {
            List<Manager> list = new List<Manager>(DataAccess.Manager.Enumerate(machine));
            Manager manager = list.Find(target => target.Type == ManagerType.VCS || target.Type == ManagerType.RCVM || target.Type == ManagerType.RHEV_M || target.Type == ManagerType.KVM);
            if (manager == null)
            {
                Logger(ZenvoNor.DLevel.ERROR, "VM server not found.");
                return null;
            }
            Logger(ZenvoNor.DLevel.INFO, "VM server name : {0}", manager.HostName);
            return manager;
        }

        private bool IsDeployTarget()
        {
            // Type is a flag set; the machine must carry the VIRTUAL_MACHINE bit and must not
            // carry VM_NOT_USE.
            if ((machine.Type & MachineType.VIRTUAL_MACHINE) != MachineType.VIRTUAL_MACHINE)
            {
                Logger(ZenvoNor.DLevel.INFO, "target machine is not vm : {0}", machine.Name);
                return false;
            }

            if ((machine.Type & MachineType.VM_NOT_USE) == MachineType.VM_NOT_USE)
            {
                Logger(ZenvoNor.DLevel.INFO, "target machine is lost vm : {0}", machine.Name);
                return false;
            }

            // A VM whose server host also has a VCENTER manager is skipped.
            if (vmsManager != null
                && IsManagedVirtualCenter(vmsManager))
            {
                Logger(ZenvoNor.DLevel.INFO, "target machine managed vCenter Server : {0}", machine.Name);
                return false;
            }

            // A null address, or the IPAddress.Any instance, means the group has no DPM
            // registration, so the part skips.
            IPAddress dpmIp = GetRegisterDPMSetting(serverGroup);
            if (dpmIp == null
                || dpmIp == IPAddress.Any)
            {
                Logger(ZenvoNor.DLevel.INFO, "target machine not managed DPM : {0}", machine.Name);
                return false;
            }
            Logger(ZenvoNor.DLevel.INFO, "DPM IP address : {0}", dpmIp.ToString());

            // Matches a DPM manager by IP with Equals. Unlike the checks above, a missing match is
            // a failure and throws, not a skip.
            this.dpmMangaer = new List<Manager>(DataAccess.Manager.Enumerate(ManagerType.DPM)).Find(manager => manager.IpAddress.Equals(dpmIp));
            if (this.dpmMangaer == null)
            {
                this.ThrowFailOperationException(string.Format(Resource.NotFoundOperationForTarget, PartsDescription, machine.Name));
            }
            return true;
        }

        /// <summary>
        /// Determines whether the machine hosting the VM server is managed by a vCenter Server.
        /// </summary>
        internal bool IsManagedVirtualCenter(Manager vmsManager)
        {
            // Reads the machine the VM server is installed on (a missing machine throws
            // ArgumentException) and returns true if that machine has any VCENTER manager.
            List<Manager> managerList = new List<Manager>();
            using (Transaction trn = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Machine dao = trn.GetDao<ConfigurationManagement.Dao.Machine>();
                Machine parentMachine = dao.Read(vmsManager.InstalledMachineId);
                if (parentMachine == null)
                {
                    this.ThrowArgumentException(string.Format(Resource.DataRead_InformationNotFound, vmsManager.InstalledMachineId));
                }
                ConfigurationManagement.Dao.Manager managerDao = trn.GetDao<ConfigurationManagement.Dao.Manager>();
                managerList = new List<Manager>(managerDao.Enumerate(parentMachine, ManagerType.VCENTER));
            }
            return managerList.Count > 0;
        }

        private void ValidateBuiltInScenario()
        {
            // The DPM's scenarios are read once and shared by the lookups for all three types.
            List<Model.Scenario> scenarioList = new List<Model.Scenario>();

            using (Transaction trn = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Scenario dao = trn.GetDao<ConfigurationManagement.Dao.Scenario>();
                scenarioList = new List<Model.Scenario>(dao.Enumerate(this.dpmMangaer));
            }

            // Every type is resolved, so each built-in scenario must exist on the DPM. This holds
            // even for password, which SetCommandOption may later drop.
            foreach (DeployScenarioType type in Enum.GetValues(typeof(DeployScenarioType)))
            {
                deployScenarioList[type] = SetupBuildInScenario(type, scenarioList);
            }
        }

        private List<SoftwareDetail> SetupBuildInScenario(DeployScenarioType type, List<Model.Scenario> scenarioList)
        {
            // The name comes from the registry or the OS default. The match is on ManagedName,
            // ignores case, and takes the first hit.
            string softwareName = GetRegistryValue(type);
            Model.Scenario scenario = scenarioList.Find(delegate(Model.Scenario candidate)
                                    {
                                        return candidate.ManagedName.Equals(softwareName, StringComparison.CurrentCultureIgnoreCase);
                                    });
            if (scenario == null)
            {
                ThrowFailOperationException(string.Format(Resource.OSCustomizationBySoftware_NotFoundSoftware, softwareName));
            }
            // The scenario is wrapped as a SoftwareDetail so its image and extended parameters can
            // be filled in.
            return SetCommandOption(type, new SoftwareDetail(scenario));
        }

        /// <summary>
        /// Set up command option
        /// </summary>
        /// <param name="scenario"></param>
        private List<SoftwareDetail> SetCommandOption(DeployScenarioType type, SoftwareDetail scenario)
        {
            // The image is loaded by ScenarioImageId, and its Name becomes the key of the command
            // option below.
            using (Transaction trn = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.ScenarioImage dao = trn.GetDao<ConfigurationManagement.Dao.ScenarioImage>();
                scenario.ScenarioImage = dao.Read(scenario.ScenarioImageId);
            }
            // A scenario without a readable image throws, so every prepared entry has a non-null
            // ScenarioImage.
            if (scenario.ScenarioImage == null)
            {
                ThrowFailOperationException(string.Format(Resource.OSCustomizationBySoftware_NotFoundSoftware, scenario.Name));
            }

            switch (type)
            {
                case DeployScenarioType.DefaultChgHostNameScenarioName:
                    // The host name change takes the server definition's HostName as its option.
                    scenario.ExtendedParameters[scenario.ScenarioImage.Name] = serverDefinition.HostName;
                    scenario.ExtendedParameters[REFLECT_RESULT_OPTION] = IS_REFLECT_RESULT;
                    // Set during preparation, before the host name scenario has run.
                    SetReturnValue(IS_CHGHOSTNAME, true);
                    return new List<SoftwareDetail>() { scenario };
                case DeployScenarioType.DefaultChgIPAddressScenarioName:
                    return CreateChangeIPScenarioList(scenario);
                case DeployScenarioType.DefaultChgPasswordScenarioName:
                    // With no default password, null is returned and Invoke skips this type.
                    if (string.IsNullOrEmpty(customProfile.OsCustomSetting.DefaultPassword))
                    {
                        return null;
                    }
                    // The decoded password is wrapped in double quotes before being used as the
                    // option.
                    scenario.ExtendedParameters[scenario.ScenarioImage.Name] = "\"" + Encoding.Decode(customProfile.OsCustomSetting.DefaultPassword) + "\"";
                    scenario.ExtendedParameters[REFLECT_RESULT_OPTION] = IS_REFLECT_RESULT;
                    return new List<SoftwareDetail>() { scenario };
                default:
                    // The enum has no other value; the return is there because the compiler does
                    // not know the throw helper never returns.
                    ThrowNotSupportedException(Resource.NotSupport_forEventlog);
                    return null;
            }
        }

        private List<SoftwareDetail> CreateChangeIPScenarioList(SoftwareDetail scenario)
        {
            List<SoftwareDetail> scenarioList = new List<SoftwareDetail>();

            // Only IPv4 address definitions and IPv4 name server settings are used.
            PartsCollection nicList = DataAccess.Parts.Enumerate(machine, PartsType.NIC);
            List<IpAddressDefinition> definitionList = new List<IpAddressDefinition>(IPAddressDefinition.Enumerate(serverDefinition)).FindAll(delegate(IpAddressDefinition ip)
            {
                return ip.IpVersion == IpVersionType.IPV4;
            });
            List<NetworkCustomDefinition> networkCustomList = new List<NetworkCustomDefinition>(customProfile.NetworkCustomDefinitions).FindAll(delegate(NetworkCustomDefinition custom)
            {
                return custom.IpVersion == IpVersionType.IPV4;
            });

            foreach (Model.Parts nic in nicList)
            {
                // A NIC without a Location cannot be matched to a NIC number, so it gets no
                // scenario.
                if (string.IsNullOrEmpty(nic.Location))
                {
                    Logger(DLevel.INFO, "not setting nic location macaddress={0}", nic.Address);
                    continue;
                }

                // A NIC is matched to definitions by comparing NicNumber.ToString() with Location,
                // e.g. NicNumber 2 matches Location "2". With no definition for that NIC, one DHCP
                // scenario is built.
                if (!definitionList.Exists(delegate(IpAddressDefinition ipAddress)
                                                {
                                                    return ipAddress.NicNumber.ToString().Equals(nic.Location);
                                                }))
                {
                    scenarioList.Add(
                              CreateDeployScenario(scenario, nic, null
                                                 , networkCustomList.FindAll(delegate(NetworkCustomDefinition custom)
                                                                             {
                                                                                 return custom.NicNumber.ToString().Equals(nic.Location);
                                                                             })));
                }
                else
                {
                    // One scenario per address definition on the NIC. For example, two definitions
                    // on NIC "2" give two scenarios, each carrying the NIC's own DNS and WINS
                    // entries.
                    foreach (IpAddressDefinition ip in definitionList.FindAll(delegate(IpAddressDefinition ipAddress)
                                                                               {
                                                                                   return ipAddress.NicNumber.ToString().Equals(nic.Location);
                                                                               }))
                    {
                        scenarioList.Add(
                              CreateDeployScenario(scenario, nic, ip
                                                 , networkCustomList.FindAll(delegate(NetworkCustomDefinition custom)
                                                                             {
                                                                                 return custom.NicNumber.ToString().Equals(nic.Location);
                                                                             })));
                    }
                }
            }
            return scenarioList;
        }

        private SoftwareDetail CreateDeployScenario(SoftwareDetail scenario, Model.Parts nic, IpAddressDefinition ip, List<NetworkCustomDefinition> networkCustomList)
        {
            // A copy keeps each NIC's options separate from the shared template scenario.
            SoftwareDetail copyScenario = new SoftwareDetail();
            copyScenario.Copy(scenario);
            copyScenario.ExtendedParameters[copyScenario.ScenarioImage.Name] = BuildOutSetupParameterFormat(nic, ip, networkCustomList);
            copyScenario.ExtendedParameters[REFLECT_RESULT_OPTION] = IS_REFLECT_RESULT;
            return copyScenario;
        }


        private string BuildOutSetupParameterFormat(Model.Parts nic, IpAddressDefinition ip, List<NetworkCustomDefinition> networkCustom)
        {
            System.Text.StringBuilder buf = new System.Text.StringBuilder();
            if (ip == null || ip.NicIndex == 1)
            {
                buf.AppendFormat("/SET /M {0}", nic.Address);
            }
            else
            {
                buf.AppendFormat("/ADD /M {0}", nic.Address);
            }
            if (ip == null)
            {
                buf.Append(" /IP DHCP");
            }
            else
            {
                buf.AppendFormat(" /IP {0} /MASK {1}", ip.IpAddress, ip.NetMask);
                // A null gateway, or one equal to IPAddress.Any, is left out.
                if (ip.Gateway != null
                    && !ip.Gateway.Equals(IPAddress.Any))
                {
                    buf.AppendFormat(" /GW {0}", ip.Gateway);
                }
            }

            foreach (NetworkCustomDefinition network in networkCustom)
            {
                // Only DNS and WINS entries with a primary address are appended, in list order;
                // other entries add nothing.
                if (network.NameServerType == NameServerType.DNS && network.PrimaryIpAddress != null)
                {
                    buf.AppendFormat(" /DNS {0}", network.PrimaryIpAddress);
                }
                else if (network.NameServerType == NameServerType.WINS && network.PrimaryIpAddress != null)
                {
                    buf.AppendFormat(" /WINS {0}", network.PrimaryIpAddress);
                }
            }
            Logger(ZenvoNor.DLevel.TRACE, "setup parameter {0}", buf.ToString());
            return buf.ToString();
        }

        /// <summary>
        /// Perform task of the distribution of Software.
        /// </summary>
        private void DeployScenario(ProviderOperation providerOperation, SoftwareDetail scenario)
        {
            // The status text is updated only when the scenario has a name or managed name.
            if (!string.IsNullOrEmpty(scenario.Name) || !string.IsNullOrEmpty(scenario.ManagedName))
            {
                StatusDescription = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resource.SysDeploymentServer_StatusDescription_StartDistribute, scenario.Name, scenario.ManagedName);
            }

            // Cancellation is checked before each scenario, so it takes effect between scenarios,
            // not during one.
            if (IsCanceled)
            {
                ThrowCancelException();
            }

            try
            {
                Logger(ZenvoNor.DLevel.TRACE, "Execute Scenario -> {0} ({1})", scenario.Name, scenario.Type.ToString());

                // Execute event log output
                PartsLog.PutEventLog(string.Format(Resource.EventLog_2500_Info_SysDeploymentServer, machine.Name, scenario.Name), System.Diagnostics.EventLogEntryType.Information, EVENT_START);
                // The created operation is kept in the Operation property. A null result means
                // this kind of scenario is not supported, and the message depends on whether it is
                // a deploy file.
                Operation = OperationFactory.RunScenario(machine, scenario, customProfile, serverGroup);
                if (Operation == null)
                {
                    this.ThrowNotSupportedException(DataAccess.DeploymentUtl.IsDeployFile(scenario) ? Resource.DeployFile_NotSupport : Resource.RunScenario_NotSupport);
                }
                providerOperation.InvokeOperation<IRunScenario>((IRunScenario)Operation);

                // Execute event log output
                PartsLog.PutEventLog(string.Format(Resource.EventLog_2502_Info_SysDeploymentServer, machine.Name, scenario.Name), System.Diagnostics.EventLogEntryType.Information, EVENT_END);
            }
            catch (NotSupportedException)
            {
                // The NotSupportedException thrown above is inside the try, so it is caught here,
                // logged as an error event and rethrown.
                PartsLog.PutEventLog(string.Format(Resource.EventLog_2501_Error_SysDeploymentServer, machine.Name, scenario.Name), System.Diagnostics.EventLogEntryType.Error, EVENT_ERROR);
                throw;
            }
            catch (CancelException)
            {
                PartsLog.PutEventLog(string.Format(Resource.EventLog_2501_Error_SysDeploymentServer, machine.Name, scenario.Name), System.Diagnostics.EventLogEntryType.Error, EVENT_ERROR);
                throw;
            }
            catch (Exception)
            {
                // Every failure path writes the error event and rethrows, so the start event is
                // always followed by an end or error event.
                Logger(ZenvoNor.DLevel.ERROR, "Command execute result failed.");
                PartsLog.PutEventLog(string.Format(Resource.EventLog_2501_Error_SysDeploymentServer, machine.Name, scenario.Name), System.Diagnostics.EventLogEntryType.Error, EVENT_ERROR);
                throw;
            }

            // Register image to Machine
            Logger(ZenvoNor.DLevel.TRACE, "DeployHistory: before RegSingleDeploymentedImageToMachine");
            // The image is registered to the machine only after the scenario ran without throwing;
            // a failed registration throws.
            if (scenario.ScenarioImage != null)
            {
                if (!DeploymentUtl.RegSingleDeploymentedImageToMachine(machine, scenario.ScenarioImage))
                {
                    ThrowFailOperationException(Resource.SysDeploymentServer_FailedToRegisterMachineToImage);
                }
            }
            Logger(ZenvoNor.DLevel.TRACE, "DeployHistory: after RegSingleDeploymentedImageToMachine");

            // Same name condition as at the start, so the start and end status messages are
            // paired.
            if (!string.IsNullOrEmpty(scenario.Name) || !string.IsNullOrEmpty(scenario.ManagedName))
            {
                StatusDescription = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resource.SysDeploymentServer_StatusDescription_EndDistribute, scenario.Name, scenario.ManagedName);
            }
        }

        #region Default Scenario

        private string GetRegistryValue(DeployScenarioType type)
        {
            try
            {
                // A missing key falls back to the OS default name, and so does a missing value,
                // through the GetValue default. Any exception, including a non-string value
                // failing the cast, returns an empty string, which is then searched for like any
                // other name.
                using (Microsoft.Win32.RegistryKey gvKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence\Scenario"))
                {
                    return gvKey == null ? GetScenarioName(type) : (string)gvKey.GetValue(type.ToString(), GetScenarioName(type));
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        private string GetScenarioName(DeployScenarioType type)
        {
            // Needs customProfile, so this must run after ValidateParameter.
            OperatingSystemType osType = customProfile.OsCustomSetting.OperatingSystemType;
            switch (type)
            {
                case DeployScenarioType.DefaultChgHostNameScenarioName:
                    return IsLinux(osType) ? LINUX_CHG_HOSTNAME : WINDOWS_CHG_HOSTNAME;
                case DeployScenarioType.DefaultChgIPAddressScenarioName:
                    return IsLinux(osType) ? LINUX_CHG_IPADDRESS : WINDOWS_CHG_IPADDRESS;
                case DeployScenarioType.DefaultChgPasswordScenarioName:
                    return IsLinux(osType) ? LINUX_CHG_PASSWORD : WINDOWS_CHG_PASSWORD;
                default:
                    ThrowNotSupportedException(string.Format(Resource.OSCustomizationBySoftware_NotFoundSoftware, type.ToString()));
                    return null;
            }
        }

        /// <summary>
        /// Only Linux and RedHatLinux count as Linux; every other OS type gets the Windows scenario
        /// names.
        /// </summary>
        private bool IsLinux(OperatingSystemType osType)
        {
            return osType == OperatingSystemType.Linux || osType == OperatingSystemType.RedHatLinux;
        }
        #endregion
    }
}
