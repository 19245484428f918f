namespace ZenvoNor.Tools.VM
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using ZenvoNor.Tools.Util;

    using ZenvoNor.Model;

    #endregion

    /// <summary>
    /// Command "AddImage" execution class
    /// </summary>
    [Command("add image", Alias = "image add")]
    [Command("imageadd", Alias = "image add")]
    [Command("image add", Help = "COMMANDAddImage", Description = "TargetAddImage")]
    [CommandConstants(MinParamNumber = 4, MaxParamNumber = 14, Options = new string[]{"-snapshot", "-notdefault", "-fixedreplica", "-mastervmpasswd", "-modevm", "-vmserver" })]
    [ConcealLog(Options = new string[] { "-mastervmpasswd" })]
    internal class AddImage : CommandBase
    {
        #region Constant

        /// <summary>
        /// Representing the option "-notdefault".
        /// </summary>
        private const string NOTDEFAULT = "-notdefault";
        /// <summary>
        /// Representing the option "-snapshot".
        /// </summary>
        private const string SNAPSHOT = "-snapshot";
        /// <summary>
        /// Representing the option "-fixedreplica"
        /// </summary>
        private const string FIXEDREPLICA = "-fixedreplica";
        /// <summary>
        /// Representing the option "-modevm"
        /// </summary>
        private const string MODEVM = "-modevm";
        /// <summary>
        /// Representing the option "-vmserver".
        /// </summary>
        private const string VMSERVER = "-vmserver";
        // A linked-clone template must carry all three flags; Invoke tests this mask with
        // AND-and-compare, so a type holding only some of them does not count.
        private const ScenarioType DiffCloneTemplateType = ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone;
        // Full-clone counterpart of the mask above; it is not read in the code shown here.
        private const ScenarioType DiskCloneTemplateType = ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.FullClone;
        #endregion 

        #region Member variables

        CultureInfo culture = CultureInfo.CurrentCulture;

        private bool isDefault = true;

        private String scenarioImageName = String.Empty;
        private String templateName = String.Empty;
        private String vmsName = String.Empty;
        private String datastoreName = String.Empty;
        private String snapshotName = String.Empty;
        private String masterVMPassword;
        private bool isFixedReplica = false;
        private bool isModeVm = false;
        private String onVMServerName;
        // Longest accepted image name in characters; a name of 54 characters is rejected before
        // any server call.
        private int MaxScenarioImage = 53;
        #endregion

        /// <summary>
        /// Execute the command to check the parameters
        /// </summary>
        /// <param name="args">Input parameter list</param>
        /// <returns>true : successful the check false : Failed to check</returns>
        protected override bool ParseParams(string[] args)
        {
            // Check the CommandParams count
            if (CommandParams.Length != 4)
            {
                // Exactly four positionals are required (image, template, host, datastore), even
                // though the attribute allows up to 14 tokens, which covers the options and their
                // values.
                this.ParameterCheckErrorString = String.Format(culture, Resource.ParameterNumberError);
                return false;
            }

            //check ScenarioImageName Max length
            if (this.CommandParams[0].Length > this.MaxScenarioImage)
            {
                this.ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, "ImageName", this.CommandParams[0]);
                return false;
            }

            // Check the notdefault option
            if (OptionParamTable.ContainsKey(NOTDEFAULT))
            {
                // check Optionparamater
                if (OptionParamTable[NOTDEFAULT].Length != 0)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.FormatError, "Parameter", NOTDEFAULT);
                    return false;
                }
                else
                {
                    // "-notdefault" is a flag only; any value after it is rejected above rather
                    // than ignored.
                    this.isDefault = false;
                }
            }

            // Check the snapshot option
            if (OptionParamTable.ContainsKey(SNAPSHOT))
            {
                // check Optionparamater
                if (OptionParamTable[SNAPSHOT].Length != 1)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.FormatError, "Parameter", SNAPSHOT);
                    return false;
                }

                // The snapshot name is kept even for full-clone templates; Invoke copies it onto
                // the image only for linked clones.
                this.snapshotName = OptionParamTable[SNAPSHOT][0];
            }
			
			// Check the fixedreplica option
            if (OptionParamTable.ContainsKey(FIXEDREPLICA))
            {
                // check Optionparamater
                if (OptionParamTable[FIXEDREPLICA].Length != 0)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.FormatError, "Parameter", FIXEDREPLICA);
                    return false;
                }
                else
                {
					this.isFixedReplica = true;
                }
            }

            // Check the modevm option
            if (OptionParamTable.ContainsKey(MODEVM))
            {
                // check Optionparameter
                if (OptionParamTable[MODEVM].Length != 1)
                {
                    this.ParameterCheckErrorString = String.Format(culture, Resource.FormatError, "Parameter", MODEVM);
                    return false;
                }

                // Matching ignores case, so "ON" and "Off" are accepted; any other value fails the
                // parse.
                switch (OptionParamTable[MODEVM][0].ToLower())
                {
                    case "on":
                        this.isModeVm = true;
                        break;
                    case "off":
                        this.isModeVm = false;
                        break;
                    default:
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, MODEVM, OptionParamTable[MODEVM][0]);
                        return false;
                }

            }

            // A "-mastervmpasswd" with no value is silently ignored, and the password stays null.
            if (OptionParamTable.ContainsKey(MASTERVMPASSWD) && OptionParamTable[MASTERVMPASSWD].Length != 0)
            {
                if (!this.CheckPassword(OptionParamTable[MASTERVMPASSWD], MASTERVMPASSWD))
                {
                    return false;
                }

                // Only the first value is stored once CheckPassword has accepted the option
                // values.
                this.masterVMPassword = OptionParamTable[MASTERVMPASSWD][0];
            }
			
			if (OptionParamTable.ContainsKey(VMSERVER))
            {
                // A bare "-vmserver" and a repeated value get different messages, so the two
                // checks stay separate.
                if (OptionParamTable[VMSERVER].Length == 0)
                {
                    // spcified only option.
                    this.ParameterCheckErrorString = string.Format(culture, Resource.OptionError, VMSERVER);
                    return false;
                }

                // Check the option format
                if (OptionParamTable[VMSERVER].Length != 1)
                {
                    // Specified two or more
                    this.ParameterCheckErrorString = string.Format(culture, Resource.NotSpecifiedTwoOrMore, VMSERVER);
                    return false;
                }
                // Passed to FindTemplate to narrow the template lookup; when absent it stays null.
                this.onVMServerName = OptionParamTable[VMSERVER][0];
            }
            
            this.scenarioImageName = CommandParams[0];
            // Positionals are checked for empty only after all options pass, so an option error is
            // reported first.
            if (!this.isAvailableCommandParams(this.scenarioImageName, "ImageName"))
            {
                return false;
            }
            this.templateName = this.CommandParams[1];
            if (!this.isAvailableCommandParams(this.templateName, "Template"))
            {
                return false;
            }
            this.vmsName = this.CommandParams[2];
            if (!this.isAvailableCommandParams(this.vmsName, "Vmserver"))
            {
                return false;
            }
            this.datastoreName = this.CommandParams[3];
            if (!this.isAvailableCommandParams(this.datastoreName, "Datastore"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Execute the command of AddImage
        /// </summary>
        /// <returns>Command execution error character string</returns>
        protected override string Invoke()
        {
            // The lookups below must run in order: the template gives the source machine, that
            // gives the host, and the host gives the datastore.
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            
            // Search the scenario.
            Scenario scenario = this.GetTemplate();
            
            // Get the VMServer.
            Machine vmServer = this.GetVMServerMachine(scenario.MachineId);

            // Get the Data Store.
            DiskPartition dataStore = this.GetDatastoreByVmsMachineId(vmServer.Identifier);

            // Generate the ScenarioImage.
            ScenarioImage scenarioImage = new ScenarioImage();
            scenarioImage.Name = this.scenarioImageName;
            // The snapshot name applies only to linked-clone templates; full-clone images are sent
            // without one.
            if ((scenario.Type & DiffCloneTemplateType) == DiffCloneTemplateType)
            {
                scenarioImage.SnapshotName = this.snapshotName;
            }

            // Null when no password option was given.
            scenarioImage.MasterMachinePassword = this.masterVMPassword;

            // add ScenarioImage
            scenarioImage.ScenarioId = scenario.Identifier;
            scenarioImage.FixedReplicaFlag = this.isFixedReplica;
            scenarioImage.VmMode = this.isModeVm;

            // Call the method of UcpProxy.
            string jobId = proxy.AddImage(
                scenario.Identifier,
                scenarioImage,
                dataStore.Identifier,
                vmServer.Identifier,
                scenario.MachineId,
                this.isDefault);

            return jobId;
        }

        /// <summary>
        /// Check the character string of empty actually.
        /// </summary>
        /// <param name="cmd">Check character string</param>
        /// <param name="errorMessage">Message with an error</param>
        /// <returns>true : It has a character string false : Empty actually</returns>
        private bool isAvailableCommandParams(string cmd, string errorMessage)
        {
            // Catches empty quoted arguments; the count check has already made sure the four
            // values exist.
            if (string.IsNullOrEmpty(cmd))
            {
                this.ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, errorMessage);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get the template.
        /// </summary>
        /// <returns>Template.</returns>
        private Scenario GetTemplate()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // Find the template.
            Guid vmServerId = Guid.Empty;
            // Zero or several matches are both errors, so the result must hold exactly one
            // template.
            Scenario[] scenarios = ZenvoNor.Tools.Util.ScenarioUtility.FindTemplate(this.templateName, this.onVMServerName, out vmServerId);
            
            // Validate search result.
            if (scenarios.Length != 1)
            {
                string message = scenarios.Length > 1 ?
                    string.Format(culture, Resource.DuplicateHit3, this.templateName) : // The template of the input character string has more than two .
                    string.Format(culture, Resource.NotFound, "Template", this.templateName); // Not found template.

                throw new ArgumentException(message);
            }

            Scenario scenario = scenarios[0];

            // Validate type and machine ID of the template.
            if (!ZenvoNor.Tools.Util.ScenarioUtility.IsDiffCloneTemplate(scenario) &&
                !ZenvoNor.Tools.Util.ScenarioUtility.IsDiskCloneTemplate(scenario))
            {
                throw new ArgumentException(string.Format(culture, Resource.NotSupport, "Template", this.templateName));
            }

            // Validate the option is specified.
            if (ZenvoNor.Tools.Util.ScenarioUtility.IsDiffCloneTemplate(scenario))
            {
                // Retrieve the value of property "IsKvm".
                // Get the machine.
                Machine machine = null;
                // An empty MachineId means no machine is queried, and the snapshot rule below is
                // then skipped.
                if (scenario.MachineId != Guid.Empty)
                {
                    machine = proxy.QueryMachine(scenario.MachineId);
                }

                // Validate the option is specified.
                if (machine != null &&  // It couldn't get the Scenario.MachineId = Guid.Empty .
                    (machine.Type & MachineType.Kvm) != MachineType.Kvm && // Guest OS is not KVM.
                    string.IsNullOrEmpty(this.snapshotName)) // "-snapshot" Option is not specified.
                {
                    // Linked clones from non-KVM machines need "-snapshot". This throws
                    // ArithmeticException, not ArgumentException, so any handler that catches by
                    // type sees it differently.
                    throw new ArithmeticException(string.Format(culture, Resource.OptionError, SNAPSHOT));
                }
            }

            // Validate image fixedreplica option.
            if (this.isFixedReplica && DiffCloneTemplateType != (scenario.Type & DiffCloneTemplateType))
            {
                // "-fixedreplica" is accepted only for linked-clone templates.
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, FIXEDREPLICA));
            }
            return scenario;
        }

        /// <summary>
        /// Get the Vmserver.
        /// </summary>
        /// <param name="machineId">The machine ID of the SVR which virtual machine existed.</param>
        /// <returns>Machine of Vmserver.</returns>
        private Machine GetVMServerMachine(Guid machineId)
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            Dictionary<Guid, Machine> vmsDic = new Dictionary<Guid, Machine>();   // Key: VmServer ID.
            Machine vmServer = null;

            // Specify managed server.
            MachineDetail md = proxy.GetVMServerMachineByVMMachineId(machineId);
            // The server gives no host machine for the template's source machine.
            if (md == null)
            {
                throw new ArgumentException(string.Format(culture, Resource.NotFound, "Vmserver", this.vmsName));
            }

            // Enumerate the vmservers.
            foreach (PhysicalGroup pg in proxy.EnumerateResourceByMachineId(md.Machine.Identifier))
            {
                // Scans every host in each datacenter that holds the source host. A
                // case-insensitive name match returns at once, and other hosts are kept by id for
                // the manager lookup below.
                foreach (Machine vms in proxy.EnumerateVMServerByDataCenterId(pg.Identifier))
                {
                    // The managers that are installed on the vmservers are not enough to get "MachineId".
                    // Validate vmservers because there is the character check of an initial character lower position of the character string.
                    if (vms.Name.ToUpper() == this.vmsName.ToUpper()) // Case insensitive
                    {
                        // matched name.
                        return vms;
                    }

                    // The same host can appear under more than one datacenter, so duplicates are
                    // skipped to keep Add from throwing.
                    if (!vmsDic.ContainsKey(vms.Identifier))
                    {
                        vmsDic.Add(vms.Identifier, vms);
                    }
                }
            }

            // Search the Manager
            foreach (Manager mgr in proxy.EnumerateManager())
            {
                // Fallback when no host name matched: the name may be the manager's name, so the
                // manager must be a host manager installed on one of the hosts collected above.
                if (ManagerUtility.IsVmserverManager(mgr) &&
                    ManagerUtility.IsManagerByName(mgr, this.vmsName) &&
                    vmsDic.ContainsKey(mgr.InstalledMachineId))
                {
                    // Search machine by 'MachineId'.
                    vmServer = vmsDic[mgr.InstalledMachineId];
                    break;
                }
            }

            // Validate the result of search.
            if (vmServer == null)
            {
                // Couldn't get specified machine.
                throw new ArgumentException(string.Format(culture, Resource.NotFound, "Vmserver", this.vmsName));
            }

            return vmServer;
        }

        /// <summary>
        /// Get the datastore.
        /// </summary>
        /// <param name="machineId">Machine ID of the VmServer.</param>
        /// <returns>DataStore.</returns>
        private DiskPartition GetDatastoreByVmsMachineId(Guid machineId)
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            DiskPartition dataStoreDp = null;

            // Validate the Guid of vmserver and a "-datastore" option.
            if (machineId == Guid.Empty || string.IsNullOrEmpty(this.datastoreName))
            {
                // Returns null in this case. Invoke then reads dataStore.Identifier without a
                // check, but ParseParams rejects an empty datastore name and the host id comes
                // from a found machine.
                return dataStoreDp;
            }

            // Enumerate the data store.
            foreach (DiskPartition dp in proxy.EnumerateDiskPartitionByMachineId(machineId))
            {
                // Validate the type of disk partition.
                if ((dp.Type & DiskType.DataStore) != DiskType.DataStore 
                    || string.IsNullOrEmpty(dp.Name) 
                    || dp.Name.ToUpper() != this.datastoreName.ToUpper())
                {
                    continue;
                }

                // Validate.
                dataStoreDp = dp;
                break;
            }

            if (dataStoreDp == null)
            {
                throw new ArgumentException(string.Format(culture, Resource.NotFound, "Datastore", this.datastoreName));
            }

            return dataStoreDp;
        }
    }
}
