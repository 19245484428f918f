/*
 * Implements the "update machine" command, which edits a registered machine's record and its
 * attached NIC, HBA and hardware spec data through Context.Instance.Proxy. ParseParams runs first
 * and only fills this object's fields from the option table: scalar values, lists of NetworkInfo
 * and StorageInfo entries, and a MachineSpec that is created on first use; Invoke then reads those
 * fields. With -esm, Invoke skips the machine lookup and only sends an old-to-new UUID pair to the
 * server manager. Otherwise it looks the machine up by name or UUID, applies and saves the scalar
 * changes, then sets tags, notifies subsystems of a UUID change, resolves and saves network and
 * storage settings, and finally sends the spec update. Network and storage entries are each
 * resolved in a first pass and written only in a second pass.
 */
namespace ZenvoNor.Tools.Machine
{
    using Machine = ZenvoNor.Model.Machine;
    using Parts = ZenvoNor.Model.Parts;
    using DevicePort = ZenvoNor.Model.DevicePort;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;

    /// <summary>
    /// The class of "updatemachine"
    /// </summary>
    [Command("update machine", Help = "COMMANDUpdateMachine", Description = "TargetUpdateMachine")]
    [Command("updatemachine", Alias = "update machine")]
    [CommandConstants(MinParamNumber = 3, Options = new string[]
    {
        "-name",
        "-uuid",
        "-model",
        "-location",
        "-unitname",
        "-tag",
        "-slot",
        "-type",
        "-network",
        "-storage",
        "-vendor",
        "-cpu",
        "-socket",
        "-thread",
        "-lcpu",
        "-core",
        "-memory",
        "-newuuid",
        "-subtype",
        "-onlypvm",
        "-esm"
    })]
    internal class UpdateMachine : CommandBase
    {
        // Maps the lower-case -subtype values to flags. Besides the lookup in ParseParams, Invoke
        // ORs all values together to get the set of flags that "none" clears, so adding an entry
        // here also makes its flag clearable.
        private Dictionary<string, MachineSubType> subTypeTable = new Dictionary<string, MachineSubType>
                                                                      {
                                                                          { "none", MachineSubType.None },
                                                                          { "taltanor", MachineSubType.Reserved3 },
                                                                          { "vcenter", MachineSubType.Reserved4 },
                                                                          { "rescue", MachineSubType.Reserved5 }
                                                                      };

        /// <summary>
        /// The name or UUID of a registered machine
        /// </summary>
        private string machine;

        /// <summary>
        /// Specified machine by "-name" or "-uuid"
        /// </summary>
        private string optionType;

        /// <summary>
        /// The product name of the machine
        /// </summary>
        private string model;

        /// <summary>
        /// The location of the machine
        /// </summary>
        private string location;

        /// <summary>
        /// The number of the machine
        /// </summary>
        private int slot = -1;

        /// <summary>
        /// The type of the machine
        /// </summary>
        private string type;

        /// <summary>
        /// The unit name of the machine 
        /// </summary>
        private string unitName;

        /// <summary>
        /// The tag associated with the machine
        /// </summary>
        private string tags;

        /// <summary>
        /// The new uuid to be set
        /// </summary>
        private Guid newUuid = Guid.Empty;

        /// <summary>
        /// The sub type of the machine
        /// </summary>
        private string subType;

        /// <summary>
        /// The list of network information
        /// </summary>
        private List<NetworkInfo> networkList = new List<NetworkInfo>();
        
        /// <summary>
        /// The list of storage information
        /// </summary>
        private List<StorageInfo> storageList = new List<StorageInfo>();
        
        /// <summary>
        /// Parts spec
        /// </summary>
        private MachineSpec updateSpec;

        /// <summary>
        /// Whether to not register in externam management system
        /// </summary>
        private bool onlyPvm;

        /// <summary>
        /// Whether to only update the uuid in the external management system
        /// </summary>
        private bool esmAction;

        /// <summary>
        /// Character separating the values of an option
        /// </summary>
        private char[] separator = new char[] { ',' };

        /// <summary>
        /// Parts spec
        /// </summary>
        private MachineSpec UpdateSpec
        {
            // Created on first access, so the backing field stays null unless some spec option
            // (-vendor, -cpu, -socket, -thread, -lcpu, -core, -memory) touched it; ParseParams and
            // Invoke read the field directly to tell whether any spec option was given.
            get
            {
                if (updateSpec == null)
                {
                    updateSpec = new MachineSpec();
                }

                return updateSpec;
            }
        }

        /// <summary>
        /// Parse parameters
        /// </summary>
        /// <param name="args">parameters which is passed to updatemachine</param>
        /// <returns>Whether the parse of argument has been successful or not
        ///  TRUE  : Succeeded in parse
        ///  FALSE : Failed in parse</returns>
        protected override bool ParseParams(string[] args)
        {
            // Positional values are not accepted; every input must come through an option, and the
            // first stray value is named in the error.
            if (this.CommandParams.Length > 0)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", this.CommandParams[0]);
                return false;
            }

            // Options are handled one at a time; the first failure sets ParameterCheckErrorString
            // and returns false, leaving later options unparsed.
            foreach (string option in this.OptionParamTable.Keys)
            {
                // An option given without a value is rejected, except the ones listed here:
                // -vendor, -cpu and -memory give an empty value its own meaning, -tag accepts an
                // empty list, and -onlypvm and -esm are flags that must be empty. Later cases such
                // as -socket can therefore read index 0 without a length check.
                if (this.OptionParamTable[option].Length < 1 && !option.Equals("-vendor") && !option.Equals("-cpu") && !option.Equals("-memory") && !option.Equals("-tag") && !option.Equals("-onlypvm") && !option.Equals("-esm"))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, option);
                    return false;
                }

                switch (option)
                {
                    case "-name":
                    case "-uuid":
                        // A second value is reported as a format error that names that value.
                        if (this.OptionParamTable[option].Length > 1)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, option, this.OptionParamTable[option][1]);
                            return false;
                        }

                        // -name and -uuid are mutually exclusive; whichever came first is held in
                        // optionType and named in the error for the second.
                        if (this.machine != null)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, option, this.optionType);
                            return false;
                        }

                        this.optionType = option;
                        // optionType is kept so that Invoke can tell SearchMachineModel whether
                        // this string is a UUID.
                        this.machine = this.OptionParamTable[option][0];
                        break;
                    case "-model":
                    case "-location":
                    case "-unitname":
                    case "-slot":
                    case "-type":
                    case "-newuuid":
                    case "-subtype":
                        // Each of these options takes exactly one value; the if blocks below each
                        // act only on the matching option.
                        if (this.OptionParamTable[option].Length > 1)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, option);
                            return false;
                        }

                        if (option == "-model")
                        {
                            this.model = this.OptionParamTable[option][0];
                        }

                        if (option == "-location")
                        {
                            this.location = this.OptionParamTable[option][0];
                        }

                        if (option == "-unitname")
                        {
                            this.unitName = this.OptionParamTable[option][0];
                        }

                        if (option == "-slot")
                        {
                            try
                            {
                                // The value -1 doubles as the "not given" marker, so Invoke writes
                                // Number only when slot differs from -1.
                                this.slot = int.Parse(this.OptionParamTable[option][0]);
                            }
                            catch
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, this.OptionParamTable[option][0], option);
                                return false;
                            }
                        }

                        if (option == "-type")
                        {
                            this.type = this.OptionParamTable[option][0];
                            // Only "unitary" or "blade" in any letter case pass here;
                            // GetMachineTypeAfterSetting parses the same string again into the
                            // flag.
                            if (!this.type.Equals("unitary", StringComparison.OrdinalIgnoreCase) && !this.type.Equals("blade", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, this.OptionParamTable[option][0], option);
                                return false;
                            }
                        }

                        if (option == "-newuuid")
                        {
                            // The new UUID must parse and must be neither the empty GUID nor the
                            // GUID whose 32 hex digits are all "f"; Invoke applies the same rule
                            // to the -uuid value on the -esm path.
                            if ((!Guid.TryParse(this.OptionParamTable[option][0], out this.newUuid)) ||
                                 this.newUuid == Guid.Empty ||
                                 this.newUuid.ToString("N").ToLower() == new string('f', 32))
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, this.OptionParamTable[option][0], option);
                                return false;
                            }
                        }

                        if (option == "-subtype")
                        {
                            // Stored lower-cased so that the table lookup here and in Invoke
                            // ignores the case the user typed.
                            this.subType = this.OptionParamTable[option][0].ToLower();
                            if (!this.subTypeTable.ContainsKey(this.subType))
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, this.OptionParamTable[option][0], option);
                                return false;
                            }
                        }

                        break;
                    case "-tag":
                        // Multiple values are joined with single spaces, e.g. "-tag web db" gives
                        // "web db"; an empty -tag gives an empty string, which still counts as
                        // given and is sent to SetTagByMachineId.
                        this.tags = string.Join(" ", this.OptionParamTable[option]);
                        break;
                    case "-network":
                        foreach (string optionValue in this.OptionParamTable[option])
                        {
                            // Each value has the form NICNo,MAC[,Switch[,Port]]; e.g.
                            // "2,00-11-22-33-44-55,sw1,1/3" yields NIC 2 on port "1/3" of switch
                            // "sw1". Fields past the fourth are ignored.
                            string[] spec = optionValue.Split(this.separator);
                            NetworkInfo info = new NetworkInfo();

                            if (spec.Length < 2)
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, option, optionValue);
                                return false;
                            }

                            // The NicNo and MAC setters validate and throw, so these catch blocks
                            // turn a range or format failure into a parameter error naming the
                            // field.
                            try
                            {
                                info.NicNo = spec[0];
                            }
                            catch
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, spec[0], "NICNo");
                                return false;
                            }

                            try
                            {
                                info.MAC = spec[1];
                            }
                            catch
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, spec[1], "MAC");
                                return false;
                            }

                            if (spec.Length > 2)
                            {
                                info.SwitchName = spec[2];
                            }

                            if (spec.Length > 3)
                            {
                                info.Port = spec[3];
                            }

                            this.networkList.Add(info);
                        }

                        break;
                    case "-storage":
                        foreach (string optionValue in this.OptionParamTable[option])
                        {
                            // Each value has the form HBANo,WWN; further comma-separated fields
                            // are ignored.
                            string[] spec = optionValue.Split(this.separator);
                            StorageInfo info = new StorageInfo();

                            if (spec.Length < 2)
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, option, optionValue);
                                return false;
                            }

                            try
                            {
                                info.HbaNo = spec[0];
                            }
                            catch
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, spec[0], "HBANo");
                                return false;
                            }

                            try
                            {
                                info.WWN = spec[1];
                            }
                            catch
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, spec[1], "WWN");
                                return false;
                            }

                            this.storageList.Add(info);
                        }

                        break;
                    case "-vendor":
                        // At most one value; an empty -vendor sets ManufacturerId to 0.
                        if (!this.checkMaxOptionParamCount(option, 1))
                        {
                            return false;
                        }

                        if (this.OptionParamTable[option].Length == 0)
                        {
                            this.UpdateSpec.ManufacturerId = 0;
                            break;
                        }

                        // A value is accepted either as a ManufacturerId member name, matched with
                        // case by Enum.IsDefined, or as a non-negative integer;
                        // optionParamToInteger has already set the error text when it throws.
                        if (Enum.IsDefined(typeof(ManufacturerId), this.OptionParamTable[option][0]))
                        {
                            this.UpdateSpec.ManufacturerId = (int)Enum.Parse(typeof(ManufacturerId), this.OptionParamTable[option][0]);
                        }
                        else
                        {
                            try
                            {
                                this.UpdateSpec.ManufacturerId = this.optionParamToInteger(this.OptionParamTable[option][0], 0, int.MaxValue, option);
                            }
                            catch
                            {
                                return false;
                            }
                        }

                        break;
                    case "-cpu":
                        if (!this.checkMaxOptionParamCount(option, 1))
                        {
                            return false;
                        }

                        // ModifyCpuParts is set even with no value, so an empty -cpu still marks
                        // the CPU parts for change without a clock or processor name.
                        this.UpdateSpec.ModifyCpuParts = true;
                        if (this.OptionParamTable[option].Length == 0)
                        {
                            break;
                        }

                        // The value is "clock,name"; only the first comma splits, because the name
                        // is cut from the original string after it. Example: "2400,Xeon, E5" gives
                        // CpuClock 2400 and ProcessorName "Xeon, E5".
                        string[] splittedOption = this.OptionParamTable[option][0].Split(this.separator);
                        if (splittedOption.Length < 2)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, option, this.OptionParamTable[option][0]);
                            return false;
                        }

                        try
                        {
                            this.UpdateSpec.CpuClock = this.optionParamToInteger(splittedOption[0], 0, int.MaxValue, option);
                        }
                        catch
                        {
                            return false;
                        }

                        this.UpdateSpec.ProcessorName = this.OptionParamTable[option][0].Substring(splittedOption[0].Length + 1);

                        break;
                    case "-socket":
                        if (!this.checkMaxOptionParamCount(option, 1))
                        {
                            return false;
                        }

                        // -socket, -thread, -lcpu and -core each need exactly one non-negative
                        // integer; the empty case was already rejected at the top of the loop.
                        try
                        {
                            this.UpdateSpec.SocketCount = this.optionParamToInteger(this.OptionParamTable[option][0], 0, int.MaxValue, option);
                        }
                        catch
                        {
                            return false;
                        }

                        break;
                    case "-thread":
                        if (!this.checkMaxOptionParamCount(option, 1))
                        {
                            return false;
                        }

                        try
                        {
                            this.UpdateSpec.ThreadCount = this.optionParamToInteger(this.OptionParamTable[option][0], 0, int.MaxValue, option);
                        }
                        catch
                        {
                            return false;
                        }

                        break;
                    case "-lcpu":
                        if (!this.checkMaxOptionParamCount(option, 1))
                        {
                            return false;
                        }

                        try
                        {
                            this.UpdateSpec.LcpuCount = this.optionParamToInteger(this.OptionParamTable[option][0], 0, int.MaxValue, option);
                        }
                        catch
                        {
                            return false;
                        }

                        break;
                    case "-core":
                        if (!this.checkMaxOptionParamCount(option, 1))
                        {
                            return false;
                        }

                        try
                        {
                            this.UpdateSpec.CoreCount = this.optionParamToInteger(this.OptionParamTable[option][0], 0, int.MaxValue, option);
                        }
                        catch
                        {
                            return false;
                        }

                        break;
                    case "-memory":
                        if (!this.checkMaxOptionParamCount(option, 1))
                        {
                            return false;
                        }

                        // As with -cpu, an empty -memory marks the memory parts for change without
                        // a size.
                        this.UpdateSpec.ModifyMemoryParts = true;
                        if (this.OptionParamTable[option].Length == 0)
                        {
                            break;
                        }

                        try
                        {
                            this.UpdateSpec.MemorySize = this.optionParamToInteger(this.OptionParamTable[option][0], 0, int.MaxValue, option);
                        }
                        catch
                        {
                            return false;
                        }

                        break;
                    case "-onlypvm":
                        // -onlypvm and -esm are bare flags; any value after them is an error.
                        if (this.OptionParamTable[option].Length > 0)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, option);
                            return false;
                        }

                        this.onlyPvm = true;

                        break;
                    case "-esm":
                        if (this.OptionParamTable[option].Length > 0)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, option);
                            return false;
                        }

                        this.esmAction = true;

                        break;
                    default:
                        break;
                }
            }

            // -name or -uuid is required; nothing else identifies the machine.
            if (this.machine == null)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, string.Empty, "Option");
                return false;
            }

            if (this.esmAction)
            {
                // -esm only changes the UUID known to the external system, so it cannot be
                // combined with any option that edits the machine record, NICs, HBAs or spec;
                // updateSpec being non-null means a spec option was seen.
                if ((this.model != null) ||
                    (this.location != null) ||
                    (this.slot != -1) ||
                    (this.type != null) ||
                    (this.unitName != null) ||
                    (this.tags != null) ||
                    (this.subType != null) ||
                    (this.updateSpec != null) ||
                    (this.networkList.Count != 0) ||
                    (this.storageList.Count != 0))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, string.Empty, "Option");
                    return false;
                }

                // Without -newuuid there is nothing for -esm to send.
                if (Guid.Empty.Equals(this.newUuid))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-esm", "-newuuid");
                    return false;
                }
            }

            // Reached only when every option parsed and the combination checks passed.
            return true;
        }

        /// <summary>
        /// Execute "updatemachine"
        /// </summary>
        /// <returns>The execute result. Returns NULL if no results are reutrned.</returns>
        protected override string Invoke()
        {
            Guid reqUuid = Guid.Empty;
            // The -esm path does not look the machine up; the value of -name or -uuid must itself
            // be a valid UUID, so a host name given with -esm fails here with ArgumentException.
            if (this.esmAction)
            {
                if ((!Guid.TryParse(this.machine, out reqUuid)) ||
                    Guid.Empty.Equals(reqUuid) ||
                    string.Equals(new string('f', 32), reqUuid.ToString("N").ToLower()))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-uuid", this.machine));
                }

                // Only the old and new UUID pair is sent; the machine record itself is not touched
                // on this path.
                Context.Instance.Proxy.UpdateServerManager(reqUuid, this.newUuid);
                return null;
            }

            // The lookup treats the value as a UUID only when it came from -uuid; a value from
            // -name is matched as a name.
            Machine machine = ZenvoNor.Tools.Util.Utility.SearchMachineModel(this.machine, ViewType.ResourceView, this.optionType == "-uuid");
            
            // Keep the current uuid of the machine which is needed for external management system update
            reqUuid = machine.Uuid;
            
            // Efect setting when option is specified
            if (this.model != null)
            {
                machine.ProductName = this.model;
            }

            if (this.location != null)
            {
                // Location can only be set on machines whose type has neither the VirtualMachine
                // nor the LostVirtualMachine flag.
                if ((machine.Type & (MachineType.VirtualMachine | MachineType.LostVirtualMachine)) == MachineType.None)
                {
                    machine.Location = this.location;
                }
                else
                {
                    // This throw happens before UpdateMachine, so the edits made above exist only
                    // on the local object and nothing from this command has been saved yet.
                    throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, "-location"));
                }
            }

            if (this.unitName != null)
            {
                machine.UnitName = this.unitName;
            }

            if (this.slot != -1)
            {
                machine.Number = this.slot;
            }

            if (this.type != null)
            {
                // Switches between unitary and blade by flipping flags; the rules are in
                // GetMachineTypeAfterSetting.
                machine.Type = GetMachineTypeAfterSetting(machine.Type, this.type);
            }

            if (this.newUuid != Guid.Empty)
            {
                // A new UUID already held by any registered machine is refused, showing the first
                // match's name; the search runs before UpdateMachine, so a conflict leaves the
                // record unchanged.
                MachineDetailCollection collection = Context.Instance.Proxy.Search(this.newUuid.ToString(), false);
                if (collection != null && collection.Count > 0)
                {
                    throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.AlreadyRegistered, "-newuuid", this.newUuid, collection[0].Machine.Name));
                }

                machine.Uuid = this.newUuid;
            }
        
            if (this.subType != null)
            {
                // subType was validated against the table in ParseParams, so this lookup finds its
                // key.
                var targetSubType = this.subTypeTable[this.subType];
                var currentSubType = machine.MachineSubType;

                if (targetSubType == MachineSubType.None)
                {
                    // ORs every table value, i.e. None | Reserved3 | Reserved4 | Reserved5;
                    // clearing these bits removes all settable subtypes while keeping any other
                    // flags in the current value.
                    var changableSubTypes = subTypeTable.Values.Aggregate((a, b) => a | b);
                    machine.MachineSubType = currentSubType & ~changableSubTypes;
                }
                else
                {
                    // A non-none subtype is OR-ed into the current value and does not replace it.
                    // Setting "taltanor" and then "vcenter" leaves both flags set until "none" is
                    // given.
                    machine.MachineSubType = currentSubType | targetSubType;
                }
            }

            // All scalar edits above reach the server in this single call; tags, network, storage
            // and spec follow as separate calls.
            Context.Instance.Proxy.UpdateMachine(machine);

            if (this.tags != null)
            {
                // Tags are addressed by machine.Identifier, not the UUID, so a UUID change in the
                // same command does not affect tagging.
                Context.Instance.Proxy.SetTagByMachineId(machine.Identifier, this.tags);
            }

            // reqUuid still holds the UUID read before the change, so subsystems receive both the
            // old and new values; -onlypvm suppresses this notification.
            if (!this.onlyPvm && (!Guid.Empty.Equals(this.newUuid)))
            {
                Context.Instance.Proxy.UpdateMachineNotifySubSystem(machine, true, reqUuid.ToString(), this.newUuid.ToString());
            }

            // Logical servers and virtual machines accept no -network or -storage entries.
            if ((machine.Type & (MachineType.LogicalServer | MachineType.VirtualMachine)) > MachineType.None)
            {
                if (this.networkList != null && this.networkList.Count > 0)
                {
                    throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, "-network"));
                }

                if (this.storageList != null && this.storageList.Count > 0)
                {
                    throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, "-storage"));
                }
            }

            // Both maps are keyed by NetworkInfo instances, which compare by reference, so two
            // identical -network values remain separate entries.
            Dictionary<NetworkInfo, Parts> nicParts = new Dictionary<NetworkInfo, Parts>();
            Dictionary<NetworkInfo, Guid> intNicPort = new Dictionary<NetworkInfo, Guid>();
            // First pass: resolve each entry's NIC part and port identifier; any failure throws
            // before UpdateMachineNetworkSetting runs for any entry.
            foreach (NetworkInfo ninfo in this.networkList)
            {
                if (!string.IsNullOrEmpty(ninfo.NicNo))
                {
                    Parts targetNic = null;
                    Parts macHitedNic = null;
                    foreach (Parts nic in Context.Instance.Proxy.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Nic))
                    {
                        // A NIC whose Location equals NicNo is the slot target; other NICs are
                        // compared by MAC with dashes turned into colons and case ignored, so
                        // "00-11-22-33-44-55" matches "00:11:22:33:44:55".
                        if (nic.Location == ninfo.NicNo)
                        {
                            targetNic = nic;
                        }
                        else if (ninfo.MAC.Replace('-', ':').Equals(nic.Address, StringComparison.CurrentCultureIgnoreCase))
                        {
                            macHitedNic = nic;
                        }
                    }

                    // If the MAC belongs to a NIC in another slot while the requested slot is also
                    // occupied, two NICs would end up with the same address, so the request is
                    // refused; otherwise the NIC holding that MAC is moved to the requested slot.
                    if (macHitedNic != null)
                    {
                        if (targetNic != null)
                        {
                            throw new TaltanorCliArgumentException(
                                string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "MAC Address", macHitedNic.Address));
                        }

                        targetNic = macHitedNic;
                        targetNic.Location = ninfo.NicNo;
                    }

                    // With no match by slot or MAC, a new NIC part is built; its Identifier is
                    // left unset, which later skips the lookup of ports linked to it.
                    if (targetNic == null)
                    {
                        targetNic = new Parts();
                        targetNic.Type = PartsType.Nic;
                        targetNic.Location = ninfo.NicNo;
                    }

                    if (!string.IsNullOrEmpty(ninfo.MAC))
                    {
                        // The MAC is stored as typed, without the dash-to-colon conversion used
                        // for matching.
                        targetNic.Address = ninfo.MAC;
                    }

                    DevicePort targetDevicePort = null;

                    // Without both a switch name and a port, a fresh DevicePort is used, so the
                    // NIC is saved with whatever identifier a new DevicePort holds.
                    if (string.IsNullOrEmpty(ninfo.SwitchName) || string.IsNullOrEmpty(ninfo.Port))
                    {
                        targetDevicePort = new DevicePort();
                    }
                    else
                    {
                        NetworkDevice targetSwitch = null;

                        // Only managed switches of the general or blade kind are candidates; the
                        // first whose name matches case-insensitively is used.
                        foreach (NetworkDevice swtch in Context.Instance.Proxy.EnumerateNetworkDevice())
                        {
                            if (swtch.ManagedStatus == ManagedStatus.Managed)
                            {
                                if ((swtch.Type == NetworkDeviceType.GeneralSwitch) || (swtch.Type == NetworkDeviceType.SwitchBlade))
                                {
                                    if (swtch.Name.Equals(ninfo.SwitchName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        targetSwitch = swtch;
                                        break;
                                    }
                                }
                            }
                        }

                        if (targetSwitch == null)
                        {
                            throw new TaltanorCliArgumentException(
                                string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Switch Name", ninfo.SwitchName));
                        }

                        // Unused ports on the switch are searched first.
                        foreach (DevicePort dPort in Context.Instance.Proxy.EnumerateUnusedDevicePortBySwitchId(targetSwitch.Identifier))
                        {
                            Logger.DebugLogging($"dPort.Name = {dPort.Name}");
                            if (dPort.Name.Equals(ninfo.Port, StringComparison.OrdinalIgnoreCase))
                            {
                                targetDevicePort = dPort;
                                break;
                            }
                        }

                        // When the port is not among the unused ones, an existing NIC falls back
                        // to the ports returned for its own identifier, so a port already linked
                        // to this NIC is still accepted.
                        if (targetDevicePort == null && targetNic.Identifier != Guid.Empty)
                        {
                            var allDevPort = Context.Instance.Proxy.EnumerateDevicePortByPartsId(targetNic.Identifier);
                            targetDevicePort = allDevPort.Find(port => port.Name.Equals(ninfo.Port, StringComparison.OrdinalIgnoreCase));
                        }
                    }

                    if (targetDevicePort == null)
                    {
                        throw new TaltanorCliArgumentException(
                            string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Switch Name/Port", ninfo.SwitchName + "/" + ninfo.Port));
                    }

                    nicParts[ninfo] = targetNic;
                    intNicPort[ninfo] = targetDevicePort.Identifier;
                }
            }

            // Second pass: both maps hold a value for every entry, since ParseParams always sets
            // NicNo and every resolution failure above throws.
            foreach (NetworkInfo ninfo in this.networkList)
            {
                Context.Instance.Proxy.UpdateMachineNetworkSetting(machine.Identifier, nicParts[ninfo], intNicPort[ninfo]);
            }

            #region HBA setting
            Dictionary<StorageInfo, Parts> intStorageParts = new Dictionary<StorageInfo, Parts>();
            // As with the network entries, every HBA entry is resolved before any
            // UpdateMachineStorageSetting call.
            foreach (StorageInfo sinfo in this.storageList)
            {
               PartsCollection partsCollection = Context.Instance.Proxy.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Hba);
               // The requested HBA number must not already be used by an HBA on this machine,
               // compared case-insensitively.
               if (partsCollection.Exists(hbaParts => hbaParts.Location.Equals(sinfo.HbaNo, StringComparison.OrdinalIgnoreCase)))
               {
                   throw new TaltanorCliArgumentException(
                       string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "HBA No.", sinfo.HbaNo));
               }

               // The WWN is looked up first among this machine's HBAs; the found part's Location
               // is changed in memory to the requested number.
               Parts newSoragePart = SearchHbaAndChangeData(partsCollection, sinfo);

               if (newSoragePart == null)
               {
                   // Unused HBAs are searched only when none of the machine's own HBAs carries the
                   // WWN.
                   partsCollection = Context.Instance.Proxy.EnumerateUnusedPartsByType(PartsType.Hba);
                   newSoragePart = SearchHbaAndChangeData(partsCollection, sinfo);
               }

               if (newSoragePart == null)
               {
                   throw new TaltanorCliArgumentException(
                       string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "HBA Address", sinfo.WWN));
               }

               intStorageParts[sinfo] = newSoragePart;
            }

            // Every entry is in the map, since each resolution failure above throws.
            foreach (StorageInfo info in this.storageList)
            {
                Context.Instance.Proxy.UpdateMachineStorageSetting(machine.Identifier, intStorageParts[info]);
            }
            #endregion

            if (this.updateSpec != null)
            {
                // Spec options apply only to machines without the LogicalServer, VirtualMachine or
                // LostVirtualMachine flags; the error names the first spec option reported by
                // getErrorOptionName.
                if ((machine.Type & (MachineType.LogicalServer | MachineType.VirtualMachine | MachineType.LostVirtualMachine)) > MachineType.None)
                {
                    string errorMsg = this.getErrorOptionName();
                    throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, errorMsg));
                }

                // The spec is addressed by the machine's identifier, which is known only now that
                // the machine has been looked up.
                this.UpdateSpec.MachineIdentifier = machine.Identifier;
                Context.Instance.Proxy.UpdateMachineSpecSetting(this.updateSpec);
            }

            return null;
        }

        /// <summary>
        /// Get the type value to be set
        /// </summary>
        /// <param name="type">Current type value</param>
        /// <param name="typeString">Specified type string</param>
        /// <returns>After setting the type value</returns>
        private static MachineType GetMachineTypeAfterSetting(MachineType type, string typeString)
        {
            // The current type must already carry Unitary or Blade; machines of other kinds cannot
            // be switched with -type.
            if ((type & (MachineType.Unitary | MachineType.Blade)) == MachineType.None)
            {
                throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, "-type"));
            }

            MachineType specifiedType = MachineType.None;
            try
            {
                specifiedType = (MachineType)Enum.Parse(typeof(MachineType), typeString, true);
            }
            catch
            {
                throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, type, "MachineType"));
            }

            // Enum.Parse would also accept other MachineType names or numeric text, so the result
            // is limited to Unitary and Blade again here.
            if (specifiedType != MachineType.Unitary && specifiedType != MachineType.Blade)
            {
                throw new TaltanorCliArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, type, "MachineType"));
            }

            // Nothing changes when the requested flag is already set.
            if ((type & specifiedType) == specifiedType)
            {
                return type;
            }

            // XOR flips both flags. Example: a type holding Unitary without Blade, asked for
            // blade, becomes Blade without Unitary; other flags pass through unchanged.
            specifiedType = MachineType.Unitary | MachineType.Blade;
            type = type ^ specifiedType;
            return type;
        }

        /// <summary>
        /// Search Hba Parts and change the property.
        /// </summary>
        /// <param name="partsCollection">Parts Collection to be searched</param>
        /// <param name="sinfo">The information of HBA</param>
        /// <returns>Changed Hba Parts</returns>
        private static Parts SearchHbaAndChangeData(PartsCollection partsCollection, StorageInfo sinfo)
        {
            string address = null;
            Parts getNewPart = null;

            foreach (Parts parts in partsCollection)
            {
                // An "HBAAddress" entry in ExtendedParameters takes precedence over Address; the
                // comparison with the WWN is exact and case-sensitive.
                address = parts.ExtendedParameters.ContainsKey("HBAAddress") ? parts.ExtendedParameters["HBAAddress"] : parts.Address;
                if (address == sinfo.WWN)
                {
                    // The part is modified in place; the change reaches the server only when
                    // Invoke passes this part to UpdateMachineStorageSetting.
                    parts.Location = sinfo.HbaNo;
                    getNewPart = parts;
                    break;
                }
            }

            return getNewPart;
        }

        /// <summary>
        /// Check the count of option parameters by item
        /// </summary>
        /// <param name="option">option</param>
        /// <param name="maxParam">Max count of option parameters</param>
        /// <returns>whether parameter count is correct or not</returns>
        private bool checkMaxOptionParamCount(string option, int maxParam)
        {
            // The error shows the first surplus value; e.g. for "-socket 2 4" with a maximum of
            // one, "4" is reported.
            if (this.OptionParamTable[option].Length > maxParam)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, option, this.OptionParamTable[option][maxParam]);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parse and convert integer value of option
        /// </summary>
        /// <param name="optionParam">A option parameter</param>
        /// <param name="min">The minimum value of the possible values</param>
        /// <param name="max">The maximum value of the possible values</param>
        /// <param name="option">A option</param>
        /// <returns>An integer value</returns>
        private int optionParamToInteger(string optionParam, int min, int max, string option)
        {
            int value;

            try
            {
                value = int.Parse(optionParam);
                // Bounds are inclusive; an out-of-range value is turned into a FormatException so
                // it takes the same path as unparsable text.
                if (value < min || max < value)
                {
                    throw new FormatException();
                }
            }
            catch
            {
                // Sets the error text and rethrows; callers catch and return false so ParseParams
                // reports this text.
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, optionParam, option);
                throw;
            }

            return value;
        }

        /// <summary>
        /// Get errorneus option name
        /// </summary>
        /// <returns>Errorneus option name</returns>
        private string getErrorOptionName()
        {
             // Returns the first spec option found in the order of these checks, or string.Empty
             // if none matches.
             if (this.UpdateSpec.ManufacturerId != null)
             {
                 return "-vendor";
             }

             if (this.UpdateSpec.ModifyCpuParts)
             {
                 return "-cpu";
             }

             if (this.UpdateSpec.SocketCount != null)
             {
                 return "-socket";
             }

             if (this.UpdateSpec.ThreadCount != null)
             {
                 return "-thread";
             }

             if (this.UpdateSpec.LcpuCount != null)
             {
                 return "-lcpu";
             }

             if (this.UpdateSpec.CoreCount != null)
             {
                 return "-core";
             }

             if (this.UpdateSpec.ModifyMemoryParts)
             {
                 return "-memory";
             }

             return string.Empty;
        }

        /// <summary>
        /// The class of keeping network information
        /// </summary>
        private class NetworkInfo
        {
            /// <summary>
            /// The NIC No.
            /// </summary>
            private string nicno;

            /// <summary>
            /// The mac address
            /// </summary>
            private string mac;

            /// <summary>
            /// The switch name to be set
            /// </summary>
            private string switchName;

            /// <summary>
            /// The port name
            /// </summary>
            private string port;

            /// <summary>
            /// Gets or sets the nic number
            /// </summary>
            public string NicNo
            {
                get
                {
                    return this.nicno;
                }

                set
                {
                    // The value must parse as an integer from 1 to 64, and non-numeric text makes
                    // int.Parse throw; the string is stored as given, so "02" stays "02" and is
                    // later compared to NIC locations as text.
                    if (int.Parse(value) < 1 || int.Parse(value) > 64)
                    {
                        throw new FormatException();
                    }

                    this.nicno = value;
                }
            }

            /// <summary>
            /// Gets or sets the MAC Address
            /// </summary>
            public string MAC
            {
                get
                {
                    return this.mac;
                }

                set
                {
                    // Utility.IsMACAddress decides the accepted format; a rejected value throws
                    // FormatException, which ParseParams catches.
                    if (Utility.IsMACAddress(value) == false)
                    {
                        throw new FormatException();
                    }

                    this.mac = value;
                }
            }

            /// <summary>
            /// Gets or sets the Switch Name
            /// </summary>
            public string SwitchName
            {
                get
                {
                    return this.switchName;
                }

                set
                {
                    this.switchName = value;
                }
            }

            /// <summary>
            /// Gets or sets the Port Name
            /// </summary>
            public string Port
            {
                get
                {
                    return this.port;
                }

                set
                {
                    this.port = value;
                }
            }
        }

        /// <summary>
        /// The class of keeping storage information
        /// </summary>
        private class StorageInfo
        {
            /// <summary>
            /// The hba number
            /// </summary>
            private string hbaNo;

            /// <summary>
            /// The WWN
            /// </summary>
            private string wwn;

            /// <summary>
            /// Gets or sets Hba Number
            /// </summary>
            public string HbaNo
            {
                get
                {
                    return this.hbaNo;
                }

                set
                {
                    // HBA numbers range from 0 to 9999 inclusive and, as with NicNo, are stored as
                    // typed.
                    if (int.Parse(value) < 0 || int.Parse(value) > 9999)
                    {
                        throw new FormatException();
                    }

                    this.hbaNo = value;
                }
            }

            /// <summary>
            /// Gets or sets the WWN
            /// </summary>
            public string WWN
            {
                get
                {
                    return this.wwn;
                }

                set
                {
                    // Only null or empty is rejected here; matching the WWN against parts happens
                    // in SearchHbaAndChangeData.
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new FormatException();
                    }

                    this.wwn = value;
                }
            }
        }
    }
}
