/*
 * Implements the "create template" command, which turns an existing virtual machine into a
 * template. ParseParams resolves the target path to one virtual machine and validates the options
 * against the chosen template type. As it goes it fills the fields: template, customProfile, the
 * server and datastore identifiers, the snapshot and image names, and the flags. SetVMServer must
 * run before SetLocation, because SetLocation looks for datastores only under the
 * managerIdentifier that SetVMServer stores. Invoke reads those fields unchanged, logs them and
 * hands them to a single Proxy.CreateTemplate call.
 */
using System;
using ZenvoNor.Tools;

using SP = ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Globalization;

namespace ZenvoNor.Tools.VM
{
    using Manager = ZenvoNor.Model.Manager;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Options lists the option keys this command declares; ParseParams reads them from
    /// OptionParamTable, where each key maps to the array of values given after that option.
    /// </summary>
    [CommandConstants(
        MinParamNumber = 4,
        PollingInterval = 5000,
        Options = new string[] {
            Options.NAME,
            Options.COST,
            Options.TYPE_FOR_TEMPLATE,
            Options.IMAGE,
            Options.VM_SERVER,
            Options.DATASTORE,
            Options.SNAPSHOT,
            Options.MASTER_VM_PASSWORD,
            Options.OS_TYPE,
            Options.OS_NAME,
            Options.FULLNAME,
            Options.OWNER_NAME,
            Options.ORGANIZATION_NAME,
            Options.TIMEZONE,
            Options.PRODUCT_KEY,
            Options.LICENSE_MODE,
            Options.FIXEDREPLICA,
            Options.CUSTOM_INFORMATION,
            Options.MODE_VM
            }
        )]
    [ConcealLog(Options = new string[] { Options.MASTER_VM_PASSWORD })]
    [Command("create template",
        Help = "COMMANDCreateTemplate",
        Description = "TargetCreateTemplate")]
    class CreateTemplate : CommandBase
    {
        // All four template types include the Template flag. The full clone type carries only
        // Template, while the other three add VMScenario and one clone-kind flag. The later mask
        // tests rely on this: the full clone type never contains all the bits of the disk clone
        // combination or the diff clone combination.
        private const ScenarioType FullCloneTemplateType = ScenarioType.Template;
        private const ScenarioType HWProfileTemplateType = ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.HardwareProfileClone;
        private const ScenarioType DiffCloneTemplateType = ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone;
        private const ScenarioType DiskCloneTemplateType = ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.FullClone;

        // Filled step by step in ParseParams, with Name first, then Cost, then Type. The same
        // instance is passed to CreateTemplate.
        private SP.Scenario template = new SP.Scenario();
        // Stays empty unless a diff clone template is given -snapshot; it is passed to
        // CreateTemplate even when empty.
        private string snapshotName = String.Empty;
        // Either set from -image or defaulted to the template name; stays empty only if
        // ParseParams fails before that point.
        private string scenarioImageName = String.Empty;

        // Created for full, diff and disk clone types, then set back to null when no operating
        // system type was chosen. It remains null for hardware profile clones.
        private SP.CustomProfile customProfile;
        private SP.Machine vm;
        // Set by SetVMServer and read by SetLocation. For a hardware profile clone it stays
        // Guid.Empty, and so does diskPartitionIdentifier.
        private System.Guid managerIdentifier;
        private System.Guid diskPartitionIdentifier;
        // Null unless the master VM password option is given with at least one value that passes
        // CheckPassword.
        private string masterVMPassword;
        private bool isFixedReplica = false;
        private bool isModeVm = false;

        // taltanor create template [options] <tempalte path>
        protected override bool ParseParams(string[] args)
        {
            //<template path>が指定されていない場合
            if (this.CommandParams.Length < 1)
            {
                //エラー文字のセットし、Falseを返す。
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
                // Returning false with ParameterCheckErrorString set reports a parameter error.
                // Problems with the target path itself are instead raised as ArgumentException
                // below.
                return false;
            }
            // Forward slashes become backslashes before the tree search, so "folder/vm1" is looked
            // up as "folder\vm1".
            string target = CommandParams[0].Replace('/', '\\');
            int num = 0;
            // num receives how many tree items matched the path; it is checked below to reject
            // ambiguous paths.
            TreeNodeItem search = Utility.SearchTargetTreeNodeItem(ViewType.VirtualView, target, out num, false);
            if (search == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Path", target));
            }
            // More than one match means the path does not name a single machine, so it is refused
            // rather than picking one.
            if (num > 1)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "Path", target));
            }

            // All VirtualMachine bits must be set on the found node; a physical machine or another
            // node type is rejected here.
            if ((search.MachineType & MachineType.VirtualMachine) != MachineType.VirtualMachine)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotVirtualMachine, "Path", target));
            }

            // Loads the full machine record by the node's Guid. vm is needed later for the Kvm
            // test on snapshots and as the source passed to CreateTemplate.
            vm = Context.Instance.Proxy.QueryMachine(search.Guid);
            if (vm == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound3, target));
            }

            //-nameオプションが無いかパラメータ数が'1'でない場合
            if (!this.OptionParamTable.ContainsKey(Options.NAME) ||
                this.OptionParamTable[Options.NAME].Length != 1)
            {
                //エラー文字のセットし、Falseを返す。
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, Options.NAME);
                // -name must be given exactly once; zero values or two values both fail.
                return false;
            }

            //テンプレートのセットアップ
            template.Name = OptionParamTable[Options.NAME][0];

            //-costオプションが無いかパラメータ数が'1'でない場合
            if (!this.OptionParamTable.ContainsKey(Options.COST) ||
                this.OptionParamTable[Options.COST].Length != 1)
            {
                //エラー文字のセットし、Falseを返す。
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, Options.COST);
                return false;
            }

            //テンプレートのセットアップ
            int tmpParamCost = 0;
            // TryParse rejects non-numeric text such as "abc" and values outside the Int32 range,
            // without throwing.
            if (!Int32.TryParse(this.OptionParamTable[Options.COST][0], out tmpParamCost))
            {
                //エラー文字のセットし、Falseを返す。
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, Options.COST, this.OptionParamTable[Options.COST][0]);
                return false;
            }

            //パラメータ値が'1' 〜 '1000'でない場合
            if (tmpParamCost < 1 || tmpParamCost > 1000)
            {
                //エラー文字のセットし、Falseを返す。
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, Options.COST, tmpParamCost);
                return false;
            }

            // Reached only for integers 1 to 1000 inclusive. For example, "250" is stored as 250,
            // while "0" or "1001" fails the range check above.
            template.Cost = tmpParamCost;

            //-typeオプションが無いかパラメータ数が'1'でない場合
            if (!this.OptionParamTable.ContainsKey(Options.TYPE_FOR_TEMPLATE) ||
                this.OptionParamTable[Options.TYPE_FOR_TEMPLATE].Length != 1)
            {
                //エラー文字のセットし、Falseを返す。
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, Options.TYPE_FOR_TEMPLATE);
                return false;
            }

            // Receives the error text from SetOrganizedDefinition, which becomes
            // ParameterCheckErrorString when that call fails.
            string checkOptionLimitation = null;

            // A switch on a string compares exactly, so the type value must match a Values
            // constant including letter case.
            switch (this.OptionParamTable[Options.TYPE_FOR_TEMPLATE][0])
            {
                case Values.TYPE_FULLCLONE:
                    // A full clone needs a VM server and a datastore, accepts the customization
                    // options, and rejects -modevm.
                    template.Type = FullCloneTemplateType;
                    customProfile = new ZenvoNor.Model.CustomProfile();
                    // SetVMServer must come before SetLocation; otherwise managerIdentifier is
                    // still Guid.Empty and SetLocation reports -vmserver as missing.
                    if (!SetVMServer())
                    {
                        return false;
                    }
                    if (!SetLocation())
                    {
                        return false;
                    }
                    if (!OrganizedDefinitionUtil.SetOrganizedDefinition(this.OptionParamTable, customProfile, out checkOptionLimitation))
                    {
                        this.ParameterCheckErrorString = checkOptionLimitation;
                        return false;
                    }
                    if (OptionParamTable.ContainsKey(Options.MODE_VM))
                    {
                        this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecify2, "Full Clone", Options.MODE_VM);
                        return false;
                    }
                    break;
                case Values.TYPE_HWPROFILECLONE:
                    // A hardware profile clone takes no server, datastore or OS customization
                    // options. customProfile stays null and both identifiers stay Guid.Empty.
                    template.Type = HWProfileTemplateType;
                    if (OptionParamTable.ContainsKey(Options.VM_SERVER))
                    {
                        // The error shows the single value given, or an empty string when the
                        // option had no values or several values.
                        string vmServerValue = OptionParamTable[Options.VM_SERVER].Length == 1 ? OptionParamTable[Options.VM_SERVER][0] : String.Empty;
                        this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, Options.VM_SERVER, vmServerValue);
                        return false;
                    }
                    if (OptionParamTable.ContainsKey(Options.DATASTORE))
                    {
                        string datastoreValue = OptionParamTable[Options.DATASTORE].Length == 1 ? OptionParamTable[Options.DATASTORE][0] : String.Empty;
                        this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, Options.DATASTORE, datastoreValue);
                        return false;
                    }
                    // Any one of these keys is enough to fail, even when it was given with no
                    // value.
                    if (OptionParamTable.ContainsKey(Options.OS_TYPE) || OptionParamTable.ContainsKey(Options.OS_NAME)
                        || OptionParamTable.ContainsKey(Options.OWNER_NAME) || OptionParamTable.ContainsKey(Options.ORGANIZATION_NAME)
                        || OptionParamTable.ContainsKey(Options.TIMEZONE) || OptionParamTable.ContainsKey(Options.PRODUCT_KEY)
                        || OptionParamTable.ContainsKey(Options.LICENSE_MODE) || OptionParamTable.ContainsKey(Options.MODE_VM))
                    {
                        this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecify2, "HW Profile Clone",
                            "-ostype, -osname, -ownername, -orgname, -timezone, -productkey, -license, -modevm");
                        return false;
                    }
                    break;

                case Values.TYPE_DIFFCLONE:
                    // A diff clone needs a server and a datastore just like the other clone types.
                    // It is the only type that accepts -snapshot and -fixedreplica, and unlike
                    // full clone it accepts -modevm.
                    template.Type = DiffCloneTemplateType;
                    if (!SetVMServer())
                    {
                        return false;
                    }
                    if (!SetLocation())
                    {
                        return false;
                    }
                    // Here customProfile is created only after the server and datastore checks
                    // pass.
                    customProfile = new ZenvoNor.Model.CustomProfile();
                    if (!OrganizedDefinitionUtil.SetOrganizedDefinition(this.OptionParamTable, customProfile, out checkOptionLimitation))
                    {
                        this.ParameterCheckErrorString = checkOptionLimitation;
                        return false;
                    }
                    break;
                case Values.TYPE_DISKCLONE:
                    // A disk clone follows the same sequence as a diff clone; it differs in which
                    // later options it allows or requires.
                    template.Type = DiskCloneTemplateType;
                    if (!SetVMServer())
                    {
                        return false;
                    }
                    if (!SetLocation())
                    {
                        return false;
                    }
                    customProfile = new ZenvoNor.Model.CustomProfile();
                    if (!OrganizedDefinitionUtil.SetOrganizedDefinition(this.OptionParamTable, customProfile, out checkOptionLimitation))
                    {
                        this.ParameterCheckErrorString = checkOptionLimitation;
                        return false;
                    }
                    break;
                default:
                    // Any -type value that matches no case is reported back as given.
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError,
                        Options.TYPE_FOR_TEMPLATE, this.OptionParamTable[Options.TYPE_FOR_TEMPLATE][0]);
                    return false;
            }

            // When no operating system type was chosen, which is OperatingSystemType equal to 0,
            // customProfile becomes null. CreateTemplate then receives no customization, even if a
            // profile object was built.
            if (customProfile == null
                || customProfile.OsCustomSetting == null || customProfile.OsCustomSetting.OperatingSystemType == 0)
            {
                customProfile = null;
            }

            //パラメータ数が'1'の場合
            if (this.OptionParamTable.ContainsKey(Options.IMAGE) &&
                this.OptionParamTable[Options.IMAGE].Length == 1)
            {
                // -image is accepted only when the type contains all the bits of the disk clone
                // combination or of the diff clone combination. The full clone type has only
                // Template, so it fails both tests and gets an error.
                if ((template.Type & (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.FullClone)) == (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.FullClone)
                    || (template.Type & (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone)) == (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone))
                {
                    scenarioImageName = OptionParamTable[Options.IMAGE][0];
                }
                else
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError,
                        Options.IMAGE, this.OptionParamTable[Options.IMAGE][0]);
                    return false;
                }
            }
            else
            {
                // This test is true for all four template types, so without -image the image name
                // defaults to the template name. Disk and diff clones then fail below, so the
                // default is kept only for full and hardware profile clones.
                if ((template.Type & ScenarioType.Template) == ScenarioType.Template)
                {
                    scenarioImageName = template.Name;
                }

                if ((template.Type & (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.FullClone)) == (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.FullClone)
                    || (template.Type & (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone)) == (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone))
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, Options.IMAGE);
                    return false;
                }
            }

            //-snapshotオプションがあり、パラメータ数が'1'の場合
            if (this.OptionParamTable.ContainsKey(Options.SNAPSHOT) &&
                this.OptionParamTable[Options.SNAPSHOT].Length == 1)
            {
                // -snapshot is allowed only for diff clone templates; every other type gets an
                // invalid-value error.
                if ((template.Type & (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone)) == (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone))
                {
                    snapshotName = this.OptionParamTable[Options.SNAPSHOT][0];
                }
                else
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError,
                        Options.SNAPSHOT, this.OptionParamTable[Options.SNAPSHOT][0]);
                    return false;
                }
            }
            else
            {
                // A diff clone must name a snapshot unless the source VM has the Kvm type bits.
                // For a Kvm machine, snapshotName stays empty.
                if ((template.Type & (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone)) == (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone)
                    && (vm.Type & MachineType.Kvm) != MachineType.Kvm)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, Options.SNAPSHOT);
                    return false;
                }
            }

            // The master VM password option is ignored when it is given with no values. Otherwise
            // the whole value array goes to CheckPassword, and only its first value is kept.
            if (OptionParamTable.ContainsKey(MASTERVMPASSWD))
            {
                if (OptionParamTable[MASTERVMPASSWD].Length != 0)
                {
                    if (CheckPassword(OptionParamTable[MASTERVMPASSWD], MASTERVMPASSWD) == false)
                    {
                        return false;
                    }
                    masterVMPassword = OptionParamTable[MASTERVMPASSWD][0];
                }
            }

            // -fixedreplica works as a plain flag. Any value after it, as in "-fixedreplica yes",
            // is rejected, and the flag is accepted only for diff clone templates.
            if (OptionParamTable.ContainsKey(Options.FIXEDREPLICA))
            {
                if (OptionParamTable[Options.FIXEDREPLICA].Length > 0)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, Options.FIXEDREPLICA, OptionParamTable[Options.FIXEDREPLICA][0]);
                    return false;
                }
                if ((template.Type & (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone)) != (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone))
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, Options.FIXEDREPLICA);
                    return false;
                }
                isFixedReplica = true;
            }

            // Only disk and diff clones can reach this point with -modevm, because the full and
            // hardware profile cases already rejected it. The option needs exactly one value.
            if (OptionParamTable.ContainsKey(Options.MODE_VM))
            {
                if (OptionParamTable[Options.MODE_VM].Length != 1)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", Options.MODE_VM);
                    return false;
                }
                // Matching is case-insensitive, so "On" and "OFF" are accepted. Without the
                // option, isModeVm keeps its default of false.
                switch (OptionParamTable[Options.MODE_VM][0].ToLower())
                {
                    case "on":
                        isModeVm = true;
                        break;
                    case "off":
                        isModeVm = false;
                        break;
                    default:
                        this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, Options.MODE_VM, OptionParamTable[Options.MODE_VM][0]);
                        return false;
                }
            }

            // The base check runs only after every command-specific check has passed, and its
            // result becomes the final result.
            return base.ParseParams(args);
        }

        protected override string Invoke()
        {
            // The values are logged before the call so that the debug log records exactly what is
            // sent to CreateTemplate.
            Logger.DebugLogging(String.Format(CultureInfo.CurrentCulture, " * Template Name : {0}, Cost : {1}, Type : {2}",
                this.template.Name, this.template.Cost.ToString(), this.template.Type.ToString()));
            if (customProfile != null && customProfile.OsCustomSetting != null)
            {
                Logger.DebugLogging(String.Format(CultureInfo.CurrentCulture, " * OperatingSystemType : {0}, OSNameCode : {1}",
                    customProfile.OsCustomSetting.OperatingSystemType.ToString(), customProfile.OsCustomSetting.OperatingSystemNameCode.ToString()));
                if (customProfile.OrganizedDefinition != null)
                {
                    Logger.DebugLogging(String.Format(CultureInfo.CurrentCulture, " * OrganizedDefinition : Owner : {0}, Organization : {1}, TimezoneCustomCode : {2}, ProductId : {3}, LicenseMode : {4}, MaxConnection : {5}",
                        customProfile.OrganizedDefinition.Owner, customProfile.OrganizedDefinition.Organization, customProfile.OrganizedDefinition.TimezoneCustomCode,
                        customProfile.OrganizedDefinition.ProductId, customProfile.OrganizedDefinition.LicenseMode.ToString(), customProfile.OrganizedDefinition.MaxConnection.ToString()));
                }
            }
            Logger.DebugLogging(String.Format(CultureInfo.CurrentCulture, " * VM Server Manager Identifier : {0}", this.managerIdentifier));
            Logger.DebugLogging(String.Format(CultureInfo.CurrentCulture, " * DiskPartition Identifier : {0}", this.diskPartitionIdentifier));
            Logger.DebugLogging(String.Format(CultureInfo.CurrentCulture, " * Snapshot Name : {0}", snapshotName));
            // Only whether a password was set is logged: a non-empty password appears as asterisks
            // and never as its value.
            Logger.DebugLogging(String.Format(CultureInfo.CurrentCulture, " * Master VM Password : {0}", String.IsNullOrEmpty(masterVMPassword) ? String.Empty : "********"));
            Logger.DebugLogging(String.Format(CultureInfo.CurrentCulture, " * Scenario Image Name : {0}", scenarioImageName));
            Logger.DebugLogging(String.Format(CultureInfo.CurrentCulture, " * Fixed Replica Flag : {0}", isFixedReplica));

            // Passes every field prepared by ParseParams in one call and returns the proxy's
            // string as the command's result. For a hardware profile clone, both identifiers are
            // Guid.Empty here.
            return Context.Instance.Proxy.CreateTemplate(template, customProfile, this.vm, this.managerIdentifier, this.diskPartitionIdentifier, snapshotName, scenarioImageName, isFixedReplica, isModeVm, masterVMPassword);
        }

        // Requires exactly one -vmserver value and resolves it to a machine identifier stored in
        // managerIdentifier. It returns false with ParameterCheckErrorString set when the option
        // is missing or the name is not found.
        private bool SetVMServer()
        {
            if (!OptionParamTable.ContainsKey(Options.VM_SERVER) || OptionParamTable[Options.VM_SERVER].Length != 1)
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, Options.VM_SERVER);
                return false;
            }

            bool ret = false;
            // First pass: looks for a machine with the VMServer type bits whose name matches
            // case-insensitively. The first match wins and its Identifier is used.
            foreach (SP.Machine wkManager in Context.Instance.Proxy.EnumerateMachine())
            {
                if ((wkManager.Type & MachineType.VMServer) == MachineType.VMServer)
                {
                    if (wkManager.Name.ToLower() == OptionParamTable[Options.VM_SERVER][0].ToLower())
                    {
                        this.managerIdentifier = wkManager.Identifier;
                        ret = true;
                        break;
                    }
                }
            }
            if (!ret)
            {
                // Fallback when no machine matched: looks for a VM server manager by name and
                // stores its InstalledMachineId. Either path therefore leaves a machine identifier
                // in managerIdentifier.
                foreach (Manager wkManager in Context.Instance.Proxy.EnumerateManager())
                {
                    if (ManagerUtility.IsVmserverManager(wkManager) && ManagerUtility.IsManagerByName(wkManager, OptionParamTable[Options.VM_SERVER][0]))
                    {
                        this.managerIdentifier = wkManager.InstalledMachineId;
                        ret = true;
                        break;
                    }
                }
            }

            if (!ret)
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotFound, Options.VM_SERVER, OptionParamTable[Options.VM_SERVER][0]);
                return false;
            }
            // Always true at this point, because a failed lookup has already returned false above.
            return ret;
        }

        // Resolves -datastore to a partition of the chosen VM server and stores its identifier.
        // Unlike -vmserver, one or more values are accepted, and they are reduced to one name by
        // GetPathIncludeSpace.
        private bool SetLocation()
        {
            if (!OptionParamTable.ContainsKey(Options.DATASTORE) || OptionParamTable[Options.DATASTORE].Length == 0)
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, Options.DATASTORE);
                return false;
            }
            string datastoreName = GetPathIncludeSpace(this.OptionParamTable[Options.DATASTORE]);
            // An empty resulting name returns false without setting ParameterCheckErrorString
            // here.
            if (String.IsNullOrEmpty(datastoreName))
            {
                return false;
            }

            bool fnd = false;
            // This guard catches a call made before SetVMServer has stored an identifier.
            if (this.managerIdentifier == Guid.Empty)
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, Options.VM_SERVER);
                return false;
            }
            // Only partitions of the chosen server are searched. A partition must have the
            // DataStore type bits and a non-empty name matching case-insensitively, and the first
            // match wins.
            foreach (SP.DiskPartition wkDiskPartition in Context.Instance.Proxy.EnumerateDiskPartitionByMachineId(this.managerIdentifier))
            {
                if ((wkDiskPartition.Type & DiskType.DataStore) == DiskType.DataStore)
                {
                    if (!String.IsNullOrEmpty(wkDiskPartition.Name) && wkDiskPartition.Name.ToLower() == datastoreName.ToLower())
                    {
                        this.diskPartitionIdentifier = wkDiskPartition.Identifier;
                        fnd = true;
                        break;
                    }
                }
            }
            if (!fnd)
            {
                // The error shows the combined datastore name that was searched for, not the raw
                // option values.
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotFound, Options.DATASTORE, datastoreName);
                return false;
            }
            return true;
        }
    }
}
